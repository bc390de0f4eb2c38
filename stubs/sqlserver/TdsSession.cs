// Stand-in for Microsoft SQL Server: a minimal TDS 7.4 server that runs each batch on PostgreSQL.
// This file: one client connection (login, SQL batches, RPC, transactions, attention) and its
// PostgreSQL connection.
using System.Buffers.Binary;
using System.Globalization;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Channels;
using Npgsql;
using static SqlServerStandIn.TdsConst;

namespace SqlServerStandIn;

/// <summary>
/// Handles one client connection in the TDS protocol but, unlike SQL Server, authenticates nobody:
/// the login's password is never read, and login fails only when PostgreSQL cannot be reached.
/// </summary>
sealed class TdsSession
{
    const string ServerName = "WMS-STANDIN";
    static long lastTransactionId;

    readonly TcpClient client;
    readonly NetworkStream net;
    readonly string pgConnectionString;
    readonly ushort spid;
    readonly Mailer mailer;
    readonly TdsWriter w = new();
    readonly Channel<TdsMessage> inbox = Channel.CreateUnbounded<TdsMessage>();

    NpgsqlConnection pg;
    string database = "";
    int packetSize = 4096;
    byte packetId;
    bool inTransaction;
    long transactionId;
    volatile CancellationTokenSource running; // the request being executed (an attention cancels it)
    (byte Token, ushort Status, ushort Cmd, long Count)? pendingDone; // the last DONE is written only once we know nothing follows

    public TdsSession(TcpClient client, string pgConnectionString, ushort spid, Mailer mailer)
    {
        this.client = client;
        net = client.GetStream();
        this.pgConnectionString = pgConnectionString;
        this.spid = spid;
        this.mailer = mailer;
    }

