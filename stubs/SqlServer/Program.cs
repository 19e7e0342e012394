// SQL Server stand-in: NOT SQL Server. A small TDS server on 127.0.0.1 that lets the export
// utility's System.Data.SqlClient code run where no SQL Server can be had. It answers PRELOGIN
// (no encryption) and LOGIN7 (any login), hands each SQL batch to PostgreSQL through Npgsql after a
// few text rewrites, and sends back the result sets (COLMETADATA, ROW, DONE) or an ERROR token.
// It does only what the program's own queries need; T-SQL procedural batches (the "with variants"
// export) are passed through, rejected by PostgreSQL and returned as errors.
// Usage: dotnet SqlServerStandIn.dll PORT "NPGSQL CONNECTION STRING"
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;

const int PacketSize = 4096;

var pgConnectionString = new NpgsqlConnectionStringBuilder(args[1]) { SearchPath = "dbo,public" }.ConnectionString;
using (var setup = new NpgsqlConnection(pgConnectionString))
{
    setup.Open();
    // T-SQL's string '+' and STUFF, which the product query uses.
    new NpgsqlCommand(@"
CREATE SCHEMA IF NOT EXISTS dbo;
CREATE OR REPLACE FUNCTION public.stuff(s text, start int, len int, r text) RETURNS text
    LANGUAGE sql IMMUTABLE AS $$ SELECT overlay(s placing r from start for len) $$;
DO $$ BEGIN
    IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprname = '+' AND oprleft = 'text'::regtype AND oprright = 'text'::regtype) THEN
        CREATE OPERATOR public.+ (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);
    END IF;
END $$;", setup).ExecuteNonQuery();
}

var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
listener.Start();
Console.WriteLine($"SQL Server stand-in listening on {listener.LocalEndpoint}");
while (true)
{
    var client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => Serve(client));
}

void Serve(TcpClient client)
{
    using var _ = client;
    using var pg = new NpgsqlConnection(pgConnectionString);
    var stream = client.GetStream();
    try
    {
        while (true)
        {
            var message = ReadMessage(stream, out byte type);
            switch (type)
            {
                case 0x12: Send(stream, PreloginResponse()); break;
                case 0x10: pg.Open(); Send(stream, LoginResponse()); break;
                case 0x01: Send(stream, RunBatch(pg, BatchText(message))); break;
                case 0x06: Send(stream, Done(0x0020, 0, 0)); break; // attention: acknowledge
                default: return;
            }
        }
    }
    catch (Exception ex) when (ex is IOException or SocketException)
    {
        // the client went away (EndOfStreamException included)
    }
}

// A TDS message is one or more packets; the last has status bit 0x01 (end of message).
static byte[] ReadMessage(Stream stream, out byte type)
{
    var message = new MemoryStream();
    var header = new byte[8];
    while (true)
    {
        stream.ReadExactly(header);
        type = header[0];
        var body = new byte[((header[2] << 8) | header[3]) - 8];
        stream.ReadExactly(body);
        message.Write(body);
        if ((header[1] & 0x01) != 0) return message.ToArray();
    }
}

static void Send(Stream stream, byte[] payload)
{
    byte packetId = 1;
    for (int offset = 0; offset == 0 || offset < payload.Length; offset += PacketSize - 8)
    {
        int length = Math.Min(PacketSize - 8, payload.Length - offset);
        bool last = offset + length >= payload.Length;
        var packet = new byte[length + 8];
        packet[0] = 0x04; // tabular result
        packet[1] = (byte)(last ? 0x01 : 0x00);
        packet[2] = (byte)((length + 8) >> 8);
        packet[3] = (byte)(length + 8);
        packet[6] = packetId++;
        Array.Copy(payload, offset, packet, 8, length);
        stream.Write(packet);
    }
}

