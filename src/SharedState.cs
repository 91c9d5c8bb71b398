using System.IO;
using System.IO.Compression;

namespace App.Signing
{
    /// <summary>
    /// Holds process-wide state set up once in the static constructor.
    /// </summary>
    internal sealed class SharedState
    {
        private static readonly object lockObject;
        private static readonly int maxValue;
        private static readonly int minValue;
        private static readonly MemoryStream primaryStream;
        private static readonly MemoryStream secondaryStream;
        private static readonly byte marker;

        static SharedState()
        {
            maxValue = int.MaxValue;
            minValue = int.MinValue;
            primaryStream = new MemoryStream(0);
            secondaryStream = new MemoryStream(0);
            // The lock object is created after the streams.
            lockObject = new object();
        }
        public SharedState()
        {
        }
        /// <summary>
        /// Returns the resource's bytes as they are stored, or null when there is no stream. The
        /// tables are hidden and no decoder is written, so the key is not used; no such resource
        /// is in this source.
        /// </summary>
        internal static byte[] ReadResource(long key, Stream stream)
        {
            if (stream == null)
            {
                return null;
            }
            MemoryStream copy = new MemoryStream();
            stream.CopyTo(copy);
            return copy.ToArray();
        }
    }
}
