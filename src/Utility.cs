namespace Utility
{
    /// <summary>
    /// The placeholders OracleDatabase replaces with the search values in its SQL templates.
    /// </summary>
    internal static class Constants
    {
        public const string PROJECT_KEY = "#PROJECT#";
        public const string CATEGORY_KEY = "#CATEGORY#";
        public const string OWNER_KEY = "#OWNER#";
    }

    /// <summary>
    /// OracleDatabase's log texts and the column its key list reads.
    /// </summary>
    internal static class Resource
    {
        public const string ORACLEERR = "Oracle connection failed";
        public const string EAPPROVEQUERY = "Oracle query: {0}";
        public const string READROW = "Reading a row";
        public const string APPROVE_SELECT_ERR = "Oracle search failed";
        public const string SEFEXECUTE = "Oracle statement: {0}";
        public const string APPROVEINSERT = "Oracle statement failed: ";
        public const string LOTIDCOL = "LOTID";
        public const string LASTLOTREADERERR = "Oracle key list failed: ";
    }
}
