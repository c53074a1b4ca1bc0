// Stand-in for the home server's logic plugins behind the logic data tunnel: a request set on the
// LogicDataTunnel node's parameter (the client's own LogicDataTunnelProtocol) is answered from the
// state kept per component, through the same parameter to the sender's instance id:
//   timer: days_set / days_get; forcetimer, timercalendar: set / get; rgblight: switchValue;
//   powermeter: energyValue (also sent to every client with the energy parameter's value);
//   checkin: get_users, get_permissions, get_zones and the add / update / delete of users and
//   permissions (answered with the list they leave); upnp ("method"): upnpgraph, browse,
//   playerinfo, services, searchradio, and the renderer's commands (answered with its playerInfo).
// A set is answered with the state it leaves, under the get's key. The house file's "tunnel"
// holds the check-in users, permissions and zones, and the UPnP devices, folders, services and radios.
using System.Collections.Generic;
using syvelin;
using syvelin.Eden;

namespace EveServer
{
    public partial class HomeServer
    {
        // a renderer's state, as playerInfo gives it
        private class Renderer
        {
            public string state = "STOPPED";
            public string mode = "NORMAL";
            public string volume = "40";
            public string mute = "False";
            public string url = string.Empty;
            public int track = 0;
        }

        private uint m_tunnel = 0;
        private object m_tunnelLock = new object();
        private Dictionary<uint, string> m_energyMeters = new Dictionary<uint, string>();
        private Dictionary<string, string> m_tunnelValues = new Dictionary<string, string>();
        private Dictionary<string, List<CheckInUser>> m_users = new Dictionary<string, List<CheckInUser>>();
        private Dictionary<string, List<CheckInPermission>> m_permissions = new Dictionary<string, List<CheckInPermission>>();
        private Dictionary<string, string> m_zones = new Dictionary<string, string>();
        private int m_lastCheckInId = 0;
        private string m_upnpGraph = "{\"devices\":[]}";
        private Dictionary<string, object> m_folders = new Dictionary<string, object>();
        private List<Dictionary<string, object>> m_tracks = new List<Dictionary<string, object>>();
        private string m_services = "[]";
        private List<object> m_radios = new List<object>();
        private Dictionary<string, Renderer> m_renderers = new Dictionary<string, Renderer>();

        private void load_tunnel(Dictionary<string, object> house)
        {
            foreach (object item in syvelinJson.GetArray(syvelinJson.GetNode(house["project"])["Components"]))
            {
                Dictionary<string, object> component = syvelinJson.GetNode(item);
                string type = syvelinJson.GetValueAsString(component["type"]);
                if (type == "logicdatatunnel") m_tunnel = uint.Parse(syvelinJson.GetValueAsString(component["UId"]));
                if (type == "powermeter" && component.ContainsKey("gui/activeenergy"))
                    m_energyMeters[uint.Parse(syvelinJson.GetValueAsString(component["gui/activeenergy"]))] = syvelinJson.GetValueAsString(component["UId"]);
            }
            if (!house.ContainsKey("tunnel")) return;
            Dictionary<string, object> tunnel = syvelinJson.GetNode(house["tunnel"]);

            foreach (KeyValuePair<string, object> item in syvelinJson.GetNode(tunnel["checkin"]))
            {
                Dictionary<string, object> checkIn = syvelinJson.GetNode(item.Value);
                m_users[item.Key] = CheckInUser.ToCheckInUsers(fastJSON.JSON.ToJSON(checkIn["users"]));
                m_permissions[item.Key] = CheckInPermission.ToCheckInPermissions(fastJSON.JSON.ToJSON(checkIn["permissions"]));
                m_zones[item.Key] = fastJSON.JSON.ToJSON(checkIn["zones"]);
            }

            Dictionary<string, object> upnp = syvelinJson.GetNode(tunnel["upnp"]);
            m_upnpGraph = "{\"devices\":" + fastJSON.JSON.ToJSON(upnp["devices"]) + "}";
            foreach (object item in syvelinJson.GetArray(upnp["devices"]))
            {
                Dictionary<string, object> device = syvelinJson.GetNode(item);
                if (syvelinJson.GetValueAsString(device["type"]) == "player") m_renderers[syvelinJson.GetValueAsString(device["udn"])] = new Renderer();
            }
            m_folders = syvelinJson.GetNode(upnp["folders"]);
            foreach (object folder in m_folders.Values)
            {
                foreach (object item in syvelinJson.GetArray(folder))
                {
                    if (syvelinJson.GetValueAsString(syvelinJson.GetNode(item)["item_type"]) == "item") m_tracks.Add(syvelinJson.GetNode(item));
                }
            }
            m_services = fastJSON.JSON.ToJSON(upnp["services"]);
            m_radios = syvelinJson.GetArray(upnp["radios"]);
        }

