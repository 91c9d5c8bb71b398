/*
 * Models one transfer document received as a '|'-separated service entry: IsPrzelew converts the
 * text into typed fields, RaZeruj restores the defaults, and both constructors use them so a bad
 * entry leaves a fully reset object. The properties expose the fields unchecked; only
 * czyZaznaczony notifies subscribers, while RaZeruj, IsPrzelew and CopyFrom write fields directly
 * without any event. Subscriptions go through a lock-free compare-and-swap loop over one delegate
 * field, which OnPropertyChanged reads once per raise. ToString builds a partial display text and
 * PobierzIdDoPodpisu supplies the id for signing.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;

namespace App.Signing
{
    public sealed partial class TransferDocument : INotifyPropertyChanged
    {
        /// <summary>
        /// Selection flag; only its property setter notifies, while RaZeruj, IsPrzelew and CopyFrom
        /// change it silently.
        /// </summary>
        private bool isSelected;
        private int identifier;
        private string type;
        private string senderAccount;
        private string line1;
        private string line2;
        private string line3;
        private string line4;
        private string line5;
        private string line6;
        private string line7;
        private string title1;
        private string title2;
        private string title3;
        private string title4;
        /// <summary>
        /// Parsed from invariant-culture text but printed by ToString in the current culture.
        /// </summary>
        private decimal amount;
        private string currency;
        /// <summary>
        /// Holds DateTime.MinValue after a reset or a failed parse.
        /// </summary>
        private DateTime date;
        private bool confirmed;
        /// <summary>
        /// Kept exactly as received; the text is not parsed further.
        /// </summary>
        private string signatures;
        private string sender1;
        private string sender2;
        private string sender3;
        private string sender4;
        private string recipient1;
        private string recipient2;
        private string recipient3;
        private string recipient4;
        private DateTime modifiedAt;
        private string modifiedBy;
        private bool accepted;
        /// <summary>
        /// Subscriber list behind PropertyChanged, null while empty and swapped as a whole by the
        /// event accessors.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;
        /// <summary>
        /// Parameterless construction runs RaZeruj so a new document starts
        /// from its defaults.
        /// </summary>
        public TransferDocument()
        {
            RaZeruj();
        }
        /// <summary>
        /// Null or malformed text leaves the defaults, since IsPrzelew resets and swallows the
        /// failure; the call here repeats that reset.
        /// </summary>
        public TransferDocument(string text)
        {
            if (!IsPrzelew(text)) { RaZeruj(); }
        }
        /// <summary>
        /// The properties below are plain accessors without checks or notifications; only
        /// czyZaznaczony differs.
        /// </summary>
        public int id
        {
            get { return identifier; }
            set { identifier = value; }
        }
        public string typ
        {
            get { return type; }
            set { type = value; }
        }
        public string rachNadawcy
        {
            get { return senderAccount; }
            set { senderAccount = value; }
        }
        public string Line1
        {
            get { return line1; }
            set { line1 = value; }
        }
        public string Line2
        {
            get { return line2; }
            set { line2 = value; }
        }
        public string Line3
        {
            get { return line3; }
            set { line3 = value; }
        }
        public string Line4
        {
            get { return line4; }
            set { line4 = value; }
        }
        public string Line5
        {
            get { return line5; }
            set { line5 = value; }
        }
        public string Line6
        {
            get { return line6; }
            set { line6 = value; }
        }
        public string Line7
        {
            get { return line7; }
            set { line7 = value; }
        }
        public string tytul1
        {
            get { return title1; }
            set { title1 = value; }
        }
        public string tytul2
        {
            get { return title2; }
            set { title2 = value; }
        }
        public string tytul3
        {
            get { return title3; }
            set { title3 = value; }
        }
        public string tytul4
        {
            get { return title4; }
            set { title4 = value; }
        }
        public decimal kwota
        {
            get { return amount; }
            set { amount = value; }
        }
        public string waluta
        {
            get { return currency; }
            set { currency = value; }
        }
        public DateTime data
        {
            get { return date; }
            set { date = value; }
        }
        public bool pewny
        {
            get { return confirmed; }
            set { confirmed = value; }
        }
        public string podpisy
        {
            get { return signatures; }
            set { signatures = value; }
        }
        public bool czyZaznaczony
        {
            get { return isSelected; }
            // Raises on every assignment, even with an unchanged value, using the same resource
            // name as AccountEntry.czyZaznaczony.
            set { isSelected = value; OnPropertyChanged(ResourceStore.GetString(14346)); }
        }
        public string nadawca1
        {
            get { return sender1; }
            set { sender1 = value; }
        }
        public string nadawca2
        {
            get { return sender2; }
            set { sender2 = value; }
        }
        public string nadawca3
        {
            get { return sender3; }
            set { sender3 = value; }
        }
        public string nadawca4
        {
            get { return sender4; }
            set { sender4 = value; }
        }
        public string odbiorca1
        {
            get { return recipient1; }
            set { recipient1 = value; }
        }
        public string odbiorca2
        {
            get { return recipient2; }
            set { recipient2 = value; }
        }
        public string odbiorca3
        {
            get { return recipient3; }
            set { recipient3 = value; }
        }
        public string odbiorca4
        {
            get { return recipient4; }
            set { recipient4 = value; }
        }
        public DateTime data_modyfikacji
        {
            get { return modifiedAt; }
            set { modifiedAt = value; }
        }
        public string kto_modyfikowal
        {
            get { return modifiedBy; }
            set { modifiedBy = value; }
        }
        public bool akceptacja
        {
            get { return accepted; }
            set { accepted = value; }
        }
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Compare-and-swap subscribe: the new list is published only if the field still
                // holds the snapshot; otherwise CompareExchange hands back the newer list and the
                // loop retries with it, so concurrent subscribers are not lost.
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
                // Same retry loop for removal; an unknown handler leaves the list as is, and with
                // duplicates only the last added copy is removed.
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
            // Two arrays, each sized and indexed through ResourceKeys; the first holds id, typ,
            // the sender account and Line1 to Line3, and its joined text becomes one slot of the
            // second.
            string[] parts = new string[ResourceKeys.GetNumber(1380)];
            parts[ResourceKeys.GetNumber(1384)] = ResourceStore.GetString(14534);
            parts[ResourceKeys.GetNumber(1388)] = id.ToString();
            parts[ResourceKeys.GetNumber(1392)] = ResourceStore.GetString(14541);
            parts[ResourceKeys.GetNumber(1396)] = typ;
            parts[ResourceKeys.GetNumber(1400)] = ResourceStore.GetString(14554);
            parts[ResourceKeys.GetNumber(1404)] = rachNadawcy;
            parts[ResourceKeys.GetNumber(1408)] = ResourceStore.GetString(14583);
            parts[ResourceKeys.GetNumber(1412)] = Line1;
            parts[ResourceKeys.GetNumber(1416)] = ResourceStore.GetString(14614);
            parts[ResourceKeys.GetNumber(1420)] = Line2;
            parts[ResourceKeys.GetNumber(1424)] = ResourceStore.GetString(14621);
            parts[ResourceKeys.GetNumber(1428)] = Line3;
            string ret = string.Concat(parts);
            // Line4 to Line7, the titles, sender and recipient lines, modification data and
            // akceptacja never appear in this text.
            string[] outer = new string[ResourceKeys.GetNumber(1432)];
            outer[ResourceKeys.GetNumber(1436)] = ret;
            outer[ResourceKeys.GetNumber(1440)] = ResourceStore.GetString(14638);
            // Current-culture formatting: 1234.50 may print as 1234,50, unlike the invariant text
            // IsPrzelew accepts.
            outer[ResourceKeys.GetNumber(1444)] = kwota.ToString();
            outer[ResourceKeys.GetNumber(1448)] = ResourceStore.GetString(14651);
            outer[ResourceKeys.GetNumber(1452)] = waluta;
            outer[ResourceKeys.GetNumber(1456)] = ResourceStore.GetString(14312);
            // Uses a resource format string, independent of the fixed yyyy-MM-dd pattern used for
            // parsing.
            outer[ResourceKeys.GetNumber(1460)] = data.ToString(ResourceStore.GetString(12086));
            outer[ResourceKeys.GetNumber(1464)] = ResourceStore.GetString(14670);
            outer[ResourceKeys.GetNumber(1468)] = pewny.ToString();
            outer[ResourceKeys.GetNumber(1472)] = ResourceStore.GetString(14687);
            outer[ResourceKeys.GetNumber(1476)] = podpisy;
            return string.Concat(outer);
        }
        /// <summary>
        /// Resets every data field to its default: empty strings, zero numbers, false flags and
        /// DateTime.MinValue dates.
        /// </summary>
        public void RaZeruj()
        {
            // Resetting the selection by field write raises no PropertyChanged, so a bound view
            // keeps the old state until the next setter call.
            isSelected = false;
            identifier = 0;
            type = senderAccount = line1 = line2 = line3 = line4 = line5 = line6 = line7 = "";
            title1 = title2 = title3 = title4 = currency = signatures = "";
            sender1 = sender2 = sender3 = sender4 = recipient1 = recipient2 = recipient3 = recipient4 = modifiedBy = "";
            amount = 0;
            // Both dates go to DateTime.MinValue, the same value AccountEntry.Clear uses.
            date = modifiedAt = DateTime.MinValue;
            confirmed = accepted = false;
        }
        /// <summary>
        /// Parses one entry of the service's reply: 30 fields separated by '|' in property order,
        /// id|typ|rachNadawcy|Line1..Line7|tytul1..tytul4|kwota|waluta|data|pewny|podpisy|
        /// nadawca1..nadawca4|odbiorca1..odbiorca4|data_modyfikacji|kto_modyfikowal|akceptacja, with
        /// invariant-culture numbers, yyyy-MM-dd dates and true/false flags. The page splits the
        /// reply on '>' itself, so that separator never occurs inside an entry. Example:
        /// 12|P|11222233334444555566667777|L1|L2|L3|L4|L5|L6|L7|T1|T2|T3|T4|1234.50|PLN|2024-05-20|true|1/2|N1|N2|N3|N4|O1|O2|O3|O4|2024-05-19|jan|false
        /// On a wrong field count or a failed conversion the document is reset and false returned.
        /// </summary>
        public bool IsPrzelew(string wpis)
        {
            // Reset first so every field, including the selection flag, starts from its default
            // before parsing.
            RaZeruj();
            try
            {
                // No escaping: a '|' in any title or address line gives 31 parts and rejects the
                // entry.
                string[] p = wpis.Split('|');
                // All 30 fields are required, even empty ones; an entry that ends early has fewer
                // parts and is refused before any field is set.
                if (p.Length == 30)
                {
                    // Each conversion below can throw; the first failure jumps to the catch with
                    // earlier fields already filled, which the reset after it clears.
                    identifier = int.Parse(p[0], CultureInfo.InvariantCulture);
                    type = p[1];
                    senderAccount = p[2];
                    line1 = p[3];
                    line2 = p[4];
                    line3 = p[5];
                    line4 = p[6];
                    line5 = p[7];
                    line6 = p[8];
                    line7 = p[9];
                    title1 = p[10];
                    title2 = p[11];
                    title3 = p[12];
                    title4 = p[13];
                    // Invariant culture: the decimal point must be '.'; a comma is read as a
                    // thousands separator, so 1234,50 parses as 123450.
                    amount = decimal.Parse(p[14], CultureInfo.InvariantCulture);
                    currency = p[15];
                    // Both dates need the exact yyyy-MM-dd form; 2024-5-20 throws.
                    date = DateTime.ParseExact(p[16], "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // bool.Parse accepts true or false in any letter case but throws on 1 or yes.
                    confirmed = bool.Parse(p[17]);
                    signatures = p[18];
                    sender1 = p[19];
                    sender2 = p[20];
                    sender3 = p[21];
                    sender4 = p[22];
                    recipient1 = p[23];
                    recipient2 = p[24];
                    recipient3 = p[25];
                    recipient4 = p[26];
                    modifiedAt = DateTime.ParseExact(p[27], "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    modifiedBy = p[28];
                    accepted = bool.Parse(p[29]);
                    return true;
                }
            }
            catch
            {
            }
            // Wrong count or exception: this second reset wipes partial results, e.g. id and type
            // set before a bad amount.
            RaZeruj();
            return false;
        }
        /// <summary>
        /// Raises PropertyChanged for the named property.
        /// </summary>
        private void OnPropertyChanged(string nazwa)
        {
            // Reading the field once through ?. keeps a concurrent unsubscribe from causing a null
            // invocation.
            propertyChanged?.Invoke(this, new PropertyChangedEventArgs(nazwa));
        }
        /// <summary>
        /// Copies every data field of the given document into this one; the event handlers are
        /// not copied.
        /// </summary>
        public void CopyFrom(TransferDocument zrodlo)
        {
            // Fields are written directly, so copying a selected document raises no
            // PropertyChanged; a null source throws here before anything is copied.
            isSelected = zrodlo.isSelected;
            identifier = zrodlo.identifier;
            type = zrodlo.type;
            senderAccount = zrodlo.senderAccount;
            line1 = zrodlo.line1;
            line2 = zrodlo.line2;
            line3 = zrodlo.line3;
            line4 = zrodlo.line4;
            line5 = zrodlo.line5;
            line6 = zrodlo.line6;
            line7 = zrodlo.line7;
            title1 = zrodlo.title1;
            title2 = zrodlo.title2;
            title3 = zrodlo.title3;
            title4 = zrodlo.title4;
            amount = zrodlo.amount;
            currency = zrodlo.currency;
            date = zrodlo.date;
            confirmed = zrodlo.confirmed;
            signatures = zrodlo.signatures;
            sender1 = zrodlo.sender1;
            sender2 = zrodlo.sender2;
            sender3 = zrodlo.sender3;
            sender4 = zrodlo.sender4;
            recipient1 = zrodlo.recipient1;
            recipient2 = zrodlo.recipient2;
            recipient3 = zrodlo.recipient3;
            recipient4 = zrodlo.recipient4;
            modifiedAt = zrodlo.modifiedAt;
            modifiedBy = zrodlo.modifiedBy;
            accepted = zrodlo.accepted;
        }
        public string PobierzIdDoPodpisu()
        {
            // Only the id goes into the signed text, e.g. 12 gives "12", with no account or
            // separator, unlike AccountEntry.GetGroupIdEntry.
            return id.ToString();
        }
    }
}
