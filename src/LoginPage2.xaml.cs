/*
 * Drives the login screen: it lists the configured profiles four at a time in the fixed panels
 * A–D, lets the user pick one, and sends a login request through SignerApp. posX is the list index
 * shown in panel A, and it is restored from SignerApp.m_lastShift. newProfil holds a copy of the
 * chosen profile until login succeeds. The hashed password goes to SignerApp.SignAsyncWithProfile,
 * whose handler czyZalogowanyAS_Odp checks the result code, fills CurrentProfile from the answer
 * and replaces the main window. Busy and Ready disable and re-enable the input grid around the
 * request.
 */
using FirstFloor.ModernUI.Windows.Controls;
using FirstFloor.ModernUI.Windows.Navigation;
using System;
using System.Linq;
using nPodpis;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.IO;
using nPodpis.CYLETOR;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Controls;
using Res = nPodpis.Properties.Resources;

namespace App.Signing
{
	public sealed partial class LoginPage2 : UserControl
	{
		/// <summary>
		/// Number of configured profiles, refreshed on each list load; SelectProfile clamps its
		/// argument against this value.
		/// </summary>
		int iloscpoz;
		/// <summary>
		/// List index of the profile shown in panel A; it moves in steps of four.
		/// </summary>
		int posX = 0;
		/// <summary>
		/// Working copy of the selected profile; its Uid also tells LoadProfilesList which panel to
		/// highlight.
		/// </summary>
		Profil newProfil = new Profil();
		CryptoApi Konfig = new CryptoApi();

		public LoginPage2()
		{
			// Restores the paging offset saved by the last successful login, so the page reopens
			// on the same group of profiles.
			posX = SignerApp.m_lastShift;
			this.InitializeComponent();
			// Lets bindings in the page's markup read this control's public properties, such as
			// wersja.
			this.DataContext = this;

			// When the main window's title is "nPodpis" and a user is logged in, opening this page
			// signs that user out first.
			if (Application.Current.MainWindow.Title == "nPodpis")
			{
				if (SignerApp.czyZalogowany == true)
				{
					SignerApp.SignOut(false);
				}
			}

			// Exactly one of the two language buttons is visible, chosen by whether the current
			// language is "en".
			if (SignerApp.Language == "en") {
				languageButton.Visibility = Visibility.Collapsed;
				languageButtonAlt.Visibility = Visibility.Visible;
			} else {
				languageButton.Visibility = Visibility.Visible;
				languageButtonAlt.Visibility = Visibility.Collapsed;
			}
			// All four panels and both paging buttons start hidden; LoadProfilesList reveals only
			// the ones it needs.
			profilePanelA.Visibility = Visibility.Collapsed;
			profilePanelB.Visibility = Visibility.Collapsed;
			profilePanelC.Visibility = Visibility.Collapsed;
			profilePanelD.Visibility = Visibility.Collapsed;
			prevPageButton.Visibility = Visibility.Collapsed;
			nextPageButton.Visibility = Visibility.Collapsed;
		}

		public string wersja
		{
			get {
				// wersjaNOE can be updated from the fifth field of a successful login answer.
				return string.Format("{0}", SignerApp.wersjaNOE);
			}
		}

		private void stronaLogowania_Loaded(object sender, RoutedEventArgs e)
		{
			LoadProfile();
			Ready();
			passwordBox.Focus();
			// The timeout flag is cleared before the notice is shown, so the idle-logout message
			// appears only once.
			if (SignerApp.czyTimeout)
			{
				SignerApp.czyTimeout = false;
				System.Windows.MessageBox.Show("Upłynął czas bezczynności. użytkownik został wylogowany.", "nPodpis", MessageBoxButton.OK, MessageBoxImage.Information);
			}
		}

		/// <summary>
		/// Załadowanie listy profili
		/// </summary>