// Options VERSION, ENCRYPTION (2 = not supported), INSTOPT and MARS, then their data.
static byte[] PreloginResponse()
{
    var data = new byte[] { 11, 0, 0, 0, 0, 0, /* encryption */ 2, /* instopt */ 0, /* mars */ 0 };
    var options = new (byte Token, int Length)[] { (0x00, 6), (0x01, 1), (0x02, 1), (0x04, 1) };
    var w = new MemoryStream();
    int offset = options.Length * 5 + 1;
    foreach (var (token, length) in options)
    {
        w.Write([token, (byte)(offset >> 8), (byte)offset, (byte)(length >> 8), (byte)length]);
        offset += length;
    }
    w.WriteByte(0xFF);
    w.Write(data);
    return w.ToArray();
}

static byte[] LoginResponse()
{
    var w = new MemoryStream();
    EnvChange(w, 1, "shop");
    EnvChange(w, 4, PacketSize.ToString());
    var ack = new MemoryStream();
    ack.WriteByte(1); // SQL_TSQL
    ack.Write([0x74, 0x00, 0x00, 0x04]); // TDS 7.4
    BVarChar(ack, "Microsoft SQL Server");
    ack.Write([11, 0, 0, 0]);
    w.WriteByte(0xAD);
    UShort(w, (int)ack.Length);
    ack.WriteTo(w);
    w.Write(Done(0, 0, 0));
    return w.ToArray();
}

static void EnvChange(MemoryStream w, byte type, string value)
{
    var body = new MemoryStream();
    body.WriteByte(type);
    BVarChar(body, value);
    BVarChar(body, value);
    w.WriteByte(0xE3);
    UShort(w, (int)body.Length);
    body.WriteTo(w);
}

// SQL batch: ALL_HEADERS (its total length in its first 4 bytes), then UTF-16LE text.
static string BatchText(byte[] message)
{
    int headers = BitConverter.ToInt32(message, 0);
    return Encoding.Unicode.GetString(message, headers, message.Length - headers);
}

// T-SQL that PostgreSQL reads otherwise: FOR XML PATH('') string concatenation, and string-literal
// column aliases ("x AS 'Name'", "t.x 'Name'"), leaving other string literals as they are.
static string Rewrite(string sql)
{
    sql = Regex.Replace(sql, @"\(\s*SELECT\s+(DISTINCT\s+)?([^()]+?)\s+FROM\s+([^()]+?)\s+FOR\s+XML\s+PATH\(''\)\s*\)",
        "(SELECT string_agg($1$2, '') FROM $3)", RegexOptions.IgnoreCase);
    return Regex.Replace(sql, @"'(?:[^']|'')*'|\bAS\s*'([^']*)'|(\w\.\w+)\s+'([^']*)'", m =>
        m.Groups[1].Success ? $"AS \"{m.Groups[1].Value}\""
        : m.Groups[2].Success ? $"{m.Groups[2].Value} AS \"{m.Groups[3].Value}\""
        : m.Value, RegexOptions.IgnoreCase);
}

static byte[] RunBatch(NpgsqlConnection pg, string sql)
{
    var w = new MemoryStream();
    try
    {
        using var command = new NpgsqlCommand(Rewrite(sql), pg);
        using var reader = command.ExecuteReader();
        do
        {
            if (reader.FieldCount == 0) continue;
            var columns = reader.GetColumnSchema();
            var types = columns.Select(column => reader.GetFieldType(column.ColumnOrdinal.Value)).ToArray();
            w.WriteByte(0x81); // COLMETADATA
            UShort(w, columns.Count);
            for (int i = 0; i < columns.Count; i++)
            {
                w.Write(new byte[4]); // user type
                UShort(w, 0x0001); // nullable
                w.Write(TypeInfo(types[i], columns[i].NumericPrecision, columns[i].NumericScale));
                BVarChar(w, columns[i].ColumnName);
            }
            long rows = 0;
            while (reader.Read())
            {
                w.WriteByte(0xD1); // ROW
                for (int i = 0; i < columns.Count; i++)
                    WriteValue(w, types[i], columns[i].NumericScale, reader.GetValue(i));
                rows++;
            }
            w.Write(Done(0x0011, 0xC1, rows)); // more, count; SELECT
        } while (reader.NextResult());
        w.Write(Done(0x0010, 0, Math.Max(reader.RecordsAffected, 0)));
    }
    catch (NpgsqlException ex)
    {
        w.SetLength(0);
        var error = new MemoryStream();
        error.Write(BitConverter.GetBytes(50000)); // number
        error.Write([1, 16]); // state, class
        UShort(error, ex.Message.Length);
        error.Write(Encoding.Unicode.GetBytes(ex.Message));
        BVarChar(error, "SqlServerStandIn");
        BVarChar(error, "");
        error.Write(BitConverter.GetBytes(1)); // line
        w.WriteByte(0xAA);
        UShort(w, (int)error.Length);
        error.WriteTo(w);
        w.Write(Done(0x0002, 0, 0));
    }
    return w.ToArray();
}

