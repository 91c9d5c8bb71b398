/*
 * Holds a lower and upper decimal amount, neither checked nor ordered, formatted together through
 * a ResourceStore format string.
 */
namespace App.Signing
{
    public sealed class AmountRange
    {
        public decimal Low;
        public decimal High;
        public AmountRange(decimal low, decimal high)
        {
            Low = low;
            High = high;
        }
        public override string ToString()
        {
            return string.Format(ResourceStore.GetString(14711), Low, High);
        }
    }
}
