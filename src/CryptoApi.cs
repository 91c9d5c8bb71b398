using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Serialization;
using nPodpis;

namespace App.Signing
{
    public sealed class CryptoApi {
        /// <summary>
        /// Native CryptoAPI entry points; each sets the Win32 last error on failure.
        /// </summary>
        [DllImport("Advapi32.dll", EntryPoint = "CryptSetProvParam", SetLastError = true)]
        public static extern bool CryptSetProvParam(IntPtr hProv, uint dwParam, IntPtr pbData, uint dwFlags);

        [DllImport("advapi32.dll", EntryPoint = "CryptAcquireContext", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool CryptAcquireContext([In] ref IntPtr phProv, string szContainer, string szProvider, uint dwProvType, uint dwFlags);

        [DllImport("advapi32.dll", EntryPoint = "CryptReleaseContext", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern void CryptReleaseContext(IntPtr hProv, uint dwFlags);

        /// <summary>
        /// File of the saved configuration in the data folder.
        /// </summary>
        private const string plikCfg = "nPodpisCfg.xml";

        /// <summary>
        /// Checks that the CryptoAPI provider can be opened: acquires a verify-only RSA context and
        /// releases it. Where the library is absent the exception goes to the caller.
        /// </summary>
        public bool AcquireContext()
        {
            IntPtr kontekst = IntPtr.Zero;
            // PROV_RSA_FULL, CRYPT_VERIFYCONTEXT
            bool wynik = CryptAcquireContext(ref kontekst, null, null, 1, 0xF0000000);
            if (wynik)
            {
                CryptReleaseContext(kontekst, 0);
            }
            return wynik;
        }

        /// <summary>
        /// Finds in the user's personal store a certificate whose serial number one of the listed
        /// entries holds, sets it into that entry and returns the entry; null when none matches.
        /// </summary>
        public CertificateInfo SelectCertificate(System.Collections.Generic.List<CertificateInfo> lista)
        {
            X509Store magazyn = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            magazyn.Open(OpenFlags.ReadOnly);
            try
            {
                foreach (CertificateInfo info in lista)
                {
                    foreach (X509Certificate2 cert in magazyn.Certificates)
                    {
                        if (string.Equals(cert.SerialNumber, info.SerialNumber, StringComparison.OrdinalIgnoreCase))
                        {
                            info.Certificate = cert;
                            return info;
                        }
                    }
                }
            }
            finally
            {
                magazyn.Close();
            }
            return null;
        }

        /// <summary>
        /// Signs the UTF-8 bytes of the text with the certificate's private key (RSA, SHA-256,
        /// PKCS#1) and returns the signature as Base64; an empty string when it cannot sign.
        /// </summary>
        public string SignText(CertificateInfo cert, string tekst)
        {
            try
            {
                using (RSA klucz = cert.Certificate.GetRSAPrivateKey())
                {
                    return Convert.ToBase64String(klucz.SignData(Encoding.UTF8.GetBytes(tekst), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
                }
            }
            catch (Exception e)
            {
                AppConfig.LogError("SignText: " + e.Message);
                return "";
            }
        }

        /// <summary>
        /// Decrypts Base64 text the service encrypted for the application certificate (RSA,
        /// PKCS#1). Text that is not such a ciphertext is returned as it is.
        /// </summary>
        public static string Decrypt(string tekst)
        {
            try
            {
                using (RSA klucz = SignerApp.cyletorAppCert.GetRSAPrivateKey())
                {
                    return Encoding.UTF8.GetString(klucz.Decrypt(Convert.FromBase64String(tekst), RSAEncryptionPadding.Pkcs1));
                }
            }
            catch (Exception e)
            {
                AppConfig.LogError("Decrypt: " + e.Message);
                return tekst;
            }
        }

        /// <summary>
        /// Groups an account number as "12 3456 7890 ...": two digits, then groups of four; spaces
        /// in the input are dropped first.
        /// </summary>
        public static string FormatAccountNumber(string numer)
        {
            string cyfry = numer.Replace(" ", "");
            StringBuilder wynik = new StringBuilder();
            for (int i = 0; i < cyfry.Length; i++)
            {
                if (i == 2 || (i > 2 && (i - 2) % 4 == 0))
                {
                    wynik.Append(' ');
                }
                wynik.Append(cyfry[i]);
            }
            return wynik.ToString();
        }

        /// <summary>
        /// The index-th field of the text split on the separator, or "" where there is none.
        /// </summary>
        public static string GetField(int indeks, string tekst, char separator)
        {
            string[] pola = (tekst ?? "").Split(separator);
            return indeks < pola.Length ? pola[indeks] : "";
        }

        /// <summary>
        /// Reads the saved configuration from the data folder; without the file, the defaults.
        /// </summary>
        public static nPodpisCfg wczytajCfg()
        {
            string plik = Path.Combine(AppConfig.DataPath, plikCfg);
            if (!File.Exists(plik))
            {
                return new nPodpisCfg();
            }
            using (FileStream strumien = File.OpenRead(plik))
            {
                return (nPodpisCfg)new XmlSerializer(typeof(nPodpisCfg)).Deserialize(strumien);
            }
        }

        public bool zapiszCfg()
        {
            return zapiszCfg(SignerApp.Config);
        }

        /// <summary>
        /// Writes the configuration as XML to the data folder, where the start reads it.
        /// </summary>
        public static bool zapiszCfg(nPodpisCfg cfg)
        {
            try
            {
                using (FileStream strumien = File.Create(Path.Combine(AppConfig.DataPath, plikCfg)))
                {
                    new XmlSerializer(typeof(nPodpisCfg)).Serialize(strumien, cfg);
                }
                return true;
            }
            catch (Exception e)
            {
                AppConfig.LogError("zapiszCfg: " + e.Message);
                return false;
            }
        }

        public bool usunProfil(string klucz)
        {
            return usunProfil(SignerApp.Config, klucz);
        }

        /// <summary>
        /// Removes the profile with this key (its Uid) and saves the configuration.
        /// </summary>
        public static bool usunProfil(nPodpisCfg cfg, string klucz)
        {
            cfg.profile.RemoveAll(p => p.Uid == klucz);
            return zapiszCfg(cfg);
        }

        /// <summary>
        /// Takes the saved configuration of the profile with this Uid from the data folder into the
        /// running configuration, so the list is redrawn from it.
        /// </summary>
        public bool Download(string uid)
        {
            Profil zapisany = wczytajCfg().profile.FirstOrDefault(p => p.Uid == uid);
            Profil biezacy = SignerApp.Config.profile.FirstOrDefault(p => p.Uid == uid);
            if (zapisany == null || biezacy == null)
            {
                return false;
            }
            biezacy.CopyFrom(zapisany);
            return true;
        }
    }
}
