/*
 * Lists the contractors of the group held in SignerApp.m_zaznaczonaGrupaKontrah, lets the user
 * tick rows, and signs the ticked selection. Loading works like the groups page: asynchronous
 * request type 2 carries the group id, and pobierzKontrahAS_Odp validates the response, stores the
 * session, and parses '<'-separated fragments into AccountEntry rows. The checkbox handlers keep a
 * "checked of total" counter, and programaticCheck suppresses per-row recounts during bulk
 * changes. Signing collects the ticked ids and group entries and signs the entries with a chosen
 * certificate. It then sends synchronous request type 3; on success the page reloads, or it leaves
 * the page when every row was ticked.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Linq;
using FirstFloor.ModernUI.Windows;
using FirstFloor.ModernUI.Windows.Controls;
using FirstFloor.ModernUI.Windows.Navigation;

namespace App.Signing
{
    public sealed partial class ContractorsSignPage : UserControl, IContent
    {

        /// <summary>
        /// Default view over prCollection, used as the grid's source. Select-all and the counter
        /// enumerate this view, while clearing all and signing enumerate prCollection directly.
        /// </summary>
        public CollectionView ContractorsView;

        private ObservableCollection<AccountEntry> prCollection { get; set; }

        /// <summary>
        /// Used to choose a certificate and to produce the signature in PodpiszOdpowiedz.
        /// </summary>
        private CryptoApi cryptoApi;
        /// <summary>
        /// Set while code changes many czyZaznaczony flags at once, so the per-row Checked/Unchecked
        /// handlers do not recount on every row.
        /// </summary>
        private bool programaticCheck = false;

        public ContractorsSignPage()
        {
            InitializeComponent();

            StatusText.Text = SignerApp.CurrentProfile.UserName;
            // The group name comes from the shared selection set on the groups page and is set
            // again in WidokWiadomosci after each load.
            GroupNameText.Text = SignerApp.m_zaznaczonaGrupaKontrah.nazwa;
            cryptoApi = new CryptoApi();
            prCollection = new ObservableCollection<AccountEntry>();

            ContractorsView = (CollectionView)(CollectionViewSource.GetDefaultView(prCollection));

            ContractorsGrid.ItemsSource = ContractorsView;
            // Setting DataContext to the page lets XAML bind to its public members, such as
            // ContractorsView.
            DataContext = this;
        }


        public void OnNavigatedTo(FirstFloor.ModernUI.Windows.Navigation.NavigationEventArgs e)
        {
            DebugLog.Write(nameof(OnNavigatedTo));
            PobranieListyKontrahentow();
        }

        public void OnFragmentNavigation(FirstFloor.ModernUI.Windows.Navigation.FragmentNavigationEventArgs e)
        {
            DebugLog.Write(nameof(OnFragmentNavigation));
        }

        public void OnNavigatedFrom(FirstFloor.ModernUI.Windows.Navigation.NavigationEventArgs e)
        {
            DebugLog.Write(nameof(OnNavigatedFrom));
        }

        public void OnNavigatingFrom(FirstFloor.ModernUI.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            DebugLog.Write(nameof(OnNavigatingFrom));
        }

        private void btnOdsw_Click(object sender, RoutedEventArgs e)
        {
            if (LoadingRing.Visibility != Visibility.Visible)
            {
                // The loading ring acts as the busy flag, so refresh is ignored while a request is
                // pending.
                PobranieListyKontrahentow();
            }
        }

        private bool PobranieListyKontrahentow()
        {
            try
            {
                WidokStartwy();

                prCollection.Clear();
                // The select-all box is reset together with the list, because a new load starts
                // with no row ticked.
                SelectAllCheckBox.IsChecked = false;

                if (SignerApp.czyZalogowany == false)
                {
                    ModernDialog.ShowMessage(SignerApp.txtNieZalogowany, SignerApp.txtKomunikat,
                        MessageBoxButton.OK);
                    WidokWiadomosci();
                    return false;
                }
                // Request type 2 sends the selected group's id as a string. On success,
                // pobierzKontrahAS_Odp ends the loading view later; on a failed send it is ended
                // here.
                if (!SignerApp.SignAsync(2, SignerApp.m_zaznaczonaGrupaKontrah.id.ToString(), new SignerApp.CompletedHandler(pobierzKontrahAS_Odp)))
                {
                    ModernDialog.ShowMessage(SignerApp.txtBlad, SignerApp.txtKomunikat,
                        MessageBoxButton.OK);
                    AppConfig.Log("ProgramStop");
                    WidokWiadomosci();
                }
            }
            catch (Exception ex)
            {
                ModernDialog.ShowMessage(ex.Message, SignerApp.txtBlad,
                        MessageBoxButton.OK);
                AppConfig.Log("ProgramStop: " + ex.Message);
                WidokWiadomosci();
            }
            // Only the not-logged-in path returns false.
            return true;
        }


        private void pobierzKontrahAS_Odp(object sender, nPodpis.CYLETOR.proxCompletedEventArgs completeEvent)
        {
            AppConfig.LogTrace("useExecute");
            try
            {
                prCollection.Clear();
                // obiektKontrah only validates fragments with InitKontrah and is reset after each
                // one. The rows added to the list are new AccountEntry instances.
                AccountEntry obiektKontrah = new AccountEntry();
                if (completeEvent.Error != null)
                {
                    ModernDialog.ShowMessage(SignerApp.txtBlad, SignerApp.txtBladSerwisu,
                        MessageBoxButton.OK);
                    AppConfig.Log("Odpowiedz sparsowana:" + completeEvent.Error.Message);
                    SignerApp.SignOut(true);
                    return;
                }
                if (completeEvent.Outcome == SignerApp.SessionErrorNumber)
                {
                    ModernDialog.ShowMessage("Weryfikacja sesji, zakończona z wynikiem: " + completeEvent.Description, SignerApp.txtBladSerwisu, MessageBoxButton.OK);
                    AppConfig.Log("Odpowiedz sparsowana: Weryfikacja sesji, zakończona z wynikiem: nr :" + SignerApp.SessionErrorNumber + " opis: " + completeEvent.Description);
                    SignerApp.SignOut(true);
                    return;
                }
                if (completeEvent.Outcome != 0)
                {
                    int errStatus1 = completeEvent.Outcome;
                    ModernDialog.ShowMessage(errStatus1 + " opis: " + completeEvent.Description, SignerApp.txtBladSerwisu,
                                            MessageBoxButton.OK);
                    AppConfig.Log("Operacja zakończona błędem: nr :" + completeEvent.Outcome + " opis: " + completeEvent.Description);
                    SignerApp.SignOut(true);
                    return;
                }

                if (completeEvent.Answer == null)
                {
                    ModernDialog.ShowMessage("Serwis nie zwrócił danych.", SignerApp.txtKomunikat,
                        MessageBoxButton.OK);
                    AppConfig.Log("Odpowiedz nie zawiera żadnych danych.");
                    SignerApp.SignOut(true);
                    return;
                }
                if (string.IsNullOrEmpty(completeEvent.Session))
                {
                    AppConfig.Log("Odpowiedz nie zawiera sesji.");
                    SignerApp.SignOut(true);
                    return;
                }
               
                // The session is stored before parsing, so it survives even when no contractor is
                // found.
                SignerApp.m_sesja = completeEvent.Session;

                if (string.IsNullOrEmpty(completeEvent.Answer))
                {
                    AppConfig.Log("Odpowiedz zwrócona przez serwis: ");
                }
                else
                {
                    string napis = completeEvent.Answer;
                    try
                    {
                        if (napis.Length > 0)
                        {
                            // Strips a leading "<PDF>" marker so that the '<' split does not
                            // produce a "PDF>..." fragment.
                            if (napis.Substring(0, 5) == "<PDF>")
                            {
                                napis = napis.Substring(5);
                            }

                            foreach (var sparsowany_txt in napis.Split('<').ToList())
                            {
                                if (obiektKontrah.InitKontrah(sparsowany_txt))
                                {
                                    prCollection.Add(new AccountEntry(sparsowany_txt));
                                }
                                obiektKontrah.Clear();
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        // A parse exception ends the loop, but rows added before it stay in the
                        // list.
                        AppConfig.Log("Bład sparsowania: " + exp.Message);
                    }
                    if (prCollection.Count == 0)
                    {
                        AppConfig.Log("Odpowiedz zwrócona przez serwis: ");
                    }
                }
            }
            catch (Exception ex)
            {
                ModernDialog.ShowMessage(ex.Message, SignerApp.txtBlad,
                        MessageBoxButton.OK);

                AppConfig.Log("Bład sparsowania: " + ex.Message);

            }
            // Not reached after the early sign-out returns above.
            WidokWiadomosci();
        }

        private void CheckBoxAll_Checked(object sender, RoutedEventArgs e)
        {
            // While the flag is set, the row handlers fired by the bulk change skip
            // zaznaczPodpisz, and a single recount follows the loop.
            programaticCheck = true;
            foreach (AccountEntry element in ContractorsView)
            {
                element.czyZaznaczony = true;
            }
            programaticCheck = false;
            zaznaczPodpisz();
        }

        /// <summary>
        /// Runs zaznaczPodpisz only for a user click; during bulk changes it is suppressed by
        /// programaticCheck.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (programaticCheck == false)
            {

                zaznaczPodpisz();
            }
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (programaticCheck == false)
            {
                zaznaczPodpisz();
            }
        }

        private void CheckBoxAll_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unticking select-all clears every row, not just the ones in view.
            OdznaczWszystkie();
        }

        private void OdznaczWszystkie()
        {
            programaticCheck = true;
            SelectAllCheckBox.IsChecked = false;
            // Iterates prCollection, while select-all iterates ContractorsView.
            foreach (AccountEntry element in prCollection)
            {
                element.czyZaznaczony = false;
            }
            programaticCheck = false;
            zaznaczPodpisz();
        }


        private void btn_PodpiszZaznaczone_Click(object sender, RoutedEventArgs e)
        {
            // Example: ticked rows with ids 4 and 9 give zaznKnt "4,9". grKnt joins each row's
            // GetGroupIdEntry with no separator.
            string zaznKnt = "";
            string grKnt = "";
            int iloscZazn = 0;
            bool czyWszystkie = false;

            foreach (AccountEntry element in prCollection)
            {

                if (element.czyZaznaczony)
                {

                    if (zaznKnt != "")
                        zaznKnt += ",";
                    zaznKnt += element.id.ToString();

                    grKnt += element.GetGroupIdEntry();
                    iloscZazn += 1;
                }
            }

            DebugLog.Write("element.m_conId: " + prCollection.Count);
            DebugLog.Write("Ilośc zaznaczonych kontrahentow: " + iloscZazn);
            // Example: 3 ticked out of 3 rows sets czyWszystkie, so after a successful signature
            // the page leaves instead of reloading.
            if (iloscZazn >= prCollection.Count)
            {
                czyWszystkie = true;
            }
            // With nothing ticked, no certificate is asked for and no request is sent.
            if (zaznKnt.Length > 0)
            {
                PodpiszOdpowiedz(zaznKnt, grKnt, czyWszystkie);
            }
        }

        private bool PodpiszOdpowiedz(string kntId, string grKnt, bool wszyscy)
        {
            string odpKTH = "";
            string txtError = "";
            string podpis = "";
            if (System.Linq.Enumerable.Count(SignerApp.CurrentProfile.tListaCertow) == 0)
            {
                ModernDialog.ShowMessage("Nie posiadasz certyfikatow do ich podpisania", SignerApp.txtKomunikatPodpisu, MessageBoxButton.OK);
                return false;
            }

            // A null result means no certificate was chosen, and nothing is signed.
            CertificateInfo cer = cryptoApi.SelectCertificate(SignerApp.CurrentProfile.tListaCertow);
            if (cer == null)
            {
                ModernDialog.ShowMessage(SignerApp.txtBrakCertyfikatu, SignerApp.txtKomunikatPodpisu, MessageBoxButton.OK);
                return false;
            }
            
            // Only the joined group entries are signed. The id list, the certificate serial and
            // the signature are then joined with '|' into the payload of request type 3, for
            // example "4,9|serial|signature".
            podpis = cryptoApi.SignText(cer, grKnt);
            if (podpis.Length > 0)
            {
                try
                {
                    string dane = kntId + "|" + cer.SerialNumber + "|" + podpis;

                    // Success needs both a true return and txtError exactly "OK"; any other
                    // txtError is shown together with odpKTH.
                    if (SignerApp.SignSync(3, dane, out odpKTH, out txtError))
                    {
                        if (txtError == "OK")
                        {
                            ModernDialog.ShowMessage("Podpisano wskazane odpowiedzi", "Komunikat", MessageBoxButton.OK);
                            if (wszyscy)
                            {
                                BBCodeBlock c = new BBCodeBlock();
                                try
                                {
                                    c.LinkNavigator.Navigate(new Uri("/Views/XAS.xaml", UriKind.Relative), this, NavigationHelper.FrameSelf);
                                }
                                catch (Exception)
                                {
                                }
                            }
                            else
                            {
                                // After a partial signature the list is reloaded from the service.
                                PobranieListyKontrahentow();
                            }
                        }
                        else
                        {
                            ModernDialog.ShowMessage("Błąd " + odpKTH + "\n" + txtError, SignerApp.txtKomunikatPodpisu, MessageBoxButton.OK);
                        }
                    }
                }
                catch (Exception ex2)
                {
                    ModernDialog.ShowMessage(ex2.Message, SignerApp.txtKomunikatPodpisu, MessageBoxButton.OK);
                }
            }
            // Every path returns false, so the outcome reaches the user only through dialogs,
            // reloading or navigation.
            return false;
        }



        /// <summary>
        /// Counts ticked rows in the view and shows them against the view's total. Example: 2
        /// ticked of 5 shows "2 z 5".
        /// </summary>
        private void zaznaczPodpisz()
        {
            int ileZaznaczonych = 0;

            foreach (AccountEntry element in ContractorsView)
            {
                if (element.czyZaznaczony == true)
                {
                    ileZaznaczonych += 1;
                }
            }
            SelectionCountText.Text = ileZaznaczonych + " z " + ContractorsView.Count;
        }

        private void WidokWiadomosci()
        {
            SignerApp.UpdateIdleTimeout();
            LoadingRing.Visibility = Visibility.Collapsed;
            StatePanel.Visibility = Visibility.Visible;
            ContractorsPanel.Visibility = Visibility.Visible;
            GroupNameText.Text = SignerApp.m_zaznaczonaGrupaKontrah.nazwa;
            // The grid and the empty-list text are mutually exclusive, chosen by whether the view
            // has any item.
            if (ContractorsView.IsEmpty)
            {
                ContractorsGrid.Visibility = Visibility.Collapsed;
                EmptyText.Visibility = Visibility.Visible;
            }
            else
            {
                ContractorsGrid.Visibility = Visibility.Visible;
                EmptyText.Visibility = Visibility.Collapsed;
            }
            // Recounts so the counter matches the newly loaded rows.
            zaznaczPodpisz();
            // An empty list after a load sends the user to /Views/XAS.xaml, and navigation
            // exceptions are ignored.
            if (prCollection.Count == 0)
            {
                BBCodeBlock c = new BBCodeBlock();
                try
                {
                    c.LinkNavigator.Navigate(new Uri("/Views/XAS.xaml", UriKind.Relative), this, NavigationHelper.FrameSelf);
                }
                catch (Exception)
                {
                }
            }
        }

        private void WidokStartwy()
        {
            StatePanel.Visibility = Visibility.Collapsed;
            // The ring being visible blocks refresh clicks until WidokWiadomosci collapses it
            // again.
            LoadingRing.Visibility = Visibility.Visible;
            ContractorsPanel.Visibility = Visibility.Collapsed;
        }
    }

}
