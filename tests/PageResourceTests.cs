/*
 * Checks that every XAML page URI the program loads is compiled into the assembly's
 * nPodpis.g.resources as BAML.
 */
using System.Collections;
using System.Linq;
using System.Resources;
using App.Signing;
using Xunit;

namespace nPodpis.Tests
{
    public class PageResourceTests
    {
        [Fact]
        public void EveryPageTheCodeLoadsIsStoredAsBaml()
        {
            string[] paths = { "MainWindow.xaml", "s.xaml", "/Nowy_profil.xaml", "/Page0.xaml", "/Przegladaj.xaml", "/Pages/Info.xaml",
                "/source/szachownica.xaml", "/Page4.xaml", "/Views/XAS.xaml", "/Views/XAS_.xaml", "/PageUstawienia.xaml",
                "Okno-CertGenerator.xaml", "OknoOpcji.xaml" };
            // The using block disposes the reader and the stream it reads.
            using (var reader = new ResourceReader(typeof(CryptoApi).Assembly.GetManifestResourceStream("nPodpis.g.resources")))
            {
                var stored = reader.Cast<DictionaryEntry>().Select(e => (string)e.Key).ToList();
                // Each URI is turned into the stored key: the leading slash is dropped, the text
                // is lowercased and .xaml becomes .baml, so "/Pages/Info.xaml" is looked up as
                // "pages/info.baml".
                foreach (string path in paths)
                    Assert.Contains(path.TrimStart('/').ToLowerInvariant().Replace(".xaml", ".baml"), stored);
            }
        }
    }
}
