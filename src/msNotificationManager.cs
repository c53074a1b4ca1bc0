/*
 * Connects the UTNotifications plugin to the app. Init subscribes three handlers on the plugin's
 * Manager and initializes it, and Term removes them. When the plugin delivers a registration id,
 * SendRegistrationId stores it and reports device, account and connection data to the services URL
 * through UpdateState and SendInfoToJalrovex; both send HTTP GET requests whose replies are never
 * read. Incoming notifications are added to a notification viewer created on first use. Each one
 * shows the referenced scene-graph component's icon when the connected user is listed, or a
 * default icon otherwise. Every public entry point checks enableNotification first, and that reads
 * false while no plugin manager is held.
 */
using System;
using UnityEngine;
using System.Net;
using UTNotifications;
using System.Collections.Generic;
using syvelin;
using syvelin.Eden;

internal class msNotificationManager
{
    // setting: where the push vendor's registration services answer (the app's start reads "servicesURL")
    public static string servicesURL = "http://www.vendor-services.example/services/";

    /// <summary>
    /// Set by Init from Manager.Instance. While it is null, enableNotification reads false and
    /// every handler here does nothing.
    /// </summary>
    private Manager notificationsManager;
    /// <summary>
    /// Stored by SendInfoToJalrovex. A later registration id uses it to resend the connection
    /// report, and received notifications are matched against its user name.
    /// </summary>
    private IEveClientController _eveConnection;
    private String _serverIP = String.Empty; //Current connected IP
    private Int32 _serverPort = -1;//Current connected PORT
    private String _md5Project = String.Empty;//Current connected database MD5
    private String _username = String.Empty;//Current connected user
    private String _serverSeriesID = String.Empty;//Current connected server serial
    private String _registrationId = String.Empty; //Device identifier sended from firebase
    /// <summary>
    /// Optional. Without it, or without its Resources, every received notification gets the default
    /// icon.
    /// </summary>
    private eve_model _model;
    /// <summary>
    /// Created by the first received batch and reused by later ones.
    /// </summary>
    private syvelinIGui3dNotificationViewerProController _notificationViewer;

    public msNotificationManager()
    {

    }
    /// <summary>
    /// Passes straight through to the plugin's enabled flag. With no manager the getter reports
    /// false and the setter does nothing.
    /// </summary>
    public bool enableNotification
    {
        get
        {
            if (this.notificationsManager != null)
            {
                return this.notificationsManager.NotificationsEnabled();
            }
            return false;
        }
        set
        {
            if (this.notificationsManager != null)
            {
                this.notificationsManager.SetNotificationsEnabled(value);
            }
        }
    }

    /// <summary>
    /// An exception from the plugin is only logged. UpdateState still runs afterwards, and it does
    /// nothing if the manager is missing or notifications are disabled.
    /// </summary>
    public void Init(eve_model model = null)
    {
        this._model = model;

        try
        {
            notificationsManager = Manager.Instance;
            if (notificationsManager != null)
            {
                notificationsManager.OnSendRegistrationId += SendRegistrationId;
                notificationsManager.OnNotificationClicked += OnNotificationClicked;
                notificationsManager.OnNotificationsReceived += OnNotificationsReceived;

                // The plugin's result is only logged. A false result does not stop the UpdateState
                // call that follows.
                bool result = notificationsManager.Initialize(true, 0, true);
                syvelin.Console.WriteLine("UTNotifications Initialize: " + result);
                  
            }
        }
        catch (Exception e)
        {
            syvelin.Console.WriteLine(e.Message + " " + e.StackTrace);
        }

        this.UpdateState();
    }

    // the handlers Init added come off the plugin (a later login's manager adds its own)
    public void Term()
    {
        // Does nothing if Init never obtained a manager. Calling Term twice does no harm, because
        // removing a handler that is not subscribed has no effect on a C# event.
        if (notificationsManager != null)
        {
            notificationsManager.OnSendRegistrationId -= SendRegistrationId;
            notificationsManager.OnNotificationClicked -= OnNotificationClicked;
            notificationsManager.OnNotificationsReceived -= OnNotificationsReceived;
        }
    }

