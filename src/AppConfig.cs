namespace App.Signing
{
    public static partial class AppConfig
    {
        private static string appName = "nPodpis";
        private static string dataFolder = "nPodpis";
        /// <summary>
        /// Data folder under ProgramData; the client certificate file is read from here.
        /// </summary>
        public static string DataPath = string.Concat(@"C:\ProgramData\", dataFolder);
        public static bool IsDebug = false;
        public static bool IsTest = false;
        private static string logFile;

        internal enum Status : int
        {
            None = 0,
            Ok = 1,
            Error = 2,
        }
    }
}
