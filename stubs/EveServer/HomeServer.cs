// Stand-in for the Eden home server that Eve logs into. It listens on 127.0.0.1 only, checks each
// login against its house file, answers the server queries (serial, client level, time stamp,
// configuration MD5, version, licence id), sends the house as a .eden (a zip of project.json and
// images/) on download, keeps every parameter's value (a value set by a client goes back to every
// client as Physical), answers the logic messages and the logic data tunnel's requests
// (HomeServer.Tunnel.cs) from its own state and answers EveSearch's
// question with "x|type|licenceID". It logs every frame it gets and sends. Frames and logic
// messages are the client's own classes (src/Eden/Eden/Frame.cs, EdenLogicProtocol.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using syvelin;
using syvelin.Eden;
using syvelin.Logic.Parser.Eden;

namespace EveServer
{
    public partial class HomeServer
    {
        private class Client
        {
            public System.Net.Sockets.TcpClient socket;
            public Stream stream;
            public string name;
            public string user = string.Empty;
            public byte level = 0;
            public object sendLock = new object();
        }

        private class Account
        {
            public string password;
            public byte level;
        }

        private const string SEARCH_QUESTION = "eve-wa-doko-desu-ka";
        private const int DOWNLOAD_CHUNK = 16 * 1024;
        // a 1x1 transparent PNG: the placeholder for every image of the house
        private static readonly byte[] BLANK_PNG = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        private string m_houseFile;
        private int m_port;
        private int m_searchPort;
        private int m_searchAnswerPort;

        private string m_serial = string.Empty;
        private string m_version = string.Empty;
        private string m_license = string.Empty;
        private string m_type = string.Empty;
        private int m_maxClients = 8;
        private Dictionary<string, Account> m_accounts = new Dictionary<string, Account>();
        private Dictionary<uint, Frame> m_values = new Dictionary<uint, Frame>();
        private HouseCharts m_charts;
        private Dictionary<uint, Dictionary<string, string>> m_timers = new Dictionary<uint, Dictionary<string, string>>();
        private Dictionary<uint, int> m_scenarioValues = new Dictionary<uint, int>();
        private Dictionary<uint, string> m_scenarioRecords = new Dictionary<uint, string>();
        private byte[] m_eden = null;
        private string m_edenMd5 = string.Empty;
        private int m_lastMid = 0;
        private int m_downloads = 0;

        private TcpListener m_listener = null;
        private UdpClient m_search = null;
        private List<Client> m_clients = new List<Client>();
        private volatile bool m_running = false;

        public HomeServer(string houseFile, int port = 18000, int searchPort = 17000, int searchAnswerPort = 17001)
        {
            m_houseFile = houseFile;
            m_port = port;
            m_searchPort = searchPort;
            m_searchAnswerPort = searchAnswerPort;
        }

        public int port { get { return m_port; } }
        public string serial { get { return m_serial; } }
        public string edenMd5 { get { return m_edenMd5; } }
        public int downloads { get { return m_downloads; } }
        public int searchPort { get { return m_searchPort; } }
        public int searchAnswerPort { get { return m_searchAnswerPort; } }

        //////////////////////////////////////////////////
        // start / stop
        public void Start()
        {
            load_house();

            m_listener = new TcpListener(IPAddress.Loopback, m_port);
            m_listener.Start();
            m_port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
            m_running = true;
            start_thread(thread_accept);

            if (m_searchPort > 0)
            {
                m_search = new UdpClient(new IPEndPoint(IPAddress.Loopback, m_searchPort));
                start_thread(thread_search);
            }

            log("listening on 127.0.0.1:" + m_port + (m_searchPort > 0 ? ", search on 127.0.0.1:" + m_searchPort : string.Empty) +
                ", house " + m_serial + " (" + m_eden.Length + " bytes, md5 " + m_edenMd5 + ")");
        }

        public void Stop()
        {
            m_running = false;
            m_listener.Stop();
            if (m_search != null)
            {
                m_search.Close();
            }
            lock (m_clients)
            {
                foreach (Client client in m_clients)
                {
                    client.socket.Close();
                }
                m_clients.Clear();
            }
        }

