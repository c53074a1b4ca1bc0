/*
 * Bridges a LogicDataTunnel scene-graph node and the UPnP views. Outgoing requests are written to
 * the node with SetValue. Incoming data arrives through the node's change callback, is turned into
 * a LogicDataTunnelProtocol and, for UPnP responses, is handed to one of five delegate properties.
 * A response that is parsed while its delegate is null is dropped, not queued. Browse, player
 * info, service and radio responses are only delivered once a UPnPGraph exists, either passed to
 * the constructor or received.
 */
using System.Collections.Generic;
using fastJSON;


public delegate void LogicDataTunnelManagerEvent();
public delegate void LogicDataTunnelManagerUPnPMethodEvent(object item);


public class LogicDataTunnelManager
{
	#region PRIVATE VARIABLES

	private UPnPGraph _upnpGraph;
	private LogicDataTunnelManagerEvent _onUPnPGraphRefresh;
	private LogicDataTunnelManagerUPnPMethodEvent _onUPnPBrowseResponse;
	private LogicDataTunnelManagerUPnPMethodEvent _onUPnPPlayerInfoResponse;
	private LogicDataTunnelManagerUPnPMethodEvent _onUPnPServicesResponse;
	private LogicDataTunnelManagerUPnPMethodEvent _onUPnPRadiosResponse;
	/// <summary>
	/// Static, so it is shared by every instance: each constructor call replaces it for all
	/// managers, while handlers subscribed by earlier instances stay attached to the node they were
	/// added to.
	/// </summary>
	private static syvelin.Eden.SceneGraph.LogicDataTunnel _logicDataTunnelNode = null;
	private string _instanceID = string.Empty;

	#endregion

	#region CONTRUCTORS

	public LogicDataTunnelManager(syvelin.Eden.SceneGraph.LogicDataTunnel logicDataTunnelNode, string instanceID, UPnPGraph upnpGraph = null)
	{
		_logicDataTunnelNode = logicDataTunnelNode;

		if (_logicDataTunnelNode != null)
		{
			_logicDataTunnelNode.onValueChangeCallback += onLogicDataChange;
		}

		_upnpGraph = upnpGraph;

		_instanceID = instanceID;

		// The id is stored statically on msUPnPMessage, so the most recent constructor call
		// decides it for every manager.
		msUPnPMessage.InstanceID = instanceID;
	}

	#endregion

	#region PUBLIC PROPERTIES

	public LogicDataTunnelManagerEvent onUPnPGraphRefresh
	{
		get { return _onUPnPGraphRefresh; }
		set { _onUPnPGraphRefresh = value; }
	}

	public LogicDataTunnelManagerUPnPMethodEvent onUPnPBrowseResponse
	{
		get { return _onUPnPBrowseResponse; }
		set { _onUPnPBrowseResponse = value; }
	}

	public LogicDataTunnelManagerUPnPMethodEvent onUPnPPlayerInfoResponse
	{
		get { return _onUPnPPlayerInfoResponse; }
		set { _onUPnPPlayerInfoResponse = value; }
	}

	public LogicDataTunnelManagerUPnPMethodEvent onUPnPServicesResponse
	{
		get { return _onUPnPServicesResponse; }
		set { _onUPnPServicesResponse = value; }
	}

	public LogicDataTunnelManagerUPnPMethodEvent onUPnPRadiosResponse
	{
		get { return _onUPnPRadiosResponse; }
		set { _onUPnPRadiosResponse = value; }
	}

	public UPnPGraph UpnpGraph { get { return _upnpGraph; } }

	#endregion

	#region PRIVATE LISTENER METHODS

	/// <summary>
	/// Only Eve changes are parsed and Model changes are ignored. The node's json goes to the
	/// dictionary overload of the parser, which filters by this manager's instance id or the
	/// broadcast id and does not compare timestamps.
	/// </summary>
	private void onLogicDataChange(syvelin.Eden.SceneGraph.Base sender, syvelin.Eden.SceneGraph.EChanger eChanger)
	{
		syvelin.Eden.SceneGraph.LogicDataTunnel eveNode = sender as syvelin.Eden.SceneGraph.LogicDataTunnel;

		switch (eChanger)
		{
			case syvelin.Eden.SceneGraph.EChanger.Model:

				break;
			case syvelin.Eden.SceneGraph.EChanger.Eve:

				parseLogicDataTunnelResponse(eveNode.json);

				break;
		}
	}

	#endregion

	#region PUBLIC METHODS

