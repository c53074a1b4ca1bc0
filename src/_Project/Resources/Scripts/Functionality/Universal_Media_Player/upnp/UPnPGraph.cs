/*
 * Turns the UPnP plugin's graph answer into devices under one root. Init clears the root, then
 * adds a UPnPDevice for each well-formed entry, with a UPnPMethodBase for each method name it
 * recognises. A caller finds a device with GetDevicesByType or GetDeviceByUDN and a method with
 * GetMethodByType. Execute then adds the device's udn to the arguments and passes them to
 * msUPnPMessage.GetParameters under the command of the same name. Devices returned by a lookup
 * stop belonging to the graph at the next Init.
 */
using System;
using System.Collections.Generic;
using syvelin;

/// <summary>
/// UPnP method type: what a device of the UPnP graph can do.
/// </summary>
public enum EUPnPType
{
    /// <summary>
    /// Each name except Unknown matches an EmsUPnPCommand of the same spelling, which Execute
    /// depends on; Init reads them ignoring case, so "playurl" gives PlayUrl.
    /// </summary>
    Unknown,
    Browse,
    Play,
    Pause,
    Stop,
    Volume,
    Mute,
    PlayUrl,
    PlayerInfo,
    PlayerMode,
    NextTrack,
    PreviousTrack
}

/// <summary>
/// UPnP graph: the media servers and renderers (players) that the logic's UPnP plugin knows, read
/// from the plugin's "upnpGraph" answer:
/// {"devices":[{"udn":"uuid:...","name":"...","type":"server|player","methods":["browse",...]}]}
/// </summary>
public class UPnPGraph
{
    /// <summary>
    /// Parsed from a device's "type" ignoring case, so "server" gives Server.
    /// </summary>
    public enum EUPnPDeviceType
    {
        Unknown,
        Server,
        Player
    }

    /// <summary>
    /// A method of a device: Execute gives the parameters of its request.
    /// </summary>
    public class UPnPMethodBase
    {
        private EUPnPType _type;
        private UPnPDevice _device;

        public UPnPMethodBase(EUPnPType type, UPnPDevice device)
        {
            _type = type;
            _device = device;
        }

        public EUPnPType type
        {
            get { return _type; }
        }

        /// <summary>
        /// The request's parameters: the method, the device's udn and the arguments.
        /// </summary>
        public Dictionary<string, string> Execute(Dictionary<string, string> args)
        {
            // udn goes in first and the caller's args are copied over it, so an arg named udn
            // wins; Browse with {"id":"0"} yields method "browse", the udn and id.
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("udn", _device.udn);
            if (args != null)
            {
                foreach (KeyValuePair<string, string> arg in args)
                {
                    parameters[arg.Key] = arg.Value;
                }
            }
            // The method's type name is parsed as an EmsUPnPCommand; the two enums share the names
            // from Browse to PreviousTrack, and Unknown has no match there, so Enum.Parse throws
            // for it.
            return msUPnPMessage.GetParameters((EmsUPnPCommand)Enum.Parse(typeof(EmsUPnPCommand), _type.ToString()), parameters);
        }
    }

    /// <summary>
    /// A device of the graph (the root holds the devices as its children).
    /// </summary>
    public class UPnPDevice
    {
        private string _udn = string.Empty;
        private string _name = string.Empty;
        private EUPnPDeviceType _type = EUPnPDeviceType.Unknown;
        private List<UPnPMethodBase> _methods = new List<UPnPMethodBase>();
        private List<UPnPDevice> _children = new List<UPnPDevice>();

        public UPnPDevice(string udn, string name, EUPnPDeviceType type)
        {
            _udn = udn;
            _name = name;
            _type = type;
        }

        public string udn { get { return _udn; } }
        public string name { get { return _name; } }
        public EUPnPDeviceType type { get { return _type; } }
        public List<UPnPMethodBase> methods { get { return _methods; } }
        public List<UPnPDevice> children { get { return _children; } }

        public UPnPMethodBase GetMethodByType(EUPnPType type)
        {
            // Null when the device lacks that method; the first one when it repeats.
            return _methods.Find(x => x.type == type);
        }
    }

    #region Private members
    /// <summary>
    /// An unnamed holder: Init puts every device in its children, and the devices' own children
    /// stay empty.
    /// </summary>
    private UPnPDevice _root = new UPnPDevice(string.Empty, "root", EUPnPDeviceType.Unknown);
    #endregion

    #region Properties
    public UPnPDevice root
    {
        get { return _root; }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Reads the graph's devices from the plugin's JSON.
    /// </summary>
    public void Init(string json)
    {
        // Cleared first, so bad JSON or a missing "devices" key leaves an empty graph instead of
        // the old one.
        _root.children.Clear();
        Dictionary<string, object> graph = syvelinJson.Parse(json);
        if (graph == null || !graph.ContainsKey("devices"))
        {
            return;
        }

        foreach (object item in syvelinJson.GetArray(graph["devices"]))
        {
            Dictionary<string, object> node = syvelinJson.GetNode(item);
            // Entries that are not objects or lack udn, name or type are skipped.
            if (node == null || !node.ContainsKey("udn") || !node.ContainsKey("name") || !node.ContainsKey("type"))
            {
                continue;
            }

            EUPnPDeviceType type = EUPnPDeviceType.Unknown;
            // Ignores case, so "player" gives Player; an unrecognised word makes TryParse fail and
            // type stays Unknown.
            Enum.TryParse(syvelinJson.GetValueAsString(node["type"]), true, out type);
            UPnPDevice device = new UPnPDevice(syvelinJson.GetValueAsString(node["udn"]), syvelinJson.GetValueAsString(node["name"]), type);

            if (node.ContainsKey("methods"))
            {
                foreach (object method in syvelinJson.GetArray(node["methods"]))
                {
                    EUPnPType methodType;
                    // Names that are not EUPnPType members are dropped; a device with no "methods"
                    // key gets no methods.
                    if (Enum.TryParse(syvelinJson.GetValueAsString(method), true, out methodType))
                    {
                        device.methods.Add(new UPnPMethodBase(methodType, device));
                    }
                }
            }
            _root.children.Add(device);
        }
    }

    /// <summary>
    /// FindAll gives an empty list when no device has the type.
    /// </summary>
    public List<UPnPDevice> GetDevicesByType(EUPnPDeviceType type)
    {
        return _root.children.FindAll(x => x.type == type);
    }

    /// <summary>
    /// Find returns null when no device matches, and the first one if udns repeat.
    /// </summary>
    public UPnPDevice GetDeviceByUDN(string udn)
    {
        return _root.children.Find(x => x.udn == udn);
    }
    #endregion
}
