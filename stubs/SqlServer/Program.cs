// A plain stand-in for SQL Server; it is not SQL Server. It listens for TDS 7.4 on 127.0.0.1:1433
// (port: first argument or env SQLSTANDIN_PORT) and hands every statement that Mono's
// System.Data.SqlClient and LINQ to SQL send (SQL batches, RPC sp_executesql with typed and OUTPUT
// parameters, Transaction Manager begin/commit/rollback) to PostgreSQL through Npgsql, one PostgreSQL
// connection per TDS connection (env NORNERIA_PG, search_path dbo, public, DateStyle ISO, DMY).
// No canned answers: every result comes from PostgreSQL. T-SQL is rewritten by TSql.cs (see README.md
// for the subset); each result column is sent with the SQL Server type the .NET reader expects, taken
// from the declared (domain) type of the table column. Env SQLSTANDIN_LOG=1 prints each rewritten statement.
using System.Collections.ObjectModel;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using Npgsql;
using Npgsql.Schema;
using NpgsqlTypes;

static class Program
{
    public static string PgConn = Environment.GetEnvironmentVariable("NORNERIA_PG")
        ?? "Host=127.0.0.1;Port=5433;Username=postgres;Database=norneria";
    public static bool Log = Environment.GetEnvironmentVariable("SQLSTANDIN_LOG") == "1";

    static async Task Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0])
            : int.TryParse(Environment.GetEnvironmentVariable("SQLSTANDIN_PORT"), out var p) ? p : 1433;
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in on 127.0.0.1:{port} -> PostgreSQL {PgConn}");
        while (true)
        {
            var client = await listener.AcceptTcpClientAsync();
            _ = Task.Factory.StartNew(new Session(client).Run, TaskCreationOptions.LongRunning); // blocking I/O: own thread
        }
    }
}

/// <summary>Names of schema dbo (lower-case -> exact) and the columns declared with the tinyint/bit domains.</summary>
sealed class Catalog
{
    public readonly Dictionary<string, string> Names = new(StringComparer.OrdinalIgnoreCase);
    public readonly Dictionary<string, string> Funcs = new(StringComparer.OrdinalIgnoreCase);
    public readonly Dictionary<(uint, short), string> Domains = new();
    public readonly Dictionary<string, string> DomainNames = new(StringComparer.OrdinalIgnoreCase);
    public readonly HashSet<uint> Rels = new();
    static Catalog current;
    static readonly object gate = new();

    public static Catalog Get(NpgsqlConnection c, bool reload = false)
    {
        lock (gate) return current = reload || current == null ? Load(c) : current;
    }

    static Catalog Load(NpgsqlConnection c)
    {
        var k = new Catalog();
        const string inDbo = "JOIN pg_namespace n ON n.oid = {0} WHERE n.nspname = 'dbo'";
        string sql =
            "SELECT 0, c.relname::text FROM pg_class c " + string.Format(inDbo, "c.relnamespace") + " AND c.relkind IN ('r','v','m','p','f') UNION ALL " +
            "SELECT 0, a.attname::text FROM pg_attribute a JOIN pg_class c ON c.oid = a.attrelid " + string.Format(inDbo, "c.relnamespace") + " AND a.attnum > 0 AND NOT a.attisdropped UNION ALL " +
            "SELECT 0, unnest(p.proargnames) FROM pg_proc p " + string.Format(inDbo, "p.pronamespace") + " UNION ALL " +
            "SELECT 1, p.proname::text FROM pg_proc p " + string.Format(inDbo, "p.pronamespace");
        using (var r = new NpgsqlCommand(sql, c).ExecuteReader())
            while (r.Read())
                if (!r.IsDBNull(1)) (r.GetInt32(0) == 1 ? k.Funcs : k.Names).TryAdd(r.GetString(1), r.GetString(1));
        using (var r = new NpgsqlCommand("SELECT a.attrelid, a.attnum, t.typname::text, a.attname::text FROM pg_attribute a " +
            "JOIN pg_type t ON t.oid = a.atttypid " + string.Format(inDbo, "t.typnamespace") +
            " AND t.typname IN ('tinyint','bit') AND a.attnum > 0", c).ExecuteReader())
            while (r.Read()) { k.Domains[(r.GetFieldValue<uint>(0), r.GetInt16(1))] = r.GetString(2); k.DomainNames[r.GetString(3)] = r.GetString(2); }
        using (var r = new NpgsqlCommand("SELECT oid FROM pg_class WHERE relkind IN ('r','v','m','p','f')", c).ExecuteReader())
            while (r.Read()) k.Rels.Add(r.GetFieldValue<uint>(0));
        return k;
    }
}

