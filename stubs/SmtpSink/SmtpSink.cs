// Stand-in for the SMTP server that a report's mail settings name (MailServer/MailServerPort):
// a plain sink that accepts every message on 127.0.0.1 and stores it as <n>.eml in a folder.
// Usage: mono SmtpSink.exe <port> <folder>   (runs until killed)
namespace SmtpSink
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;

    public class SmtpSink : IDisposable
    {
        private readonly TcpListener listener;
        private readonly string folder;
        private int count;

        public SmtpSink(int port, string folder)
        {
            this.folder = folder;
            Directory.CreateDirectory(folder);
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port { get; }

        /// <summary>Raw messages received so far, in order.</summary>
        public List<string> Messages { get; } = new List<string>();

        public static void Main(string[] args)
        {
            using (var sink = new SmtpSink(int.Parse(args[0]), args[1]))
            {
                Console.WriteLine("SMTP sink on 127.0.0.1:" + sink.Port + ", mail to " + Path.GetFullPath(args[1]));
                Thread.Sleep(Timeout.Infinite);
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            using (var reader = new StreamReader(stream, Encoding.ASCII))
            using (var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
            {
                writer.WriteLine("220 localhost SMTP sink ready");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string command = line.Length >= 4 ? line.Substring(0, 4).ToUpperInvariant() : line.ToUpperInvariant();
                    switch (command)
                    {
                        case "EHLO":
                        case "HELO":
                            writer.WriteLine("250 localhost");
                            break;
                        case "DATA":
                            writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                            var message = new StringBuilder();
                            while ((line = reader.ReadLine()) != null && line != ".")
                                message.Append(line.StartsWith("..") ? line.Substring(1) : line).Append("\r\n");
                            Store(message.ToString());
                            writer.WriteLine("250 OK");
                            break;
                        case "QUIT":
                            writer.WriteLine("221 Bye");
                            return;
                        default:
                            // MAIL, RCPT, RSET, NOOP and anything else are accepted.
                            writer.WriteLine("250 OK");
                            break;
                    }
                }
            }
        }

        private void Store(string message)
        {
            lock (Messages)
            {
                Messages.Add(message);
                File.WriteAllText(Path.Combine(folder, Interlocked.Increment(ref count) + ".eml"), message);
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
