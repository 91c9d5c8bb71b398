// Stand-in for the ModernUI controls library used by the program (not the real library).
namespace FirstFloor.ModernUI.Windows.Converters
{
    // The program only has "using FirstFloor.ModernUI.Windows.Converters;";
    // this empty type exists so that the namespace exists.
    public static class NamespaceMarker
    {
    }
}
