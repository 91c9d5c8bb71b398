// Stand-in for the ModernUI controls library used by the program (not the real library).
using System.Windows.Controls;

namespace FirstFloor.ModernUI.Windows.Controls
{
    // Busy indicator: an active ring is an indeterminate progress bar.
    public class ModernProgressRing : ProgressBar
    {
        public bool IsActive
        {
            get { return IsIndeterminate; }
            set { IsIndeterminate = value; }
        }
    }
}