        //////////////////////////////////////////////////
        // requests and answers
        private void tunnel(Client client, string text)
        {
            LogicDataTunnelProtocol request = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(syvelinJson.Parse(text), LogicDataTunnelProtocol.EVELogicID);
            if (request == null || request.command != ELogicDataTunnelCommandType.Request)
            {
                log(client.name + " tunnel: not a request to the logic: " + text);
                return;
            }

            Dictionary<string, string> args = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> parameter in request.parameters)
            {
                args[parameter.Key] = LogicDataTunnelProtocol.DecodeBase64(parameter.Value);
            }
            log(client.name + " tunnel <- " + request.senderID + " " + request.plugin + " " + request.componentReference + " " + describe(args));

            Dictionary<string, string> answer;
            lock (m_tunnelLock)
            {
                answer = tunnel_answer(request.plugin, request.componentReference, args);
            }
            if (answer == null)
            {
                log(client.name + " tunnel: no answer to " + request.plugin + " " + describe(args));
                return;
            }
            tunnel_send(client, request.plugin, request.senderID, request.componentReference, answer);
        }

        // to the client that asked, or to every client (client null)
        private void tunnel_send(Client client, ELogicDataTunnelPluginType plugin, string receiver, string component, Dictionary<string, string> answer)
        {
            log((client != null ? client.name : "every client") + " tunnel -> " + receiver + " " + plugin + " " + component + " " + describe(answer));
            string text = new LogicDataTunnelProtocol(plugin, ELogicDataTunnelCommandType.Response, LogicDataTunnelProtocol.EVELogicID, receiver, component, answer).ToString();
            if (client != null)
                send(client, Frame.FromString(m_tunnel, EProtocolDataFrameScope.Response, text));
            else
                broadcast(Frame.FromString(m_tunnel, EProtocolDataFrameScope.Physical, text));
        }

        private Dictionary<string, string> tunnel_answer(ELogicDataTunnelPluginType plugin, string component, Dictionary<string, string> args)
        {
            switch (plugin)
            {
                case ELogicDataTunnelPluginType.Timer:
                    return kept(plugin, component, args, "days_set", "days_get", "[]");
                case ELogicDataTunnelPluginType.ForceTimer:
                case ELogicDataTunnelPluginType.TimerCalendar:
                    return kept(plugin, component, args, "set", "get", "[]");
                case ELogicDataTunnelPluginType.RGBLight:
                    return kept(plugin, component, args, "switchValue", "switchValue", "False");
                case ELogicDataTunnelPluginType.PowerMeter:
                    return one("energyValue", energy_of(component));
                case ELogicDataTunnelPluginType.CheckIn:
                    return check_in(component, args);
                case ELogicDataTunnelPluginType.UPnP:
                    return upnp(args);
                default:
                    return null;
            }
        }

        // a value kept per component: set by setKey, given under getKey
        private Dictionary<string, string> kept(ELogicDataTunnelPluginType plugin, string component, Dictionary<string, string> args, string setKey, string getKey, string empty)
        {
            string key = plugin + " " + component;
            if (args.ContainsKey(setKey)) m_tunnelValues[key] = args[setKey];
            else if (!args.ContainsKey(getKey)) return null;
            return one(getKey, m_tunnelValues.ContainsKey(key) ? m_tunnelValues[key] : empty);
        }

        // the value a plugin keeps for a component, or null
        public string TunnelValue(ELogicDataTunnelPluginType plugin, string component)
        {
            string value;
            lock (m_tunnelLock) { m_tunnelValues.TryGetValue(plugin + " " + component, out value); }
            return value;
        }

        // the house's logic keeps a value for a component, as a client's set would
        public void SetTunnelValue(ELogicDataTunnelPluginType plugin, string component, string value)
        {
            lock (m_tunnelLock) { m_tunnelValues[plugin + " " + component] = value; }
        }

