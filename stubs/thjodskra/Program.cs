// Stand-in for the national registry's SQL Server (database AMFIL2), for tests on this machine.
// A minimal TDS 7.4 server (MS-TDS) on 127.0.0.1:14330, enough for System.Data.SqlClient with Encrypt=false:
// PRELOGIN (encryption NOT_SUP), LOGIN7 (any account), SQL batch, RPC sp_executesql, ATTENTION.
// Each query is rewritten from T-SQL to MariaDB SQL and run against the MariaDB database AMFIL2
// (stubs/thjodskra/amfil2.sql); every column comes back as NVARCHAR, errors as an ERROR token.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;

/// <summary>
/// Each accepted connection is served on its own task, which reads whole TDS messages, dispatches
/// them by message type and writes each reply back split into packets of the size agreed at login.
/// SQL batches and sp_executesql calls share one path: the text is rewritten into MariaDB SQL, a
/// fresh MariaDB connection is opened for that request, and every result set is turned into reply
/// tokens. Rewrite and MariaDB failures come back to the client as an error token, while the
/// connection stays open for the next message.
/// </summary>
static class Thjodskra
{
    static readonly Encoding U = Encoding.Unicode;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
    static string MyConn = "Server=127.0.0.1;Port=3306;User ID=geymir;Password=geymir;Database=AMFIL2;CharSet=utf8mb4;SslMode=None";