/// <summary>A SQL Server type as sent back: TDS type byte, length (fixed types), scale (decimal).
/// nvarchar and varbinary are always sent as (max), in PLP form.</summary>
readonly record struct ST(byte T, byte Len = 0, byte Scale = 0)
{
    public const byte INTN = 0x26, BITN = 0x68, FLTN = 0x6D, DATETIMN = 0x6F, DECIMALN = 0x6A, GUID = 0x24,
        NVARCHAR = 0xE7, VARBINARY = 0xA5;
    public bool Plp => T == NVARCHAR || T == VARBINARY;
}

/// <summary>A T-SQL variable: an RPC parameter or a DECLAREd variable of the batch.</summary>
sealed class Var
{
    public string Name; public object Value = DBNull.Value; public NpgsqlDbType? Type;
    public bool Output; public int Ordinal; public ST Echo = new(ST.NVARCHAR);
    public NpgsqlParameter ToParam()
    {
        var p = new NpgsqlParameter { Value = Value ?? DBNull.Value };
        if (Type is NpgsqlDbType t) p.NpgsqlDbType = t;
        else if (Value is string) p.NpgsqlDbType = NpgsqlDbType.Unknown;
        return p;
    }
}

/// <summary>A T-SQL error of the stand-in itself (not from PostgreSQL).</summary>
sealed class SqlError(string m) : Exception(m);

