using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Windows;
using System.Globalization;
using System.Threading;

using nPodpis;
using nPodpis.CYLETOR;

namespace App.Signing
{
    public sealed class SignerApp : System.Windows.Application
    {
        protected static string cyletorUrl;
        protected static string BaseUrl;
        protected static string salt;

        public static TimeSpan idleTime = TimeSpan.FromSeconds(500);

        public static string wersja;

        public static BasicHttpBinding binding;
        public static EndpointAddress m_adres;
        public static X509Certificate2 cyletorAppCert;

        public static bool DebugMode;

        public static nPodpisCfg Config;
        public static string Action;

        public static string m_udid;                // UID na podstawie numeru seryjnego dysku
        public static string m_sesja;               // numer sesji zwracany przez usługę

        public static bool czyZalogowany = false;
        public static bool czyAntywirus = false;
        public static bool czyTimeout = false;

        public static SigningRequest m_zaznaczonaGrupa = new SigningRequest();
        public static OrganizationUnit m_zaznaczonaGrupaKontrah = new OrganizationUnit();

        public static string Language = "pl-PL";

        public static string m_lastProfUid = "";
        public static int m_lastShift = 0;
        private CryptoApi cryptoApi;
        private bool _contentLoaded;

        public SignerApp()
        {
            // ustalamy, co jest naszym UDID
            m_udid = GetDiskSerialId();

            cryptoApi = new CryptoApi();

            m_sesja = "";
            try
            {
                Config = CryptoApi.wczytajCfg();
                Config.Version = 2;
                cryptoApi.AcquireContext();
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }
            try
            {
                m_adres = new System.ServiceModel.EndpointAddress("https://signing.example/webservice/wsnppdemo/CYLETOR_PP.asmx");
                binding = new System.ServiceModel.BasicHttpBinding();
                binding.MaxReceivedMessageSize = 10485760;
                binding.MaxBufferSize = 10485760;
                binding.Security.Mode = BasicHttpSecurityMode.Transport;
                binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
                binding.OpenTimeout = new TimeSpan(0, 1, 0);
                binding.CloseTimeout = new TimeSpan(0, 1, 0);
                binding.ReceiveTimeout = new TimeSpan(0, 1, 0);
                binding.SendTimeout = new TimeSpan(0, 1, 0);

                string plikZCertyfikatem = "client.pfx";
                // The file's password is read from the application's settings (nPodpis.exe.config).
                cyletorAppCert = new X509Certificate2(File.ReadAllBytes(string.Concat(AppConfig.DataPath, "\\", plikZCertyfikatem)), System.Configuration.ConfigurationManager.AppSettings["hasloCertyfikatu"]);

                bool czyLog = false;
                string gdzieLog = @"cyletor-nPodpis2.log";
                try
                {
                    czyLog = Config.czyLog;
                    gdzieLog = Config.gdzieLog;
                }
                catch { }
                AppConfig.ConfigureLog(gdzieLog, czyLog);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
            }

            CurrentProfile = new Profil();
            CultureInfo aktualnaKultura = new CultureInfo(CultureInfo.CurrentUICulture.Name);
            aktualnaKultura.NumberFormat.NumberDecimalSeparator = ".";
            Thread.CurrentThread.CurrentUICulture = aktualnaKultura;
        }

        public static Profil CurrentProfile;

        public static TransferDocument m_przelew;

        public static int wersjaNOE = 0;

        /// <summary>
        /// Request number of the profile edits (rename, password, delete) that SignSync sends.
        /// </summary>
        public const int CX_DN_EDIT = 4;

        /// <summary>
        /// Outcome with which the service reports a failed session check.
        /// </summary>
        public const int SessionErrorNumber = 1;

        public static string txtKomunikat => WPF.Txt("txtKomunikat");
        public static string txtNieZalogowany => WPF.Txt("txtNieZalogowany");
        public static string txtBlad => WPF.Txt("ErrorTitle");
        public static string txtBladSerwisu => WPF.Txt("bladUslugi");
        public static string txtBrakCertyfikatu => WPF.Txt("txtBrakCertyfikatu");
        public static string txtKomunikatPodpisu => WPF.Txt("txtKomunikatPodpisu");
        public static string TXT_BLAD => WPF.Txt("ErrorTitle");
        public static string g_BrakZalogowania => WPF.Txt("txtNieZalogowany");
        public static string g_Grupa => WPF.Txt("g_Grupa");
        public static string g_GrupaSpecjalna => WPF.Txt("g_GrupaSpecjalna");
        public static string g_KodBledu => WPF.Txt("g_KodBledu");
        public static string g_Message => WPF.Txt("bladUslugi");
        public static string g_WszystkieGrupy => WPF.Txt("g_WszystkieGrupy");

