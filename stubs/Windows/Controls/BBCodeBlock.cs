// Stand-in for the ModernUI controls library used by the program (not the real library).
using System.Windows.Controls;
using FirstFloor.ModernUI.Presentation;

namespace FirstFloor.ModernUI.Windows.Controls
{
    public class BBCodeBlock : TextBlock
    {
        public DefaultLinkNavigator LinkNavigator { get; } = new DefaultLinkNavigator();
    }
}
