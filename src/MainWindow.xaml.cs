using FirstFloor.ModernUI.Presentation;
using System;
using FirstFloor.ModernUI.Windows.Controls;
using FirstFloor.ModernUI.Windows.Converters;
using System.Windows;
using System.ServiceModel;
using System.Configuration;
using nPodpis;
using System.Security.Principal;
using System.Security.Permissions;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Policy;
using System.Windows.Media.Animation;
using System.Linq;
using System.Windows.Controls;
using System.Threading;
using System.Management;
using FirstFloor.ModernUI.Windows;
using Microsoft.Win32;
using nPodpis.CYLETOR;
using System.Security.AccessControl;
using System.ServiceModel.Security;
using System.ServiceModel.Configuration;
namespace App.Signing
{
    public sealed partial class MainWindow : ModernWindow     {
        private static bool czyStart = true;

        public MainWindow()
        {
            InitializeComponent();

            if (czyStart)
            {
                czyStart = false;
                LOG.Dodaj("Start Win" + WerWindows());
                if (CheckAntivirus() != 0)
                {
                    if (MessageBox.Show("Program jest uruchomiony na LibreOffice (system jest materializacją marzeń), ale można kontynuować na własną odpowiedzialność. Uruchomić?", "nPodpis", MessageBoxButton.YesNo, MessageBoxImage.Information) != MessageBoxResult.Yes)
                    {
                        Application.Current.Shutdown();
                    }
                    else
                    {
                        LOG.Dodaj("AlienOS");
                    }
                }
                else
                {
                    SignerApp.czyAntywirus = false;
                }

            }
            if (SignerApp.Config.profile.Count() == 0)
            {
                this.ContentSource = new Uri("/Nowy_profil.xaml", UriKind.Relative);
            }
            else
            {
                this.ContentSource = new Uri("/Przegladaj.xaml", UriKind.Relative);
            }
        }
        private int CheckAntivirus()
        {
            int ver = 0;
            int wynik = 0;
            try
            {
                ManagementObjectCollection mos;

                mos = new ManagementObjectSearcher(@"\\.\root\\SecurityCenter" + "2", "SELECT * FROM AntiSpywareProduct").Get();
                if (mos.Count == 0)
                {
                    wynik = 0;
                }
                else
                {
                    var PRODUCT_STATE_ON = 0x1000;
                    var PRODUCT_STATE_OFF = 0xC0;

                    foreach (ManagementObject mo in mos)
                        foreach (PropertyData pd in mo.Properties)
                            if (pd.Name == "ProductState")
                            {
                                try
                                {
                                    ver = Convert.ToInt32(pd.Value);

                                    if (((ver & PRODUCT_STATE_ON) == PRODUCT_STATE_ON) && ((ver & PRODUCT_STATE_OFF) != PRODUCT_STATE_OFF))
                                        return 64;    // AntyWirus aktywny
                                }
                                catch
                                {
                                }
                            }
                }
                if (wynik < 1)
                {

                    using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default))
                    using (RegistryKey key = baseKey.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Class\{4d36e96a-e325-11ce-bfc1-08002be10318}\0000\Antivirus"))
                    {
                        if (key != null)
                        {
                            string s = key.GetValue("ProductState").ToString();
                            key.Close();
                            if (s == "1")
                                return 64;    // AntyWirus aktywny
                        }
                    }
                }
            }
            catch
            {
            }

