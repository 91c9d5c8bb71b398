/*
 * Shows the signing requests and any pending order for the current profile, and reloads them
 * through an asynchronous server call in mode 24. Odswiez shows the progress state and sends the
 * request. czyJestZlecenieAS_Odp receives the answer, checks it and stores the session. It then
 * parses the address, rest and products tags with WartoscZnacznika, fills zlecenia and ends with
 * pusty_kod, which sets which panels are visible. The order fields filled there drive
 * btn_kod_Click, which signs the purchase address in czyMaAktywacjePakietu, sends it synchronously
 * in mode 25, and then either warns or opens InfoWindow before refreshing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows;
using FirstFloor.ModernUI.Windows.Controls;
using FirstFloor.ModernUI.Windows.Navigation;
using nPodpis;

namespace App.Signing
{
    /// <summary>
    /// Interaction logic for OrdersPage.xaml
    /// </summary>
    public sealed partial class OrdersPage : UserControl, IContent
    {
        /// <summary>
        /// Bound once as the grid's ItemsSource in the constructor and then only cleared and
        /// refilled, never replaced, so the grid follows its changes.
        /// </summary>
        private ObservableCollection<SigningRequest> zlecenia = new ObservableCollection<SigningRequest>();
        /// <summary>
        /// Address tag text from the last non-empty answer; it decides whether sessionPanel can
        /// show.
        /// </summary>
        private string adres = "";
        private Dictionary<string, string> pary = new Dictionary<string, string>();
        /// <summary>
        /// Second field of a four-part rest value; when non-empty it shows ordersPanel and enables
        /// activation in btn_kod_Click.
        /// </summary>
        public string orderNumber = "";
        /// <summary>
        /// Fourth field of the rest value; this is the text signed and sent in the activation
        /// request and the text passed to InfoWindow.
        /// </summary>
        private String adres_zakupu = "";
        /// <summary>
        /// Set by czyMaAktywacjePakietu to whether the activation answer's template equals
        /// firmowego; when true, btn_kod_Click shows a message instead of InfoWindow.
        /// </summary>
        private bool pokazOstrzezenie = false;

        public OrdersPage()
        {
            Debug.WriteLine("OrdersPage()");
            this.InitializeComponent();
            statusText.Text = SignerApp.CurrentProfile.Name + " " + SignerApp.CurrentProfile.Uid;
            // The shared selected-group holder is emptied so no earlier selection carries over
            // into this page.
            SignerApp.m_zaznaczonaGrupa.Wyczysc();
            orderGrid.ItemsSource = zlecenia;
        }

        public void OnNavigatedTo(NavigationEventArgs e)
        {
            Debug.WriteLine("OrdersPage.OnNavigatedTo");
            statusText.Text = SignerApp.CurrentProfile.Name + " " + SignerApp.CurrentProfile.Uid;
            Odswiez();
        }

        public void OnFragmentNavigation(FirstFloor.ModernUI.Windows.Navigation.FragmentNavigationEventArgs e)
        {
            Debug.WriteLine("OrdersPage.OnFragmentNavigation");
            return;
        }

        public void OnNavigatedFrom(FirstFloor.ModernUI.Windows.Navigation.NavigationEventArgs e)
        {
            Debug.WriteLine("OrdersPage.OnNavigatedFrom");
            return;
        }

        public void OnNavigatingFrom(FirstFloor.ModernUI.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            Debug.WriteLine("OrdersPage.OnNavigatingFrom");
            return;
        }

        private void btn_szczegoly_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The row's data item comes from the clicked button's DataContext. A sender that
                // is not a Button gives null here, and the outer catch logs the resulting
                // exception.
                SigningRequest k = (sender as Button).DataContext as SigningRequest;
                if (k == null)
                {
                    AppConfig.LogError("OrdersPage.btn_szczegoly_Click: Zaznacz kontrahenta.");
                    return;
                }
                // The selected request is copied into SignerApp.m_zaznaczonaGrupa so the details
                // page can read it after navigation.
                SignerApp.m_zaznaczonaGrupa.CopyFrom(k);

                BBCodeBlock b = new BBCodeBlock();
                try
                {
                    b.LinkNavigator.Navigate(new Uri("/Page4.xaml", UriKind.Relative), this, NavigationHelper.FrameSelf);
                }
                catch (Exception ex1)
                {
                    AppConfig.LogError("OrdersPage.btn_szczegoly_Click " + ex1.ToString());
                }
            }
            catch (Exception ex)
            {
                AppConfig.LogError("OrdersPage.btn_szczegoly_Click " + ex.ToString());
            }
        }

        private void btn_kontrah_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                BBCodeBlock b = new BBCodeBlock();
                try
                {
                    b.LinkNavigator.Navigate(new Uri("/Views/XAS.xaml", UriKind.Relative), this, NavigationHelper.FrameSelf);
                }
                catch (Exception ex1)
                {
                    AppConfig.LogError("OrdersPage.btn_kontrah_Click " + ex1.ToString());
                }
            }
            catch (Exception ex)
            {
                AppConfig.LogError("OrdersPage.btn_kontrah_Click " + ex.ToString());
            }
        }

        private void btn_kod_Click(object sender, RoutedEventArgs e)
        {
            SignerApp.UpdateIdleTimeout();
            // Nothing happens without an order from the last answer. After an activation attempt
            // the list is reloaded whether or not activation succeeded.
            if (orderNumber.Length > 0)
            {
                if (czyMaAktywacjePakietu())
                {
                    if (pokazOstrzezenie)
                    {
                        ModernDialog.ShowMessage("Nie można aktywować pakietu.", "", MessageBoxButton.OK);
                    }
                    else
                    {
                        this.PokazInformacje(adres_zakupu);
                    }
                }
                Odswiez();
            }
        }

        private void btnOdsw_Click(object sender, RoutedEventArgs e)
        {
            SignerApp.UpdateIdleTimeout();
            Odswiez();
        }

        private void btnUstawienia_Click(object sender, RoutedEventArgs e)
        {
            BBCodeBlock b = new BBCodeBlock();

            try
            {
                b.LinkNavigator.Navigate(new Uri("/PageUstawienia.xaml", UriKind.Relative), this, NavigationHelper.FrameSelf);
            }
            catch (Exception) { }
        }

        private bool Odswiez()
        {
            this.ShowProgress();
            // The old rows are dropped before the login check, so a logged-out user sees an empty
            // list.
            zlecenia.Clear();

            if (!SignerApp.czyZalogowany)
            {
                ModernDialog.ShowMessage(WPF.Txt("Blad_niezalogowany_korzystasz"), WPF.TextNOE(), MessageBoxButton.OK);
                pusty_kod();
                return false;
            }
            string suffix = SignerApp.CurrentProfile.czyFirma ? "firmowego" : "osobistego";
            // The request text is the profile kind, the user id and a trailing separator, for
            // example osobistego;42; for a personal profile with UserId 42.
            string req = suffix + ";" + SignerApp.CurrentProfile.UserId.ToString() + ";";

            // A false result means the call could not be started. Otherwise the answer arrives
            // later in czyJestZlecenieAS_Odp, which calls pusty_kod.
            if (!SignerApp.SignAsync(24, req, new SignerApp.CompletedHandler(czyJestZlecenieAS_Odp)))
            {
                ModernDialog.ShowMessage(WPF.Txt("Blad_aktywacji_cyrenix"), WPF.TextNOE(), MessageBoxButton.OK);
                pusty_kod();
            }
            return false;
        }

        /// <summary>
        /// Handles the mode 24 answer. The order fields, pairs and the list are reset first, so
        /// their values from an earlier answer never survive a new one. The exception is adres,
        /// which changes only when a non-empty answer is parsed.
        /// </summary>
        private void czyJestZlecenieAS_Odp(object sender, nPodpis.CYLETOR.proxCompletedEventArgs completeEvent)
        {
            SigningRequest k = new SigningRequest();
            orderNumber = "";
            adres_zakupu = "";
            pary.Clear();
            zlecenia.Clear();
            try
            {
                // Checks run in order: transport error, outcome -1, any other non-zero outcome,
                // null answer, then empty session. Each branch logs, signs out and returns without
                // reaching pusty_kod.
                if (completeEvent.Error != null)
                {
                    ModernDialog.ShowMessage(WPF.Txt("Blad_aktywacji_cyrenix"), WPF.TextSTOP(), MessageBoxButton.OK);
                    AppConfig.LogError("OrdersPage.czyJestZlecenieAS_Odp " + completeEvent.Error.ToString());

                    SignerApp.SignOut(false);
                    return;
                }
                else if (completeEvent.Outcome == -1)
                {
                    ModernDialog.ShowMessage(WPF.TextASERROR() + " " + completeEvent.Answer, WPF.TextSTOP(), MessageBoxButton.OK);
                    AppConfig.LogError("OrdersPage.czyJestZlecenieAS_Odp " + WPF.TextASERROR() + " " + completeEvent.Answer);

                    SignerApp.SignOut(false);
                    return;
                }
                else if (completeEvent.Outcome != 0)
                {
                    int wynik = completeEvent.Outcome;
                    ModernDialog.ShowMessage(wynik.ToString() + " " + completeEvent.Answer, WPF.TextSTOP(), MessageBoxButton.OK);
                    AppConfig.LogError("OrdersPage.czyJestZlecenieAS_Odp " + wynik.ToString() + " " + completeEvent.Answer);

                    SignerApp.SignOut(false);
                    return;
                }

                else if (completeEvent.Answer == null)
                {
                    ModernDialog.ShowMessage("Brak odpowiedzi serwera.", WPF.TextNOE(), MessageBoxButton.OK);
                    AppConfig.LogError("OrdersPage.czyJestZlecenieAS_Odp status >" + completeEvent.Answer + "<");
                    SignerApp.SignOut(false);
                    return;
                }

                else if (string.IsNullOrEmpty(completeEvent.Session))
                {
                    AppConfig.LogError("OrdersPage.czyJestZlecenieAS_Odp: pusta sesja");
                    SignerApp.SignOut(false);
                    return;
                }

                // The session from a successful answer replaces the shared one before the answer
                // text is parsed.
                SignerApp.m_sesja = completeEvent.Session;

                if (!string.IsNullOrEmpty(completeEvent.Answer))
                {
                    string odp = completeEvent.Answer;
                    // Parse errors inside this block are swallowed; whatever was set before the
                    // failure stays, and pusty_kod still runs.
                    try
                    {
                        adres = WartoscZnacznika(odp, "address");
                        string rest = WartoscZnacznika(odp, "rest");
                        if (rest.Length > 0)
                        {
                            string[] s = rest.Split(new char[] { ';' });
                            // Only a rest value with exactly four fields sets the order. For
                            // example, a;17;b;c gives orderNumber 17 and adres_zakupu c; any other
                            // field count leaves both empty.
                            if (s.Length == 4)
                            {
                                orderNumber = s[1];
                                adres_zakupu = s[3];
                            }
                        }

                        string products = WartoscZnacznika(odp, "products");
                        if (products.Length > 0)
                        {
                            // A leading 1. prefix is removed before splitting, so 1.A;B yields the
                            // tokens A and B.
                            if (products.Substring(0, 2).Equals("1."))
                                products = products.Substring(2);
                            List<String> tokens = products.Split(new char[] { ';' }).ToList();
                            foreach (String tok in tokens)
                            {
                                // k is a scratch instance used only to test each token. Accepted
                                // tokens become new SigningRequest objects, and k is reset after
                                // every token.
                                if (k.Wczytaj(tok))
                                {
                                    zlecenia.Add(new SigningRequest(tok));
                                }
                                k.Wyczysc();
                            }
                        }
                    }
                    catch { }
                }
            }
            catch (Exception ex2)
            {
                ModernDialog.ShowMessage(ex2.ToString(), WPF.TextSTOP(), MessageBoxButton.OK);
                AppConfig.LogError("OrdersPage.czyJestZlecenieAS_Odp " + ex2.ToString());
            }

            pusty_kod();
        }
        
        /// <summary>
        /// Rebuilds panel visibility from orderNumber, adres and zlecenia. sessionPanel needs a
        /// non-empty adres and czyPokazAdres on the profile. The empty message shows only when the
        /// list, order and session panels are all hidden.
        /// </summary>
        private void pusty_kod() {
            // Everything starts collapsed; the order, session and list panels are then switched on
            // from the parsed state.
            SignerApp.UpdateIdleTimeout();
            progressRing.Visibility = Visibility.Collapsed;
            loadingPanel.Visibility = Visibility.Collapsed;
            refreshButton.Visibility = Visibility.Visible;
            emptyText.Visibility = Visibility.Collapsed;
            listPanel.Visibility = Visibility.Collapsed;

            if (orderNumber.Length > 0)
            {
                ordersPanel.Visibility = Visibility.Visible;
                selectedOrderText.Text = orderNumber;
            }
            else
            {
                ordersPanel.Visibility = Visibility.Collapsed;
            }
            if (adres.Length > 0)
            {
                if (SignerApp.CurrentProfile.pokKontrah)
                {
                    sessionPanel.Visibility = Visibility.Visible;
                    sessionText.Text = adres;
                }
                else
                {
                    sessionPanel.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                sessionPanel.Visibility = Visibility.Collapsed;
            }
            if (zlecenia.Count() > 0)
            {
                listPanel.Visibility = Visibility.Visible;
            }
            if (listPanel.Visibility == Visibility.Collapsed)
            {
                if (ordersPanel.Visibility == Visibility.Collapsed)
                {
                    if (sessionPanel.Visibility == Visibility.Collapsed)
                    {
                        emptyText.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Puts the page in the loading state; listPanel keeps its current visibility until
        /// pusty_kod collapses it.
        /// </summary>
        private void ShowProgress()
        {
            loadingPanel.Visibility = Visibility.Visible;
            progressRing.Visibility = Visibility.Visible;
            emptyText.Visibility = Visibility.Collapsed;
            ordersPanel.Visibility = Visibility.Collapsed;
            sessionPanel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Returns the text between the first opening tag and the first closing tag. It returns an
        /// empty string when either tag is missing or the closing tag comes first. For an answer
        /// that starts with the six-character rest opening tag followed by a;17;b;c, pos is
        /// 0+4+2=6, pos2 is 14, and the result is the eight characters a;17;b;c.
        /// </summary>
        private string WartoscZnacznika(string odp, string tag)
        {
            string wartosc = "";
            int pos = 0;
            int pos2 = 0;
            try
            {
                pos = odp.IndexOf("<" + tag + ">");
                if (pos >= 0)
                {
                    pos += tag.Length + 2;
                    pos2 = odp.IndexOf("</" + tag + ">");
                    if (pos2 > 0 && pos2 >= pos)
                    {
                        wartosc = odp.Substring(pos, pos2 - pos);
                    }
                }
            }
            catch
            {
            }
            return wartosc;
        }

        /// <summary>
        /// Activation is tried only when the profile has a certificate list and a certificate is
        /// selected. The purchase address is signed and sent as address;serial;signature in a
        /// synchronous mode 25 call. The result is true only when that call succeeds and answers
        /// OK; an empty signature or a failed call returns false with no message.
        /// </summary>
        private bool czyMaAktywacjePakietu()
        {
            bool aktywowany = false;
            string tmpl = "";
            string odp = "";
            string wynik = "";
            CryptoApi v = new CryptoApi();

            if (SignerApp.CurrentProfile.tListaCertow.Count() == 0)
            {
                ModernDialog.ShowMessage("Brak certyfikatu.", WPF.TextWstecz(), MessageBoxButton.OK);
                return false;
            }

            CertificateInfo c = v.SelectCertificate(SignerApp.CurrentProfile.tListaCertow);
            if (null == c)
            {
                ModernDialog.ShowMessage(WPF.Txt("Blad_zly_certyfikat"), WPF.TextWstecz(), MessageBoxButton.OK);
                return false;
            }
            wynik = v.SignText(c, adres_zakupu);

            if (wynik.Length > 0)
            {
                try
                {
                    String zapytanie = adres_zakupu + ";" + c.SerialNumber + ";" + wynik;

                    if (SignerApp.SignSync(25, zapytanie, out tmpl, out odp))
                    {
                        if (odp.Equals("OK"))
                        {
                            aktywowany = true;
                            pokazOstrzezenie = tmpl.Equals("firmowego");
                        }
                        else
                        {
                            ModernDialog.ShowMessage("Błąd " + tmpl + "\n" + odp, WPF.TextWstecz(), MessageBoxButton.OK);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ModernDialog.ShowMessage(ex.ToString(), WPF.TextWstecz(), MessageBoxButton.OK);
                }
            }
            return aktywowany;
        }

        private void PokazInformacje(string adres)
        {
            // ShowDialog blocks until the window closes, so the refresh in btn_kod_Click runs
            // afterwards.
            new InfoWindow(adres).ShowDialog();
        }
    }
}
