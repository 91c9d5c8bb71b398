using System;
namespace App.Signing
{
    /// <summary>
    /// Like the key table, reads a separate embedded resource once and keeps its bytes for string
    /// lookups.
    /// </summary>
    internal sealed class ResourceStore
    {
        internal readonly static byte[] resourceBytes;
        static ResourceStore()
        {
            if (resourceBytes == null)
            {
                // The Base64 text decodes to the manifest resource name; it differs from the key
                // table name, so each class reads its own resource.
                string tmp = "blBvZHBpcyQ=";
                byte[] bytes = Convert.FromBase64String(tmp);
                tmp = System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                var stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(tmp);
                resourceBytes = SharedState.ReadResource(97L, stream);
            }
        }
        public ResourceStore()
        {
        }
        /// <summary>
        /// The string table is hidden and no decoder is written, so no string is found and null is
        /// returned; no such resource is in this source.
        /// </summary>
        internal static string GetString(int key)
        {
            return null;
        }
    }
}
