// Stand-in for Microsoft SQL Server: a minimal TDS 7.4 server that runs each batch on PostgreSQL.
// This file: the T-SQL -> PostgreSQL rewrites, all in one place. Each rewrite is one pass over
// the token list; string literals are single tokens, so their inside is never touched.
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn;

static class TsqlRewriter
{
    /// <summary>Rewrites a T-SQL batch and splits it into PostgreSQL statements (empty ones dropped).
    /// <paramref name="parameters"/> (RPC parameters, name with '@' -> SQL literal) are substituted first.</summary>
    public static List<string> Rewrite(string tsql, IReadOnlyDictionary<string, string> parameters = null)
    {
        var t = Tokenize(tsql);
        // SQL Server binds RPC parameters as typed values; here each one is pasted into the batch
        // text as a literal before the other passes run, so those passes treat it like any literal
        // written in the batch.
        if (parameters != null) t = SubstituteParameters(t, parameters);
        t = QualifiedNames(t);   // db..t, db.dbo.t -> db.t ; dbo.t -> t
        t = ExecToSelect(t);     // EXEC p @a = 1, 'x' -> SELECT * FROM p(a => '1', 'x');
        t = DropSetOptions(t);   // SET NOCOUNT ON, SET ANSI_NULLS ON, ... -> nothing
        t = DropTableHints(t);   // WITH (NOLOCK), (NOLOCK) -> nothing
        t = RenameFunctions(t);  // GETDATE() -> now(), ISNULL( -> COALESCE(
        t = TopToLimit(t);       // SELECT TOP n ... -> SELECT ... LIMIT n
        return SplitStatements(t);
    }

    // ---- tokens -------------------------------------------------------------------------

    enum K { Space, Word, Num, Str, Punct }

    sealed record Tok(K Kind, string Text)
    {
        public bool Is(string s) => Kind is K.Word or K.Punct && string.Equals(Text, s, StringComparison.OrdinalIgnoreCase);
        public bool IsVariable => Kind == K.Word && Text.StartsWith('@');
    }

    static Tok Space => new(K.Space, " ");
    static Tok Semicolon => new(K.Punct, ";");

    static readonly Regex SimpleIdentifier = new(@"^[A-Za-z_][A-Za-z0-9_$]*$");
    static readonly Regex DollarTag = new(@"\G\$([A-Za-z_][A-Za-z0-9_]*)?\$");

    static bool WordChar(char c) => char.IsLetterOrDigit(c) || c is '_' or '@' or '#' or '$';