        public static string msgTxt()
        {
            return WPF.Txt("txtKomunikat");
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                if (!File.Exists(string.Concat(AppConfig.DataPath, "\\", "client.pfx")))
                {
                    MessageBox.Show("The certificate was not exported to a file.\nI recommend you to reinstall the program.");
                    Application.Current.Shutdown();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Błąd: " + ex.Message);
            }
            base.OnStartup(e);
        }

        public static void SetLanguage(string e)
        {
            try
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo(e);
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(e);
                Language = e;
            }
            catch { }
        }

        public static void SignOut(bool e)
        {
            UpdateIdleTimeout();
            Application.Current.MainWindow.Hide();

            try
            {
                Window gw = Enumerable.OfType<DialogWindow>(Application.Current.Windows).SingleOrDefault();
                if (gw != null)
                {
                    gw.Close();
                }

                gw = Enumerable.OfType<InfoWindow>(Application.Current.Windows).SingleOrDefault();
                if (gw != null)
                {
                    gw.Close();
                }
            }
            catch
            {
            }

            SendEmptyRequest();

            Action = "";
            czyZalogowany = false;
            m_zaznaczonaGrupa.Wyczysc();
            m_sesja = "";
            CurrentProfile.Clear();

            if (e == false)
            {
                MainWindow mainWindow = new MainWindow();
                Application.Current.MainWindow.Close();
                mainWindow.Tag = "cztery";

                mainWindow.Show();
                Application.Current.MainWindow = mainWindow;
            }
        }

        private static void SendEmptyRequest()
        {
            try
            {
                SignAsync(0, "", new CompletedHandler(pusta_Odp));
            }
            catch
            {
            }
        }

        private static void pusta_Odp(object sender, proxCompletedEventArgs completeEvent)
        {
            AppConfig.LogInfo(CurrentProfile.Name + " pusta_Odp");
        }

        public static void UpdateIdleTimeout()
        {
            idleTime = TimeSpan.FromSeconds(8);
        }

        public static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        public static bool SignAsync(int typOperacji, string textDataToSign, CompletedHandler odpowiedz)
        {
            return SignAsyncWithProfile(CurrentProfile, typOperacji, textDataToSign, odpowiedz);
        }