	/// <summary>
	/// Nothing is sent when no node was given. The graph is rebuilt only when a reply carrying an
	/// upnpGraph parameter is later parsed in parseLogicDataTunnelResponse.
	/// </summary>
	public void RefreshUPnPGraph()
	{
		if (_logicDataTunnelNode != null)
		{
			string request = msUPnPMessage.CreateGetUPnPGraphLogicDataProtocolRequest();

			_logicDataTunnelNode.SetValue(request);
		}
	}

	#endregion

	#region PRIVATE METHODS

	/// <summary>
	/// Only UPnP responses act. UPnP requests and every GoTo message are accepted but do nothing,
	/// and any other plugin falls through the switch.
	/// </summary>
	private void parseLogicDataTunnelResponse(Dictionary<string, object> response)
	{
		LogicDataTunnelProtocol logicDTProtocol = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(response, _instanceID);

		if (logicDTProtocol != null)
		{
			switch (logicDTProtocol.plugin)
			{
				case ELogicDataTunnelPluginType.UPnP:

					switch (logicDTProtocol.command)
					{
						case ELogicDataTunnelCommandType.Request:

							//not use

							break;
						case ELogicDataTunnelCommandType.Response:

							//upnpGraph
							if (logicDTProtocol.parameters.ContainsKey("upnpGraph"))
							{
								// The graph is replaced by a new instance, not updated, before
								// subscribers are told. The refresh delegate takes no arguments,
								// so listeners read the new graph through UpnpGraph.
								_upnpGraph = new UPnPGraph();

								_upnpGraph.Init(LogicDataTunnelProtocol.DecodeBase64(logicDTProtocol.parameters["upnpGraph"]));

								if (_onUPnPGraphRefresh != null && _upnpGraph != null)
								{
									_onUPnPGraphRefresh();
								}
							}
							//upnpBrowse
							else if (logicDTProtocol.parameters.ContainsKey("browse"))
							{
								if (_onUPnPBrowseResponse != null && _upnpGraph != null)
								{
									string itemObj = LogicDataTunnelProtocol.DecodeBase64(logicDTProtocol.parameters["browse"]);

									List<UPnPFolderItem> songs = UPnPFolderItem.GetFolderItems(itemObj);

									// The payload is passed as object. Subscribers cast it back to
									// List<UPnPFolderItem> here, and to UPnPPlayerInfo,
									// List<msServiceModel> and List<msRadioModel> in the branches
									// below.
									_onUPnPBrowseResponse(songs);
								}
							}
							//upnpPlayerInfo
							else if (logicDTProtocol.parameters.ContainsKey("playerInfo") && logicDTProtocol.parameters.ContainsKey("udn"))
							{
								if (_onUPnPPlayerInfoResponse != null && _upnpGraph != null)
								{
									string itemObj = LogicDataTunnelProtocol.DecodeBase64(logicDTProtocol.parameters["playerInfo"]);
									string udn = LogicDataTunnelProtocol.DecodeBase64(logicDTProtocol.parameters["udn"]);

									UPnPPlayerInfo playerInfo = UPnPPlayerInfo.GetPlayerInfo(itemObj, udn);

									_onUPnPPlayerInfoResponse(playerInfo);
								}
							}
							//upnpServicesInfo
							else if (logicDTProtocol.parameters.ContainsKey("services"))
							{
								if (_onUPnPServicesResponse != null && _upnpGraph != null)
								{
									string itemObj = LogicDataTunnelProtocol.DecodeBase64(logicDTProtocol.parameters["services"]);

									List<msServiceModel> servicesModel = msServiceModel.GetServiceModel(itemObj);

									_onUPnPServicesResponse(servicesModel);
								}
							}
							//upnpRadios
							else if (logicDTProtocol.parameters.ContainsKey("radios"))
							{
								if (_onUPnPRadiosResponse != null && _upnpGraph != null)
								{
									string itemObj = LogicDataTunnelProtocol.DecodeBase64(logicDTProtocol.parameters["radios"]);

									List<msRadioModel> radiosModel = msRadioModel.GetRadioModel(itemObj);

									_onUPnPRadiosResponse(radiosModel);
								}
							}

							break;
					}

					break;

				case ELogicDataTunnelPluginType.GoTo:

					switch (logicDTProtocol.command)
					{
						case ELogicDataTunnelCommandType.Request:

							//other devices don't need to response to GO TO room message 

							break;
						case ELogicDataTunnelCommandType.Response:


							break;
					}

					break;
			}
		}
	}

	/// <summary>
	/// Serialises the message with ToString and writes it to the shared static node; a null message
	/// is ignored.
	/// </summary>
	public void SendMessage(LogicDataTunnelProtocol message)
	{
		if (message != null)
		{
			_logicDataTunnelNode.SetValue(message.ToString());
		}
	}

	#endregion
}
