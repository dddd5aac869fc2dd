/*
 * Holds SQL templates whose placeholder tokens are swapped for quote-doubled values, then runs
 * them on one shared connection. Set or the properties supply the templates, and Open or Connect
 * opens the connection. QueryRecords maps each row's columns by upper-cased name into PageRecord
 * fields and keeps rows that pass IsValid. Insert and Update share one non-query path, and GetKeys
 * collects distinct twelve-character keys. Failures are logged and become false, an empty or
 * partial list, or nothing, rather than being thrown.
 */
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using Utility;

/// <summary>
/// Wraps one OracleConnection that callers open, query and close; every member uses the same conn,
/// so calls must follow Open.
/// </summary>
internal class OracleDatabase : DatabaseBase
{
    private String mConnectionString;
    private String mSelectString;
    private String mInsertSql;
    private String mUpdateSql;
    private String mLookupSql;
    private String mCustomSql;

    private static NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Null until the first Open and again after Close; every query method passes it to
    /// OracleCommand as it stands, so it must be open first.
    /// </summary>
    private OracleConnection conn;

    public String ConnectionString
    {
        get { return mConnectionString; }
        set { mConnectionString = value; }
    }
    public String SelectSql
    {
        get { return mSelectString; }
        set { mSelectString = value; }
    }
    public String InsertSql
    {
        get { return mInsertSql; }
        set { mInsertSql = value; }
    }
    public String UpdateSql
    {
        get { return mUpdateSql; }
        set { mUpdateSql = value; }
    }
    public String LookupSql
    {
        get { return mLookupSql; }
        set { mLookupSql = value; }
    }
    public String CustomSql
    {
        get { return mCustomSql; }
        set { mCustomSql = value; }
    }

    /// <summary>
    /// Only stores the six strings and does not reopen anything, so a new connection string takes
    /// effect on the first Open after the connection stops being open.
    /// </summary>
    public void Set(String connectionString, String selectString, String insertSql, String updateSql, String lookupSql, String customSql)
    {
        ConnectionString = connectionString;
        SelectSql = selectString;
        InsertSql = insertSql;
        UpdateSql = updateSql;
        LookupSql = lookupSql;
        CustomSql = customSql;
    }

    /// <summary>
    /// Returns true at once when already open, so a changed ConnectionString is ignored until
    /// Close; otherwise it disposes any old connection and opens a fresh one. Any failure,
    /// including a bad string, is logged and gives false.
    /// </summary>
    public bool Open()
    {
        try
        {
            if (IsOpen)
            {
                return true;
            }

            conn?.Dispose();
            conn = new OracleConnection(ConnectionString);
            conn.Open();

            return conn.State == System.Data.ConnectionState.Open;
        }
        catch (Exception e)
        {
            _logger.Error(e, Resource.ORACLEERR);
            return false;
        }
    }

    /// <summary>
    /// Stores the string before opening, so a later Open with no argument reconnects to the same
    /// database.
    /// </summary>
    public bool Open(String connectionString)
    {
        ConnectionString = connectionString;
        return Open();
    }

    /// <summary>
    /// Lets DatabaseFactory connect through the base class by way of Open(String).
    /// </summary>
    public override bool Connect(String connectionString) { return Open(connectionString); }

    public override bool IsConnected { get { return IsOpen; } }

    public bool IsOpen
    {
        get
        {
            // Any state but Open, such as Broken or Connecting, counts as not open, so the next
            // Open replaces the connection.
            if (conn == null || conn.State != System.Data.ConnectionState.Open)
            {
                return false;
            }

            return true;
        }
    }
    /// <summary>
    /// Closes unless already Closed, disposes, then nulls the field so IsOpen is false and the next
    /// Open builds a new connection; a second call does nothing because the field is then null.
    /// </summary>
    public void Close()
    {
        try
        {
            var status = conn?.State;
            if (status != null && status != System.Data.ConnectionState.Closed)
            {
                conn.Close();
            }

            if (conn != null)
            {
                conn.Dispose();
            }

            conn = null;
        }
        catch (Exception e)
        {
            _logger.Error(e, Resource.ORACLEERR);
        }
    }
    public List<PageRecord> LoadRecordsByDate(DateTime fromDate, DateTime toDate)
    {
        return new List<PageRecord>();
    }

