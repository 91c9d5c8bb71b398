// Stand-in for the ModernUI controls library used by the program (not the real library).
using System;

namespace FirstFloor.ModernUI.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
    }

    public class FragmentNavigationEventArgs : EventArgs
    {
    }

    public class NavigatingCancelEventArgs : EventArgs
    {
    }

    public static class NavigationHelper
    {
        // Navigation target meaning "the frame that contains the source element".
        public const string FrameSelf = "_self";
    }
}
