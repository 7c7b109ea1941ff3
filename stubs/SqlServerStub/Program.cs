// Stand-in for the cloud SQL Server: answers Mono's SqlClient in TDS on 127.0.0.1 and runs each
// statement on SQLite, with an in-memory database attached as dbo. Usage: PORT [SCRIPT.sql]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServerStub
{
    public class Program
    {
        static SqliteConnection db;

        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]), args.Length > 1 ? args[1] : null);
            Console.WriteLine("Listening on 127.0.0.1:" + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public static void Start(int port, string script)
        {
            db = new SqliteConnection("Data Source=:memory:");
            db.Open();
            new SqliteCommand("ATTACH DATABASE ':memory:' AS dbo", db).ExecuteNonQuery();
            if (script != null)
                new SqliteCommand(File.ReadAllText(script), db).ExecuteNonQuery();
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        static void Serve(TcpClient client)
        {
            using (client)
            {
                Stream stream = client.GetStream();
                BinaryReader input = new BinaryReader(stream);
                try
                {
                    while (true)
                    {
                        // A message is one or more packets; status bit 0x01 marks the last.
                        MemoryStream message = new MemoryStream();
                        byte[] header;
                        do
                        {
                            header = input.ReadBytes(8);
                            if (header.Length < 8)
                                return;
                            byte[] body = input.ReadBytes((header[2] << 8 | header[3]) - 8);
                            message.Write(body, 0, body.Length);
                        } while ((header[1] & 1) == 0);
                        MemoryStream reply = new MemoryStream();
                        BinaryWriter w = new BinaryWriter(reply);
                        reply.Write(new byte[8], 0, 8);
                        if (header[0] == 0x12) // PRELOGIN: VERSION, ENCRYPTION not supported
                            w.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 9, 0, 0, 0, 0, 0, 2 });
                        else if (header[0] == 0x10) // LOGIN7: ENVCHANGE collation, LOGINACK, DONE
                        {
                            // Any LOGIN7 gets a login acknowledgement, whatever user and password
                            // it carries; SQL Server checks the credentials first.
                            w.Write(new byte[] { 0xE3, 8, 0, 7, 5, 9, 4, 0xD0, 0, 0x34, 0, 0xAD, 10, 0, 1, 0x74, 0, 0, 4, 0, 1, 0, 0, 0 });
                            Done(w, 0);
                        }
                        else
                            Run(w, header[0], message.ToArray());
                        // One reply packet: type 4, last, length (big-endian), spid, packet id, window.
                        byte[] packet = reply.ToArray();
                        // The whole reply goes out as one packet, however long; SQL Server splits
                        // a reply into packets of the negotiated size.
                        new byte[] { 4, 1, (byte)(packet.Length >> 8), (byte)packet.Length, 0, 0, 1, 0 }.CopyTo(packet, 0);
                        stream.Write(packet, 0, packet.Length);
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        // A SQL batch (0x01) or an sp_executesql RPC (0x03).
        static void Run(BinaryWriter w, int type, byte[] message)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(message));
            r.ReadBytes(r.ReadInt32() - 4); // ALL_HEADERS
            SqliteCommand command = new SqliteCommand(db);
            if (type == 0x01)
                command.CommandText = Encoding.Unicode.GetString(r.ReadBytes(message.Length));
            else
            {
                r.ReadBytes(6); // 0xFFFF, procedure id, option flags
                for (int i = 0; r.BaseStream.Position < message.Length; i++)
                {
                    string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
                    r.ReadBytes(9); // status, type, max length, collation
                    int length = r.ReadUInt16();
                    // Every parameter value is read as UTF-16 text, or as null for length 0xFFFF,
                    // whatever type the client declared, unlike SQL Server.
                    object value = length == 0xFFFF ? (object)DBNull.Value : Encoding.Unicode.GetString(r.ReadBytes(length));
                    if (i == 0)
                        command.CommandText = (string)value;
                    else if (i > 1) // the second is the declarations
                        command.Parameters.Add(new SqliteParameter(name, value));
                }
            }
            lock (db)
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                int rows = 0;
                if (reader.FieldCount == 0)
                    rows = reader.RecordsAffected;
                else
                {
                    w.Write((byte)0x81);
                    w.Write((short)reader.FieldCount);
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // Every column gets the same fixed type bytes, and every value goes out as
                        // UTF-16 text from Convert.ToString, whatever its SQLite type; SQL Server
                        // sends each column in its own type.
                        w.Write(new byte[] { 0, 0, 0, 0, 1, 0, 0xE7, 0x40, 0x1F, 9, 4, 0xD0, 0, 0x34, (byte)reader.GetName(i).Length });
                        w.Write(Encoding.Unicode.GetBytes(reader.GetName(i)));
                    }
                    for (; reader.Read(); rows++)
                    {
                        w.Write((byte)0xD1);
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            byte[] value = reader.IsDBNull(i) ? null : Encoding.Unicode.GetBytes(Convert.ToString(reader.GetValue(i)));
                            w.Write((ushort)(value == null ? 0xFFFF : value.Length));
                            w.Write(value ?? new byte[0]);
                        }
                    }
                }
                Done(w, rows);
            }
        }

        // DONE: status (0x10: the count is valid), current command, row count.
        static void Done(BinaryWriter w, long rows)
        {
            w.Write((byte)0xFD);
            w.Write((short)0x10);
            w.Write((short)0);
            w.Write(rows);
        }
    }
}
