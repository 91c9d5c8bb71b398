/*
 * A signing profile, kept partly on disk and partly in memory for the session. The seven
 * XmlElement properties are what nPodpisCfg saves. The XmlIgnore members hold session data and are
 * emptied by Clear and CopyFrom. fromString and ToString convert the five text fields to and from
 * one slash-separated string. zaladujListeCertow fills the certificate list from a
 * semicolon-separated list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using App.Signing;

namespace nPodpis
{
    [XmlType("profil")]
    public class Profil
    {
        /// <summary>
        /// The three runtime collections are created here and only cleared in place by this class,
        /// never replaced.
        /// </summary>
        [XmlIgnore]
        public List<NumberedName> tListaRach = new List<NumberedName>();

        [XmlIgnore]
        public CertificateInfo tCertOK = new CertificateInfo();

        [XmlIgnore]
        public List<CertificateInfo> tListaCertow = new List<CertificateInfo>();

        /// <summary>
        /// Calling Clear makes every string "" rather than null.
        /// </summary>
        public Profil()
        {
            Clear();
        }

        /// <summary>
        /// fromString clears first, so fields missing from the text end up "" as well.
        /// </summary>
        public Profil(string razem)
        {
            fromString(razem);
        }

        /// <summary>
        /// Clear is not called here, so Description, UserName and the other unset strings stay
        /// null.
        /// </summary>
        public Profil(string _kod, string _uid, string _nazwa, string _nazwaBanku)
        {
            Code = _kod;
            Uid = _uid;
            Name = _nazwa;
            nazwaBanku = _nazwaBanku;
        }

        /// <summary>
        /// The short element names are the saved file's format; renaming them leaves profiles
        /// already saved on disk unread.
        /// </summary>
        [XmlElement("k")]
        public string Code { get; set; }

        [XmlElement("u")]
        public string Uid { get; set; }

        [XmlElement("n")]
        public string Name { get; set; }

        [XmlElement("b")]
        public string nazwaBanku { get; set; }

        [XmlElement("o")]
        public string Description { get; set; }

        [XmlElement("p")]
        public bool pokNiezaakceptowane { get; set; }

        [XmlElement("kon")]
        public bool pokKontrah { get; set; }

        /// <summary>
        /// This and every XmlIgnore property below are never saved; they last only while the
        /// program runs.
        /// </summary>
        [XmlIgnore]
        public string UserName { get; set; }

        [XmlIgnore]
        public string UserId { get; set; }

        [XmlIgnore]
        public string[] Permissions { get; set; }

        [XmlIgnore]
        public string DefaultAccounts { get; set; }

        [XmlIgnore]
        public string SelectedAccount { get; set; }

        [XmlIgnore]
        public bool czyFirma { get; set; }

        [XmlIgnore]
        public string UnitName { get; set; }

        [XmlIgnore]
        public int UnitNumber { get; set; }

        [XmlIgnore]
        public string tListaJednostek { get; set; }

        public void Clear()
        {
            Code = "";
            Uid = "";
            Name = "";
            nazwaBanku = "";
            Description = "";
            pokNiezaakceptowane = false;
            pokKontrah = false;
            UserName = "";
            UserId = "";
            Permissions = new string[0];
            DefaultAccounts = "";
            SelectedAccount = "";
            czyFirma = false;
            UnitName = "";
            UnitNumber = 0;
            tListaJednostek = "";
            tListaRach.Clear();
            tCertOK.Clear();
            tListaCertow.Clear();
        }

        /// <summary>
        /// Copies only the seven saved properties and resets all session data, the same way Clear
        /// does.
        /// </summary>
        public void CopyFrom(Profil zrodlo)
        {
            Code = zrodlo.Code;
            Uid = zrodlo.Uid;
            Name = zrodlo.Name;
            nazwaBanku = zrodlo.nazwaBanku;
            Description = zrodlo.Description;
            pokNiezaakceptowane = zrodlo.pokNiezaakceptowane;
            pokKontrah = zrodlo.pokKontrah;
            UserName = "";
            UserId = "";
            Permissions = new string[0];
            DefaultAccounts = "";
            SelectedAccount = "";
            czyFirma = false;
            UnitName = "";
            UnitNumber = 0;
            tListaJednostek = "";
            tListaRach.Clear();
            tCertOK.Clear();
            tListaCertow.Clear();
        }

        /// <summary>
        /// Expects "Code/Uid/Name/nazwaBanku/Description". With "A/B", Code is "A" and Uid is "B";
        /// then the index error is caught, the rest stay "" and an error is logged. Extra fields
        /// are ignored. Round-trips with ToString only when no field contains '/'.
        /// </summary>
        public void fromString(string razem)
        {
            Clear();
            try
            {
                string[] pola = razem.Split(new char[] { '/' });
                Code = pola[0];
                Uid = pola[1];
                Name = pola[2];
                nazwaBanku = pola[3];
                Description = pola[4];
            }
            catch
            {
                AppConfig.LogError("Nieprawidłowy format profilu.");
            }
        }

        /// <summary>
        /// The list is emptied first, so "" leaves it empty.
        /// </summary>
        public void zaladujListeCertow(string snListaWej)
        {
            tListaCertow.Clear();
            if (snListaWej == "")
            {
                AppConfig.LogError("Pusta lista certyfikatów.");
                return;
            }
            AppConfig.LogInfo("Lista certyfikatów: " + snListaWej);
            string[] pozycje = snListaWej.Split(new char[] { ';' });
            for (int i = 0; i < pozycje.Length; i++)
            {
                string pozycja = pozycje[i];
                // Empty entries, such as one after a trailing ';', are skipped.
                if (pozycja.Length > 0)
                {
                    try
                    {
                        string sn = "";
                        string nazwaCertu = "";
                        bool zNazwa = false;
                        // "SN|Name" gives serial SN, name Name and zNazwa true; "a|b|c" keeps only
                        // a and b. A bare "SN" uses the serial as the name too.
                        if (pozycja.Contains('|'))
                        {
                            sn = pozycja.Split('|')[0];
                            nazwaCertu = pozycja.Split('|')[1];
                            zNazwa = true;
                        }
                        else
                        {
                            sn = pozycja;
                            nazwaCertu = pozycja;
                        }
                        // If building an entry throws, only that entry is dropped.
                        tListaCertow.Add(new CertificateInfo(sn, nazwaCertu, zNazwa));
                    }
                    catch
                    {
                    }
                }
            }
            int liczba = tListaCertow.Count();
            AppConfig.LogInfo("Liczba certyfikatów: " + liczba.ToString());
        }

        public override string ToString()
        {
            // Inverse of fromString: the five fields joined with '/'.
            return string.Concat(new string[] { Code, "/", Uid, "/", Name, "/", nazwaBanku, "/", Description });
        }
    }
}