		private void LoadProfile()
		{
			// With no profiles, the page navigates to the new-profile page; navigation errors are
			// ignored and the list is still loaded.
			iloscpoz = Enumerable.Count<Profil>(SignerApp.Config.profile);
			if (iloscpoz < 1)
			{
				BBCodeBlock c = new BBCodeBlock();
				try
				{
					c.LinkNavigator.Navigate(new System.Uri("/Nowy_profil.xaml", System.UriKind.Relative), this, NavigationHelper.FrameSelf);
				}
				catch (Exception)
				{
				}

			}

			LoadProfilesList();
			AppConfig.IsTest = false;
		}
		private void LoadProfilesList()
		{
			string btnName = "";
			string btnName2 = "";
			string tbName = "";
			int i = 0;
			int wybranaPozycja = 0;
			string uid = "";
			prevPageButton.Visibility = Visibility.Collapsed;
			nextPageButton.Visibility = Visibility.Collapsed;

			profilePanelA.Visibility = Visibility.Collapsed;
			profilePanelB.Visibility = Visibility.Collapsed;
			profilePanelC.Visibility = Visibility.Collapsed;
			profilePanelD.Visibility = Visibility.Collapsed;

			profilePanelA.Background = Brushes.Transparent;
			profilePanelB.Background = Brushes.Transparent;
			profilePanelC.Background = Brushes.Transparent;
			profilePanelD.Background = Brushes.Transparent;

			try
			{
				iloscpoz = Enumerable.Count<Profil>(SignerApp.Config.profile);
				// Example: with 10 profiles and posX 8, i is 2, so panels A and B show indices 8
				// and 9, Next stays hidden and Prev is shown.
				i = iloscpoz - posX;
				if (i > 4)
				{
					i = 4;
				}
				if (i < 1)
				{
					return;
				}

				if (iloscpoz - posX > 4)
				{
					nextPageButton.Visibility = Visibility.Visible;
				}
				if (posX > 0)
				{
					prevPageButton.Visibility = Visibility.Visible;
				}
				// Prefers the profile already held in newProfil and otherwise falls back to the
				// last logged-in profile.
				uid = newProfil.Uid == "" ? SignerApp.m_lastProfUid : newProfil.Uid;

				// With no known Uid, panel A is preselected only on the first page; on later pages
				// nothing is selected.
				if ((uid == "") && (posX == 0))
				{
					wybranaPozycja = 1;
				}
				for (int y = 1; y <= i; y = y + 1)
				{
					// Panel controls are found by name from a letter: y=1 gives suffix A and y=4
					// gives D; controls that are not found are skipped.
					btnName = string.Format("profilePanel{0}", (char)('A' + y - 1));
					tbName = string.Format("profileNameText{0}", (char)('A' + y - 1));
					btnName2 = string.Format("profileButton{0}", (char)('A' + y - 1));
					StackPanel parentItem = (StackPanel)FindName(btnName);
					if (parentItem != null)
					{
						parentItem.Visibility = Visibility.Visible;
					}
					TextBlock activeTB = (TextBlock)FindName(tbName);
					if (activeTB != null)
					{
						// Panel y maps to list index y + posX - 1.
						activeTB.Text = SignerApp.Config.profile[y + posX - 1].Name;
					}
					ModernButton activeBTN = (ModernButton)FindName(btnName2);
					if (activeBTN != null)
					{
						activeBTN.ToolTip = SignerApp.Config.profile[y + posX - 1].nazwaBanku;
					}
					if (uid != "")
					{
						if (SignerApp.Config.profile[y + posX - 1].Uid == uid)
						{
							wybranaPozycja = y;
						}
					}
				}
				if (wybranaPozycja > 0)
				{
					SelectProfile(wybranaPozycja);
				}
			}
			catch (Exception ex)
			{
				// Any exception is shown and logged, and panels filled before the failure stay
				// visible.
				System.Windows.MessageBox.Show(ex.Message, Res.ExceptionTitle, MessageBoxButton.OK, MessageBoxImage.Information);
				AppConfig.LogError(string.Format("Exception:{0}", ex.Message));
			}
		}

