// T-SQL -> PostgreSQL rewriting for the SQL Server stand-in (see Program.cs and README.md): a small
// tokenizer that respects 'string' literals, [brackets] and "quotes", a statement splitter, and a
// rewriter for the T-SQL subset that LINQ to SQL and the pages send.
using System.Text;
using Npgsql;

enum K { Word, Quoted, Str, Num, Var, Sys, Op }

sealed record Tok(K K, string T)
{
    public string U { get; } = T.ToUpperInvariant();
}

sealed class TSql(Session session, Dictionary<string, Var> vars)
{
    static readonly HashSet<string> Reserved = new(("ADD ALL ALTER AND ANY APPLY AS ASC BEGIN BETWEEN BY CASCADE CASE CHECK " +
        "COLLATE COLUMN COMMIT CONSTRAINT CREATE CROSS CURRENT_DATE CURRENT_TIME CURRENT_TIMESTAMP CURRENT_USER DECLARE " +
        "DEFAULT DELETE DESC DISTINCT DROP ELSE END ESCAPE EXCEPT EXEC EXECUTE EXISTS FETCH FIRST FOR FOREIGN FROM FULL " +
        "FUNCTION GROUP HAVING IDENTITY IF IN INDEX INNER INSERT INTERSECT INTO IS JOIN KEY LEFT LIKE NEXT NOT NULL OF " +
        "OFFSET ON ONLY OR ORDER OUTER OVER PARTITION PERCENT PRIMARY PROCEDURE REFERENCES RETURN RIGHT ROLLBACK ROW ROWS " +
        "SELECT SESSION_USER SET SOME SYSTEM_USER TABLE THEN TIES TO TOP TRAN TRANSACTION TRUNCATE UNION UNIQUE UPDATE " +
        "USER VALUES VIEW WHEN WHERE WHILE WITH").Split(' '));
    /// <summary>
    /// Table hints named here are dropped from WITH (...) in R, so locking hints such as UPDLOCK,
    /// HOLDLOCK or TABLOCK have no effect, unlike SQL Server, which applies them.
    /// </summary>
    static readonly HashSet<string> Hints = new("NOLOCK READUNCOMMITTED UPDLOCK ROWLOCK HOLDLOCK READPAST TABLOCK XLOCK PAGLOCK NOWAIT SERIALIZABLE READCOMMITTED REPEATABLEREAD".Split(' '));
    static readonly HashSet<string> StatementStart = new("INSERT UPDATE DELETE SELECT SET DECLARE IF BEGIN COMMIT ROLLBACK EXEC EXECUTE USE MERGE PRINT TRUNCATE CREATE DROP ALTER".Split(' '));
    static readonly Dictionary<string, string> Units = new(StringComparer.OrdinalIgnoreCase)
    {
        ["year"] = "year", ["yy"] = "year", ["yyyy"] = "year", ["quarter"] = "quarter", ["qq"] = "quarter", ["q"] = "quarter",
        ["month"] = "month", ["mm"] = "month", ["m"] = "month", ["dayofyear"] = "doy", ["dy"] = "doy", ["y"] = "doy",
        ["day"] = "day", ["dd"] = "day", ["d"] = "day", ["week"] = "week", ["wk"] = "week", ["ww"] = "week",
        ["weekday"] = "dow", ["dw"] = "dow", ["hour"] = "hour", ["hh"] = "hour", ["minute"] = "minute", ["mi"] = "minute",
        ["n"] = "minute", ["second"] = "second", ["ss"] = "second", ["s"] = "second", ["millisecond"] = "millisecond", ["ms"] = "millisecond",
    };
    static readonly Dictionary<string, string> Styles = new()
    {
        ["101"] = "MM/DD/YYYY", ["103"] = "DD/MM/YYYY", ["104"] = "DD.MM.YYYY", ["105"] = "DD-MM-YYYY", ["108"] = "HH24:MI:SS",
        ["112"] = "YYYYMMDD", ["120"] = "YYYY-MM-DD HH24:MI:SS", ["121"] = "YYYY-MM-DD HH24:MI:SS.MS", ["23"] = "YYYY-MM-DD",
        ["126"] = "YYYY-MM-DD\"T\"HH24:MI:SS.MS",
    };
    const string Identity = "CAST(lastval() AS numeric(38,0))";

