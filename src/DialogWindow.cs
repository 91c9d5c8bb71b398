using System;
using System.ComponentModel;
using System.Diagnostics;
using FirstFloor.ModernUI.Windows.Controls;


namespace App.Signing
{
    public sealed class DialogWindow : FirstFloor.ModernUI.Windows.Controls.ModernWindow, System.Windows.Markup.IComponentConnector
    {
        private bool _contentLoaded;

        public DialogWindow()
        {
            InitializeComponent();
        }

        [DebuggerNonUserCode]
        [System.CodeDom.Compiler.GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if ((_contentLoaded))
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/nPodpis;component/Okno-CertGenerator.xaml", System.UriKind.Relative);

#line 1 "Okno-CertGenerator.xaml"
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
