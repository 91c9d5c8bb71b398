// Stand-in for the ModernUI controls library used by the program (not the real library).
using System.Windows;

namespace FirstFloor.ModernUI.Windows.Controls
{
    public static class ModernDialog
    {
        // Shows a modal message and returns the button the user chose.
        public static MessageBoxResult ShowMessage(string text, string title, MessageBoxButton buttons)
        {
            return MessageBox.Show(text, title, buttons);
        }
    }
}
