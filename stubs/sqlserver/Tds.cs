// Stand-in for Microsoft SQL Server: a minimal TDS 7.4 server that runs each batch on PostgreSQL.
// This file: TDS wire encoding (packets, tokens, data types) and decoding of client requests.
using System.Buffers.Binary;
using System.Globalization;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

/// <summary>One client message, reassembled from its packets.</summary>
sealed record TdsMessage(byte Type, byte Status, byte[] Data);

static class TdsConst
{
    public const byte PktSqlBatch = 0x01, PktRpc = 0x03, PktReply = 0x04, PktAttention = 0x06,
        PktTransactionManager = 0x0E, PktLogin7 = 0x10, PktPrelogin = 0x12;
    public const byte StatusLast = 0x01, StatusResetConnection = 0x08;
    public const byte TokDone = 0xFD, TokDoneProc = 0xFE, TokDoneInProc = 0xFF;
    public const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
    /// <summary>SQL_Latin1_General_CP1_CI_AS.</summary>
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
}

/// <summary>The TDS type a result column is sent as.</summary>
enum ColKind { Int, Bit, Float, Decimal, DateTime, Binary, Text }

sealed class ColumnInfo
{
    public string Name;
    public ColKind Kind;
    public int Size;   // bytes for Int / Float
    public int Scale;  // for Decimal
}

/// <summary>A growable little-endian output buffer holding TDS tokens.</summary>
sealed class TdsWriter
{
    public byte[] Buf = new byte[16384];
    public int Len;

    void Need(int n) { if (Len + n > Buf.Length) Array.Resize(ref Buf, Math.Max(Buf.Length * 2, Len + n)); }
    public void U8(int v) { Need(1); Buf[Len++] = (byte)v; }
    public void U16(int v) { Need(2); BinaryPrimitives.WriteUInt16LittleEndian(Buf.AsSpan(Len), (ushort)v); Len += 2; }
    public void I32(int v) { Need(4); BinaryPrimitives.WriteInt32LittleEndian(Buf.AsSpan(Len), v); Len += 4; }
    public void U32(uint v) { Need(4); BinaryPrimitives.WriteUInt32LittleEndian(Buf.AsSpan(Len), v); Len += 4; }
    public void U64(ulong v) { Need(8); BinaryPrimitives.WriteUInt64LittleEndian(Buf.AsSpan(Len), v); Len += 8; }
    public void Bytes(ReadOnlySpan<byte> b) { Need(b.Length); b.CopyTo(Buf.AsSpan(Len)); Len += b.Length; }
    public void Utf16(string s) => Bytes(Encoding.Unicode.GetBytes(s));
    public void BVarChar(string s) { s ??= ""; if (s.Length > 255) s = s[..255]; U8(s.Length); Utf16(s); }
    public void UsVarChar(string s) { s ??= ""; if (s.Length > 65535) s = s[..65535]; U16(s.Length); Utf16(s); }
    public void BVarByte(ReadOnlySpan<byte> b) { U8(b.Length); Bytes(b); }

    /// <summary>Drops the first n bytes (already sent).</summary>
    public void Consume(int n) { Buffer.BlockCopy(Buf, n, Buf, 0, Len - n); Len -= n; }

    /// <summary>Writes a token whose body is preceded by a USHORT length.</summary>
    void Sized(byte token, Action body)
    {
        U8(token);
        int at = Len;
        U16(0);
        body();
        BinaryPrimitives.WriteUInt16LittleEndian(Buf.AsSpan(at), (ushort)(Len - at - 2));
    }

    // ---- tokens -------------------------------------------------------------------------

    public void Done(byte token, ushort status, ushort curCmd, long count)
    {
        U8(token); U16(status); U16(curCmd); U64((ulong)Math.Max(0, count));
    }

    public void Error(int number, byte cls, string message, string server) => Sized(0xAA, () =>
    {
        // State is always 1, the procedure name empty and the line number 1, where SQL Server
        // sends the error's own state, procedure name and line.
        I32(number); U8(1); U8(cls); UsVarChar(message); BVarChar(server); BVarChar(""); I32(1);
    });

