using System.Globalization;

namespace App.Signing
{
    public sealed partial class SigningRequest
    {
        private string description;
        private int identifier;
        private bool closed;
        private int toSignCount;
        private string amount;
        private int partiallySignedCount;
        private string date;
        private bool confirmed;
        /// <summary>
        /// Parameterless construction runs Wyczysc so a new request starts
        /// from its defaults.
        /// </summary>
        public SigningRequest()
        {
            Wyczysc();
        }
        /// <summary>
        /// Builds a request from serialized text; if parsing fails, the object falls back to the
        /// same defaults as the parameterless constructor.
        /// </summary>
        public SigningRequest(string text)
        {
            // The fallback runs only when parsing reports failure, so a successful parse is never
            // overwritten by defaults.
            if (!Wczytaj(text)) { Wyczysc(); }
        }
        public string opis
        {
            get { return description; }
            set { description = value; }
        }
        public int id
        {
            get { return identifier; }
            set { identifier = value; }
        }
        public bool zamknieta
        {
            get { return closed; }
            set { closed = value; }
        }
        public int ileP_doPodpisu
        {
            get { return toSignCount; }
            set { toSignCount = value; }
        }
        public string kwota
        {
            get { return amount; }
            set { amount = value; }
        }
        public int ileP_CzesciowoPodpisanych
        {
            get { return partiallySignedCount; }
            set { partiallySignedCount = value; }
        }
        public string data
        {
            get { return date; }
            set { date = value; }
        }
        public bool pewna
        {
            get { return confirmed; }
            set { confirmed = value; }
        }
        /// <summary>
        /// Builds a two-level summary: the inner array of labels and values is joined first, then
        /// placed as the first slot of an outer array that adds more fields.
        /// </summary>
        public override string ToString()
        {
            // Array sizes and slot positions come from the embedded key table, so labels and
            // values must stay at the indexes it yields.
            string[] parts = new string[ResourceKeys.GetNumber(1056)];
            parts[ResourceKeys.GetNumber(1060)] = ResourceStore.GetString(14156);
            parts[ResourceKeys.GetNumber(1064)] = opis;
            parts[ResourceKeys.GetNumber(1068)] = ResourceStore.GetString(14167);
            parts[ResourceKeys.GetNumber(1072)] = id.ToString();
            parts[ResourceKeys.GetNumber(1076)] = ResourceStore.GetString(14178);
            parts[ResourceKeys.GetNumber(1080)] = zamknieta.ToString();
            parts[ResourceKeys.GetNumber(1084)] = ResourceStore.GetString(14203);
            parts[ResourceKeys.GetNumber(1088)] = ileP_doPodpisu.ToString();
            parts[ResourceKeys.GetNumber(1092)] = ResourceStore.GetString(14238);
            parts[ResourceKeys.GetNumber(1096)] = kwota;
            parts[ResourceKeys.GetNumber(1100)] = ResourceStore.GetString(14255);
            parts[ResourceKeys.GetNumber(1104)] = ileP_CzesciowoPodpisanych.ToString();
            // The inner summary must be complete here because the outer array only receives the
            // joined string.
            string ret = string.Concat(parts);
            string[] outer = new string[ResourceKeys.GetNumber(1108)];
            outer[ResourceKeys.GetNumber(1112)] = ret;
            outer[ResourceKeys.GetNumber(1116)] = ResourceStore.GetString(14312);
            outer[ResourceKeys.GetNumber(1120)] = data;
            outer[ResourceKeys.GetNumber(1124)] = ResourceStore.GetString(14329);
            outer[ResourceKeys.GetNumber(1128)] = pewna.ToString();
            return string.Concat(outer);
        }
        /// <summary>
        /// Resets every field to its default: empty strings, zero counts and false flags.
        /// </summary>
        public void Wyczysc()
        {
            description = amount = date = "";
            identifier = toSignCount = partiallySignedCount = 0;
            closed = confirmed = false;
        }
        /// <summary>
        /// Parses one entry of the service's reply: 8 fields separated by '|' in property order,
        /// opis|id|zamknieta|ileP_doPodpisu|kwota|ileP_CzesciowoPodpisanych|data|pewna, with
        /// invariant-culture counts and true/false flags; kwota and data are kept as text. The page
        /// splits its products on ';' itself, so that separator never occurs inside an entry.
        /// Example: Faktura 12/2024|5|false|3|1234.50|1|2024-05-20|true
        /// On a wrong field count or a failed conversion the request is reset and false returned.
        /// </summary>
        public bool Wczytaj(string wpis)
        {
            Wyczysc();
            try
            {
                string[] p = wpis.Split('|');
                if (p.Length == 8)
                {
                    description = p[0];
                    identifier = int.Parse(p[1], CultureInfo.InvariantCulture);
                    closed = bool.Parse(p[2]);
                    toSignCount = int.Parse(p[3], CultureInfo.InvariantCulture);
                    amount = p[4];
                    partiallySignedCount = int.Parse(p[5], CultureInfo.InvariantCulture);
                    date = p[6];
                    confirmed = bool.Parse(p[7]);
                    return true;
                }
            }
            catch
            {
            }
            Wyczysc();
            return false;
        }
        /// <summary>
        /// Copies all fields of the chosen request into this one.
        /// </summary>
        public void CopyFrom(SigningRequest k)
        {
            description = k.description;
            identifier = k.identifier;
            closed = k.closed;
            toSignCount = k.toSignCount;
            amount = k.amount;
            partiallySignedCount = k.partiallySignedCount;
            date = k.date;
            confirmed = k.confirmed;
        }
    }
}
