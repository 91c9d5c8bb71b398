/*
 * Holds the data folder path and a switchable text log for the signing app. ConfigureLog sets the
 * log file name and turns logging on or off. Every public log method, and the LOG and DebugLog
 * forwarders, ends in Zapisz with a level tag. Logging is off until ConfigureLog enables it, so
 * earlier calls write nothing.
 */
using System;
using System.IO;

namespace App.Signing
{
    public static partial class AppConfig
    {
        private static string appName = "nPodpis";
        private static string dataFolder = "nPodpis";
        /// <summary>
        /// Built once at type initialisation as C:\ProgramData\nPodpis, but public and writable, so
        /// the folder for the log and other files can be changed at run time.
        /// </summary>
        public static string DataPath = string.Concat(@"C:\ProgramData\", dataFolder);
        /// <summary>
        /// The only switch Zapisz checks; ConfigureLog overwrites it.
        /// </summary>
        public static bool IsDebug = false;
        public static bool IsTest = false;
        private static string logFile;

        internal enum Status : int
        {
            None = 0,
            Ok = 1,
            Error = 2,
        }

        /// <summary>
        /// Sets the log file (in DataPath) and whether lines are written to it.
        /// </summary>
        public static void ConfigureLog(string plik, bool czyLog)
        {
            logFile = plik;
            IsDebug = czyLog;
        }

        /// <summary>
        /// The one log writer: while logging is on, appends "date level text" to the log file. A
        /// failed write is dropped, so logging never breaks the caller.
        /// </summary>
        private static void Zapisz(string poziom, string tekst)
        {
            // With logging off, no file is touched at all.
            if (!IsDebug)
            {
                return;
            }
            try
            {
                // Writes one line per call, e.g. "2024-01-05 14:03:22 ERROR text". If logFile is
                // already a rooted path, Path.Combine returns it unchanged, so the log can live
                // outside DataPath.
                File.AppendAllText(Path.Combine(DataPath, logFile), string.Concat(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), " ", poziom, " ", tekst, Environment.NewLine));
            }
            catch (Exception e)
            {
                // The error goes only to Trace and is not rethrown.
                System.Diagnostics.Trace.WriteLine(e.Message);
            }
        }

        public static void Log(string tekst) { Zapisz("INFO", tekst); }
        public static void LogTrace(string tekst) { Zapisz("TRACE", tekst); }
        public static void LogDebug(string tekst) { Zapisz("DEBUG", tekst); }
        public static void LogInfo(string tekst) { Zapisz("INFO", tekst); }
        public static void LogError(string tekst) { Zapisz("ERROR", tekst); }
        /// <summary>
        /// Blad, Metoda, Zrzut and dodaj are aliases for the ERROR, TRACE, DEBUG and INFO levels;
        /// Log and LogInfo both write INFO.
        /// </summary>
        public static void Blad(string tekst) { Zapisz("ERROR", tekst); }
        public static void Metoda(string tekst) { Zapisz("TRACE", tekst); }
        public static void Zrzut(string tekst) { Zapisz("DEBUG", tekst); }
        public static void dodaj(string tekst) { Zapisz("INFO", tekst); }
    }

    public static class LOG
    {
        public static void Dodaj(string tekst) { AppConfig.LogInfo(tekst); }
    }

    public static class DebugLog
    {
        public static void Write(string tekst) { AppConfig.LogDebug(tekst); }
    }
}
