// Stand-in for the ModernUI controls library used by the program (not the real library).
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using FirstFloor.ModernUI.Windows.Navigation;

namespace FirstFloor.ModernUI.Windows.Controls
{
    // A window whose content is a page loaded from a URI.
    public class ModernWindow : Window
    {
        private readonly Stack<Uri> history = new Stack<Uri>();
        private Uri contentSource;

        public ModernWindow()
        {
            CommandBindings.Add(new CommandBinding(NavigationCommands.BrowseBack,
                (sender, e) => Navigate(history.Pop()),
                (sender, e) => e.CanExecute = history.Count > 0));
        }

        public Uri ContentSource
        {
            get { return contentSource; }
            set
            {
                if (value == contentSource)
                {
                    return;
                }
                Uri previous = contentSource;
                Navigate(value);
                if (previous != null)
                {
                    history.Push(previous);
                }
            }
        }

        private void Navigate(Uri uri)
        {
            object page = Application.LoadComponent(uri);
            IContent oldContent = Content as IContent;
            if (oldContent != null)
            {
                // This stub loads the page synchronously and its NavigatingCancelEventArgs has no
                // Cancel. In the real ModernUI frame, OnNavigatingFrom can cancel the navigation.
                oldContent.OnNavigatingFrom(new NavigatingCancelEventArgs());
            }
            Content = page;
            contentSource = uri;
            if (oldContent != null)
            {
                oldContent.OnNavigatedFrom(new NavigationEventArgs());
            }
            IContent newContent = page as IContent;
            if (newContent != null)
            {
                newContent.OnNavigatedTo(new NavigationEventArgs());
            }
        }
    }
}
