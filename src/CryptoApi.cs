using System;
using System.Runtime.InteropServices;

namespace App.Signing
{
    public sealed class CryptoApi {
        /// <summary>
        /// Native CryptoAPI entry points; each sets the Win32 last error on failure.
        /// </summary>
        [DllImport("Advapi32.dll", EntryPoint = "CryptSetProvParam", SetLastError = true)]
        public static extern bool CryptSetProvParam(IntPtr p0, uint p1, IntPtr p2, uint p3);

        [DllImport("advapi32.dll", EntryPoint = "CryptAcquireContext", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool CryptAcquireContext([In] ref IntPtr p0, string p1, string p2, uint p3, uint p4);

        [DllImport("advapi32.dll", EntryPoint = "CryptReleaseContext", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern void CryptReleaseContext(IntPtr p0, uint p1);
    }
}