            return wynik;
        }
        private string WerWindows()
        {
            string s = "";
            s = "FileVersion=" + SignerApp.wersjaNOE.ToString() + "; ";
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion"))
            {
                if (key != null && key.GetValue("EditionID") is int)
                {
                    LOG.Dodaj("Wersja " + ReleaseName((int)key.GetValue("EditionID")));
                    s += ReleaseName((int)key.GetValue("EditionID"));
                }
                else
                {
                    LOG.Dodaj("Edition?");
                    s += "Edition?";
                }
            }

            string[] table = new string[6];
            table[0] = s;
            table[1] = "; ";
            table[2] = OsName(Environment.OSVersion);
            table[3] = "; ";
            var g= Environment.OSVersion.Version;
            table[4] = g==null ? null : g.ToString() ;
            s = String.Concat(table);
            return s;
        }
        private static String ReleaseName(int Win_kod)
        {
            if (Win_kod >= 11)
                return "21H2";
            if (Win_kod == 10)
                return "21H1";
            if (Win_kod == 9)
                return "20H2";
            if (Win_kod == 8)
                return "20H1";
            if (Win_kod == 7)
                return "1909";
            if (Win_kod == 6)
                return "1903";
            if (Win_kod == 5)
                return "1809";
            if (Win_kod == 4)
                return "1803";
            if (Win_kod == 3)
                return "1709";
            else
                return "1703";
        }
        private static String OsName(OperatingSystem Win_ver)
        {
            String s = "Windows";
            switch (Win_ver.Platform)
            {
                case PlatformID.Win32Windows:
                    s=WN(Win_ver);
                    break;
                case PlatformID.Win32NT:
                    s=WNT(Win_ver);
                    break;
            }
            return s;
        }
        private static String WN(OperatingSystem Win_ver)
        {
            String s = "Windows";
            switch (Win_ver.Version.Minor)
            {
                case 0:
                    s = "Windows 95";
                    break;
                case 10:
                    int revision = Win_ver.Version.Revision;
                    if (revision.ToString() == "2222")
                        s = "Windows 98 SE";
                    else
                        s = "Windows 98";
                    break;
                case 90:
                    s = "Windows Me";
                    break;
            }
            return s;
        }
        private static String WNT(OperatingSystem Win_ver)
        {
            String s = "Windows";
            switch (Win_ver.Version.Major)
            {
                case 3:
                    s = "Windows NT 3.5";
                    break;
                case 4:
                    s = "Windows NT 4.0";
                    break;
                case 5:
                    switch (Win_ver.Version.Minor)
                    {
                        case 0:
                            s = "Windows 2000";
                            break;
                        case 1:
                            s = "Windows XP";
                            break;
                        case 2:
                            s = "Windows XP x64 / Windows Server 2003";
                            break;
                    }
                    break;
                case 6:
                    switch (Win_ver.Version.Minor)
                    {
                        case 0:
                            s = "Windows Vista / Windows Server 2008";
                            break;
                        case 1:
                            s = "Windows 7 / Windows Server 2008 R2";
                            break;
                        case 2:
                            s = "Windows 8 / Windows Server 2012";
                            break;
                        case 3:
                            s = "Windows 8.1 / Windows Server 2012 R2";
                            break;
                    }
                    break;
                case 10:
                    s = "Windows 10/Server 2016";
                    break;
            }
            return s;
        }
    }
}

namespace nPodpis.CYLETOR
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class proxRequest
    {
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="CYLETOR_PP", Name="prox", Order=0)]
        public proxRequestBody Body;
        
        public proxRequest()
        {
        }

        public proxRequest(proxRequestBody Body)
        {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class proxResponse
    {
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="CYLETOR_PP", Name="proxResponse", Order=0)]
        public proxResponseBody Body;
        
        public proxResponse()
        {
        }

        public proxResponse(proxResponseBody Body)
        {
            this.Body = Body;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="CYLETOR_PP")]
    public class proxResponseBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public int proxResult;
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="_wyn", Order=1)]
        public int Outcome;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string _opis;
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="_odp", EmitDefaultValue=false, Order=3)]
        public string Answer;
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="_s2", EmitDefaultValue=false, Order=4)]
        public string Session;

        public proxResponseBody()
        {
        }

        public proxResponseBody(int proxResult, int _wyn, string _opis, string _odp, string _s2)
        {
            this.proxResult = proxResult;
            this.Outcome = _wyn;
            this._opis = _opis;
            this.Answer = _odp;
            this.Session = _s2;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="CYLETOR_PP")]
    public class proxRequestBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string _udid;
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="_bid", EmitDefaultValue=false, Order=1)]
        public string BidCode;
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="_s1", EmitDefaultValue=false, Order=2)]
        public string Session;
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="_kom", Order=3)]
        public int MessageCode;
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="_pyt", EmitDefaultValue=false, Order=4)]
        public string Question;

        public proxRequestBody()
        {
        }

        public proxRequestBody(string _udid, string _bid, string _s1, int _kom, string _pyt)
        {
            this._udid = _udid;
            this.BidCode = _bid;
            this.Session = _s1;
            this.MessageCode = _kom;
            this.Question = _pyt;
        }
    }
}
namespace nPodpis.CYLETOR {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class proxCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;

