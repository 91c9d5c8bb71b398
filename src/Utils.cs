using System;
using System.Security.Cryptography;

namespace App.Signing
{
    /// <summary>
    /// Small text helpers of the settings page.
    /// </summary>
    public static class Converter
    {
        public static string trim(string tekst)
        {
            return tekst.Trim();
        }

        /// <summary>
        /// The message shown to the user for an error, with the inner error's message when there
        /// is one.
        /// </summary>
        public static string szczegolyBledu(Exception e)
        {
            return e.InnerException == null ? e.Message : e.Message + "\r\n" + e.InnerException.Message;
        }
    }

    public static class Utils
    {
        public static string base64(byte[] dane)
        {
            return Convert.ToBase64String(dane);
        }

        /// <summary>
        /// The text's length, so a positive value means the text is not empty.
        /// </summary>
        public static int czyDlzDod(string tekst)
        {
            return tekst.Length;
        }

        public static bool czyStrNierowne(string a, string b)
        {
            return !string.Equals(a, b);
        }

        public static string konDwu(string a, string b, string c)
        {
            return string.Concat(a, b, c);
        }
    }

    public static class Downloader
    {
        public static SHA512 getSHA512i()
        {
            return SHA512.Create();
        }
    }
}
