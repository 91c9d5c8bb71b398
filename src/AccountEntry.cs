/*
 * Models one contractor record taken from a '|'-separated service entry and turns it back into
 * display text. The constructors either reset the fields through Clear or parse them through
 * InitKontrah, which falls back to Clear on bad input, so a failed parse never leaves a
 * half-filled entry. Properties read and write the private fields directly, and only czyZaznaczony
 * raises PropertyChanged. The nazwa, modyfikacja, ToString and GetGroupIdEntry members rebuild
 * their text from the current fields on every call.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;

namespace App.Signing
{
    public sealed partial class AccountEntry : INotifyPropertyChanged
    {
        /// <summary>
        /// Selection flag, the only field whose property setter notifies subscribers; Clear and
        /// InitKontrah reset it by a plain field write, which raises no event.
        /// </summary>
        private bool isSelected;
        private int identifier;
        private string description;
        private string account;
        private string name1;
        private string name2;
        private string name3;
        private string name4;
        private DateTime modifiedAt;
        private string modifiedBy;
        /// <summary>
        /// Subscriber list behind PropertyChanged, null while nobody is subscribed; it is swapped
        /// as a whole, never changed in place, because delegates are immutable.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;
        /// <summary>
        /// Parameterless construction runs Clear so a new entry starts from
        /// its defaults.
        /// </summary>
        public AccountEntry()
        {
            Clear();
        }
        public AccountEntry(string text)
        {
            if (!InitKontrah(text)) { Clear(); }
        }
        /// <summary>
        /// The data properties below store values unchecked and raise no notification; setting a
        /// name or ktoModyfikowal to null makes nazwa or modyfikacja throw on its Length check.
        /// </summary>
        public int id
        {
            get { return identifier; }
            set { identifier = value; }
        }
        public string opis
        {
            get { return description; }
            set { description = value; }
        }
        public string rachunek
        {
            get { return account; }
            set { account = value; }
        }
        public string Name1
        {
            get { return name1; }
            set { name1 = value; }
        }
        public string Name2
        {
            get { return name2; }
            set { name2 = value; }
        }
        public string Name3
        {
            get { return name3; }
            set { name3 = value; }
        }
        public string Name4
        {
            get { return name4; }
            set { name4 = value; }
        }
        public DateTime dataModyfikacji
        {
            get { return modifiedAt; }
            set { modifiedAt = value; }
        }
        public string ktoModyfikowal
        {
            get { return modifiedBy; }
            set { modifiedBy = value; }
        }
        public string modyfikacja
        {
            get
            {
                string text = "";
                // A user name longer than the threshold from ResourceKeys yields date and user;
                // otherwise the fixed resource text replaces both, so the date is not shown
                // either.
                if (ktoModyfikowal.Length > ResourceKeys.GetNumber(1644))
                {
                    // The formatted date, a new line and the user name are concatenated in that
                    // order.
                    text = string.Concat(dataModyfikacji.ToString(ResourceStore.GetString(14932)), Environment.NewLine, ktoModyfikowal);
                }
                else
                {
                    text = ResourceStore.GetString(14961);
                }
                return text;
            }
        }
        public string nazwa
        {
            get
            {
                string text = "";
                // The first line is built only when Name1 or Name2 passes its length threshold;
                // its halves are joined by the same separator string the second line uses.
                if (Name1.Length > ResourceKeys.GetNumber(1648) || Name2.Length > ResourceKeys.GetNumber(1652))
                {
                    text = string.Concat(Name1, ResourceStore.GetString(563), Name2);
                }
                // The second line is added independently of the first, so when only Name3 or Name4
                // qualifies the result still carries the empty first-line text and the new line;
                // slot positions and array size come from ResourceKeys.
                if (Name3.Length > ResourceKeys.GetNumber(1656) || Name4.Length > ResourceKeys.GetNumber(1660))
                {
                    string[] parts = new string[ResourceKeys.GetNumber(1664)];
                    parts[ResourceKeys.GetNumber(1668)] = text;
                    parts[ResourceKeys.GetNumber(1672)] = Environment.NewLine;
                    parts[ResourceKeys.GetNumber(1676)] = Name3;
                    parts[ResourceKeys.GetNumber(1680)] = ResourceStore.GetString(563);
                    parts[ResourceKeys.GetNumber(1684)] = Name4;
                    text = string.Concat(parts);
                }
                return text;
            }
        }
        public bool czyZaznaczony
        {
            get { return isSelected; }
            // Fires on every assignment, even with an unchanged value; the property name passed is
            // the same resource text TransferDocument.czyZaznaczony uses.
            set { isSelected = value; OnPropertyChanged(ResourceStore.GetString(14346)); }
        }
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Lock-free subscribe: build the combined list from a snapshot and publish it only
                // if the field still holds that snapshot; otherwise CompareExchange returns the
                // newer list and the loop retries with it.
                PropertyChangedEventHandler current = propertyChanged;
                PropertyChangedEventHandler previous;
                do
                {
                    previous = current;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref propertyChanged, combined, previous);
                }
                while ((object)current != (object)previous);
            }
            remove
            {
                // Same retry loop for removal; a handler never added leaves the list unchanged,
                // and with duplicates only the last added copy is removed.
                PropertyChangedEventHandler current = propertyChanged;
                PropertyChangedEventHandler previous;
                do
                {
                    previous = current;
                    PropertyChangedEventHandler reduced = (PropertyChangedEventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref propertyChanged, reduced, previous);
                }
                while ((object)current != (object)previous);
            }
        }
        public override string ToString()
        {
            // Labels from ResourceStore alternate with values; rachunek is left out, and null
            // slots join as empty text. The date uses the same format key as
            // TransferDocument.ToString.
            string[] parts = new string[ResourceKeys.GetNumber(1752)];
            parts[ResourceKeys.GetNumber(1756)] = ResourceStore.GetString(14534);
            parts[ResourceKeys.GetNumber(1760)] = id.ToString();
            parts[ResourceKeys.GetNumber(1764)] = ResourceStore.GetString(15029);
            parts[ResourceKeys.GetNumber(1768)] = opis;
            parts[ResourceKeys.GetNumber(1772)] = ResourceStore.GetString(15044);
            parts[ResourceKeys.GetNumber(1776)] = Name1;
            parts[ResourceKeys.GetNumber(1780)] = ResourceStore.GetString(15063);
            parts[ResourceKeys.GetNumber(1784)] = Name2;
            parts[ResourceKeys.GetNumber(1788)] = ResourceStore.GetString(15082);
            parts[ResourceKeys.GetNumber(1792)] = Name3;
            parts[ResourceKeys.GetNumber(1796)] = ResourceStore.GetString(15101);
            parts[ResourceKeys.GetNumber(1800)] = Name4;
            parts[ResourceKeys.GetNumber(1804)] = dataModyfikacji.ToString(ResourceStore.GetString(12086));
            parts[ResourceKeys.GetNumber(1808)] = ResourceStore.GetString(15120);
            parts[ResourceKeys.GetNumber(1812)] = ktoModyfikowal;
            return string.Concat(parts);
        }
        /// <summary>
        /// Resets every data field to its default: empty strings, zero id, no selection and
        /// DateTime.MinValue as the modification date.
        /// </summary>
        public void Clear()
        {
            isSelected = false;
            identifier = 0;
            description = account = name1 = name2 = name3 = name4 = modifiedBy = "";
            modifiedAt = DateTime.MinValue;
        }
        /// <summary>
        /// Parses one entry of the service's reply: 9 fields separated by '|' in property order,
        /// id|opis|rachunek|Name1|Name2|Name3|Name4|dataModyfikacji|ktoModyfikowal, with an
        /// invariant-culture id and a yyyy-MM-dd date. The pages split the reply on '&lt;' themselves,
        /// so that separator never occurs inside an entry. Example:
        /// 7|Czynsz|11222233334444555566667777|Jan|Kowalski|ul. Polna 1|Warszawa|2024-05-19|jan
        /// On a wrong field count or a failed conversion the entry is reset and false returned.
        /// </summary>
        public bool InitKontrah(string wpis)
        {
            // Clearing first also drops the selection flag, so reparsing an existing entry
            // deselects it without notifying.
            Clear();
            try
            {
                // The split has no escaping: a '|' inside the description gives 10 parts and
                // rejects the whole entry.
                string[] p = wpis.Split('|');
                if (p.Length == 9)
                {
                    // Non-numeric or out-of-range ids throw, e.g. 99999999999 overflows int, and
                    // the catch below absorbs it.
                    identifier = int.Parse(p[0], CultureInfo.InvariantCulture);
                    description = p[1];
                    account = p[2];
                    name1 = p[3];
                    name2 = p[4];
                    name3 = p[5];
                    name4 = p[6];
                    // Exact format only: 2024-5-19 or 19.05.2024 throws and rejects the entry.
                    modifiedAt = DateTime.ParseExact(p[7], "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    modifiedBy = p[8];
                    return true;
                }
            }
            catch
            {
            }
            // Reached on a wrong count or any exception; this second reset discards fields
            // assigned before the failing step, such as id and names when the date is bad.
            Clear();
            return false;
        }
        /// <summary>
        /// Raises PropertyChanged for the named property.
        /// </summary>
        private void OnPropertyChanged(string nazwa)
        {
            propertyChanged?.Invoke(this, new PropertyChangedEventArgs(nazwa));
        }
        /// <summary>
        /// The entry a contractor adds to the signed text: "id:rachunek;".
        /// </summary>
        public string GetGroupIdEntry()
        {
            // Example: id 7 and rachunek 123 give "7:123;"; the id is formatted with the current
            // culture.
            return id + ":" + rachunek + ";";
        }
    }
}