/// <summary>Builds a TDS message (tokens) in memory.</summary>
sealed class W
{
    readonly MemoryStream m = new();
    int lastDone = -1;
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    public int Length => (int)m.Length;
    public byte[] ToArray() => m.ToArray();
    public void U8(int v) => m.WriteByte((byte)v);
    public void U16(int v) { U8(v); U8(v >> 8); }
    public void I32(int v) => m.Write(BitConverter.GetBytes(v));
    public void I64(long v) => m.Write(BitConverter.GetBytes(v));
    public void Bytes(byte[] b) => m.Write(b);
    public void BVar(string s) { U8(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void UsVar(string s) { U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    void Token(byte tok, W body) { U8(tok); U16(body.Length); Bytes(body.ToArray()); }

    public void Done(byte tok, int status, int cmd = 0, long count = 0)
    {
        lastDone = Length; U8(tok); U16(status); U16(cmd); I64(count);
    }

    /// <summary>Clears the MORE bit of the last token if it is a DONE; true if it was.</summary>
    public bool EndWithLastDone()
    {
        if (lastDone < 0 || lastDone + 13 != Length) return false;
        var pos = m.Position; m.Position = lastDone + 1; m.WriteByte((byte)(m.GetBuffer()[lastDone + 1] & ~1)); m.Position = pos;
        return true;
    }

    public void EnvString(int type, string nv, string ov) { var b = new W(); b.U8(type); b.BVar(nv); b.BVar(ov); Token(0xE3, b); }
    public void EnvBytes(int type, byte[] nv, byte[] ov) { var b = new W(); b.U8(type); b.U8(nv.Length); b.Bytes(nv); b.U8(ov.Length); b.Bytes(ov); Token(0xE3, b); }

    public void LoginAck()
    {
        var b = new W(); b.U8(1); b.Bytes(new byte[] { 0x74, 0, 0, 4 }); b.BVar("SQL Server stand-in");
        b.Bytes(new byte[] { 11, 0, 0x0C, 0x38 }); Token(0xAD, b);
    }

    public void Error(int number, string msg)
    {
        // Every error is sent with class 16 and state 1, whatever its number, unlike SQL Server,
        // which sends each error with its own class and state.
        var b = new W(); b.I32(number); b.U8(1); b.U8(16); b.UsVar(msg); b.BVar("NORNERIA"); b.BVar(""); b.I32(1);
        Token(0xAA, b);
    }

    public void TypeInfo(ST t)
    {
        U8(t.T);
        if (t.T == ST.NVARCHAR) { U16(0xFFFF); Bytes(Collation); }
        else if (t.T == ST.VARBINARY) U16(0xFFFF);
        else if (t.T == ST.DECIMALN) { U8(17); U8(38); U8(t.Scale); }
        else U8(t.Len);
    }

    public void Columns(IList<(string name, ST type)> cols)
    {
        U8(0x81); U16(cols.Count);
        foreach (var (name, type) in cols) { I32(0); U16(1); TypeInfo(type); BVar(name); }
    }

    public void ReturnValue(Var v)
    {
        U8(0xAC); U16(v.Ordinal); BVar(v.Name); U8(1); I32(0); U16(1); TypeInfo(v.Echo); Value(v.Echo, v.Value);
    }

    public void Value(ST t, object v)
    {
        if (v == null || v is DBNull) { if (t.Plp) I64(-1); else U8(0); return; }
        switch (t.T)
        {
            case ST.INTN:
                U8(t.Len); var x = Convert.ToInt64(v);
                for (int i = 0; i < t.Len; i++) U8((int)(x >> (8 * i)));
                break;
            case ST.BITN: U8(1); U8(v is string s ? (s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) ? 1 : 0) : Convert.ToBoolean(v) ? 1 : 0); break;
            case ST.FLTN:
                U8(t.Len);
                Bytes(t.Len == 4 ? BitConverter.GetBytes(Convert.ToSingle(v)) : BitConverter.GetBytes(Convert.ToDouble(v)));
                break;
            case ST.DATETIMN:
                var d = v is DateTimeOffset o ? o.LocalDateTime : v is DateTime dt && dt.Kind == DateTimeKind.Utc ? dt.ToLocalTime() : Convert.ToDateTime(v, CultureInfo.InvariantCulture);
                int days = (d.Date - new DateTime(1900, 1, 1)).Days;
                long ticks = (long)Math.Round(d.TimeOfDay.Ticks * 3 / 100000.0);
                if (ticks >= 25920000) { days++; ticks -= 25920000; }
                U8(8); I32(days); I32((int)ticks);
                break;
            case ST.DECIMALN:
                var dec = decimal.Round(Convert.ToDecimal(v, CultureInfo.InvariantCulture), t.Scale);
                var mag = BigInteger.Parse(Math.Abs(dec).ToString("F" + t.Scale, CultureInfo.InvariantCulture).Replace(".", ""));
                var mb = mag.ToByteArray(isUnsigned: true);
                U8(17); U8(dec < 0 ? 0 : 1); Bytes(mb); Bytes(new byte[16 - mb.Length]);
                break;
            case ST.GUID: U8(16); Bytes((v is Guid g ? g : Guid.Parse(v.ToString())).ToByteArray()); break;
            default:
                var data = t.T == ST.VARBINARY ? v as byte[] ?? Encoding.UTF8.GetBytes(Text(v)) : Encoding.Unicode.GetBytes(Text(v));
                I64(data.Length);
                if (data.Length > 0) { I32(data.Length); Bytes(data); }
                I32(0);
                break;
        }
    }

    static string Text(object v) => v switch
    {
        string s => s,
        DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture),
        bool b => b ? "1" : "0",
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        _ => v.ToString()
    };
}

/// <summary>Reads the payload of a client message.</summary>
sealed class R(byte[] b, int p = 0)
{
    public int P = p;
    public bool More => P < b.Length;
    public int U8() => b[P++];
    public int Peek() => b[P];
    public int U16() { P += 2; return b[P - 2] | b[P - 1] << 8; }
    public int I32() { P += 4; return BitConverter.ToInt32(b, P - 4); }
    public long I64() { P += 8; return BitConverter.ToInt64(b, P - 8); }
    public byte[] Bytes(int n) { P += n; return b[(P - n)..P]; }
    public string Ucs(int chars) => Encoding.Unicode.GetString(Bytes(chars * 2));
    public void SkipAllHeaders() { if (b.Length >= 4) P += BitConverter.ToInt32(b, 0); }

