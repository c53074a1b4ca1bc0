/*
 * Models one message on the logic data tunnel as a JSON object with plugin, command, sender,
 * receiver, timestamp and componentreference fields. An optional "parameters" array holds
 * key/value objects whose values travel base64-encoded. ToString builds that JSON by string
 * concatenation and encodes each value. The two ToLogicDataTunnelProtocol overloads go the other
 * way, from a JSON string or from an already parsed dictionary, and keep only messages addressed
 * to the given id or to the broadcast id. Parsed parameter values are left encoded, so readers
 * call DecodeBase64 on them, and only the string overload also filters by time through a static
 * field shared by every caller.
 */
using System;
using System.Collections.Generic;
using fastJSON;

public class LogicDataTunnelProtocol
{
	#region PRIVATE VARIABLES

	/// <summary>
	/// Local time at which the string overload last accepted a message; an incoming message passes
	/// only if its own timestamp is later. Starting at MinValue lets the first well-formed message
	/// through. A message whose timestamp fails to parse keeps MinValue and is rejected, since
	/// MinValue &lt; MinValue is false.
	/// </summary>
	private static System.DateTime _lastMessage = DateTime.MinValue;

	private static string EVE_LOGIC_ID = "EVE_Logic";
	/// <summary>
	/// Receivers equal to this id are accepted by both parse overloads whatever id the caller
	/// passes.
	/// </summary>
	private static string EVE_BROADCAST_ID = "EVE_Broadcast";
	private static string EVE_CLOUD_ID = "JALROVEX_Cloud";
	private ELogicDataTunnelPluginType _plugin = ELogicDataTunnelPluginType.Unknown;
	private ELogicDataTunnelCommandType _command = ELogicDataTunnelCommandType.Unknown;
	private Dictionary<string, string> _parameters = new Dictionary<string, string>();
	private string _senderID = string.Empty;
	private string _receiverID = string.Empty;
	private string _componentReference = string.Empty;

	#endregion

	#region CONTRUCTORS

	public LogicDataTunnelProtocol(ELogicDataTunnelPluginType plugin, ELogicDataTunnelCommandType command, string senderID, string receiverID, string componentReference, Dictionary<string, string> parameters = null)
	{
		_plugin = plugin;
		_command = command;
		// The dictionary is kept by reference and may be null; ToString treats null and empty
		// alike.
		_parameters = parameters;
		_senderID = senderID;
		_receiverID = receiverID;
		_componentReference = componentReference;
	}

	#endregion

	#region PUBLIC PROPERTIES

	public ELogicDataTunnelPluginType plugin
	{
		get { return _plugin; }
	}

	public ELogicDataTunnelCommandType command
	{
		get { return _command; }
	}

	public Dictionary<string, string> parameters
	{
		get { return _parameters; }
	}

	public string senderID
	{
		get { return _senderID; }
	}

	public string receiverID
	{
		get { return _receiverID; }
	}

	public string componentReference
	{
		get { return _componentReference; }
	}

	public static string EVELogicID
	{
		get { return EVE_LOGIC_ID; }
	}
	
	public static string EVEBroadcastID
	{
		get { return EVE_BROADCAST_ID; }
	}

	#endregion

	#region CONVERSION METHODS

