/*
 * Runs a two-click registration of a signing profile. The first click validates the form and asks
 * the server, through prox in mode 1, for request data. The second click signs the hash with a
 * certificate chosen from that data and sends it back in mode 2. The etap field carries the page
 * between the two clicks, and WyczyscFormularz resets it, with a fresh cID and hash, each time the
 * page is navigated to. A successful second step adds a Profil to SignerApp.Config, saves the
 * configuration through CryptoApi and navigates to the browse page.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows;
using FirstFloor.ModernUI.Windows.Controls;
using FirstFloor.ModernUI.Windows.Navigation;
using nPodpis;

namespace App.Signing
{
    /// <summary>
    /// Interaction logic for LoginPage.xaml
    /// </summary>
    public sealed partial class LoginPage : UserControl, IContent
    {
        private CryptoApi crypto;
        /// <summary>
        /// Stage counter for Dalej: 0 before the request data is fetched, 1 once aWniosek holds it
        /// and the inputs are locked.
        /// </summary>
        private int etap = 0;
        /// <summary>
        /// Eight-character identifier drawn on each form reset; it goes into hash and into the
        /// saved profile string.
        /// </summary>
        private string cID = "";
        /// <summary>
        /// Sent as the first prox argument in both steps and signed in step 2; always m_udid, a
        /// bar, then cID.
        /// </summary>
        private string hash = "";
        /// <summary>
        /// Request data returned by step 1, kept so step 2 can load the certificate list from it.
        /// </summary>
        private string aWniosek = "";

        public LoginPage()
        {
            InitializeComponent();
            this.crypto = new CryptoApi();
        }

        public void OnNavigatedTo(NavigationEventArgs e)
        {
            Debug.WriteLine("czyszczę stronę");
            // Every arrival on the page starts a new registration, so a half-finished one is
            // discarded and a new cID is drawn.
            this.WyczyscFormularz();
        }

        public void OnFragmentNavigation(FirstFloor.ModernUI.Windows.Navigation.FragmentNavigationEventArgs e)
        {
            return;
        }

        public void OnNavigatedFrom(FirstFloor.ModernUI.Windows.Navigation.NavigationEventArgs e)
        {
            return;
        }

        public void OnNavigatingFrom(FirstFloor.ModernUI.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            return;
        }

        /// <summary>
        /// czyszczenie formularza przed wysłaniem innego wniosku
        /// </summary>
        private void WyczyscFormularz()
        {
            etap = 0;

            messageText.Visibility = Visibility.Collapsed;
            loginBox.IsEnabled = true;
            passwordBox.IsEnabled = true;
            passwordRepeatBox.IsEnabled = true;
            loginBox.Text = "";
            passwordBox.Password = "";
            passwordRepeatBox.Password = "";

            // Guid.ToString() begins with eight hex digits before the first dash, so this yields
            // something like 3F2A9C1B; with m_udid ABC, hash becomes ABC|3F2A9C1B.
            cID = Guid.NewGuid().ToString().Substring(0, 8).ToUpper();
            hash = SignerApp.m_udid + "|" + cID;
        }
    
        private void btn_Dalej_Click(object sender, RoutedEventArgs e)
        {
            // The current profile is cleared on every click, before either stage runs.
            SignerApp.CurrentProfile.Clear();
            this.Dalej();
        }

        private void Dalej()
        {
            String reason = "";
            string podpis = "";
            // Checks run in order and only the first failing one is reported. They also run in
            // stage 1, where the locked inputs still hold the stage 0 values.
            if (SignerApp.m_udid.Length < 1)
            {
                reason = WPF.Txt("Blad_brak_danych");
            }
            else if (loginBox.Text.Length < 1)
            {
                reason = WPF.Txt("Blad_brak_globdata");
            }
            else if (passwordBox.Password.Length < 1)
            {
                reason = WPF.Txt("Blad_brak_hasla1");
            }
            else if (passwordBox.Password != passwordRepeatBox.Password)
            {
                reason = WPF.Txt("Blad_haslo");
            }

            if (reason.Length > 0)
            {
                ModernDialog.ShowMessage(reason, WPF.TextNOE(), MessageBoxButton.OK);
                return;
            }
            AppConfig.LogInfo("LoginPage.Dalej >" + SignerApp.m_udid + "|" + cID + "<");

            if (etap == 0)
            {
                try
                {
                    // A failure here leaves etap at 0, so the next click repeats the server
                    // request.
                    aWniosek = UtworzWniosek();
                }
                catch (Exception ex)
                {
                    ModernDialog.ShowMessage(WPF.Txt("Blad_wniosek2") + "\n" + ex.ToString(), WPF.TextNOE(), MessageBoxButton.OK);
                    AppConfig.LogError("LoginPage.Dalej 0 " + ex.ToString());
                    return;
                }

                // Locking the inputs keeps the login sent in step 2 equal to the one sent in step
                // 1, and stops the password from changing between the clicks.
                etap = 1;
                messageText.Visibility = Visibility.Visible;
                loginBox.IsEnabled = false;
                passwordBox.IsEnabled = false;
                passwordRepeatBox.IsEnabled = false;
            }
            else if (etap == 1)
            {
                nPodpis.Profil profil;
                BBCodeBlock b;
                try
                {
                    // On failure etap stays 1, so the next click retries signing without fetching
                    // new request data.
                    podpis = PodpiszWniosek(aWniosek);
                }
                catch (Exception ex)
                {
                    ModernDialog.ShowMessage(WPF.Txt("Blad_wniosek2") + "\n" + ex.ToString(), WPF.TextNOE(), MessageBoxButton.OK);
                    AppConfig.LogError("LoginPage.Dalej 1 " + ex.ToString());
                    return;
                }

                // Profile string format is login/cID/dane/opis, the '/' form Profil reads, because
                // podpis already joins dane and opis.
                profil = new nPodpis.Profil(loginBox.Text + "/" + cID + "/" + podpis);
                SignerApp.Config.profile.Add(profil);
                crypto.zapiszCfg();
                AppConfig.LogInfo("Profil " + profil.Name + "," + profil.Uid + " udid=" + SignerApp.m_udid + "|" + cID);

                b = new BBCodeBlock();
                try
                {
                    // Navigation errors are ignored; the profile is already saved at this point.
                    b.LinkNavigator.Navigate(new Uri("/Przegladaj.xaml", UriKind.Relative), this, NavigationHelper.FrameSelf);
                }
                catch (Exception) { }

            }
        }

        /// <summary>
        /// Step 1 calls prox in mode 1 with the hash and the login and returns the dane output. A
        /// non-zero wynik is thrown as opis followed by the code in parentheses, for example "text
        /// (3)".
        /// </summary>
        private String UtworzWniosek()
        {
            int wynik = 0;
            string opis = "";
            string dane = "";
            string sesja = "";

            try
            {
                nPodpis.CYLETOR.CYLETOR_PPSoapClient client = new nPodpis.CYLETOR.CYLETOR_PPSoapClient(SignerApp.binding, SignerApp.m_adres);
                client.ClientCredentials.ClientCertificate.Certificate = SignerApp.cyletorAppCert;
                // These process-wide ServicePointManager settings are applied before each call.
                // They force TLS 1.2 and send server certificate checks to
                // SignerApp.ValidateServerCertificate.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(SignerApp.ValidateServerCertificate);
                client.prox(hash, loginBox.Text, "", 1, "", out wynik, out opis, out dane, out sesja);
            }
            catch (Exception ex)
            {
                // Two specific HResult values become the localized certificate message; any other
                // failure keeps its code and full text.
                if (ex.HResult == -2147024891 || ex.HResult == -2146233087)
                {
                    throw new Exception(WPF.Txt("Blad_certyfikat_cyrenix"));
                }
                throw new Exception(WPF.TextASERROR() + " (" + ex.HResult.ToString() + ") " + ex.ToString());
            }
            if (wynik != 0)
            {
                throw new Exception(opis + " (" + wynik + ")");
            }

            return dane;
        }

        /// <summary>
        /// Step 2 registers the request data as a certificate, signs hash with the selected
        /// certificate, then sends serial|signature|password digest with mode 2. Returns dane/opis
        /// and throws on any failure.
        /// </summary>
        private String PodpiszWniosek(String wniosek)
        {
            int wynik = 0;
            string opis = "";
            string dane = "";
            string sesja = "";
            string podpis = "";

            // Loads the certificate list from the step 1 data into the current profile, and
            // SelectCertificate then picks from that list.
            SignerApp.CurrentProfile.zaladujListeCertow(wniosek);
            CertificateInfo cert = crypto.SelectCertificate(SignerApp.CurrentProfile.tListaCertow);
            if (cert == null)
            {
                throw new Exception(WPF.Txt("Blad_zly_certyfikat"));
            }
            podpis = crypto.SignText(cert, hash);
            // The accepted-certificate list is cleared once signing has been tried, whether or not
            // it produced a signature.
            SignerApp.CurrentProfile.tCertOK.Clear();
            if (podpis.Equals(""))
            {
                throw new Exception("Nie udało się podpisać wniosku.");
            }
            string zapytanie = cert.SerialNumber;
            SignerApp.CurrentProfile.Clear();
            // The password is sent only as Base64 of its SHA-256 digest over UTF-8 bytes; the
            // 32-byte digest always gives a 44-character string.
            string haslo = Convert.ToBase64String(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(passwordBox.Password)));
            zapytanie = zapytanie + "|" + podpis + "|" + haslo;

            try
            {
                nPodpis.CYLETOR.CYLETOR_PPSoapClient client = new nPodpis.CYLETOR.CYLETOR_PPSoapClient(SignerApp.binding, SignerApp.m_adres);
                client.ClientCredentials.ClientCertificate.Certificate = SignerApp.cyletorAppCert;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(SignerApp.ValidateServerCertificate);
                client.prox(hash, loginBox.Text, "", 2, zapytanie, out wynik, out opis, out dane, out sesja);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
                // Same HResult mapping as step 1; other exceptions are rethrown so Dalej can show
                // them.
                if (ex.HResult == -2147024891 || ex.HResult == -2146233087)
                {
                    throw new Exception(WPF.Txt("Blad_certyfikat_cyrenix"));
                }
                throw ex;
            }
            if (wynik != 0)
            {
                throw new Exception(opis + " (" + wynik + ")");
            }

            return dane + "/" + opis;
        }
    }
}
