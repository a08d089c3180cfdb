// Stand-in for SQL Server, which can't be had here. It speaks just enough TDS on 127.0.0.1 for
// SqlClient to log in and run batches, and hands each batch to SQLite: one in-memory connection
// loaded from a SQL script, where each SQL Server database is an attached in-memory database, so
// [database].dbo.table is run as [database].table. Results go back as NVARCHAR and 8-byte INTN
// columns; a failing statement goes back as an error that SqlClient throws as SqlException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServer
{
    public static class Program
    {
        static void Main(string[] args)
        {
            Start(args.Length > 1 ? int.Parse(args[1]) : 14330, File.ReadAllText(args[0]));
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Loads the script and listens on the port (0 picks a free one).</summary>
        public static TcpListener Start(int port, string script)
        {
            var db = new SqliteConnection("Data Source=:memory:");
            db.Open();
            using (var command = new SqliteCommand(script, db))
                command.ExecuteNonQuery();
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client, db)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        static void Serve(TcpClient client, SqliteConnection db)
        {
            using (client)
            {
                Stream stream = client.GetStream();
                try
                {
                    int type;
                    for (byte[] message; (message = Read(stream, out type)) != null;)
                    {
                        if (type == 0x12) // PRELOGIN: VERSION 14.0, ENCRYPTION not supported
                            Send(stream, new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 14, 0, 0, 0, 0, 0, 2 });
                        else if (type == 0x10) // LOGIN7
                            Send(stream, LoginAck());
                        else if (type == 0x01) // SQLBatch: ALL_HEADERS, then the text
                        {
                            int headers = BitConverter.ToInt32(message, 0);
                            Send(stream, Batch(db, Encoding.Unicode.GetString(message, headers, message.Length - headers)));
                        }
                    }
                }
                catch (IOException) { }
            }
        }

        /// <summary>Reads one message, the payloads of its packets up to the end-of-message bit.</summary>
        static byte[] Read(Stream stream, out int type)
        {
            var message = new MemoryStream();
            var header = new byte[8];
            type = 0;
            do
            {
                if (!Fill(stream, header))
                    return null;
                type = header[0];
                var payload = new byte[(header[2] << 8 | header[3]) - 8];
                if (!Fill(stream, payload))
                    return null;
                message.Write(payload, 0, payload.Length);
            } while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        static bool Fill(Stream stream, byte[] buffer)
        {
            for (int done = 0, read; done < buffer.Length; done += read)
                if ((read = stream.Read(buffer, done, buffer.Length - done)) == 0)
                    return false;
            return true;
        }

        /// <summary>Sends a reply as tabular-result packets of at most 4096 bytes.</summary>
        static void Send(Stream stream, byte[] data)
        {
            int at = 0;
            do
            {
                int length = Math.Min(4088, data.Length - at);
                byte last = (byte)(at + length == data.Length ? 1 : 0);
                stream.Write(new byte[] { 0x04, last, (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, 1, 0 }, 0, 8);
                stream.Write(data, at, length);
                at += length;
            } while (at < data.Length);
        }

        /// <summary>
        /// Any LOGIN7 message is acknowledged without its user name, password or database being
        /// read. This differs from SQL Server, which rejects a failed login.
        /// </summary>
        static byte[] LoginAck()
        {
            const string program = "SqlServer stand-in";
            var reply = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
            reply.Write((byte)0xAD);
            reply.Write((short)(10 + 2 * program.Length));
            reply.Write(new byte[] { 1, 0x74, 0, 0, 4, (byte)program.Length });
            reply.Write(program.ToCharArray());
            reply.Write(new byte[] { 14, 0, 0, 0 });
            Done(reply, 0, 0, 0);
            return ((MemoryStream)reply.BaseStream).ToArray();
        }

        static void Done(BinaryWriter reply, short status, short command, long rows)
        {
            reply.Write((byte)0xFD);
            reply.Write(status);
            reply.Write(command);
            reply.Write(rows);
        }

        static byte[] Batch(SqliteConnection db, string sql)
        {
            var reply = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
            try
            {
                var names = new List<string>();
                var rows = new List<object[]>();
                int affected;
                // Only the bracketed form ].dbo. is rewritten. Other T-SQL reaches SQLite
                // unchanged, and SQL Server syntax that SQLite lacks fails here where the real
                // server would accept it.
                lock (db)
                    using (var command = new SqliteCommand(sql.Replace("].dbo.", "]."), db))
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        for (int i = 0; i < reader.FieldCount; i++)
                            names.Add(reader.GetName(i));
                        while (reader.Read())
                        {
                            var row = new object[reader.FieldCount];
                            reader.GetValues(row);
                            rows.Add(row);
                        }
                        affected = reader.RecordsAffected;
                    }
                if (names.Count == 0)
                {
                    Done(reply, 0x10, 0, Math.Max(affected, 0));
                    return ((MemoryStream)reply.BaseStream).ToArray();
                }
                var integer = new bool[names.Count];
                reply.Write((byte)0x81); // COLMETADATA
                reply.Write((short)names.Count);
                for (int i = 0; i < names.Count; i++)
                {
                    // A column is reported as 8-byte INTN only when every value in it is an
                    // integer or null. All other columns are reported as NVARCHAR, whereas SQL
                    // Server reports each column's declared type, such as datetime.
                    integer[i] = rows.TrueForAll(row => row[i] is DBNull || row[i] is long || row[i] is int);
                    reply.Write(0);
                    reply.Write((short)1); // nullable
                    reply.Write(integer[i] ? new byte[] { 0x26, 8 } : new byte[] { 0xE7, 0x40, 0x1F, 0x09, 0x04, 0xD0, 0x00, 0x34 });
                    reply.Write((byte)names[i].Length);
                    reply.Write(names[i].ToCharArray());
                }
                foreach (object[] row in rows)
                {
                    reply.Write((byte)0xD1); // ROW
                    for (int i = 0; i < row.Length; i++)
                    {
                        if (integer[i] && row[i] is DBNull)
                            reply.Write((byte)0);
                        else if (integer[i])
                        {
                            reply.Write((byte)8);
                            reply.Write(Convert.ToInt64(row[i]));
                        }
                        else if (row[i] is DBNull)
                            reply.Write((short)-1);
                        else
                        {
                            string text = Convert.ToString(row[i]);
                            reply.Write((short)(2 * text.Length));
                            reply.Write(text.ToCharArray());
                        }
                    }
                }
                Done(reply, 0x10, 0xC1, rows.Count);
            }
            catch (SqliteException ex)
            {
                // Every failure goes back as error number 50000, class 16 and state 1. SQL Server
                // instead sends a distinct number for each error, for example 208 for an unknown
                // object.
                reply.Write((byte)0xAA); // ERROR, class 16
                reply.Write((short)(14 + 2 * ex.Message.Length));
                reply.Write(50000);
                reply.Write(new byte[] { 1, 16 });
                reply.Write((short)ex.Message.Length);
                reply.Write(ex.Message.ToCharArray());
                reply.Write(new byte[] { 0, 0, 1, 0, 0, 0 });
                Done(reply, 0x02, 0, 0);
            }
            return ((MemoryStream)reply.BaseStream).ToArray();
        }
    }
}
