/*
 * Binds a profile-settings page to the current signing profile and the application config, with
 * the page as its own data source so XAML bindings read and write its properties. Setters change
 * AppConfig or SignerApp.CurrentProfile and copy profile changes into the SignerApp.Config.profile
 * entry with the same Uid. They then save the config through the CryptoApi field and raise
 * PropertyChanged. Login change, password change and profile deletion each send a command through
 * SignerApp.SignSync with CX_DN_EDIT and change local state only when the reply message is "+OK".
 * Each navigation to the page refills its fields from the current profile and clears the password
 * boxes.
 */
namespace App.Signing
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.ServiceModel;
    using System.Windows;
    using System.Windows.Controls;
    using FirstFloor.ModernUI.Presentation;
    using FirstFloor.ModernUI.Windows;
    using FirstFloor.ModernUI.Windows.Navigation;
    using nPodpis;

    /// <summary>
    /// Interaction logic for ProfileSettingsPage.xaml
    /// </summary>
    public sealed partial class ProfileSettingsPage : UserControl, IContent
    {
        /// <summary>
        /// Saves the config (zapiszCfg) after each stored setting and removes the local profile in
        /// usunMnie; one instance lives as long as the page.
        /// </summary>
        private CryptoApi mc = new CryptoApi();

        public ProfileSettingsPage()
        {
            InitializeComponent();
            // The page is its own binding source, so XAML bindings resolve to the properties below
            // rather than to a separate view model.
            DataContext = this;
        }

        #region Parametry

        #region Info

        /// <summary>
        /// informacja na temat wersji aplikacji
        /// </summary>
        public string wersja
        {
            // Read-only display text: SignerApp.wersjaNOE prefixed with the label.
            get { return "Wersja: " + SignerApp.wersjaNOE; }
        }

        #endregion

        #region Profil

        /// <summary>
        /// czy ma byæ zapisywany log?
        /// </summary>
        public bool czyZapisLogu
        {
            // Reads AppConfig.IsDebug, so the checkbox shows the runtime flag rather than the
            // stored config field.
            get { return AppConfig.IsDebug; }

            set
            {
                if (!value)
                {
                    // The switch-off entry is added before IsDebug changes, while the earlier
                    // setting is still in force; switching on adds no entry.
                    AppConfig.dodaj("Wy³¹czono zapis logu");
                }

                // The runtime flag and the config field czyLog are both set, then saved. There is
                // no try/catch here, unlike the profile setters, so an exception from zapiszCfg
                // leaves the setter before PropertyChanged is raised.
                AppConfig.IsDebug = value;
                SignerApp.Config.czyLog = value;
                mc.zapiszCfg();
                RaisePropertyChanged("czyZapisLogu");
            }
        }

        /// <summary>
        /// czy wyœwietlaæ informacje debuguj¹ce?
        /// </summary>
        public bool czyTrybDebug
        {
            get { return AppConfig.IsTest; }

            set
            {
                // Only switching on asks for confirmation; switching off goes straight to the
                // assignment below.
                if (value)
                {
                    String[] l = new String[6];
                    l[0] = "Tryb DEBUG, s³u¿y do weryfikacji b³êdów oraz ustawiania zak³adek dla otwartego sterownika. Ta opcja ujawnia wra¿liwe dane, zatem stosuj tylko, gdy wiesz co robisz.";
                    l[1] = Environment.NewLine;
                    l[2] = "Zmiana logowania spowoduje te¿ zmianê stosowanego sterownika.";
                    l[3] = Environment.NewLine;
                    l[4] = Environment.NewLine;
                    l[5] = "Kontynuowaæ?";
                    MessageBoxResult r = MessageBox.Show(String.Concat(l), "UWAGA", MessageBoxButton.OKCancel, MessageBoxImage.Warning);
                    // OK adds a log entry and continues to the assignment; any other result
                    // returns, leaving IsTest unchanged and raising no change notification.
                    if (r == MessageBoxResult.OK)
                    {
                        AppConfig.dodaj("Anulowano zmianê ustawieñ debuga");
                    }
                    else
                    {
                        return;
                    }
                }

                // The flag lives only in AppConfig.IsTest; nothing in this setter writes it to the
                // config file.
                AppConfig.IsTest = value;
                RaisePropertyChanged("czyTrybDebug");
            }
        }

        /// <summary>
        /// czy zezwalasz na dodawanie podpisów bez pieczêcia? (potem mo¿na dograæ
        /// powstawiaæ pieczêci)
        /// </summary>
        public bool pokNiezaakceptowane
        {
            get { return SignerApp.CurrentProfile.pokNiezaakceptowane; }

            set
            {
                if (value)
                {
                    AppConfig.dodaj("Dozwolenie przej œ   w stan niezaakceptowany: " + SignerApp.CurrentProfile.Uid);
                }
                else
                {
                    AppConfig.dodaj("Zabronienie przej œ   w stan niezaakceptowany: " + SignerApp.CurrentProfile.Uid);
                }
                // CurrentProfile and the Config.profile entry with the same Uid are updated
                // separately, so both copies agree whether or not they are the same object.
                SignerApp.CurrentProfile.pokNiezaakceptowane = value;
                try
                {
                    // SingleOrDefault yields null when no entry has this Uid, which skips the copy
                    // but still saves. Two entries with the same Uid make it throw, and the catch
                    // shows that as a message while CurrentProfile keeps the new value.
                    Profil p = SignerApp.Config.profile.SingleOrDefault(x => x.Uid.Equals(SignerApp.CurrentProfile.Uid));
                    if (p != null)
                    {
                        p.pokNiezaakceptowane = value;
                    }
                    mc.zapiszCfg();
                }
                catch (Exception e)
                {
                    MessageBox.Show(Converter.szczegolyBledu(e), SignerApp.TXT_BLAD, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                // Raised after the catch as well, so the UI rereads the value even when saving
                // failed.
                RaisePropertyChanged("pokNiezaakceptowane");
            }
        }

        /// <summary>
        /// czy ma pokazywaæ kontrahentów?
        /// </summary>
        public bool pokKontrah
        {
            get { return SignerApp.CurrentProfile.pokKontrah; }

            set {
                // Same pattern as pokNiezaakceptowane but without a log entry: current profile,
                // then the matching config entry by Uid, then save, then notify.
                SignerApp.CurrentProfile.pokKontrah = value;
                try
                {
                    Profil p = SignerApp.Config.profile.SingleOrDefault(x => x.Uid.Equals(SignerApp.CurrentProfile.Uid));
                    if (p != null)
                    {
                        p.pokKontrah = value;
                    }
                    mc.zapiszCfg();
                }
                catch (Exception e)
                {
                    MessageBox.Show(Converter.szczegolyBledu(e), SignerApp.TXT_BLAD, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                RaisePropertyChanged("pokKontrah");
            }
        }

        #endregion

        #region Log

        /// <summary>
        /// miejsce przechowywania logu
        /// </summary>
        public string gdzieLog
        {
            // Combines DataPath with the configured log path and keeps only the folder. For
            // example, DataPath C:\Data and gdzieLog logs\app.log give C:\Data\logs. A rooted
            // gdzieLog replaces DataPath entirely in Path.Combine.
            get { return System.IO.Path.GetDirectoryName(System.IO.Path.Combine(AppConfig.DataPath, SignerApp.Config.gdzieLog)); }

            set
            {
                // With a TwoWay TextBox binding left at its default trigger, this runs when the
                // box loses focus. The new folder then takes the log file and is saved in the config
                // file without any check.
                SignerApp.Config.ustawGdzieLog(value);
                // The log is reconfigured from Config.gdzieLog as stored by ustawGdzieLog, not
                // from the raw value, and keeps the current IsDebug flag.
                AppConfig.ConfigureLog(SignerApp.Config.gdzieLog, AppConfig.IsDebug);
                mc.zapiszCfg();
                RaisePropertyChanged("gdzieLog");
            }
        }
        #endregion

        #endregion

        #region Zdarzenia
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// zg³oszenie zmiany w³aœciwoœci
        /// </summary>
        /// <param name="propertyName"></param>
        protected void RaisePropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the null check and the call cannot cause a NullReferenceException.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Zdarzenia okna
        /// <summary>
        /// wejœcie do okienka - odœwie¿enie danych profilu
        /// </summary>
        /// <param name="e"></param>
        public void OnNavigatedTo(NavigationEventArgs e)
        {
            // Runs on each navigation to the page, so the fields show the profile current at that
            // moment and typed passwords do not survive leaving and returning.
            odswiez();
        }
        /// <summary>
        /// jak zmieniamy sekcje - ignorujemy 
        /// </summary>
        /// <param name="e"></param>
        public void OnFragmentNavigation(FirstFloor.ModernUI.Windows.Navigation.FragmentNavigationEventArgs e)
        {
        }

        /// <summary>
        /// jak opuszczamy okno - ignorujemy
        /// </summary>
        /// <param name="e"></param>
        public void OnNavigatedFrom(NavigationEventArgs e)
        {

        }

        /// <summary>
        /// jesteœmy jeszcze na starej formie - ignorujemy
        /// </summary>
        /// <param name="e"></param>
        public void OnNavigatingFrom(FirstFloor.ModernUI.Windows.Navigation.NavigatingCancelEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Metoda wype³nia pola danymi bie¿¹cego profilu i czyœci pola hase³
        /// </summary>
        private void odswiez()
        {
            // Name and Uid go to labels. The editable login box starts with CurrentProfile.Code,
            // which btnChNaz_Click compares against to decide whether anything changed.
            NameLabel.Text = SignerApp.CurrentProfile.Name;
            IdLabel.Text = SignerApp.CurrentProfile.Uid;
            NewNameTextBox.Text = SignerApp.CurrentProfile.Code;
            OldPasswordBox.Password = "";
            NewPasswordBox.Password = "";
            ConfirmPasswordBox.Password = "";
            // Refreshing, like each button handler on this page, calls UpdateIdleTimeout.
            SignerApp.UpdateIdleTimeout();
        }

        /// <summary>
        /// Metoda po potwierdzeniu usuwa bie¿¹cy profil
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {

            SignerApp.UpdateIdleTimeout();
            // Only a Yes answer deletes; any other answer does nothing beyond the idle-timeout
            // update above.
            if (MessageBoxResult.Yes == MessageBox.Show("Na pewno chcesz usun¹æ login" + "\r\n" +
                SignerApp.CurrentProfile.Code + " ?",
                "UWAGA", MessageBoxButton.YesNo, MessageBoxImage.Warning))
            {
                usunMnie();
            }
        }
        /// <summary>
        /// Metoda zmienia login profilu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnChNaz_Click(object sender, RoutedEventArgs e)
        {
            String input = "", msg="", com="";
            String nowa = Converter.trim(NewNameTextBox.Text);
            SignerApp.UpdateIdleTimeout();
            // A login that is empty after Converter.trim makes the click do nothing and shows no
            // message.
            if (nowa.Length > 0)
            {
                // The command below separates its fields with ';', so a login containing one is
                // refused before anything is sent.
                if (nowa.IndexOf(';') >= 0)
                {
                    MessageBox.Show("Nazwa nie mo¿e zawieraæ znaku ';'", SignerApp.TXT_BLAD, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                // Nothing is sent unless Utils.czyStrNierowne holds for the new and current login,
                // so resubmitting the same name makes no server call.
                if (Utils.czyStrNierowne(nowa, SignerApp.CurrentProfile.Code))
                {
                    com = Utils.konDwu("NOE DN_profil;nowyLogin=", nowa, ";stary=") + SignerApp.CurrentProfile.Code + ";";
                    try
                    { 
                        if (SignerApp.SignSync(SignerApp.CX_DN_EDIT, com
                        , out input, out msg))
                        {
                            // SignSync returning true is not enough; the reply message must equal
                            // "+OK" exactly (case-sensitive) before the local login changes.
                            if (msg.Equals("+OK"))
                            {
                                Profil p = SignerApp.Config.profile.SingleOrDefault(x => x.Uid.Equals(SignerApp.CurrentProfile.Uid));
                                // CurrentProfile.Code is updated only inside this branch, that is,
                                // only when Config.profile holds an entry with the current Uid;
                                // zapiszCfg runs either way.
                                if (p != null)
                                {
                                    p.Code = nowa;
                                    SignerApp.CurrentProfile.Code = nowa;
                                }
                                mc.zapiszCfg();
                            }
                            else
                            {
                                MessageBox.Show("Nie dako zmieniæ nazwy na " + msg, SignerApp.TXT_BLAD, MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                        }
                        else
                        {
                            // When SignSync returns false, both the message and the input text it
                            // produced are shown.
                            MessageBox.Show("Nie dako zmieniæ nazwy na " + msg + "\r\n" + input, SignerApp.TXT_BLAD, MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                    }
                    catch (Exception ee)
                    {
                        MessageBox.Show(Converter.szczegolyBledu(ee), SignerApp.TXT_BLAD, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
        }
        /// <summary>
        /// Metoda zmienia has³o
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnChPass_Click(object sender, RoutedEventArgs e)
        {
            String input = "", msg="", com="", blad="";
            String haslo = Converter.trim(OldPasswordBox.Password);
            String nowe = Converter.trim(NewPasswordBox.Password);
            String kontrola = Converter.trim(ConfirmPasswordBox.Password);
            String udid = SignerApp.m_udid;
            SignerApp.UpdateIdleTimeout();
            // Checks run in this order and only the first failing one is reported: driver UDID
            // present, old password entered, new password of at least 6 characters, new password
            // and confirmation equal.
            if (udid.Length < 1)
            {
                blad = "Brak sterownika certyfikatu";
            }
            else
            if (haslo.Length < 1)
            {
                blad = "Wype³nij pole 'Twoje has³o'";
            }
            else
            if (nowe.Length < 6)
            {
                blad = "Nowe 6 znakowe has³o nie sprecyzowane";
            }
            else
            if (Utils.czyStrNierowne(nowe, kontrola))
            {
                blad = "Has³a niezgodne";
            }
            // A message in blad stops the handler before any hashing, so no request is made.
            if (Utils.czyDlzDod(blad) > 0)
            {
                MessageBox.Show(blad, SignerApp.msgTxt(), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // Both passwords are sent as SHA-512 digests of their UTF-8 bytes, each 64 bytes
            // before Utils.base64 encodes it. The confirmation value is only compared and never
            // sent.
            System.Security.Cryptography.SHA512 hash = Downloader.getSHA512i();
            haslo = Utils.base64(hash.ComputeHash(System.Text.Encoding.UTF8.GetBytes(haslo)));
            nowe = Utils.base64(hash.ComputeHash(System.Text.Encoding.UTF8.GetBytes(nowe)));
            String[] l = new String[5];
            l[0] = "NOE DN_changePass;oldHash512=";
            l[1] = haslo;
            l[2] = ";";
            l[3] = nowe;
            l[4] = ";";

            // Joins to "NOE DN_changePass;oldHash512=" + old digest + ";" + new digest + ";". The
            // new digest has no key name of its own.
            com = String.Concat(l);
            try
            {
                if (SignerApp.SignSync(SignerApp.CX_DN_EDIT, com
                    , out input, out msg) && msg.Equals("+OK"))
                {
                    // The password boxes are cleared and the confirmation shown only when the reply
                    // is exactly "+OK". Otherwise the entered values stay and the reply is shown.
                    OldPasswordBox.Password = "";
                    NewPasswordBox.Password = "";
                    ConfirmPasswordBox.Password = "";
                    MessageBox.Show("Has³o zmienione", SignerApp.msgTxt(), MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else
                {
                    MessageBox.Show("Nie da³o siê zmieniæ has³a: " + msg + "\r\n" + input, SignerApp.TXT_BLAD, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch (Exception ee)
            {
                // An exception uses SignerApp.msgTxt() as the caption, unlike the failure branch
                // above, which uses TXT_BLAD.
                MessageBox.Show(Converter.szczegolyBledu(ee), SignerApp.msgTxt(), MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        /// <summary>
        /// Metoda usuwaj¹ca profil
        /// </summary>
        private void usunMnie()
        {
            String input = "";
            String msg = "";
            // The server command names the profile by its login (Code), while the local removal
            // below uses the Uid.
            String com = Utils.konDwu("NOE DN_usunProfil;login=", SignerApp.CurrentProfile.Code, ";");
            try
            {
                // A false result from SignSync falls through without a message and changes
                // nothing.
                if (SignerApp.SignSync(SignerApp.CX_DN_EDIT, com
                    , out input, out msg))
                {
                    if (msg.Equals("+OK"))
                    {
                        // The local profile is removed and the user signed out only after the
                        // server replies "+OK". Any other reply is shown and changes nothing.
                        mc.usunProfil(SignerApp.CurrentProfile.Uid);
                        SignerApp.SignOut(true);
                    }
                    else
                    {
                        MessageBox.Show("Nie da³o siê usun¹æ loginu: " + msg + "\r\n" + input, SignerApp.TXT_BLAD, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
            catch (Exception e) 
            {
                // Exceptions from SignSync, usunProfil or SignOut are all shown here; if SignOut
                // throws, usunProfil has already run.
                MessageBox.Show(Converter.szczegolyBledu(e), SignerApp.TXT_BLAD, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
    }
}