// NVARCHAR(4000), INTN(4), DECIMALN(17), BITN, DATETIMN(8) or FLTN(8), by the column's .NET type.
static byte[] TypeInfo(Type type, int? precision, int? scale)
{
    if (type == typeof(short) || type == typeof(int) || type == typeof(long)) return [0x26, 4];
    if (type == typeof(decimal)) return [0x6A, 17, (byte)(precision ?? 38), (byte)(scale ?? 6)];
    if (type == typeof(bool) || type == typeof(BitArray)) return [0x68, 1];
    if (type == typeof(DateTime)) return [0x6F, 8];
    if (type == typeof(double) || type == typeof(float)) return [0x6D, 8];
    return [0xE7, 0x40, 0x1F, 0x09, 0x04, 0xD0, 0x00, 0x34]; // max 8000 bytes, Latin1_General collation
}

static void WriteValue(MemoryStream w, Type type, int? scale, object value)
{
    bool isNull = value is DBNull;
    if (type == typeof(short) || type == typeof(int) || type == typeof(long))
    {
        w.WriteByte((byte)(isNull ? 0 : 4));
        if (!isNull) w.Write(BitConverter.GetBytes(Convert.ToInt32(value)));
    }
    else if (type == typeof(decimal))
    {
        w.WriteByte((byte)(isNull ? 0 : 17));
        if (isNull) return;
        var d = (decimal)value;
        var magnitude = new BigInteger(Math.Round(Math.Abs(d) * (decimal)Math.Pow(10, scale ?? 6)));
        w.WriteByte((byte)(d < 0 ? 0 : 1));
        var bytes = new byte[16];
        magnitude.TryWriteBytes(bytes, out _, isUnsigned: true);
        w.Write(bytes);
    }
    else if (type == typeof(bool) || type == typeof(BitArray))
    {
        w.WriteByte((byte)(isNull ? 0 : 1));
        if (!isNull) w.WriteByte((byte)((value is BitArray bits ? bits[0] : (bool)value) ? 1 : 0));
    }
    else if (type == typeof(DateTime))
    {
        w.WriteByte((byte)(isNull ? 0 : 8));
        if (isNull) return;
        var t = (DateTime)value;
        w.Write(BitConverter.GetBytes((t.Date - new DateTime(1900, 1, 1)).Days));
        w.Write(BitConverter.GetBytes((uint)Math.Round(t.TimeOfDay.TotalMilliseconds * 0.3)));
    }
    else if (type == typeof(double) || type == typeof(float))
    {
        w.WriteByte((byte)(isNull ? 0 : 8));
        if (!isNull) w.Write(BitConverter.GetBytes(Convert.ToDouble(value)));
    }
    else if (isNull)
    {
        UShort(w, 0xFFFF);
    }
    else
    {
        var text = Encoding.Unicode.GetBytes(value.ToString());
        UShort(w, text.Length);
        w.Write(text);
    }
}

static byte[] Done(int status, int command, long rows)
{
    var w = new MemoryStream();
    w.WriteByte(0xFD);
    UShort(w, status);
    UShort(w, command);
    w.Write(BitConverter.GetBytes(rows));
    return w.ToArray();
}

static void UShort(Stream w, int value) => w.Write([(byte)value, (byte)(value >> 8)]);

static void BVarChar(Stream w, string value)
{
    w.WriteByte((byte)value.Length);
    w.Write(Encoding.Unicode.GetBytes(value));
}