        //////////////////////////////////////////////////
        // house
        private void load_house()
        {
            Dictionary<string, object> house = syvelinJson.Parse(File.ReadAllText(m_houseFile));
            m_serial = syvelinJson.GetValueAsString(house["serial"]);
            m_version = syvelinJson.GetValueAsString(house["version"]);
            m_license = syvelinJson.GetValueAsString(house["license"]);
            m_type = syvelinJson.GetValueAsString(house["type"]);
            m_maxClients = int.Parse(syvelinJson.GetValueAsString(house["maxClients"]));

            foreach (object item in syvelinJson.GetArray(house["accounts"]))
            {
                Dictionary<string, object> account = syvelinJson.GetNode(item);
                m_accounts[syvelinJson.GetValueAsString(account["user"])] = new Account() {
                    password = syvelinJson.GetValueAsString(account["password"]),
                    level = byte.Parse(syvelinJson.GetValueAsString(account["level"]))
                };
            }

            foreach (KeyValuePair<string, object> item in syvelinJson.GetNode(house["values"]))
            {
                m_values[uint.Parse(item.Key)] = to_frame(uint.Parse(item.Key), syvelinJson.GetValueAsString(item.Value));
            }

            // "tid": [ the week timer as it applies to each parameter: {"pid","enable","events"} ]
            foreach (KeyValuePair<string, object> item in syvelinJson.GetNode(house["timers"]))
            {
                m_timers[uint.Parse(item.Key)] = new Dictionary<string, string>();
                foreach (object timer in syvelinJson.GetArray(item.Value))
                {
                    m_timers[uint.Parse(item.Key)][syvelinJson.GetValueAsString(syvelinJson.GetNode(timer)["pid"])] = fastJSON.JSON.ToJSON(timer);
                }
            }

            foreach (KeyValuePair<string, object> item in syvelinJson.GetNode(house["remoteScenarios"]))
            {
                m_scenarioValues[uint.Parse(item.Key)] = 0;
                m_scenarioRecords[uint.Parse(item.Key)] = fastJSON.JSON.ToJSON(item.Value);
            }

            load_tunnel(house);
            m_charts = new HouseCharts(house["project"]);
            foreach (uint chart in m_charts.charts) m_values[chart] = chart_frame(chart);
            m_eden = build_eden(house["project"]);
            m_edenMd5 = Convert.ToHexStringLower(MD5.HashData(m_eden));
        }

