// Stand-in for the Eden home server: `dotnet run --project stubs/EveServer -- [--port 18000]
// [--project FILE] [--search-port 17000] [--search-answer-port 17001] [--http-port 18080]`. Listens on 127.0.0.1 only.
// A line `set PID TYPE:VALUE` on standard input (TYPE: UChar, Int, Float, CharString) changes a
// parameter as the house would, and every client gets it.
using System;
using System.IO;
using System.Threading;

namespace EveServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 18000, searchPort = 17000, searchAnswerPort = 17001, httpPort = 18080;
            string project = Path.Combine(AppContext.BaseDirectory, "house.json");

            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--project": project = args[i + 1]; break;
                    case "--search-port": searchPort = int.Parse(args[i + 1]); break;
                    case "--search-answer-port": searchAnswerPort = int.Parse(args[i + 1]); break;
                    case "--http-port": httpPort = int.Parse(args[i + 1]); break;
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            }

            HomeServer server = new HomeServer(project, port, searchPort, searchAnswerPort);
            server.Start();
            HttpServices http = new HttpServices(httpPort);
            http.Start();

            ManualResetEvent quit = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; quit.Set(); };

            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 3 && words[0] == "set")
                {
                    server.Set(uint.Parse(words[1]), words[2]);
                }
                else if (words.Length > 0)
                {
                    Console.Error.WriteLine("usage: set PID TYPE:VALUE");
                }
            }
            quit.WaitOne();
            server.Stop();
            http.Stop();
            return 0;
        }
    }
}
