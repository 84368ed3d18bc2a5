// SQL Server stand-in: a stand-in for SQL Server used to run this program locally
// (TDS on 127.0.0.1, SQLite underneath). This file speaks TDS 7.4 with one client, on its own thread.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public sealed class TdsSession
    {
        private enum Kind
        {
            Int, BigInt, Float, Date, Text
        }

        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly byte[] Version = { 0x0B, 0x00, 0x08, 0x34 };
        private static readonly DateTime Epoch = new DateTime(1900, 1, 1);

        private readonly TcpClient client;
        private readonly string dbPath;
        private Stream stream;
        private SqliteConnection db;
        private int packetSize = 4096;

        public TdsSession(TcpClient client, string dbPath)
        {
            this.client = client;
            this.dbPath = dbPath;
        }

        public void Run()
        {
            try
            {
                stream = client.GetStream();
                byte type;
                byte[] message;
                while ((message = ReadMessage(out type)) != null)
                {
                    if (type == 0x12)
                    {
                        PreLogin();
                    }
                    else if (type == 0x10)
                    {
                        Login(message);
                    }
                    else if (type == 0x01)
                    {
                        int skip = SkipHeaders(message);
                        Batch(Encoding.Unicode.GetString(message, skip, message.Length - skip), null, false);
                    }
                    else if (type == 0x03)
                    {
                        Rpc(message);
                    }
                    else if (type == 0x06)
                    {
                        Buf b = new Buf();
                        // Each request is processed in full before the next message is read, so an
                        // attention is only acknowledged after the batch has finished. SQL Server
                        // cancels the running batch instead.
                        Done(b, 0xFD, 0x20, 0, 0);
                        Send(b);
                    }
                    else
                    {
                        // Other request types get this error, including transaction manager
                        // requests, which SqlClient sends for BeginTransaction and SQL Server
                        // handles.
                        Buf b = new Buf();
                        Error(b, "The SQL Server stand-in takes SQL batches and sp_executesql only (TDS packet type " + type + ").");
                        Done(b, 0xFD, 0x02, 0, 0);
                        Send(b);
                    }
                }
            }
            catch (Exception ex)
            {
                if (!(ex is IOException) && !(ex is SocketException) && !(ex is ObjectDisposedException))
                {
                    Console.Error.WriteLine("session ended: " + ex);
                }
            }
            finally
            {
                if (db != null)
                {
                    db.Dispose();
                }
                client.Close();
            }
        }

        // One message: packets up to the one whose status has 0x01 (end of message).
        private byte[] ReadMessage(out byte type)
        {
            MemoryStream ms = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            while (true)
            {
                if (!ReadFully(header, 8))
                {
                    return null;
                }
                type = header[0];
                int length = (header[2] << 8) | header[3];
                byte[] body = new byte[Math.Max(0, length - 8)];
                if (!ReadFully(body, body.Length))
                {
                    return null;
                }
                ms.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0)
                {
                    return ms.ToArray();
                }
            }
        }

        private bool ReadFully(byte[] buffer, int count)
        {
            int done = 0;
            while (done < count)
            {
                int n = stream.Read(buffer, done, count - done);
                if (n <= 0)
                {
                    return false;
                }
                done += n;
            }
            return true;
        }

        // A reply (type 0x04), split into packets of the negotiated size.
        private void Send(Buf reply)
        {
            byte[] data = reply.ToArray();
            int chunk = packetSize - 8;
            int offset = 0;
            byte id = 1;
            do
            {
                int n = Math.Min(chunk, data.Length - offset);
                bool last = offset + n >= data.Length;
                byte[] packet = new byte[n + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((n + 8) >> 8);
                packet[3] = (byte)(n + 8);
                packet[6] = id++;
                Buffer.BlockCopy(data, offset, packet, 8, n);
                stream.Write(packet, 0, packet.Length);
                offset += n;
            }
            while (offset < data.Length);
            stream.Flush();
        }

        // PRELOGIN reply: VERSION, ENCRYPTION not supported, INSTOPT, THREADID (empty), MARS off.
        private void PreLogin()
        {
            Buf b = new Buf();
            byte[][] options = { new byte[] { 0x0B, 0x00, 0x08, 0x34, 0x00, 0x00 }, new byte[] { 0x02 }, new byte[] { 0x00 }, new byte[0], new byte[] { 0x00 } };
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                b.Byte((byte)i);
                b.Byte((byte)(offset >> 8));
                b.Byte((byte)offset);
                b.Byte(0);
                b.Byte((byte)options[i].Length);
                offset += options[i].Length;
            }
            b.Byte(0xFF);
            foreach (byte[] option in options)
            {
                b.Bytes(option);
            }
            Send(b);
        }

        // LOGIN7: any login is accepted; the database name and packet size are taken from it.
        private void Login(byte[] m)
        {
            int requested = m.Length >= 12 ? BitConverter.ToInt32(m, 8) : 4096;
            string database = "master";
            if (m.Length >= 72)
            {
                int at = BitConverter.ToUInt16(m, 68);
                int chars = BitConverter.ToUInt16(m, 70);
                if (chars > 0 && at + chars * 2 <= m.Length)
                {
                    database = Encoding.Unicode.GetString(m, at, chars * 2);
                }
            }
            if (db == null)
            {
                // Whatever database the client names, the session opens the single file given at
                // startup. SQL Server would switch to the named database or refuse the login.
                db = Database.Open(dbPath);
            }
            int size = requested >= 512 && requested <= 32767 ? requested : 4096;
            Buf b = new Buf();
            Buf t = new Buf();
            t.Byte(1);
            t.BVarChar(database);
            t.BVarChar("master");
            b.Token(0xE3, t);
            t = new Buf();
            t.Byte(7);
            t.Byte(5);
            t.Bytes(Collation);
            t.Byte(0);
            b.Token(0xE3, t);
            t = new Buf();
            t.Byte(4);
            t.BVarChar(size.ToString(CultureInfo.InvariantCulture));
            t.BVarChar(packetSize.ToString(CultureInfo.InvariantCulture));
            b.Token(0xE3, t);
            t = new Buf();
            t.Byte(1);
            t.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            t.BVarChar("Microsoft SQL Server");
            t.Bytes(Version);
            b.Token(0xAD, t);
            Done(b, 0xFD, 0, 0, 0);
            Send(b);
            packetSize = size;
        }

        // The ALL_HEADERS block that starts a batch or an RPC request is skipped.
        private static int SkipHeaders(byte[] m)
        {
            int skip = m.Length >= 4 ? BitConverter.ToInt32(m, 0) : 0;
            return skip >= 4 && skip <= m.Length ? skip : 0;
        }

        // An RPC request: sp_executesql with its statement, its parameter list and int/nvarchar values.
        private void Rpc(byte[] m)
        {
            string sql = null;
            List<SqliteParameter> values = new List<SqliteParameter>();
            try
            {
                int at = SkipHeaders(m);
                int nameLength = BitConverter.ToUInt16(m, at);
                string proc = nameLength == 0xFFFF ? (BitConverter.ToUInt16(m, at + 2) == 10 ? "sp_executesql" : "procedure " + BitConverter.ToUInt16(m, at + 2))
                    : Encoding.Unicode.GetString(m, at + 2, nameLength * 2);
                at += nameLength == 0xFFFF ? 4 : 2 + nameLength * 2;
                if (!proc.EndsWith("sp_executesql", StringComparison.OrdinalIgnoreCase))
                {
                    throw new NotSupportedException("The SQL Server stand-in runs sp_executesql only, not " + proc + ".");
                }
                at += 2;
                // Parameter 0 is the statement and parameter 1 is the declaration list, which is
                // read and dropped. Values are bound by name without the declared types, where SQL
                // Server converts each value to its declared type.
                for (int k = 0; at < m.Length && m[at] != 0xFF && m[at] != 0x80; k++)
                {
                    string name = Encoding.Unicode.GetString(m, at + 1, m[at] * 2);
                    at += 2 + m[at] * 2;
                    object value = ReadParam(m, ref at);
                    if (k == 0)
                    {
                        sql = (string)value;
                    }
                    else if (k > 1)
                    {
                        values.Add(new SqliteParameter(name, value ?? DBNull.Value));
                    }
                }
                if (sql == null)
                {
                    throw new InvalidOperationException("sp_executesql without a statement.");
                }
            }
            catch (Exception ex)
            {
                Buf b = new Buf();
                Error(b, ex.Message);
                Done(b, 0xFE, 0x02, 0, 0);
                Send(b);
                return;
            }
            Batch(sql, values, true);
        }

        // One parameter's TYPE_INFO and value: INTN, or NVARCHAR (in parts when it is nvarchar(max)).
        private static object ReadParam(byte[] m, ref int at)
        {
            byte type = m[at++];
            if (type == 0x26)
            {
                int length = m[at + 1];
                long x = length == 1 ? m[at + 2] : length == 2 ? BitConverter.ToInt16(m, at + 2)
                    : length == 4 ? BitConverter.ToInt32(m, at + 2) : length == 8 ? BitConverter.ToInt64(m, at + 2) : 0;
                at += 2 + length;
                return length == 0 ? null : (object)x;
            }
            if (type != 0xE7)
            {
                throw new NotSupportedException("The SQL Server stand-in takes int and nvarchar parameters only (TDS type 0x" + type.ToString("X2") + ").");
            }
            bool parts = BitConverter.ToUInt16(m, at) == 0xFFFF;
            at += 7;
            if (!parts)
            {
                int length = BitConverter.ToUInt16(m, at);
                at += 2;
                if (length == 0xFFFF)
                {
                    return null;
                }
                at += length;
                return Encoding.Unicode.GetString(m, at - length, length);
            }
            MemoryStream text = new MemoryStream();
            bool isNull = BitConverter.ToInt64(m, at) == -1;
            at += 8;
            int chunk;
            while (!isNull && (chunk = BitConverter.ToInt32(m, at)) != 0)
            {
                text.Write(m, at + 4, chunk);
                at += 4 + chunk;
            }
            at += isNull ? 0 : 4;
            return isNull ? null : Encoding.Unicode.GetString(text.ToArray());
        }

        // A SQL batch, or the statement of an RPC with its values: every result set is read whole from SQLite, then sent.
        private void Batch(string sql, List<SqliteParameter> values, bool rpc)
        {
            byte done = rpc ? (byte)0xFF : (byte)0xFD;
            Buf b = new Buf();
            try
            {
                if (db == null)
                {
                    throw new InvalidOperationException("Login first.");
                }
                int changes = 0;
                int sets = 0;
                long rows = 0;
                if (sql.Trim().Length > 0)
                {
                    using (SqliteCommand cmd = db.CreateCommand())
                    {
                        cmd.CommandText = TSql.ToSqlite(sql);
                        if (values != null)
                        {
                            cmd.Parameters.AddRange(values);
                        }
                        using (SqliteDataReader r = cmd.ExecuteReader())
                        {
                            do
                            {
                                if (r.FieldCount > 0)
                                {
                                    if (sets > 0)
                                    {
                                        Done(b, done, 0x11, 0xC1, rows);
                                    }
                                    rows = ReadSet(r, b);
                                    sets++;
                                }
                            }
                            while (r.NextResult());
                            // SQLite sums the changes of all statements in the batch, and that
                            // total goes into one final DONE. SQL Server sends a count after each
                            // statement.
                            changes = Math.Max(0, r.RecordsAffected);
                        }
                    }
                }
                if (sets == 0)
                {
                    Done(b, done, rpc ? 0x11 : 0x10, 0, changes);
                }
                else
                {
                    Done(b, done, rpc ? 0x11 : 0x10, 0xC1, rows);
                }
                if (rpc)
                {
                    b.Byte(0x79);
                    b.Int(0);
                    Done(b, 0xFE, 0, 0xE0, 0);
                }
            }
            catch (Exception ex)
            {
                b = new Buf();
                Error(b, ex.Message);
                Done(b, rpc ? (byte)0xFE : (byte)0xFD, 0x02, 0, 0);
            }
            Send(b);
        }

        // COLMETADATA and ROWs of one result set; returns the row count.
        private long ReadSet(SqliteDataReader r, Buf b)
        {
            int n = r.FieldCount;
            List<object[]> rows = new List<object[]>();
            while (r.Read())
            {
                object[] row = new object[n];
                r.GetValues(row);
                rows.Add(row);
            }
            Kind[] kinds = new Kind[n];
            b.Byte(0x81);
            b.UShort(n);
            for (int i = 0; i < n; i++)
            {
                kinds[i] = KindOf(r, i, rows);
                // Every column is reported as nullable with user type 0, and every text column as
                // nvarchar(max) whatever its declared length. Metadata read by clients therefore
                // differs from SQL Server's.
                b.Int(0);
                b.UShort(0x0001);
                if (kinds[i] == Kind.Int || kinds[i] == Kind.BigInt)
                {
                    b.Byte(0x26);
                    b.Byte((byte)(kinds[i] == Kind.Int ? 4 : 8));
                }
                else if (kinds[i] == Kind.Float)
                {
                    b.Byte(0x6D);
                    b.Byte(8);
                }
                else if (kinds[i] == Kind.Date)
                {
                    b.Byte(0x6F);
                    b.Byte(8);
                }
                else
                {
                    b.Byte(0xE7);
                    b.UShort(0xFFFF);
                    b.Bytes(Collation);
                }
                string name = r.GetName(i);
                b.BVarChar(name.Length > 128 ? name.Substring(0, 128) : name);
            }
            foreach (object[] row in rows)
            {
                b.Byte(0xD1);
                for (int i = 0; i < n; i++)
                {
                    WriteValue(b, kinds[i], row[i]);
                }
            }
            return rows.Count;
        }

        // Declared int/datetime/text columns keep their type; computed ones go by their values.
        private static Kind KindOf(SqliteDataReader r, int i, List<object[]> rows)
        {
            string declared = "";
            try
            {
                declared = r.GetDataTypeName(i).ToUpperInvariant();
            }
            catch (Exception)
            {
            }
            Kind kind = Kind.Text;
            if (declared.Contains("DATE") || declared.Contains("TIME"))
            {
                // Every type containing DATE or TIME is sent as datetime. SQL Server gives date,
                // time and datetime2 their own TDS types.
                return Kind.Date;
            }
            if (declared.Contains("CHAR") || declared.Contains("TEXT") || declared.Contains("CLOB"))
            {
                return Kind.Text;
            }
            if (declared.Contains("INT"))
            {
                kind = declared.Contains("BIGINT") ? Kind.BigInt : Kind.Int;
            }
            else if (declared.Contains("REAL") || declared.Contains("FLOA") || declared.Contains("DOUB"))
            {
                kind = Kind.Float;
            }
            foreach (object[] row in rows)
            {
                object v = row[i];
                if (v is long)
                {
                    if (kind == Kind.Text)
                    {
                        kind = Kind.Int;
                    }
                    if (kind == Kind.Int && ((long)v > int.MaxValue || (long)v < int.MinValue))
                    {
                        kind = Kind.BigInt;
                    }
                }
                else if (v is double && kind == Kind.Text)
                {
                    kind = Kind.Float;
                }
            }
            return kind;
        }

        private static void WriteValue(Buf b, Kind kind, object v)
        {
            if (v is DBNull || v == null)
            {
                if (kind == Kind.Text)
                {
                    b.Bytes(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF });
                }
                else
                {
                    b.Byte(0);
                }
                return;
            }
            string s = Convert.ToString(v, CultureInfo.InvariantCulture);
            if (kind == Kind.Int || kind == Kind.BigInt)
            {
                long x;
                if (!(v is long))
                {
                    double d;
                    x = long.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out x) ? x
                        : double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (long)d : 0;
                }
                else
                {
                    x = (long)v;
                }
                b.Byte((byte)(kind == Kind.Int ? 4 : 8));
                b.Bytes(kind == Kind.Int ? BitConverter.GetBytes((int)x) : BitConverter.GetBytes(x));
            }
            else if (kind == Kind.Float)
            {
                double d;
                double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
                b.Byte(8);
                b.Bytes(BitConverter.GetBytes(d));
            }
            else if (kind == Kind.Date)
            {
                DateTime d;
                // Unreadable dates and dates before 1753 are sent as NULL.
                if (!TSql.ParseDate(s, out d) || d.Year < 1753)
                {
                    b.Byte(0);
                    return;
                }
                long ticks = (long)Math.Round(d.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                int days = (d.Date - Epoch).Days;
                if (ticks >= 300L * 86400)
                {
                    ticks = 0;
                    days++;
                }
                b.Byte(8);
                b.Bytes(BitConverter.GetBytes(days));
                b.Bytes(BitConverter.GetBytes((uint)ticks));
            }
            else
            {
                byte[] text = Encoding.Unicode.GetBytes(s);
                b.Bytes(BitConverter.GetBytes((long)text.Length));
                if (text.Length > 0)
                {
                    b.Int(text.Length);
                    b.Bytes(text);
                }
                b.Int(0);
            }
        }

        private static void Error(Buf b, string message)
        {
            message = message.Length > 2000 ? message.Substring(0, 2000) : message;
            Buf t = new Buf();
            t.Int(208);
            t.Byte(1);
            t.Byte(16);
            t.UShort(message.Length);
            t.Bytes(Encoding.Unicode.GetBytes(message));
            t.BVarChar("127.0.0.1");
            t.BVarChar("");
            t.Int(1);
            b.Token(0xAA, t);
        }

        // DONE (0xFD), DONEINPROC (0xFF) or DONEPROC (0xFE).
        private static void Done(Buf b, byte token, int status, int command, long rows)
        {
            b.Byte(token);
            b.UShort(status);
            b.UShort(command);
            b.Bytes(BitConverter.GetBytes(rows));
        }
    }

    // A little-endian byte buffer for TDS tokens.
    public sealed class Buf
    {
        private readonly MemoryStream ms = new MemoryStream();

        public void Byte(byte x)
        {
            ms.WriteByte(x);
        }

        public void Bytes(byte[] x)
        {
            ms.Write(x, 0, x.Length);
        }

        public void UShort(int x)
        {
            Bytes(BitConverter.GetBytes((ushort)x));
        }

        public void Int(int x)
        {
            Bytes(BitConverter.GetBytes(x));
        }

        public void BVarChar(string s)
        {
            Byte((byte)s.Length);
            Bytes(Encoding.Unicode.GetBytes(s));
        }

        public void Token(byte type, Buf body)
        {
            byte[] data = body.ToArray();
            Byte(type);
            UShort(data.Length);
            Bytes(data);
        }

        public byte[] ToArray()
        {
            return ms.ToArray();
        }
    }
}
