// Stand-in for Microsoft SQL Server (not served, not on these machines): one client connection,
// speaking TDS 7.4 as the protocol's documentation (MS-TDS) describes it. PRELOGIN is answered
// without encryption; LOGIN7's database name opens the SQLite file <name>.db in the server's folder
// (user and password are accepted); SQL batches, RPC sp_executesql calls with their typed parameters
// and transaction requests run on that file through Mono.Data.Sqlite, once the SQL CE stand-in's
// SqlTranslator has rewritten SQL Server's syntax. The answers are TDS tokens: result sets typed
// from the declared column types, row counts, and SQLite's errors as ERROR tokens.
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServer
{
    internal sealed class TdsSession
    {
        // Message types.
        private const byte SqlBatch = 0x01, Rpc = 0x03, TabularResult = 0x04, Attention = 0x06,
            TransactionManager = 0x0E, Login7 = 0x10, PreLogin = 0x12;
        // Tokens.
        private const byte ColumnMetadata = 0x81, Row = 0xD1, Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF,
            ReturnStatus = 0x79, Error = 0xAA, LoginAck = 0xAD, EnvChange = 0xE3;
        // DONE status bits.
        private const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
        // TYPE_INFO types of result columns.
        private const byte IntN = 0x26, BitN = 0x68, FloatN = 0x6D, VarBinary = 0xA5, NVarChar = 0xE7;
        private const int PacketSize = 4096;
        // SQL_Latin1_General_CP1_CI_AS: LCID 0x0409 with the ignore case, kana and width flags; sort id 52.
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly Regex Change = new Regex(@"^\s*(?:insert|update|delete)\b", RegexOptions.IgnoreCase);

        private readonly TcpClient client;
        private readonly Stream stream;
        private readonly string folder;
        private readonly MemoryStream response = new MemoryStream();
        private readonly BinaryWriter writer;
        private SqliteConnection database;
        private long lastDone = -1;
        private byte packetId;
        private long transactions;

        public TdsSession(TcpClient client, string folder)
        {
            this.client = client;
            this.folder = folder;
            stream = client.GetStream();
            writer = new BinaryWriter(response);
        }

        public void Run()
        {
            try
            {
                byte type;
                byte[] message;
                while (Receive(out type, out message))
                {
                    try
                    {
                        Answer(type, message);
                    }
                    catch (Exception e)
                    {
                        // The error (SQLite's, for a statement) goes back in place of the answer.
                        response.SetLength(0);
                        WriteError(50000, e.Message);
                        WriteDone(Done, DoneError, 0);
                    }
                    Send();
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                if (database != null)
                    database.Dispose();
                client.Close();
            }
        }

        private void Answer(byte type, byte[] message)
        {
            switch (type)
            {
                case PreLogin:
                    AnswerPreLogin();
                    break;
                case Login7:
                    Login(message);
                    break;
                case SqlBatch:
                    var batch = new TdsReader(message);
                    batch.SkipHeaders();
                    Execute(batch.Rest(), new List<SqliteParameter>(), Done);
                    break;
                case Rpc:
                    Call(new TdsReader(message));
                    break;
                case TransactionManager:
                    ManageTransaction(new TdsReader(message));
                    break;
                case Attention:
                    WriteDone(Done, DoneAttention, 0);
                    break;
                default:
                    throw new NotSupportedException("The stand-in does not handle TDS messages of type 0x" + type.ToString("X2") + ".");
            }
        }

        // A message is one or more packets: an 8-byte header (type, status with the end-of-message
        // bit 0x01, big-endian length including the header, SPID, packet id, window), then data.
        private bool Receive(out byte type, out byte[] message)
        {
            var body = new MemoryStream();
            var header = new byte[8];
            type = 0;
            message = null;
            do
            {
                if (!Fill(header))
                    return false;
                type = header[0];
                var data = new byte[((header[2] << 8) | header[3]) - header.Length];
                if (!Fill(data))
                    return false;
                body.Write(data, 0, data.Length);
            }
            while ((header[1] & 0x01) == 0);
            message = body.ToArray();
            return true;
        }

        private bool Fill(byte[] buffer)
        {
            for (int read = 0, count; read < buffer.Length; read += count)
                if ((count = stream.Read(buffer, read, buffer.Length - read)) == 0)
                    return false;
            return true;
        }

        // The answer goes back as tabular-result packets; the last DONE token loses its "more" bit.
        private void Send()
        {
            var data = response.ToArray();
            if (lastDone >= 0)
                data[lastDone] &= unchecked((byte)~DoneMore);
            var offset = 0;
            do
            {
                var length = Math.Min(PacketSize - 8, data.Length - offset);
                var packet = new byte[length + 8];
                packet[0] = TabularResult;
                packet[1] = (byte)(offset + length == data.Length ? 1 : 0);
                packet[2] = (byte)((length + 8) >> 8);
                packet[3] = (byte)(length + 8);
                packet[5] = 51;
                packet[6] = ++packetId;
                Buffer.BlockCopy(data, offset, packet, 8, length);
                stream.Write(packet, 0, packet.Length);
                offset += length;
            }
            while (offset < data.Length);
            stream.Flush();
            response.SetLength(0);
            lastDone = -1;
        }

        // Options VERSION (11.0, as SQL Server 2012), ENCRYPTION (2: not supported, so nothing is
        // encrypted), INSTOPT (the default instance), THREADID (none) and MARS (off), each as token,
        // big-endian offset and length, then 0xFF and their data.
        private void AnswerPreLogin()
        {
            var options = new[] { new byte[] { 11, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            var offset = options.Length * 5 + 1;
            for (var i = 0; i < options.Length; i++)
            {
                writer.Write((byte)i);
                writer.Write(new[] { (byte)(offset >> 8), (byte)offset, (byte)0, (byte)options[i].Length });
                offset += options[i].Length;
            }
            writer.Write((byte)0xFF);
            foreach (var option in options)
                writer.Write(option);
        }

        // LOGIN7's fixed part holds the offset and length (in characters) of each variable field; the
        // database's pair stands at byte 68. No name is the default database, master.
        private void Login(byte[] message)
        {
            var name = Encoding.Unicode.GetString(message, BitConverter.ToUInt16(message, 68), BitConverter.ToUInt16(message, 70) * 2);
            if (name.Length == 0)
                name = "master";
            database = new SqliteConnection("Data Source=" + Path.Combine(folder, name + ".db") + ";Version=3");
            database.Open();
            WriteEnvChange(1, Encoding.Unicode.GetBytes(name), Encoding.Unicode.GetBytes("master"), 2);
            WriteEnvChange(7, Collation, new byte[0], 1);
            Token(LoginAck, w =>
            {
                w.Write((byte)1);
                w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                WriteName(w, "SQL Server stand-in");
                w.Write(new byte[] { 11, 0, 0, 0 });
            });
            var size = Encoding.Unicode.GetBytes(PacketSize.ToString(CultureInfo.InvariantCulture));
            WriteEnvChange(4, size, size, 2);
            WriteDone(Done, 0, 0);
        }

        // Each RPC: the procedure's name or id (0xFFFF then the id; sp_executesql is 10), option
        // flags, then parameters (name, status flags, TYPE_INFO and value). sp_executesql's are the
        // statement, the parameters' declarations, then the parameters. RPCs in one message are
        // separated by 0xFF (or 0xFE, "don't execute").
        private void Call(TdsReader reader)
        {
            reader.SkipHeaders();
            while (!reader.End)
            {
                var length = reader.UInt16();
                var procedure = length == 0xFFFF ? reader.UInt16().ToString(CultureInfo.InvariantCulture) : reader.Chars(length);
                reader.UInt16();
                var values = new List<object>();
                var parameters = new List<SqliteParameter>();
                while (!reader.End && reader.Next < 0xFE)
                {
                    var name = reader.Chars(reader.Byte());
                    reader.Byte();
                    var value = reader.Value();
                    values.Add(value);
                    if (values.Count > 2)
                        parameters.Add(new SqliteParameter(name, value));
                }
                if (procedure != "10" && !procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
                    throw new NotSupportedException("Could not find stored procedure '" + procedure + "'.");
                Execute(Convert.ToString(values[0], CultureInfo.InvariantCulture), parameters, DoneInProc);
                writer.Write(ReturnStatus);
                writer.Write(0);
                WriteDone(DoneProc, 0, 0);
                if (!reader.End)
                    reader.Byte();
            }
        }

        // Requests 5 (begin), 7 (commit) and 8 (roll back a transaction); the answer's ENVCHANGE
        // (8, 9 or 10) carries the 8-byte transaction descriptor.
        private void ManageTransaction(TdsReader reader)
        {
            reader.SkipHeaders();
            var request = reader.UInt16();
            var descriptor = BitConverter.GetBytes(request == 5 ? ++transactions : transactions);
            switch (request)
            {
                case 5:
                    Run("BEGIN");
                    WriteEnvChange(8, descriptor, new byte[0], 1);
                    break;
                case 7:
                    Run("COMMIT");
                    WriteEnvChange(9, new byte[0], descriptor, 1);
                    break;
                case 8:
                    Run("ROLLBACK");
                    WriteEnvChange(10, new byte[0], descriptor, 1);
                    break;
                default:
                    throw new NotSupportedException("The stand-in does not handle transaction manager request " + request + ".");
            }
            WriteDone(Done, 0, 0);
        }

        private void Run(string sql)
        {
            using (var command = database.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        // One statement (or several, as SQLite runs them): schema export guards and constraint
        // changes go to the translator; other SQL is translated and run, and each result set is
        // sent whole. Insert, update and delete report their row count.
        private void Execute(string sql, List<SqliteParameter> parameters, byte done)
        {
            var statement = SqlTranslator.Guard(database, sql);
            if (statement == null || SqlTranslator.TryChangeConstraint(database, statement))
            {
                WriteDone(done, 0, 0);
                return;
            }
            using (var command = database.CreateCommand())
            {
                command.CommandText = SqlTranslator.Translate(statement);
                command.Parameters.AddRange(parameters.ToArray());
                using (var reader = command.ExecuteReader())
                {
                    var results = false;
                    do
                    {
                        if (reader.FieldCount == 0)
                            continue;
                        WriteResult(reader);
                        WriteDone(done, 0, 0);
                        results = true;
                    }
                    while (reader.NextResult());
                    if (Change.IsMatch(statement))
                        WriteDone(done, DoneCount, reader.RecordsAffected);
                    else if (!results)
                        WriteDone(done, 0, 0);
                }
            }
        }

        // COLMETADATA (user type, flags: nullable, TYPE_INFO, name), then a ROW token for each row.
        private void WriteResult(SqliteDataReader reader)
        {
            var declared = new string[reader.FieldCount];
            var rows = new List<object[]>();
            while (reader.Read())
            {
                if (rows.Count == 0)
                    for (var i = 0; i < declared.Length; i++)
                        declared[i] = reader.GetDataTypeName(i);
                var row = new object[declared.Length];
                reader.GetValues(row);
                rows.Add(row);
            }
            var types = new byte[declared.Length][];
            writer.Write(ColumnMetadata);
            writer.Write((ushort)declared.Length);
            for (var i = 0; i < declared.Length; i++)
            {
                types[i] = TypeInfo(declared[i] ?? (rows.Count == 0 ? reader.GetDataTypeName(i) : null), rows, i);
                writer.Write(0);
                writer.Write((ushort)0x0001);
                writer.Write(types[i]);
                if (types[i][0] == NVarChar)
                    writer.Write(Collation);
                WriteName(writer, reader.GetName(i));
            }
            foreach (var row in rows)
            {
                writer.Write(Row);
                for (var i = 0; i < row.Length; i++)
                    WriteValue(types[i], row[i]);
            }
        }

        // The declared column type picks the TDS type: text types are nvarchar(max), binary ones
        // varbinary(max), then bigint, int, bit, real and float. A column without one (an
        // expression) takes its type from its values.
        private static byte[] TypeInfo(string declared, List<object[]> rows, int column)
        {
            var name = (declared ?? "").ToUpperInvariant();
            if (name.Length == 0)
            {
                var value = rows.Find(row => !(row[column] is DBNull));
                var type = value == null ? null : value[column].GetType();
                name = type == typeof(string) ? "TEXT" : type == typeof(byte[]) ? "BLOB" : type == typeof(double) ? "FLOAT" : type == typeof(long) ? "BIGINT" : "INT";
            }
            if (name.Contains("CHAR") || name.Contains("TEXT") || name.Contains("CLOB"))
                return new byte[] { NVarChar, 0xFF, 0xFF };
            if (name.Contains("BINARY") || name.Contains("BLOB") || name.Contains("IMAGE"))
                return new byte[] { VarBinary, 0xFF, 0xFF };
            if (name.Contains("BIGINT"))
                return new byte[] { IntN, 8 };
            if (name.Contains("INT"))
                return new byte[] { IntN, 4 };
            if (name.Contains("BIT"))
                return new byte[] { BitN, 1 };
            if (name.Contains("REAL"))
                return new byte[] { FloatN, 4 };
            if (name.Contains("FLOA") || name.Contains("DOUB"))
                return new byte[] { FloatN, 8 };
            throw new NotSupportedException("The stand-in sends no column of type " + declared + ".");
        }

        private void WriteValue(byte[] type, object value)
        {
            if (value is DBNull)
            {
                if (type.Length == 3)
                    writer.Write(ulong.MaxValue);
                else
                    writer.Write((byte)0);
                return;
            }
            switch (type[0])
            {
                case NVarChar:
                    WritePartiallyLengthPrefixed(Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture)));
                    break;
                case VarBinary:
                    WritePartiallyLengthPrefixed((byte[])value);
                    break;
                case BitN:
                    writer.Write(new[] { (byte)1, (byte)(Convert.ToBoolean(value) ? 1 : 0) });
                    break;
                default:
                    writer.Write(type[1]);
                    if (type[0] == FloatN && type[1] == 4)
                        writer.Write(Convert.ToSingle(value));
                    else if (type[0] == FloatN)
                        writer.Write(Convert.ToDouble(value));
                    else if (type[1] == 8)
                        writer.Write(Convert.ToInt64(value));
                    else
                        writer.Write(Convert.ToInt32(value));
                    break;
            }
        }

        // PLP: the total length, the data as one chunk with a 4-byte length, and an empty chunk.
        private void WritePartiallyLengthPrefixed(byte[] bytes)
        {
            writer.Write((ulong)bytes.Length);
            if (bytes.Length > 0)
            {
                writer.Write(bytes.Length);
                writer.Write(bytes);
            }
            writer.Write(0);
        }

        // ENVCHANGE: the type, then the new and old values, each with a 1-byte length in units of
        // "unit" bytes (2 for the strings, 1 for binary values).
        private void WriteEnvChange(byte type, byte[] newValue, byte[] oldValue, int unit)
        {
            Token(EnvChange, w =>
            {
                w.Write(type);
                w.Write((byte)(newValue.Length / unit));
                w.Write(newValue);
                w.Write((byte)(oldValue.Length / unit));
                w.Write(oldValue);
            });
        }

        // ERROR: number, state, class 16 (an error the user can correct), the message, server and
        // procedure names and the line.
        private void WriteError(int number, string message)
        {
            Token(Error, w =>
            {
                w.Write(number);
                w.Write((byte)1);
                w.Write((byte)16);
                w.Write((ushort)message.Length);
                w.Write(Encoding.Unicode.GetBytes(message));
                WriteName(w, "SqlServer");
                WriteName(w, "");
                w.Write(1);
            });
        }

        // DONE, DONEPROC or DONEINPROC: status, current command and the 8-byte row count.
        private void WriteDone(byte token, ushort status, long count)
        {
            writer.Write(token);
            lastDone = response.Position;
            writer.Write((ushort)(status | DoneMore));
            writer.Write((ushort)0);
            writer.Write(count);
        }

        // A token whose data follows its 2-byte length.
        private void Token(byte token, Action<BinaryWriter> write)
        {
            var data = new MemoryStream();
            write(new BinaryWriter(data));
            writer.Write(token);
            writer.Write((ushort)data.Length);
            writer.Write(data.ToArray());
        }

        private static void WriteName(BinaryWriter w, string name)
        {
            w.Write((byte)name.Length);
            w.Write(Encoding.Unicode.GetBytes(name));
        }
    }
}