    /// <summary>Reads an RPC parameter's TYPE_INFO and value: (value, PostgreSQL type, type to echo as output).</summary>
    public (object, NpgsqlDbType?, ST) Param()
    {
        int t = U8(), len = 0, scale = 0;
        switch (t)
        {
            case 0x30 or 0x32: len = 1; break; // INT1, BIT
            case 0x34: len = 2; break; // INT2
            case 0x38 or 0x3A or 0x3B or 0x7A: len = 4; break; // INT4, SMALLDATETIME, REAL, SMALLMONEY
            case 0x3C or 0x3D or 0x3E or 0x7F: len = 8; break; // MONEY, DATETIME, FLOAT, BIGINT
            case 0x26 or 0x68 or 0x6D or 0x6E or 0x6F or 0x24: len = U8(); break; // the N types, GUID
            case 0x6A or 0x6C: len = U8(); U8(); scale = U8(); break; // DECIMAL, NUMERIC
            case 0x28: break; // DATE
            case 0x29 or 0x2A or 0x2B: scale = U8(); break; // TIME, DATETIME2, DATETIMEOFFSET
            case 0xA7 or 0xAF or 0xE7 or 0xEF: len = U16(); P += 5; break; // (N)VARCHAR, (N)CHAR
            case 0xA5 or 0xAD: len = U16(); break; // VARBINARY, BINARY
            case 0x23 or 0x63: len = I32(); P += 5; break; // TEXT, NTEXT
            case 0x22: len = I32(); break; // IMAGE
            default: throw new SqlError($"Parameter type 0x{t:X2} is not supported by the SQL Server stand-in.");
        }
        byte[] v;
        bool fixedLen = t is 0x30 or 0x32 or 0x34 or 0x38 or 0x3A or 0x3B or 0x7A or 0x3C or 0x3D or 0x3E or 0x7F;
        if (fixedLen) v = Bytes(len);
        else if (t is 0x23 or 0x63 or 0x22) { int n = I32(); v = n < 0 ? null : Bytes(n); }
        else if (t is 0xA7 or 0xAF or 0xE7 or 0xEF or 0xA5 or 0xAD)
        {
            if (len == 0xFFFF) // PLP
            {
                if (I64() == -1) v = null;
                else { var ms = new MemoryStream(); for (int n; (n = I32()) > 0;) ms.Write(Bytes(n)); v = ms.ToArray(); }
            }
            else { int n = U16(); v = n == 0xFFFF ? null : Bytes(n); }
        }
        else { int n = U8(); v = n == 0 ? null : Bytes(n); }
        if (fixedLen || t is 0x26 or 0x6D or 0x68 or 0x6E or 0x6F) len = v?.Length ?? len;

        switch (t)
        {
            case 0x30 or 0x34 or 0x38 or 0x7F or 0x26:
                NpgsqlDbType it = len <= 2 ? NpgsqlDbType.Smallint : len == 4 ? NpgsqlDbType.Integer : NpgsqlDbType.Bigint;
                object iv = v == null ? null : len == 1 ? (short)v[0] : len == 2 ? BitConverter.ToInt16(v) : len == 4 ? BitConverter.ToInt32(v) : BitConverter.ToInt64(v);
                return (iv, it, new ST(ST.INTN, (byte)len));
            case 0x32 or 0x68: return (v == null ? null : (short)(v[0] != 0 ? 1 : 0), NpgsqlDbType.Smallint, new ST(ST.BITN, 1));
            case 0x3B or 0x3E or 0x6D:
                return (v == null ? null : len == 4 ? BitConverter.ToSingle(v) : BitConverter.ToDouble(v),
                    len == 4 ? NpgsqlDbType.Real : NpgsqlDbType.Double, new ST(ST.FLTN, (byte)len));
            case 0x3C or 0x7A or 0x6E:
                object mv = v == null ? null : len == 4 ? BitConverter.ToInt32(v) / 10000m
                    : ((long)BitConverter.ToInt32(v) << 32 | BitConverter.ToUInt32(v, 4)) / 10000m;
                return (mv, NpgsqlDbType.Numeric, new ST(ST.DECIMALN, 17, 4));
            case 0x6A or 0x6C:
                object dv = null;
                if (v != null) { var m = new byte[12]; Array.Copy(v, 1, m, 0, Math.Min(12, v.Length - 1)); dv = new decimal(BitConverter.ToInt32(m, 0), BitConverter.ToInt32(m, 4), BitConverter.ToInt32(m, 8), v[0] == 0, (byte)scale); }
                return (dv, NpgsqlDbType.Numeric, new ST(ST.DECIMALN, 17, (byte)scale));
            case 0x24: return (v == null ? null : new Guid(v), NpgsqlDbType.Uuid, new ST(ST.GUID, 16));
            case 0x3A or 0x3D or 0x6F or 0x28 or 0x2A:
                DateTime? dt = null, d1900 = new DateTime(1900, 1, 1);
                if (v == null) { }
                else if (t == 0x28) dt = DateTime.MinValue.AddDays(v[0] | v[1] << 8 | v[2] << 16);
                else if (t == 0x2A)
                {
                    long units = 0; for (int i = v.Length - 4; i >= 0; i--) units = units << 8 | v[i];
                    int n = v.Length - 3;
                    dt = DateTime.MinValue.AddDays(v[n] | v[n + 1] << 8 | v[n + 2] << 16).AddTicks(units * (long)Math.Pow(10, 7 - scale));
                }
                else if (len == 4) dt = d1900.Value.AddDays(BitConverter.ToUInt16(v, 0)).AddMinutes(BitConverter.ToUInt16(v, 2));
                else dt = d1900.Value.AddDays(BitConverter.ToInt32(v, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(v, 4) / 0.3));
                return (dt, NpgsqlDbType.Timestamp, new ST(ST.DATETIMN, 8));
            case 0xA5 or 0xAD or 0x22: return (v, NpgsqlDbType.Bytea, new ST(ST.VARBINARY));
            case 0xE7 or 0xEF or 0x63: return (v == null ? null : Encoding.Unicode.GetString(v), null, new ST(ST.NVARCHAR));
            case 0xA7 or 0xAF or 0x23: return (v == null ? null : Encoding.Latin1.GetString(v), null, new ST(ST.NVARCHAR));
            default: throw new SqlError($"Parameter type 0x{t:X2} is not supported by the SQL Server stand-in.");
        }
    }
}

/// <summary>One TDS connection and its PostgreSQL connection.</summary>
sealed class Session(TcpClient tcp)
{
    readonly NetworkStream ns = tcp.GetStream();
    NpgsqlConnection pg;
    public Catalog Cat;
    public bool InTx;
    public long RowCount;
    long txId;
    string lastSql;

