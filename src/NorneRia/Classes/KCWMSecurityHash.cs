namespace NorneRia.Classes
{
    internal static class KCWMSecurityHash
    {
        /// <summary>
        /// Marks a stored password as salted and hashed (four characters, skipped by VerifyPassword).
        /// </summary>
        internal const string PrefixSPL = "$S5$";
    }
}