    public readonly List<NpgsqlParameter> Params = new();
    /// <summary>Result columns (by position) that are MIN/MAX of, or CONVERT/CAST to, tinyint or bit.</summary>
    public readonly Dictionary<int, string> Forced = new();
    readonly Dictionary<string, int> index = new(StringComparer.OrdinalIgnoreCase);
    readonly Dictionary<string, string> aliases = new(StringComparer.OrdinalIgnoreCase);
    List<Tok> t;

    public static List<Tok> Tokenize(string s)
    {
        var r = new List<Tok>();
        static bool IsW(char c) => char.IsLetterOrDigit(c) || c is '_' or '#' or '$';
        for (int i = 0, n = s.Length; i < n;)
        {
            char c = s[i]; int st = i;
            if (char.IsWhiteSpace(c)) i++;
            else if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; }
            else if (c == '/' && i + 1 < n && s[i + 1] == '*') { int e = s.IndexOf("*/", i + 2); i = e < 0 ? n : e + 2; }
            else if (c == '\'' || c is 'N' or 'n' && i + 1 < n && s[i + 1] == '\'' || c is '[' or '"')
            {
                if (c is 'N' or 'n') i++;
                char close = c == '[' ? ']' : c == '"' ? '"' : '\'';
                var sb = new StringBuilder();
                for (i++; i < n; sb.Append(s[i++]))
                    if (s[i] == close) { if (i + 1 < n && s[i + 1] == close) i++; else { i++; break; } }
                r.Add(new(close == '\'' ? K.Str : K.Quoted, sb.ToString()));
            }
            else if (c == '@')
            {
                bool sys = ++i < n && s[i] == '@';
                if (sys) i++;
                while (i < n && IsW(s[i])) i++;
                r.Add(new(sys ? K.Sys : K.Var, s[st..i]));
            }
            else if (char.IsDigit(c) || c == '.' && i + 1 < n && char.IsDigit(s[i + 1]))
            {
                while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '.')) i++;
                r.Add(new(K.Num, s[st..i]));
            }
            else if (IsW(c)) { while (i < n && IsW(s[i])) i++; r.Add(new(K.Word, s[st..i])); }
            else
            {
                string two = i + 1 < n ? s.Substring(i, 2) : "";
                string op = two is ">=" or "<=" or "<>" or "!=" or "||" ? two : c.ToString();
                r.Add(new(K.Op, op)); i += op.Length;
            }
        }
        return r;
    }

    /// <summary>Splits a batch into statements at ';' and at a keyword that starts a new statement.</summary>
    public static List<List<Tok>> Split(List<Tok> toks)
    {
        var res = new List<List<Tok>>(); var cur = new List<Tok>(); int depth = 0;
        foreach (var k in toks)
        {
            if (k.K == K.Op && k.T == "(") depth++;
            if (k.K == K.Op && k.T == ")") depth--;
            bool semi = k.K == K.Op && k.T == ";" && depth == 0;
            if (cur.Count > 0 && (semi || depth == 0 && k.K == K.Word && StatementStart.Contains(k.U) && StartsNew(cur, k.U)))
            { res.Add(cur); cur = new(); }
            if (!semi) cur.Add(k);
        }
        if (cur.Count > 0) res.Add(cur);
        return res;
    }

    static bool StartsNew(List<Tok> cur, string kw)
    {
        string head = cur[0].U, prev = cur[^1].U;
        if (prev is "UNION" or "ALL" or "EXCEPT" or "INTERSECT") return false;
        if (head is "BEGIN" or "COMMIT" or "ROLLBACK" && cur.Count == 1) return kw is not ("TRAN" or "TRANSACTION");
        if (head == "INSERT" && kw == "SELECT") return TopLevel(cur, 1, cur.Count, "VALUES") >= 0 || TopLevel(cur, 1, cur.Count, "SELECT") >= 0;
        if (head == "UPDATE" && kw == "SET") return TopLevel(cur, 1, cur.Count, "SET") >= 0;
        if (head == "WITH") return new[] { "SELECT", "INSERT", "UPDATE", "DELETE" }.Any(w => TopLevel(cur, 1, cur.Count, w) >= 0);
        return true;
    }

    /// <summary>The index of the first word w at parenthesis depth 0 in t[s..e), or -1.</summary>
    public static int TopLevel(List<Tok> t, int s, int e, string w)
    {
        for (int i = s, d = 0; i < e; i++)
        {
            if (t[i].K == K.Op) d += t[i].T == "(" ? 1 : t[i].T == ")" ? -1 : 0;
            else if (d == 0 && t[i].K == K.Word && t[i].U == w) return i;
        }
        return -1;
    }

    /// <summary>The comma-separated parts of t[s..e) at depth 0.</summary>
    public static List<(int s, int e)> Args(List<Tok> t, int s, int e)
    {
        var r = new List<(int, int)>(); int start = s;
        for (int i = s, d = 0; i < e; i++)
        {
            if (t[i].K != K.Op) continue;
            if (t[i].T == "(") d++;
            else if (t[i].T == ")") d--;
            else if (t[i].T == "," && d == 0) { r.Add((start, i)); start = i + 1; }
        }
        if (e > s) r.Add((start, e));
        return r;
    }

    public string Rewrite(List<Tok> toks)
    {
        t = toks;
        for (int i = 1; i < t.Count; i++)
            if (t[i - 1].U == "AS" && (t[i].K == K.Quoted || t[i].K == K.Word && !Reserved.Contains(t[i].U)) && !session.Cat.Names.ContainsKey(t[i].T))
                aliases.TryAdd(t[i].T, t[i].T);
        if (t[0].U == "SELECT") ForceTypes();
        return R(0, t.Count);
    }

    void ForceTypes()
    {
        int s = 1;
        if (s < t.Count && t[s].U == "DISTINCT") s++;
        if (s < t.Count && t[s].U == "TOP") s += t[s + 1].T == "(" ? Close(s + 1) - s + 1 : 2;
        int e = TopLevel(t, s, t.Count, "FROM") is int f && f >= 0 ? f : t.Count;
        foreach (var ((a, b), n) in Args(t, s, e).Select((r, n) => (r, n)))
        {
            if (b - a < 4 || t[a + 1].T != "(") continue;
            string dom = null, last = t[a].U == "CAST" ? t[TopLevel(t, a + 2, b, "AS") + 1].U : t[a + 2].U;
            if (t[a].U is "MIN" or "MAX") session.Cat.DomainNames.TryGetValue(t[Close(a + 1) - 1].T, out dom);
            else if (t[a].U is "CONVERT" or "CAST" && last is "TINYINT" or "BIT") dom = last.ToLowerInvariant();
            if (dom != null) Forced[n] = dom;
        }
    }

    static string Q(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";

    string Name(string text, bool quoted) =>
        aliases.TryGetValue(text, out var a) ? Q(a) : session.Cat.Names.TryGetValue(text, out var n) ? Q(n) : quoted ? Q(text) : text;

    int Close(int i)
    {
        for (int d = 0; ; i++)
            if (t[i].K == K.Op && t[i].T == "(") d++;
            else if (t[i].K == K.Op && t[i].T == ")" && --d == 0) return i;
    }

    string Param(string name)
    {
        if (!vars.TryGetValue(name, out var v)) throw new SqlError($"Must declare the scalar variable \"{name}\".");
        if (!index.TryGetValue(name, out int n)) { Params.Add(v.ToParam()); index[name] = n = Params.Count; }
        return "$" + n;
    }

    string R(int s, int e)
    {
        var o = new StringBuilder(); string limit = null, prev = "";
        for (int i = s; i < e; i++)
        {
            var k = t[i]; string x;
            if (k.K == K.Op && k.T == "(") { int j = Close(i); x = "(" + R(i + 1, j) + ")"; i = j; }
            else if (i + 1 < e && t[i + 1].K == K.Op && t[i + 1].T == "(" &&
                     (k.K == K.Quoted || k.K == K.Word && (!Reserved.Contains(k.U) || k.U is "LEFT" or "RIGHT")))
            { int j = Close(i + 1); x = Call(i, j, prev); i = j; }
            else if (k.K == K.Str) x = "'" + k.T.Replace("'", "''") + "'";
            else if (k.K == K.Var) x = Param(k.T);
            else if (k.K == K.Sys)
                x = k.U switch
                {
                    "@@ROWCOUNT" => session.RowCount.ToString(), "@@IDENTITY" => Identity,
                    "@@TRANCOUNT" => session.InTx ? "1" : "0", "@@VERSION" => "version()",
                    _ => throw new SqlError($"{k.T} is not supported by the SQL Server stand-in.")
                };
            else if (k.K is K.Num or K.Op) x = k.T;
            else if (prev == "AS" && (k.K == K.Quoted || !Reserved.Contains(k.U))) x = Q(k.T);
            else if (k.K == K.Quoted) x = Name(k.T, true);
            else if (k.U == "SELECT")
            {
                x = "SELECT";
                if (i + 1 < e && t[i + 1].U == "DISTINCT") { x += " DISTINCT"; i++; }
                if (i + 1 < e && t[i + 1].U == "TOP")
                {
                    i += 2;
                    if (t[i].T == "(") { int j = Close(i); limit = R(i + 1, j); i = j; }
                    else limit = R(i, i + 1);
                }
            }
            else if (k.U == "LIKE") x = "ILIKE";
            else if (k.U == "WITH" && i + 2 < e && t[i + 1].T == "(" && Hints.Contains(t[i + 2].U)) { i = Close(i + 1); continue; }
            else if (Reserved.Contains(k.U)) x = k.T;
            else x = Name(k.T, false);
            if (o.Length > 0 && x[0] is not (',' or ')' or '.') && o[^1] is not ('.' or '(')) o.Append(' ');
            o.Append(x);
            prev = k.U;
        }
        if (limit != null) o.Append(" LIMIT ").Append(limit);
        return o.ToString();
    }

    static string D(string x) => $"CAST({x} AS timestamp)";

    string Unit(int i) => Units.TryGetValue(t[i].T, out var u) ? u : throw new SqlError($"Date part {t[i].T} is not supported.");

    string Call(int i, int j, string prev)
    {
        var args = Args(t, i + 2, j);
        string A(int n) => R(args[n].s, args[n].e);
        string all = R(i + 2, j);
        if (t[i].K == K.Word)
            switch (t[i].U)
            {
                case "CONVERT":
                    string ty = TypeOf(args[0].s, args[0].e);
                    // The style argument is used only for a text or varchar target with a style
                    // listed in Styles and is otherwise ignored, unlike SQL Server, which also
                    // applies a style when converting a string to a date, for example style 103
                    // reading day before month.
                    if (args.Count > 2 && ty.StartsWith("text") | ty.StartsWith("varchar") && Styles.TryGetValue(t[args[2].s].T, out var f))
                        return $"CAST(to_char({D(A(1))}, '{f}') AS {ty})";
                    return Cast(A(1), ty);
                case "CAST":
                    int a = TopLevel(t, i + 2, j, "AS");
                    return Cast(R(i + 2, a), TypeOf(a + 1, j));
                case "ISNULL": return $"COALESCE({all})";
                case "LEN": return $"length(rtrim(CAST({all} AS text)))";
                case "GETDATE" or "SYSDATETIME": return "LOCALTIMESTAMP";
                case "GETUTCDATE" or "SYSUTCDATETIME": return "(now() AT TIME ZONE 'UTC')";
                case "SCOPE_IDENTITY": return Identity;
                case "COUNT_BIG": return $"COUNT({all})";
                case "NEWID": return "gen_random_uuid()";
                // Any third start-position argument is dropped, so the search always starts at the
                // first character, unlike SQL Server, which begins searching at that position.
                case "CHARINDEX": return $"strpos({A(1)}, {A(0)})";
                case "DATEADD":
                    string iv = Unit(args[0].s) switch { "doy" or "dow" => "1 day", "quarter" => "3 month", var u => "1 " + u };
                    return $"({D(A(2))} + ({A(1)}) * INTERVAL '{iv}')";
                case "DATEDIFF": return DateDiff(Unit(args[0].s), D(A(1)), D(A(2)));
                case "DATEPART": return DatePart(Unit(args[0].s), A(1));
                case "YEAR" or "MONTH" or "DAY": return DatePart(t[i].U.ToLowerInvariant(), all);
            }
        bool target = prev == "INTO" || prev == "." && i >= 3 && t[i - 3].U == "INTO"; // INSERT INTO [dbo.]X(...)
        string name = session.Cat.Funcs.TryGetValue(t[i].T, out var fn) ? Q(fn)
            : t[i].K == K.Quoted || target ? Name(t[i].T, true) : t[i].T;
        return $"{name}({all})";
    }

    /// <summary>
    /// Weekday always counts Sunday as 1 here, unlike SQL Server, where the result follows the SET
    /// DATEFIRST setting.
    /// </summary>
    static string DatePart(string u, string x) => u == "dow"
        ? $"(CAST(date_part('dow', {D(x)}) AS integer) + 1)"
        : $"CAST(date_part('{u}', {D(x)}) AS integer)";

    /// <summary>
    /// Week differences are whole days divided by 7, unlike SQL Server, which counts the Sunday
    /// boundaries crossed: Saturday to the next Sunday gives 0 here and 1 in SQL Server.
    /// </summary>
    static string DateDiff(string u, string a, string b) => u switch
    {
        "year" => $"CAST(date_part('year', {b}) - date_part('year', {a}) AS integer)",
        "quarter" or "month" => $"CAST(((date_part('year', {b}) - date_part('year', {a})) * 12 + date_part('month', {b}) - date_part('month', {a})){(u == "quarter" ? " / 3" : "")} AS integer)",
        "week" => $"((CAST({b} AS date) - CAST({a} AS date)) / 7)",
        "hour" or "minute" or "second" => $"CAST(extract(epoch FROM date_trunc('{u}', {b}) - date_trunc('{u}', {a})) / {(u == "hour" ? 3600 : u == "minute" ? 60 : 1)} AS integer)",
        "millisecond" => $"CAST(extract(epoch FROM {b} - {a}) * 1000 AS integer)",
        _ => $"(CAST({b} AS date) - CAST({a} AS date))",
    };

    static string Cast(string x, string type) =>
        type == "boolean" ? $"CAST(CAST({x} AS integer) AS boolean)" : $"CAST({x} AS {type})";

    /// <summary>The PostgreSQL type for a T-SQL type name in t[s..e), e.g. NVarChar(50) -> varchar(50).</summary>
    string TypeOf(int s, int e)
    {
        string arg = s + 2 < e && t[s + 1].T == "(" ? string.Concat(t.GetRange(s + 2, Close(s + 1) - s - 2).Select(x => x.T)) : null;
        // TINYINT becomes smallint, which accepts values from -32768 to 32767, unlike SQL Server's
        // tinyint, which rejects anything outside 0 to 255.
        return t[s].U switch
        {
            "INT" or "INTEGER" => "integer", "BIGINT" => "bigint", "SMALLINT" or "TINYINT" => "smallint", "BIT" => "boolean",
            "VARCHAR" or "NVARCHAR" or "CHAR" or "NCHAR" or "TEXT" or "NTEXT" or "SYSNAME" =>
                arg == null || arg.Equals("MAX", StringComparison.OrdinalIgnoreCase) ? "text" : $"varchar({arg})",
            "DATETIME" or "DATETIME2" or "SMALLDATETIME" => "timestamp", "DATE" => "date", "TIME" => "time",
            "DECIMAL" or "NUMERIC" => $"numeric({arg ?? "18,0"})", "MONEY" or "SMALLMONEY" => "numeric(19,4)",
            "FLOAT" => "double precision", "REAL" => "real", "UNIQUEIDENTIFIER" => "uuid",
            "VARBINARY" or "BINARY" or "IMAGE" => "bytea",
            _ => string.Join(" ", t.GetRange(s, e - s).Select(x => x.T)),
        };
    }
}