    public void Run()
    {
        try
        {
            using (tcp)
                while (Read() is (byte type, byte status, byte[] data))
                {
                    if ((status & 0x02) != 0) continue; // ignore this message
                    // When the client asks for a connection reset, only an open transaction is
                    // rolled back and nothing else of the PostgreSQL session is reset, unlike SQL
                    // Server, whose reset also restores the rest of the session's state.
                    if ((status & 0x18) != 0 && InTx) { Pg("ROLLBACK"); InTx = false; } // reset connection
                    switch (type)
                    {
                        case 0x12: Send(PreLogin()); break;
                        case 0x10: Send(Login(data)); break;
                        case 0x01: Send(Batch(data)); break;
                        case 0x03: Send(Rpc(data)); break;
                        case 0x0E: Send(TransactionManager(data)); break;
                        // The attention is only acknowledged. Messages are handled one after
                        // another, so the batch it was sent for has already run to its end and its
                        // reply has gone out, unlike SQL Server, which stops the running batch.
                        case 0x06: { var w = new W(); w.Done(0xFD, 0x20); Send(w); break; } // attention: acknowledge
                        default: { var w = new W(); w.Error(50000, $"TDS packet type {type} is not supported."); w.Done(0xFD, 2); Send(w); break; }
                    }
                }
        }
        catch (Exception e) when (e is IOException or EndOfStreamException or ObjectDisposedException or SocketException) { }
        catch (Exception e) { Console.Error.WriteLine("session ended: " + e); }
        finally { pg?.Dispose(); }
    }

    (byte, byte, byte[])? Read()
    {
        var ms = new MemoryStream(); var h = new byte[8]; byte type = 0, status = 0;
        for (bool first = true; ; first = false)
        {
            try { ns.ReadExactly(h); } catch (EndOfStreamException) { if (first) return null; throw; }
            if (first) { type = h[0]; status = h[1]; }
            var body = new byte[(h[2] << 8 | h[3]) - 8];
            ns.ReadExactly(body); ms.Write(body);
            if ((h[1] & 1) != 0) return (type, status, ms.ToArray());
        }
    }

    void Send(W w)
    {
        var data = w.ToArray(); int off = 0; byte id = 1;
        do
        {
            int n = Math.Min(4096 - 8, data.Length - off);
            bool last = off + n == data.Length;
            ns.Write(new byte[] { 4, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0x35, id++, 0 });
            ns.Write(data, off, n); off += n;
        } while (off < data.Length);
    }

    static W PreLogin()
    {
        // options VERSION, ENCRYPTION (2 = not supported), INSTOPT, THREADID (empty), MARS (off)
        var w = new W(); int off = 5 * 5 + 1;
        foreach (var (tok, len) in new[] { (0, 6), (1, 1), (2, 1), (3, 0), (4, 1) })
        { w.U8(tok); w.U8(off >> 8); w.U8(off); w.U8(0); w.U8(len); off += len; }
        w.U8(0xFF); w.Bytes(new byte[] { 11, 0, 0x0C, 0x38, 0, 0, 2, 0, 0 });
        return w;
    }

    W Login(byte[] d)
    {
        var w = new W();
        // Only the database name is taken from the login message. User name and password are never
        // read, so the login succeeds whenever PostgreSQL opens, unlike SQL Server, which checks
        // the credentials and answers error 18456 when they fail.
        string db = new R(d, BitConverter.ToUInt16(d, 68)).Ucs(BitConverter.ToUInt16(d, 70));
        try
        {
            pg = new NpgsqlConnection(Program.PgConn);
            pg.Open();
            Pg("SET search_path = dbo, public; SET DateStyle = 'ISO, DMY'");
            Cat = Catalog.Get(pg);
        }
        catch (Exception e) { w.Error(18456, "Login failed: PostgreSQL: " + e.Message); w.Done(0xFD, 2); return w; }
        // The database named in the login is only echoed back in the environment change. The
        // connection stays on the database of PgConn, unlike SQL Server, which switches to the
        // named database.
        w.EnvString(1, db == "" ? "norneria" : db, "master");
        w.EnvBytes(7, W.Collation, Array.Empty<byte>());
        w.EnvString(2, "us_english", "");
        w.LoginAck();
        // The packet size is always reported as 4096, and Send cuts replies to that size, whatever
        // size the login asked for, unlike SQL Server, which grants the size the client requests.
        w.EnvString(4, "4096", "4096");
        w.Done(0xFD, 0);
        return w;
    }

