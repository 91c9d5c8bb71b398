/*
 * Tests parsing of the '|'-separated records for transfers, orders, contractor groups and
 * contractors. It also checks the PropertyChanged events raised when an item is ticked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Signing;
using Xunit;

namespace nPodpis.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// One transfer record of 30 fields, with the id 12 first. Replacing "12|" changes only
        /// that leading id, because no other field ends in "12".
        /// </summary>
        private const string Przelew = "12|0100|11222233334444555566667777|L1|L2|L3|L4|L5|L6|L7|Faktura 7|T2|T3|T4|1234.50|PLN|2024-05-20|true|sig|Nadawca|N2|N3|N4|Odbiorca|Ulica|Miasto|SWIFT|2024-05-21|jan|false";

        [Fact]
        public void ATransferListIsReadAsThePaymentsPageSplitsIt()
        {
            // PaymentsPage drops the leading '<' and splits the rest on '>'.
            List<string> wpisy = ("<" + Przelew + ">" + Przelew.Replace("12|", "13|") + ">").Substring(1).Split('>').ToList();
            // The split gives three entries, the last one empty after the trailing '>'. The empty
            // one is not a transfer, so two are added.
            TransferDocument bufor = new TransferDocument();
            List<TransferDocument> przelewy = new List<TransferDocument>();
            foreach (string wpis in wpisy)
            {
                if (bufor.IsPrzelew(wpis))
                {
                    // IsPrzelew fills the shared buffer, so each accepted entry is copied out
                    // before RaZeruj clears the buffer for the next one.
                    TransferDocument kopia = new TransferDocument();
                    kopia.CopyFrom(bufor);
                    przelewy.Add(kopia);
                }
                bufor.RaZeruj();
            }

            Assert.Equal(new[] { 12, 13 }, przelewy.Select(p => p.id));
            TransferDocument pierwszy = przelewy[0];
            Assert.Equal(1234.50m, pierwszy.kwota);
            Assert.Equal("PLN", pierwszy.waluta);
            Assert.Equal(new DateTime(2024, 5, 20), pierwszy.data);
            Assert.Equal("Faktura 7", pierwszy.tytul1);
            Assert.Equal("Odbiorca", pierwszy.odbiorca1);
            Assert.Equal("11222233334444555566667777", pierwszy.rachNadawcy);
            Assert.Equal("jan", pierwszy.kto_modyfikowal);
            Assert.True(pierwszy.pewny);
            Assert.False(pierwszy.akceptacja);
        }

        [Fact]
        public void AMalformedTransferIsRejectedWithTheDefaults()
        {
            TransferDocument dokument = new TransferDocument(Przelew);
            // The amount "12 zł" fails to parse. The fields then read as defaults (id 0, waluta
            // ""), not the values from the valid record given to the constructor.
            Assert.False(dokument.IsPrzelew(Przelew.Replace("1234.50", "12 zł")));
            Assert.Equal(0, dokument.id);
            Assert.Equal("", dokument.waluta);
            // Dropping the leading "12|" leaves 29 fields, and the record is rejected.
            Assert.False(dokument.IsPrzelew(Przelew.Substring(3)));
            Assert.Equal(0, new TransferDocument("").id);
        }

        [Fact]
        public void TickingATransferNotifiesTheList()
        {
            TransferDocument dokument = new TransferDocument(Przelew);
            int zmiany = 0;
            dokument.PropertyChanged += (s, e) => zmiany++;
            // Exactly one PropertyChanged is expected for a single tick.
            dokument.czyZaznaczony = true;
            Assert.True(dokument.czyZaznaczony);
            Assert.Equal(1, zmiany);
        }

        [Fact]
        public void OrdersAreReadFromTheProductList()
        {
            // An order record has eight fields, with the description first and the id second. The
            // later checks show that an empty text or a non-numeric id ("siedem") is rejected.
            SigningRequest zlecenie = new SigningRequest("Grupa 1|7|false|3|150.00|1|2024-05-20|true");
            SigningRequest wybrana = new SigningRequest();
            wybrana.CopyFrom(zlecenie);

            Assert.Equal(7, wybrana.id);
            Assert.Equal("Grupa 1", wybrana.opis);
            Assert.Equal(3, wybrana.ileP_doPodpisu);
            Assert.Equal("150.00", wybrana.kwota);
            Assert.True(wybrana.pewna);
            Assert.False(new SigningRequest().Wczytaj(""));
            Assert.False(new SigningRequest().Wczytaj("Grupa 1|siedem|false|3|150.00|1|2024-05-20|true"));
        }

        [Fact]
        public void ContractorGroupsAndContractorsAreRead()
        {
            OrganizationUnit grupa = new OrganizationUnit();
            // A group record is id|name|contractor count|unit id, and "PDF>" is not accepted as a
            // group.
            Assert.True(grupa.checkProperyGrKnt("5|Dostawcy|2|9"));
            OrganizationUnit wybrana = new OrganizationUnit();
            wybrana.CopyFrom(grupa);
            Assert.Equal(new object[] { 5, "Dostawcy", 2, 9 }, new object[] { wybrana.id, wybrana.nazwa, wybrana.ileKontrah, wybrana.idJednostki });
            Assert.False(new OrganizationUnit().checkProperyGrKnt("PDF>"));

            // A contractor record has nine fields, with the modification date in the eighth. A
            // record of only two fields leaves id at 0.
            AccountEntry kontrahent = new AccountEntry("31|opis|11222233334444555566667777|Jan|Kowalski|Ulica 1|Miasto|2024-05-20|ewa");
            Assert.Equal(31, kontrahent.id);
            Assert.Equal("11222233334444555566667777", kontrahent.rachunek);
            Assert.Equal(new DateTime(2024, 5, 20), kontrahent.dataModyfikacji);
            Assert.Equal(0, new AccountEntry("31|opis").id);
        }

        [Fact]
        public void TickingAContractorNotifiesTheList()
        {
            AccountEntry kontrahent = new AccountEntry();
            string nazwa = "x";
            // nazwa starts as "x", so ending as null proves the event fired and carried no
            // property name, which WPF treats as "all properties changed".
            kontrahent.PropertyChanged += (s, e) => nazwa = e.PropertyName;
            kontrahent.czyZaznaczony = true;
            Assert.True(kontrahent.czyZaznaczony);
            Assert.Null(nazwa);
        }
    }
}
