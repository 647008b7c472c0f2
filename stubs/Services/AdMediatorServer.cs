// Stand-in for the ad mediator server (AdMediator.MEDIATOR_SERVICE_URL): a small HTTP/1.1 server on
// 127.0.0.1, reached as an HTTP proxy through http_proxy. It answers every POST with the service
// name from its own setting and keeps each post as a parsed form.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Stubs
{
    public sealed class AdMediatorServer
    {
        private readonly object _Lock = new object();
        private readonly List<Dictionary<string, string>> _Posts = new List<Dictionary<string, string>>();
        private TcpListener _Listener;

        /// <summary>The body of every answer (default "UNITY_ADS").</summary>
        public string ServiceName { get; set; } = "UNITY_ADS";
        public int Port { get; private set; }
        /// <summary>The value for http_proxy, like "http://127.0.0.1:PORT".</summary>
        public string ProxyUrl { get { return "http://127.0.0.1:" + Port; } }

        /// <summary>A copy of the posts received so far, each its form fields plus "_path" (the request target).</summary>
        public List<Dictionary<string, string>> Posts
        {
            get { lock (_Lock) { return _Posts.ConvertAll(p => new Dictionary<string, string>(p)); } }
        }

        public void Start()
        {
            _Listener = new TcpListener(IPAddress.Loopback, 0);
            _Listener.Start();
            Port = ((IPEndPoint)_Listener.LocalEndpoint).Port;
            TcpListener listener = _Listener;
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = await listener.AcceptTcpClientAsync(); }
                    catch (Exception) { return; } // stopped
                    _ = Task.Run(() => Serve(client));
                }
            });
        }

        public void Stop()
        {
            if (_Listener != null) { _Listener.Stop(); _Listener = null; }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    string requestLine = ReadLine(stream);
                    if (string.IsNullOrEmpty(requestLine)) return;
                    string[] parts = requestLine.Split(' ');
                    int length = 0;
                    string line;
                    while (!string.IsNullOrEmpty(line = ReadLine(stream)))
                    {
                        int colon = line.IndexOf(':');
                        if (colon > 0 && line.Substring(0, colon).Trim().Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                            int.TryParse(line.Substring(colon + 1).Trim(), out length);
                    }
                    byte[] body = new byte[length];
                    int read = 0;
                    while (read < length)
                    {
                        int n = stream.Read(body, read, length - read);
                        if (n <= 0) break;
                        read += n;
                    }

                    if (parts[0] != "POST") { Answer(stream, 405, "Method Not Allowed", ""); return; }
                    Dictionary<string, string> form = ParseForm(Encoding.UTF8.GetString(body, 0, read));
                    form["_path"] = parts.Length > 1 ? parts[1] : "";
                    lock (_Lock) _Posts.Add(form);
                    Answer(stream, 200, "OK", ServiceName ?? "");
                }
                catch (IOException) { } // the caller went away
            }
        }

        private static Dictionary<string, string> ParseForm(string body)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                form[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return form;
        }

        private static void Answer(Stream stream, int status, string reason, string body)
        {
            byte[] content = Encoding.UTF8.GetBytes(body);
            string head = "HTTP/1.1 " + status + " " + reason + "\r\nContent-Type: text/plain; charset=utf-8\r\n" +
                          "Content-Length: " + content.Length + "\r\nConnection: close\r\n\r\n";
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(content, 0, content.Length);
            stream.Flush();
        }

        /// <summary>One header line, read byte by byte so the body stays in the stream.</summary>
        private static string ReadLine(Stream stream)
        {
            StringBuilder line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
                if (b != '\r') line.Append((char)b);
            return b < 0 && line.Length == 0 ? null : line.ToString();
        }
    }
}