    public async Task RunAsync()
    {
        try
        {
            var prelogin = await ReadMessageAsync();
            if (prelogin?.Type != PktPrelogin) return;
            WritePreloginReply();
            await EndMessageAsync();
            var login = await ReadMessageAsync();
            if (login?.Type != PktLogin7 || !await LoginAsync(login.Data)) return;
            _ = ReadLoopAsync();
            await foreach (var m in inbox.Reader.ReadAllAsync()) await HandleAsync(m);
        }
        catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException or EndOfStreamException) { }
        catch (Exception e) { Console.Error.WriteLine($"[{spid}] connection failed: {e}"); }
        finally
        {
            try { if (inTransaction) await PgAsync("ROLLBACK"); } catch { }
            pg?.Dispose();
            client.Dispose();
        }
    }

    // ---- packets --------------------------------------------------------------------------

    async Task<TdsMessage> ReadMessageAsync()
    {
        var header = new byte[8];
        var data = new MemoryStream();
        byte type = 0, status = 0;
        for (bool first = true; ; first = false)
        {
            try { await net.ReadExactlyAsync(header); }
            catch (EndOfStreamException) { return null; }
            int length = BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2));
            if (length < 8) throw new IOException("bad TDS packet length");
            var body = new byte[length - 8];
            await net.ReadExactlyAsync(body);
            if (first) { type = header[0]; status = header[1]; }
            data.Write(body);
            if ((header[1] & StatusLast) != 0) return new TdsMessage(type, status, data.ToArray());
        }
    }

    /// <summary>Reads requests while one is being executed, so that an attention can cancel it.</summary>
    async Task ReadLoopAsync()
    {
        try
        {
            for (TdsMessage m; (m = await ReadMessageAsync()) != null;)
            {
                if (m.Type == PktAttention) try { running?.Cancel(); } catch (ObjectDisposedException) { }
                inbox.Writer.TryWrite(m);
            }
        }
        catch (Exception) { }
        try { running?.Cancel(); } catch (ObjectDisposedException) { } // the client is gone: stop its query
        inbox.Writer.TryComplete();
    }

    /// <summary>Sends the full packets of the buffered reply; with last, the rest too.</summary>
    async Task SendAsync(bool last)
    {
        int payload = packetSize - 8, sent = 0;
        while (w.Len - sent > payload || (last && (sent < w.Len || sent == 0)))
        {
            int n = Math.Min(payload, w.Len - sent);
            bool final = last && sent + n == w.Len;
            var packet = new byte[n + 8];
            packet[0] = PktReply;
            packet[1] = final ? StatusLast : (byte)0;
            BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)(n + 8));
            BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(4), spid);
            packet[6] = ++packetId;
            Buffer.BlockCopy(w.Buf, sent, packet, 8, n);
            await net.WriteAsync(packet);
            sent += n;
            if (final) break;
        }
        w.Consume(sent);
    }

    Task FlushIfLargeAsync() => w.Len > packetSize * 8 ? SendAsync(false) : Task.CompletedTask;

    async Task EndMessageAsync()
    {
        FlushPendingDone(more: false);
        await SendAsync(true);
        packetId = 0;
    }

    void Done(ushort status, ushort cmd = 0, long count = 0, byte token = TokDone)
    {
        FlushPendingDone(more: true);
        pendingDone = (token, status, cmd, count);
    }

    void FlushPendingDone(bool more)
    {
        if (pendingDone is not { } d) return;
        pendingDone = null;
        w.Done(d.Token, (ushort)(more ? d.Status | DoneMore : d.Status), d.Cmd, d.Count);
    }

    /// <summary>
    /// Unless a caller passes others, every error reaches the client as number 50000 with class 16
    /// and PostgreSQL's message text, whereas SQL Server reports each error's own number and
    /// severity.
    /// </summary>
    void Error(string message, int number = 50000, byte cls = 16)
    {
        FlushPendingDone(more: true);
        w.Error(number, cls, message, ServerName);
        pendingDone = (TokDone, DoneError, 0, 0);
    }

    // ---- prelogin and login ------------------------------------------------------------------

    void WritePreloginReply()
    {
        // options: VERSION, ENCRYPTION (2 = not supported: no TLS), INSTOPT, MARS; then the terminator
        byte[][] values = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[] { 0 } };
        byte[] tokens = { 0, 1, 2, 4 };
        int offset = tokens.Length * 5 + 1;
        for (int i = 0; i < tokens.Length; i++)
        {
            w.U8(tokens[i]);
            w.U8(offset >> 8); w.U8(offset); w.U8(0); w.U8(values[i].Length);
            offset += values[i].Length;
        }
        w.U8(0xFF);
        foreach (var v in values) w.Bytes(v);
    }

    async Task<bool> LoginAsync(byte[] d)
    {
        var r = new TdsReader(d);
        string Field(int at) { r.Pos = at; int ib = r.U16(), cch = r.U16(); r.Pos = ib; return r.Utf16(cch); }
        int requested = BinaryPrimitives.ReadInt32LittleEndian(d.AsSpan(8));
        string user = Field(40), app = Field(48);
        database = Field(68);
        try
        {
            await OpenPgAsync();
        }
        catch (Exception e)
        {
            Console.Error.WriteLine($"[{spid}] PostgreSQL connection failed: {e.Message}");
            w.Error(18456, 14, $"Login failed for user '{user}': PostgreSQL is not reachable ({e.Message})", ServerName);
            w.Done(TokDone, DoneError, 0, 0);
            await SendAsync(true);
            return false;
        }
        w.EnvChangeString(1, database, "master");
        w.EnvChangeBytes(7, Collation, ReadOnlySpan<byte>.Empty);
        int size = requested is >= 512 and <= 32767 ? requested : 4096;
        w.EnvChangeString(4, size.ToString(CultureInfo.InvariantCulture), packetSize.ToString(CultureInfo.InvariantCulture));
        w.LoginAck();
        w.Done(TokDone, 0, 0, 0);
        await SendAsync(true);
        packetSize = size;
        packetId = 0;
        Console.WriteLine($"[{spid}] login user={user} database={database} app={app}");
        return true;
    }

    string SearchPathSql => database.Length == 0 ? "SET search_path TO public"
        : $"SET search_path TO \"{database.ToLowerInvariant().Replace("\"", "\"\"")}\", public";

    async Task OpenPgAsync()
    {
        pg?.Dispose();
        pg = new NpgsqlConnection(pgConnectionString);
        await pg.OpenAsync();
        inTransaction = false;
        await PgAsync(SearchPathSql);
    }

    async Task PgAsync(string sql)
    {
        await using var cmd = new NpgsqlCommand(sql, pg) { CommandTimeout = 0 };
        await cmd.ExecuteNonQueryAsync();
    }

    // ---- requests --------------------------------------------------------------------------

    async Task HandleAsync(TdsMessage m)
    {
        if (m.Type == PktAttention)
        {
            w.Done(TokDone, DoneAttention, 0, 0);
            await SendAsync(true);
            packetId = 0;
            return;
        }
        using var cts = new CancellationTokenSource();
        running = cts;
        try
        {
            if (pg.State != System.Data.ConnectionState.Open) await OpenPgAsync(); // the previous one broke
            // Unlike SQL Server, whose connection reset clears the whole session state, a reset
            // here only rolls back an open transaction, closes cursors and restores the search
            // path.
            if ((m.Status & StatusResetConnection) != 0)
            {
                if (inTransaction) { await PgAsync("ROLLBACK"); inTransaction = false; }
                await PgAsync("CLOSE ALL; " + SearchPathSql);
            }
            switch (m.Type)
            {
                case PktSqlBatch:
                {
                    var r = new TdsReader(m.Data);
                    r.SkipAllHeaders();
                    await SqlBatchAsync(r.Utf16(r.Left / 2), null, cts.Token);
                    break;
                }
                case PktRpc: await RpcAsync(m.Data, cts.Token); break;
                case PktTransactionManager: await TransactionManagerAsync(m.Data); break;
                default: Error($"TDS packet type 0x{m.Type:X2} is not supported by the SQL Server stand-in"); break;
            }
        }
        catch (Exception e) when (e is not IOException and not SocketException)
        {
            Console.Error.WriteLine($"[{spid}] request failed: {e.Message}");
            Error(e.Message);
        }
        finally { running = null; }
        await EndMessageAsync();
        mailer.Kick();
    }

    async Task SqlBatchAsync(string tsql, IReadOnlyDictionary<string, string> parameters, CancellationToken ct)
    {
        List<string> statements;
        try { statements = TsqlRewriter.Rewrite(tsql, parameters); }
        catch (Exception e) { Error("T-SQL rewrite failed: " + e.Message); return; }
        string rewritten = string.Join("; ", statements);
        Console.WriteLine($"[{spid}] {Short(tsql)}" + (Collapse(tsql) == rewritten ? "" : "  =>  " + Short(rewritten)));
        await ExecuteAsync(statements, ct);
    }

    static string Collapse(string s) => Regex.Replace(s, @"\s+", " ").Trim();
    static string Short(string s) { s = Collapse(s); return s.Length > 400 ? s[..400] + "..." : s; }

    /// <summary>RPC: sp_executesql (the statement with its parameters as literals) or a procedure by name (as EXEC).</summary>
    async Task RpcAsync(byte[] data, CancellationToken ct)
    {
        var r = new TdsReader(data);
        r.SkipAllHeaders();
        int nameLength = r.U16();
        // Of the well-known procedure IDs only 10 (sp_executesql) is recognised here. Any other,
        // such as sp_prepare or sp_execute, leaves the name empty and ends in the error below,
        // while SQL Server runs them.
        string proc = nameLength == 0xFFFF ? (r.U16() == 10 ? "sp_executesql" : "") : r.Utf16(nameLength);
        r.U16(); // option flags
        var ps = new List<(string Name, object Value)>();
        while (r.Left > 0 && r.Pos < data.Length)
        {
            string name = r.BVarChar();
            r.U8(); // status flags (output parameters are not supported)
            ps.Add((name, r.ParamValue()));
        }
        var literals = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        string tsql;
        if (proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) && ps.Count > 0)
        {
            tsql = ps[0].Value as string ?? "";
            foreach (var p in ps.Skip(2)) literals[p.Name] = Literal(p.Value);
        }
        else if (proc.Length > 0)
            tsql = "EXEC " + proc + " " + string.Join(", ", ps.Select(p => (p.Name.Length > 0 ? p.Name + " = " : "") + Literal(p.Value)));
        else { Error("only sp_executesql and named procedures are supported as RPC"); return; }

        await SqlBatchAsync(tsql, literals, ct);
        bool failed = pendingDone is { } d && (d.Status & DoneError) != 0;
        if (pendingDone is { } last) pendingDone = (TokDoneInProc, last.Status, last.Cmd, last.Count);
        FlushPendingDone(more: true);
        // The return status is always 0, whereas SQL Server returns the value the procedure itself
        // returned.
        w.ReturnStatus(0);
        pendingDone = (TokDoneProc, failed ? DoneError : (ushort)0, 0, 0);
    }

    /// <summary>An RPC parameter value as a SQL literal; all but NULL are quoted so PostgreSQL types them from context.</summary>
    static string Literal(object v) => v switch
    {
        null => "NULL",
        bool b => b ? "'1'" : "'0'",
        DateTime dt => "'" + dt.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture).TrimEnd('.') + "'",
        byte[] bytes => "'\\x" + Convert.ToHexString(bytes) + "'",
        double dbl => "'" + dbl.ToString("R", CultureInfo.InvariantCulture) + "'",
        float f => "'" + f.ToString("R", CultureInfo.InvariantCulture) + "'",
        _ => "'" + TdsWriter.TextOf(v).Replace("'", "''") + "'",
    };

    /// <summary>Statements that must not run inside a transaction block.</summary>
    static readonly Regex OutsideTransaction = new(
        @"^\s*(VACUUM|CREATE\s+DATABASE|DROP\s+DATABASE|ALTER\s+SYSTEM|(CREATE|DROP)\s+(UNIQUE\s+)?INDEX\s+CONCURRENTLY|REINDEX|BEGIN|START\s+TRANSACTION|COMMIT|ROLLBACK|END|ABORT)\b",
        RegexOptions.IgnoreCase);

    /// <summary>Runs the statements of one batch. Outside a client transaction the batch runs in its own
    /// transaction (so refcursors stay open while they are fetched); inside one, a savepoint undoes a failed batch.</summary>
    async Task ExecuteAsync(List<string> statements, CancellationToken ct)
    {
        if (statements.Count == 0) { Done(0); return; }
        // Outside a client transaction the whole batch commits or rolls back as one, so an error
        // also undoes the batch's earlier statements, which SQL Server in autocommit mode would
        // keep. Inside a transaction the savepoint undoes the whole batch, not only the failing
        // statement.
        bool savepoint = inTransaction, wrap = !inTransaction && !statements.Any(s => OutsideTransaction.IsMatch(s));
        try
        {
            if (wrap) await PgAsync("BEGIN");
            else if (savepoint) await PgAsync("SAVEPOINT tds_batch");
            foreach (var sql in statements) await StatementAsync(sql, ct);
            if (wrap) await PgAsync("COMMIT");
            else if (savepoint) await PgAsync("RELEASE SAVEPOINT tds_batch");
        }
        catch (Exception e) when (e is not IOException and not SocketException)
        {
            try
            {
                if (pg.State == System.Data.ConnectionState.Open)
                {
                    if (wrap) await PgAsync("ROLLBACK");
                    else if (savepoint) await PgAsync("ROLLBACK TO SAVEPOINT tds_batch; RELEASE SAVEPOINT tds_batch");
                }
            }
            catch (Exception) { }
            string message = e switch
            {
                PostgresException pe => pe.MessageText + (pe.Detail is { Length: > 0 } det ? " (" + det + ")" : ""),
                OperationCanceledException => "Operation cancelled by user.",
                _ => e.InnerException is PostgresException ipe ? ipe.MessageText : e.Message,
            };
            Console.WriteLine($"[{spid}]   error: {message}");
            Error(message);
        }
    }

    static ushort CommandCode(string sql) => sql.TrimStart().Split(' ', '\n', '\t', '\r')[0].ToUpperInvariant() switch
    {
        "SELECT" => 0xC1, "INSERT" => 0xC3, "DELETE" => 0xC4, "UPDATE" => 0xC5, _ => 0,
    };

    async Task StatementAsync(string sql, CancellationToken ct)
    {
        var cursors = new List<string>();
        bool sentResult = false, isVoid = false;
        int affected;
        await using (var cmd = new NpgsqlCommand(sql, pg) { CommandTimeout = 0 })
        await using (var rd = await cmd.ExecuteReaderAsync(ct))
        {
            do
            {
                if (rd.FieldCount == 0) continue;
                var refcursorColumns = Enumerable.Range(0, rd.FieldCount).Where(i => rd.GetDataTypeName(i) == "refcursor").ToList();
                if (rd.FieldCount == 1 && rd.GetDataTypeName(0) == "void")
                {
                    isVoid = true;
                    while (await rd.ReadAsync(ct)) { }
                }
                else if (refcursorColumns.Count > 0)
                {
                    // A function returning refcursor(s) stands for a procedure with several result sets.
                    while (await rd.ReadAsync(ct))
                        foreach (int i in refcursorColumns)
                            if (!rd.IsDBNull(i)) cursors.Add(rd.GetString(i));
                }
                else { await SendResultSetAsync(rd, ct); sentResult = true; }
            } while (await rd.NextResultAsync(ct));
            affected = rd.RecordsAffected;
        }
        foreach (var name in cursors)
        {
            string quoted = "\"" + name.Replace("\"", "\"\"") + "\"";
            await using (var cmd = new NpgsqlCommand("FETCH ALL FROM " + quoted, pg) { CommandTimeout = 0 })
            await using (var rd = await cmd.ExecuteReaderAsync(ct))
                await SendResultSetAsync(rd, ct);
            await PgAsync("CLOSE " + quoted);
        }
        if (!sentResult && cursors.Count == 0)
        {
            if (isVoid || affected < 0) Done(0, CommandCode(sql));
            else Done(DoneCount, CommandCode(sql), affected);
        }
    }

    static readonly Regex NumericTypmod = new(@"^numeric\(\d+,(\d+)\)$");

    async Task SendResultSetAsync(NpgsqlDataReader rd, CancellationToken ct)
    {
        int n = rd.FieldCount;
        var cols = new ColumnInfo[n];
        for (int i = 0; i < n; i++)
        {
            var type = rd.GetFieldType(i);
            var c = cols[i] = new ColumnInfo { Name = rd.GetName(i), Kind = ColKind.Text };
            if (type == typeof(short)) { c.Kind = ColKind.Int; c.Size = 2; }
            else if (type == typeof(int)) { c.Kind = ColKind.Int; c.Size = 4; }
            else if (type == typeof(long)) { c.Kind = ColKind.Int; c.Size = 8; }
            else if (type == typeof(float)) { c.Kind = ColKind.Float; c.Size = 4; }
            else if (type == typeof(double)) { c.Kind = ColKind.Float; c.Size = 8; }
            else if (type == typeof(decimal)) { c.Kind = ColKind.Decimal; c.Scale = -1; }
            else if (type == typeof(bool)) c.Kind = ColKind.Bit;
            else if (type == typeof(DateTime) || type == typeof(DateOnly)) c.Kind = ColKind.DateTime;
            else if (type == typeof(byte[])) c.Kind = ColKind.Binary;
            if (c.Kind == ColKind.Decimal && NumericTypmod.Match(rd.GetDataTypeName(i)) is { Success: true } m)
                c.Scale = int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
        }
        // Rows are read first: a numeric column without a declared scale gets the largest scale of its values.
        var rows = new List<object[]>();
        while (await rd.ReadAsync(ct))
        {
            var row = new object[n];
            for (int i = 0; i < n; i++) row[i] = rd.IsDBNull(i) ? null : rd.GetValue(i) is DateOnly d ? d.ToDateTime(TimeOnly.MinValue) : rd.GetValue(i);
            rows.Add(row);
        }
        for (int i = 0; i < n; i++)
            if (cols[i].Kind == ColKind.Decimal && cols[i].Scale < 0)
                cols[i].Scale = Math.Min(38, rows.Select(r => r[i] is decimal d ? (decimal.GetBits(d)[3] >> 16) & 0xFF : 0).DefaultIfEmpty(0).Max());

        FlushPendingDone(more: true);
        w.ColMetadata(cols);
        foreach (var row in rows)
        {
            w.Row(cols, row);
            await FlushIfLargeAsync();
        }
        Done(DoneCount, 0xC1, rows.Count);
    }

    /// <summary>Transaction manager requests: begin, commit, rollback (also to a savepoint), save.</summary>
    async Task TransactionManagerAsync(byte[] data)
    {
        var r = new TdsReader(data);
        r.SkipAllHeaders();
        int request = r.U16();
        var descriptor = new byte[8];
        switch (request)
        {
            case 5: // begin
            {
                // Read uncommitted (1) and read committed (2) both fall back to PostgreSQL's
                // default level, and snapshot (5) becomes repeatable read, unlike SQL Server,
                // which honours each level as requested.
                string isolation = r.U8() switch { 3 or 5 => " ISOLATION LEVEL REPEATABLE READ", 4 => " ISOLATION LEVEL SERIALIZABLE", _ => "" };
                if (inTransaction) await PgAsync("ROLLBACK");
                await PgAsync("BEGIN" + isolation);
                inTransaction = true;
                transactionId = Interlocked.Increment(ref lastTransactionId);
                BinaryPrimitives.WriteInt64LittleEndian(descriptor, transactionId);
                w.EnvChangeBytes(8, descriptor, ReadOnlySpan<byte>.Empty);
                Console.WriteLine($"[{spid}] BEGIN TRANSACTION");
                break;
            }
            case 7: // commit
            case 8: // rollback
            {
                string savepoint = r.Left > 0 ? r.Utf16(r.U8() / 2) : ""; // the name's length is in bytes here
                BinaryPrimitives.WriteInt64LittleEndian(descriptor, transactionId);
                if (request == 8 && savepoint.Length > 0 && inTransaction)
                {
                    await PgAsync($"ROLLBACK TO SAVEPOINT \"{savepoint.Replace("\"", "\"\"")}\"");
                    Console.WriteLine($"[{spid}] ROLLBACK TO SAVEPOINT {savepoint}");
                    break;
                }
                bool wasOpen = inTransaction;
                inTransaction = false;
                try
                {
                    if (wasOpen) await PgAsync(request == 7 ? "COMMIT" : "ROLLBACK");
                }
                catch (PostgresException e)
                {
                    w.EnvChangeBytes(10, ReadOnlySpan<byte>.Empty, descriptor);
                    Error(e.MessageText);
                    return;
                }
                w.EnvChangeBytes(request == 7 ? (byte)9 : (byte)10, ReadOnlySpan<byte>.Empty, descriptor);
                Console.WriteLine($"[{spid}] {(request == 7 ? "COMMIT" : "ROLLBACK")}");
                break;
            }
            case 9: // save
            {
                string name = r.Utf16(r.U8() / 2);
                if (inTransaction) await PgAsync($"SAVEPOINT \"{name.Replace("\"", "\"\"")}\"");
                break;
            }
        }
        Done(0);
    }
}
