using nPodpis.Properties;

namespace App.Signing
{
    /// <summary>
    /// Texts the pages show, read from the application's resources in the current UI language.
    /// </summary>
    public static class WPF
    {
        public static string Txt(string klucz)
        {
            return Resources.ResourceManager.GetString(klucz, Resources.Culture);
        }

        public static string TextNOE() { return Txt("TextNOE"); }
        public static string TextASERROR() { return Txt("TextASERROR"); }
        public static string TextSTOP() { return Txt("TextSTOP"); }
        public static string TextWstecz() { return Txt("TextWstecz"); }
    }
}
