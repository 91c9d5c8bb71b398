namespace App.Signing
{
    public sealed partial class OrganizationUnit
    {
        private int identifier;
        private string name;
        private int contractorCount;
        private int unitId;
        /// <summary>
        /// Parameterless construction runs the partial-class initializer so a new unit starts from
        /// its defaults.
        /// </summary>
        public OrganizationUnit()
        {
            abi();
        }
        /// <summary>
        /// Builds a unit from serialized text; a failed parse resets it to the defaults.
        /// </summary>
        public OrganizationUnit(string text)
        {
            if (!abi(text)) { abi(); }
        }
        public int id
        {
            get { return identifier; }
            set { identifier = value; }
        }
        public string nazwa
        {
            get { return name; }
            set { name = value; }
        }
        public int ileKontrah
        {
            get { return contractorCount; }
            set { contractorCount = value; }
        }
        public int idJednostki
        {
            get { return unitId; }
            set { unitId = value; }
        }
        /// <summary>
        /// Single-level summary of identifier, name, contractor count and unit id, each value
        /// following its resource label.
        /// </summary>
        public override string ToString()
        {
            // The array size and slot indexes come from the key table, so labels and values must
            // stay at the positions it gives.
            string[] parts = ri.bxu(ResourceKeys.aat(1608));
            parts[ResourceKeys.aat(1612)] = ResourceStore.abd(14534);
            int index = ResourceKeys.aat(1616);
            int number = ua.ccs(this);
            parts[index] = InstanceHolder179.bbt(ref number);
            parts[ResourceKeys.aat(1620)] = ResourceStore.abd(14861);
            parts[ResourceKeys.aat(1624)] = InstanceHolder259.bij(this);
            parts[ResourceKeys.aat(1628)] = ResourceStore.abd(14878);
            index = ResourceKeys.aat(1632);
            number = InstanceHolder169.bax(this);
            parts[index] = InstanceHolder179.bbt(ref number);
            parts[ResourceKeys.aat(1636)] = ResourceStore.abd(14903);
            index = ResourceKeys.aat(1640);
            number = InstanceHolder079.atg(this);
            parts[index] = InstanceHolder179.bbt(ref number);
            string ret = InstanceHolder147.aza(parts);
            return ret;
        }
    }
}
