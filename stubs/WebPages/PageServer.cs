// Stand-in for the IoT web site that iot_sol_main opens: serves the files of a folder over HTTP
// on 127.0.0.1 (GET /NAME gives the file NAME, / gives index.html) and logs each request.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace WebPages
{
    public sealed class PageServer
    {
        readonly string _folder;
        readonly TcpListener _listener;

        public PageServer(string folder, int port)
        {
            _folder = folder;
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

        public void Start()
        {
            _listener.Start();
            Task.Run(accept);
        }

        public void Stop() { _listener.Stop(); }

        async Task accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = await _listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => serve(client));
            }
        }

        void serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                string name = request.Length > 1 ? Path.GetFileName(Uri.UnescapeDataString(request[1].Split('?')[0])) : string.Empty;
                string file = Path.Combine(_folder, name.Length > 0 ? name : "index.html");
                bool found = request[0] == "GET" && File.Exists(file);
                byte[] body = found ? File.ReadAllBytes(file) : Encoding.UTF8.GetBytes("<html><head><title>Not found</title></head></html>");
                Console.WriteLine(string.Join(" ", request) + " -> " + (found ? "200 " + file : "404"));
                string head = (found ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\nContent-Type: text/html; charset=utf-8\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
                stream.Write(Encoding.ASCII.GetBytes(head));
                stream.Write(body);
            }
        }
    }
}