    /// <summary>
    /// Returns one PageRecord per row that passes IsValid, each seeded with the three arguments; a
    /// failure mid-read keeps the records already added.
    /// </summary>
    public List<PageRecord> QueryRecords(String project, String category, String owner)
    {
        List<PageRecord> records = new List<PageRecord>();
        OracleCommand cmd = null;
        OracleDataReader reader = null;

        try
        {
            _logger.Trace("실제 실행되는 설계 쿼리 : {0}, {1}, {2}", project, category, owner);

            // A template of five characters or fewer counts as absent and gives an empty list; a
            // null SelectSql throws here and the catch also returns an empty list.
            if (SelectSql.Length > 5)
            {
                String Sql = SelectSql;
                // Each token becomes the quote-doubled argument, so a project of A'B is written as
                // A''B.
                Sql = Sql.Replace(Constants.PROJECT_KEY, Escape(project));
                Sql = Sql.Replace(Constants.CATEGORY_KEY, Escape(category));
                Sql = Sql.Replace(Constants.OWNER_KEY, Escape(owner));
                _logger.Trace(Resource.EAPPROVEQUERY, Sql);
                cmd = new OracleCommand(Sql, conn);

                reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    _logger.Trace(Resource.READROW);
                    PageRecord record = new PageRecord(project, category, owner);

                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // A NULL column leaves its field unset.
                        if (reader[i] == DBNull.Value)
                        {
                            continue;
                        }
                        // Upper-casing makes the aliases match regardless of case; unlisted
                        // columns are ignored, and a later column with a matched name overwrites
                        // an earlier one.
                        String tableKey = reader.GetName(i).ToUpper();

                        switch (tableKey)
                        {
                            case "OWNERNAME":
                                record.Title = reader[i].ToString();
                                break;

                            case "REGDATE":
                                // GetDateTime and GetString throw when the column holds another
                                // type, which ends the whole read in the catch.
                                record.CreatedDate = reader.GetDateTime(i);
                                break;

                            case "COMPLETEDS":
                                record.ModifiedDate = reader.GetDateTime(i);
                                break;

                            case "FLOWTYPE":
                                record.Key = reader.GetString(i);
                                break;

                            case "PRODUCT":
                                record.Category = reader.GetString(i);
                                break;

                            case "STAGE":
                                record.Owner = reader.GetString(i);
                                break;

                            case "OPERATION":
                                record.Description = reader.GetString(i);
                                break;

                            case "PACKAGE":
                                record.Notes = reader.GetString(i);
                                break;

                            case "PACKAGECODE":
                                record.Status = reader.GetString(i);
                                break;

                            case "PROBERCARD":
                                record.Reference = reader.GetString(i);
                                break;

                            case "EQPNAME":
                                record.Comment = reader.GetString(i);
                                break;

                            case "SEFSEQ":
                                record.Summary = reader.GetString(i);
                                break;

                            case "SEFNAME":
                                record.Location = reader.GetString(i);
                                break;

                            case "SEFSTATE":
                                record.Contact = reader.GetString(i);
                                break;
                        }
                    }

                    if (record.IsValid())
                    {
                        _logger.Info("설계 프로젝트 정보 : 제품명: {0}, 완료일: {1}, Flow: {2}, Equip: {3}", record.Key, record.Category, record.Owner, record.Reference);
                        records.Add(record);
                    }
                }
                reader.Close();
                reader.Dispose();

                cmd.Dispose();
            }
        }
        catch (Exception ex)
        {
            _logger.Error(ex, Resource.APPROVE_SELECT_ERR);
        }
        finally
        {
            // An exception in the read leaves these to be released here.
            reader?.Dispose();
            cmd?.Dispose();
        }

        return records;
    }

    public bool Insert(String project, String category, String owner)
    {
        return InsertQuery(mInsertSql, project, category, owner);
    }

    public bool Update(String project, String category, String owner)
    {
        return InsertQuery(mUpdateSql, project, category, owner);
    }

    /// <summary>
    /// Insert and Update differ only in the template passed here. A null or empty template, zero
    /// affected rows or any database error gives false.
    /// </summary>
    private bool InsertQuery(String sql, String project, String category, String owner)
    {
        try
        {
            if (sql.Length == 0)
            {
                return false;
            }


            sql = sql.Replace(Constants.PROJECT_KEY, Escape(project));
            sql = sql.Replace(Constants.CATEGORY_KEY, Escape(category));
            sql = sql.Replace(Constants.OWNER_KEY, Escape(owner));

            _logger.Trace(Resource.SEFEXECUTE, sql);

            int executeRet;
            using (OracleCommand cmd = new OracleCommand(sql, conn))
                executeRet = cmd.ExecuteNonQuery();

            // Exactly one row logs at Info; any other count, such as 0 or 3, logs a warning,
            // though 3 still returns true.
            if (executeRet == 1)
            {
                _logger.Info("REP : {0}", project);
            }
            else
            {
                _logger.Warn("Success, 그러나 업데이트 된 데이터가 0 - 리턴 : {0}, 카테고리 : {1}", executeRet, project);
            }

            return executeRet >= 1;
        }
        catch (Exception e)
        {
            _logger.Error(e, Resource.APPROVEINSERT + sql);
            return false;
        }
    }


    /// <summary>
    /// Runs LookupSql and keeps each distinct key of exactly twelve characters in first-seen order;
    /// an empty template gives an empty list, and an error keeps the keys read so far.
    /// </summary>
    public List<String> GetKeys()
    {
        String QueryString = mLookupSql;
        List<String> keys = new List<String>();

        try
        {
            if (QueryString.Length == 0)
            {
                return keys;
            }

            _logger.Trace(Resource.EAPPROVEQUERY, QueryString);
            using (OracleCommand cmd = new OracleCommand(QueryString, conn))
            using (OracleDataReader reader = cmd.ExecuteReader())
            while (reader.Read())
            {
                String key = "";

                // A single-column result is read by position; otherwise the named column is used,
                // and a result without it throws into the catch. A NULL value becomes an empty
                // string, which the length check drops.
                if (reader.FieldCount == 1)
                    key = reader[0].ToString();
                else if (reader[Resource.LOTIDCOL] != null)
                    key = reader[Resource.LOTIDCOL].ToString();

                if (key.Length != 12)
                {
                    continue;
                }

                if (keys.Contains(key))
                {
                    continue;
                }

                keys.Add(key);
            }
        }
        catch (Exception e)
        {
            _logger.Error(e, Resource.LASTLOTREADERERR + QueryString);
        }

        return keys;
    }

    /// <summary>
    /// Replaces six tokens taken from EncodedStringTable with quote-doubled values and runs the
    /// result without checking the affected count; errors are only logged.
    /// </summary>
    public void ExecuteCustom(String value1, String value2, String value3, String value4, String value5, String value6)
    {
        String sql = CustomSql;

        try
        {
            if (sql.Length == 0)
            {
                return;
            }

            // When value1 equals one particular table entry it is blanked before substitution.
            if (value1 == EncodedStringTable.GetEntry(29072))
            {
                value1 = "";
            }

            sql = sql.Replace(EncodedStringTable.GetEntry(11563), Escape(value1));
            sql = sql.Replace(EncodedStringTable.GetEntry(10750), Escape(value2));
            sql = sql.Replace(EncodedStringTable.GetEntry(10734), Escape(value3));
            sql = sql.Replace(EncodedStringTable.GetEntry(11681), Escape(value4));
            sql = sql.Replace(EncodedStringTable.GetEntry(11707), Escape(value5));
            sql = sql.Replace(EncodedStringTable.GetEntry(10713), Escape(value6));

            new OracleCommand(sql, conn).ExecuteNonQuery();
        }
        catch (Exception e)
        {
            _logger.Error(e, EncodedStringTable.GetEntry(10459) + sql);
        }
    }

    /// <summary>
    /// Doubles each single quote so a value stays inside a quoted SQL literal, e.g. it's becomes
    /// it''s; null stays null, and String.Replace with a null replacement removes the token.
    /// </summary>
    private static String Escape(String value)
    {
        return value == null ? null : value.Replace("'", "''");
    }
}
