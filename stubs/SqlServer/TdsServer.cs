// Small working replacement for SQL Server, which cannot be had here: a TDS 7.4 server on
// 127.0.0.1 that takes a login without encryption and answers SQL batches of the form
// "SELECT <columns or *> FROM <table>" from <table>.csv in its data folder. The CSV's first line
// (after # comments) names the columns with their types ("UserName nvarchar,IsDesigner bit"). An unknown table or
// column is answered with the error SQL Server gives (208, 207).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SqlServerStandIn
{
    public class TdsServer
    {
        private const byte PreLogin = 0x12, Login7 = 0x10, SqlBatch = 0x01, Attention = 0x06, Reply = 0x04;
        private readonly string dataFolder;
        private readonly TcpListener listener;

        public TdsServer(string dataFolder, int port)
        {
            this.dataFolder = dataFolder;
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        new Thread(() => Serve(client)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException)
                {
                    // stopped
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop() => listener.Stop();

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    while (ReadMessage(stream, out byte type, out byte[] data))
                    {
                        switch (type)
                        {
                            case PreLogin:
                                Send(stream, PreLoginReply());
                                break;
                            // The Login7 packet is never parsed, so any user name, password and
                            // database are accepted and the session always reports master, whereas
                            // SQL Server checks the credentials and refuses a bad login.
                            case Login7:
                                Send(stream, LoginReply());
                                break;
                            case SqlBatch:
                                int headers = BitConverter.ToInt32(data, 0);
                                Send(stream, Answer(Encoding.Unicode.GetString(data, headers, data.Length - headers)));
                                break;
                            case Attention:
                                Send(stream, Done(0x20, 0));
                                break;
                        }
                    }
                }
                catch (IOException)
                {
                    // client went away
                }
            }
        }

        /// <summary>Reads the packets of one message up to the one marked end of message.</summary>
        private static bool ReadMessage(Stream stream, out byte type, out byte[] data)
        {
            MemoryStream message = new MemoryStream();
            type = 0;
            while (true)
            {
                byte[] header = ReadExactly(stream, 8);
                if (header == null)
                {
                    data = null;
                    return false;
                }
                type = header[0];
                int length = (header[2] << 8) | header[3];
                byte[] body = ReadExactly(stream, length - 8);
                if (body == null)
                {
                    data = null;
                    return false;
                }
                message.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0) break;
            }
            data = message.ToArray();
            return true;
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0) return null;
                read += n;
            }
            return buffer;
        }

        private static void Send(Stream stream, byte[] payload)
        {
            const int max = 4096 - 8;
            int offset = 0;
            byte packetId = 1;
            do
            {
                int size = Math.Min(max, payload.Length - offset);
                bool last = offset + size >= payload.Length;
                byte[] packet = new byte[size + 8];
                packet[0] = Reply;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((size + 8) >> 8);
                packet[3] = (byte)(size + 8);
                packet[6] = packetId++;
                Buffer.BlockCopy(payload, offset, packet, 8, size);
                stream.Write(packet, 0, packet.Length);
                offset += size;
            } while (offset < payload.Length);
            stream.Flush();
        }

        private static byte[] PreLoginReply()
        {
            // VERSION (6 bytes), ENCRYPTION = not supported, INSTOPT, MARS off
            byte[][] options = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[] { 0 } };
            byte[] tokens = { 0x00, 0x01, 0x02, 0x04 };
            MemoryStream ms = new MemoryStream();
            int offset = tokens.Length * 5 + 1;
            for (int i = 0; i < tokens.Length; i++)
            {
                ms.WriteByte(tokens[i]);
                ms.WriteByte((byte)(offset >> 8)); ms.WriteByte((byte)offset);
                ms.WriteByte(0); ms.WriteByte((byte)options[i].Length);
                offset += options[i].Length;
            }
            ms.WriteByte(0xFF);
            foreach (byte[] option in options) ms.Write(option, 0, option.Length);
            return ms.ToArray();
        }

        private static byte[] LoginReply()
        {
            Token reply = new Token();
            reply.EnvChange(1, BVarChar("master"), BVarChar("master"));
            reply.EnvChange(7, new byte[] { 5, 0x09, 0x04, 0xD0, 0x00, 0x34 }, new byte[] { 0 });
            reply.EnvChange(4, BVarChar("4096"), BVarChar("4096"));
            Token ack = new Token();
            ack.Byte(1);
            ack.Bytes(0x74, 0x00, 0x00, 0x04);
            ack.Bytes(BVarChar("Microsoft SQL Server"));
            ack.Bytes(15, 0, 0x07, 0xD0);
            reply.Byte(0xAD);
            reply.UShort(ack.Length);
            reply.Bytes(ack.ToArray());
            reply.Bytes(Done(0, 0));
            return reply.ToArray();
        }

        private static byte[] Done(ushort status, long rows)
        {
            Token done = new Token();
            done.Byte(0xFD);
            done.UShort(status);
            done.UShort(0xC1);
            done.Bytes(BitConverter.GetBytes(rows));
            return done.ToArray();
        }

        private static byte[] BVarChar(string text)
        {
            byte[] chars = Encoding.Unicode.GetBytes(text);
            return new[] { (byte)text.Length }.Concat(chars).ToArray();
        }

        /// <summary>Answers one batch: the rows of a plain SELECT, or an error.</summary>
        private byte[] Answer(string sql)
        {
            // Only a single-table SELECT of named columns or * is understood; WHERE, ORDER BY,
            // joins or any other statement get error 102, while SQL Server would run them.
            Match m = Regex.Match(sql.Trim().TrimEnd(';'), @"^SELECT\s+(?<cols>.+?)\s+FROM\s+(?<table>[\w\.\[\]]+)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // The message names the batch's last word, not the token at the fault that SQL Server
            // reports.
            if (!m.Success) return Error(102, 15, "Incorrect syntax near '" + sql.Trim().Split(' ').Last() + "'.");
            string table = m.Groups["table"].Value.Split('.').Last().Trim('[', ']');
            string file = Path.Combine(dataFolder, table + ".csv");
            if (!Regex.IsMatch(table, @"^\w+$") || !File.Exists(file)) return Error(208, 16, "Invalid object name '" + m.Groups["table"].Value + "'.");

            string[] lines = File.ReadAllLines(file, Encoding.UTF8).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")).ToArray();
            // Columns not typed bit, including int or a column with no type, are sent as nvarchar,
            // so the client receives strings, whereas SQL Server sends each column's own type.
            string[][] header = lines[0].Split(',').Select(h => h.Trim().Split(' ')).ToArray();
            List<int> picked = new List<int>();
            foreach (string wanted in m.Groups["cols"].Value.Split(',').Select(c => c.Trim().Trim('[', ']')))
            {
                if (wanted == "*")
                {
                    picked.AddRange(Enumerable.Range(0, header.Length));
                    continue;
                }
                int index = Array.FindIndex(header, h => h[0].Equals(wanted, StringComparison.OrdinalIgnoreCase));
                if (index < 0) return Error(207, 16, "Invalid column name '" + wanted + "'.");
                picked.Add(index);
            }

            Token reply = new Token();
            reply.Byte(0x81);
            reply.UShort(picked.Count);
            foreach (int c in picked)
            {
                reply.Bytes(0, 0, 0, 0);
                reply.UShort(0x0009); // nullable, updatable
                if (IsBit(header[c]))
                {
                    reply.Bytes(0x68, 1);
                }
                else
                {
                    reply.Byte(0xE7);
                    reply.UShort(8000);
                    reply.Bytes(0x09, 0x04, 0xD0, 0x00, 0x34);
                }
                reply.Bytes(BVarChar(header[c][0]));
            }
            int rows = 0;
            foreach (string line in lines.Skip(1))
            {
                string[] cells = line.Split(',');
                reply.Byte(0xD1);
                foreach (int c in picked)
                {
                    string cell = c < cells.Length ? cells[c].Trim() : "";
                    if (IsBit(header[c]))
                    {
                        if (cell.Length == 0) reply.Byte(0);
                        else reply.Bytes(1, (byte)(cell == "1" || cell.Equals("true", StringComparison.OrdinalIgnoreCase) ? 1 : 0));
                    }
                    else
                    {
                        // A text cell is never sent as NULL: empty or missing cells arrive as
                        // empty strings, while SQL Server can return NULL; only bit cells can be
                        // NULL here.
                        byte[] text = Encoding.Unicode.GetBytes(cell);
                        reply.UShort(text.Length);
                        reply.Bytes(text);
                    }
                }
                rows++;
            }
            reply.Bytes(Done(0x10, rows));
            return reply.ToArray();
        }

        private static bool IsBit(string[] column) => column.Length > 1 && column[1].Equals("bit", StringComparison.OrdinalIgnoreCase);

        private static byte[] Error(int number, byte level, string message)
        {
            Token error = new Token();
            error.Bytes(BitConverter.GetBytes(number));
            error.Bytes(1, level);
            error.UShort(message.Length);
            error.Bytes(Encoding.Unicode.GetBytes(message));
            error.Bytes(BVarChar("127.0.0.1"));
            error.Bytes(BVarChar(""));
            error.Bytes(BitConverter.GetBytes(1));
            Token reply = new Token();
            reply.Byte(0xAA);
            reply.UShort(error.Length);
            reply.Bytes(error.ToArray());
            reply.Bytes(Done(0x02, 0));
            return reply.ToArray();
        }

        /// <summary>Little-endian writer for token streams.</summary>
        private class Token
        {
            private readonly MemoryStream ms = new MemoryStream();

            public int Length => (int)ms.Length;

            public void Byte(byte b) => ms.WriteByte(b);

            public void Bytes(params byte[] bytes) => ms.Write(bytes, 0, bytes.Length);

            public void UShort(int value) => Bytes((byte)value, (byte)(value >> 8));

            public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
            {
                Byte(0xE3);
                UShort(1 + newValue.Length + oldValue.Length);
                Byte(type);
                Bytes(newValue);
                Bytes(oldValue);
            }

            public byte[] ToArray() => ms.ToArray();
        }
    }

    internal static class Program
    {
        /// <summary>SqlServer.exe [port] [data folder]: serves until stdin closes or the process is ended.</summary>
        private static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 14330;
            string folder = args.Length > 1 ? args[1] : AppDomain.CurrentDomain.BaseDirectory;
            TdsServer server = new TdsServer(folder, port);
            server.Start();
            Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + server.Port + ", tables from " + folder);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
