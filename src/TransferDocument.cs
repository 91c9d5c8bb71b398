using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace App.Signing
{
    public sealed partial class TransferDocument : INotifyPropertyChanged
    {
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
        private decimal amount;
        private string currency;
        private DateTime date;
        private bool confirmed;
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
        private PropertyChangedEventHandler propertyChanged;
        /// <summary>
        /// Parameterless construction runs the partial-class initializer so a new document starts
        /// from its defaults.
        /// </summary>
        public TransferDocument()
        {
            aao();
        }
        /// <summary>
        /// Builds a document from serialized text; a failed parse leaves it with the defaults of
        /// the parameterless constructor.
        /// </summary>
        public TransferDocument(string text)
        {
            // The fallback runs only on parse failure, so parsed values are kept when parsing
            // succeeds.
            if (!clo(text)) { aao(); }
        }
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
        /// <summary>
        /// Selection is the only property here that raises a change notification, so bound views
        /// refresh when a document is ticked or unticked.
        /// </summary>
        public bool czyZaznaczony
        {
            get { return isSelected; }
            // The field is written before the notification is raised, so handlers that read the
            // property see the new value.
            set { isSelected = value; aao(ResourceStore.abd(14346)); }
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
        /// <summary>
        /// The handler list is updated without a lock: each attempt combines against a snapshot and
        /// retries until no other thread has replaced the field in between.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Starting from the current field value lets the first compare-exchange succeed
                // when there is no contention.
                PropertyChangedEventHandler current = propertyChanged;
                PropertyChangedEventHandler previous;
                do
                {
                    previous = current;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)InstanceHolder095.auq(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref propertyChanged, combined, previous);
                }
                while ((object)current != (object)previous);
            }
            // Removal follows the same retry loop as add, so concurrent subscribe and unsubscribe
            // calls do not lose each other's changes.
            remove
            {
                PropertyChangedEventHandler current = propertyChanged;
                PropertyChangedEventHandler previous;
                do
                {
                    previous = current;
                    PropertyChangedEventHandler reduced = (PropertyChangedEventHandler)no.bpb(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref propertyChanged, reduced, previous);
                }
                while ((object)current != (object)previous);
            }
        }
        /// <summary>
        /// Two-level summary: identifier and text fields are joined into an inner string, then
        /// amount, currency, date, the confirmed flag and signatures are appended in an outer
        /// array.
        /// </summary>
        public override string ToString()
        {
            // Slot counts and indexes come from the embedded key table; labels and values must
            // keep their alternating positions.
            string[] parts = ri.bxu(ResourceKeys.aat(1380));
            parts[ResourceKeys.aat(1384)] = ResourceStore.abd(14534);
            int index = ResourceKeys.aat(1388);
            int number = nk.bor(this);
            parts[index] = InstanceHolder179.bbt(ref number);
            parts[ResourceKeys.aat(1392)] = ResourceStore.abd(14541);
            parts[ResourceKeys.aat(1396)] = qn.bvn(this);
            parts[ResourceKeys.aat(1400)] = ResourceStore.abd(14554);
            parts[ResourceKeys.aat(1404)] = sb.bzm(this);
            parts[ResourceKeys.aat(1408)] = ResourceStore.abd(14583);
            parts[ResourceKeys.aat(1412)] = qu.bwh(this);
            parts[ResourceKeys.aat(1416)] = ResourceStore.abd(14614);
            parts[ResourceKeys.aat(1420)] = ra.bwz(this);
            parts[ResourceKeys.aat(1424)] = ResourceStore.abd(14621);
            parts[ResourceKeys.aat(1428)] = qk.bvd(this);
            string ret = InstanceHolder147.aza(parts);
            string[] outer = ri.bxu(ResourceKeys.aat(1432));
            outer[ResourceKeys.aat(1436)] = ret;
            outer[ResourceKeys.aat(1440)] = ResourceStore.abd(14638);
            index = ResourceKeys.aat(1444);
            // The amount is copied to a local because the formatter takes it by reference.
            decimal value = qh.buv(this);
            outer[index] = InstanceHolder304.bmd(ref value);
            outer[ResourceKeys.aat(1448)] = ResourceStore.abd(14651);
            outer[ResourceKeys.aat(1452)] = rc.bxf(this);
            outer[ResourceKeys.aat(1456)] = ResourceStore.abd(14312);
            index = ResourceKeys.aat(1460);
            DateTime moment = ql.bvh(this);
            // The date is formatted with a pattern read from the resource store, so its format
            // depends on that embedded resource.
            outer[index] = InstanceHolder042.aqc(ref moment, ResourceStore.abd(12086));
            outer[ResourceKeys.aat(1464)] = ResourceStore.abd(14670);
            index = ResourceKeys.aat(1468);
            bool flag = qw.bwn(this);
            outer[index] = rq.byo(ref flag);
            outer[ResourceKeys.aat(1472)] = ResourceStore.abd(14687);
            outer[ResourceKeys.aat(1476)] = rf.bxn(this);
            ret = InstanceHolder147.aza(outer);
            return ret;
        }
    }
}
