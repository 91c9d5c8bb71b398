// Stand-in for the ModernUI controls library used by the program (not the real library).
using System;
using System.Windows;
using FirstFloor.ModernUI.Windows.Controls;

namespace FirstFloor.ModernUI.Presentation
{
    // Navigates the ModernWindow that hosts the source element.
    public class DefaultLinkNavigator
    {
        public void Navigate(Uri uri, FrameworkElement source)
        {
            ModernWindow window = Window.GetWindow(source) as ModernWindow;
            if (window == null)
            {
                throw new InvalidOperationException("The source element is not hosted in a ModernWindow.");
            }
            window.ContentSource = uri;
        }

        // The only frame there is, is the hosting window, so the parameter
        // (NavigationHelper.FrameSelf in this program) leads to the same place.
        public void Navigate(Uri uri, FrameworkElement source, string parameter)
        {
            Navigate(uri, source);
        }
    }
}
