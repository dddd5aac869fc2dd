// Creates each data store through DatabaseFactory.Create, fills its SQL templates, runs search,
// insert, update, key/role list and custom/audit, and prints what comes back. ORACLE reaches the
// PostgreSQL database "oracle" (stubs/Oracle.ManagedDataAccess/oracle.sql) through the Oracle
// stand-in; QUEUE reaches the SQL Server stand-in (stubs/SqlServer/sql/50-datastore.sql).
// The stores log their errors and go on: the log lines (warnings and errors) are printed too.
using System;
using System.Collections.Generic;
using NLog;
using NLog.Config;
using NLog.Targets;

internal static class Program
{
    private static void Main()
    {
        LoggingConfiguration logging = new LoggingConfiguration();
        logging.AddRule(LogLevel.Warn, LogLevel.Fatal, new ConsoleTarget { Layout = "    (log ${level}: ${message} ${exception:format=Type,Message})" });
        LogManager.Configuration = logging;

        string oracle = Environment.GetEnvironmentVariable("NORNERIA_ORACLE") ?? "Host=127.0.0.1;Port=5433;Username=postgres;Database=oracle";
        string queue = Environment.GetEnvironmentVariable("NORNERIA_QUEUE") ?? "Data Source=127.0.0.1,1433;Initial Catalog=norneria;User ID=sa;Password=sa";

        Console.WriteLine("ORACLE");
        OracleDatabase ora = (OracleDatabase)DatabaseFactory.Create("ORACLE", oracle);
        Console.WriteLine("  connected: " + ora.IsConnected);
        ora.Set(oracle,
            "SELECT * FROM records WHERE flowtype = '#PROJECT#' AND product = '#CATEGORY#' AND stage = '#OWNER#' ORDER BY regdate",
            "INSERT INTO records (ownername, flowtype, product, stage, packagecode) VALUES ('Example', '#PROJECT#', '#CATEGORY#', '#OWNER#', 'NEW')",
            "UPDATE records SET packagecode = 'UPDATED', completeds = now() WHERE flowtype = '#PROJECT#' AND product = '#CATEGORY#' AND stage = '#OWNER#'",
            "SELECT lotid FROM records ORDER BY regdate",
            "INSERT INTO audit (username, action, key, field, oldvalue, newvalue) VALUES ('Example', 'custom', '', '', '', '')");
        Print("search MAIN/WIDGET/TEST", ora.QueryRecords("MAIN", "WIDGET", "TEST"));
        Console.WriteLine("  insert EXAMPLE/WIDGET/O'BRIEN: " + ora.Insert("EXAMPLE", "WIDGET", "O'BRIEN"));
        Console.WriteLine("  update EXAMPLE/WIDGET/O'BRIEN: " + ora.Update("EXAMPLE", "WIDGET", "O'BRIEN"));
        Console.WriteLine("  update NONE/NONE/NONE: " + ora.Update("NONE", "NONE", "NONE"));
        Print("search EXAMPLE/WIDGET/O'BRIEN", ora.QueryRecords("EXAMPLE", "WIDGET", "O'BRIEN"));
        Console.WriteLine("  keys: " + string.Join(", ", ora.GetKeys()));
        Console.WriteLine("  custom:");
        ora.ExecuteCustom("Example", "custom", "", "", "", "");
        ora.Close();

        Console.WriteLine("QUEUE");
        SqlDataStore sql = (SqlDataStore)DatabaseFactory.Create("QUEUE", queue);
        Console.WriteLine("  connected: " + sql.IsConnected);
        // SqlDataStore's placeholders are hidden strings, so these templates hold none: search, insert,
        // update and audit stop where the first one is replaced (the log line says so).
        sql.Configure(queue,
            "SELECT * FROM [dbo].[DataStoreRecord] ORDER BY [CreatedDate]",
            "INSERT INTO [dbo].[DataStoreRecord] ([Key], [Category], [Owner], [Status]) VALUES ('Example', 'Widget', 'Example', 'NEW')",
            "UPDATE [dbo].[DataStoreRecord] SET [Status] = 'UPDATED' WHERE [Key] = 'Example'",
            "SELECT [Reference] FROM [dbo].[DataStoreRecord] ORDER BY [ID]",
            "INSERT INTO [dbo].[DataStoreAudit] ([UserName], [Action]) VALUES ('Example', 'audit')");
        Print("search MAIN/WIDGET/TEST", sql.SearchRecords("MAIN", "WIDGET", "TEST"));
        Console.WriteLine("  insert: " + sql.InsertRecord("EXAMPLE", "WIDGET", "O'BRIEN"));
        Console.WriteLine("  update: " + sql.UpdateRecord("EXAMPLE", "WIDGET", "O'BRIEN"));
        Console.WriteLine("  roles: " + string.Join(", ", sql.GetRoleNames()));
        Console.WriteLine("  audit:");
        sql.WriteAudit("Example", "audit", "", "", "", "");
        sql.Disconnect();

        Console.WriteLine("unknown store type gives " + (DatabaseFactory.Create("MYSQL", oracle) == null ? "null" : "a store"));
    }

    private static void Print(string what, List<PageRecord> records)
    {
        Console.WriteLine("  " + what + ": " + records.Count + " record(s)");
        foreach (PageRecord r in records)
        {
            Console.WriteLine("    {0} | {1}/{2}/{3} | status {4} | reference {5} | {6:yyyy-MM-dd HH:mm} - {7:yyyy-MM-dd HH:mm}",
                r.Title, r.Key, r.Category, r.Owner, r.Status, r.Reference, r.CreatedDate, r.ModifiedDate);
        }
    }
}