    /// <summary>
    /// Works only when notifications are enabled. It records the connection's address, database
    /// hash, user and serial, then sends them with the current registration id to
    /// updaterequest.php. The port is always stored as 18000, whatever the connection uses.
    /// </summary>
    public void SendInfoToJalrovex(syvelin.Eden.IEveClientController eveConnection)
    {
        syvelin.Console.WriteLine("SendInfo");
        if (this.enableNotification)
        {
            syvelin.Console.WriteLine("SendInfo enabled");
            // Kept so that SendRegistrationId can repeat this report when a new id arrives later.
            this._eveConnection = eveConnection;
            this._serverIP = eveConnection.currentAddress;
            this._serverPort = 18000;
            this._md5Project = eveConnection.serverDbMd5;
            this._username = eveConnection.userName;
            this._serverSeriesID = eveConnection.serverSerial;

            // Each value is percent-encoded; for example, a user "a b" is sent as par2=a%20b. If
            // the plugin has not yet delivered an id, par3 is empty.
            string updateURL = string.Format(servicesURL + "updaterequest.php?par1={0}&par2={1}&par3={2}&par4={3}", EscapeQueryValue(this._md5Project), EscapeQueryValue(this._username), EscapeQueryValue(this._registrationId), EscapeQueryValue(this._serverSeriesID));

            try
            {
                // DownloadStringAsync returns at once and no completion handler is attached. The
                // catch therefore sees only failures raised while starting the request, and "Done"
                // is logged either way.
                WebClient client = new WebClient();
                client.DownloadStringAsync(new System.Uri(updateURL));
            }
            catch (System.Exception e)
            {
                syvelin.Console.WriteLine(e.Message);
            }
            syvelin.Console.WriteLine("SendInfo Done !!!");
        }
    }

    /// <summary>
    /// Works only with notifications enabled, and only on mobile platforms or the x86 and x64 Metro
    /// players. It builds a JSON list of stored accounts that have a license, picks a platform tag
    /// and a skin tag, and sends them with the device id to clientrequest.php.
    /// </summary>
    public void UpdateState()
    {
        if (this.enableNotification)
        {
            //Send info to Jalrovex when connecting to mobile device or STB
            if (Application.isMobilePlatform || Application.platform == RuntimePlatform.MetroPlayerX86 || Application.platform == RuntimePlatform.MetroPlayerX64)
            {
                //JSON CONTAINING APPLICATION INFO -> Username,UID and deviceID
                string _applicationInfo = "{\"data\":{\"user\":[";
                syvelinAccounts accountsList = new syvelinAccounts();
                accountsList.LoadStorage();

                bool isEmpty = true;

                //Iterate over the account list
                foreach(syvelinIAccount account in accountsList.allAccounts)
                {
                    // Accounts with an empty license are skipped. Each kept account adds one
                    // object followed by a comma, e.g. {"username":"u","uid":"L","device_id":"R"},
                    if(!System.String.IsNullOrEmpty(account.license))
                    {
                        isEmpty = false;
                        _applicationInfo = _applicationInfo + 
                        "{\"username\":\"" + account.user + "\",\"uid\":\"" + account.license + "\",\"device_id\":\"" + this._registrationId + "\"},";
                    }
                }

                // Removes the trailing comma before closing the array, so two accounts give
                // [{...},{...}]. With no licensed account there is no comma, so this removes the
                // '[' instead, and the isEmpty check below replaces the whole string with {}.
                _applicationInfo = _applicationInfo.Substring(0, _applicationInfo.Length - 1) + "]}}";
                
                if(isEmpty)
                    _applicationInfo = "{}";
                
                syvelin.Console.WriteLine(_applicationInfo);


                ///Return platform name
                string platformID = string.Empty;
                // Sets the par3 tag: android, ios, wns for the Metro players, and unknown for
                // anything else.
                if (Application.platform == RuntimePlatform.Android)
                {
                    platformID = "android";
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    platformID = "ios";
                }
                else if (Application.platform == RuntimePlatform.MetroPlayerARM || Application.platform == RuntimePlatform.MetroPlayerX86 || Application.platform == RuntimePlatform.MetroPlayerX64)
                {
                    platformID = "wns";
                }
                else
                {
                    platformID = "unknown";
                }

                
                // Starts as _EVE, so a skin matched by none of the branches below is reported the
                // same way as the Eve skin.
                string version = "_EVE";
                if (syvelin.Unity.Gui.System.skin.eSkin == syvelinEGui3dSkinPro.Eve)
                {
                    version = "_EVE";
                }
                else if (syvelin.Unity.Gui.System.skin.eSkin == syvelinEGui3dSkinPro.Daltenia)
                {
                    version = "_Giove";
                }
                else if (syvelin.Unity.Gui.System.skin.eSkin == syvelinEGui3dSkinPro.GalteNex)
                {
                    version = "_iotGaltenex";
                }
                else if (syvelin.Unity.Gui.System.skin.eSkin == syvelinEGui3dSkinPro.Cysanex_i)
                {
                    version = "_Eccol_i";
                }

                //UID TO USE AT DB
                string x = msUtility.SHA1HashStringForUTF8String(SystemInfo.deviceUniqueIdentifier + "jalrovex");

                // Sends the raw device id together with x, which is derived from the same id plus
                // a fixed suffix. Each value is escaped, so the JSON in par2 travels as a single
                // parameter.
                string getURL = string.Format(servicesURL + "clientrequest.php?par1={0}&par2={1}&par3={2}&par4={3}&par5={4}", EscapeQueryValue(SystemInfo.deviceUniqueIdentifier), EscapeQueryValue(_applicationInfo), EscapeQueryValue(platformID), EscapeQueryValue(version), EscapeQueryValue(x));

                try
                {
                    // As in SendInfoToJalrovex, the reply is never read.
                    WebClient client = new WebClient();
                    client.DownloadStringAsync(new System.Uri(getURL));
                }
                catch (System.Exception e)
                {
                    syvelin.Console.WriteLine(e.Message);
                }
            }
        }
    }