        public static bool SignAsyncWithProfile(Profil picked, int typOperacji, string textDataToSign, CompletedHandler odpowiedz)
        {
            bool wyslano = false;

            UpdateIdleTimeout();

            try
            {
                var cl = new CYLETOR_PPSoapClient(SignerApp.binding, SignerApp.m_adres);
                cl.ClientCredentials.ClientCertificate.Certificate = SignerApp.cyletorAppCert;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ValidateServerCertificate);

                cl.proxCompleted += new EventHandler<proxCompletedEventArgs>(odpowiedz.Invoke);
                cl.proxAsync(m_udid + "/" + picked.Uid, picked.Code, m_sesja, typOperacji, textDataToSign);
                AppConfig.LogDebug("Po wysłaniu zapytania.");
                wyslano = true;
            }
            catch (Exception e)
            {
                AppConfig.LogError("Błąd: " + e.Message);
            }
            return wyslano;
        }

        public static bool SignSync(int typOperacji, string textToSign, out string Status, out string Komunikat)
        {
            bool result = false;
            int iStatus = -77777;
            string sesja = "";

            Status = "";
            Komunikat = "";

            UpdateIdleTimeout();
            if (!czyZalogowany)
            {
                throw new CyletorAppException(nPodpis.Properties.Resources.notChoosenProfile);
            }

            try
            {
                var cl = new CYLETOR_PPSoapClient(SignerApp.binding, SignerApp.m_adres);
                cl.ClientCredentials.ClientCertificate.Certificate = SignerApp.cyletorAppCert;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ValidateServerCertificate);

                cl.prox(m_udid + "/" + CurrentProfile.Uid, CurrentProfile.Code, m_sesja, typOperacji, textToSign,
                    out iStatus,
                    out Status,
                    out Komunikat,
                    out sesja);
            }
            catch (Exception e)
            {
                throw e;
            }

            if (iStatus == 1)
            {
                throw new CyletorAppException(nPodpis.Properties.Resources.bladUslugi + ": " + Status);
            }
            else if (iStatus != 0)
            {
                throw new CyletorAppException(iStatus.ToString() + ": " + Status);
            }

            m_sesja = sesja;
            result = true;

            return result;
        }

        private string GetDiskSerialId()
        {
            string numerDysku = "";
            string numerBezKresek = "";
            string wynik;

            try
            {
                string sciezka = @"root\cimv2";
                ManagementScope scope = new ManagementScope(string.Concat(@"\\.\", sciezka),
                    new ConnectionOptions { Impersonation = ImpersonationLevel.Impersonate, EnablePrivileges = true });
                scope.Connect();
                ObjectQuery oq = new ObjectQuery("SELECT SerialNumber FROM Win32_PhysicalMedia WHERE Tag = \"\\\\\\\\.\\\\PHYSICALDRIVE0\"");
                using (var results = new ManagementObjectSearcher(scope, oq).Get().GetEnumerator())
                {
                    while (results.MoveNext())
                    {
                        numerDysku = ((ManagementObject)results.Current)["SerialNumber"].ToString().Trim();
                    }
                }

                if (numerDysku.Length < 40 || numerDysku.Substring(0, 5) == "00000")
                {
                    string temp = "";
                    ManagementObjectSearcher moDyski = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive");
                    int how = 0;
                    using (var enuResults = moDyski.Get().GetEnumerator())
                    {
                        while (enuResults.MoveNext())
                        {
                            var dysk = (ManagementObject)enuResults.Current;

                            if (how == 0)
                            {
                                if (dysk["SerialNumber"] != null)
                                {
                                    temp = dysk["SerialNumber"].ToString();
                                }
                            }
                            how = how + 1;
                        }
                    }
                    numerDysku = temp + numerDysku;
                }
            }
            catch (Exception em)
            {
                Trace.WriteLine(string.Concat("Błąd: ", em.Message, em.StackTrace));
            }

            wynik = numerDysku.Replace(" ", "").Trim();
            numerBezKresek = wynik.Replace("-", "").Replace(" ", "").Trim();
            if (numerBezKresek.Length < 33)
            {
                AppConfig.LogError("Oryginalny UID: " + wynik);
                wynik = "ZLY-UID-" + numerBezKresek;
            }

            return wynik;
        }

        private bool CheckAntivirus()
        {
            using (ManagementObjectSearcher moSearcher = new ManagementObjectSearcher(@"root\SecurityCenter2", "SELECT * FROM AntiVirusProduct"))
            using (ManagementObjectCollection produkty = moSearcher.Get())
            using (var enuAntiVirus = produkty.GetEnumerator())
            {
                while (enuAntiVirus.MoveNext())
                {
                    ManagementBaseObject produkt = enuAntiVirus.Current;
                    string displayName = produkt["displayName"].ToString().Trim();
                    if (displayName == "avast! Premium Security" && produkt["productState"].ToString().Trim().Contains("266240"))
                    {
                        return false;
                    }
                    if (displayName.Contains("SAVUI") || produkt["productState"].ToString() == "SecurityHealth")
                    {
                        return false;
                    }
                    PropertyData skanowanie = produkt.Properties.OfType<PropertyData>().FirstOrDefault(x => x.Name == "onAccessScanningEnabled");
                    bool? wlaczone = skanowanie == null ? null : (bool?)skanowanie.Value;
                    if (wlaczone == false)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void LoadComponent()
        {
            if ((_contentLoaded))
            {
                return;
            }
            _contentLoaded = true;
            this.StartupUri = new System.Uri("MainWindow.xaml", UriKind.Relative);
            System.Uri resourceLocater = new System.Uri("/" + "nPodpis;component/" + "s.xaml", UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        [System.STAThread]
        public static void Main()
        {
            SignerApp app = new SignerApp();
            app.LoadComponent();
            app.Run();
        }

        public delegate void CompletedHandler(object sender, proxCompletedEventArgs completeEvent);
    }

    /// <summary>
    /// Error reported by the signing service or raised before a request is sent; its message is
    /// shown to the user.
    /// </summary>
    public sealed class CyletorAppException : Exception
    {
        public CyletorAppException(string message) : base(message)
        {
        }
    }
}