        private static string describe(Dictionary<string, string> parameters)
        {
            List<string> text = new List<string>();
            foreach (KeyValuePair<string, string> parameter in parameters) text.Add(parameter.Key + "=" + parameter.Value);
            return string.Join(" ", text);
        }

        private static Dictionary<string, string> one(string key, string value)
        {
            Dictionary<string, string> answer = new Dictionary<string, string>();
            answer[key] = value;
            return answer;
        }

        //////////////////////////////////////////////////
        // power meter: the value of its active energy parameter
        private string energy_of(string meter)
        {
            foreach (KeyValuePair<uint, string> item in m_energyMeters)
            {
                string value = item.Value == meter ? Value(item.Key) : null;
                if (value != null) return value;
            }
            return "0";
        }

        private void energy_through_tunnel(Client client, uint pid)
        {
            if (m_tunnel != 0 && m_energyMeters.ContainsKey(pid))
            {
                tunnel_send(client, ELogicDataTunnelPluginType.PowerMeter, LogicDataTunnelProtocol.EVEBroadcastID, m_energyMeters[pid], one("energyValue", energy_of(m_energyMeters[pid])));
            }
        }

        //////////////////////////////////////////////////
        // check-in: users and permissions of each component (a new one gets an id), its zones
        private Dictionary<string, string> check_in(string component, Dictionary<string, string> args)
        {
            if (!m_users.ContainsKey(component)) m_users[component] = new List<CheckInUser>();
            if (!m_permissions.ContainsKey(component)) m_permissions[component] = new List<CheckInPermission>();
            List<CheckInUser> users = m_users[component];
            List<CheckInPermission> permissions = m_permissions[component];
            Dictionary<string, string> answer = new Dictionary<string, string>();

            foreach (KeyValuePair<string, string> arg in args)
            {
                switch (arg.Key)
                {
                    case "add_user":
                    case "update_user":
                    case "delete_user":
                        CheckInUser user = CheckInUser.ToCheckInUser(arg.Value);
                        user.ID = change(users, user, user.ID, users.FindIndex(x => x.ID == user.ID), arg.Key);
                        goto case "get_users";
                    case "get_users":
                        answer["get_users"] = "[" + string.Join(",", users.ConvertAll(CheckInUser.ToJSON)) + "]";
                        break;
                    case "add_permissions":
                    case "update_permissions":
                    case "delete_permissions":
                        foreach (CheckInPermission permission in CheckInPermission.ToCheckInPermissions(arg.Value))
                        {
                            permission.ID = change(permissions, permission, permission.ID, permissions.FindIndex(x => x.ID == permission.ID), arg.Key);
                        }
                        goto case "get_permissions";
                    case "get_permissions":
                        answer["get_permissions"] = CheckInPermission.ToJSON(permissions);
                        break;
                    case "get_zones":
                        answer["get_zones"] = m_zones.ContainsKey(component) ? m_zones[component] : "[]";
                        break;
                }
            }
            return answer.Count > 0 ? answer : null;
        }

        // adds (with a new id when it has none), replaces or deletes the item found at index; gives its id
        private string change<T>(List<T> list, T item, string id, int index, string command)
        {
            if (string.IsNullOrEmpty(id)) index = -1;
            if (index >= 0) list.RemoveAt(index);
            if (command.StartsWith("delete")) return id;
            if (index < 0 && string.IsNullOrEmpty(id)) id = (++m_lastCheckInId).ToString();
            list.Insert(index >= 0 ? index : list.Count, item);
            return id;
        }

