/*
 * Runs configurable SQL templates for record search, insert, update, role listing and auditing
 * over one SqlConnection held by the instance. Configure supplies the templates and connection
 * string, and Connect opens the connection. Each query method then copies its template, replaces
 * placeholder tokens taken from EncodedStringTable with caller values whose single quotes are
 * doubled, and executes the result on that connection. Search rows are mapped column by column
 * onto PageRecord objects. Errors are logged and turned into false, an empty or partial list, or
 * nothing, so callers see a failure only through those return values.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

internal class SqlDataStore : DatabaseBase
{
    private static Logger log = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Shared by every query method; it is null before the first Connect and after Disconnect, and
    /// a query run then throws inside its own try and is only logged.
    /// </summary>
    private SqlConnection connection;

    public string ConnectionString { get; set; }
    /// <summary>
    /// Templates hold placeholder tokens that the methods below replace by plain text substitution;
    /// an empty InsertQuery, UpdateQuery, RoleQuery or AuditQuery makes its method do nothing,
    /// while SearchQuery must be longer than 5 characters.
    /// </summary>
    public string SearchQuery { get; set; }
    public string InsertQuery { get; set; }
    public string UpdateQuery { get; set; }
    public string RoleQuery { get; set; }
    public string AuditQuery { get; set; }

    /// <summary>
    /// Only stores the values and neither opens nor reconnects, so a changed connection string
    /// takes effect at the next Connect that finds the connection not open.
    /// </summary>
    public void Configure(string connectionString, string searchQuery, string insertQuery, string updateQuery, string roleQuery, string auditQuery)
    {
        ConnectionString = connectionString;
        SearchQuery = searchQuery;
        InsertQuery = insertQuery;
        UpdateQuery = updateQuery;
        RoleQuery = roleQuery;
        AuditQuery = auditQuery;
    }

    public bool Connect()
    {
        try
        {
            if (IsOpen)
            {
                return true;
            }
            // A connection that exists but is not open is disposed and replaced rather than
            // reopened.
            connection?.Dispose();
            connection = new SqlConnection(ConnectionString);
            connection.Open();
            // Open throws on failure, which is caught below, so false means the open failed and
            // the error is in the log.
            return connection.State == ConnectionState.Open;
        }
        catch (Exception ex)
        {
            log.Error(ex, EncodedStringTable.GetEntry(11490));
            return false;
        }
    }

    /// <summary>
    /// Disconnecting first matters: Connect() returns early while a connection is open, which would
    /// keep the old server.
    /// </summary>
    public override bool Connect(string connectionString)
    {
        Disconnect();
        ConnectionString = connectionString;
        return Connect();
    }

    public override bool IsConnected { get { return IsOpen; } }

    public bool IsOpen
    {
        get
        {
            return connection != null && connection.State == ConnectionState.Open;
        }
    }

    public void Disconnect()
    {
        try
        {
            if (connection != null && connection.State != ConnectionState.Closed)
            {
                connection.Close();
            }
            if (connection != null)
            {
                connection.Dispose();
            }
            connection = null;
        }
        catch (Exception ex)
        {
            log.Error(ex, EncodedStringTable.GetEntry(11462));
        }
    }

    public List<PageRecord> GetRecordsByDate(DateTime from, DateTime to)
    {
        return new List<PageRecord>();
    }

    public List<PageRecord> SearchRecords(string key, string category, string owner)
    {
        List<PageRecord> records = new List<PageRecord>();
        SqlCommand command = null;
        SqlDataReader reader = null;
        try
        {
            log.Trace(EncodedStringTable.GetEntry(11429), key, category, owner);
            // A null SearchQuery throws here and is logged, giving an empty list.
            if (SearchQuery.Length > 5)
            {
                string query = SearchQuery;
                query = query.Replace(EncodedStringTable.GetEntry(12147), EscapeSqlValue(key));
                query = query.Replace(EncodedStringTable.GetEntry(12158), EscapeSqlValue(category));
                query = query.Replace(EncodedStringTable.GetEntry(12132), EscapeSqlValue(owner));
                log.Trace(EncodedStringTable.GetEntry(12112), query);
                command = new SqlCommand(query, connection);
                reader = command.ExecuteReader();
                while (reader.Read())
                {
                    log.Trace(EncodedStringTable.GetEntry(12096));
                    // Each row starts from the search arguments, so a column that is absent, null
                    // or unmatched keeps the value the caller searched with or the constructor
                    // default.
                    PageRecord record = new PageRecord(key, category, owner);
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        if (reader[i] == DBNull.Value)
                        {
                            continue;
                        }
                        // Column names are upper-cased before comparison, so the result set may
                        // use any casing; GetDateTime and GetString throw if a matched column has
                        // another type, which ends the search with the rows collected so far.
                        string column = reader.GetName(i).ToUpper();
                        if (column == EncodedStringTable.GetEntry(32347))
                        {
                            record.Title = reader[i].ToString();
                        }
                        else if (column == EncodedStringTable.GetEntry(12093))
                        {
                            record.CreatedDate = reader.GetDateTime(i);
                        }
                        else if (column == EncodedStringTable.GetEntry(12075))
                        {
                            record.ModifiedDate = reader.GetDateTime(i);
                        }
                        else if (column == EncodedStringTable.GetEntry(12051))
                        {
                            record.Key = reader.GetString(i);
                        }
                        else if (column == EncodedStringTable.GetEntry(12056))
                        {
                            record.Category = reader.GetString(i);
                        }
                        else if (column == EncodedStringTable.GetEntry(12032))
                        {
                            record.Owner = reader.GetString(i);
                        }
                        else if (column == EncodedStringTable.GetEntry(12046))
                        {
                            record.Description = reader.GetString(i);
                        }
                        else if (column == EncodedStringTable.GetEntry(12286))
                        {
                            record.Notes = reader.GetString(i);
                        }
                        else if (column == EncodedStringTable.GetEntry(12260))
                        {
                            record.Status = reader.GetString(i);
                        }
                        else if (column == EncodedStringTable.GetEntry(12270))
                        {
                            record.Reference = reader.GetString(i);
                        }
                        else if (column == EncodedStringTable.GetEntry(12248))
                        {
                            record.Comment = reader.GetString(i);
                        }
                        else if (column == EncodedStringTable.GetEntry(12238))
                        {
                            record.Summary = reader.GetString(i);
                        }
                        else if (column == EncodedStringTable.GetEntry(12198))
                        {
                            record.Location = reader.GetString(i);
                        }
                        else if (column == EncodedStringTable.GetEntry(12176))
                        {
                            record.Contact = reader.GetString(i);
                        }
                    }
                    // Rows where both Status and Reference stayed empty are dropped without a log
                    // line.
                    if (record.IsValid())
                    {
                        log.Info(EncodedStringTable.GetEntry(12189), key, category, owner, record.Reference);
                        records.Add(record);
                    }
                }
                reader.Close();
                reader.Dispose();
                reader = null;
                command.Dispose();
                command = null;
            }
        }
        catch (Exception ex)
        {
            log.Error(ex, EncodedStringTable.GetEntry(11859));
        }
        finally
        {
            // An exception in the read leaves these to be released here.
            reader?.Dispose();
            command?.Dispose();
        }
        // After an exception this holds the rows added before it, not an empty list.
        return records;
    }

    /// <summary>
    /// Insert and update share one code path and the same three tokens; only the template differs.
    /// </summary>
    public bool InsertRecord(string key, string category, string owner)
    {
        return ExecuteTemplate(InsertQuery, key, category, owner);
    }

    public bool UpdateRecord(string key, string category, string owner)
    {
        return ExecuteTemplate(UpdateQuery, key, category, owner);
    }

    private bool ExecuteTemplate(string query, string key, string category, string owner)
    {
        try
        {
            // An empty template returns false without touching the database; a null one throws and
            // is logged, which also returns false.
            if (query.Length == 0)
            {
                return false;
            }
            query = query.Replace(EncodedStringTable.GetEntry(11832), EscapeSqlValue(key));
            query = query.Replace(EncodedStringTable.GetEntry(11816), EscapeSqlValue(category));
            query = query.Replace(EncodedStringTable.GetEntry(11802), EscapeSqlValue(owner));
            log.Trace(EncodedStringTable.GetEntry(11790), query);
            int count = new SqlCommand(query, connection).ExecuteNonQuery();
            // ExecuteNonQuery returns the affected row count, or -1 for statements that report
            // none; only 1 or more counts as success, so 0 and -1 are logged as a warning and
            // return false.
            if (count >= 1)
            {
                log.Info(EncodedStringTable.GetEntry(12011), key);
            }
            else
            {
                log.Warn(EncodedStringTable.GetEntry(11956), count, key);
            }
            return count >= 1;
        }
        catch (Exception ex)
        {
            log.Error(ex, EncodedStringTable.GetEntry(10595) + query);
            return false;
        }
    }

    /// <summary>
    /// Returns distinct role names in first-seen order, and an empty list when RoleQuery is empty
    /// or the query fails.
    /// </summary>
    public List<string> GetRoleNames()
    {
        string query = RoleQuery;
        List<string> roles = new List<string>();
        SqlCommand command = null;
        SqlDataReader reader = null;
        try
        {
            if (query.Length == 0)
            {
                return roles;
            }
            log.Trace(EncodedStringTable.GetEntry(10569), query);
            command = new SqlCommand(query, connection);
            reader = command.ExecuteReader();
            while (reader.Read())
            {
                string role = "";
                // A single-column result is read by position; otherwise the column is looked up by
                // the same name SearchRecords maps to Reference, and a result without that column
                // throws and ends the loop.
                if (reader.FieldCount == 1)
                {
                    role = reader[0].ToString();
                }
                else if (reader[EncodedStringTable.GetEntry(12270)] != null)
                {
                    role = reader[EncodedStringTable.GetEntry(12270)].ToString();
                }
                // Only values exactly 12 characters long are kept, so DBNull, which ToString turns
                // into an empty string, is dropped, and a repeated value is added once.
                if (role.Length == 12 && !roles.Contains(role))
                {
                    roles.Add(role);
                }
            }
            reader.Close();
        }
        catch (Exception ex)
        {
            log.Error(ex, EncodedStringTable.GetEntry(10539) + query);
        }
        finally
        {
            reader?.Dispose();
            command?.Dispose();
        }
        return roles;
    }

    public void WriteAudit(string userName, string action, string key, string field, string oldValue, string newValue)
    {
        string query = AuditQuery;
        try
        {
            if (query.Length == 0)
            {
                return;
            }
            // One specific user name from the string table is written to the audit as an empty
            // string.
            if (userName == EncodedStringTable.GetEntry(29072))
            {
                userName = "";
            }
            query = query.Replace(EncodedStringTable.GetEntry(11563), EscapeSqlValue(userName));
            query = query.Replace(EncodedStringTable.GetEntry(10750), EscapeSqlValue(action));
            query = query.Replace(EncodedStringTable.GetEntry(10734), EscapeSqlValue(key));
            query = query.Replace(EncodedStringTable.GetEntry(11681), EscapeSqlValue(field));
            query = query.Replace(EncodedStringTable.GetEntry(11707), EscapeSqlValue(oldValue));
            query = query.Replace(EncodedStringTable.GetEntry(10713), EscapeSqlValue(newValue));
            // The affected row count is not checked and a failure is only logged, so an audit
            // write never stops the caller.
            new SqlCommand(query, connection).ExecuteNonQuery();
        }
        catch (Exception ex)
        {
            log.Error(ex, EncodedStringTable.GetEntry(10694) + query);
        }
    }

    /// <summary>
    /// Doubling single quotes writes a value such as O'Brien as O''Brien inside a quoted literal; a
    /// null value stays null, and String.Replace with a null replacement removes the token from the
    /// template.
    /// </summary>
    private static string EscapeSqlValue(string value)
    {
        return value?.Replace("'", "''");
    }
}