	/// <summary>
	/// Enum names are lowercased, so UPnP becomes "upnp" and PowerMeter "powermeter", which are the
	/// strings the parser maps back. The timestamp is DateTime.Now formatted with the current
	/// culture, the same culture DateTime.TryParse uses when reading it. With no parameters the
	/// "parameters" key is left out altogether.
	/// </summary>
	public override string ToString()
	{
		string strParam = string.Empty;

		if (_parameters != null && _parameters.Count > 0)
		{
			strParam = "{ \"plugin\":\"" + _plugin.ToString().ToLower() + "\",\"command\":\"" + _command.ToString().ToLower() + "\",\"sender\":\"" + _senderID + "\",\"receiver\":\"" + _receiverID + "\",\"timestamp\":\"" + System.DateTime.Now.ToString() + "\",\"componentreference\":\"" + _componentReference + "\",\"parameters\":[";
			foreach (KeyValuePair<string, string> pair in parameters)
			{
				// Each entry ends with a comma and the last one is cut off after the loop, so one
				// pair a→"x" gives [{"key":"a","value":"eA=="}]. Keys are inserted as they are and
				// only values are encoded; a null value makes Encoding.GetBytes throw.
				strParam += "{\"key\":\"" + pair.Key + "\",\"value\":\"" + EncodeBase64(pair.Value) + "\"},";
			}
			strParam = strParam.Substring(0, strParam.Length - 1);
			strParam += "]}";
		}
		else
		{
			strParam = "{ \"plugin\":\"" + _plugin.ToString().ToLower() + "\",\"command\":\"" + _command.ToString().ToLower() + "\",\"sender\":\"" + _senderID + "\",\"receiver\":\"" + _receiverID + "\",\"timestamp\":\"" + System.DateTime.Now.ToString() + "\",\"componentreference\":\"" + _componentReference + "\"}";
		}

		return strParam;
	}

	/// <summary>
	/// Returns null for empty input, a missing receiver, a receiver that is neither id nor the
	/// broadcast id, a missing required key, or a timestamp not later than the last accepted
	/// message. Any exception inside, such as a root that is not an object or a duplicate parameter
	/// key hitting Dictionary.Add, is logged and also yields null. This holds because the object is
	/// only built after every parameter has been read.
	/// </summary>
	public static LogicDataTunnelProtocol ToLogicDataTunnelProtocol(string json, string id)
	{
		LogicDataTunnelProtocol logicDataTunnelProtocolObject = null;

		if (!string.IsNullOrEmpty(json))
		{
			try
			{
				Dictionary<string, object> jsonObject = fastJSON.JSON.Parse(json) as Dictionary<string, object>;

				if (jsonObject.ContainsKey("receiver"))
				{
					string receiver = jsonObject["receiver"].ToString();

					if (receiver == id ||
						receiver == EVE_BROADCAST_ID)//ignore other device
					{
						DateTime timeStamp = DateTime.MinValue;

						if (jsonObject.ContainsKey("timestamp"))
						{
							DateTime.TryParse(jsonObject["timestamp"].ToString(), out timeStamp);
						}

						if (jsonObject.ContainsKey("plugin") && jsonObject.ContainsKey("command") && jsonObject.ContainsKey("sender") &&
							jsonObject.ContainsKey("timestamp") && jsonObject.ContainsKey("componentreference") && _lastMessage < timeStamp)
						{
							ELogicDataTunnelPluginType plugin = ELogicDataTunnelPluginType.Unknown;
							ELogicDataTunnelCommandType command = ELogicDataTunnelCommandType.Unknown;
							Dictionary<string, string> parameters = new Dictionary<string, string>();
							string senderID = string.Empty;
							string receiverID = string.Empty;
							string componentReference = string.Empty;

							//plugin
							string _plugin = jsonObject["plugin"].ToString().ToLower();

							switch (_plugin)
							{
								case "upnp":
									plugin = ELogicDataTunnelPluginType.UPnP;
									break;
								case "goto":
									plugin = ELogicDataTunnelPluginType.GoTo;
									break;
								case "message":
									plugin = ELogicDataTunnelPluginType.Message;
									break;
								case "form":
									plugin = ELogicDataTunnelPluginType.Form;
									break;
								case "alexa":
									plugin = ELogicDataTunnelPluginType.Alexa;
									break;
								case "onvif":
									plugin = ELogicDataTunnelPluginType.Onvif;
									break;
								case "bot":
									plugin = ELogicDataTunnelPluginType.Bot;
									break;
								case "powermeter":
									plugin = ELogicDataTunnelPluginType.PowerMeter;
									break;
								case "rgblight":
									plugin = ELogicDataTunnelPluginType.RGBLight;
									break;
								case "forcetimer":
									plugin = ELogicDataTunnelPluginType.ForceTimer;
									break;
								case "timer":
									plugin = ELogicDataTunnelPluginType.Timer;
									break;
								case "checkin":
									plugin = ELogicDataTunnelPluginType.CheckIn;
									break;
								case "timercalendar":
									plugin = ELogicDataTunnelPluginType.TimerCalendar;
									break;
								default:
									plugin = ELogicDataTunnelPluginType.Unknown;
									break;
							}

							//command
							string _command = jsonObject["command"].ToString();

							switch (_command)
							{
								case "request":
									command = ELogicDataTunnelCommandType.Request;
									break;
								case "response":
									command = ELogicDataTunnelCommandType.Response;
									break;
								default:
									command = ELogicDataTunnelCommandType.Unknown;
									break;
							}

							//senderID
							senderID = jsonObject["sender"].ToString();

							//receiverID
							receiverID = jsonObject["receiver"].ToString();

							//componentReference
							componentReference = jsonObject["componentreference"].ToString();

							//parameters
							if (jsonObject.ContainsKey("parameters"))
							{
								//find parameters array
								System.Collections.Generic.List<object> paramsArray = jsonObject["parameters"] as System.Collections.Generic.List<object>;

								// Entries lacking key or value are skipped. A parameters value
								// that is not an array leaves paramsArray null, and the loop then
								// throws, which the catch turns into a null result.
								foreach (Dictionary<string, object> itemDict in paramsArray)
								{
									if (itemDict.ContainsKey("key") && itemDict.ContainsKey("value"))
									{
										parameters.Add(itemDict["key"].ToString(), itemDict["value"].ToString());
									}
								}
							}

							logicDataTunnelProtocolObject = new LogicDataTunnelProtocol(plugin, command, senderID, receiverID, componentReference, parameters);

							// Stores the local time of acceptance rather than the message's own
							// timestamp; the next message's timestamp is compared against this
							// value.
							_lastMessage = DateTime.Now;
						}
						else
						{
							return null;
						}
					}
					else
					{
						return null;
					}
				}
				else
				{
					return null;
				}
			}
			catch (Exception ex)
			{
				syvelin.Console.WriteLine("[Error][ToLogicDataTunnelProtocol(string)][" + ex.Message + "]");
			}
		}

		return logicDataTunnelProtocolObject;
	}