    public void EnvChangeString(byte type, string newValue, string oldValue) =>
        Sized(0xE3, () => { U8(type); BVarChar(newValue); BVarChar(oldValue); });

    public void EnvChangeBytes(byte type, ReadOnlySpan<byte> newValue, ReadOnlySpan<byte> oldValue)
    {
        var n = newValue.ToArray(); var o = oldValue.ToArray();
        Sized(0xE3, () => { U8(type); BVarByte(n); BVarByte(o); });
    }

    public void LoginAck() => Sized(0xAD, () =>
    {
        U8(1);                                   // interface: SQL
        // Always reports TDS 7.4, a fixed program name and the version bytes 15.0.2000, whatever
        // the client asked for in LOGIN7; SQL Server answers with the TDS version it agreed on and
        // its own build.
        Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 }); // TDS 7.4
        BVarChar("Microsoft SQL Server");
        Bytes(new byte[] { 15, 0, 0x07, 0xD0 });   // 15.0.2000
    });

    public void ReturnStatus(int value) { U8(0x79); I32(value); }

    public void ColMetadata(IReadOnlyList<ColumnInfo> cols)
    {
        U8(0x81); U16(cols.Count);
        foreach (var c in cols)
        {
            U32(0);      // user type
            // Every column is flagged only as nullable, even where its source column is not, while
            // SQL Server sends each column's own nullability, identity and updatable flags.
            U16(0x0001); // flags: nullable
            switch (c.Kind)
            {
                case ColKind.Int: U8(0x26); U8(c.Size); break;
                case ColKind.Bit: U8(0x68); U8(1); break;
                case ColKind.Float: U8(0x6D); U8(c.Size); break;
                // Decimals always go out as precision 38 in 17 bytes, whatever precision the
                // column was declared with; SQL Server sends the declared precision.
                case ColKind.Decimal: U8(0x6A); U8(17); U8(38); U8(c.Scale); break;
                case ColKind.DateTime: U8(0x6F); U8(8); break;
                case ColKind.Binary: U8(0xA5); U16(0xFFFF); break;              // VARBINARY(MAX)
                // Every other kind, text included, goes out as NVARCHAR(MAX) with this one fixed
                // collation, not with the declared type, length and collation that SQL Server
                // would report.
                default: U8(0xE7); U16(0xFFFF); Bytes(TdsConst.Collation); break; // NVARCHAR(MAX)
            }
            BVarChar(c.Name);
        }
    }

    public void Row(IReadOnlyList<ColumnInfo> cols, object[] values)
    {
        U8(0xD1);
        for (int i = 0; i < cols.Count; i++) Value(cols[i], values[i]);
    }

    void Value(ColumnInfo c, object v)
    {
        if (v == null)
        {
            if (c.Kind is ColKind.Text or ColKind.Binary) U64(ulong.MaxValue); // PLP null
            else U8(0);
            return;
        }
        switch (c.Kind)
        {
            case ColKind.Int:
                long l = Convert.ToInt64(v, CultureInfo.InvariantCulture);
                U8(c.Size);
                if (c.Size == 2) U16((ushort)(short)l); else if (c.Size == 4) I32((int)l); else U64((ulong)l);
                break;
            case ColKind.Bit: U8(1); U8((bool)v ? 1 : 0); break;
            case ColKind.Float:
                if (c.Size == 4) { U8(4); U32(BitConverter.SingleToUInt32Bits(Convert.ToSingle(v))); }
                else { U8(8); U64(BitConverter.DoubleToUInt64Bits(Convert.ToDouble(v))); }
                break;
            case ColKind.Decimal: DecimalValue(Convert.ToDecimal(v, CultureInfo.InvariantCulture), c.Scale); break;
            case ColKind.DateTime: DateTimeValue((DateTime)v); break;
            case ColKind.Binary: Plp((byte[])v); break;
            default: Plp(Encoding.Unicode.GetBytes(TextOf(v))); break;
        }
    }

    void Plp(byte[] data)
    {
        U64((ulong)data.Length);
        if (data.Length > 0) { U32((uint)data.Length); Bytes(data); }
        U32(0); // terminator
    }

    void DecimalValue(decimal d, int scale)
    {
        int[] bits = decimal.GetBits(d);
        int valueScale = (bits[3] >> 16) & 0xFF;
        var mag = new BigInteger((uint)bits[0]) | (new BigInteger((uint)bits[1]) << 32) | (new BigInteger((uint)bits[2]) << 64);
        if (scale >= valueScale) mag *= BigInteger.Pow(10, scale - valueScale);
        else mag = BigInteger.Divide(mag, BigInteger.Pow(10, valueScale - scale));
        var b = new byte[16];
        mag.TryWriteBytes(b, out _, isUnsigned: true, isBigEndian: false);
        U8(17); U8(bits[3] < 0 && !mag.IsZero ? 0 : 1); Bytes(b);
    }

    static readonly DateTime Epoch1900 = new(1900, 1, 1);

    void DateTimeValue(DateTime dt)
    {
        if (dt.Kind == DateTimeKind.Utc) dt = dt.ToLocalTime();
        int days = (dt.Date - Epoch1900).Days;
        long ticks = (long)Math.Round(dt.TimeOfDay.Ticks / (TimeSpan.TicksPerSecond / 300.0));
        if (ticks >= 300L * 86400) { days++; ticks = 0; }
        U8(8); I32(days); U32((uint)ticks);
    }

    /// <summary>Text form of a value sent as NVARCHAR.</summary>
    public static string TextOf(object v) => v switch
    {
        string s => s,
        char[] cs => new string(cs),
        System.Collections.IEnumerable e => "{" + string.Join(",", e.Cast<object>().Select(x => x == null ? "NULL" : TextOf(x))) + "}",
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        _ => v.ToString(),
    };
}

