// Stand-in for SQL Server (none can be had here): a TDS listener that System.Data.SqlClient logs
// in to without encryption and that answers the batch "select @@spid as ID" with the session id
// of its own connection, counted up from 51. Any other batch gets a TDS error.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PosServer.Stubs
{
    public class TdsServer
    {
        const byte PreLogin = 0x12, Login7 = 0x10, SqlBatch = 0x01;

        // VERSION at offset 11 (6 bytes), ENCRYPTION at 17 (1 byte), terminator; then the data:
        // version 15.0.2000, encryption not supported.
        static readonly byte[] PreLoginReply =
        {
            0x00, 0x00, 0x0B, 0x00, 0x06, 0x01, 0x00, 0x11, 0x00, 0x01, 0xFF,
            0x0F, 0x00, 0x07, 0xD0, 0x00, 0x00, 0x02
        };

        readonly TcpListener _listener;
        int _lastSpid = 50;

        public TdsServer(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        public void Start()
        {
            _listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = _listener.AcceptTcpClient();
                        int spid = Interlocked.Increment(ref _lastSpid);
                        new Thread(() => Serve(client, spid)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException)
                {
                    // Stop ends the loop.
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Stop();
        }

        static void Serve(TcpClient client, int spid)
        {
            using (client)
            {
                try
                {
                    NetworkStream s = client.GetStream();
                    byte type;
                    byte[] data;
                    while (Receive(s, out type, out data))
                    {
                        if (type == PreLogin)
                        {
                            Send(s, spid, PreLoginReply);
                        }
                        else if (type == Login7)
                        {
                            Send(s, spid, LoginAck());
                        }
                        else if (type == SqlBatch)
                        {
                            Send(s, spid, Batch(data, spid));
                        }
                    }
                }
                catch (IOException)
                {
                    // The client went away.
                }
            }
        }

        static byte[] LoginAck()
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            byte[] prog = Encoding.Unicode.GetBytes("stub");
            // LOGINACK: SQL interface, TDS 7.4 (high byte first), program name and version.
            w.Write((byte)0xAD);
            w.Write((short)(1 + 4 + 1 + prog.Length + 4));
            w.Write((byte)1);
            w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            w.Write((byte)(prog.Length / 2));
            w.Write(prog);
            w.Write(new byte[] { 15, 0, 7, 0xD0 });
            Done(w, 0, 0);
            return ms.ToArray();
        }

        static byte[] Batch(byte[] data, int spid)
        {
            // The SQL text (UTF-16) follows the ALL_HEADERS block, whose first 4 bytes give its length.
            int headers = BitConverter.ToInt32(data, 0);
            string sql = Encoding.Unicode.GetString(data, headers, data.Length - headers).Trim();
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            if (string.Equals(sql, "select @@spid as ID", StringComparison.OrdinalIgnoreCase))
            {
                // COLMETADATA: one column, user type 0, flags 0, INT4, named ID; one ROW.
                w.Write((byte)0x81);
                w.Write((short)1);
                w.Write(0);
                w.Write((short)0);
                w.Write((byte)0x38);
                w.Write((byte)2);
                w.Write(Encoding.Unicode.GetBytes("ID"));
                w.Write((byte)0xD1);
                w.Write(spid);
                Done(w, 0x10, 1);
            }
            else
            {
                // ERROR: number, state, class 16, message, server name, no procedure, line 1.
                byte[] msg = Encoding.Unicode.GetBytes("This server answers only: select @@spid as ID");
                byte[] server = Encoding.Unicode.GetBytes("stub");
                w.Write((byte)0xAA);
                w.Write((short)(4 + 1 + 1 + 2 + msg.Length + 1 + server.Length + 1 + 4));
                w.Write(50000);
                w.Write((byte)1);
                w.Write((byte)16);
                w.Write((short)(msg.Length / 2));
                w.Write(msg);
                w.Write((byte)(server.Length / 2));
                w.Write(server);
                w.Write((byte)0);
                w.Write(1);
                Done(w, 0x02, 0);
            }
            return ms.ToArray();
        }

        /// <summary>
        /// DONE token: status (0x10 a row count follows, 0x02 error), current command, row count.
        /// </summary>
        static void Done(BinaryWriter w, short status, long rows)
        {
            w.Write((byte)0xFD);
            w.Write(status);
            w.Write((short)0xC1);
            w.Write(rows);
        }

        /// <summary>
        /// Reads one message, joining its packets up to the one marked end of message.
        /// </summary>
        static bool Receive(Stream s, out byte type, out byte[] data)
        {
            var ms = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            data = null;
            do
            {
                if (!ReadFull(s, header))
                {
                    return false;
                }
                type = header[0];
                byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadFull(s, body))
                {
                    return false;
                }
                ms.Write(body, 0, body.Length);
            } while ((header[1] & 0x01) == 0);
            data = ms.ToArray();
            return true;
        }

        static bool ReadFull(Stream s, byte[] buf)
        {
            for (int n = 0, r; n < buf.Length; n += r)
            {
                if ((r = s.Read(buf, n, buf.Length - n)) == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sends a reply as one packet of type "tabular result", marked end of message.
        /// </summary>
        static void Send(Stream s, int spid, byte[] data)
        {
            int len = data.Length + 8;
            s.Write(new byte[] { 0x04, 0x01, (byte)(len >> 8), (byte)len, (byte)(spid >> 8), (byte)spid, 1, 0 }, 0, 8);
            s.Write(data, 0, data.Length);
        }
    }
}
