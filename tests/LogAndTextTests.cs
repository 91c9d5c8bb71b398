/*
 * Tests that the log file gets lines only while logging is on, and that the resource texts switch
 * between Polish and English.
 */
using System.Globalization;
using System.IO;
using System.Resources;
using System.Threading;
using App.Signing;
using Xunit;

namespace nPodpis.Tests
{
    public class LogAndTextTests
    {
        [Fact]
        public void ALineIsWrittenWhileLoggingIsOnAndNotWhileItIsOff()
        {
            string plik = Path.Combine(TestSupport.NewDataFolder(), "test.log");
            // A bare file name is expected to land in the data folder, which is where plik points.
            AppConfig.ConfigureLog("test.log", true);
            AppConfig.LogError("pierwsza");
            // With the switch off, LOG.Dodaj writes nothing, so the file keeps exactly one line.
            AppConfig.IsDebug = false;
            LOG.Dodaj("druga");

            string[] linie = File.ReadAllLines(plik);
            Assert.Single(linie);
            Assert.EndsWith(" ERROR pierwsza", linie[0]);
        }

        [Fact]
        public void TheTextsFollowTheLanguage()
        {
            CultureInfo poprzednia = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // Resources.Culture is left unset here, so the lookup follows the thread's UI
                // culture. The finally block restores the culture for the other tests.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("pl-PL");
                Assert.Equal("Wstecz", WPF.TextWstecz());
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en");
                Assert.Equal("Back", WPF.TextWstecz());
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = poprzednia;
            }
        }

        [Fact]
        public void TheEnglishTextsGiveEveryKey()
        {
            ResourceManager teksty = new ResourceManager("nPodpis.Properties.Resources", typeof(WPF).Assembly);
            // The invariant set with tryParents false holds only the neutral (Polish) texts. The
            // key is passed as the assertion message, so a failure names the missing English key.
            ResourceSet polskie = teksty.GetResourceSet(CultureInfo.InvariantCulture, true, false);
            ResourceSet angielskie = teksty.GetResourceSet(new CultureInfo("en"), true, false);
            foreach (System.Collections.DictionaryEntry wpis in polskie)
            {
                Assert.False(string.IsNullOrEmpty(angielskie.GetString((string)wpis.Key)), (string)wpis.Key);
            }
        }
    }
}
