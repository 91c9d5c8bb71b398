using System;

namespace App.Signing
{
    /// <summary>
    /// Reads an embedded resource once per application domain and keeps its bytes for lookups of
    /// integer keys.
    /// </summary>
    internal sealed class ResourceKeys
    {
        internal readonly static byte[] resourceBytes;
        internal readonly int offset;
        /// <summary>
        /// The resource name is decoded from Base64 as UTF-8 before the manifest lookup, so it must
        /// match the embedded resource name byte for byte.
        /// </summary>
        static ResourceKeys()
        {
            if (resourceBytes == null)
            {
                string tmp = "blBvZHBpcyU=";
                byte[] bytes = Convert.FromBase64String(tmp);
                tmp = System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                // If no resource has that name, the stream is null and is passed on unchanged.
                var stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(tmp);
                resourceBytes = SharedState.ReadResource(97L, stream);
            }
        }
        public ResourceKeys()
        {
        }
        /// <summary>
        /// The key table is hidden and no decoder is written, so no number is found and 0 is
        /// returned; no such resource is in this source.
        /// </summary>
        internal static int GetNumber(int key)
        {
            return 0;
        }
    }
}