    W TransactionManager(byte[] d)
    {
        var r = new R(d); r.SkipAllHeaders();
        var w = new W(); int req = r.U16();
        var id = BitConverter.GetBytes(txId);
        try
        {
            switch (req)
            {
                case 5: // begin
                    int iso = r.U8();
                    string[] levels = { "", " ISOLATION LEVEL READ UNCOMMITTED", " ISOLATION LEVEL READ COMMITTED", " ISOLATION LEVEL REPEATABLE READ", " ISOLATION LEVEL SERIALIZABLE", " ISOLATION LEVEL REPEATABLE READ" };
                    Pg("BEGIN" + (iso < levels.Length ? levels[iso] : ""));
                    InTx = true; id = BitConverter.GetBytes(++txId);
                    w.EnvBytes(8, id, Array.Empty<byte>());
                    break;
                case 7: // commit
                case 8: // rollback (to a savepoint when a name is given)
                    string name = r.U8() is var n && n > 0 ? r.Ucs(n) : "";
                    if (req == 8 && name != "") { Pg($"ROLLBACK TO SAVEPOINT \"{name}\""); break; }
                    InTx = false;
                    Pg(req == 7 ? "COMMIT" : "ROLLBACK");
                    w.EnvBytes(req == 7 ? 9 : 10, Array.Empty<byte>(), id);
                    break;
                case 9: // save
                    Pg($"SAVEPOINT \"{r.Ucs(r.U8())}\"");
                    break;
                default: throw new SqlError($"Transaction manager request {req} is not supported.");
            }
            w.Done(0xFD, 0);
        }
        catch (Exception e) { Fail(w, e); w.Done(0xFD, 2); }
        return w;
    }

    W Batch(byte[] d)
    {
        var r = new R(d); r.SkipAllHeaders();
        var w = new W();
        if (!RunText(r.Ucs((d.Length - r.P) / 2), new(StringComparer.OrdinalIgnoreCase), w, 0xFD)) w.Done(0xFD, 2);
        else if (!w.EndWithLastDone()) w.Done(0xFD, 0);
        return w;
    }

    W Rpc(byte[] d)
    {
        var r = new R(d); r.SkipAllHeaders();
        var w = new W();
        while (r.More)
        {
            int nameLen = r.U16();
            string proc = nameLen == 0xFFFF ? r.U16().ToString() : r.Ucs(nameLen);
            r.U16(); // option flags
            var ps = new List<Var>();
            try
            {
                while (r.More && r.Peek() is not (0xFF or 0x80))
                {
                    var v = new Var { Name = r.Ucs(r.U8()), Output = (r.U8() & 1) != 0, Ordinal = ps.Count };
                    (v.Value, v.Type, v.Echo) = r.Param();
                    v.Value ??= DBNull.Value;
                    if (v.Name != "" && v.Name[0] != '@') v.Name = "@" + v.Name;
                    ps.Add(v);
                }
                if (proc != "10" && !proc.EndsWith("sp_executesql", StringComparison.OrdinalIgnoreCase))
                    throw new SqlError($"Only sp_executesql can be called on the SQL Server stand-in, not {proc}.");
            }
            catch (Exception e) { Fail(w, e); w.Done(0xFE, 2); return w; }
            var vars = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
            foreach (var v in ps.Skip(1)) if (v.Name != "" && !v.Name.Equals("@params", StringComparison.OrdinalIgnoreCase)) vars[v.Name] = v;
            bool ok = ps.Count > 0 && RunText(Convert.ToString(ps[0].Value), vars, w, 0xFF);
            if (ok)
            {
                w.U8(0x79); w.I32(0); // RETURNSTATUS
                foreach (var v in ps) if (v.Output) w.ReturnValue(v);
            }
            w.Done(0xFE, ok ? 0 : 2);
            if (r.More) r.U8(); // separator of batched RPCs
        }
        return w;
    }

