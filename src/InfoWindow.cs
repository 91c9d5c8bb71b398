using System;
using System.ComponentModel;
using System.Diagnostics;
using FirstFloor.ModernUI.Windows.Controls;

namespace App.Signing
{
    public sealed class InfoWindow : FirstFloor.ModernUI.Windows.Controls.ModernWindow, System.Windows.Markup.IComponentConnector
    {
        private bool _contentLoaded;

        public InfoWindow(string kodOkna)
        {
            InitializeComponent();
            Code = kodOkna;
            ContentSource = new Uri("/Pages/Info.xaml", UriKind.Relative);
        }

        public static string Code = "";

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if ((_contentLoaded))
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/nPodpis;component/OknoOpcji.xaml", System.UriKind.Relative);

#line 1 "OknoOpcji.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);

#line default
#line hidden
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            _contentLoaded = true;
        }
    }
}
