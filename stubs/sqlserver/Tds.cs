// Part of the SQL Server stand-in (see Program.cs): the TDS 7.4 side of one client connection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStub
{
    class Tds
    {
        const byte SqlBatch = 0x01, Rpc = 0x03, Attention = 0x06, Login7 = 0x10, PreLogin = 0x12, Reply = 0x04;
        const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };   // SQL_Latin1_General_CP1_CI_AS
        static readonly DateTime Epoch = new DateTime(1900, 1, 1);

        readonly Stream stream;
        readonly TSql sql;
        int packetSize = 4096;
        MemoryStream output;

        public Tds(Stream stream, TSql sql)
        {
            this.stream = stream;
            this.sql = sql;
        }

        public void Serve(TcpClient client)
        {
            try
            {
                byte type;
                byte[] data;
                while (ReadMessage(out type, out data))
                {
                    output = new MemoryStream();
                    switch (type)
                    {
                        case PreLogin: WritePreLogin(); break;
                        // Only the requested packet size is read from LOGIN7: user name, password
                        // and database are ignored and every login succeeds, whereas SQL Server
                        // checks the credentials.
                        case Login7: WriteLogin(BitConverter.ToInt32(data, 8)); break;
                        case SqlBatch: WriteResults(sql.Run(Encoding.Unicode.GetString(data, HeadersLength(data), data.Length - HeadersLength(data)), new Dictionary<string, object>()), false); break;
                        case Rpc: ExecuteRpc(data); break;
                        case Attention: WriteDone(0xFD, DoneAttn, 0); break;
                        default: WriteResults(new List<Result> { Result.Failed("unsupported TDS packet type " + type) }, false); break;
                    }
                    Send(output.ToArray());
                }
            }
            catch (IOException) { }
            client.Close();
        }

        bool ReadMessage(out byte type, out byte[] data)
        {
            var message = new MemoryStream();
            var header = new byte[8];
            type = 0;
            data = null;
            while (true)
            {
                if (!ReadFully(header, 8))
                    return false;
                type = header[0];
                var body = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadFully(body, body.Length))
                    return false;
                message.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0)
                    break;
            }
            data = message.ToArray();
            return true;
        }

        bool ReadFully(byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n == 0)
                    return false;
                read += n;
            }
            return true;
        }

        void Send(byte[] message)
        {
            int chunk = packetSize - 8;
            byte packetId = 1;
            for (int offset = 0; offset == 0 || offset < message.Length; offset += chunk)
            {
                int length = Math.Min(chunk, message.Length - offset);
                bool last = offset + length >= message.Length;
                var packet = new byte[length + 8];
                packet[0] = Reply;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((length + 8) >> 8);
                packet[3] = (byte)(length + 8);
                packet[6] = packetId++;
                Array.Copy(message, offset, packet, 8, length);
                stream.Write(packet, 0, packet.Length);
            }
            stream.Flush();
        }

        static int HeadersLength(byte[] data)
        {
            return BitConverter.ToInt32(data, 0);   // ALL_HEADERS' total length, itself included
        }

        // ---- login ----

        void WritePreLogin()
        {
            // VERSION, ENCRYPTION (not supported: no TLS), INSTOPT, MARS, terminator
            byte[][] values = { new byte[] { 11, 0, 0, 0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0x00 }, new byte[] { 0x00 } };
            byte[] tokens = { 0x00, 0x01, 0x02, 0x04 };
            int offset = tokens.Length * 5 + 1;
            for (int i = 0; i < tokens.Length; i++)
            {
                U8(tokens[i]);
                U8((byte)(offset >> 8)); U8((byte)offset);
                U8(0); U8((byte)values[i].Length);
                offset += values[i].Length;
            }
            U8(0xFF);
            foreach (byte[] v in values)
                Bytes(v);
        }

        void WriteLogin(int requestedPacketSize)
        {
            int oldSize = packetSize;
            if (requestedPacketSize >= 512 && requestedPacketSize <= 32767)
                packetSize = requestedPacketSize;

            // The database is always reported as sunlight, whatever the client asked for.
            WriteEnvChange(1, "sunlight", "master");
            var collation = Token(0xE3);
            U8(7); U8((byte)Collation.Length); Bytes(Collation); U8(0);
            EndToken(collation);

            var ack = Token(0xAD);
            U8(1);
            Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            BVarChar("Microsoft SQL Server");
            Bytes(new byte[] { 11, 0, 0, 0 });
            EndToken(ack);

            WriteEnvChange(4, packetSize.ToString(), oldSize.ToString());
            WriteDone(0xFD, 0, 0);
        }

        void WriteEnvChange(byte type, string newValue, string oldValue)
        {
            var start = Token(0xE3);
            U8(type);
            BVarChar(newValue);
            BVarChar(oldValue);
            EndToken(start);
        }

        // ---- RPC (sp_executesql) ----

        void ExecuteRpc(byte[] data)
        {
            var r = new BinaryReader(new MemoryStream(data));
            r.ReadBytes(HeadersLength(data));
            ushort nameLength = r.ReadUInt16();
            string proc = nameLength == 0xFFFF ? "#" + r.ReadUInt16() : Encoding.Unicode.GetString(r.ReadBytes(nameLength * 2));
            r.ReadUInt16();   // option flags

            List<Result> results;
            try
            {
                // Only sp_executesql, by name or by its procedure id 10, is accepted; SQL Server
                // runs any procedure called over RPC.
                if (proc != "#10" && !proc.EndsWith("sp_executesql", StringComparison.OrdinalIgnoreCase))
                    throw new InvalidDataException("only sp_executesql is supported, not " + proc);
                string statement = null;
                var parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                while (r.BaseStream.Position < r.BaseStream.Length)
                {
                    string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
                    r.ReadByte();   // status flags
                    object value = ReadValue(r);
                    if (statement == null)
                        statement = (string)value;
                    else if (name.StartsWith("@") && name != "@params")
                        parameters[name] = value;
                }
                results = sql.Run(statement, parameters);
            }
            catch (Exception e) when (e is InvalidDataException || e is EndOfStreamException)
            {
                results = new List<Result> { Result.Failed(e.Message) };
            }
            WriteResults(results, true);
        }

        /// <summary>
        /// Other parameter types, such as decimal or money, end the whole call with an error,
        /// though SQL Server accepts them.
        /// </summary>
        static object ReadValue(BinaryReader r)
        {
            byte type = r.ReadByte();
            switch (type)
            {
                case 0x26:   // INTN
                case 0x68:   // BITN
                    r.ReadByte();
                    switch (r.ReadByte())
                    {
                        case 0: return null;
                        case 1: return (long)r.ReadByte();
                        case 2: return (long)r.ReadInt16();
                        case 4: return (long)r.ReadInt32();
                        default: return r.ReadInt64();
                    }
                case 0x6D:   // FLTN
                    r.ReadByte();
                    switch (r.ReadByte())
                    {
                        case 0: return null;
                        case 4: return (double)r.ReadSingle();
                        default: return r.ReadDouble();
                    }
                case 0x6F:   // DATETIMN
                    r.ReadByte();
                    switch (r.ReadByte())
                    {
                        case 0: return null;
                        case 4: return Epoch.AddDays(r.ReadUInt16()).AddMinutes(r.ReadUInt16());
                        default: return Epoch.AddDays(r.ReadInt32()).AddMilliseconds(Math.Round(r.ReadUInt32() * 10 / 3.0));
                    }
                case 0xE7:   // NVARCHAR
                case 0xEF:   // NCHAR
                case 0xA7:   // VARCHAR
                case 0xAF:   // CHAR
                    ushort max = r.ReadUInt16();
                    r.ReadBytes(5);   // collation
                    Encoding encoding = type == 0xE7 || type == 0xEF ? Encoding.Unicode : Encoding.Latin1;
                    if (max == 0xFFFF)
                        return ReadPlp(r, encoding);
                    ushort length = r.ReadUInt16();
                    return length == 0xFFFF ? null : encoding.GetString(r.ReadBytes(length));
                default:
                    throw new InvalidDataException("unsupported parameter type 0x" + type.ToString("x2"));
            }
        }

        static string ReadPlp(BinaryReader r, Encoding encoding)
        {
            if (r.ReadUInt64() == ulong.MaxValue)
                return null;
            var bytes = new MemoryStream();
            for (uint chunk = r.ReadUInt32(); chunk > 0; chunk = r.ReadUInt32())
                bytes.Write(r.ReadBytes((int)chunk), 0, (int)chunk);
            return encoding.GetString(bytes.ToArray());
        }

        // ---- results ----

        void WriteResults(List<Result> results, bool inProc)
        {
            byte done = inProc ? (byte)0xFF : (byte)0xFD;
            for (int i = 0; i < results.Count; i++)
            {
                Result result = results[i];
                bool last = i == results.Count - 1 && !inProc;
                if (result.Error != null)
                {
                    WriteError(result.Error);
                    WriteDone(inProc ? (byte)0xFE : (byte)0xFD, DoneError, 0);
                    return;
                }
                if (result.Columns != null)
                    WriteRows(result);
                WriteDone(done, (ushort)(DoneCount | (last ? 0 : DoneMore)), result.Count);
            }
            if (inProc)
            {
                // The return status is always 0 here, whatever the statement did.
                U8(0x79); I32(0);   // RETURNSTATUS
                WriteDone(0xFE, 0, 0);
            }
            else if (results.Count == 0)
                WriteDone(0xFD, 0, 0);
        }

        void WriteRows(Result result)
        {
            U8(0x81);
            U16((ushort)result.Columns.Length);
            foreach (Column c in result.Columns)
            {
                I32(0);        // user type
                U16(0x0001);   // nullable
                switch (c.Type)
                {
                    case ColumnType.Int: U8(0x26); U8(4); break;
                    case ColumnType.BigInt: U8(0x26); U8(8); break;
                    case ColumnType.Float: U8(0x6D); U8(8); break;
                    case ColumnType.DateTime: U8(0x6F); U8(8); break;
                    // Every text column goes out as nvarchar(max), whereas SQL Server sends the
                    // column's declared length.
                    default: U8(0xE7); U16(0xFFFF); Bytes(Collation); break;
                }
                BVarChar(c.Name);
            }
            foreach (object[] row in result.Rows)
            {
                U8(0xD1);
                for (int i = 0; i < row.Length; i++)
                {
                    object v = row[i];
                    switch (result.Columns[i].Type)
                    {
                        case ColumnType.Int:
                            if (v == null) U8(0); else { U8(4); I32(Convert.ToInt32(v)); }
                            break;
                        case ColumnType.BigInt:
                            if (v == null) U8(0); else { U8(8); Bytes(BitConverter.GetBytes(Convert.ToInt64(v))); }
                            break;
                        case ColumnType.Float:
                            if (v == null) U8(0); else { U8(8); Bytes(BitConverter.GetBytes(Convert.ToDouble(v))); }
                            break;
                        case ColumnType.DateTime:
                            if (v == null) { U8(0); break; }
                            DateTime d = v as DateTime? ?? DateTime.Parse(v.ToString(), System.Globalization.CultureInfo.InvariantCulture);
                            U8(8);
                            I32((d.Date - Epoch).Days);
                            I32((int)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3));
                            break;
                        default:
                            if (v == null) { Bytes(BitConverter.GetBytes(ulong.MaxValue)); break; }
                            byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
                            Bytes(BitConverter.GetBytes((ulong)text.Length));
                            if (text.Length > 0) { I32(text.Length); Bytes(text); }
                            I32(0);
                            break;
                    }
                }
            }
        }

        void WriteError(string message)
        {
            var start = Token(0xAA);
            I32(50000);   // number
            U8(1);        // state
            U8(16);       // class
            U16((ushort)message.Length); Bytes(Encoding.Unicode.GetBytes(message));
            BVarChar("sunlight");
            BVarChar("");
            I32(1);
            EndToken(start);
        }

        void WriteDone(byte token, ushort status, long count)
        {
            U8(token);
            U16(status);
            U16(0xC1);
            Bytes(BitConverter.GetBytes(count));
        }

        // ---- writing helpers ----

        long Token(byte token)
        {
            U8(token);
            U16(0);   // length, filled in by EndToken
            return output.Position;
        }

        void EndToken(long start)
        {
            long end = output.Position;
            output.Position = start - 2;
            U16((ushort)(end - start));
            output.Position = end;
        }

        void U8(byte b) { output.WriteByte(b); }
        void U16(ushort v) { Bytes(BitConverter.GetBytes(v)); }
        void I32(int v) { Bytes(BitConverter.GetBytes(v)); }
        void Bytes(byte[] b) { output.Write(b, 0, b.Length); }
        void BVarChar(string s) { U8((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    }
}
