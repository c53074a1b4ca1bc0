/*
 * Declares the delegate types for the client's info, reconnect and scene events, and the client
 * interface. The interface exposes the command and logic channels, the loaded scene and connection
 * details. It has a Start, Stop and Pause lifecycle, with calls that query parameter values and
 * dispatch node values and timers to the server.
 */
using System;
using System.Collections.Generic;

namespace syvelin.Eden
{
    public delegate void PtrEveClientInfo(EveClient sender, TcpClient.EState eState, string strInfo);
    public delegate void PtrEveClientReconnect(EveClient sender);
    public delegate void PtrEveClientSceneLoading(EveClient sender, TcpClientEve.IDownloadConfiguration iDownload);
    public delegate void PtrEveClientScene(EveClient sender);
    /// <summary>
    /// Delivers a string payload together with the EveClient that raised it.
    /// </summary>
    public delegate void PtrJalrovexCom(EveClient sender, string strData);

    //////////////////////////////////////////////////
    // What the MVControllers, msNotificationManager and the program's start use of EveClient
    public interface IEveClientController
    {
        IEveCommands commands { get; }
        IEdenLogic logic { get; }
        SceneGraph.Scene scene { get; }
        bool isReady { get; }
        string connectionName { get; }
        string userName { get; }
        string currentAddress { get; }
        string serverSerial { get; }
        string serverVersion { get; }
        string serverDbMd5 { get; }
        string licenseID { get; }
        EPriorityLevel clientPriority { get; }

        PtrEveClientInfo onInfoCallback { get; set; }
        PtrEveClientInfo onErrorCallback { get; set; }
        PtrEveClientReconnect onReconnectCallback { get; set; }
        PtrEveClientSceneLoading onSceneLoadingCallback { get; set; }
        PtrEveClientScene onSceneReadyCallback { get; set; }

        /// <summary>
        /// With no name given, the connection is called "Connection Name".
        /// </summary>
        void Start(string strHost, UInt16 usPort, string strUserName, string strPassword, string strName = "Connection Name");
        void Stop();
        void Pause(bool bPause);

        void QueryAllParametersValue();
        void QueryParametesValue(List<string> aUid);
        void QueryLogicParameter(SceneGraph.Base oNode);
        /// <summary>
        /// remoteControlMVController calls this for every key change that comes from the model
        /// side.
        /// </summary>
        void DispatchNodeValue(SceneGraph.Base oNode);
        void DispatchTimer(SceneWeekTimer oTimer);
    }
}
