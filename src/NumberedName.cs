namespace App.Signing
{
    /// <summary>
    /// Pairs a number with a cleaned-up name and label.
    /// </summary>
    public sealed class NumberedName
    {
        public int number;
        public string name;
        public string label;
        public NumberedName(int number, string name, string label)
        {
            this.number = number;
            // The name passes through a replacement using a separator from the resource store,
            // with an empty string as the replacement.
            this.name = name.Replace(ResourceStore.GetString(563), "");
            this.label = label;
        }
    }
}
