// Stand-in for the ModernUI controls library used by the program (not the real library).
using System.Windows.Controls;

namespace FirstFloor.ModernUI.Windows.Controls
{
    public class ModernButton : Button
    {
    }
}