    /// <summary>
    /// Null and empty both become empty. Anything else is percent-encoded so it cannot split the
    /// query; for example, "a&amp;b" becomes "a%26b".
    /// </summary>
    private static string EscapeQueryValue(string value)
    {
        return string.IsNullOrEmpty(value) ? string.Empty : Uri.EscapeDataString(value);
    }

    /// <summary>
    /// Plugin callback for a new registration id. The id is stored first because both reports read
    /// it. The connection report is resent only if SendInfoToJalrovex has run before, and then
    /// UpdateState reports the device again. With notifications disabled the id is discarded.
    /// </summary>
    public void SendRegistrationId(string providerName, string registrationId)
    {
        if (this.enableNotification)
        {
            this._registrationId = registrationId;
            
            if (_eveConnection != null)
                SendInfoToJalrovex(_eveConnection);
            
            syvelin.Console.WriteLine("ID: " + registrationId + " ProviderName: " + providerName);

            this.UpdateState();
        }
    }

    /// <summary>
    /// Any click resets the badge to 0 and cancels every notification, not only the one clicked.
    /// Failures are only logged.
    /// </summary>
    public void OnNotificationClicked(UTNotifications.ReceivedNotification notification)
    {
        if (this.enableNotification)
        {
            try
            {
                syvelin.Console.WriteLine("Clicked --> " + notification.id + " " + notification.text + " " + notification.title + " " + notification.badgeNumber);

                notificationsManager.SetBadge(0);
                notificationsManager.CancelAllNotifications();
            }
            catch (System.Exception e)
            {
                syvelin.Console.WriteLine("[notificationManager][Error on notification clicked][" + e.Message + "]");
            }
        }
    }

