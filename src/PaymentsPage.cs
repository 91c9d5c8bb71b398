/*
 * Shows the transfer documents of the group in SignerApp.m_zaznaczonaGrupa, lets the user filter
 * them, and signs the checked ones. OnNavigatedTo or the refresh button start an asynchronous
 * request with code 146. Its handler, pobierzPrzelewyAS_Odp, fills prCollection, and the grid
 * shows ItemsView, the default view over that collection. Every filter property setter and the
 * account combo handler reapply the FiltrujPostep predicate and uncheck all rows. Unless a request
 * is pending (_blokowanieOstrzezen), they then call ShowResults, which recounts checked rows and
 * per-currency totals. Signing sends the checked ids, a certificate thumbprint and a signature
 * through a synchronous call with code 144.
 */
using FirstFloor.ModernUI.Windows;
using FirstFloor.ModernUI.Windows.Controls;
using FirstFloor.ModernUI.Windows.Navigation;
using nPodpis;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace App.Signing
{
  public sealed partial class PaymentsPage : UserControl, IContent, INotifyPropertyChanged
	{
		/// <summary>
		/// Inclusive date range compared with each document's data; ClearFiltr sets it to one month
		/// either side of the current time.
		/// </summary>
		private DateTime _filtrOdDaty;
		private DateTime _filtrDoDaty;
		/// <summary>
		/// Each amount bound is kept as two texts, a whole part and a fraction: odKwoty1/odKwoty2
		/// for the lower bound, doKwoty1/doKwoty2 for the upper. FiltrujPostep(Object) joins them.
		/// </summary>
		private string _odKwoty1;
		private string _odKwoty2;
		private string _doKwoty1;
		private string _doKwoty2;
		private ObservableCollection<KeyValuePair<int, string>> _CmbContentJednostki;
		private ObservableCollection<KeyValuePair<string, string>> _CmbContentRachunki;
		/// <summary>
		/// Default view over prCollection. FiltrujPostep assigns its filter, and ZlicZaznaczone and
		/// the select-all handler walk only the rows it lets through.
		/// </summary>
		public CollectionView ItemsView;
		private CryptoApi _crypto;
		/// <summary>
		/// Set when the profile's unit list has more than one character; it only controls whether
		/// WarningBorder is shown.
		/// </summary>
		private bool PokazFiltr;
		/// <summary>
		/// True while a code 146 request is outstanding, so filter changes made meanwhile do not
		/// call ShowResults on the still empty list.
		/// </summary>
		private bool _blokowanieOstrzezen;
		/// <summary>
		/// Raised during bulk check or uncheck, so the per-row handlers skip recounting until the
		/// bulk change ends.
		/// </summary>
		private bool _allchk;
		private string _filtrTekst = string.Empty;
		/// <summary>
		/// Per-currency totals keyed by waluta, rebuilt by ZlicZaznaczone and shown in SummaryText.
		/// </summary>
		private Dictionary<string, AmountRange> _allSumDict = new Dictionary<string, AmountRange>();
		/// <summary>
		/// Account names a document's sender account must match to pass the filter; LoadRachunki
		/// and cbRachunki_SelectionChanged refill it.
		/// </summary>
		private List<string> tFiltrJednostki = new List<string>();

		public PaymentsPage()
		{
			InitializeComponent();

			TitleBlock.Text = SignerApp.CurrentProfile.UserName + " - " + SignerApp.wersjaNOE;
			_crypto = new CryptoApi();

      CmbContentJednostki = new ObservableCollection<KeyValuePair<int, string>>();
			CmbContentRachunki = new ObservableCollection<KeyValuePair<string, string>>();

			Init_FiltrJednostki_Rachunki();
			prCollection = new ObservableCollection<TransferDocument>();
			ItemsView = CollectionViewSource.GetDefaultView(prCollection) as CollectionView;
			// ClearFiltr goes through the property setters, each of which reapplies the filter to
			// ItemsView, so the view must be created before this call.
			ClearFiltr();
			PaymentsGrid.ItemsSource = ItemsView;
			// The XAML bindings to the filter properties and combo collections resolve against the
			// page itself.
			DataContext = this;
			AppConfig.Metoda("Inicjalizacja");
		}

		#region PUBLIC
		public ObservableCollection<KeyValuePair<int, string>> CmbContentJednostki
		{
			get { return _CmbContentJednostki; }
			private set { _CmbContentJednostki = value; }
		}
		public ObservableCollection<KeyValuePair<string, string>> CmbContentRachunki
		{
			get { return _CmbContentRachunki; }
			private set { _CmbContentRachunki = value; }
		}


		///Filtr
    public string filtrTekst
		{
			get { return _filtrTekst; }
			set
			{
				// Surrounding spaces are dropped, so a query of only spaces becomes empty and
				// turns the title filter off.
				_filtrTekst = value.Trim();
				OnPropertyChanged("filtrTekst");
				// Like every filter setter, this reapplies the whole filter at once.
				FiltrujPostep();
			}
		}

		/// <summary>
		/// Filtr -  daty
		/// </summary>
		public DateTime filtrOdDaty
		{
			get { return _filtrOdDaty; }
			set
			{
				_filtrOdDaty = value;
				OnPropertyChanged("filtrOdDaty");
        FiltrujPostep();
			}
		}
		public DateTime filtrDoDaty
		{
			get { return _filtrDoDaty; }
			set
			{
				_filtrDoDaty = value;
				OnPropertyChanged("filtrDoDaty");
        FiltrujPostep();
			}
		}

		/// <summary>
		/// Filtr - kwoty (od, do)
		/// </summary>
		public string odKwoty1
		{
			get { return _odKwoty1; }
			set
			{
				_odKwoty1 = value;
				OnPropertyChanged("odKwoty1");
        FiltrujPostep();
			}
		}
		public string odKwoty2
		{
			get { return _odKwoty2; }
			set
			{
				_odKwoty2 = value;
				OnPropertyChanged("odKwoty2");
        FiltrujPostep();
			}
		}
		public string doKwoty1
		{
			get { return _doKwoty1; }
			set
			{
				_doKwoty1 = value;
				OnPropertyChanged("doKwoty1");
        FiltrujPostep();
			}
		}
		public string doKwoty2
		{
			get { return _doKwoty2; }
			set
			{
				_doKwoty2 = value;
				OnPropertyChanged("doKwoty2");
				FiltrujPostep();
			}
		}
		#endregion PUBLIC

		#region Event
		public event PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propName));
			}
		}
		#endregion Event

		#region PRIVATE
		/// <summary>
		/// Holds every document from the last response, unfiltered; the grid sees it only through
		/// ItemsView.
		/// </summary>
		private ObservableCollection<TransferDocument> prCollection { get; set; }
		/// <summary>
		/// Filtr do wyników
		/// </summary>
		/// <param name="pDat">objekt do filtrowania</param>
		/// <returns>true lub false</returns>
		private bool FiltrujPostep(Object pDat)
		{
			bool _WynikFiltrowania = false;
			// ItemsView calls this predicate for each item. A non-TransferDocument item leaves
			// _obiekt null, the field access below throws, and the catch hides the item.
			TransferDocument _obiekt = pDat as TransferDocument;
			Decimal dOdKwot = 0;
			Decimal dDoKwot = 0;
			// The amount is assembled as whole part, point, fraction, and parsed with the invariant
			// culture. For example, "12" and "50" give "12.50", which is 12.50 in every language.
			// When both boxes are empty the text is ".", which does not parse, so the bound stays 0.
			bool chkOd = Decimal.TryParse(odKwoty1 + "." + odKwoty2, NumberStyles.Number, CultureInfo.InvariantCulture, out dOdKwot);
			bool chkDo = Decimal.TryParse(doKwoty1 + "." + doKwoty2, NumberStyles.Number, CultureInfo.InvariantCulture, out dDoKwot);

			try
			{
				// The text joined from these seven fields is a second key, tried against
				// tFiltrJednostki when the account number alone is not in it.
				string[] tFraza = new string[7];
				tFraza[0] = _obiekt.nadawca1;
        tFraza[1] = _obiekt.odbiorca1;
        tFraza[2] = _obiekt.id.ToString();
				tFraza[3] = _obiekt.odbiorca4;
				tFraza[4] = _obiekt.rachNadawcy;
				tFraza[5] = _obiekt.odbiorca2;
				tFraza[6] = _obiekt.odbiorca3;
				string tLinia = string.Concat(tFraza);

        // Spaces are removed so the account number reformatted at load can match the names stored
        // in tFiltrJednostki. While that list is empty, every document is rejected here.
        string sRachunek = _obiekt.rachNadawcy.Replace(" ", "");
        if (!tFiltrJednostki.Contains(sRachunek))
				{
					if (!tFiltrJednostki.Contains(tLinia))
						return false;
				}

				// A lower bound that failed to parse is 0, so it only excludes negative amounts.
				// With a bound of 12.50, an amount of 12.49 is hidden.
				if (_obiekt.kwota < dOdKwot)
					return false;

				// An upper bound of 0, or one that failed to parse, means no upper limit. "100"
				// and "" give "100.", which parses as 100.
				if (dDoKwot > Decimal.Zero)
				{
					if (_obiekt.kwota > dDoKwot)
						return false;
				}

				// Title search is a case-insensitive substring match on tytul1 only.
				if (!String.IsNullOrWhiteSpace(filtrTekst))
				{
					if (_obiekt.tytul1.IndexOf(filtrTekst, StringComparison.OrdinalIgnoreCase) < 0)
						return false;
				}

				// CompareTo uses the full date and time, and both ends are inclusive.
				if (_obiekt.data.CompareTo(filtrOdDaty) < 0 || _obiekt.data.CompareTo(filtrDoDaty) > 0)
					return false;

				_WynikFiltrowania = true;
			}
			catch (Exception ex)
			{
				// Any exception is only logged, and the item stays hidden because the result is
				// still false.
				AppConfig.Blad("FiltrujPostep: " + ex.Message);
			}

			return _WynikFiltrowania;
    }

		/// <summary>
		/// Metoda otrzymuje wywołanie jako pierwsza
		/// </summary>
		/// <param name="e"></param>
		public void OnNavigatedTo(NavigationEventArgs e)
		{
			AppConfig.Zrzut("I.OnNavigatedTo");

			// The load starts first: while it is pending, the filter setters below do not show the
			// still empty list, which would navigate away from the page.
			LoadDataLastBatche();

			// The first entry of each combo selects all units and all accounts.
			AccountComboBox.SelectedIndex = 0;
			UnitComboBox.SelectedIndex = 0;

			ClearFiltr();

			AppConfig.Zrzut("I.Koniec wykonania - OnNavigatedTo");
		}

		/// <summary>
		/// Metoda otrzymuje wywołanie jako 2 (po OnNavigatedTo)
		/// </summary>
		/// <param name="e"></param>
		public void OnFragmentNavigation(FragmentNavigationEventArgs e)
		{
			Debug.WriteLine("I.OnFragmentNavigation");
		}

		/// <summary>
		/// Metoda otrzymuje wywołanie jako 3-ostatnie (po OnFragmentNavigation)
		/// </summary>
		/// <param name="e"></param>
		public void OnNavigatedFrom(NavigationEventArgs e)
		{
			Debug.WriteLine("I.OnNavigatedFrom");
		}

		/// <summary>
		/// Metoda otrzymuje wywołanie jako oostatnia lub nie dochodzi w ogóle	jesli dany content nie jest aktualnie wyświetlany
		/// </summary>
		/// <param name="e"></param>
		public void OnNavigatingFrom(NavigatingCancelEventArgs e)
		{
			Debug.WriteLine("I.OnNavigatingFrom");
		}

		/// <summary>
		/// Pokazanie results
		/// </summary>
		private void ShowResults()
		{
			// Called after every load and, unless a request is pending, after each filter change.
			SignerApp.UpdateIdleTimeout();
			LoadingRing.Visibility = System.Windows.Visibility.Hidden;
			LoadingGrid.Visibility = Visibility.Visible;
			MainPanel.Visibility = Visibility.Visible;

			// IsEmpty reflects the filtered view, so a filter that hides every row shows EmptyText
			// instead of the grid.
			if (ItemsView.IsEmpty)
			{
				PaymentsGrid.Visibility = Visibility.Hidden;
				EmptyText.Visibility = Visibility.Visible;
			}
			else
			{
				PaymentsGrid.Visibility = Visibility.Visible;
				EmptyText.Visibility = Visibility.Hidden;
			}

			ZlicZaznaczone();
			// prCollection is the unfiltered list. Only when the load itself returned nothing does
			// the page navigate to szachownica.xaml, through a new BBCodeBlock's LinkNavigator,
			// with navigation errors ignored.
			if (prCollection.Count == 0)
			{
				BBCodeBlock bc = new BBCodeBlock();
				// wyslanie Url
				try { 
          bc.LinkNavigator.Navigate(new Uri("/source/szachownica.xaml", UriKind.Relative), this); }
				catch { }
			}
    }
        private void HideResults()
        {
            // Reverse of ShowResults, used while a request is pending: the loading ring is shown
            // and the content hidden.
            LoadingGrid.Visibility = Visibility.Hidden;
            LoadingRing.Visibility = Visibility.Visible;
            MainPanel.Visibility = Visibility.Hidden;
        }
        #endregion PRIVATE

        #region Filtr
        private void Init_FiltrJednostki_Rachunki()
		{
			try
			{
				// Entry key 0, "Wszystkie", is the all-units choice; LoadRachunki treats key 0 as
				// no unit restriction.
				CmbContentJednostki.Clear();
				CmbContentJednostki.Add(new KeyValuePair<int, string>(0, "Wszystkie"));
				// tListaJednostek is read as "number:name" pairs separated by ";". For example,
				// "3:A;5:B" adds keys 3 and 5. The length test counts characters, not units.
				if (SignerApp.CurrentProfile.tListaJednostek.Length > 1)
				{
					PokazFiltr = true;
					try
					{
						string[] tLista = SignerApp.CurrentProfile.tListaJednostek.Split(';');
						for (int i = 0; i < tLista.Length; i++)
						{
							var tJed = tLista[i];
							try
							{
								// An entry without a colon, or with a non-numeric number, throws
								// and is skipped without a log entry.
								string[] tDane = tJed.Split(':');
								CmbContentJednostki.Add(new KeyValuePair<int, string>(Convert.ToInt32(tDane[0]), tDane[1]));
							}
							catch { }
						}
					}
					catch (Exception e)
					{
						AppConfig.Blad("Init_FiltrJednostki_Rachunki -01- " + e.Message);
					}
				}
				else
				{
					PokazFiltr = false;
					AppConfig.Blad("Init_FiltrJednostki_Rachunki: BRAK Jednostek");
				}

				UnitComboBox.SelectedIndex = 0;

				if (PokazFiltr)
					WarningBorder.Visibility = Visibility.Visible;
				else
					WarningBorder.Visibility = Visibility.Hidden;
			}
			catch (Exception e)
			{
				AppConfig.Blad("Init_FiltrJednostki_Rachunki -02- " + e.Message);
			}
		}

		private void OnCbJednostkiSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				// Unboxing the selected pair throws when nothing is selected; the error is logged
				// and the account list stays as it was.
				var kvp = (KeyValuePair<int, string>)(sender as ComboBox).SelectedItem;
				LoadRachunki(kvp.Key);
			}
			catch (Exception ex)
			{
				AppConfig.Blad("cbJednostki_SelectionChanged: " + ex.Message);
			}
		}

		/// <summary>
		///  Filtr po kli dla Rachunki
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void cbRachunki_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// A null selection, as after the account list is cleared, is ignored and leaves the
			// filter list untouched.
			if (((ComboBox)sender).SelectedItem != null)
			{
				KeyValuePair<string, string> kvp = (KeyValuePair<string, string>)((ComboBox)sender).SelectedItem;
				tFiltrJednostki.Clear();
				// The all-accounts entry puts every key of the combo into the filter, the
				// "Wszystkie" key included; any other entry restricts the filter to that single
				// account.
				if (kvp.Key == "Wszystkie")
				{
					foreach (KeyValuePair<string, string> k in CmbContentRachunki)
					{
						tFiltrJednostki.Add(k.Key);
					}
				}
				else
				{
					tFiltrJednostki.Add(kvp.Key);
				}
				FiltrujPostep();
			}
		}

		/// <summary>
		///  Wczytanie Rachunki
		/// </summary>
		private void LoadRachunki(int oddzial)
		{
			tFiltrJednostki.Clear();
			CmbContentRachunki.Clear();
			CmbContentRachunki.Add(new KeyValuePair<string, string>("Wszystkie", "WSZYSTKIE RACHUNKI"));
			try
			{
				// Unit 0 takes every account; otherwise only accounts whose number equals the unit
				// key are kept. Each kept account enters both tFiltrJednostki and the combo,
				// displayed as "name|label".
				foreach (NumberedName rach in SignerApp.CurrentProfile.tListaRach)
				{
					if (oddzial != 0)
					{
						if (rach.number != oddzial)
							continue;
					}
					tFiltrJednostki.Add(rach.name);
					CmbContentRachunki.Add(new KeyValuePair<string, string>(rach.name, rach.name + "|" + rach.label));
				}
			}
			catch (Exception e)
			{
				AppConfig.Blad("LoadRachunki" + e.Message);
			}
			// Selects the all-accounts entry, which matches tFiltrJednostki, since the list now
			// holds every account just listed.
			AccountComboBox.SelectedIndex = 0;
		}

		private void ClearFiltr()
		{
			UnitComboBox.SelectedIndex = 0;
			AccountComboBox.SelectedIndex = 0;
			// Each assignment below goes through a setter that reapplies the filter, so the filter
			// runs once per line.
			filtrTekst = string.Empty;
			filtrOdDaty = DateTime.Now.AddMonths(-1);
			filtrDoDaty = DateTime.Now.AddMonths(1);
			odKwoty1 = string.Empty;
			odKwoty2 = string.Empty;
			doKwoty1 = string.Empty;
			doKwoty2 = string.Empty;
		}

		private void FiltrujPostep()
		{
			// Assigning Filter makes the CollectionView refresh with the predicate, even when the
			// same method is assigned again.
			ItemsView.Filter = FiltrujPostep;
			// Unchecks every document, hidden or not, so after a filter change only rows checked
			// afterwards are counted and sent for signing.
			OdznaczWszystkie();
			if (!_blokowanieOstrzezen)
				ShowResults();
		}
		#endregion Filtr

		private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
		{
			// Rejects typed text containing any non-digit, so the amount boxes hold digits only;
			// FiltrujPostep adds the point between whole part and fraction.
			System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9]+");
			e.Handled = regex.IsMatch(e.Text);
		}

		private bool LoadDataLastBatche()
		{
			string tExtInfo;
			string tCallParams;
			try
			{
				// Group id 0 loads nothing and returns false, leaving the page as it was.
				if (SignerApp.m_zaznaczonaGrupa.id == 0)
				{
					return false;
				}
				// The page is hidden and emptied before the request, so old rows are not shown
				// while waiting.
				HideResults();
				prCollection.Clear();
				SelectAllCheckBox.IsChecked = false;
				if (!SignerApp.czyZalogowany)
				{
					MessageBox.Show(SignerApp.g_BrakZalogowania, "Otwarcie postępu", MessageBoxButton.OK);
					ShowResults();
					return false;
				}
				// Set only on the path that sends the request; the response handler or a failed
				// send clears it.
				_blokowanieOstrzezen = true;
				tExtInfo = SignerApp.CurrentProfile.pokNiezaakceptowane ? "P" : "T";
				// Group 7 gives "7:*:P" when pokNiezaakceptowane is set, otherwise "7:*:T".
				tCallParams = SignerApp.m_zaznaczonaGrupa.id.ToString() + ":*:" + tExtInfo;
				if (!SignerApp.SignAsync(146, tCallParams, new SignerApp.CompletedHandler(pobierzPrzelewyAS_Odp)))
				{
					MessageBox.Show(SignerApp.g_Message, "Otwarcie postępu", MessageBoxButton.OK);
					AppConfig.Blad("NavigatedTo - Blad wykonania API_E146 - chyba brak polaczenia z baza Global!");
					_blokowanieOstrzezen = false;
          ShowResults();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, SignerApp.g_Message, MessageBoxButton.OK);
				AppConfig.Blad("NavigatedTo -innyBlad- " + ex.Message);
				_blokowanieOstrzezen = false;
				ShowResults();
			}
			// True whenever a request was attempted, also when sending it failed or threw.
			return true;
		}

		/// <summary>
		/// Parsowanie otrzymanej listy opłaczonych rachunków
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="completeEvent"></param>
		private void pobierzPrzelewyAS_Odp(object sender, nPodpis.CYLETOR.proxCompletedEventArgs completeEvent)
		{
			// Runs when the code 146 request completes. An error, result 652, any other non-zero
			// result, a null answer or an empty session each end in SignOut and return without
			// ShowResults.
			AppConfig.Zrzut("pobierzPrzelewyAS_Odp");
			TransferDocument doDodania = new TransferDocument();
			// Cleared first, so filter changes show results again whatever this response holds.
			_blokowanieOstrzezen = false;

			_allSumDict.Clear();

			try
			{
				prCollection.Clear();
				if (completeEvent.Error != null)
				{
					MessageBox.Show(SignerApp.g_Message, "E146 - Odpowiedź", MessageBoxButton.OK);
					AppConfig.Blad("E146 - Odpowiedź: " + completeEvent.Error.Message);
					SignerApp.SignOut(true);
					return;
				}
				else if (completeEvent.Result == 652)
				{
					MessageBox.Show("E146: " + completeEvent.Description, "E146 - Odpowiedź", MessageBoxButton.OK);
					AppConfig.Blad("Error E146: " + SignerApp.g_KodBledu + ": " + completeEvent.Description);
					SignerApp.SignOut(true);
					return;
				}
				else if (completeEvent.Result != 0)
				{
					int wynik = completeEvent.Result;
					MessageBox.Show(wynik.ToString() + ": " + completeEvent.Description, "E146 - Odpowiedź", MessageBoxButton.OK);
					AppConfig.Blad("wynik z E146: " + wynik.ToString() + ": " + completeEvent.Description);
					SignerApp.SignOut(true);
					return;
				}
				else if (completeEvent.Answer == null)
				{
					MessageBox.Show("Brak jakiejkolwiek odpowiedzi.", "Otwarcie postępu", MessageBoxButton.OK);
					AppConfig.Blad("E146: Brak jakiejkolwiek odpowiedzi.");
					SignerApp.SignOut(true);
					return;
				}
				else if (string.IsNullOrEmpty(completeEvent.Session))
				{
					AppConfig.Blad("E146: Brak sesji");
					SignerApp.SignOut(true);
					return;
				}
				else
				{
					// The session from this reply is kept in SignerApp for later calls.
					SignerApp.m_sesja = completeEvent.Session;
					// An empty answer is a valid reply with no transfers, unlike the null case
					// above, and only leaves the list empty.
					if (string.IsNullOrEmpty(completeEvent.Answer))
					{
						AppConfig.Blad("E146: Brak przelewów dla grupy: " + Convert.ToString(SignerApp.m_zaznaczonaGrupa.id));
					}
					else
					{
						AppConfig.Zrzut("E146: " + completeEvent.Answer + " <- wynik Odp");
						string tWynik = completeEvent.Answer;
						try
						{
							// The answer is read as "<" followed by entries separated by ">"; an
							// answer not starting with "<" adds nothing. IsPrzelew parses each
							// entry into doDodania, and each accepted one is added as a new
							// TransferDocument filled by CopyFrom, with the sender account
							// reformatted.
							if (tWynik.Substring(0, 1) == "<")
							{
								tWynik = tWynik.Substring(1);
								List<string> wpisy = tWynik.Split(new char[] { '>' }).ToList();
								foreach (var wpis in wpisy)
								{
									if (doDodania.IsPrzelew(wpis))
									{
										TransferDocument kopia = new TransferDocument();
										kopia.CopyFrom(doDodania);
										kopia.rachNadawcy = CryptoApi.FormatAccountNumber(kopia.rachNadawcy);
										prCollection.Add(kopia);

										if (_allSumDict.ContainsKey(doDodania.waluta))
										{
											var wart = _allSumDict[doDodania.waluta];
											wart.High = wart.High + doDodania.kwota;
										}
										else
											_allSumDict.Add(doDodania.waluta, new AmountRange(Decimal.Zero, doDodania.kwota));
									}
									// doDodania is reset after every entry, accepted or not,
									// before the next entry is parsed into it.
									doDodania.RaZeruj();
								}
								// Id 0 shows the all-groups text. A negative id shows the
								// special-group label and a positive one the plain group label,
								// each followed by the id.
								if (SignerApp.m_zaznaczonaGrupa.id == 0)
									StatusText.Text = SignerApp.g_WszystkieGrupy;
								else
								{
									if (SignerApp.m_zaznaczonaGrupa.id < 0)
										StatusText.Text = SignerApp.g_GrupaSpecjalna + " ";
									else
										StatusText.Text = SignerApp.g_Grupa + " ";
									StatusText.Text = StatusText.Text + Convert.ToString(SignerApp.m_zaznaczonaGrupa.id);
								}
							}
						}
						catch (Exception e)
						{
							AppConfig.Blad("pobierzPrzelewyAS_Odp -02- " + e.Message);
						}
						if (prCollection.Count == 0)
						{
							// An answer that yields no documents is only logged; ShowResults below
							// then navigates away because prCollection is empty.
							AppConfig.Blad("E146: Brak Rachunki dla grupy: " + Convert.ToString(SignerApp.m_zaznaczonaGrupa.id));
						}
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, SignerApp.g_Message, MessageBoxButton.OK);
				AppConfig.Blad("pobierzPrzelewyAS_Odp:- Error:" + ex.Message);
			}

			Debug.WriteLine("II.M1 - Future post pobierzPrzelewyAS_Odp");
			// Reached after success or a caught exception, and shows whatever was loaded before
			// the failure.
			ShowResults();
			Debug.WriteLine("II.M1 - EXIT pobierzPrzelewyAS_Odp");
		}
		#region Button Click event

		private void btnOdsw_Click(object sender, RoutedEventArgs e)
		{
			// Reloads the current group from the server; the filter on ItemsView stays as set.
			bool ret = LoadDataLastBatche();
    }

		private void btn_szczegoly_Click(object sender, RoutedEventArgs e)
		{
			// The row button's Tag holds that row's document, which is stored in
			// SignerApp.m_przelew before the modal dialog opens, owned by the page's window.
			SignerApp.m_przelew = ((Button)sender).Tag as TransferDocument;
			DialogWindow okno = new DialogWindow();
			var win = System.Windows.Window.GetWindow(this);

			okno.Owner = win;
			okno.ShowDialog();
		}

    private void btn_Szukaj_Click(object sender, RoutedEventArgs e)
    {
      FiltrujPostep();
    }

    private void btn_Wyczysc_Click(object sender, RoutedEventArgs e) => ClearFiltr();


    private void CheckBoxAll_Checked(object sender, RoutedEventArgs e)
    {
      // Only rows that ItemsView lets through are checked. The flag stops CheckBox_Checked from
      // recounting once per row, and a single count follows.
      _allchk = true;
      foreach (var obj in ItemsView)
      {
        ((TransferDocument)obj).czyZaznaczony = true;
      }
      _allchk = false;
      ZlicZaznaczone();
    }

    private void CheckBox_Checked(object sender, RoutedEventArgs e)
    {
      if (!_allchk)
        ZlicZaznaczone();
    }
    private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
    {
      if (!_allchk)
        ZlicZaznaczone();
    }
    private void CheckBoxAll_Unchecked(object sender, RoutedEventArgs e)
    {
      OdznaczWszystkie();
    }

    /// <summary>
    /// Unchecks the header and every document in prCollection, including rows the filter hides,
    /// then recounts.
    /// </summary>
    private void OdznaczWszystkie()
    {
      _allchk = true;
      SelectAllCheckBox.IsChecked = false;
      foreach (TransferDocument przelew in prCollection)
      {
        przelew.czyZaznaczony = false;
      }
      _allchk = false;
      ZlicZaznaczone();
    }

    #endregion Button Click
    #region podpisanie
    /// <summary>
    /// Signs tFiltrIdOdbiorcy with a certificate chosen from the profile list and sends it with
    /// code 144. Returns false only when no certificate exists or none is chosen; an empty
    /// signature or a failed call still return true.
    /// </summary>
    private bool PodpisPrzelewy(string idGrp, string tFiltrIdOdbiorcy, bool pokazPrzelewy)
    {
      string sOut = "";
      string sErrOut = "";
      string parCert = "";
      int TlistaCertow = SignerApp.CurrentProfile.tListaCertow.Count();
      if (TlistaCertow == 0)
      {
        MessageBox.Show("Brak w systemie zainstalowanych certyfikatów.", "Podpisanie", MessageBoxButton.OK);
        return false;
      }

      CertificateInfo certok = _crypto.SelectCertificate(SignerApp.CurrentProfile.tListaCertow);
      if (certok == null)
      {
        MessageBox.Show("Brak prawidłowy certyfikat w liście dostępnych certyfikatów.", "Podpisanie", MessageBoxButton.OK);
        return false;
      }
      parCert = _crypto.SignText(certok, tFiltrIdOdbiorcy);
      // When the signature comes back empty, nothing is sent.
      if (parCert.Length > 0)
      {
        try
        {
          // For ids "12,15", the parameter is "12,15~" + thumbprint + "~" + signature.
          string[] tParam = new string[5];
          tParam[0] = idGrp;
          tParam[1] = "~";
          tParam[2] = certok.sThumbprint;
          tParam[3] = "~";
          tParam[4] = parCert;
          string parametr = string.Concat(tParam);
          if (SignerApp.SignSync(144, parametr, out sOut, out sErrOut))
          {
            // Only "0" counts as success. Any other value leaves the page unchanged and is shown.
            if (sErrOut.Equals("0"))
            {
              MessageBox.Show("Transakcje zostały pomyślnie podpisane.", "Zakończone pomyślnie", MessageBoxButton.OK);

              // When every loaded document was signed, the page navigates to szachownica.xaml;
              // otherwise it reloads to show what remains.
              if (pokazPrzelewy)
              {
                BBCodeBlock bc = new BBCodeBlock();
                // wysłanie Url
                try { bc.LinkNavigator.Navigate(new Uri("/source/szachownica.xaml", UriKind.Relative), this); }
                catch { }
                }
              else
              {
                LoadDataLastBatche();
              }
            }
            else
            {
              MessageBox.Show("Błąd " + sOut + "\n" + sErrOut, "Podpisanie", MessageBoxButton.OK);
            }
          }
        }
        catch (Exception ex)
        {
          MessageBox.Show(ex.Message, "Podpisanie", MessageBoxButton.OK);
        }
      }
      return true;
    }

    private void btn_PodpiszZaznaczone_Click(object sender, RoutedEventArgs e)
    {
      string tFiltrIdgrupaCert   = "";
      string tFiltrIdOdbiorcy    = "";
      int _infLacznie            = 0;
      bool _pokazPrzelewy        = false;

      try
      {
        // Walks prCollection, so checked rows are taken even if the view hides them. Ids are
        // joined with commas (12 and 15 give "12,15"), while PobierzIdDoPodpisu strings are joined
        // without a separator and become the signed text.
        foreach (TransferDocument _przelew in prCollection)
        {
            if (_przelew.czyZaznaczony)
          {
            if (tFiltrIdgrupaCert != "")
              tFiltrIdgrupaCert += ",";
            tFiltrIdgrupaCert += _przelew.id.ToString();
            tFiltrIdOdbiorcy += _przelew.PobierzIdDoPodpisu();
            _infLacznie+=1;
            }
          }
        Debug.WriteLine("*przekazana ilość do podpisania :" + prCollection.Count.ToString()); 
        Debug.WriteLine("*przekazana ilość do podpisania :" + _infLacznie.ToString());

        //sprawdzanie czy podpisywane są wszystkie?
        if(_infLacznie >= prCollection.Count)
          _pokazPrzelewy = true;

        // Nothing is sent when no row is checked. _pokazPrzelewy compares with prCollection.Count,
        // the unfiltered total, not the visible count.
        if (tFiltrIdgrupaCert.Length > 0)
        {
          PodpisPrzelewy(tFiltrIdgrupaCert, tFiltrIdOdbiorcy, _pokazPrzelewy);

        }
      }
      catch (Exception ex)
      {
        AppConfig.Blad("Filtr OnClick " + ex.Message);
      }
    }

    #endregion podpisanie

    #region Checkbox Suma

    /// <summary>
    /// Recomputes totals over the filtered ItemsView. Per currency, High collects the amounts of
    /// all visible rows and Low those of the checked rows. TotalText shows checked over visible, so
    /// three visible rows with two checked give "2 / 3".
    /// </summary>
    private void ZlicZaznaczone()
    {
      //zerowanie
      int _infLacznie           = 0;
      _allSumDict.Clear();

      foreach (var obj in ItemsView)
      {
        var przelew = (TransferDocument)obj;
        if (_allSumDict.ContainsKey(przelew.waluta))
        {
          AmountRange suma = _allSumDict[przelew.waluta];
          suma.High = suma.High + przelew.kwota;
        }
        else
        {
          _allSumDict.Add(przelew.waluta, new AmountRange(Decimal.Zero, przelew.kwota));
        }

          // The first visible row of a currency creates its entry just above, so a checked first
          // row still adds its amount to Low here.
          if (przelew.czyZaznaczony)
        {
          if (_allSumDict.ContainsKey(przelew.waluta))
          {
            AmountRange sumaChk = _allSumDict[przelew.waluta];
            sumaChk.Low = sumaChk.Low + przelew.kwota;
          }
          _infLacznie += 1;
        }
      }

      string _infoBankZaznPodsum = "";
      foreach (KeyValuePair<string, AmountRange> kvp in _allSumDict)
      {
        // Each currency appends its AmountRange text, a space, the currency and "∾" to the
        // summary, in the dictionary's enumeration order.
        string[] t = new string[5];
        t[0] = _infoBankZaznPodsum;
        t[1] = kvp.Value.ToString();
        t[2] = " ";
        t[3] = kvp.Key;
        t[4] = "∾"; 
        _infoBankZaznPodsum = string.Concat(t);
      }

      TotalText.Text = _infLacznie.ToString() + " / " + ItemsView.Count.ToString();
      SummaryText.Text = _infoBankZaznPodsum;
    }

    #endregion Checkbox Suma
  }
}
