// Stand-in for Microsoft SQL Server: a minimal TDS 7.4 server that runs each batch on PostgreSQL.
// This file: configuration, the listener, and the mail queue (the stand-in for Database Mail).
//
// Environment:
//   WMS_TDS_PORT   TCP port on 127.0.0.1 (default 1433)
//   WMS_PG         Npgsql connection string (default Host=127.0.0.1;Port=5432;Database=wms;Username=wms;Password=wms)
//   WMS_SMTP_HOST  SMTP server for public.correo_cola (default 127.0.0.1)
//   WMS_SMTP_PORT  (default 2525)
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using Npgsql;

namespace SqlServerStandIn;

static class Program
{
    static string Env(string name, string fallback) =>
        Environment.GetEnvironmentVariable(name) is { Length: > 0 } v ? v : fallback;

    static async Task Main()
    {
        int port = int.Parse(Env("WMS_TDS_PORT", "1433"));
        string pgConnectionString = Env("WMS_PG", "Host=127.0.0.1;Port=5432;Database=wms;Username=wms;Password=wms");
        var mailer = new Mailer(pgConnectionString, Env("WMS_SMTP_HOST", "127.0.0.1"), int.Parse(Env("WMS_SMTP_PORT", "2525")));
        _ = mailer.RunAsync();

        // Listens on the loopback address only, so only clients on the same machine can connect,
        // whereas a SQL Server instance can take TCP connections on every interface.
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start(512);
        Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{port}, PostgreSQL: {new NpgsqlConnectionStringBuilder(pgConnectionString) { Password = null }}");
        int spid = 50;
        while (true)
        {
            var client = await listener.AcceptTcpClientAsync();
            client.NoDelay = true;
            var session = new TdsSession(client, pgConnectionString, (ushort)Interlocked.Increment(ref spid), mailer);
            _ = Task.Run(session.RunAsync);
        }
    }
}

/// <summary>Sends the rows of public.correo_cola that are not sent yet (enviado IS NULL) and marks them sent.
/// Runs after each batch and commit (Kick), and once a minute; a mail that failed is tried again after a minute.</summary>
sealed class Mailer(string pgConnectionString, string smtpHost, int smtpPort)
{
    static readonly TimeSpan RetryDelay = TimeSpan.FromMinutes(1);
    readonly SemaphoreSlim signal = new(0);
    readonly Dictionary<int, DateTime> failed = new(); // mail id -> when to try it again
    int kicked;

    public void Kick()
    {
        if (Interlocked.Exchange(ref kicked, 1) == 0) signal.Release();
    }

    public async Task RunAsync()
    {
        while (true)
        {
            await signal.WaitAsync(RetryDelay);
            Interlocked.Exchange(ref kicked, 0);
            try { await SendQueuedAsync(); }
            catch (Exception e) { Console.Error.WriteLine($"mail queue: {e.Message}"); }
        }
    }

    async Task SendQueuedAsync()
    {
        await using var db = new NpgsqlConnection(pgConnectionString);
        await db.OpenAsync();
        await using (var check = new NpgsqlCommand("SELECT to_regclass('public.correo_cola') IS NOT NULL", db))
            if (!(bool)(await check.ExecuteScalarAsync())!) return;

        var mails = new List<(int Id, string To, string Cc, string Subject, string Body, string Format)>();
        await using (var cmd = new NpgsqlCommand(
            "SELECT id, destinatarios, copia, asunto, cuerpo, formato FROM public.correo_cola WHERE enviado IS NULL ORDER BY id", db))
        await using (var rd = await cmd.ExecuteReaderAsync())
            while (await rd.ReadAsync())
                mails.Add((rd.GetInt32(0), Str(rd, 1), Str(rd, 2), Str(rd, 3), Str(rd, 4), Str(rd, 5)));

        foreach (var m in mails)
        {
            if (failed.TryGetValue(m.Id, out var retryAt) && DateTime.UtcNow < retryAt) continue;
            try
            {
                // Every mail goes out from the fixed sender wms@localhost over plain SMTP with no
                // login, unlike Database Mail, where the sender address and the server login come
                // from the account of the mail profile.
                using var msg = new MailMessage { From = new MailAddress("wms@localhost"), Subject = m.Subject, Body = m.Body,
                    IsBodyHtml = m.Format.Trim().Equals("HTML", StringComparison.OrdinalIgnoreCase) };
                foreach (var a in Addresses(m.To)) msg.To.Add(a);
                foreach (var a in Addresses(m.Cc)) msg.CC.Add(a);
                if (msg.To.Count == 0 && msg.CC.Count == 0) throw new InvalidOperationException("no recipients");
                using var smtp = new SmtpClient(smtpHost, smtpPort) { Timeout = 15000, DeliveryMethod = SmtpDeliveryMethod.Network };
                await smtp.SendMailAsync(msg);
            }
            catch (Exception e)
            {
                failed[m.Id] = DateTime.UtcNow + RetryDelay;
                Console.Error.WriteLine($"mail {m.Id} to '{m.To}' not sent, retry in {RetryDelay.TotalSeconds:0} s: {e.Message} {e.InnerException?.Message}");
                continue;
            }
            failed.Remove(m.Id);
            await using var done = new NpgsqlCommand("UPDATE public.correo_cola SET enviado = now() WHERE id = @id", db);
            done.Parameters.AddWithValue("id", m.Id);
            await done.ExecuteNonQueryAsync();
            Console.WriteLine($"mail {m.Id} sent to {m.To}: {m.Subject}");
        }
    }

    static string Str(NpgsqlDataReader rd, int i) => rd.IsDBNull(i) ? "" : Convert.ToString(rd.GetValue(i)) ?? "";

    static IEnumerable<string> Addresses(string list) =>
        list.Split(';', ',').Select(a => a.Trim()).Where(a => a.Length > 0);
}
