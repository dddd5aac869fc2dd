/// <summary>
/// The table of the strings the code keeps hidden is not part of the code: every entry reads as an
/// empty string, so that everything that uses one still runs.
/// </summary>
internal static class EncodedStringTable
{
    internal static string GetEntry(int id)
    {
        return string.Empty;
    }
}
