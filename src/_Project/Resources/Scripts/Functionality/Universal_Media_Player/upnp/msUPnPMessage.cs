using System.Collections.Generic;

/// <summary>
/// UPnP plugin command: the "method" parameter of a UPnP request through the logic data tunnel.
/// </summary>
public enum EmsUPnPCommand
{
    UPnPGraph,
    Services,
    SearchRadio,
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
/// Builds the UPnP plugin's requests: the parameters of a command ("method" and its arguments) and
/// the whole tunnel message that asks for the UPnP graph.
/// </summary>
public static class msUPnPMessage
{
    #region Private members
    private static string _instanceID = string.Empty;
    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets the sender of the requests (the app's instance id).
    /// </summary>
    public static string InstanceID
    {
        get { return _instanceID; }
        set { _instanceID = value; }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Gets the parameters of a command: "method" (the command in lower case) and the arguments.
    /// </summary>
    public static Dictionary<string, string> GetParameters(EmsUPnPCommand command, Dictionary<string, string> args)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("method", command.ToString().ToLower());
        if (args != null)
        {
            foreach (KeyValuePair<string, string> arg in args)
            {
                parameters[arg.Key] = arg.Value;
            }
        }
        return parameters;
    }

    /// <summary>
    /// The request of the UPnP graph (the media servers and renderers the logic knows).
    /// </summary>
    public static string CreateGetUPnPGraphLogicDataProtocolRequest()
    {
        LogicDataTunnelProtocol request = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.UPnP, ELogicDataTunnelCommandType.Request, _instanceID, LogicDataTunnelProtocol.EVELogicID, LogicDataTunnelProtocol.EVEBroadcastID, GetParameters(EmsUPnPCommand.UPnPGraph, null));
        return request.ToString();
    }
    #endregion
}
