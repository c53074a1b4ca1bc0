// Stand-in for the Eden home server: `dotnet run --project stubs/EveServer -- [--port 18000]
// [--project FILE] [--search-port 17000] [--search-answer-port 17001]`. Listens on 127.0.0.1 only.
using System;
using System.IO;
using System.Threading;

namespace EveServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 18000, searchPort = 17000, searchAnswerPort = 17001;
            string project = Path.Combine(AppContext.BaseDirectory, "house.json");

            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--project": project = args[i + 1]; break;
                    case "--search-port": searchPort = int.Parse(args[i + 1]); break;
                    case "--search-answer-port": searchAnswerPort = int.Parse(args[i + 1]); break;
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            }

            HomeServer server = new HomeServer(project, port, searchPort, searchAnswerPort);
            server.Start();

            ManualResetEvent quit = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; quit.Set(); };
            quit.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
