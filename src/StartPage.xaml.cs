/*
 * Start screen that shows the version through the wersja property and navigates to the new-profile
 * page, reporting any navigation error in a dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using FirstFloor.ModernUI.Windows.Navigation;
using nPodpis;

namespace App.Signing
{
    /// <summary>
    /// Interaction logic for StartPage.xaml
    /// </summary>
    public sealed partial class StartPage : UserControl
    {
        public string wersja
        {
            get { return "Wersja " + SignerApp.wersjaNOE.ToString(); }
        }

        public StartPage()
        {
            InitializeComponent();

            // Making the page its own DataContext lets the XAML bind to wersja.
            DataContext = this;
        }

        private void btn_NowyProfil_Click(object sender, RoutedEventArgs e)
        {
            BBCodeBlock b = new BBCodeBlock();

            try
            {
                b.LinkNavigator.Navigate(new Uri("/Page0.xaml", UriKind.Relative), this, NavigationHelper.FrameSelf);
            }
            catch (Exception ex) {
                ModernDialog.ShowMessage(ex.ToString(), WPF.Txt("Blad_TEXT"), MessageBoxButton.OK);
            }       
        }
    }
}