    void Fail(W w, Exception e)
    {
        var pe = e as PostgresException;
        int number = pe?.SqlState switch { "23505" => 2627, "23503" => 547, "23502" => 515, "22001" => 8152, "40P01" => 1205, _ => 50000 };
        string msg = pe?.MessageText ?? e.Message;
        if (pe == null && e is not SqlError) msg = e.GetType().Name + ": " + msg;
        Console.Error.WriteLine($"error: {msg}{(lastSql != null ? "\n  in: " + lastSql : "")}");
        w.Error(number, msg);
    }

    /// <summary>Runs the statements of a batch or of sp_executesql; false after an error (ERROR token written).</summary>
    bool RunText(string text, Dictionary<string, Var> vars, W w, byte doneToken)
    {
        lastSql = null;
        try
        {
            foreach (var st in TSql.Split(TSql.Tokenize(text))) RunStatement(st, vars, w, doneToken);
            return true;
        }
        catch (Exception e)
        {
            Fail(w, e);
            return false;
        }
    }

    void RunStatement(List<Tok> st, Dictionary<string, Var> vars, W w, byte doneToken)
    {
        string head = st[0].U, second = st.Count > 1 ? st[1].U : "";
        if (head is "BEGIN" or "COMMIT" or "ROLLBACK" && second is "" or "TRAN" or "TRANSACTION" or "WORK")
        {
            Pg(head); InTx = head == "BEGIN"; w.Done(doneToken, 1); return;
        }
        // USE leaves the database as it is, and PRINT sends no message to the client, unlike SQL
        // Server, which switches the database for USE and returns the printed text as an
        // informational message.
        if (head is "USE" or "PRINT" || head == "SET" && st.Count > 1 && st[1].K != K.Var) return; // session options: ignored
        if (head == "DECLARE")
        {
            if (st.Count < 2 || st[1].K != K.Var) throw new SqlError("DECLARE: only 'DECLARE @name type [= value]' is supported.");
            // The declared type is not kept. The variable has no type until assigned, and an
            // assigned value keeps the type PostgreSQL gives it (Assign clears Type), unlike SQL
            // Server, which converts each assigned value to the declared type.
            vars[st[1].T] = new Var { Name = st[1].T };
            int eq = st.FindIndex(t => t.T == "=");
            if (eq > 0) Assign(vars, new() { st[1].T }, [new(K.Word, "SELECT"), .. st.Skip(eq + 1)]);
            return;
        }
        if (head == "SET" && st.Count > 2 && st[2].T == "=")
        {
            Assign(vars, new() { st[1].T }, [new(K.Word, "SELECT"), .. st.Skip(3)]);
            return;
        }
        if (head == "SELECT" && st.Count > 2 && st[1].K == K.Var && st[2].T == "=")
        {
            // SELECT @a = x, @b = y FROM ... -> SELECT x, y FROM ..., assigned from the last row
            int end = TSql.TopLevel(st, 1, st.Count, "FROM") is int f && f >= 0 ? f : st.Count;
            var names = new List<string>(); List<Tok> sel = [st[0]];
            foreach (var (s, e) in TSql.Args(st, 1, end))
            {
                if (st[s].K != K.Var || st[s + 1].T != "=") throw new SqlError("A SELECT that assigns a variable cannot also return data.");
                if (names.Count > 0) sel.Add(new(K.Op, ","));
                names.Add(st[s].T); sel.AddRange(st.GetRange(s + 2, e - s - 2));
            }
            sel.AddRange(st.Skip(end));
            Assign(vars, names, sel);
            return;
        }
        var (cols, rows, affected, forced) = Exec(st, vars);
        int cmd = head switch { "SELECT" => 0xC1, "INSERT" => 0xC3, "DELETE" => 0xC4, "UPDATE" => 0xC5, _ => 0 };
        if (cols != null)
        {
            var types = cols.Select((c, i) => (c.ColumnName == "?column?" ? "" : c.ColumnName, ColumnType(c, rows, i, forced))).ToList();
            w.Columns(types);
            // All rows have already been read into memory in Exec before the column metadata is
            // written, so a large result is held in full, unlike SQL Server, which streams rows to
            // the client as it produces them.
            foreach (var row in rows)
            {
                w.U8(0xD1);
                for (int i = 0; i < row.Length; i++) w.Value(types[i].Item2, row[i]);
            }
            RowCount = rows.Count;
            w.Done(doneToken, 0x11, 0xC1, rows.Count);
        }
        else if (affected >= 0) { RowCount = affected; w.Done(doneToken, 0x11, cmd, affected); }
        else w.Done(doneToken, 1, cmd);
    }

