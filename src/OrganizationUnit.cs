using System.Globalization;

namespace App.Signing
{
    public sealed partial class OrganizationUnit
    {
        private int identifier;
        private string name;
        private int contractorCount;
        private int unitId;
        /// <summary>
        /// Parameterless construction runs Clear so a new unit starts from
        /// its defaults.
        /// </summary>
        public OrganizationUnit()
        {
            Clear();
        }
        /// <summary>
        /// Builds a unit from serialized text; a failed parse resets it to the defaults.
        /// </summary>
        public OrganizationUnit(string text)
        {
            if (!checkProperyGrKnt(text)) { Clear(); }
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
            string[] parts = new string[ResourceKeys.GetNumber(1608)];
            parts[ResourceKeys.GetNumber(1612)] = ResourceStore.GetString(14534);
            parts[ResourceKeys.GetNumber(1616)] = id.ToString();
            parts[ResourceKeys.GetNumber(1620)] = ResourceStore.GetString(14861);
            parts[ResourceKeys.GetNumber(1624)] = nazwa;
            parts[ResourceKeys.GetNumber(1628)] = ResourceStore.GetString(14878);
            parts[ResourceKeys.GetNumber(1632)] = ileKontrah.ToString();
            parts[ResourceKeys.GetNumber(1636)] = ResourceStore.GetString(14903);
            parts[ResourceKeys.GetNumber(1640)] = idJednostki.ToString();
            return string.Concat(parts);
        }
        /// <summary>
        /// Resets every field to its default: empty name and zero numbers.
        /// </summary>
        public void Clear()
        {
            identifier = contractorCount = unitId = 0;
            name = "";
        }
        /// <summary>
        /// Parses one entry of the service's reply: 4 fields separated by '|' in property order,
        /// id|nazwa|ileKontrah|idJednostki, with invariant-culture numbers. The page splits the
        /// reply on '&lt;' itself, so that separator never occurs inside an entry. Example:
        /// 3|Centrala|12|1
        /// On a wrong field count or a failed conversion the unit is reset and false returned.
        /// </summary>
        public bool checkProperyGrKnt(string wpis)
        {
            Clear();
            try
            {
                string[] p = wpis.Split('|');
                if (p.Length == 4)
                {
                    identifier = int.Parse(p[0], CultureInfo.InvariantCulture);
                    name = p[1];
                    contractorCount = int.Parse(p[2], CultureInfo.InvariantCulture);
                    unitId = int.Parse(p[3], CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch
            {
            }
            Clear();
            return false;
        }
        /// <summary>
        /// Copies all fields of the given unit into this one.
        /// </summary>
        public void CopyFrom(OrganizationUnit u)
        {
            identifier = u.identifier;
            name = u.name;
            contractorCount = u.contractorCount;
            unitId = u.unitId;
        }
    }
}
