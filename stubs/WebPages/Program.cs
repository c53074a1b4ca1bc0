// Stand-in for the IoT web site that iot_sol_main opens:
// `dotnet run --project stubs/WebPages -- [--port 18080] [--folder DIR]` serves the pages of DIR
// (default: the pages/ beside it: index.html, the start page, and device.html) on 127.0.0.1 until
// stopped (Ctrl-C); `-- --qr TEXT FILE` writes the picture of a QR code holding TEXT.
using System;
using System.IO;
using System.Threading;

namespace WebPages
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 18080;
            string folder = Path.Combine(AppContext.BaseDirectory, "pages");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--folder": folder = args[i + 1]; break;
                    case "--qr":
                        if (i + 2 >= args.Length) goto default;
                        QrImage.Write(args[i + 1], args[i + 2]);
                        return 0;
                    default: Console.Error.WriteLine("usage: [--port 18080] [--folder DIR] | --qr TEXT FILE"); return 2;
                }
            }
            PageServer server = new PageServer(folder, port);
            server.Start();
            Console.WriteLine("serving " + folder + " on http://127.0.0.1:" + server.port + "/");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
