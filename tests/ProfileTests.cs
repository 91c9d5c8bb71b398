/*
 * Tests Profil: reading and writing its '/'-separated string, loading the certificate list from
 * the service text, and CopyFrom when logging in.
 */
using System;
using App.Signing;
using Xunit;

namespace nPodpis.Tests
{
    public class ProfileTests
    {
        [Fact]
        public void TheProfileStringRoundTrips()
        {
            // The five fields map in order to Code, Uid, Name, nazwaBanku and Description, and
            // ToString rebuilds the same string.
            Profil profil = new Profil("jan/UID1/Firma/Bank/opis");
            Assert.Equal(new[] { "jan", "UID1", "Firma", "Bank", "opis" }, new[] { profil.Code, profil.Uid, profil.Name, profil.nazwaBanku, profil.Description });
            Assert.Equal("jan/UID1/Firma/Bank/opis", new Profil(profil.ToString()).ToString());
        }

        [Fact]
        public void ANewProfileFromRegistrationKeepsItsLoginIdNameAndBank()
        {
            // LoginPage builds login/cID/dane/opis; the missing fifth field stays empty.
            Profil profil = new Profil("jan/3F2A9C1B/Firma/Bank");
            Assert.Equal(new[] { "jan", "3F2A9C1B", "Firma", "Bank", "" }, new[] { profil.Code, profil.Uid, profil.Name, profil.nazwaBanku, profil.Description });
        }

        [Fact]
        public void TheCertificateListIsLoadedFromTheServiceText()
        {
            Profil profil = new Profil();
            // Entries are split on ';' and fields on '|'. "0A1B|Main|ignored" gives serial 0A1B,
            // secondary Main and IsForeign true, and the empty entry between ";;" is skipped.
            // "2C3D" alone fills only SecondarySerialNumber and is not foreign.
            profil.zaladujListeCertow("0A1B|Main|ignored;;2C3D");

            Assert.Equal(2, profil.tListaCertow.Count);
            Assert.Equal("0A1B", profil.tListaCertow[0].SerialNumber);
            Assert.Equal("Main", profil.tListaCertow[0].SecondarySerialNumber);
            Assert.True(profil.tListaCertow[0].IsForeign);
            Assert.Equal("2C3D", profil.tListaCertow[1].SecondarySerialNumber);
            Assert.False(profil.tListaCertow[1].IsForeign);
        }

        [Fact]
        public void AnEmptyOrMissingCertificateListLoadsNothing()
        {
            Profil profil = new Profil();
            // A text with no ';' at all, like "0A1B", loads nothing, as does "".
            profil.zaladujListeCertow("0A1B");
            profil.zaladujListeCertow("");
            Assert.Empty(profil.tListaCertow);
            // A null text is expected to throw NullReferenceException, not to load an empty list.
            Assert.Throws<NullReferenceException>(() => profil.zaladujListeCertow(null));
        }

        [Fact]
        public void LoggingInCopiesTheSavedFieldsAndStartsANewSession()
        {
            Profil saved = new Profil("jan/UID1/Firma/Bank/opis");
            saved.pokNiezaakceptowane = true;
            saved.zaladujListeCertow("0A1B");
            saved.UserName = "Jan";

            Profil current = new Profil();
            // After the copy the string form and flags match the saved profile. UserName is ""
            // even though saved has "Jan", because that value belongs to the session.
            current.CopyFrom(saved);

            Assert.Equal(saved.ToString(), current.ToString());
            Assert.True(current.pokNiezaakceptowane);
            Assert.Empty(current.tListaCertow);
            Assert.Equal("", current.UserName);
        }
    }
}
