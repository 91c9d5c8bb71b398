/*
 * Watches for inactivity while the window is open: a 100 ms dispatcher timer adds each interval to
 * the shared SignerApp.idleTime and, once that passes five minutes, stops itself, sets czyTimeout
 * and calls SignOut. Closing the window stops the timer and, when czyZalogowany is set, cancels
 * the close and queues a sign-out instead.
 */
using System;
using System.ServiceModel;
using System.Windows;
using System.Windows.Threading;
using FirstFloor.ModernUI.Windows;
using FirstFloor.ModernUI.Windows.Controls;
using FirstFloor.ModernUI.Windows.Navigation;
using FirstFloor.ModernUI.Presentation;
using System.ComponentModel;

namespace App.Signing
{
    public sealed partial class IdleLockWindow : ModernWindow
    {
        DispatcherTimer Idle;

        public IdleLockWindow()
        {
            InitializeComponent();
            Idle = new DispatcherTimer(TimeSpan.FromMilliseconds(100), DispatcherPriority.Send, Idle_Tick, Application.Current.Dispatcher);

            SignerApp.UpdateIdleTimeout();
            Idle.IsEnabled = true;
        }
        private void Idle_Tick(object sender, EventArgs e)
        {
            // Idle time is counted in ticks, not read from a clock: after 3000 ticks idleTime
            // equals five minutes exactly, so the sign-out fires on tick 3001.
            SignerApp.idleTime = SignerApp.idleTime.Add(TimeSpan.FromMilliseconds(100));
            
            if (SignerApp.idleTime > TimeSpan.FromMinutes(5))
                { 
                // The timer is turned off first so that later ticks cannot call SignOut again.
                Idle.IsEnabled = false;
                SignerApp.czyTimeout = true;
                SignerApp.SignOut(false); 
                }
                    
            if (AppConfig.IsTest) { Title = "Offline Mode"; }
            else { Title = "ProCertum CloudSignService"; }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            Idle.IsEnabled = false;
            SignerApp.UpdateIdleTimeout();
            if (SignerApp.czyZalogowany)
            {
                // A closing window can't be closed again: SignOut closes it after this close is cancelled.
                e.Cancel = true;
                Dispatcher.BeginInvoke(new Action(() => SignerApp.SignOut(false)));
            }
            base.OnClosing(e);
        }
    }
}
