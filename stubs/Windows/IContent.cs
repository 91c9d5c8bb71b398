// Stand-in for the ModernUI controls library used by the program (not the real library).
using FirstFloor.ModernUI.Windows.Navigation;

namespace FirstFloor.ModernUI.Windows
{
    // Implemented by pages that want to hear about navigation in a ModernWindow.
    public interface IContent
    {
        void OnFragmentNavigation(FragmentNavigationEventArgs e);
        void OnNavigatedFrom(NavigationEventArgs e);
        void OnNavigatedTo(NavigationEventArgs e);
        void OnNavigatingFrom(NavigatingCancelEventArgs e);
    }
}