        // the .eden: project.json and a blank image for every image the project names
        private static byte[] build_eden(object project)
        {
            string projectJson = fastJSON.JSON.ToJSON(project);
            SortedSet<string> images = new SortedSet<string>(StringComparer.Ordinal);
            collect_images(project, images);

            using (MemoryStream memory = new MemoryStream())
            {
                using (ZipArchive zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
                {
                    add_entry(zip, "project.json", Encoding.UTF8.GetBytes(projectJson));
                    foreach (string image in images)
                    {
                        add_entry(zip, "images/" + image, BLANK_PNG);
                    }
                }
                return memory.ToArray();
            }
        }

        private static void collect_images(object node, SortedSet<string> images)
        {
            if (node is Dictionary<string, object> dictionary)
            {
                foreach (object value in dictionary.Values) collect_images(value, images);
            }
            else if (node is List<object> list)
            {
                foreach (object value in list) collect_images(value, images);
            }
            else if (node is string text && text.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
            {
                images.Add(text.TrimStart('.', '/'));
            }
        }

        private static void add_entry(ZipArchive zip, string name, byte[] data)
        {
            ZipArchiveEntry entry = zip.CreateEntry(name);
            entry.LastWriteTime = new DateTimeOffset(2020, 1, 1, 0, 0, 0, TimeSpan.Zero); // same bytes, same MD5 on each start
            using (Stream stream = entry.Open())
            {
                stream.Write(data, 0, data.Length);
            }
        }

        //////////////////////////////////////////////////
        // connections
        private void thread_accept()
        {
            while (m_running)
            {
                try
                {
                    System.Net.Sockets.TcpClient socket = m_listener.AcceptTcpClient();
                    socket.NoDelay = true;
                    Client client = new Client() { socket = socket, stream = socket.GetStream(), name = socket.Client.RemoteEndPoint.ToString() };
                    start_thread(() => thread_client(client));
                }
                catch (Exception e)
                {
                    if (m_running) log("accept: " + e.Message);
                }
            }
        }

        private void thread_client(Client client)
        {
            try
            {
                if (!login(client))
                {
                    client.socket.Close();
                    return;
                }

                Frame frame = Frame.Read(client.stream);
                while (frame != null)
                {
                    log(client.name + " <- " + frame);
                    process(client, frame);
                    frame = Frame.Read(client.stream);
                }
            }
            catch (Exception e)
            {
                if (m_running) log(client.name + " " + e.Message);
            }

            lock (m_clients)
            {
                m_clients.Remove(client);
            }
            client.socket.Close();
            log(client.name + " closed");
        }

        private bool login(Client client)
        {
            Frame frame = Frame.Read(client.stream);
            if (frame == null || frame.parameterID != (uint)ProtocolParameterID.EVE_LOGIN)
            {
                return false;
            }

            Dictionary<string, object> json = syvelinJson.Parse(frame.GetAsString());
            string user = json != null && json.ContainsKey("user") ? syvelinJson.GetValueAsString(json["user"]) : string.Empty;
            string password = json != null && json.ContainsKey("password") ? syvelinJson.GetValueAsString(json["password"]) : string.Empty;
            log(client.name + " <- login " + user);

            syvelin.Eden.TcpClient.EState answer = syvelin.Eden.TcpClient.EState.Opened;
            Account account;
            if (!m_accounts.TryGetValue(user, out account) || account.password != password)
            {
                answer = syvelin.Eden.TcpClient.EState.AuthenticationFailed;
            }
            else
            {
                lock (m_clients)
                {
                    if (m_clients.Count >= m_maxClients)
                    {
                        answer = syvelin.Eden.TcpClient.EState.MaxClientsReached;
                    }
                    else
                    {
                        client.user = user;
                        client.level = account.level;
                        m_clients.Add(client);
                    }
                }
            }

            send(client, Frame.FromInt((uint)ProtocolParameterID.EVE_LOGIN, EProtocolDataFrameScope.Response, (int)answer));
            return answer == syvelin.Eden.TcpClient.EState.Opened;
        }

        //////////////////////////////////////////////////
        // frames
        private void process(Client client, Frame frame)
        {
            if (frame.scope != EProtocolDataFrameScope.Request)
            {
                return;
            }

            uint pid = frame.parameterID;
            switch ((ProtocolParameterID)pid)
            {
                case ProtocolParameterID.EVE_SERIAL: answer(client, pid, m_serial); return;
                case ProtocolParameterID.EVE_SERVER_VERSION: answer(client, pid, m_version); return;
                case ProtocolParameterID.EVE_SERVER_LICENSE: answer(client, pid, m_license); return;
                case ProtocolParameterID.EVE_SERVER_DB_MD5: answer(client, pid, m_edenMd5); return;
                case ProtocolParameterID.EVE_SERVER_TIMESTAMP: answer(client, pid, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)); return;
                case ProtocolParameterID.EVE_CLIENT_KEY: send(client, Frame.FromUChar(pid, EProtocolDataFrameScope.Response, client.level)); return;
                case ProtocolParameterID.EVE_DB_DOWNLOAD: download(client); return;
                case ProtocolParameterID.EVE_LOGIN: return; // once, at the connection's start
                default: break;
            }

            if (!frame.hasValue)
            {
                Frame value;
                lock (m_values)
                {
                    m_values.TryGetValue(pid, out value);
                }
                if (value != null)
                {
                    send(client, new Frame(pid, EProtocolDataFrameScope.Response, value.typeValue, value.GetAsArray()));
                    energy_through_tunnel(client, pid);
                }
                return;
            }

            if (pid == m_tunnel && frame.typeValue == EValue.CharString)
            {
                tunnel(client, frame.GetAsString());
                return;
            }

            if (frame.typeValue == EValue.CharString)
            {
                EdenLogicFrame message = EdenLogicProtocol.Parse(pid, frame.GetAsString());
                if (message != null)
                {
                    if (!message.isAck) logic(client, message);
                    return;
                }
            }

            set_value(new Frame(pid, EProtocolDataFrameScope.Physical, frame.typeValue, frame.GetAsArray()));
        }

        private void set_value(Frame physical)
        {
            lock (m_values)
            {
                m_values[physical.parameterID] = physical;
            }
            broadcast(physical);
            energy_through_tunnel(null, physical.parameterID);
            foreach (uint chart in m_charts.LinkedTo(physical.parameterID)) set_value(chart_frame(chart));
        }

        private Frame chart_frame(uint chart)
        {
            return Frame.FromString(chart, EProtocolDataFrameScope.Physical, m_charts.Draw(chart, Value));
        }

        private void download(Client client)
        {
            Interlocked.Increment(ref m_downloads);
            Dictionary<string, object> header = new Dictionary<string, object>();
            header["size"] = m_eden.Length;
            header["md5"] = m_edenMd5;
            answer(client, (uint)ProtocolParameterID.EVE_DB_DOWNLOAD, fastJSON.JSON.ToJSON(header));

            for (int offset = 0; offset < m_eden.Length; offset += DOWNLOAD_CHUNK)
            {
                byte[] chunk = new byte[Math.Min(DOWNLOAD_CHUNK, m_eden.Length - offset)];
                Buffer.BlockCopy(m_eden, offset, chunk, 0, chunk.Length);
                send(client, Frame.FromArray((uint)ProtocolParameterID.EVE_DB_DOWNLOAD, EProtocolDataFrameScope.Response, chunk));
            }
        }

        //////////////////////////////////////////////////
        // logic messages: each answer goes to the asker (as the ack when it wants a return);
        // the answers to a set go to every client
        private void logic(Client client, EdenLogicFrame message)
        {
            uint pid = message.parameterID;
            string args = fastJSON.JSON.ToJSON(message.args);
            List<string[]> answers = new List<string[]>();
            bool toAll = false;
            int value = 0;

            switch (message.command)
            {
                case "timer_get":
                case "timer_getall":
                    // a week timer as it applies to each parameter ("pid"), or to the one asked for
                    lock (m_timers)
                    {
                        if (m_timers.ContainsKey(pid))
                        {
                            foreach (KeyValuePair<string, string> timer in m_timers[pid])
                            {
                                if (!message.args.ContainsKey("pid") || syvelinJson.GetValueAsString(message.args["pid"]) == timer.Key)
                                    answers.Add(new string[] { "timer_get", timer.Value });
                            }
                        }
                    }
                    break;

                case "timer_set":
                    lock (m_timers)
                    {
                        if (!m_timers.ContainsKey(pid)) m_timers[pid] = new Dictionary<string, string>();
                        m_timers[pid][message.args.ContainsKey("pid") ? syvelinJson.GetValueAsString(message.args["pid"]) : string.Empty] = args;
                    }
                    answers.Add(new string[] { "timer_get", args });
                    toAll = true;
                    break;

                case "remotescenario_get":
                    answers.Add(new string[] { "remotescenario_get", "{\"scenario\":" + records_of(pid) + "}" });
                    break;

                case "remotescenario_value_get":
                    answers.Add(new string[] { "remotescenario_value_get", "{\"value\":" + scenario_value_of(pid) + "}" });
                    break;

                case "remotescenario_value_set":
                    value = message.args.ContainsKey("value") ? int.Parse(syvelinJson.GetValueAsString(message.args["value"])) : 0;
                    lock (m_scenarioValues) m_scenarioValues[pid] = value;
                    answers.Add(new string[] { "remotescenario_value_set", "{\"value\":" + value + "}" });
                    toAll = true;
                    break;

                case "remotescenario_set":
                    string records = message.args.ContainsKey("records") ? fastJSON.JSON.ToJSON(message.args["records"]) : "[]";
                    lock (m_scenarioRecords) m_scenarioRecords[pid] = records;
                    answers.Add(new string[] { "remotescenario_set", "{}" });
                    toAll = true;
                    break;

                default:
                    log(client.name + " unknown logic command " + message.command);
                    break;
            }

            if (message.wantsReturn && answers.Count == 0)
            {
                answers.Add(new string[] { message.command, "{}" });
            }

            for (int i = 0; i < answers.Count; i++)
            {
                bool isAck = message.wantsReturn && i == 0;
                if (isAck)
                {
                    send(client, Frame.FromString(pid, EProtocolDataFrameScope.Response, EdenLogicProtocol.ToAck(m_serial, message.mid, answers[i][0], answers[i][1])));
                }
                logic_send(toAll ? null : client, isAck ? client : null, pid, answers[i][0], answers[i][1]);
            }

            if (value != 0)
            {
                play(pid);
            }
        }

        // a remote scenario plays its records: each value is set as if a client had set it
        private void play(uint pid)
        {
            List<object> records = syvelinJson.ParseAsArray(records_of(pid));
            foreach (object item in records)
            {
                Dictionary<string, object> record = syvelinJson.GetNode(item);
                if (record == null || !record.ContainsKey("pid") || !record.ContainsKey("value")) continue;

                uint target = uint.Parse(syvelinJson.GetValueAsString(record["pid"]));
                Frame current;
                lock (m_values) m_values.TryGetValue(target, out current);
                EValue type = current != null ? current.typeValue : EValue.CharString;
                set_value(to_frame(target, type, syvelinJson.GetValueAsString(record["value"])));
            }
            lock (m_scenarioValues) m_scenarioValues[pid] = 0;
            logic_send(null, null, pid, "remotescenario_value_set", "{\"value\":0}");
        }

        // to one client, or to every client but the one already answered
        private void logic_send(Client client, Client except, uint pid, string command, string args)
        {
            int mid = Interlocked.Increment(ref m_lastMid);
            string text = EdenLogicProtocol.ToCommand(m_serial, mid, command, args, false);
            if (client != null)
            {
                if (client != except) send(client, Frame.FromString(pid, EProtocolDataFrameScope.Response, text));
                return;
            }

            List<Client> clients;
            lock (m_clients)
            {
                clients = new List<Client>(m_clients);
            }
            foreach (Client other in clients)
            {
                if (other != except) send(other, Frame.FromString(pid, EProtocolDataFrameScope.Physical, text));
            }
        }

        private string records_of(uint pid)
        {
            lock (m_scenarioRecords) return m_scenarioRecords.ContainsKey(pid) ? m_scenarioRecords[pid] : "[]";
        }

        private int scenario_value_of(uint pid)
        {
            lock (m_scenarioValues) return m_scenarioValues.ContainsKey(pid) ? m_scenarioValues[pid] : 0;
        }

        //////////////////////////////////////////////////
        // EveSearch
        private void thread_search()
        {
            while (m_running)
            {
                try
                {
                    IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                    byte[] data = m_search.Receive(ref remote);
                    if (Encoding.UTF8.GetString(data) != SEARCH_QUESTION) continue;

                    byte[] reply = Encoding.UTF8.GetBytes("x|" + m_type + "|" + m_license);
                    IPEndPoint to = new IPEndPoint(remote.Address, m_searchAnswerPort);
                    m_search.Send(reply, reply.Length, to);
                    log("search " + remote + " -> " + to + " " + Encoding.UTF8.GetString(reply));
                }
                catch (Exception e)
                {
                    if (m_running) log("search: " + e.Message);
                }
            }
        }

        // a parameter's value as text, or null
        public string Value(uint pid)
        {
            Frame value;
            lock (m_values) { m_values.TryGetValue(pid, out value); }
            return value == null ? null : value.GetAsString();
        }

        // a week timer's JSON (its pid) as it applies to a parameter, or null
        public string Timer(uint pid, string parameter)
        {
            string timer = null;
            lock (m_timers) { if (m_timers.ContainsKey(pid)) m_timers[pid].TryGetValue(parameter, out timer); }
            return timer;
        }

        // the house changes a parameter: "UChar:1" | "Int:5" | "Float:21.5" | "CharString:text"
        public void Set(uint pid, string typedValue)
        {
            log("house sets " + pid + " " + typedValue);
            set_value(to_frame(pid, typedValue));
        }

        //////////////////////////////////////////////////
        // helpers
        private static Frame to_frame(uint pid, string typedValue)
        {
            int colon = typedValue.IndexOf(':');
            return to_frame(pid, (EValue)Enum.Parse(typeof(EValue), typedValue.Substring(0, colon)), typedValue.Substring(colon + 1));
        }

        private static Frame to_frame(uint pid, EValue type, string value)
        {
            switch (type)
            {
                case EValue.UChar: return Frame.FromUChar(pid, EProtocolDataFrameScope.Physical, byte.Parse(value, CultureInfo.InvariantCulture));
                case EValue.Int: return Frame.FromInt(pid, EProtocolDataFrameScope.Physical, int.Parse(value, CultureInfo.InvariantCulture));
                case EValue.Float: return Frame.FromFloat(pid, EProtocolDataFrameScope.Physical, float.Parse(value, CultureInfo.InvariantCulture));
                default: return Frame.FromString(pid, EProtocolDataFrameScope.Physical, value);
            }
        }

        private void answer(Client client, uint pid, string value)
        {
            send(client, Frame.FromString(pid, EProtocolDataFrameScope.Response, value));
        }

        private void broadcast(Frame frame)
        {
            List<Client> clients;
            lock (m_clients)
            {
                clients = new List<Client>(m_clients);
            }
            foreach (Client client in clients)
            {
                send(client, frame);
            }
        }

        private void send(Client client, Frame frame)
        {
            try
            {
                byte[] data = frame.ToBytes();
                lock (client.sendLock)
                {
                    client.stream.Write(data, 0, data.Length);
                }
                log(client.name + " -> " + frame);
            }
            catch (Exception e)
            {
                log(client.name + " send: " + e.Message);
            }
        }

        private static void start_thread(ThreadStart start)
        {
            Thread thread = new Thread(start);
            thread.IsBackground = true;
            thread.Start();
        }

        private static void log(string text)
        {
            System.Console.WriteLine("[EveServer] " + text);
        }
    }
}
