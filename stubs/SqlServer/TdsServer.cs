// Stands in for Microsoft SQL Server, which can't be had here: the part of TDS 7.4 that
// System.Data.SqlClient uses with Encrypt=False (PRELOGIN without TLS, LOGIN7, SQL batches, RPC
// sp_executesql), handing the SQL to SqlEngine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SqlServerStandIn
{
    public sealed class TdsServer
    {
        private const int PacketSize = 4096;
        private const byte Batch = 0x01, Rpc = 0x03, TabularResult = 0x04, Attention = 0x06, Login7 = 0x10, PreLogin = 0x12;
        private const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private readonly SqlEngine _engine;
        private TcpListener _listener;

        public TdsServer(SqlEngine engine) => _engine = engine;

        /// <summary>Listens on 127.0.0.1; port 0 takes a free port. Returns the port.</summary>
        public int Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            _ = Task.Run(AcceptLoop);
            return ((IPEndPoint)_listener.LocalEndpoint).Port;
        }

        public void Stop() => _listener.Stop();

        private async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = await _listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            using var _ = client;
            using var stream = client.GetStream();
            string database = "master";
            try
            {
                while (ReadMessage(stream, out byte type, out byte[] payload))
                {
                    var w = new TokenWriter();
                    switch (type)
                    {
                        case PreLogin: WritePreLoginResponse(w); break;
                        // The database is chosen only here, at login. The real server also
                        // switches it on USE and reports the switch with ENVCHANGE.
                        case Login7: database = WriteLoginResponse(w, payload); break;
                        case Batch: RunBatch(w, database, new PayloadReader(payload, true).UnicodeRest(), new(), false); break;
                        case Rpc: RunRpc(w, database, payload); break;
                        // Messages are handled one at a time, so by the time an attention is read,
                        // the batch it was meant to stop has already run and been answered. The
                        // real server stops the batch in progress.
                        case Attention: w.Done(0xFD, DoneAttention, 0, 0); break;
                        // Any other message type closes the connection, including the
                        // transaction-manager request that SqlClient sends for BeginTransaction,
                        // which the real server serves.
                        default: return;
                    }
                    WriteMessage(stream, w.ToArray());
                }
            }
            catch (IOException) { }
        }

        private static bool ReadMessage(Stream stream, out byte type, out byte[] payload)
        {
            var body = new MemoryStream();
            var header = new byte[8];
            type = 0;
            payload = null;
            while (true)
            {
                if (!ReadExactly(stream, header))
                    return false;
                type = header[0];
                var data = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadExactly(stream, data))
                    return false;
                body.Write(data);
                if ((header[1] & 0x01) != 0)
                    break;
            }
            payload = body.ToArray();
            return true;
        }

        private static bool ReadExactly(Stream stream, byte[] buffer)
        {
            for (int read = 0; read < buffer.Length;)
            {
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n == 0)
                    return false;
                read += n;
            }
            return true;
        }

        private static void WriteMessage(Stream stream, byte[] data)
        {
            byte packetId = 1;
            int offset = 0;
            do
            {
                int length = Math.Min(PacketSize - 8, data.Length - offset);
                bool last = offset + length == data.Length;
                int total = length + 8;
                // Every header byte apart from type, status, length and packet id is written as
                // zero, so the SPID field is always 0, where the real server puts the session's
                // id.
                stream.Write(new byte[] { TabularResult, (byte)(last ? 1 : 0), (byte)(total >> 8), (byte)total, 0, 0, packetId++, 0 });
                stream.Write(data, offset, length);
                offset += length;
            } while (offset < data.Length);
            stream.Flush();
        }

        /// <summary>Answers that encryption is not supported, so no TLS is negotiated.</summary>
        private static void WritePreLoginResponse(TokenWriter w)
        {
            byte[][] options = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, Array.Empty<byte>(), new byte[] { 0 } };
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                w.U8((byte)i);
                w.U16BE((ushort)offset);
                w.U16BE((ushort)options[i].Length);
                offset += options[i].Length;
            }
            w.U8(0xFF);
            foreach (var option in options)
                w.Bytes(option);
        }

        /// <summary>Accepts any login; the database named in it is the one the connection uses.</summary>
        private static string WriteLoginResponse(TokenWriter w, byte[] payload)
        {
            int ib = BitConverter.ToUInt16(payload, 68), cch = BitConverter.ToUInt16(payload, 70);
            string database = cch == 0 ? "master" : Encoding.Unicode.GetString(payload, ib, cch * 2);

            w.EnvChange(1, w2 => { w2.BVarChar(database); w2.BVarChar("master"); });
            w.EnvChange(7, w2 => { w2.U8((byte)Collation.Length); w2.Bytes(Collation); w2.U8(0); });
            // The packet size is fixed at 4096 and sent as both the new and the old value, while
            // the real server uses the size the client asks for in LOGIN7.
            w.EnvChange(4, w2 => { w2.BVarChar(PacketSize.ToString(CultureInfo.InvariantCulture)); w2.BVarChar(PacketSize.ToString(CultureInfo.InvariantCulture)); });
            var ack = new TokenWriter();
            ack.U8(1);
            ack.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            ack.BVarChar("SqlServerStandIn");
            ack.Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
            w.U8(0xAD);
            w.U16((ushort)ack.Length);
            w.Bytes(ack.ToArray());
            w.Done(0xFD, 0, 0, 0);
            return database;
        }

        private void RunRpc(TokenWriter w, string database, byte[] payload)
        {
            var r = new PayloadReader(payload, true);
            ushort nameLength = r.U16();
            string procedure = nameLength == 0xFFFF ? (r.U16() == 10 ? "sp_executesql" : "?") : r.Unicode(nameLength);
            r.U16();
            var values = new List<KeyValuePair<string, object>>();
            while (!r.AtEnd)
            {
                string name = r.Unicode(r.U8());
                r.U8();
                values.Add(new(name, r.TypedValue()));
            }
            if (!procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) || values.Count == 0)
            {
                w.Error("Only sp_executesql is supported by this stand-in.");
                w.Done(0xFE, DoneError, 0, 0);
                return;
            }
            // Parameters are bound by name only, and the declaration list in the second argument
            // is never read. Declared types and lengths therefore have no effect, and OUTPUT
            // parameters return nothing, unlike on the real server.
            RunBatch(w, database, (string)values[0].Value, values.Skip(2).ToList(), true);
        }

        private void RunBatch(TokenWriter w, string database, string sql, List<KeyValuePair<string, object>> parameters, bool rpc)
        {
            byte done = rpc ? (byte)0xFF : (byte)0xFD;
            try
            {
                var result = _engine.Execute(database, sql, parameters);
                foreach (var set in result.ResultSets)
                {
                    w.ColumnMetadata(set);
                    foreach (var row in set.Rows)
                        w.Row(set, row);
                    w.Done(done, DoneMore, 0xC1, 0);
                }
                if (rpc)
                {
                    if (result.RowsAffected >= 0)
                        w.Done(0xFF, DoneMore | DoneCount, 0xC3, (ulong)result.RowsAffected);
                    w.U8(0x79);
                    w.I32(0);
                    w.Done(0xFE, 0, 0xE0, 0);
                }
                else
                    w.Done(0xFD, result.RowsAffected >= 0 ? DoneCount : (ushort)0, 0xC3, (ulong)Math.Max(0, result.RowsAffected));
            }
            catch (Exception ex)
            {
                w.Error(ex.Message);
                w.Done(rpc ? (byte)0xFE : (byte)0xFD, DoneError, 0, 0);
            }
        }

        private sealed class PayloadReader
        {
            private readonly byte[] _data;
            private int _pos;

            /// <summary>SQL batches and RPCs open with ALL_HEADERS, whose first field is its own length.</summary>
            public PayloadReader(byte[] data, bool skipAllHeaders)
            {
                _data = data;
                if (skipAllHeaders)
                    _pos = BitConverter.ToInt32(data, 0);
            }

            public bool AtEnd => _pos >= _data.Length;
            public byte U8() => _data[_pos++];
            public ushort U16() { _pos += 2; return BitConverter.ToUInt16(_data, _pos - 2); }
            public int I32() { _pos += 4; return BitConverter.ToInt32(_data, _pos - 4); }
            public byte[] Bytes(int n) { _pos += n; return _data[(_pos - n).._pos]; }
            public ulong Unsigned(int n) { ulong v = 0; for (int i = 0; i < n; i++) v |= (ulong)U8() << (8 * i); return v; }
            public string Unicode(int chars) => Encoding.Unicode.GetString(Bytes(chars * 2));
            public string UnicodeRest() => Encoding.Unicode.GetString(Bytes(_data.Length - _pos));

            /// <summary>A parameter's TYPE_INFO and value, as the value SQLite stores (null for NULL).</summary>
            public object TypedValue()
            {
                byte type = U8();
                switch (type)
                {
                    case 0x26: // INTN
                    case 0x68: // BITN
                    {
                        U8();
                        int length = U8();
                        return length == 0 ? null : length switch { 1 => (long)U8(), 2 => (long)(short)Unsigned(2), 4 => (long)I32(), _ => (long)Unsigned(8) };
                    }
                    case 0x24: // GUIDTYPE
                        U8();
                        return U8() == 0 ? null : new Guid(Bytes(16)).ToString();
                    case 0x6D: // FLTN
                    {
                        U8();
                        int length = U8();
                        return length == 0 ? null : length == 4 ? BitConverter.ToSingle(Bytes(4)) : BitConverter.ToDouble(Bytes(8));
                    }
                    case 0x6A: // DECIMALN
                    case 0x6C: // NUMERICN
                    {
                        U8();
                        U8();
                        int scale = U8(), length = U8();
                        if (length == 0)
                            return null;
                        bool positive = U8() == 1;
                        // DECIMAL and NUMERIC parameters become double here, so digits beyond
                        // double precision are lost, where the real server keeps the exact decimal
                        // value.
                        double magnitude = (double)new BigInteger(Bytes(length - 1), isUnsigned: true) / Math.Pow(10, scale);
                        return positive ? magnitude : -magnitude;
                    }
                    case 0x6F: // DATETIMN
                    {
                        U8();
                        if (U8() == 0)
                            return null;
                        int days = I32();
                        long ticks = (long)Math.Round(Unsigned(4) * 10_000_000.0 / 300);
                        return new DateTime(1900, 1, 1).AddDays(days).AddTicks(ticks).ToString(SqlEngine.DateFormat, CultureInfo.InvariantCulture);
                    }
                    case 0x2A: // DATETIME2N
                    {
                        int scale = U8(), length = U8();
                        if (length == 0)
                            return null;
                        long time = (long)Unsigned(length - 3) * (long)Math.Pow(10, 7 - scale);
                        return DateTime.MinValue.AddDays(Unsigned(3)).AddTicks(time).ToString(SqlEngine.DateFormat, CultureInfo.InvariantCulture);
                    }
                    case 0xE7: // NVARCHAR
                    case 0xEF: // NCHAR
                    case 0xA7: // VARCHAR
                    case 0xAF: // CHAR
                    {
                        var bytes = VarBytes(U16(), true);
                        return bytes == null ? null : (type is 0xE7 or 0xEF ? Encoding.Unicode : Encoding.Latin1).GetString(bytes);
                    }
                    case 0xA5: // VARBINARY
                    case 0xAD: // BINARY
                        return VarBytes(U16(), false);
                    case 0x63: // NTEXT
                    {
                        I32();
                        Bytes(Collation.Length);
                        int length = I32();
                        return length < 0 ? null : Encoding.Unicode.GetString(Bytes(length));
                    }
                    default:
                        throw new NotSupportedException($"Parameter type 0x{type:X2} is not supported by this stand-in.");
                }
            }

            /// <summary>A USHORT-length value, or a PLP value for (max) types.</summary>
            private byte[] VarBytes(ushort maxLength, bool collated)
            {
                if (collated)
                    Bytes(Collation.Length);
                if (maxLength != 0xFFFF)
                {
                    ushort length = U16();
                    return length == 0xFFFF ? null : Bytes(length);
                }
                if (Unsigned(8) == ulong.MaxValue)
                    return null;
                var value = new MemoryStream();
                for (int chunk = I32(); chunk != 0; chunk = I32())
                    value.Write(Bytes(chunk));
                return value.ToArray();
            }
        }

        private sealed class TokenWriter
        {
            private readonly MemoryStream _buffer = new();

            public int Length => (int)_buffer.Length;
            public byte[] ToArray() => _buffer.ToArray();
            public void U8(byte v) => _buffer.WriteByte(v);
            public void Bytes(byte[] v) => _buffer.Write(v);
            public void U16(ushort v) => Bytes(BitConverter.GetBytes(v));
            public void U16BE(ushort v) { U8((byte)(v >> 8)); U8((byte)v); }
            public void I32(int v) => Bytes(BitConverter.GetBytes(v));
            public void U64(ulong v) => Bytes(BitConverter.GetBytes(v));
            public void Unsigned(ulong v, int n) { for (int i = 0; i < n; i++) U8((byte)(v >> (8 * i))); }
            public void BVarChar(string s) { U8((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
            public void USVarChar(string s) { U16((ushort)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

            public void Done(byte token, ushort status, ushort command, ulong count)
            {
                U8(token);
                U16(status);
                U16(command);
                U64(count);
            }

            public void EnvChange(byte type, Action<TokenWriter> values)
            {
                var body = new TokenWriter();
                body.U8(type);
                values(body);
                U8(0xE3);
                U16((ushort)body.Length);
                Bytes(body.ToArray());
            }

            /// <summary>An ERROR token of severity 16, which SqlClient raises as SqlException.</summary>
            public void Error(string message)
            {
                var body = new TokenWriter();
                // The number is always 50000 and the state 1, whatever failed, so
                // SqlException.Number reads 50000 for every error, while the real server sends
                // each error's own number.
                body.I32(50000);
                body.U8(1);
                body.U8(16);
                body.USVarChar(message);
                body.BVarChar("SqlServerStandIn");
                body.BVarChar(string.Empty);
                body.I32(1);
                U8(0xAA);
                U16((ushort)body.Length);
                Bytes(body.ToArray());
            }

            public void ColumnMetadata(ResultSet set)
            {
                U8(0x81);
                U16((ushort)set.Columns.Count);
                foreach (var (name, type) in set.Columns)
                {
                    // Every column is marked nullable, with no user type. Text goes out as
                    // NVARCHAR(MAX) and binary as VARBINARY(MAX) whatever length was declared,
                    // while the real server reports each column's true type, size and nullability.
                    I32(0);
                    U16(0x0001);
                    switch (type)
                    {
                        case SqlType.Int: U8(0x26); U8(4); break;
                        case SqlType.BigInt: U8(0x26); U8(8); break;
                        case SqlType.SmallInt: U8(0x26); U8(2); break;
                        case SqlType.TinyInt: U8(0x26); U8(1); break;
                        case SqlType.Bit: U8(0x68); U8(1); break;
                        case SqlType.Guid: U8(0x24); U8(16); break;
                        case SqlType.NVarChar: U8(0xE7); U16(0xFFFF); Bytes(Collation); break;
                        case SqlType.VarBinary: U8(0xA5); U16(0xFFFF); break;
                        case SqlType.DateTime: U8(0x6F); U8(8); break;
                        case SqlType.DateTime2: U8(0x2A); U8(7); break;
                        // Decimal columns always carry precision 38 and scale 10 here, not the
                        // column's own precision and scale.
                        case SqlType.Decimal: U8(0x6A); U8(17); U8(38); U8(10); break;
                        case SqlType.Float: U8(0x6D); U8(8); break;
                    }
                    BVarChar(name);
                }
            }

            public void Row(ResultSet set, object[] row)
            {
                U8(0xD1);
                for (int i = 0; i < row.Length; i++)
                {
                    var type = set.Columns[i].Type;
                    object v = row[i];
                    if (v is DBNull or null)
                    {
                        if (type is SqlType.NVarChar or SqlType.VarBinary)
                            U64(ulong.MaxValue);
                        else
                            U8(0);
                        continue;
                    }
                    switch (type)
                    {
                        case SqlType.Int: U8(4); I32(Convert.ToInt32(v)); break;
                        case SqlType.BigInt: U8(8); U64((ulong)Convert.ToInt64(v)); break;
                        case SqlType.SmallInt: U8(2); U16((ushort)Convert.ToInt16(v)); break;
                        case SqlType.TinyInt: U8(1); U8(Convert.ToByte(v)); break;
                        case SqlType.Bit: U8(1); U8(Convert.ToInt64(v) != 0 ? (byte)1 : (byte)0); break;
                        case SqlType.Guid: U8(16); Bytes((v is byte[] b ? new Guid(b) : Guid.Parse(Convert.ToString(v))).ToByteArray()); break;
                        case SqlType.NVarChar: Plp(Encoding.Unicode.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture))); break;
                        case SqlType.VarBinary: Plp(v as byte[] ?? Encoding.UTF8.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture))); break;
                        case SqlType.DateTime:
                        {
                            var date = ParseDate(v);
                            U8(8);
                            I32((date.Date - new DateTime(1900, 1, 1)).Days);
                            Unsigned((ulong)Math.Round(date.TimeOfDay.Ticks * 300.0 / 10_000_000), 4);
                            break;
                        }
                        case SqlType.DateTime2:
                        {
                            var date = ParseDate(v);
                            U8(8);
                            Unsigned((ulong)date.TimeOfDay.Ticks, 5);
                            Unsigned((ulong)(date.Date - DateTime.MinValue).Days, 3);
                            break;
                        }
                        case SqlType.Decimal:
                        {
                            decimal d = Convert.ToDecimal(v, CultureInfo.InvariantCulture);
                            var magnitude = BigInteger.Parse(Math.Abs(d).ToString("F10", CultureInfo.InvariantCulture).Replace(".", string.Empty), CultureInfo.InvariantCulture).ToByteArray(isUnsigned: true);
                            U8(17);
                            U8(d < 0 ? (byte)0 : (byte)1);
                            Bytes(magnitude);
                            Bytes(new byte[16 - magnitude.Length]);
                            break;
                        }
                        case SqlType.Float: U8(8); Bytes(BitConverter.GetBytes(Convert.ToDouble(v, CultureInfo.InvariantCulture))); break;
                    }
                }
            }

            private static DateTime ParseDate(object v) => DateTime.Parse(Convert.ToString(v, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);

            private void Plp(byte[] data)
            {
                U64((ulong)data.Length);
                if (data.Length > 0)
                {
                    I32(data.Length);
                    Bytes(data);
                }
                I32(0);
            }
        }
    }
}
