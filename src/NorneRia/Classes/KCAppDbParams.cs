namespace NorneRia.Classes
{
    internal static class KCAppDbParams
    {
        internal static class Pathing
        {
            /// <summary>
            /// The logo the Excel export puts on the sheet.
            /// </summary>
            internal const string KcIndigo_File_Path = "~/images/KcIndigo.png";
        }
    }
}