        public proxCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public int Outcome {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
        
        public string Description {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
        
        public string Answer {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[2]));
            }
        }
        
        public string Session {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[3]));
            }
        }
        
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[4]));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class CYLETOR_PPSoapClient : System.ServiceModel.ClientBase<CYLETOR_PPSoap>, CYLETOR_PPSoap {
        
        private BeginOperationDelegate onBeginproxDelegate;
        
        private EndOperationDelegate onEndproxDelegate;
        
        private System.Threading.SendOrPostCallback onproxCompletedDelegate;
        
        public CYLETOR_PPSoapClient() {
        }
        
        public CYLETOR_PPSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CYLETOR_PPSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CYLETOR_PPSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CYLETOR_PPSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public event System.EventHandler<proxCompletedEventArgs> proxCompleted;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        proxResponse CYLETOR_PPSoap.prox(proxRequest request) {
            return base.Channel.prox(request);
        }
        
        public int prox(string _udid, string _bid, string _s1, int _kom, string _pyt, out int _wyn, out string _opis, out string _odp, out string _s2) {
            proxRequest inValue = new proxRequest();
            inValue.Body = new proxRequestBody();
            inValue.Body._udid = _udid;
            inValue.Body.BidCode = _bid;
            inValue.Body.Session = _s1;
            inValue.Body.MessageCode = _kom;
            inValue.Body.Question = _pyt;
            proxResponse retVal = ((CYLETOR_PPSoap)(this)).prox(inValue);
            _wyn = retVal.Body.Outcome;
            _opis = retVal.Body._opis;
            _odp = retVal.Body.Answer;
            _s2 = retVal.Body.Session;
            return retVal.Body.proxResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult CYLETOR_PPSoap.Beginprox(proxRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.Beginprox(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult Beginprox(string _udid, string _bid, string _s1, int _kom, string _pyt, System.AsyncCallback callback, object asyncState) {
            proxRequest inValue = new proxRequest();
            inValue.Body = new proxRequestBody();
            inValue.Body._udid = _udid;
            inValue.Body.BidCode = _bid;
            inValue.Body.Session = _s1;
            inValue.Body.MessageCode = _kom;
            inValue.Body.Question = _pyt;
            return ((CYLETOR_PPSoap)(this)).Beginprox(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        proxResponse CYLETOR_PPSoap.Endprox(System.IAsyncResult result) {
            return base.Channel.Endprox(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public int Endprox(System.IAsyncResult result, out int _wyn, out string _opis, out string _odp, out string _s2) {
            proxResponse retVal = ((CYLETOR_PPSoap)(this)).Endprox(result);
            _wyn = retVal.Body.Outcome;
            _opis = retVal.Body._opis;
            _odp = retVal.Body.Answer;
            _s2 = retVal.Body.Session;
            return retVal.Body.proxResult;
        }
        
        private System.IAsyncResult OnBeginprox(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string _udid = ((string)(inValues[0]));
            string _bid = ((string)(inValues[1]));
            string _s1 = ((string)(inValues[2]));
            int _kom = ((int)(inValues[3]));
            string _pyt = ((string)(inValues[4]));
            return this.Beginprox(_udid, _bid, _s1, _kom, _pyt, callback, asyncState);
        }
        
        private object[] OnEndprox(System.IAsyncResult result) {
            int _wyn;
            string _opis;
            string _odp;
            string _s2;
            int retVal = this.Endprox(result, out _wyn, out _opis, out _odp, out _s2);
            object[] results = new object[5];
            results[0] = _wyn;
            results[1] = _opis;
            results[2] = _odp;
            results[3] = _s2;
            results[4] = retVal;
            return results;
        }
        
        private void OnproxCompleted(object state) {
            if ((this.proxCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.proxCompleted(this, new proxCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void proxAsync(string _udid, string _bid, string _s1, int _kom, string _pyt) {
            this.proxAsync(_udid, _bid, _s1, _kom, _pyt, null);
        }
        
        public void proxAsync(string _udid, string _bid, string _s1, int _kom, string _pyt, object userState) {
            if ((this.onBeginproxDelegate == null)) {
                this.onBeginproxDelegate = new BeginOperationDelegate(this.OnBeginprox);
            }
            if ((this.onEndproxDelegate == null)) {
                this.onEndproxDelegate = new EndOperationDelegate(this.OnEndprox);
            }
            if ((this.onproxCompletedDelegate == null)) {
                this.onproxCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnproxCompleted);
            }
            base.InvokeAsync(this.onBeginproxDelegate, new object[] {
                        _udid,
                        _bid,
                        _s1,
                        _kom,
                        _pyt}, this.onEndproxDelegate, this.onproxCompletedDelegate, userState);
        }
    }
}
namespace nPodpis.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.3.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
    }
}
