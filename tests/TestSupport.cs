using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Xunit;

// AppConfig's data folder and log switch are process-wide, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace nPodpis.Tests
{
    internal static class TestSupport
    {
        /// <summary>
        /// Points the program's data folder at a new empty temporary folder.
        /// </summary>
        public static string NewDataFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "nPodpis-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            App.Signing.AppConfig.DataPath = folder;
            return folder;
        }

        /// <summary>
        /// A self-signed RSA certificate with its private key, made with Mono's own builder
        /// (CertificateRequest is not in Mono).
        /// </summary>
        public static X509Certificate2 NewCertificate()
        {
            RSA rsa = new RSACryptoServiceProvider(2048);
            var builder = new Mono.Security.X509.X509CertificateBuilder(3);
            builder.SerialNumber = new byte[] { 1, 2, 3, 4 };
            builder.IssuerName = "CN=nPodpis test";
            builder.SubjectName = "CN=nPodpis test";
            builder.NotBefore = DateTime.Now.AddDays(-1);
            builder.NotAfter = DateTime.Now.AddDays(1);
            builder.SubjectPublicKey = rsa;
            var pfx = new Mono.Security.X509.PKCS12();
            pfx.Password = "test";
            pfx.AddCertificate(new Mono.Security.X509.X509Certificate(builder.Sign(rsa)));
            pfx.AddPkcs8ShroudedKeyBag(rsa);
            return new X509Certificate2(pfx.GetBytes(), "test");
        }
    }
}
