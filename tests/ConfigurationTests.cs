/*
 * Tests saving and loading nPodpisCfg through CryptoApi. Each test first points AppConfig's data
 * folder at a new empty folder, so wczytajCfg can only read back what that test wrote. The tests
 * cover the profiles and log settings surviving a save and reload, the defaults when no file
 * exists, removing a profile, and a save that cannot write.
 */
using System.IO;
using System.Linq;
using App.Signing;
using Xunit;

namespace nPodpis.Tests
{
    public class ConfigurationTests
    {
        [Fact]
        public void TwoProfilesAreWrittenAndReadBackAtStart()
        {
            TestSupport.NewDataFolder();
            nPodpisCfg cfg = new nPodpisCfg();
            cfg.czyLog = true;
            cfg.gdzieLog = "podpis.log";
            cfg.profile.Add(new Profil("jan/UID1/Firma A/Bank A/opis A"));
            cfg.profile.Add(new Profil("ewa/UID2/Firma B/Bank B/opis B"));
            cfg.profile[1].pokKontrah = true;
            // UserName is set here but comes back as "", so only the profile string and the flags
            // such as pokKontrah are stored.
            cfg.profile[1].UserName = "only for the session";

            Assert.True(CryptoApi.zapiszCfg(cfg));
            nPodpisCfg read = CryptoApi.wczytajCfg();

            Assert.Equal(new[] { "jan/UID1/Firma A/Bank A/opis A", "ewa/UID2/Firma B/Bank B/opis B" }, read.profile.Select(p => p.ToString()));
            Assert.True(read.czyLog);
            Assert.Equal("podpis.log", read.gdzieLog);
            Assert.True(read.profile[1].pokKontrah);
            Assert.Equal("", read.profile[1].UserName);
        }

        [Fact]
        public void ALogFolderSetInTheSettingsStaysWithTheProfilesAfterARestart()
        {
            string dane = TestSupport.NewDataFolder();
            // FullName gives the absolute path, so ustawGdzieLog receives a real folder.
            string folder = Directory.CreateDirectory(Path.Combine(dane, "logi")).FullName;
            nPodpisCfg cfg = new nPodpisCfg();
            cfg.profile.Add(new Profil("jan/UID1/Firma A/Bank A/opis A"));
            cfg.ustawGdzieLog(folder);
            Assert.True(CryptoApi.zapiszCfg(cfg));

            nPodpisCfg read = CryptoApi.wczytajCfg();
            // Reconfigures logging from the reloaded path, as a restart would. Turning IsDebug off
            // afterwards restores the shared log switch for the next test.
            AppConfig.ConfigureLog(read.gdzieLog, true);
            AppConfig.LogInfo("po restarcie");
            AppConfig.IsDebug = false;

            Assert.Equal(new[] { "UID1" }, read.profile.Select(p => p.Uid));
            // The log file inside the chosen folder is named cyletor-nPodpis.log. TrimEnd drops
            // the final line break so EndsWith can match the message.
            Assert.EndsWith(" INFO po restarcie", File.ReadAllText(Path.Combine(folder, "cyletor-nPodpis.log")).TrimEnd());
        }

        [Fact]
        public void WithoutASavedFileTheStartTakesTheDefaults()
        {
            TestSupport.NewDataFolder();
            nPodpisCfg read = CryptoApi.wczytajCfg();
            Assert.Empty(read.profile);
            Assert.False(read.czyLog);
        }

        [Fact]
        public void RemovingOneOfTwoProfilesSavesTheOther()
        {
            TestSupport.NewDataFolder();
            nPodpisCfg cfg = new nPodpisCfg();
            cfg.profile.Add(new Profil("jan/UID1/Firma A/Bank A/opis A"));
            cfg.profile.Add(new Profil("ewa/UID2/Firma B/Bank B/opis B"));

            // The result is checked by reading from disk, not from cfg, so usunProfil must also
            // save the remaining profile.
            Assert.True(CryptoApi.usunProfil(cfg, "UID1"));

            Assert.Equal(new[] { "UID2" }, CryptoApi.wczytajCfg().profile.Select(p => p.Uid));
        }

        [Fact]
        public void ASaveThatCannotWriteReportsFalse()
        {
            // This subfolder is never created, so the write fails, and zapiszCfg is expected to
            // report false rather than throw.
            AppConfig.DataPath = Path.Combine(TestSupport.NewDataFolder(), "missing");
            Assert.False(CryptoApi.zapiszCfg(new nPodpisCfg()));
        }
    }
}