        //////////////////////////////////////////////////
        // UPnP: the graph, a server's folders, services, radios and each renderer's state
        private Dictionary<string, string> upnp(Dictionary<string, string> args)
        {
            string method = args.ContainsKey("method") ? args["method"] : string.Empty;
            string udn = args.ContainsKey("udn") ? args["udn"] : string.Empty;
            switch (method)
            {
                case "upnpgraph":
                    return one("upnpGraph", m_upnpGraph);
                case "services":
                    return one("services", m_services);
                case "searchradio":
                    return one("radios", radios(args.ContainsKey("radioURL") ? args["radioURL"] : string.Empty));
                case "browse":
                    return one("browse", browse(args.ContainsKey("id") ? args["id"] : "0"));
            }

            Renderer renderer;
            if (!m_renderers.TryGetValue(udn, out renderer)) return null;
            switch (method)
            {
                case "play": renderer.state = "PLAYING"; break;
                case "pause": renderer.state = "PAUSED"; break;
                case "stop": renderer.state = "STOPPED"; break;
                case "nexttrack": renderer.track = (renderer.track + 1) % System.Math.Max(1, m_tracks.Count); renderer.url = string.Empty; break;
                case "previoustrack": renderer.track = (renderer.track + System.Math.Max(1, m_tracks.Count) - 1) % System.Math.Max(1, m_tracks.Count); renderer.url = string.Empty; break;
                case "volume": renderer.volume = args["value"]; break;
                case "mute": renderer.mute = args["value"]; break;
                case "playermode": renderer.mode = args["playerMode"]; break;
                case "playurl":
                    renderer.url = args["url"];
                    int track = m_tracks.FindIndex(x => syvelinJson.GetValueAsString(syvelinJson.GetNode(x["folder_data"])["item_uri"]) == renderer.url);
                    if (track >= 0) { renderer.track = track; renderer.url = string.Empty; }
                    if (args.ContainsKey("autoplay") && args["autoplay"] == "true") renderer.state = "PLAYING";
                    break;
                case "playerinfo": break;
                default: return null;
            }

            Dictionary<string, string> answer = one("playerInfo", player_info(renderer));
            answer["udn"] = udn;
            return answer;
        }

        // a folder's entries, each item's data as the JSON text UPnPFolderItem reads
        private string browse(string id)
        {
            List<object> entries = new List<object>();
            foreach (object item in m_folders.ContainsKey(id) ? syvelinJson.GetArray(m_folders[id]) : new List<object>())
            {
                Dictionary<string, object> entry = new Dictionary<string, object>(syvelinJson.GetNode(item));
                entry["folder_data"] = entry["folder_data"] is Dictionary<string, object> ? fastJSON.JSON.ToJSON(entry["folder_data"]) : string.Empty;
                entries.Add(entry);
            }
            return fastJSON.JSON.ToJSON(entries);
        }

        // the radio list, or the stream of the radio whose address is asked
        private string radios(string url)
        {
            if (string.IsNullOrEmpty(url)) return fastJSON.JSON.ToJSON(m_radios);
            foreach (object item in m_radios)
            {
                Dictionary<string, object> radio = syvelinJson.GetNode(item);
                if (syvelinJson.GetValueAsString(radio["url"]) != url) continue;
                Dictionary<string, object> stream = new Dictionary<string, object>(radio);
                stream["url"] = radio["stream"];
                stream["isStreamingURL"] = "true";
                return fastJSON.JSON.ToJSON(new List<object>() { stream });
            }
            return "[]";
        }

        private string player_info(Renderer renderer)
        {
            Dictionary<string, object> track = m_tracks.Count > 0 ? m_tracks[renderer.track] : new Dictionary<string, object>() { { "name", string.Empty }, { "folder_data", new Dictionary<string, object>() } };
            Dictionary<string, object> data = syvelinJson.GetNode(track["folder_data"]);
            string[][] info = new string[][] {
                new string[] { "trackPosition", "00:00:00" },
                new string[] { "trackDuration", data.ContainsKey("duration") ? syvelinJson.GetValueAsString(data["duration"]) : "00:00:00" },
                new string[] { "playMode", renderer.mode },
                new string[] { "playState", renderer.state },
                new string[] { "volumeValue", renderer.volume },
                new string[] { "muteValue", renderer.mute },
                new string[] { "trackName", renderer.url != string.Empty ? renderer.url : syvelinJson.GetValueAsString(track["name"]) },
                new string[] { "artistName", data.ContainsKey("artist") ? syvelinJson.GetValueAsString(data["artist"]) : string.Empty },
                new string[] { "albumArtURI", data.ContainsKey("album_art_uri") ? syvelinJson.GetValueAsString(data["album_art_uri"]) : string.Empty }
            };
            List<object> list = new List<object>();
            foreach (string[] pair in info)
            {
                list.Add(one(pair[0], pair[1]));
            }
            return fastJSON.JSON.ToJSON(list);
        }
    }
}
