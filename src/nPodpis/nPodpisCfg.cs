/*
 * The root of the saved XML configuration: version, log switch and file, language, profiles and a
 * PIN cache flag. The parameterless constructor gives the defaults. XmlSerializer runs it before
 * applying the file, so an element missing from the file keeps its default value.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace nPodpis
{
    [XmlRoot("nPodpisCfg")]
    public class nPodpisCfg
    {
        private int _ver;
        private bool _czyLog;
        private string _gdzieLog;
        private string _jakiJezyk;
        private List<Profil> _profile;
        private bool _pinCache;

        public nPodpisCfg()
        {
            // Version defaults to 1 for configurations that have none.
            _ver = 1;
            _czyLog = false;
            // A bare file name; AppConfig puts it inside DataPath.
            _gdzieLog = "cyletor-nPodpis.log";
            _jakiJezyk = "pl-PL";
            _profile = new List<Profil>();
            _pinCache = false;
        }

        [XmlElement("ver")]
        public int Version
        {
            get { return _ver; }
            set { _ver = value; }
        }

        public bool czyLog
        {
            get { return _czyLog; }
            set { _czyLog = value; }
        }

        public string gdzieLog
        {
            get { return _gdzieLog; }
            set { _gdzieLog = value; }
        }

        /// <summary>
        /// Moves the log file, under the same name, into this folder.
        /// </summary>
        public void ustawGdzieLog(string folder)
        {
            // Keeps the file name and swaps the folder; "cyletor-nPodpis.log" with "D:\logs"
            // becomes "D:\logs\cyletor-nPodpis.log".
            _gdzieLog = System.IO.Path.Combine(folder, System.IO.Path.GetFileName(_gdzieLog));
        }

        [XmlElement("jakiJezyk")]
        public string Language
        {
            get { return _jakiJezyk; }
            set { _jakiJezyk = value; }
        }

        /// <summary>
        /// Profiles are saved in list order, one element per Profil.
        /// </summary>
        public List<Profil> profile
        {
            get { return _profile; }
            set { _profile = value; }
        }

        public bool pinCache
        {
            get { return _pinCache; }
            set { _pinCache = value; }
        }
    }
}
