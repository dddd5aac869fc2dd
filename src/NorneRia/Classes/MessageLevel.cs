/*
 * Three severities, with implicit values Info 0, Warning 1, Error 2.
 */
namespace NorneRia.Classes
{
    public enum MessageLevel
    {
        Info,
        Warning,
        Error
    }
}
