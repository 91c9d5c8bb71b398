/*
 * Tests CryptoApi's signing and two text helpers. SignText must give a Base64 RSA signature of the
 * text's UTF-8 bytes, or "" when it cannot sign. GetField and FormatAccountNumber are checked on
 * normal, out-of-range and short inputs.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using App.Signing;
using Xunit;

namespace nPodpis.Tests
{
    public class CryptoApiTests
    {
        [Fact]
        public void SignTextSignsTheUtf8TextWithThePrivateKey()
        {
            X509Certificate2 certyfikat = TestSupport.NewCertificate();
            CertificateInfo info = new CertificateInfo(certyfikat.SerialNumber, "test", true);
            info.Certificate = certyfikat;

            string podpis = new CryptoApi().SignText(info, "12,15~zażółć");

            // Verifying with the public key, SHA-256 and PKCS#1 v1.5 padding confirms the hash,
            // the padding and the encoding at once. The Polish letters make UTF-8 differ from
            // single-byte encodings.
            Assert.True(certyfikat.GetRSAPublicKey().VerifyData(Encoding.UTF8.GetBytes("12,15~zażółć"), Convert.FromBase64String(podpis), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
        }

        [Fact]
        public void SignTextGivesAnEmptyStringWhenItCannotSign()
        {
            CertificateInfo publicOnly = new CertificateInfo("01020304", "test", true);
            // RawData holds only the certificate, so this copy has no private key.
            publicOnly.Certificate = new X509Certificate2(TestSupport.NewCertificate().RawData);
            CertificateInfo none = new CertificateInfo("01020304", "test", true);

            Assert.Equal("", new CryptoApi().SignText(publicOnly, "tekst"));
            Assert.Equal("", new CryptoApi().SignText(none, "tekst"));
        }

        [Fact]
        public void GetFieldGivesTheFieldOrAnEmptyString()
        {
            Assert.Equal("konta", CryptoApi.GetField(1, "certy#konta#jednostki", '#'));
            // Index 3 is past the three fields, and a null text gives "" as well.
            Assert.Equal("", CryptoApi.GetField(3, "certy#konta#jednostki", '#'));
            Assert.Equal("", CryptoApi.GetField(0, null, '#'));
        }

        [Fact]
        public void FormatAccountNumberGroupsTheDigits()
        {
            // 26 digits become "12" followed by six groups of four. Spaces already in the input
            // are dropped and the digits regrouped, and a short tail such as "345" stays as a
            // partial group.
            Assert.Equal("12 3456 7890 1234 5678 9012 3456", CryptoApi.FormatAccountNumber("12345678901234567890123456"));
            Assert.Equal("12 3456 7890 1234 5678 9012 3456", CryptoApi.FormatAccountNumber("12 3456 78901234567890123456"));
            Assert.Equal("12 345", CryptoApi.FormatAccountNumber("12345"));
            Assert.Equal("1", CryptoApi.FormatAccountNumber("1"));
        }
    }
}