    /// <summary>Splits T-SQL into tokens. Comments become spaces; N'..' becomes '..';
    /// [name] becomes name (or a lower-case "quoted" name when it is not a plain identifier).</summary>
    static List<Tok> Tokenize(string s)
    {
        var t = new List<Tok>();
        int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i], next = i + 1 < n ? s[i + 1] : '\0';
            int start = i;
            if (char.IsWhiteSpace(c))
            {
                while (i < n && char.IsWhiteSpace(s[i])) i++;
                t.Add(new(K.Space, s[start..i]));
            }
            else if (c == '-' && next == '-')
            {
                while (i < n && s[i] != '\n') i++;
                t.Add(Space);
            }
            else if (c == '/' && next == '*')
            {
                int depth = 0;
                do
                {
                    if (s[i] == '/' && i + 1 < n && s[i + 1] == '*') { depth++; i += 2; }
                    else if (s[i] == '*' && i + 1 < n && s[i + 1] == '/') { depth--; i += 2; }
                    else i++;
                } while (i < n && depth > 0);
                t.Add(Space);
            }
            else if (c == '\'' || (c is 'N' or 'n' && next == '\'' && (i == 0 || !WordChar(s[i - 1]))))
            {
                if (c != '\'') { i++; start = i; }
                i++;
                while (i < n && !(s[i] == '\'' && (i + 1 >= n || s[i + 1] != '\''))) i += s[i] == '\'' ? 2 : 1;
                i = Math.Min(i + 1, n);
                t.Add(new(K.Str, s[start..i]));
            }
            else if (c == '[')
            {
                var sb = new StringBuilder();
                for (i++; i < n; i++)
                {
                    if (s[i] == ']') { if (i + 1 < n && s[i + 1] == ']') { sb.Append(']'); i++; } else { i++; break; } }
                    else sb.Append(s[i]);
                }
                string name = sb.ToString();
                t.Add(new(K.Word, SimpleIdentifier.IsMatch(name) ? name : "\"" + name.ToLowerInvariant().Replace("\"", "\"\"") + "\""));
            }
            else if (c == '"')
            {
                for (i++; i < n; i++) if (s[i] == '"') { if (i + 1 < n && s[i + 1] == '"') i++; else { i++; break; } }
                t.Add(new(K.Word, s[start..Math.Min(i, n)]));
            }
            else if (c == '$' && DollarTag.Match(s, i) is { Success: true } m)
            {
                int end = s.IndexOf(m.Value, i + m.Length, StringComparison.Ordinal);
                i = end < 0 ? n : end + m.Length;
                t.Add(new(K.Str, s[start..i]));
            }
            else if (char.IsDigit(c) || (c == '.' && char.IsDigit(next)))
            {
                if (c == '0' && next is 'x' or 'X') { i += 2; while (i < n && Uri.IsHexDigit(s[i])) i++; }
                else
                {
                    while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    if (i < n && s[i] is 'e' or 'E' && i + 1 < n && (char.IsDigit(s[i + 1]) || (s[i + 1] is '+' or '-' && i + 2 < n && char.IsDigit(s[i + 2]))))
                        for (i += 2; i < n && char.IsDigit(s[i]); i++) { }
                }
                t.Add(new(K.Num, s[start..i]));
            }
            else if (WordChar(c))
            {
                while (i < n && WordChar(s[i])) i++;
                t.Add(new(K.Word, s[start..i]));
            }
            else
            {
                i++;
                t.Add(new(K.Punct, c.ToString()));
            }
        }
        return t;
    }

    /// <summary>Index of the next non-space token after i (t.Count when none).</summary>
    static int Next(List<Tok> t, int i) { for (i++; i < t.Count && t[i].Kind == K.Space; i++) { } return i; }
    static int Prev(List<Tok> t, int i) { for (i--; i >= 0 && t[i].Kind == K.Space; i--) { } return i; }
    static bool At(List<Tok> t, int i, string s) => i >= 0 && i < t.Count && t[i].Is(s);

    /// <summary>Words that start a statement (so a batch starting with any other word is a procedure call).</summary>
    static readonly HashSet<string> StatementKeywords = new(StringComparer.OrdinalIgnoreCase)
    {
        "SELECT", "INSERT", "UPDATE", "DELETE", "WITH", "VALUES", "TABLE", "CALL", "DO", "CREATE", "ALTER", "DROP",
        "TRUNCATE", "GRANT", "REVOKE", "BEGIN", "COMMIT", "ROLLBACK", "SAVEPOINT", "RELEASE", "SET", "SHOW", "DECLARE",
        "IF", "WHILE", "EXEC", "EXECUTE", "PRINT", "RETURN", "MERGE", "COPY", "EXPLAIN", "ANALYZE", "VACUUM", "LOCK",
        "LISTEN", "NOTIFY", "UNLISTEN", "FETCH", "CLOSE", "MOVE", "PREPARE", "DEALLOCATE", "DISCARD", "RESET", "COMMENT",
        "REFRESH", "REINDEX", "CLUSTER", "CHECKPOINT", "LOAD", "START", "END", "ABORT", "USE", "GO", "RAISERROR", "THROW",
        "SECURITY", "IMPORT", "REASSIGN", "OPEN", "WAITFOR", "GOTO", "BREAK", "CONTINUE", "ELSE",
    };

    // ---- passes -------------------------------------------------------------------------

    /// <summary>RPC parameters: @name -> literal.</summary>
    static List<Tok> SubstituteParameters(List<Tok> t, IReadOnlyDictionary<string, string> parameters) =>
        t.Select(x => x.IsVariable && parameters.TryGetValue(x.Text, out var lit)
            ? new Tok(lit == "NULL" ? K.Word : K.Str, lit) : x).ToList();

    /// <summary>db..t and db.dbo.t -> db.t (each database is a schema); dbo.t -> t.</summary>
    static List<Tok> QualifiedNames(List<Tok> t)
    {
        var o = new List<Tok>();
        bool Name(int i) => i < t.Count && t[i].Kind == K.Word && !t[i].IsVariable;
        for (int i = 0; i < t.Count; i++)
        {
            if (Name(i) && At(t, i + 1, ".") && At(t, i + 2, ".") && Name(i + 3))
            { o.Add(t[i]); o.Add(t[i + 1]); i += 2; continue; }
            if (Name(i) && At(t, i + 1, ".") && At(t, i + 2, "dbo") && At(t, i + 3, ".") && Name(i + 4))
            { o.Add(t[i]); o.Add(t[i + 1]); i += 3; continue; }
            if (t[i].Is("dbo") && At(t, i + 1, ".") && Name(i + 2) && !(o.Count > 0 && o[^1].Is(".")))
            { i += 1; continue; }
            o.Add(t[i]);
        }
        return o;
    }

    /// <summary>EXEC[UTE] [@rc =] proc [[@name =] value [OUTPUT], ...] -> SELECT * FROM proc(name => 'value', ...);
    /// also a batch that starts with a bare procedure name. Literal values are passed as quoted text so
    /// PostgreSQL casts them to the parameter types; NULL stays NULL; a named DEFAULT is left out.</summary>
    static List<Tok> ExecToSelect(List<Tok> t)
    {
        var o = new List<Tok>();
        int first = Next(t, -1);
        for (int i = 0; i < t.Count; i++)
        {
            var tk = t[i];
            bool exec = tk.Is("EXEC") || tk.Is("EXECUTE");
            bool bare = i == first && tk.Kind == K.Word && !tk.IsVariable && !StatementKeywords.Contains(tk.Text)
                        && !At(t, Next(t, i), "(") && !At(t, Next(t, i), "=");
            int j = exec ? Next(t, i) : i;
            if (exec && (j >= t.Count || t[j].Kind != K.Word || t[j].Is("FUNCTION") || t[j].Is("PROCEDURE") || t[j].Is("ON")))
                exec = false; // EXEC('dynamic sql'), EXECUTE FUNCTION f() in a trigger, GRANT EXECUTE ON ...
            if (!exec && !bare) { o.Add(tk); continue; }

            if (t[j].IsVariable && At(t, Next(t, j), "=")) j = Next(t, Next(t, j)); // EXEC @rc = proc
            if (j >= t.Count) { o.Add(tk); continue; }
            var name = new StringBuilder(t[j].Text);
            int end = j;
            while (At(t, end + 1, ".") && end + 2 < t.Count && t[end + 2].Kind == K.Word) { name.Append('.').Append(t[end + 2].Text); end += 2; }

            var args = new List<string>();
            int a = Next(t, end);
            if (a < t.Count && StartsArgument(t, a))
            {
                while (true)
                {
                    string param = null;
                    if (t[a].IsVariable && At(t, Next(t, a), "=")) { param = t[a].Text[1..].ToLowerInvariant(); a = Next(t, Next(t, a)); }
                    if (a >= t.Count) break;
                    var (value, last) = ArgumentValue(t, a);
                    if (last < 0) break;
                    end = last;
                    int after = Next(t, last);
                    // OUTPUT and OUT are skipped and the call becomes a plain SELECT, so unlike
                    // SQL Server no value is written back to an output variable, and for EXEC @rc
                    // = proc the variable @rc gets no return code.
                    if (At(t, after, "OUTPUT") || At(t, after, "OUT")) { end = after; after = Next(t, after); }
                    if (value != null) args.Add(param == null ? value : param + " => " + value);
                    else if (param == null) args.Add("DEFAULT");
                    if (!At(t, after, ",")) break;
                    end = after;
                    a = Next(t, after);
                    if (a >= t.Count) break;
                }
            }
            while (args.Count > 0 && args[^1] == "DEFAULT") args.RemoveAt(args.Count - 1); // trailing defaults: omit
            for (int k = 0; k < args.Count; k++) if (args[k] == "DEFAULT") args[k] = "NULL";
            if (!CurrentStatementIsInsert(o)) o.Add(Semicolon); // INSERT INTO t EXEC p -> INSERT INTO t SELECT * FROM p()
            o.Add(new(K.Word, $"SELECT * FROM {name}({string.Join(", ", args)})"));
            o.Add(Semicolon);
            i = end;
        }
        return o;
    }

    static bool StartsArgument(List<Tok> t, int a) => t[a].Kind is K.Str or K.Num
        || (t[a].Kind == K.Word && !StatementKeywords.Contains(t[a].Text))
        || (t[a].Kind == K.Punct && t[a].Text is "-" or "+" && a + 1 < t.Count && t[a + 1].Kind == K.Num);

    /// <summary>The SQL for one EXEC argument and the index of its last token (-1: not a value).
    /// A null SQL means DEFAULT.</summary>
    static (string Sql, int Last) ArgumentValue(List<Tok> t, int a)
    {
        var x = t[a];
        if (x.Kind == K.Str) return (x.Text, a);
        if (x.Kind == K.Num) return ("'" + x.Text + "'", a);
        if (x.Kind == K.Punct && x.Text is "-" or "+" && a + 1 < t.Count && t[a + 1].Kind == K.Num)
            return ("'" + (x.Text == "-" ? "-" : "") + t[a + 1].Text + "'", a + 1);
        if (x.Is("NULL")) return ("NULL", a);
        if (x.Is("DEFAULT")) return (null, a);
        if (x.IsVariable) return (x.Text, a);
        if (x.Kind == K.Word) return ("'" + x.Text.Trim('"').Replace("'", "''") + "'", a); // bare word = string
        return (null, -1);
    }

    static bool CurrentStatementIsInsert(List<Tok> o)
    {
        int i = o.Count - 1;
        while (i >= 0 && !o[i].Is(";")) i--;
        int first = Next(o, i);
        return first < o.Count && o[first].Is("INSERT");
    }

    static readonly HashSet<string> SetOptions = new(StringComparer.OrdinalIgnoreCase)
    {
        "NOCOUNT", "ANSI_NULLS", "ANSI_PADDING", "ANSI_WARNINGS", "ANSI_NULL_DFLT_ON", "ANSI_NULL_DFLT_OFF", "ANSI_DEFAULTS",
        "ARITHABORT", "ARITHIGNORE", "CONCAT_NULL_YIELDS_NULL", "QUOTED_IDENTIFIER", "NUMERIC_ROUNDABORT", "XACT_ABORT",
        "IMPLICIT_TRANSACTIONS", "CURSOR_CLOSE_ON_COMMIT", "FMTONLY", "NOEXEC", "PARSEONLY", "FORCEPLAN", "SHOWPLAN_ALL",
        "SHOWPLAN_TEXT", "SHOWPLAN_XML", "STATISTICS", "NO_BROWSETABLE", "REMOTE_PROC_TRANSACTIONS", "IDENTITY_INSERT",
        "TRANSACTION", "DATEFORMAT", "DATEFIRST", "LANGUAGE", "LOCK_TIMEOUT", "TEXTSIZE", "ROWCOUNT", "DEADLOCK_PRIORITY",
        "QUERY_GOVERNOR_COST_LIMIT", "CONTEXT_INFO",
    };
    static readonly HashSet<string> SetValueOptions = new(StringComparer.OrdinalIgnoreCase)
    {
        "DATEFORMAT", "DATEFIRST", "LANGUAGE", "LOCK_TIMEOUT", "TEXTSIZE", "ROWCOUNT", "DEADLOCK_PRIORITY",
        "QUERY_GOVERNOR_COST_LIMIT", "CONTEXT_INFO",
    };

    /// <summary>SQL Server session options PostgreSQL does not know: SET NOCOUNT ON, SET DATEFORMAT dmy,
    /// SET TRANSACTION ISOLATION LEVEL ..., SET IDENTITY_INSERT t ON, ... are dropped.</summary>
    static List<Tok> DropSetOptions(List<Tok> t)
    {
        var o = new List<Tok>();
        for (int i = 0; i < t.Count; i++)
        {
            int opt = Next(t, i);
            // The dropped options have no effect here: SET ROWCOUNT does not cap the rows and SET
            // DATEFORMAT does not change how dates are read, both of which SQL Server would
            // honour.
            if (!t[i].Is("SET") || opt >= t.Count || !SetOptions.Contains(t[opt].Text)) { o.Add(t[i]); continue; }
            int end = opt;
            // SET TRANSACTION ISOLATION LEVEL is dropped too, so PostgreSQL's own level (read
            // committed unless the server is set otherwise) applies instead of the one the batch
            // asked for.
            if (t[opt].Is("TRANSACTION"))
            {
                for (int k = opt; k < t.Count && !t[k].Is(";"); k = Next(t, k))
                {
                    end = k;
                    if (t[k].Is("UNCOMMITTED") || t[k].Is("COMMITTED") || t[k].Is("SNAPSHOT") || t[k].Is("SERIALIZABLE")
                        || (t[k].Is("READ") && t[Prev(t, k)].Is("REPEATABLE"))) break;
                }
            }
            else if (SetValueOptions.Contains(t[opt].Text))
            {
                end = Next(t, opt);
                if (At(t, end, "-") || At(t, end, "+")) end = Next(t, end);
                end = Math.Min(end, t.Count - 1);
            }
            else
            {
                for (int k = opt, steps = 0; k < t.Count && !t[k].Is(";") && steps < 16; k = Next(t, k), steps++)
                {
                    end = k;
                    if (t[k].Is("ON") || t[k].Is("OFF")) break;
                }
            }
            o.Add(Space);
            i = end;
        }
        return o;
    }

    /// <summary>
    /// Removing these hints changes behaviour: NOLOCK and READUNCOMMITTED no longer read
    /// uncommitted rows, since PostgreSQL never does dirty reads, and UPDLOCK, HOLDLOCK, TABLOCKX
    /// and the like take no lock, so rows that are read are not held until the transaction ends as
    /// they are in SQL Server.
    /// </summary>
    static readonly HashSet<string> TableHints = new(StringComparer.OrdinalIgnoreCase)
    {
        "NOLOCK", "READUNCOMMITTED", "UPDLOCK", "ROWLOCK", "HOLDLOCK", "READPAST", "PAGLOCK", "TABLOCK", "TABLOCKX",
        "XLOCK", "NOWAIT", "READCOMMITTED", "READCOMMITTEDLOCK", "REPEATABLEREAD", "SERIALIZABLE",
    };

    /// <summary>WITH (NOLOCK), WITH(NOLOCK, ROWLOCK), (NOLOCK) -> removed.</summary>
    static List<Tok> DropTableHints(List<Tok> t)
    {
        var o = new List<Tok>();
        for (int i = 0; i < t.Count; i++)
        {
            int open = t[i].Is("WITH") ? Next(t, i) : t[i].Is("(") ? i : -1;
            if (open >= 0 && At(t, open, "("))
            {
                int k = Next(t, open), hints = 0;
                bool onlyHints = true;
                for (; k < t.Count && !t[k].Is(")"); k = Next(t, k))
                {
                    if (t[k].Is(",")) continue;
                    if (!TableHints.Contains(t[k].Text)) { onlyHints = false; break; }
                    hints++;
                }
                bool bareNolock = open == i && hints == 1 && t[Next(t, open)].Is("NOLOCK");
                if (onlyHints && hints > 0 && k < t.Count && (open != i || bareNolock)) { o.Add(Space); i = k; continue; }
            }
            o.Add(t[i]);
        }
        return o;
    }

    /// <summary>
    /// The renames change meaning at the edges: now() keeps one value for the whole transaction
    /// while GETDATE() moves on between statements, and ISNULL takes its result type from its first
    /// argument whereas COALESCE picks it from all of its arguments.
    /// </summary>
    static readonly Dictionary<string, string> FunctionRenames = new(StringComparer.OrdinalIgnoreCase)
    {
        ["GETDATE"] = "now",
        ["ISNULL"] = "COALESCE",
    };

    /// <summary>name( -> new name( for the functions listed in FunctionRenames.</summary>
    static List<Tok> RenameFunctions(List<Tok> t) => t.Select((x, i) =>
        x.Kind == K.Word && FunctionRenames.TryGetValue(x.Text, out var to) && At(t, Next(t, i), "(") && !At(t, Prev(t, i), ".")
            ? new Tok(K.Word, to) : x).ToList();

    /// <summary>SELECT [DISTINCT] TOP n / TOP (n) ... -> SELECT ... LIMIT n, where the statement ends at ';',
    /// at the parenthesis closing a subquery, or at the end of the batch.</summary>
    static List<Tok> TopToLimit(List<Tok> t)
    {
        t = new List<Tok>(t);
        for (int i = 0; i < t.Count; i++)
        {
            if (!t[i].Is("TOP")) continue;
            int p = Prev(t, i);
            if (!(At(t, p, "SELECT") || ((At(t, p, "DISTINCT") || At(t, p, "ALL")) && At(t, Prev(t, p), "SELECT")))) continue;
            int v = Next(t, i), last;
            string n;
            if (v < t.Count && t[v].Kind is K.Num or K.Str || (v < t.Count && t[v].IsVariable)) { n = t[v].Text; last = v; }
            else if (At(t, v, "("))
            {
                last = v;
                int depth = 0;
                for (; last < t.Count; last++) { if (t[last].Is("(")) depth++; else if (t[last].Is(")") && --depth == 0) break; }
                if (last >= t.Count) continue;
                n = string.Concat(t.Skip(v + 1).Take(last - v - 1).Select(x => x.Text)).Trim();
            }
            else continue;
            // TOP n PERCENT is not rewritten, while SQL Server would return that share of the
            // rows.
            if (At(t, Next(t, last), "PERCENT")) continue;
            int e = last + 1;
            for (int depth = 0; e < t.Count; e++)
            {
                if (t[e].Is("(")) depth++;
                else if (t[e].Is(")")) { if (depth == 0) break; depth--; }
                else if (t[e].Is(";") && depth == 0) break;
            }
            while (e > last + 1 && t[e - 1].Kind == K.Space) e--;
            t.Insert(e, new(K.Word, " LIMIT " + n));
            t.RemoveRange(i, last - i + 1);
            t.Insert(i, Space);
        }
        return t;
    }

    static List<string> SplitStatements(List<Tok> t)
    {
        var result = new List<string>();
        var sb = new StringBuilder();
        foreach (var x in t.Append(Semicolon))
        {
            if (!x.Is(";")) { sb.Append(x.Text); continue; }
            var s = sb.ToString().Trim();
            if (s.Length > 0) result.Add(s);
            sb.Clear();
        }
        return result;
    }
}