    /// <summary>
    /// For each notification in the batch, picks an icon and adds a title and text item to the
    /// viewer. The try covers the whole loop, so an exception on one notification skips the rest of
    /// the batch.
    /// </summary>
    public void OnNotificationsReceived(IList<ReceivedNotification> receivedNotifications)
    {
        if (this.enableNotification)
        {
            try
            {
                if (notificationsManager != null)
                {
                    // Built on the first batch, sized to the app screen and placed at z -99.
                    if (_notificationViewer == null)
                    {
                        _notificationViewer = global::msFactory.CreateNotificationViewer("_notificationViewer");
                        _notificationViewer.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                        _notificationViewer.item.AlignToScreen(msScreen.AlignmentMode);
                        _notificationViewer.item.transparency = 0.00f;
                        _notificationViewer.item.transform.localPosition = new Vector3(_notificationViewer.item.transform.localPosition.x, _notificationViewer.item.transform.localPosition.y, -99);

                        // Reapplies size, alignment and z whenever the screen changes, so the
                        // viewer keeps matching the app area after a resize.
                        _notificationViewer.item.onScreenChangedCallback += delegate (float appWidth, float appHeight)
                        {
                            _notificationViewer.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
                            _notificationViewer.item.AlignToScreen(msScreen.AlignmentMode);
                            _notificationViewer.item.transform.localPosition = new Vector3(_notificationViewer.item.transform.localPosition.x, _notificationViewer.item.transform.localPosition.y, -99);
                        };

                        // The cancelAll argument is not used here; reading only resets the badge
                        // to 0.
                        _notificationViewer.onReadNotification = delegate (syvelinIGui3dNotificationViewerProController sender, bool cancelAll)
                        {
                            notificationsManager.SetBadge(0);
                        };
                    }

                    syvelin.Console.WriteLine("Received n_" + receivedNotifications.Count + " notifications");

                    foreach (UTNotifications.ReceivedNotification notification in receivedNotifications)
                    {
                        syvelin.Console.WriteLine("Received --> " + notification.id + " " + notification.text + " " + notification.title + " " + notification.badgeNumber);

                        // Starts as a blank icon. Below, it is either filled from the scene graph
                        // or replaced by the shared default.
                        IconModel iconModel = new IconModel();
                        string reference_component = string.Empty;
                        string users = string.Empty;
                        bool isCurrentUserRegistered = false;

                        // Keys and values are logged in two separate passes, so the log does not
                        // pair each key with its value.
                        if (notification.userData != null)
                        {
                            foreach(var item in notification.userData.Keys)
                            {
                                syvelin.Console.WriteLine("Key : " + item);
                            }
                            foreach (var item in notification.userData.Values)
                            {
                                syvelin.Console.WriteLine("Values : " + item);
                            }

                            // TryGetValue leaves the out variable null when a key is missing, so
                            // both strings may be null from here on.
                            notification.userData.TryGetValue("reference_component", out reference_component);
                            notification.userData.TryGetValue("users", out users);
                            if (!string.IsNullOrEmpty(users))
                            {
                                // users is expected to parse to a JSON array such as ["u1","u2"].
                                // The notification counts for this device only if an entry equals
                                // the connected user's name. Input that does not parse to a list
                                // leaves isCurrentUserRegistered false.
                                List<object> usersNameFromJson = fastJSON.JSON.Parse(users) as List<object>;

                                if (usersNameFromJson != null && _eveConnection != null)
                                {
                                    foreach (string user in usersNameFromJson)
                                    {
                                        if (user == this._eveConnection.userName)
                                        {
                                            isCurrentUserRegistered = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                isCurrentUserRegistered = false;
                            }
                        }

                        //Set icon images from Sg_component
                        if (this._eveConnection != null && _eveConnection.scene != null && this._model != null && this._model.Resources != null && !string.IsNullOrEmpty(reference_component) && isCurrentUserRegistered )
                        {
                            // Reached only when the connection, scene, model resources, a
                            // reference and a matching user are all present. If any of these is
                            // missing, the default icon is used.
                            syvelin.Eden.SceneGraph.Base componentFromSg = this._eveConnection.scene.GetComponentByReference(reference_component);
                            // Only the component's first icon is used. Size and offset take x and
                            // y from entries 0 and 1 of its texture transform.
                            if (componentFromSg != null && componentFromSg.icons.Count > 0)
                            {
                                iconModel.Icon = this._model.Resources.GetTexture2D(componentFromSg.icons[0].srcId);
                                iconModel.IconTextureSize = new Vector3(componentFromSg.icons[0].textureTransform.size[0], componentFromSg.icons[0].textureTransform.size[1]);
                                iconModel.IconTextureOffset = new Vector3(componentFromSg.icons[0].textureTransform.offset[0], componentFromSg.icons[0].textureTransform.offset[1]);
                                // With colors disabled the icon is tinted white. With colors
                                // enabled, alpha is forced to 255 whatever the source color holds.
                                if (componentFromSg.icons[0].enableColors)
                                {
                                    iconModel.IconTextureColor = new Color32(componentFromSg.icons[0].color.r, componentFromSg.icons[0].color.g, componentFromSg.icons[0].color.b, 255);
                                }
                                else
                                {
                                    iconModel.IconTextureColor = Color.white;
                                }
                            }
                            else
                            {
                                iconModel = IconModel.NotificationDefaultIcon;
                            }
                        }
                        else
                        {
                            iconModel = IconModel.NotificationDefaultIcon;
                        }

                        // The viewer is refreshed after each added item, so a batch of n
                        // notifications triggers n updates.
                        _notificationViewer.AddNotificationItem(notification.title, notification.text, iconModel);
                        _notificationViewer.Update();
                    }
                }
            }
            catch (System.Exception e)
            {
                syvelin.Console.WriteLine("[notificationManager][Error on notification received][" + e.Message + "][" + e.StackTrace + "]");
            }
        }
    }
}
