/*
 * Maps a case-insensitive type name, ORACLE or QUEUE, to a new wrapper, calls Connect only when it
 * is not already connected, and returns it; any other name returns null while SingleConnection is
 * unset.
 */
using System;

/// <summary>
/// 정보 처리 핸들러
/// </summary>
internal static class DatabaseFactory
{
    private static DatabaseBase SingleConnection;

    internal static DatabaseBase Create(String dbType, String connectionString)
    {
        DatabaseBase connect = SingleConnection;
        if (connect == null)
        {
            if (dbType.ToUpper().Equals("ORACLE"))
            {
                connect = new OracleDatabase();
            }
            else if (dbType.ToUpper().Equals("QUEUE"))
            {
                connect = new SqlDataStore();
            }
        }

        if (connect != null && !connect.IsConnected)
        {
            connect.Connect(connectionString);
        }

        return connect;
    }
}