	/// <summary>
	/// Same rules as the string overload, except that the timestamp key must be present but its
	/// value is neither compared nor recorded, so repeated or older messages pass. Exceptions are
	/// logged the same way and give null.
	/// </summary>
	public static LogicDataTunnelProtocol ToLogicDataTunnelProtocol(Dictionary<string, object> json, string id)
	{
		LogicDataTunnelProtocol logicDataTunnelProtocolObject = null;

		if (json != null)
		{
			try
			{
				Dictionary<string, object> jsonObject = json;

				if (jsonObject.ContainsKey("receiver"))
				{
					string receiver = jsonObject["receiver"].ToString();

					if (receiver == id ||
						receiver == EVE_BROADCAST_ID)//ignore other device
					{
						if (jsonObject.ContainsKey("plugin") && jsonObject.ContainsKey("command") && jsonObject.ContainsKey("sender") &&
							jsonObject.ContainsKey("timestamp") && jsonObject.ContainsKey("componentreference"))
						{
							ELogicDataTunnelPluginType plugin = ELogicDataTunnelPluginType.Unknown;
							ELogicDataTunnelCommandType command = ELogicDataTunnelCommandType.Unknown;
							Dictionary<string, string> parameters = new Dictionary<string, string>();
							string senderID = string.Empty;
							string receiverID = string.Empty;
							string componentReference = string.Empty;

							//plugin
							string _plugin = jsonObject["plugin"].ToString().ToLower();

							switch (_plugin)
							{
								case "upnp":
									plugin = ELogicDataTunnelPluginType.UPnP;
									break;
								case "goto":
									plugin = ELogicDataTunnelPluginType.GoTo;
									break;
								case "message":
									plugin = ELogicDataTunnelPluginType.Message;
									break;
								case "form":
									plugin = ELogicDataTunnelPluginType.Form;
									break;
								case "alexa":
									plugin = ELogicDataTunnelPluginType.Alexa;
									break;
								case "onvif":
									plugin = ELogicDataTunnelPluginType.Onvif;
									break;
								case "bot":
									plugin = ELogicDataTunnelPluginType.Bot;
									break;
								case "powermeter":
									plugin = ELogicDataTunnelPluginType.PowerMeter;
									break;
								case "rgblight":
									plugin = ELogicDataTunnelPluginType.RGBLight;
									break;
								case "forcetimer":
									plugin = ELogicDataTunnelPluginType.ForceTimer;
									break;
								case "timer":
									plugin = ELogicDataTunnelPluginType.Timer;
									break;
								case "checkin":
									plugin = ELogicDataTunnelPluginType.CheckIn;
									break;
								case "timercalendar":
									plugin = ELogicDataTunnelPluginType.TimerCalendar;
									break;
								default:
									plugin = ELogicDataTunnelPluginType.Unknown;
									break;
							}

							//command
							string _command = jsonObject["command"].ToString();

							switch (_command)
							{
								case "request":
									command = ELogicDataTunnelCommandType.Request;
									break;
								case "response":
									command = ELogicDataTunnelCommandType.Response;
									break;
								default:
									command = ELogicDataTunnelCommandType.Unknown;
									break;
							}

							//senderID
							senderID = jsonObject["sender"].ToString();

							//receiverID
							receiverID = jsonObject["receiver"].ToString();

							//componentReference
							componentReference = jsonObject["componentreference"].ToString();

							//parameters
							if (jsonObject.ContainsKey("parameters"))
							{
								//find parameters array
								System.Collections.Generic.List<object> paramsArray = jsonObject["parameters"] as System.Collections.Generic.List<object>;

								foreach (Dictionary<string, object> itemDict in paramsArray)
								{
									if (itemDict.ContainsKey("key") && itemDict.ContainsKey("value"))
									{
										parameters.Add(itemDict["key"].ToString(), itemDict["value"].ToString());
									}
								}
							}

							logicDataTunnelProtocolObject = new LogicDataTunnelProtocol(plugin, command, senderID, receiverID, componentReference, parameters);
						}
						else
						{
							return null;
						}
					}
					else
					{
						return null;
					}
				}
				else
				{
					return null;
				}
			}
			catch (Exception ex)
			{
				syvelin.Console.WriteLine("[Error][ToLogicDataTunnelProtocol(string)][" + ex.Message + "]");
			}
		}

		return logicDataTunnelProtocolObject;
	}

	#endregion

	#region DECODE METHODS

	/// <summary>
	/// Throws FormatException for text that is not valid base64 and ArgumentNullException for null;
	/// the decoded bytes are read as UTF-8.
	/// </summary>
	public static string DecodeBase64(string message)
	{
		string decode = string.Empty;

		byte[] b = System.Convert.FromBase64String(message);
		decode = System.Text.Encoding.UTF8.GetString(b);

		return decode;
	}

	/// <summary>
	/// Inverse of DecodeBase64: takes the UTF-8 bytes of the text, then base64-encodes them.
	/// </summary>
	public static string EncodeBase64(string message)
	{
		string encode = string.Empty;

		byte[] b = System.Text.Encoding.UTF8.GetBytes(message);
		encode = System.Convert.ToBase64String(b);

		return encode;
	}

	#endregion
}