		/// <summary>
		/// item is a 1-based panel position, clamped to 1..iloscpoz; for example, item 3 with posX
		/// 4 copies list index 6.
		/// </summary>
		private void SelectProfile(int item)
		{
			string btnName = "";
			passwordBox.Password = "";
			// The password and the previous selection are cleared before the new profile is copied
			// in.
			newProfil.Clear();
			if (item > iloscpoz)
			{
				item = iloscpoz;
			}
			if (item < 1)
			{
				item = 1;
			}
			btnName = string.Format("profilePanel{0}", (char)('A' + item - 1));
			profilePanelA.Background = Brushes.Transparent;
			profilePanelB.Background = Brushes.Transparent;
			profilePanelC.Background = Brushes.Transparent;
			profilePanelD.Background = Brushes.Transparent;
			try
			{
				newProfil.CopyFrom(SignerApp.Config.profile[item + posX - 1]);

				statusTextSecondary.Text = string.Concat(newProfil.nazwaBanku, "\n", newProfil.Description);
				StackPanel activePNL = (StackPanel)FindName(btnName);
				if (activePNL != null)
				{
					// Highlights the chosen panel in a translucent blue (alpha 64 of 255).
					activePNL.Background = new SolidColorBrush(Color.FromArgb(64, 27, 161, 226));
				}
			}
			catch (Exception ex)
			{
				System.Windows.MessageBox.Show(ex.Message, Res.ExceptionTitle, MessageBoxButton.OK, MessageBoxImage.Information);
				AppConfig.LogError(string.Format("Exception:{0}", ex.Message));
			}
			passwordBox.Focus();
		}
		private void btnStN_Click(object sender, RoutedEventArgs e)
		{
			BBCodeBlock c = new BBCodeBlock();
			try
			{
				c.LinkNavigator.Navigate(new System.Uri("/Nowy_profil.xaml", System.UriKind.Relative), this, NavigationHelper.FrameSelf);
			}
			catch (Exception)
			{
			}
		}
		private void btnProfil_Click(object sender, RoutedEventArgs e)
		{
			int myID = 0;
			// The button's Tag holds its panel position as text; an unparseable Tag yields 0,
			// which SelectProfile clamps to 1.
			int.TryParse((string)(sender as ModernButton).Tag, out myID);
			SelectProfile(myID);
		}

		private void btnNext_Click(object sender, RoutedEventArgs e)
		{
			// Next is only visible when more than four profiles remain, and Prev only when posX >
			// 0, so these steps keep posX in range.
			posX = posX + 4;
			LoadProfilesList();
		}

		private void btnPrev_Click(object sender, RoutedEventArgs e)
		{
			posX = posX - 4;
			LoadProfilesList();
		}
		private void btnLang_Click(object sender, RoutedEventArgs e)
		{
			// Switching language rebuilds MainWindow and closes the old one so the UI reloads; the
			// new window becomes Application.MainWindow.
			if (SignerApp.Language == "en") { SignerApp.SetLanguage("pl"); } else { SignerApp.SetLanguage("en"); }
			MainWindow reg = new MainWindow();
			Application.Current.MainWindow.Close();
			reg.Show();
			Application.Current.MainWindow = reg;
		}
		private void btn_Dalej_Click(object sender, RoutedEventArgs e)
		{
			Dalej();
		}
		private void EnterKeyEvent(object sender, KeyEventArgs e)
		{
			// Enter triggers the same path as the Next button.
			if (e.Key == Key.Enter)
			{
				Dalej();
			}
		}

		private void Dalej()
		{
			// Requires a selected profile whose Code, Uid and Name are non-empty.
			if (newProfil.Code.Length < 1 || newProfil.Uid.Length < 1 || newProfil.Name.Length < 1)
			{
				System.Windows.MessageBox.Show(Res.EmptyProfileFields, Res.AppTitle, MessageBoxButton.OK, MessageBoxImage.Information);
				return;
			};
			string _passwd = this.passwordBox.Password;
			if (_passwd != "")
			{
				// Only a digest is sent: the password's UTF-8 bytes are hashed with SHA-256 and
				// Base64-encoded, which always gives 44 characters.
				_passwd = Convert.ToBase64String(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(_passwd)));
				RegProfil(_passwd);
			}
			else
			{
				System.Windows.MessageBox.Show(Res.NoPassword, Res.AppTitle, MessageBoxButton.OK, MessageBoxImage.Information);
			}
		}
		private void RegProfil(string passwd)
		{
			// The UI stays disabled until the completion handler or the failure branch below calls
			// Ready.
			Busy();

			string myUrl = SignerApp.czyAntywirus ? "https://www.signer.example/cgi-bin/nPodpis2.pl" : "http://localhost:5128/cgi-bin/nPodpis2.pl";
			// The request is the endpoint chosen by czyAntywirus, then "?passwd=", then the hash.
			string request = string.Concat(myUrl, "?passwd=", passwd);

			bool ok = SignerApp.SignAsyncWithProfile(newProfil, 1, request, new SignerApp.CompletedHandler(czyZalogowanyAS_Odp));

			// A false return means the request was not started, so the UI is re-enabled here and
			// not in the handler.
			if (!ok)
			{
				System.Windows.MessageBox.Show(Res.ConnectionError, Res.ErrorTitle, MessageBoxButton.OK, MessageBoxImage.Information);
				Ready();
			}
		}

