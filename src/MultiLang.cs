namespace MultiLang
{
    /// <summary>
    /// Generated lookup of the translated texts. There are no translation data, so every text is the
    /// one the code gives.
    /// </summary>
    internal static class Localizer
    {
        internal static string ml_string(int id, string text)
        {
            return text;
        }
    }
}
