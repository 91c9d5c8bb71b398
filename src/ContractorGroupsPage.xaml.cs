/*
 * Loads the contractor groups from a remote service and shows them in GroupsGrid. Opening the page
 * or clicking refresh shows the loading view and clears the list. It then checks that the user is
 * logged in and sends asynchronous request type 1 through SignerApp.SignAsync, with
 * pobierzGrupyKontrahAS_Odp as the completion callback. The callback validates the response,
 * stores the session, and parses the answer into OrganizationUnit rows. Finally WidokWiadomosci
 * ends the loading view and leaves the page if no group was loaded. The details button copies the
 * chosen row into the shared SignerApp.m_zaznaczonaGrupaKontrah before navigating on.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows;
using FirstFloor.ModernUI.Windows.Controls;
using FirstFloor.ModernUI.Windows.Navigation;

namespace App.Signing
{
    public sealed partial class ContractorGroupsPage : UserControl, IContent
    {
        /// <summary>
        /// Backing list for GroupsGrid, emptied and refilled by every load and every response, so
        /// the grid follows it through collection change notifications.
        /// </summary>
        ObservableCollection<OrganizationUnit> prCollection = new ObservableCollection<OrganizationUnit>();
        public ContractorGroupsPage()
        {
            InitializeComponent();

            StatusText.Text = SignerApp.CurrentProfile.UserName;

            // The collection is bound once here, so later Clear and Add calls appear in the grid
            // without rebinding.
            GroupsGrid.ItemsSource = prCollection;
        }

        public void OnNavigatedTo(FirstFloor.ModernUI.Windows.Navigation.NavigationEventArgs e)
        {
            DebugLog.Write(nameof(OnNavigatedTo));
            // Every navigation to the page starts a fresh load.
            PobGrupyKontrah();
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

        private void WidokWiadomosci()
        {
            SignerApp.UpdateIdleTimeout();
            LoadingRing.Visibility = Visibility.Collapsed;
            LoadingPanel.Visibility = Visibility.Collapsed;
            // An empty list after a load (not logged in, failed send, error, or an answer with no
            // valid group) sends the user to /Views/XAS.xaml. The BBCodeBlock is created only to
            // reach its LinkNavigator, and navigation exceptions are ignored.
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
            LoadingPanel.Visibility = Visibility.Visible;
            LoadingRing.Visibility = Visibility.Visible;
        }

        #region odswiezenie
        private void btnOdsw_Click(object sender, RoutedEventArgs e)
        {
            // The loading ring acts as the busy flag, so refresh clicks are ignored while a
            // request is still pending.
            if (LoadingRing.Visibility != Visibility.Visible)
            {
                PobGrupyKontrah();
            }
        }


        private bool PobGrupyKontrah()
        {
            try
            {
                WidokStartwy();
                // The list is emptied before the login check, so a user who is not logged in sees
                // an empty grid once the loading view ends.
                prCollection.Clear();
                if (SignerApp.czyZalogowany == false)
                {
                    ModernDialog.ShowMessage(SignerApp.txtNieZalogowany, SignerApp.txtKomunikat,
                        MessageBoxButton.OK);
                    WidokWiadomosci();
                    return false;
                }

                // On a successful send the callback ends the loading view later, so
                // WidokWiadomosci is not called on that path. A false result means nothing was
                // sent, and the loading view is closed here instead.
                if (!SignerApp.SignAsync(1, "", new SignerApp.CompletedHandler(pobierzGrupyKontrahAS_Odp)))
                {
                    ModernDialog.ShowMessage(SignerApp.txtBlad, SignerApp.txtKomunikat,
                        MessageBoxButton.OK);
                    AppConfig.Log("ProgramStop"); WidokWiadomosci();
                }
            }
            catch (Exception ex)
            {
                ModernDialog.ShowMessage(ex.Message, SignerApp.txtBlad,
                        MessageBoxButton.OK);
                AppConfig.Log("ProgramStop: " + ex.Message);
                WidokWiadomosci();
            }
            // Only the not-logged-in path returns false; a failed send or a caught exception still
            // ends here with true.
            return true;
        }

        /// <summary>
        /// Completion handler for request type 1. The checks run in a fixed order: transport error,
        /// session result (SessionErrorNumber), any other nonzero Outcome, null payload, missing
        /// session. Each of these signs the user out and returns early, skipping WidokWiadomosci.
        /// </summary>
        private void pobierzGrupyKontrahAS_Odp(object sender, nPodpis.CYLETOR.proxCompletedEventArgs completeEvent)
        {
            AppConfig.LogTrace("useExecute");

            try
            {
                // Cleared again so the grid holds only the groups from this response.
                prCollection.Clear();
                // objGrKnt is only a reusable checker. Each fragment is tested with
                // checkProperyGrKnt and the checker is reset with Clear, while the rows added to
                // the list are new instances built from the same fragment.
                OrganizationUnit objGrKnt = new OrganizationUnit();
                if (completeEvent.Error != null)
                {
                    ModernDialog.ShowMessage(SignerApp.txtBlad, SignerApp.txtBladSerwisu, MessageBoxButton.OK);
                    AppConfig.Log("Odpowiedz sparsowana: Wystąpił błąd: " + completeEvent.Error.Message);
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
                    ModernDialog.ShowMessage(errStatus1 + " opis: " + completeEvent.Description, SignerApp.txtBladSerwisu, MessageBoxButton.OK);
                    AppConfig.Log("Odpowiedz sparsowana: Wystąpił błąd WS: nr :" + completeEvent.Outcome + " opis: " + completeEvent.Description);
                    SignerApp.SignOut(true);
                    return;
                }
                if (completeEvent.Answer == null)
                {
                    ModernDialog.ShowMessage("Serwis nie zwrócił danych.", SignerApp.txtKomunikat, MessageBoxButton.OK);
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
                // The session from the response is stored before the answer is parsed, so it is
                // kept even when no group is found.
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
                            // Strips a leading "<PDF>" marker. Example: "<PDF>A<B" becomes "A<B",
                            // which splits into "A" and "B". Without the strip, the split would
                            // yield "", "PDF>A" and "B".
                            if (napis.Substring(0, 5) == "<PDF>")
                            {
                                napis = napis.Substring(5);
                            }

                            // Each '<'-separated fragment is one candidate record. Fragments that
                            // fail the check are skipped.
                            foreach (var sparsowany_txt in napis.Split('<').ToList())
                            {
                                if (objGrKnt.checkProperyGrKnt(sparsowany_txt))
                                {
                                    prCollection.Add(new OrganizationUnit(sparsowany_txt));
                                }
                                objGrKnt.Clear();
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        // A parse exception ends the loop, but groups added before it stay in the
                        // list and are still shown.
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
                ModernDialog.ShowMessage(ex.Message, SignerApp.txtBlad, MessageBoxButton.OK);
                AppConfig.Log("Bład sparsowania: " + ex.Message);
            }
            // Reached after parsing or after a caught exception, but not after the early sign-out
            // returns above.
            WidokWiadomosci();
        }

        #endregion

        private void btn_szczegoly_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var button = sender as System.Windows.Controls.Button;
                // The clicked button's DataContext is the group of its grid row. If sender is not
                // a Button, the resulting exception is logged by the outer catch.
                OrganizationUnit grKnt = button.DataContext as OrganizationUnit;
                if (grKnt == null)
                {
                    AppConfig.Log("NoneDataForButton");
                    return;
                }

                // The row's values go into the shared selection, which ContractorsSignPage reads
                // for its group name and for the id it sends in request type 2.
                SignerApp.m_zaznaczonaGrupaKontrah.CopyFrom(grKnt);
                BBCodeBlock c = new BBCodeBlock();
                try
                {
                    c.LinkNavigator.Navigate(new Uri("/Views/XAS_.xaml", UriKind.Relative), this, NavigationHelper.FrameSelf);
                }
                catch (Exception ex)
                {
                    AppConfig.Log("UcError: " + ex.Message);
                }
            }
            catch (Exception ex)
            {
                AppConfig.Log("ButError: " + ex.Message);
            }
        }
    }
}