		/// <summary>
		/// Only result 0 continues: an Error gives a connection message, -1 means a wrong password,
		/// and -2 offers to download a newer configuration for the profile and reload the list; any
		/// other code is shown with the server answer.
		/// </summary>
		private void czyZalogowanyAS_Odp(object sender, proxCompletedEventArgs completeEvent)
		{
			AppConfig.LogInfo("LoginAS:");
			try
			{
				if (completeEvent.Error != null)
				{
					Ready();
					System.Windows.MessageBox.Show(Res.ConnectionError, Res.ProblemTitle, MessageBoxButton.OK, MessageBoxImage.Information);
					AppConfig.LogError(string.Format("Exception:{0}", completeEvent.Error.Message));
					return;
				}
				if (completeEvent.Result == -1)
				{
					Ready();
					System.Windows.MessageBox.Show(string.Concat(Res.WrongPassword, "\n\n", completeEvent.Answer), Res.ProblemTitle, MessageBoxButton.OK, MessageBoxImage.Information);
					AppConfig.LogError("Login: Niepoprawas wartość hasła.");
					return;
				}
				if (completeEvent.Result == -2)
				{
					Ready();
					if (System.Windows.MessageBox.Show(Res.NewVersionBlocked, Res.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
					{
						Konfig.Download(newProfil.Uid);
						LoadProfile();
						Ready();
						Keyboard.Focus(passwordBox);
					}
					AppConfig.LogError("Login: Aplikacja posiada nowszą wersję.");
					return;
				}
				if (completeEvent.Result != 0)
				{
					Ready();
					System.Windows.MessageBox.Show(string.Concat(completeEvent.Result.ToString(), "\n\n", completeEvent.Answer), Res.ProblemTitle, MessageBoxButton.OK, MessageBoxImage.Information);
					AppConfig.LogError(string.Concat("Login: ", completeEvent.Result.ToString(), "\n\n", completeEvent.Answer));
					return;
				}

				Debug.WriteLine(string.Format("Exception:{0}", completeEvent.Answer));
				Debug.WriteLine(string.Format("Exception:{0}", completeEvent.Description));

				string key = "";
				string message = "";
				string[] parts;
				string accounts = "";
				string field = "";
				int version = 0;
				// On success, the session, profile, Uid and page offset are saved to SignerApp,
				// the working copy is cleared and the logged-in flag is set.
				SignerApp.m_sesja = completeEvent.Session;
				SignerApp.CurrentProfile.CopyFrom(newProfil);
				SignerApp.m_lastProfUid = newProfil.Uid;
				SignerApp.m_lastShift = posX;
				newProfil.Clear();
				SignerApp.czyZalogowany = true;
				try
				{
					// The answer is '|'-separated into user name, user id, key, message and an
					// optional version; for example, "A|7|K|Hi|12" sets wersjaNOE to 12. If fields
					// are missing, the exception is swallowed, so later values stay empty.
					parts = completeEvent.Answer.Split(new char[] { '|' });
					SignerApp.CurrentProfile.UserName = parts[0];
					SignerApp.CurrentProfile.UserId = parts[1];
					key = parts[2];
					message = parts[3];
					if (Enumerable.Count<string>(parts) > 4)
					{
						// A non-numeric version field sets the version to 0.
						SignerApp.wersjaNOE = int.TryParse(parts[4], out version) ? version : 0;
					}
				}
				catch
				{
				}
				if (message.Length > 0)
				{
					System.Windows.MessageBox.Show(message, "nPodpis", MessageBoxButton.OK, MessageBoxImage.Information);
				}
				try
				{
					// Settings is '#'-separated into permissions, accounts, then "number:a:b"
					// entries, each list ';'-separated. The permissions are the user's certificates
					// ("serial|name;serial"), which fill the certificate list that signing reads. An
					// empty first field means all of Settings is the accounts list.
					field = CryptoApi.GetField(0, completeEvent.Description, '#');
					if (field.Length > 0)
					{
						SignerApp.CurrentProfile.Permissions = field.Split(new char[] { ';' });
						SignerApp.CurrentProfile.zaladujListeCertow(field);
						accounts = CryptoApi.GetField(1, completeEvent.Description, '#');
						field = CryptoApi.GetField(2, completeEvent.Description, '#');
						if (field.Length > 0)
						{
							// Each entry has the form "number:a:b"; "3:x:y" adds NumberedName(3,
							// "x", "y"), while malformed entries or numbers of 0 or less are
							// skipped.
							parts = field.Split(new char[] { ';' });
							foreach (string entry in parts)
							{
								try
								{
									string[] values = entry.Split(new char[] { ':' });
									int number = Convert.ToInt32(values[0]);
									if (number > 0)
									{
										SignerApp.CurrentProfile.tListaRach.Add(new NumberedName(number, values[1], values[2]));
									}
								}
								catch
								{
								}
							}
						}
					}
					else
					{
						accounts = completeEvent.Description;
					}
					// Default account entries are ';'-separated and split on ':'; when the first
					// piece equals the fixed endpoint string, the second piece becomes
					// SelectedAccount, and the last match wins.
					if (SignerApp.CurrentProfile.DefaultAccounts != "")
					{
						parts = SignerApp.CurrentProfile.DefaultAccounts.Split(new char[] { ';' });
						foreach (string entry in parts)
						{
							try
							{
								string[] values = entry.Split(new char[] { ':' });
								if (values[0] == "https://www.signer.example/cgi-bin/nPodpis2.pl")
								{
									SignerApp.CurrentProfile.SelectedAccount = values[1];
								}
							}
							catch
							{
							}
						}
					}
					// Without a default, the account whose ':'-split first piece equals the key
					// from the answer is selected; the last match wins.
					if (SignerApp.CurrentProfile.SelectedAccount == "")
					{
						parts = accounts.Split(new char[] { ';' });
						foreach (string entry in parts)
						{
							try
							{
								string[] values = entry.Split(new char[] { ':' });
								if (values[0] == key)
								{
									SignerApp.CurrentProfile.SelectedAccount = values[1];
								}
							}
							catch
							{
							}
						}
					}
				}
				catch
				{
				}
				// The idle-lock window replaces the login window as the application's main window.
				IdleLockWindow next = new IdleLockWindow();
				Application.Current.MainWindow.Close();
				next.Show();
				Application.Current.MainWindow = next;
				AppConfig.LogInfo(string.Concat(SignerApp.CurrentProfile.Name, " zalogowany"));
			}
			catch (Exception ex)
			{
				System.Windows.MessageBox.Show(ex.Message, Res.ProblemTitle, MessageBoxButton.OK, MessageBoxImage.Information);
				AppConfig.LogError(string.Format("Exception:{0}", ex.Message));
			}

			// Reached after success or a caught exception; the early-return branches call Ready
			// themselves.
			Ready();
		}

		private void Ready()
		{
			// Ready and Busy are exact opposites: Ready shows busyPanel, hides the ring and
			// enables the grid.
			busyPanel.Visibility = Visibility.Visible;
			busyRing.Visibility = Visibility.Collapsed;
			rootGrid.IsEnabled = true;
		}

		private void Busy()
		{
			busyPanel.Visibility = Visibility.Collapsed;
			busyRing.Visibility = Visibility.Visible;
			rootGrid.IsEnabled = false;
		}
	}
}
