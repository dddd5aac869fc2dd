namespace NorneRia.Classes
{
    public static class KCCommonFunctions
    {
        /// <summary>
        /// The demo licence key the pages compare the stored key with (as KCWebMgr and Login do).
        /// </summary>
        public const string DEMO_KEY = "DEMO";
    }
}