    void Assign(Dictionary<string, Var> vars, List<string> names, List<Tok> select)
    {
        var (_, rows, _, _) = Exec(select, vars);
        foreach (var (name, i) in names.Select((n, i) => (n, i)))
        {
            if (!vars.TryGetValue(name, out var v)) throw new SqlError($"Must declare the scalar variable \"{name}\".");
            if (rows.Count > 0) { v.Value = rows[^1][i]; v.Type = null; }
        }
        RowCount = rows.Count;
    }

    /// <summary>Rewrites and runs one statement; reloads the catalog once when PostgreSQL misses a name.</summary>
    (ReadOnlyCollection<NpgsqlDbColumn>, List<object[]>, int, Dictionary<int, string>) Exec(List<Tok> st, Dictionary<string, Var> vars)
    {
        for (int attempt = 0; ; attempt++)
        {
            var rw = new TSql(this, vars);
            string sql = lastSql = rw.Rewrite(st);
            if (Program.Log) Console.WriteLine("sql: " + sql);
            try
            {
                var res = Guarded(() =>
                {
                    using var c = new NpgsqlCommand(sql, pg) { CommandTimeout = 0 };
                    c.Parameters.AddRange(rw.Params.ToArray());
                    using var r = c.ExecuteReader();
                    ReadOnlyCollection<NpgsqlDbColumn> cols = null; List<object[]> rows = new();
                    if (r.FieldCount > 0)
                    {
                        cols = r.GetColumnSchema();
                        while (r.Read()) { var a = new object[r.FieldCount]; r.GetValues(a); rows.Add(a); }
                    }
                    r.Close();
                    return (cols, rows, r.RecordsAffected, rw.Forced);
                });
                if (res.cols != null && res.cols.Any(c => c.TableOID is uint o && o != 0 && !Cat.Rels.Contains(o))) Cat = Catalog.Get(pg, true);
                if (st[0].U is "CREATE" or "ALTER" or "DROP") Cat = Catalog.Get(pg, true);
                return res;
            }
            catch (PostgresException e) when (attempt == 0 && e.SqlState is "42P01" or "42703" or "42883")
            {
                Cat = Catalog.Get(pg, true);
            }
        }
    }

    /// <summary>Inside a transaction each statement runs under a savepoint, so that a failed statement
    /// leaves the transaction usable, as on SQL Server.</summary>
    T Guarded<T>(Func<T> f)
    {
        if (!InTx) return f();
        Pg("SAVEPOINT tds_statement");
        try { var r = f(); Pg("RELEASE SAVEPOINT tds_statement"); return r; }
        catch (PostgresException) { Pg("ROLLBACK TO SAVEPOINT tds_statement; RELEASE SAVEPOINT tds_statement"); throw; }
    }

    void Pg(string sql) { using var c = new NpgsqlCommand(sql, pg); c.ExecuteNonQuery(); }

    /// <summary>The SQL Server type of a result column, from the declared (domain) type of its table column.</summary>
    ST ColumnType(NpgsqlDbColumn c, List<object[]> rows, int i, Dictionary<int, string> forced)
    {
        if (c.TableOID != 0 && c.ColumnAttributeNumber is short a && Cat.Domains.TryGetValue((c.TableOID, a), out var dom)
            || c.TableOID == 0 && forced.TryGetValue(i, out dom))
            return dom == "tinyint" ? new ST(ST.INTN, 1) : new ST(ST.BITN, 1);
        switch (c.PostgresType?.InternalName)
        {
            case "int2": return new ST(ST.INTN, 2);
            case "int4": return new ST(ST.INTN, 4);
            case "int8": // COUNT(*), SUM(int) are int on SQL Server: an expression's bigint goes as int when it fits
                bool expr = c.TableOID == 0;
                return new ST(ST.INTN, (byte)(expr && rows.All(r => r[i] is DBNull || (long)r[i] is >= int.MinValue and <= int.MaxValue) ? 4 : 8));
            case "bool": return new ST(ST.BITN, 1);
            case "float4": return new ST(ST.FLTN, 4);
            case "float8": return new ST(ST.FLTN, 8);
            case "numeric" or "money":
                int scale = c.NumericScale ?? rows.Select(r => r[i] is decimal d ? (decimal.GetBits(d)[3] >> 16) & 0xFF : 0).DefaultIfEmpty(0).Max();
                return new ST(ST.DECIMALN, 17, (byte)Math.Min(scale, 28));
            case "timestamp" or "timestamptz" or "date": return new ST(ST.DATETIMN, 8);
            case "uuid": return new ST(ST.GUID, 16);
            case "bytea": return new ST(ST.VARBINARY);
            default: return new ST(ST.NVARCHAR);
        }
    }
}
