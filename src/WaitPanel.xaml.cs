/*
 * A waiting panel that writes a log entry when it is initialized and again when it is loaded. On
 * Loaded it sleeps for one second and then logs once more if SignerApp.Action is "Naprawa".
 */
using App.Signing;
using nPodpis;
using System;
using System.Windows;
using System.Windows.Controls;

namespace App.Signing
{
    public sealed partial class WaitPanel : System.Windows.Controls.UserControl
    {
        public WaitPanel()
		{
            this.InitializeComponent();
        }
        private void HandleLoaded()
        {
            LOG.Dodaj("Info_Loaded");
            // The sleep runs on the thread that raised Loaded, so the Action check waits a full
            // second.
            Wait(1);
            if (SignerApp.Action == "Naprawa")
                LOG.Dodaj("Naprawa");
        }

        /// <summary>
        /// Blocks the calling thread for sekundy seconds; zero or negative values return at once.
        /// </summary>
        private void Wait(int sekundy)
        {
            // Sleeps in 1000 ms steps, so Wait(3) takes about three seconds.
            for (uint i = 0; i < sekundy; i++)
                System.Threading.Thread.Sleep(1000);
        }

        private void strCzekania_Loaded(object sender, RoutedEventArgs e)
        {
            HandleLoaded();

        }

        private void strCzekania_Initialized(object sender, EventArgs e)
        {
            LOG.Dodaj("Info_Initialized");

        }
    }
}