    static async Task Main(string[] args)
    {
        int port = 14330;
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"thjodskra stand-in: TDS on 127.0.0.1:{port} -> MariaDB AMFIL2");
        while (true)
        {
            var client = await listener.AcceptTcpClientAsync();
            _ = Task.Run(() => Serve(client));
        }
    }

    static void Serve(TcpClient client)
    {
        int packetSize = 4096;
        try
        {
            using var s = client.GetStream();
            while (true)
            {
                var (type, data) = ReadMessage(s);
                if (type == 0x12) Send(s, PreLoginReply(), packetSize);
                else if (type == 0x10) Send(s, LoginReply(data, ref packetSize), packetSize);
                else if (type == 0x01) Send(s, Run(BatchText(data), null), packetSize);
                else if (type == 0x03) Send(s, Rpc(data), packetSize);
                else if (type == 0x06) Send(s, Done(0xFD, 0x20, 0, 0), packetSize);
                else Send(s, Error($"TDS message type 0x{type:X2} is not supported by the stand-in", 0xFD), packetSize);
            }
        }
        catch (EndOfStreamException) { }
        catch (IOException) { }
        catch (Exception e) { Console.WriteLine(e); }
        finally { client.Dispose(); }
    }

    // ---- packets: 8-byte header (type, status, length BE, spid, packet id, window); status bit 0 = end of message
    static (byte, byte[]) ReadMessage(Stream s)
    {
        var body = new MemoryStream();
        var h = new byte[8];
        while (true)
        {
            s.ReadExactly(h);
            var part = new byte[(h[2] << 8 | h[3]) - 8];
            s.ReadExactly(part);
            body.Write(part);
            if ((h[1] & 1) != 0) return (h[0], body.ToArray());
        }
    }

    static void Send(Stream s, byte[] data, int packetSize)
    {
        int chunk = packetSize - 8, id = 1;
        for (int off = 0; off == 0 || off < data.Length; off += chunk)
        {
            int n = Math.Min(chunk, data.Length - off);
            bool last = off + n >= data.Length;
            var p = new byte[n + 8];
            p[0] = 0x04; p[1] = (byte)(last ? 1 : 0); p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8);
            p[4] = 0; p[5] = 0x33; p[6] = (byte)id++;
            Array.Copy(data, off, p, 8, n);
            s.Write(p);
            if (last) break;
        }
        s.Flush();
    }

    // ---- PRELOGIN: VERSION, ENCRYPTION = NOT_SUP, INSTOPT = 0, MARS = 0
    static byte[] PreLoginReply()
    {
        byte[][] opts = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[] { 0 } };
        byte[] tokens = { 0, 1, 2, 4 };
        var w = new BinaryWriter(new MemoryStream());
        int off = opts.Length * 5 + 1;
        for (int i = 0; i < opts.Length; i++)
        {
            w.Write(tokens[i]); w.Write((byte)(off >> 8)); w.Write((byte)off); w.Write((byte)0); w.Write((byte)opts[i].Length);
            off += opts[i].Length;
        }
        w.Write((byte)0xFF);
        foreach (var o in opts) w.Write(o);
        return ((MemoryStream)w.BaseStream).ToArray();
    }

    // ---- LOGIN7: any account is let in; answer ENVCHANGE (database, collation, packet size), LOGINACK, DONE
    static byte[] LoginReply(byte[] d, ref int packetSize)
    {
        int asked = BitConverter.ToInt32(d, 8);
        if (asked >= 512 && asked <= 32767) packetSize = asked;
        string db = U.GetString(d, BitConverter.ToUInt16(d, 68), BitConverter.ToUInt16(d, 70) * 2);
        string user = U.GetString(d, BitConverter.ToUInt16(d, 40), BitConverter.ToUInt16(d, 42) * 2);
        Console.WriteLine($"login {user} database {db}");
        var w = new BinaryWriter(new MemoryStream());
        EnvChange(w, 1, BVar(db == "" ? "AMFIL2" : db), BVar("master"));
        EnvChange(w, 7, [(byte)5, .. Collation], [0]);
        EnvChange(w, 4, BVar(packetSize.ToString()), BVar("4096"));
        byte[] prog = BVar("Microsoft SQL Server");
        w.Write((byte)0xAD); w.Write((ushort)(1 + 4 + prog.Length + 4));
        w.Write((byte)1); w.Write(new byte[] { 0x74, 0, 0, 4 }); w.Write(prog); w.Write(new byte[] { 15, 0, 0x07, 0xD0 });
        w.Write(Done(0xFD, 0, 0, 0));
        return ((MemoryStream)w.BaseStream).ToArray();
    }

    static void EnvChange(BinaryWriter w, byte type, byte[] now, byte[] old)
    {
        w.Write((byte)0xE3); w.Write((ushort)(1 + now.Length + old.Length)); w.Write(type); w.Write(now); w.Write(old);
    }

    static byte[] BVar(string v) => [(byte)v.Length, .. U.GetBytes(v)];

    static byte[] Done(byte token, ushort status, ushort cmd, long rows)
    {
        var b = new byte[13];
        b[0] = token; BitConverter.GetBytes(status).CopyTo(b, 1); BitConverter.GetBytes(cmd).CopyTo(b, 3); BitConverter.GetBytes(rows).CopyTo(b, 5);
        return b;
    }

    static byte[] Error(string msg, byte doneToken, int number = 50000)
    {
        Console.WriteLine("error: " + msg);
        var w = new BinaryWriter(new MemoryStream());
        byte[] text = U.GetBytes(msg), server = BVar("thjodskra");
        w.Write((byte)0xAA); w.Write((ushort)(4 + 1 + 1 + 2 + text.Length + server.Length + 1 + 4));
        w.Write(number); w.Write((byte)1); w.Write((byte)16);
        w.Write((ushort)msg.Length); w.Write(text); w.Write(server); w.Write((byte)0); w.Write(1);
        w.Write(Done(doneToken, 2, 0, 0));
        return ((MemoryStream)w.BaseStream).ToArray();
    }

    // ---- SQL batch: ALL_HEADERS then the UCS-2 text
    static string BatchText(byte[] d)
    {
        int h = BitConverter.ToInt32(d, 0);
        return U.GetString(d, h, d.Length - h);
    }

    // ---- RPC: only sp_executesql (ProcID 10 or by name): @stmt, @params, then the named values
    static byte[] Rpc(byte[] d)
    {
        int p = BitConverter.ToInt32(d, 0);
        int nameLen = BitConverter.ToUInt16(d, p); p += 2;
        string proc = "sp_executesql";
        if (nameLen == 0xFFFF) { if (BitConverter.ToUInt16(d, p) != 10) proc = "procid " + BitConverter.ToUInt16(d, p); p += 2; }
        else { proc = U.GetString(d, p, nameLen * 2); p += nameLen * 2; }
        p += 2; // option flags
        if (!proc.EndsWith("sp_executesql", StringComparison.OrdinalIgnoreCase))
            return Error($"The stand-in runs only sp_executesql, not {proc}", 0xFE);
        var values = new List<(string, object)>();
        try
        {
            while (p < d.Length)
            {
                string name = U.GetString(d, p + 1, d[p] * 2); p += 1 + d[p] * 2;
                p++; // status flags
                values.Add((name, ReadValue(d, ref p)));
            }
        }
        catch (Exception e) { return Error("Cannot read the RPC parameters: " + e.Message, 0xFE); }
        if (values.Count == 0 || values[0].Item2 is not string stmt) return Error("sp_executesql without a statement", 0xFE);
        var args = values.Skip(2).ToDictionary(v => v.Item1.TrimStart('@'), v => v.Item2, StringComparer.OrdinalIgnoreCase);
        return Run(stmt, args);
    }

    static object ReadValue(byte[] d, ref int p)
    {
        byte type = d[p++];
        switch (type)
        {
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: // NVARCHAR, NCHAR, VARCHAR, CHAR
            {
                int max = BitConverter.ToUInt16(d, p); p += 2 + 5;
                var enc = type == 0xE7 || type == 0xEF ? U : Encoding.Latin1;
                if (max != 0xFFFF)
                {
                    int len = BitConverter.ToUInt16(d, p); p += 2;
                    if (len == 0xFFFF) return null;
                    p += len; return enc.GetString(d, p - len, len);
                }
                long total = BitConverter.ToInt64(d, p); p += 8; // PLP: chunks ended by a zero length
                if (total == -1) return null;
                var buf = new MemoryStream();
                for (int n; (n = BitConverter.ToInt32(d, p)) != 0; p += 4 + n) buf.Write(d, p + 4, n);
                p += 4;
                return enc.GetString(buf.ToArray());
            }
            case 0x63: case 0x23: // NTEXT, TEXT
            {
                p += 4 + 5;
                int len = BitConverter.ToInt32(d, p); p += 4;
                if (len == -1) return null;
                p += len; return (type == 0x63 ? U : Encoding.Latin1).GetString(d, p - len, len);
            }
            case 0x26: // INTN
            {
                p++; int len = d[p++];
                long v = len == 1 ? d[p] : len == 2 ? BitConverter.ToInt16(d, p) : len == 4 ? BitConverter.ToInt32(d, p) : len == 8 ? BitConverter.ToInt64(d, p) : 0;
                p += len; return len == 0 ? null : v;
            }
            // Parameters of any type other than the character, text and integer types above are
            // refused here, although SQL Server accepts them with sp_executesql.
            default: throw new NotSupportedException($"parameter type 0x{type:X2}");
        }
    }

    // ---- T-SQL -> MariaDB SQL: drop the .dbo schema, a + b string joins -> CONCAT, [x] -> `x`, @p -> quoted value
    const string Operand = @"(?:@\w+|N?'(?:[^']|'')*')";
    static string Rewrite(string sql, Dictionary<string, object> args)
    {
        sql = Regex.Replace(sql, @"(\[?\w+\]?)\.\[?dbo\]?\.", "$1.", RegexOptions.IgnoreCase);
        sql = Regex.Replace(sql, $@"{Operand}(?:\s*\+\s*{Operand})+",
            m => "CONCAT(" + string.Join(", ", Regex.Matches(m.Value, Operand).Select(o => o.Value)) + ")");
        return Regex.Replace(sql, @"N?'((?:[^']|'')*)'|\[([^\]]*)\]|@(\w+)", m =>
            m.Groups[1].Success ? "'" + m.Groups[1].Value.Replace("\\", "\\\\") + "'"
            : m.Groups[2].Success ? "`" + m.Groups[2].Value + "`"
            : args == null || !args.TryGetValue(m.Groups[3].Value, out var v) ? m.Value
            : v == null ? "NULL"
            : v is string str ? "'" + MySqlHelper.EscapeString(str) + "'"
            : Convert.ToString(v, CultureInfo.InvariantCulture));
    }

    // ---- run on MariaDB; each result set -> COLMETADATA (NVARCHAR columns), ROWs, DONE/DONEINPROC
    static byte[] Run(string tsql, Dictionary<string, object> args)
    {
        bool rpc = args != null;
        byte final = rpc ? (byte)0xFE : (byte)0xFD;
        string sql;
        try { sql = Rewrite(tsql, args); }
        catch (Exception e) { return Error("Cannot rewrite the query: " + e.Message, final); }
        Console.WriteLine("query: " + sql);
        var w = new BinaryWriter(new MemoryStream());
        try
        {
            using var cn = new MySqlConnection(MyConn);
            cn.Open();
            using var r = new MySqlCommand(sql, cn).ExecuteReader();
            do
            {
                if (r.FieldCount == 0) continue;
                w.Write((byte)0x81); w.Write((ushort)r.FieldCount);
                for (int i = 0; i < r.FieldCount; i++)
                {
                    w.Write(0); w.Write((ushort)1); // user type, flags: nullable
                    w.Write((byte)0xE7); w.Write((ushort)8000); w.Write(Collation);
                    string name = r.GetName(i);
                    w.Write(BVar(name.Length > 128 ? name[..128] : name));
                }
                long rows = 0;
                while (r.Read())
                {
                    w.Write((byte)0xD1);
                    for (int i = 0; i < r.FieldCount; i++)
                    {
                        if (r.IsDBNull(i)) { w.Write((ushort)0xFFFF); continue; }
                        object o = r.GetValue(i);
                        string v = o is DateTime t ? t.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
                            : Convert.ToString(o, CultureInfo.InvariantCulture);
                        // Longer values are cut to 4000 characters to fit the declared 8000-byte
                        // NVARCHAR columns, while SQL Server returns the whole value.
                        if (v.Length > 4000) v = v[..4000];
                        w.Write((ushort)(v.Length * 2)); w.Write(U.GetBytes(v));
                    }
                    rows++;
                }
                w.Write(Done(rpc ? (byte)0xFF : (byte)0xFD, 0x11, 0xC1, rows)); // DONE_MORE | DONE_COUNT, SELECT
            } while (r.NextResult());
            int affected = r.RecordsAffected;
            if (rpc) { w.Write((byte)0x79); w.Write(0); } // RETURNSTATUS 0
            w.Write(Done(final, (ushort)(affected > 0 ? 0x10 : 0), 0, Math.Max(affected, 0)));
        }
        catch (MySqlException e) { return Error(e.Message, final, 50000 + e.Number); }
        return ((MemoryStream)w.BaseStream).ToArray();
    }
}
