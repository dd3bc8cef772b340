// A stand-in for SQL Server, for running the program and its tests where no SQL Server can be had.
// It speaks TDS 7.4 on a loopback address: pre-login without encryption, SQL logins checked
// against the catalogue's logins, SQL batches, sp_executesql calls and transaction requests.
// Usage: SqlServerStub ADDRESS PORT [SEED_FOLDER]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStub
{
    public class TdsServer
    {
        #region Private members
        private const byte PacketSqlBatch = 1;
        private const byte PacketRpc = 3;
        private const byte PacketReply = 4;
        private const byte PacketAttention = 6;
        private const byte PacketLogin7 = 16;
        private const byte PacketPreLogin = 18;
        private const byte PacketTransaction = 14;

        private static readonly byte[] Collation = new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private Catalogue _catalogue;
        private TcpListener _listener;
        #endregion

        #region Constructors
        public TdsServer(string seedFolder)
        {
            _catalogue = new Catalogue(seedFolder);
        }
        #endregion

        #region Public interface
        public static void Main(string[] args)
        {
            string seedFolder = args.Length > 2 ? args[2] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed");
            TdsServer server = new TdsServer(seedFolder);
            server.Start(IPAddress.Parse(args[0]), Int32.Parse(args[1]));
            Console.WriteLine("SQL Server stand-in listening on {0},{1}", args[0], server.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        /// <summary>
        /// Listens on the address and port (0 for a free one) and serves each client on a thread.
        /// </summary>
        public void Start(IPAddress address, int port)
        {
            _listener = new TcpListener(address, port);
            _listener.Start();
            Thread acceptThread = new Thread(AcceptClients);
            acceptThread.IsBackground = true;
            acceptThread.Start();
        }

        public void Stop()
        {
            _listener.Stop();
        }
        #endregion

        #region Connection
        private void AcceptClients()
        {
            try
            {
                while (true)
                {
                    TcpClient client = _listener.AcceptTcpClient();
                    Thread clientThread = new Thread(Serve);
                    clientThread.IsBackground = true;
                    clientThread.Start(client);
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(object state)
        {
            TcpClient client = (TcpClient)state;
            NetworkStream stream = client.GetStream();
            Session session = null;
            int packetSize = 4096;

            try
            {
                byte type;
                byte status;
                byte[] message;
                while (ReadMessage(stream, out type, out status, out message))
                {
                    MemoryStream reply = new MemoryStream();
                    BinaryWriter writer = new BinaryWriter(reply, Encoding.Unicode);

                    if (type == PacketPreLogin)
                    {
                        WritePreLogin(writer);
                    }
                    else if (type == PacketLogin7)
                    {
                        session = Login(writer, message, ref packetSize);
                        SendMessage(stream, reply.ToArray(), packetSize);
                        if (session == null)
                            break;
                        continue;
                    }
                    else if (session == null)
                    {
                        break;
                    }
                    else if (type == PacketAttention)
                    {
                        WriteDone(writer, 0xFD, 0x20, 0, 0);
                    }
                    else
                    {
                        if ((status & 0x08) != 0)
                        {
                            _catalogue.EndTransaction(session, false);
                            session.Database = "master";
                        }
                        Request(writer, session, type, message);
                    }

                    SendMessage(stream, reply.ToArray(), packetSize);
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                if (session != null && session.InTransaction)
                    _catalogue.EndTransaction(session, false);
                client.Close();
            }
        }

        private static bool ReadMessage(Stream stream, out byte type, out byte status, out byte[] message)
        {
            MemoryStream body = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            status = 0;
            message = null;
            do
            {
                if (!ReadFully(stream, header, 8))
                    return false;
                type = header[0];
                status = header[1];
                int length = (header[2] << 8) | header[3];
                byte[] data = new byte[length - 8];
                if (!ReadFully(stream, data, data.Length))
                    return false;
                body.Write(data, 0, data.Length);
            } while ((status & 0x01) == 0);

            message = body.ToArray();
            return true;
        }

        private static bool ReadFully(Stream stream, byte[] buffer, int count)
        {
            int offset = 0;
            while (offset < count)
            {
                int read = stream.Read(buffer, offset, count - offset);
                if (read <= 0)
                    return false;
                offset += read;
            }
            return true;
        }

        /// <summary>
        /// Sends a reply split into packets of the agreed size, the last one marked end of message.
        /// </summary>
        private static void SendMessage(Stream stream, byte[] data, int packetSize)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                int length = Math.Min(packetSize - 8, data.Length - offset);
                bool last = offset + length >= data.Length;
                byte[] packet = new byte[length + 8];
                packet[0] = PacketReply;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((length + 8) >> 8);
                packet[3] = (byte)(length + 8);
                packet[6] = packetId++;
                Array.Copy(data, offset, packet, 8, length);
                stream.Write(packet, 0, packet.Length);
                offset += length;
            } while (offset < data.Length);
        }
        #endregion

        #region Login
        /// <summary>
        /// Answers with version 11.0, encryption not supported, and no MARS.
        /// </summary>
        private static void WritePreLogin(BinaryWriter writer)
        {
            byte[] options = new byte[] { 0x00, 0x01, 0x02, 0x04 };
            byte[][] values = new byte[][] {
                new byte[] { 11, 0, 0x08, 0x34, 0, 0 },
                new byte[] { 2 },
                new byte[] { 0 },
                new byte[] { 0 } };
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                writer.Write(options[i]);
                WriteBigEndian(writer, offset);
                WriteBigEndian(writer, values[i].Length);
                offset += values[i].Length;
            }
            writer.Write((byte)0xFF);
            foreach (byte[] value in values)
                writer.Write(value);
        }

        private Session Login(BinaryWriter writer, byte[] login, ref int packetSize)
        {
            int requestedSize = BitConverter.ToInt32(login, 8);
            string user = ReadLoginString(login, 40, false);
            string password = ReadLoginString(login, 44, true);
            string database = ReadLoginString(login, 68, false);

            if (!_catalogue.CheckLogin(user, password))
            {
                WriteError(writer, 18456, 14, "Login failed for user '" + user + "'.");
                WriteDone(writer, 0xFD, 0x02, 0, 0);
                return null;
            }

            Session session = new Session();
            session.Login = user;
            if (database.Length > 0)
                _catalogue.Execute(session, "USE [" + database.Replace("]", "]]") + "]", null);

            if (requestedSize >= 512 && requestedSize <= 32767)
                packetSize = requestedSize;

            WriteEnvChange(writer, 1, session.Database, "master");
            WriteEnvChange(writer, 2, "us_english", "");
            WriteEnvChangeBytes(writer, 7, Collation, new byte[0]);
            WriteEnvChange(writer, 4, packetSize.ToString(), "4096");

            byte[] progName = Encoding.Unicode.GetBytes("Microsoft SQL Server");
            writer.Write((byte)0xAD);
            writer.Write((ushort)(1 + 4 + 1 + progName.Length + 4));
            writer.Write((byte)1);
            writer.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            writer.Write((byte)(progName.Length / 2));
            writer.Write(progName);
            writer.Write(new byte[] { 11, 0, 0x08, 0x34 });
            WriteDone(writer, 0xFD, 0, 0, 0);
            return session;
        }

        /// <summary>
        /// Reads a string of the login record from its offset and length; a password is stored
        /// with each byte XORed with 0xA5 and its halves swapped.
        /// </summary>
        private static string ReadLoginString(byte[] login, int position, bool password)
        {
            int offset = BitConverter.ToUInt16(login, position);
            int length = BitConverter.ToUInt16(login, position + 2) * 2;
            byte[] text = new byte[length];
            Array.Copy(login, offset, text, 0, length);
            if (password)
            {
                for (int i = 0; i < text.Length; i++)
                {
                    byte b = (byte)(text[i] ^ 0xA5);
                    text[i] = (byte)((b << 4) | (b >> 4));
                }
            }
            return Encoding.Unicode.GetString(text);
        }
        #endregion

        #region Requests
        private void Request(BinaryWriter writer, Session session, byte type, byte[] message)
        {
            int position = BitConverter.ToInt32(message, 0);
            bool rpc = type == PacketRpc;
            try
            {
                if (type == PacketTransaction)
                {
                    Transaction(writer, session, BitConverter.ToUInt16(message, position));
                    return;
                }

                string sql;
                Dictionary<string, object> parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                if (rpc)
                    sql = ReadExecuteSql(message, position, parameters);
                else if (type == PacketSqlBatch)
                    sql = Encoding.Unicode.GetString(message, position, message.Length - position);
                else
                    throw new SqlErrorException(4014, 20, "The request type " + type + " is not supported.");

                string oldDatabase = session.Database;
                ResultSet result = _catalogue.Execute(session, sql, parameters);
                if (session.Database != oldDatabase)
                    WriteEnvChange(writer, 1, session.Database, oldDatabase);

                // At most one result set is written per request here; SQL Server sends one for
                // each statement of a batch that returns rows.
                int rows = 0;
                if (result != null)
                {
                    WriteResultSet(writer, result);
                    rows = result.Rows.Count;
                }

                if (rpc)
                {
                    WriteDone(writer, 0xFF, (ushort)(result != null ? 0x11 : 0x01), 0xC1, rows);
                    writer.Write((byte)0x79);
                    writer.Write(0);
                    WriteDone(writer, 0xFE, 0, 0xE0, 0);
                }
                else
                {
                    WriteDone(writer, 0xFD, (ushort)(result != null ? 0x10 : 0), (ushort)(result != null ? 0xC1 : 0), rows);
                }
            }
            catch (SqlErrorException ex)
            {
                WriteError(writer, ex.Number, ex.Severity, ex.Message);
                WriteDone(writer, (byte)(rpc ? 0xFE : 0xFD), 0x02, 0, 0);
            }
        }

        /// <summary>
        /// Begins, commits or rolls back the session's transaction.
        /// </summary>
        private void Transaction(BinaryWriter writer, Session session, ushort requestType)
        {
            byte[] descriptor = BitConverter.GetBytes((long)session.GetHashCode());
            switch (requestType)
            {
                case 5:
                    _catalogue.BeginTransaction(session);
                    WriteEnvChangeBytes(writer, 8, descriptor, new byte[0]);
                    break;
                case 7:
                case 8:
                    _catalogue.EndTransaction(session, requestType == 7);
                    WriteEnvChangeBytes(writer, (byte)(requestType == 7 ? 9 : 10), new byte[0], descriptor);
                    break;
                default:
                    throw new SqlErrorException(4014, 16, "The transaction request " + requestType + " is not supported.");
            }
            WriteDone(writer, 0xFD, 0, 0, 0);
        }

        /// <summary>
        /// Reads an sp_executesql call: the statement, its parameter list, and each parameter's
        /// value by name.
        /// </summary>
        private static string ReadExecuteSql(byte[] message, int position, Dictionary<string, object> parameters)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(message, position, message.Length - position), Encoding.Unicode);
            ushort nameLength = reader.ReadUInt16();
            string procedure = nameLength == 0xFFFF ? (reader.ReadUInt16() == 10 ? "sp_executesql" : "") : new string(reader.ReadChars(nameLength));
            // Any procedure other than sp_executesql gives error 2812 here, while SQL Server runs
            // any stored procedure called by RPC.
            if (String.Compare(procedure, "sp_executesql", true) != 0)
                throw new SqlErrorException(2812, 16, "Could not find stored procedure '" + procedure + "'.");
            reader.ReadUInt16();

            List<object> values = new List<object>();
            while (reader.BaseStream.Position < reader.BaseStream.Length)
            {
                string name = new string(reader.ReadChars(reader.ReadByte()));
                reader.ReadByte();
                object value = ReadValue(reader);
                values.Add(value);
                if (name.Length > 0)
                    parameters[name] = value;
            }

            return (string)values[0];
        }

        /// <summary>
        /// Only INTN (0x26) and NVARCHAR or NCHAR (0xE7, 0xEF) parameters are read. Other types,
        /// such as bit or datetime, give error 8016 here, unlike SQL Server.
        /// </summary>
        private static object ReadValue(BinaryReader reader)
        {
            byte type = reader.ReadByte();
            switch (type)
            {
                case 0x26:
                    reader.ReadByte();
                    byte length = reader.ReadByte();
                    if (length == 0)
                        return null;
                    byte[] number = reader.ReadBytes(length);
                    return length == 8 ? BitConverter.ToInt64(number, 0) : length == 4 ? BitConverter.ToInt32(number, 0) : length == 2 ? BitConverter.ToInt16(number, 0) : (object)number[0];
                case 0xE7:
                case 0xEF:
                    ushort maxLength = reader.ReadUInt16();
                    reader.ReadBytes(5);
                    if (maxLength != 0xFFFF)
                    {
                        ushort size = reader.ReadUInt16();
                        return size == 0xFFFF ? null : Encoding.Unicode.GetString(reader.ReadBytes(size));
                    }
                    if (reader.ReadUInt64() == UInt64.MaxValue)
                        return null;
                    MemoryStream text = new MemoryStream();
                    for (uint chunk = reader.ReadUInt32(); chunk != 0; chunk = reader.ReadUInt32())
                        text.Write(reader.ReadBytes((int)chunk), 0, (int)chunk);
                    return Encoding.Unicode.GetString(text.ToArray());
                default:
                    throw new SqlErrorException(8016, 16, "The parameter type 0x" + type.ToString("X2") + " is not supported.");
            }
        }
        #endregion

        #region Tokens
        private static void WriteResultSet(BinaryWriter writer, ResultSet result)
        {
            writer.Write((byte)0x81);
            writer.Write((ushort)result.Columns.Length);
            for (int i = 0; i < result.Columns.Length; i++)
            {
                writer.Write(0);
                writer.Write((ushort)0x0001);
                if (result.Types[i] == typeof(int))
                {
                    writer.Write(new byte[] { 0x26, 4 });
                }
                else if (result.Types[i] == typeof(string))
                {
                    writer.Write((byte)0xE7);
                    writer.Write((ushort)8000);
                    writer.Write(Collation);
                }
                else
                {
                    writer.Write((byte)0xA5);
                    writer.Write((ushort)8000);
                }
                WriteBVarChar(writer, result.Columns[i]);
            }

            foreach (object[] row in result.Rows)
            {
                writer.Write((byte)0xD1);
                for (int i = 0; i < row.Length; i++)
                {
                    if (result.Types[i] == typeof(int))
                    {
                        writer.Write((byte)(row[i] == null ? 0 : 4));
                        if (row[i] != null)
                            writer.Write((int)row[i]);
                        continue;
                    }
                    byte[] data = row[i] is string ? Encoding.Unicode.GetBytes((string)row[i]) : (byte[])row[i];
                    writer.Write((ushort)(data == null ? 0xFFFF : data.Length));
                    if (data != null)
                        writer.Write(data);
                }
            }
        }

        private static void WriteDone(BinaryWriter writer, byte token, ushort status, ushort command, long rows)
        {
            writer.Write(token);
            writer.Write(status);
            writer.Write(command);
            writer.Write(rows);
        }

        private static void WriteError(BinaryWriter writer, int number, byte severity, string message)
        {
            byte[] server = Encoding.Unicode.GetBytes("SqlServerStub");
            writer.Write((byte)0xAA);
            writer.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length + 1 + 4));
            writer.Write(number);
            writer.Write((byte)1);
            writer.Write(severity);
            writer.Write((ushort)message.Length);
            writer.Write(Encoding.Unicode.GetBytes(message));
            writer.Write((byte)(server.Length / 2));
            writer.Write(server);
            writer.Write((byte)0);
            writer.Write(1);
        }

        private static void WriteEnvChange(BinaryWriter writer, byte type, string newValue, string oldValue)
        {
            writer.Write((byte)0xE3);
            writer.Write((ushort)(1 + 1 + newValue.Length * 2 + 1 + oldValue.Length * 2));
            writer.Write(type);
            WriteBVarChar(writer, newValue);
            WriteBVarChar(writer, oldValue);
        }

        private static void WriteEnvChangeBytes(BinaryWriter writer, byte type, byte[] newValue, byte[] oldValue)
        {
            writer.Write((byte)0xE3);
            writer.Write((ushort)(1 + 1 + newValue.Length + 1 + oldValue.Length));
            writer.Write(type);
            writer.Write((byte)newValue.Length);
            writer.Write(newValue);
            writer.Write((byte)oldValue.Length);
            writer.Write(oldValue);
        }

        private static void WriteBVarChar(BinaryWriter writer, string value)
        {
            writer.Write((byte)value.Length);
            writer.Write(Encoding.Unicode.GetBytes(value));
        }

        private static void WriteBigEndian(BinaryWriter writer, int value)
        {
            writer.Write((byte)(value >> 8));
            writer.Write((byte)value);
        }
        #endregion
    }
}