/// <summary>Reads the little-endian fields of a client message.</summary>
sealed class TdsReader
{
    readonly byte[] d;
    public int Pos;
    public TdsReader(byte[] data, int pos = 0) { d = data; Pos = pos; }
    public int Left => d.Length - Pos;
    public int U8() => d[Pos++];
    public int U16() { int v = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(Pos)); Pos += 2; return v; }
    public int I32() { int v = BinaryPrimitives.ReadInt32LittleEndian(d.AsSpan(Pos)); Pos += 4; return v; }
    public uint U32() { uint v = BinaryPrimitives.ReadUInt32LittleEndian(d.AsSpan(Pos)); Pos += 4; return v; }
    public ulong U64() { ulong v = BinaryPrimitives.ReadUInt64LittleEndian(d.AsSpan(Pos)); Pos += 8; return v; }
    public byte[] Bytes(int n) { var b = d.AsSpan(Pos, n).ToArray(); Pos += n; return b; }
    public string Utf16(int chars) { var s = Encoding.Unicode.GetString(d, Pos, chars * 2); Pos += chars * 2; return s; }
    public string BVarChar() => Utf16(U8());

    /// <summary>Skips ALL_HEADERS (its first DWORD is its total length).</summary>
    public void SkipAllHeaders() { int total = BinaryPrimitives.ReadInt32LittleEndian(d.AsSpan(Pos)); Pos += total; }

    static readonly DateTime Epoch1900 = new(1900, 1, 1);

    /// <summary>Reads one RPC parameter (TYPE_INFO followed by its value) as a .NET value (null for NULL).</summary>
    public object ParamValue()
    {
        int type = U8();
        switch (type)
        {
            case 0x30: return (byte)U8();                       // INT1
            case 0x34: return (short)U16();                     // INT2
            case 0x38: return I32();                            // INT4
            case 0x7F: return (long)U64();                      // INT8
            case 0x32: return U8() != 0;                        // BIT
            case 0x3B: return BitConverter.UInt32BitsToSingle(U32()); // REAL
            case 0x3E: return BitConverter.UInt64BitsToDouble(U64()); // FLOAT
            case 0x3D: return OldDateTime(Bytes(8));            // DATETIME
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
            {
                U8(); // max length
                int len = U8();
                if (len == 0) return null;
                byte[] b = Bytes(len);
                return type switch
                {
                    0x26 => len switch { 1 => (object)b[0], 2 => BitConverter.ToInt16(b), 4 => BitConverter.ToInt32(b), _ => BitConverter.ToInt64(b) },
                    0x68 => b[0] != 0,
                    0x6D => len == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b),
                    0x6E => len == 4 ? BitConverter.ToInt32(b) / 10000m : (((long)BitConverter.ToInt32(b, 0) << 32) | BitConverter.ToUInt32(b, 4)) / 10000m,
                    0x6F => OldDateTime(b),
                    _ => new Guid(b),
                };
            }
            case 0x6A: case 0x6C:                               // DECIMALN / NUMERICN
            {
                U8(); U8(); int scale = U8();
                int len = U8();
                if (len == 0) return null;
                bool negative = U8() == 0;
                var mag = new BigInteger(Bytes(len - 1), isUnsigned: true);
                // A value past the scale or range of .NET decimal loses trailing digits here, one
                // division by 10 per step; a scale of 30 is divided twice and ends at 28. SQL
                // Server keeps up to 38 digits.
                while (scale > 0 && (scale > 28 || mag > new BigInteger(decimal.MaxValue))) { mag /= 10; scale--; }
                decimal v = decimal.Divide((decimal)mag, Pow10(scale));
                return negative ? -v : v;
            }
            case 0x28:                                          // DATE
            {
                int len = U8();
                return len == 0 ? null : DateTime.MinValue.AddDays(Int24());
            }
            case 0x2A:                                          // DATETIME2
            {
                int scale = U8(); int len = U8();
                if (len == 0) return null;
                byte[] t = Bytes(len - 3);
                var tb = new byte[8]; t.CopyTo(tb, 0);
                long ticks = BitConverter.ToInt64(tb) * (long)Math.Pow(10, 7 - scale);
                return DateTime.MinValue.AddDays(Int24()).AddTicks(ticks);
            }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
            {
                int max = U16();
                bool binary = type is 0xA5 or 0xAD, unicode = type is 0xE7 or 0xEF;
                if (!binary) Bytes(5); // collation
                byte[] b;
                if (max == 0xFFFF) b = Plp();
                else { int len = U16(); b = len == 0xFFFF ? null : Bytes(len); }
                if (b == null || binary) return b;
                return unicode ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b);
            }
            case 0x63: case 0x23: case 0x22:                     // NTEXT / TEXT / IMAGE
            {
                I32();
                if (type != 0x22) Bytes(5);
                int len = I32();
                if (len < 0) return null;
                byte[] b = Bytes(len);
                return type == 0x63 ? Encoding.Unicode.GetString(b) : type == 0x23 ? Encoding.Latin1.GetString(b) : b;
            }
            // Parameter types not listed above, such as TIME, DATETIMEOFFSET, XML, sql_variant or
            // table-valued parameters, end here with an exception, while SQL Server accepts them.
            default: throw new NotSupportedException($"RPC parameter type 0x{type:X2} is not supported by the stand-in");
        }
    }

    static decimal Pow10(int n) { decimal p = 1; for (int i = 0; i < n; i++) p *= 10; return p; }
    int Int24() { int v = d[Pos] | d[Pos + 1] << 8 | d[Pos + 2] << 16; Pos += 3; return v; }

    static DateTime OldDateTime(byte[] b) => b.Length == 4
        ? Epoch1900.AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2))
        : Epoch1900.AddDays(BitConverter.ToInt32(b, 0)).AddTicks((long)Math.Round(BitConverter.ToUInt32(b, 4) * (TimeSpan.TicksPerSecond / 300.0)));

    byte[] Plp()
    {
        ulong total = U64();
        if (total == ulong.MaxValue) return null;
        var ms = new MemoryStream();
        for (uint chunk; (chunk = U32()) != 0;) ms.Write(Bytes((int)chunk));
        return ms.ToArray();
    }
}
