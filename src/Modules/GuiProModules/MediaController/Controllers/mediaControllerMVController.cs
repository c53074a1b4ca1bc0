/*
 * Drives one media-controller row in the 3D GUI. Clicking its remote-control button builds a popup
 * that hosts a remote player. The player browses UPnP media servers and radio services and sends
 * playback commands to the renderer devices the user has selected. Every request is packed into a
 * LogicDataTunnelProtocol and sent through msUtility.logicDataTunnelManager(); replies come back
 * later through the manager's UPnP events, whose handlers refill the popup's browse and player
 * lists. Fields hold the cached graph, the browse-ID stack, the current rows and the selected
 * renderer UDNs, so a clicked row index is read against whatever list the last response stored.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using syvelin;
using syvelin.Eden;
using static syvelin.Eden.SceneGraph;
using syvelin.Unity;

/// <summary>
/// Implements IBaseMVController for a MediaController scene node. The row graphic is passed in,
/// while the popup and remote player are built on each popup click and dropped again when the popup
/// closes or Destroy runs.
/// </summary>
public class mediaControllerMVController : IBaseMVController
{
	private syvelin.Eden.SceneGraph.MediaController _mediaControllerNode = null;
	private IEveClientController _eve;

	private syvelinIGui3dEveRowRemoteControlProController _remoteRowGfx;
	private syvelinIGui3dEveRemotePlayerProController _remotePlayerPopUpGfx;
	private syvelinIGui3dEvePopUpProController _popUpGfx;
	private Base _baseNode;

	private ResourcesManager _m_resources;

	private bool bkgColorA = true;
	/// <summary>
	/// When true, row clicks, item selection and the back button are read against the services and
	/// radio lists instead of server folders. The services button and the services-mode back branch
	/// set it; onBrowseButtonClicked clears it.
	/// </summary>
	private bool isInServicesMode = false;

	private msSceneController _msSceneController;

	private Icon _popUpIcon;
	 
	private UPnPGraph _upnpGraph;
	/// <summary>
	/// Index into the server device list of the server being browsed. It is -1 at device level, and
	/// the first row click there sets it to the clicked row index.
	/// </summary>
	private int _lastBrowseDevID = -1;
	/// <summary>
	/// Row index of the last service clicked. It is later passed as the selected index when a
	/// streaming radio fills the media-control list.
	/// </summary>
	private int _lastRadioIDSelected = -1;
	/// <summary>
	/// Only player-info responses whose UDN equals this value reach the popup; it is set to the
	/// node's default device UDN each time the popup opens.
	/// </summary>
	private string _currentUUIDToRefresh = string.Empty;
	/// <summary>
	/// If non-empty, the services-mode back button re-requests this radio URL; otherwise it asks
	/// for the services list. Clicking a Radio service resets it to empty.
	/// </summary>
	private string _prevRadioLink = string.Empty;

	/// <summary>
	/// Stack of container IDs used by the back button. onBrowseButtonClicked resets it to the
	/// single entry "-1", and back only pops while more than one entry remains, so that base entry
	/// is never sent.
	/// </summary>
	private List<string> _prevBrowseID = new List<string>();
	/// <summary>
	/// Parallel to the browse rows: entry i is the ID to browse when row i is clicked. At device
	/// level every entry is "0".
	/// </summary>
	private List<string> _nextBrowseID = new List<string>();
	/// <summary>
	/// Folder items from the last browse response, index-aligned with the browse rows.
	/// </summary>
	private List<UPnPFolderItem> _currentItemsInBrowseList = new List<UPnPFolderItem>();
	/// <summary>
	/// UDNs of the renderer devices that playback, volume, mute, mode and track commands are sent
	/// to.
	/// </summary>
	private List<string> _currentMediaRenderSelected = new List<string>();
	private List<msServiceModel> _currentServices = new List<msServiceModel>();
	private List<msRadioModel> _currentRadios = new List<msRadioModel>();


	/// <summary>
	/// Stores the dependencies and syncs timer mode with the current edit mode. Only when node, row
	/// and resources are all non-null does it wire the popup click, the edit-options click, node
	/// behaviour changes and the tunnel manager's UPnP events, then ask for a graph refresh.
	/// </summary>
	public mediaControllerMVController (syvelin.Eden.SceneGraph.MediaController mediaControllerNode, IEveClientController eve, syvelinIGui3dEveRowRemoteControlProController remoteRowGfx, ResourcesManager m_resources, Icon popUpIcon, msSceneController msSceneController = null)
	{
		this._mediaControllerNode = mediaControllerNode;
		this._eve = eve;
		this._remoteRowGfx = remoteRowGfx;
		this._m_resources = m_resources;
		this._msSceneController = msSceneController;
		this._popUpIcon = popUpIcon;

		// Applies the current mode before subscribing, so the row starts in the right timer state
		// and later changes arrive through the event.
		onChangeEditMode (msUtility.editMode);
		msUtility.onChangeEditMode += onChangeEditMode;

		// On scene reload any open popup's GameObject is destroyed and its reference dropped, so
		// the next click builds a fresh popup.
		global::msSceneController.onReloadScene += delegate {
			if (_popUpGfx != null) {
		 		MonoBehaviour.Destroy( _popUpGfx.item.gameObject);
		 		_popUpGfx = null;
	 		}
		};

		if (this._mediaControllerNode != null && this._remoteRowGfx != null && this._m_resources != null) {
			_remoteRowGfx.baseItemRow.boldText = _mediaControllerNode.boldText;

			// Each click creates a new popup and remote player and attaches a fresh set of
			// handlers to the player.
			_remoteRowGfx.onRemoteControlPopUpClick += delegate(syvelinIGui3dEveRowRemoteControlProController senderss) {

				_popUpGfx = msFactory.CreatePopUp();
				_popUpGfx.iconTexture = m_resources.GetTexture2D(_popUpIcon.srcId);

				// The icon keeps its configured colour only when colours are enabled; otherwise it
				// is tinted white.
				if(_popUpIcon.enableColors){
					_popUpGfx.iconColor = new Color32(_popUpIcon.color.r, _popUpIcon.color.g, _popUpIcon.color.b, _popUpIcon.color.a);
				}else{
					_popUpGfx.iconColor = Color.white;
				}
				_popUpGfx.iconTextureOffset = new Vector2(_popUpIcon.textureTransform.offset[0], _popUpIcon.textureTransform.offset[1]);
				_popUpGfx.iconTextureSize = new Vector2(_popUpIcon.textureTransform.size[0], _popUpIcon.textureTransform.size[1]);

				_popUpGfx.title = _mediaControllerNode.name;

				_remotePlayerPopUpGfx = msFactory.CreateRemotePlayer(_mediaControllerNode.name+"_controller");
				// The player is one row height shorter than the popup and shifted down by that
				// height, leaving the top row free for the title. It is also offset by 0.001 in z
				// from the popup.
				_remotePlayerPopUpGfx.item.size = new Vector3(_popUpGfx.item.size.x, _popUpGfx.item.size.y - msUtility.CalculateHeightRow(0));
				_remotePlayerPopUpGfx.item.transform.localPosition = new Vector3(_popUpGfx.item.transform.localPosition.x, _popUpGfx.item.transform.localPosition.y - msUtility.CalculateHeightRow(0), _popUpGfx.item.transform.localPosition.z - 0.001f);

				// In services mode, back re-requests the previous radio link or the services list.
				// In folder mode it pops the stack and browses that ID on the current server; at
				// the top of the stack it returns to the device list.
				_remotePlayerPopUpGfx.onBrowseBackButtonClicked += delegate {

					if(isInServicesMode){
						if(!string.IsNullOrEmpty(_prevRadioLink)){
							Debug.Log("Get Radio");

							Dictionary<string, string> dicRadio = new Dictionary<string, string>();
							dicRadio.Add("radioURL", _prevRadioLink);

							// Service and radio requests are built with
							// msUPnPMessage.GetParameters and broadcast, not executed through a
							// graph method.
							LogicDataTunnelProtocol protocolSearchRadio = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.UPnP, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVEBroadcastID, LogicDataTunnelProtocol.EVEBroadcastID, msUPnPMessage.GetParameters(EmsUPnPCommand.SearchRadio, dicRadio));
							msUtility.logicDataTunnelManager().SendMessage(protocolSearchRadio);

						}else{
							Debug.Log("Get Services");

							Dictionary<string, string> dicBrowse = new Dictionary<string, string>();
							LogicDataTunnelProtocol protocolGetServices = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.UPnP, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVEBroadcastID, LogicDataTunnelProtocol.EVEBroadcastID, msUPnPMessage.GetParameters(EmsUPnPCommand.Services, dicBrowse));
							msUtility.logicDataTunnelManager().SendMessage(protocolGetServices);

						}
						// Both services-mode branches leave the controller in services mode.
						isInServicesMode = true;
			
					}else{
						if (_upnpGraph != null) {

							List<UPnPGraph.UPnPDevice> devices = _upnpGraph.GetDevicesByType(UPnPGraph.EUPnPDeviceType.Server);
							// Requires more than one stacked ID. For example, the stack ["-1","0"]
							// sends "0" and leaves ["-1"]; pressing back again then fails the
							// check and falls through to onBrowseButtonClicked.
							if (devices != null && devices.Count > _lastBrowseDevID && _prevBrowseID.Count > 1) {
								try {

									UPnPGraph.UPnPMethodBase methodBrowse = devices [_lastBrowseDevID].GetMethodByType (EUPnPType.Browse);
									if (methodBrowse != null) {
										Dictionary<string, string> dicBrowse = new Dictionary<string, string>();
										// The top ID is read before it is removed, so the request
										// browses the container stored last.
										dicBrowse.Add("id", _prevBrowseID[_prevBrowseID.Count - 1]);
										_prevBrowseID.RemoveAt(_prevBrowseID.Count-1);

										// Browse requests go to EVELogicID with the node's
										// reference as the target, unlike the broadcast service
										// requests.
										LogicDataTunnelProtocol protocolBrowse = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.UPnP, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _mediaControllerNode.reference, methodBrowse.Execute(dicBrowse));
										msUtility.logicDataTunnelManager().SendMessage(protocolBrowse);

									}
								} catch (Exception exc) {
									// Any exception while building or sending the browse request
									// is logged, and no request is sent.
									Debug.Log(exc.StackTrace);
								}
							} else {
								onBrowseButtonClicked();
							}

						}
					}


				};


				_remotePlayerPopUpGfx.onBrowseButtonClicked += delegate {
					onBrowseButtonClicked();
				};


				// Opens the player view. The loop matches the selected UDNs against the node's
				// default device, falling back to index 0 when none match.
				_remotePlayerPopUpGfx.onMediaControlButtonClicked += delegate {
					_remotePlayerPopUpGfx.OpenPlayer();

					if(_upnpGraph != null){
						List<string> playerNames = new List<string>();
						int deviceSelected = -1;

						for(int i =0 ; i < _currentMediaRenderSelected.Count; i++){
							UPnPGraph.UPnPDevice dev = _upnpGraph.GetDeviceByUDN(_currentMediaRenderSelected[i]);

							if(dev != null){
								playerNames.Add(dev.name);

								if(_currentMediaRenderSelected[i] == _mediaControllerNode.udnDefaultDevice){
									deviceSelected = i;
								}
							}
						}

						if(deviceSelected < 0){
							deviceSelected = 0;
						}

					}
				};

				// Rebuilds the player rows without auto-selecting the default device.
				_remotePlayerPopUpGfx.onPlayerButtonClicked += delegate {
					RefreshPlayerList();
				};

				// Row clicks mean different things by mode. In services mode they pick a service
				// or a radio entry; otherwise they pick a server at device level or an item inside
				// a folder.
				_remotePlayerPopUpGfx.onBrowseRowClicked += delegate(int id) {

					if(isInServicesMode){

						// A row is read as a service only while _currentServices has an entry at
						// that index. Choosing Radio sends SearchRadio with an empty radioURL.
						if(_currentServices != null && _currentServices.Count > id){
							_lastRadioIDSelected = id;

							switch(_currentServices[id].serviceType){

								case msEServiceType.Radio:

									Dictionary<string, string> dicAlarmybyy = new Dictionary<string, string>();
									dicAlarmybyy.Add("radioURL", string.Empty);
									_prevRadioLink = string.Empty;
									LogicDataTunnelProtocol protocolSearchAlarmy = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.UPnP, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVEBroadcastID, LogicDataTunnelProtocol.EVEBroadcastID, msUPnPMessage.GetParameters(EmsUPnPCommand.SearchRadio, dicAlarmybyy));
									msUtility.logicDataTunnelManager().SendMessage(protocolSearchAlarmy);

								break;

								default:
								break;
								}
							// After any service click the services list is emptied, so later
							// clicks in this mode fall through to the radio branch below.
							_currentServices = new List<msServiceModel>();

						}else if(_currentRadios != null && _currentRadios.Count > id && !_currentRadios[id].isStreamingURL){
							Dictionary<string, string> dicBrowse = new Dictionary<string, string>();
							dicBrowse.Add("radioURL", _currentRadios[id].url);

							LogicDataTunnelProtocol protocolGetRadio = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.UPnP, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVEBroadcastID, LogicDataTunnelProtocol.EVEBroadcastID, msUPnPMessage.GetParameters(EmsUPnPCommand.SearchRadio, dicBrowse));
							msUtility.logicDataTunnelManager().SendMessage(protocolGetRadio);
						}

					}else{

						// Negative ids and a missing graph are ignored.
						if (id >= 0 && _upnpGraph != null) {
							
							UPnPFolderItem item = null;
							if(_currentItemsInBrowseList.Count > id){
								item = _currentItemsInBrowseList[id];
								// Pushes the clicked item's parent ID unless it is already on top,
								// so back returns to the folder that holds the item. For example,
								// with top "-1" and the item's parent "0", "0" is pushed.
								if(_prevBrowseID.Count > 0){
									if(_prevBrowseID[_prevBrowseID.Count-1] != item.Parent_id){
										//add the current item parent id in the list
										_prevBrowseID.Add(item.Parent_id);
									}
								}

							}


							List<UPnPGraph.UPnPDevice> devices = _upnpGraph.GetDevicesByType(UPnPGraph.EUPnPDeviceType.Server);

							// At device level the clicked row index becomes the server index;
							// after that it stays fixed and later ids count item rows.
							if(_lastBrowseDevID < 0){
								_lastBrowseDevID = id;
							}

							// The row must have a matching entry in _nextBrowseID.
							if (devices.Count > _lastBrowseDevID && _nextBrowseID.Count > id) {

								// A null item means a device row was clicked, since
								// onBrowseButtonClicked empties the item list. Its next ID "0" is
								// browsed on the chosen server.
								if(item == null || item.Type == EUPnPItemType.Folder){
									syvelin.Console.WriteLine("FOLDER");
									UPnPGraph.UPnPMethodBase methodBrowse = devices [_lastBrowseDevID].GetMethodByType (EUPnPType.Browse);
									if (methodBrowse != null) {

										Dictionary<string, string> dicBrowse = new Dictionary<string, string>();
										dicBrowse.Add("id", _nextBrowseID[id]);

										Debug.Log(_nextBrowseID[id]);

										LogicDataTunnelProtocol protocolBrowse = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.UPnP, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _mediaControllerNode.reference, methodBrowse.Execute(dicBrowse));
										msUtility.logicDataTunnelManager().SendMessage(protocolBrowse);

									}

								}else if( item != null && item.FoldersInfo != null && !string.IsNullOrEmpty(item.FoldersInfo.ItemURL)){

									//Add player list in MediaControl
										if(_currentMediaRenderSelected.Count > 0){

											_remotePlayerPopUpGfx.OpenPlayer();


														string[] names = new string[0];
														string[] images = new string[0];

														// Builds one entry per browse item, with an empty
														// name and the item's image URL when it has
														// FoldersInfo, and marks row id as selected.
														foreach(UPnPFolderItem elem in _currentItemsInBrowseList){
															string imageUrl = string.Empty;

																if(elem.FoldersInfo != null){
																	imageUrl = elem.FoldersInfo.ImageUrl;
																}	

																// Both arrays grow by one on each pass, so
																// names.Length - 1 is also the last valid index of
																// images.
																Array.Resize(ref names, names.Length + 1);
																Array.Resize(ref images, images.Length + 1);
																names[names.Length-1] = string.Empty;
																images[names.Length-1] = imageUrl;

														}

														_remotePlayerPopUpGfx.AddItemsInMediaControlList(names, id, images);


										}else{
											msUtility.showGfxMessage("No player selected", msUtility.EMessaggeBoxLogType.Normal, null, TextAlignment.Center, true);
										}


									
								}
							}
						}
					}
				};
							
					// Toggles a Player-type device in the selection. value true adds its UDN and
					// false removes it; the Contains checks stop duplicates and no-op removals.
					// The index is guarded against the graph root's child count.
					_remotePlayerPopUpGfx.onMediaControllerSelected += delegate(int id, bool value) {

						List<UPnPGraph.UPnPDevice> devices = _upnpGraph.GetDevicesByType(UPnPGraph.EUPnPDeviceType.Player);
						if(_upnpGraph.root.children.Count > id){
							UPnPGraph.UPnPDevice itemSelected = devices[id];

							bool add = !_currentMediaRenderSelected.Contains(itemSelected.udn);


							if(itemSelected != null && value && !_currentMediaRenderSelected.Contains(itemSelected.udn)){
								_currentMediaRenderSelected.Add(itemSelected.udn);

							}else if(itemSelected != null && !value && _currentMediaRenderSelected.Contains(itemSelected.udn)){
								_currentMediaRenderSelected.Remove(itemSelected.udn);
							}
						}
					};

					// Sends the slider value with each renderer's UDN to its Volume method.
					// Renderers missing from the graph or without the method are skipped.
					_remotePlayerPopUpGfx.onVolumeSliderValueChange += delegate {
						foreach(string ss in _currentMediaRenderSelected){
							UPnPGraph.UPnPDevice itemSelected = _upnpGraph.GetDeviceByUDN(ss);

							if(itemSelected != null){
								UPnPGraph.UPnPMethodBase method = itemSelected.GetMethodByType(EUPnPType.Volume);

								if(method != null){
									Dictionary<string, string> dicVol = new Dictionary<string, string>();
									dicVol.Add("udn", itemSelected.udn);
									dicVol.Add("value", _remotePlayerPopUpGfx.volumeSlider.ToString());

									LogicDataTunnelProtocol protocolVolume = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.UPnP, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _mediaControllerNode.reference, method.Execute(dicVol));
									msUtility.logicDataTunnelManager().SendMessage(protocolVolume);
								}
							}
						}
					};

					// Maps the player state Play, Pause or Stop to the method of the same type on
					// each selected renderer, with empty arguments. Any other state sends nothing.
					_remotePlayerPopUpGfx.onPlayerChangeState += delegate {

						switch(_remotePlayerPopUpGfx.playerState){
						case ERemotePlayerCurrentState.Play:

							foreach(string ss in _currentMediaRenderSelected){
								UPnPGraph.UPnPDevice itemSelected = _upnpGraph.GetDeviceByUDN(ss);

								if(itemSelected != null){
									UPnPGraph.UPnPMethodBase method = itemSelected.GetMethodByType(EUPnPType.Play);

									if(method != null){
										Dictionary<string, string> dicPlay = new Dictionary<string, string>();
										LogicDataTunnelProtocol protocolPlay = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.UPnP, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _mediaControllerNode.reference, method.Execute(dicPlay));
										msUtility.logicDataTunnelManager().SendMessage(protocolPlay);
									}
								}
							}

							break;
						case ERemotePlayerCurrentState.Pause:
							foreach(string ss in _currentMediaRenderSelected){
								UPnPGraph.UPnPDevice itemSelected = _upnpGraph.GetDeviceByUDN(ss);

								if(itemSelected != null){
									UPnPGraph.UPnPMethodBase method = itemSelected.GetMethodByType(EUPnPType.Pause);

									if(method != null){
										Dictionary<string, string> dicPause = new Dictionary<string, string>();
										LogicDataTunnelProtocol protocolPause = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.UPnP, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _mediaControllerNode.reference, method.Execute(dicPause));
										msUtility.logicDataTunnelManager().SendMessage(protocolPause);
									}
								}
							}
							break;
						case ERemotePlayerCurrentState.Stop:
							foreach(string ss in _currentMediaRenderSelected){
								UPnPGraph.UPnPDevice itemSelected = _upnpGraph.GetDeviceByUDN(ss);

								if(itemSelected != null){
									UPnPGraph.UPnPMethodBase method = itemSelected.GetMethodByType(EUPnPType.Stop);

									if(method != null){
										Dictionary<string, string> dicStop = new Dictionary<string, string>();
										LogicDataTunnelProtocol protocolStop = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.UPnP, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _mediaControllerNode.reference, method.Execute(dicStop));
										msUtility.logicDataTunnelManager().SendMessage(protocolStop);
									}
								}
							}
							break;


						default:
							break;
						}

					};
				

				// In services mode, the selected index re-requests that radio's URL. Otherwise the
				// selected file is played on every selected renderer, with autoplay "true".
				_remotePlayerPopUpGfx.onItemSelectedChange += delegate {

					if(isInServicesMode){
	
							if(_remotePlayerPopUpGfx.itemSelected >=0 && _currentRadios.Count > _remotePlayerPopUpGfx.itemSelected){
	
								Dictionary<string, string> dicBrowse = new Dictionary<string, string>();
								dicBrowse.Add("radioURL", _currentRadios[_remotePlayerPopUpGfx.itemSelected].url);

								LogicDataTunnelProtocol protocolGetRadio = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.UPnP, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVEBroadcastID, LogicDataTunnelProtocol.EVEBroadcastID, msUPnPMessage.GetParameters(EmsUPnPCommand.SearchRadio, dicBrowse));
								msUtility.logicDataTunnelManager().SendMessage(protocolGetRadio);
							}
						}
	

					else if(_remotePlayerPopUpGfx.itemSelected >=0 && _currentItemsInBrowseList.Count >= _remotePlayerPopUpGfx.itemSelected && _upnpGraph != null){
						Debug.Log("Set File");
							UPnPFolderItem item = null;
							if(_currentItemsInBrowseList.Count > _remotePlayerPopUpGfx.itemSelected){
								item = _currentItemsInBrowseList[_remotePlayerPopUpGfx.itemSelected];
								// Reads the stack top without a count check. This needs
								// _prevBrowseID to be non-empty, as onBrowseButtonClicked leaves
								// it with "-1".
								if(_prevBrowseID[_prevBrowseID.Count-1] != item.Parent_id){

									_prevBrowseID.Add(item.Parent_id);
								}
							}

							if(item != null && item.FoldersInfo != null && !string.IsNullOrEmpty(item.FoldersInfo.ItemURL)){
								syvelin.Console.WriteLine("File");
								syvelin.Console.WriteLine(_currentMediaRenderSelected.Count);
								foreach(string m in _currentMediaRenderSelected){
									syvelin.Console.WriteLine("s: "+m);
								}

								foreach(string se in _currentMediaRenderSelected){
									UPnPGraph.UPnPDevice itemSelect = _upnpGraph.GetDeviceByUDN(se);

									if(itemSelect != null){
										UPnPGraph.UPnPMethodBase method = itemSelect.GetMethodByType(EUPnPType.PlayUrl);


										if(method != null){
											Dictionary<string, string> dicPlayUrl = new Dictionary<string,string>();
											dicPlayUrl.Add("url", item.FoldersInfo.ItemURL);
											dicPlayUrl.Add("uriMetadata", item.FoldersInfo.UriMetadata);
											dicPlayUrl.Add("autoplay", "true");

											// A failure for one renderer is logged and the loop
											// goes on to the next one.
											try{
												LogicDataTunnelProtocol protocolPlayUrl = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.UPnP, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _mediaControllerNode.reference, method.Execute(dicPlayUrl));
												msUtility.logicDataTunnelManager().SendMessage(protocolPlayUrl);
											}catch(Exception exc){
												Debug.Log("Ex "+exc.Message);
											}

										}
									}
								}

							}
					}

				};

				// Sends the mute value with each renderer's UDN to its Mute method.
				_remotePlayerPopUpGfx.onMuteValueChange += delegate {
					foreach(string ss in _currentMediaRenderSelected){

							UPnPGraph.UPnPDevice itemSelected = _upnpGraph.GetDeviceByUDN(ss);

							if(itemSelected != null){
								UPnPGraph.UPnPMethodBase method = itemSelected.GetMethodByType(EUPnPType.Mute);

								if(method != null){
									Dictionary<string, string> dicMute = new Dictionary<string, string>();
									dicMute.Add("udn", itemSelected.udn);
									dicMute.Add("value", _remotePlayerPopUpGfx.muteValue.ToString());

									LogicDataTunnelProtocol protocolMute = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.UPnP, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _mediaControllerNode.reference, method.Execute(dicMute));
									msUtility.logicDataTunnelManager().SendMessage(protocolMute);
								}
							}
					}
				};

				// Fired by the player on its refresh timer; RefreshPlayerInfo sends a PlayerInfo
				// request to every Player device.
				_remotePlayerPopUpGfx.onRefreshPlayerInfo += delegate {

							RefreshPlayerInfo();
				};

				// Sends the player mode as a string to each selected renderer's PlayerMode method.
				_remotePlayerPopUpGfx.onPlayerChangeMode += delegate {
					foreach(string ss in _currentMediaRenderSelected){
						UPnPGraph.UPnPDevice itemSelected = _upnpGraph.GetDeviceByUDN(ss);

							if(itemSelected != null){
								UPnPGraph.UPnPMethodBase method = itemSelected.GetMethodByType(EUPnPType.PlayerMode);

								if(method != null){
									Dictionary<string, string> dicModeChange = new Dictionary<string, string>();
									dicModeChange.Add("playerMode", _remotePlayerPopUpGfx.playerMode.ToString());

									LogicDataTunnelProtocol protocolModeChange = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.UPnP, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _mediaControllerNode.reference, method.Execute(dicModeChange));
									msUtility.logicDataTunnelManager().SendMessage(protocolModeChange);
								}
							}

					}
				};

				// Sends an argument-free NextTrack request to each selected renderer that supports
				// it.
				_remotePlayerPopUpGfx.onNextButtonClicked += delegate {

					foreach(string ss in _currentMediaRenderSelected){
						UPnPGraph.UPnPDevice itemSelected = _upnpGraph.GetDeviceByUDN(ss);

						if(itemSelected != null){
							UPnPGraph.UPnPMethodBase method = itemSelected.GetMethodByType(EUPnPType.NextTrack);

							if(method != null){
								Dictionary<string, string> dicModeChange = new Dictionary<string, string>();
								LogicDataTunnelProtocol protocolModeChange = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.UPnP, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _mediaControllerNode.reference, method.Execute(dicModeChange));
								msUtility.logicDataTunnelManager().SendMessage(protocolModeChange);
							}
						}
					}
				};

				// Sends an argument-free PreviousTrack request to each selected renderer that
				// supports it.
				_remotePlayerPopUpGfx.onPreviousButtonClicked += delegate {

					foreach(string ss in _currentMediaRenderSelected){
						UPnPGraph.UPnPDevice itemSelected = _upnpGraph.GetDeviceByUDN(ss);

						if(itemSelected != null){
							UPnPGraph.UPnPMethodBase method = itemSelected.GetMethodByType(EUPnPType.PreviousTrack);

							if(method != null){
								Dictionary<string, string> dicModeChange = new Dictionary<string, string>();
								LogicDataTunnelProtocol protocolModeChange = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.UPnP, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, _mediaControllerNode.reference, method.Execute(dicModeChange));
								msUtility.logicDataTunnelManager().SendMessage(protocolModeChange);
							}
						}
					}
				};

				// Broadcasts a Services request and enters services mode at once; the list arrives
				// in onUPnPServicesResponse.
				_remotePlayerPopUpGfx.onServicesButtonClicked += delegate {
					Dictionary<string, string> dicRadio = new Dictionary<string, string>();

					LogicDataTunnelProtocol protocolSearchRadio = new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.UPnP, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVEBroadcastID, LogicDataTunnelProtocol.EVEBroadcastID, msUPnPMessage.GetParameters(EmsUPnPCommand.Services, dicRadio));
					msUtility.logicDataTunnelManager().SendMessage(protocolSearchRadio);

					isInServicesMode = true;


				};

				// Sets the player's refresh interval to 2 and limits displayed player info to the
				// node's default device.
				_remotePlayerPopUpGfx.refreshPlayerInfoTime = 2;
				_currentUUIDToRefresh = _mediaControllerNode.udnDefaultDevice;

				_popUpGfx.list.AddItem(_remotePlayerPopUpGfx, null);
				syvelin.Unity.Gui.System.ShowLayerPopUp(_popUpGfx);

				// Closing the popup clears every player handler, hides the popup layer and drops
				// both references, so the next click rebuilds everything.
				_popUpGfx.onClosePopUp = delegate(syvelinIGui3dEvePopUpProController senderr) {
					_remotePlayerPopUpGfx.onBrowseBackButtonClicked = null;
					_remotePlayerPopUpGfx.onBrowseButtonClicked = null;
					_remotePlayerPopUpGfx.onMediaControlButtonClicked = null;
					_remotePlayerPopUpGfx.onPlayerButtonClicked = null;
					_remotePlayerPopUpGfx.onBrowseRowClicked = null;
					_remotePlayerPopUpGfx.onMediaControllerSelected = null;
					_remotePlayerPopUpGfx.onVolumeSliderValueChange = null;
					_remotePlayerPopUpGfx.onPlayerChangeState = null;
					_remotePlayerPopUpGfx.onItemSelectedChange= null;
					_remotePlayerPopUpGfx.onMuteValueChange= null;
					_remotePlayerPopUpGfx.onRefreshPlayerInfo= null;
					_remotePlayerPopUpGfx.onPlayerChangeMode = null;
					_remotePlayerPopUpGfx.onNextButtonClicked= null;
					_remotePlayerPopUpGfx.onPreviousButtonClicked = null;
					_remotePlayerPopUpGfx.onRefreshPlayerSelectedChange = null;

					syvelin.Unity.Gui.System.HideLayerPopUp();

					this._remotePlayerPopUpGfx = null;
					this._popUpGfx = null;
				};

				// A new popup starts at the server device list, with the default player
				// auto-selected if the graph already holds it.
				onBrowseButtonClicked ();

				RefreshPlayerList(true);
			};
			// The row click opens edit options; node behaviour changes are mirrored onto the row.
			_remoteRowGfx.onClickComponentCallback += onBuildOptions;
			_mediaControllerNode.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;

			if (msUtility.logicDataTunnelManager() != null) {
				if (msUtility.logicDataTunnelManager() != null) {
					// Subscribes to graph, browse, player-info, services and radio events, then
					// asks for a graph refresh; the graph is cached when onUPnPGraphRefresh fires.
					msUtility.logicDataTunnelManager ().onUPnPGraphRefresh += onUPnPGraphRefresh;
					msUtility.logicDataTunnelManager ().onUPnPBrowseResponse += onUPnPBrowseResponse;
					msUtility.logicDataTunnelManager ().onUPnPPlayerInfoResponse += onUPnPPlayerInfoResponse;
					msUtility.logicDataTunnelManager ().onUPnPServicesResponse += onUPnPServicesResponse;
					msUtility.logicDataTunnelManager ().onUPnPRadiosResponse += onUPnPRadioResponse;
					msUtility.logicDataTunnelManager ().RefreshUPnPGraph ();
				}
			}




			_mediaControllerNode.ComputeGuiBehaviour();
		}
	}

		public syvelin.Eden.SceneGraph.MediaController MediaControllerNode {
			get {
				return _mediaControllerNode;
			}		 
		}

		public IEveClientController Eve {
			get {
				return _eve;
			}		 
		}

		public syvelinIGui3dEveRowRemoteControlProController RemoteGfx {
			get {
				return _remoteRowGfx;
			}		 
		}

		/// <summary>
		/// Null while no popup is open.
		/// </summary>
		public syvelinIGui3dEveRemotePlayerProController RemotePopUpGfx {
			get {
				return _remotePlayerPopUpGfx;
			}		 
		}

	#region IBaseMVController implementation 


	/// <summary>
	/// The row graphic doubles as the base GUI controller.
	/// </summary>
	public syvelinIGui3dBaseController baseGfx {
		get {
						return _remoteRowGfx;
		}
	}

	/// <summary>
	/// Returns "-1" when the node is null, for example after Destroy.
	/// </summary>
	public string referenceID {
		get {
			if (_mediaControllerNode != null) {
				return _mediaControllerNode.reference;
			} else {
				return "-1";
			}
		}
	}

	public Base nodeBase {
		get {
			return _mediaControllerNode;
		}
	}

	/// <summary>
	/// Unsubscribes from edit-mode and node events and tears down an open popup. It then drops
	/// references and removes the graph-refresh and player-info subscriptions.
	/// </summary>
	public void Destroy ()
	{
		msUtility.onChangeEditMode -= onChangeEditMode;
		if (_mediaControllerNode != null) {
			_mediaControllerNode.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
		}

		if (_popUpGfx != null) {
			// onClosePopUp is cleared before ClosePopUp; the same handler clearing and
			// HideLayerPopUp are done here directly.
			_popUpGfx.onClosePopUp = null;

			if(_remotePlayerPopUpGfx != null){
				_remotePlayerPopUpGfx.onBrowseBackButtonClicked = null;
				_remotePlayerPopUpGfx.onBrowseButtonClicked = null;
				_remotePlayerPopUpGfx.onMediaControlButtonClicked = null;
				_remotePlayerPopUpGfx.onPlayerButtonClicked = null;
				_remotePlayerPopUpGfx.onBrowseRowClicked = null;
				_remotePlayerPopUpGfx.onMediaControllerSelected = null;
				_remotePlayerPopUpGfx.onVolumeSliderValueChange = null;
				_remotePlayerPopUpGfx.onPlayerChangeState = null;
				_remotePlayerPopUpGfx.onItemSelectedChange= null;
				_remotePlayerPopUpGfx.onMuteValueChange= null;
				_remotePlayerPopUpGfx.onRefreshPlayerInfo= null;
				_remotePlayerPopUpGfx.onPlayerChangeMode = null;
				_remotePlayerPopUpGfx.onNextButtonClicked= null;
				_remotePlayerPopUpGfx.onPreviousButtonClicked = null;
				_remotePlayerPopUpGfx.onRefreshPlayerSelectedChange = null;
			}
			_popUpGfx.ClosePopUp ();
			syvelin.Unity.Gui.System.HideLayerPopUp();
			this._remotePlayerPopUpGfx = null;
			this._popUpGfx = null;
		}

		this._eve=null;
		this._remoteRowGfx=null;
		this._mediaControllerNode=null;
		this._popUpGfx=null;
		msUtility.logicDataTunnelManager().onUPnPGraphRefresh -= onUPnPGraphRefresh;
		msUtility.logicDataTunnelManager().onUPnPPlayerInfoResponse -= onUPnPPlayerInfoResponse;

	}



	/// <summary>
	/// Forwards to the row's Update while the row still exists.
	/// </summary>
	public void UpdatePresentation ()
	{
				if(_remoteRowGfx != null){
					_remoteRowGfx.Update();
				}
        }

	/// <summary>
	/// Timer mode is on for Timer, EditUI, ForceTimer, Favorites and TimerCalendar, and off for
	/// Info, Normal and Recording. Any other mode leaves it unchanged.
	/// </summary>
	private void onChangeEditMode(EEditMode mode){
		switch (mode) {
		case EEditMode.Info:
			if(_remoteRowGfx != null){_remoteRowGfx.isTimerMode = false;}
			break;
		case EEditMode.Normal:
			if(_remoteRowGfx != null){_remoteRowGfx.isTimerMode = false;}
			break;
		case EEditMode.Recording:
			if(_remoteRowGfx != null){_remoteRowGfx.isTimerMode = false;}
			break;
		case EEditMode.Timer:
			if(_remoteRowGfx != null){_remoteRowGfx.isTimerMode = true;}
			break;
		case EEditMode.EditUI:
			if(_remoteRowGfx != null){_remoteRowGfx.isTimerMode = true;}
			break;
		case EEditMode.ForceTimer:
			if(_remoteRowGfx != null){_remoteRowGfx.isTimerMode = true;}
			break;
		case EEditMode.Favorites:
			if(_remoteRowGfx != null){_remoteRowGfx.isTimerMode = true;}
			break;
		case EEditMode.TimerCalendar:
			if(_remoteRowGfx != null){_remoteRowGfx.isTimerMode = true;}
			break;
		default:
			break;

		}
	}

	/// <summary>
	/// Only in EditUI mode does a click create an edit controller. Its remove callback detaches the
	/// node from its parent and refreshes the current scene node when a scene controller was given.
	/// </summary>
	private void onBuildOptions(){
		switch (msUtility.editMode) {
	

		case EEditMode.EditUI:
			editUIMVController controller = new editUIMVController (_mediaControllerNode, _remoteRowGfx, true);

			controller.onRemoveClicked = delegate(editUIMVController sender) {
				_mediaControllerNode.parent.RemoveChild(_mediaControllerNode);

				if(_msSceneController != null){
					_msSceneController.RefreshCurrentNode();
				}
			};
			break;
		case EEditMode.Timer:
			break;

		}




	}

	/// <summary>
	/// Caches the manager's current graph, then rebuilds the player rows with the default device
	/// auto-selected.
	/// </summary>
	private void onUPnPGraphRefresh(){

		_upnpGraph = msUtility.logicDataTunnelManager ().UpnpGraph;
		RefreshPlayerList(true);
	}

	/// <summary>
	/// Ignored while no popup is open. Each item becomes a File, Folder or Unknown row, and its Id
	/// is appended so row i browses item i. An empty list shows a single "Empty" row and no next
	/// IDs. Non-list data leaves the field null and the rows cleared.
	/// </summary>
	private void onUPnPBrowseResponse(System.Object data){
		if (_remotePlayerPopUpGfx != null) {
			_remotePlayerPopUpGfx.ClearItemsInBrowseList();

			_currentItemsInBrowseList = data as List<UPnPFolderItem>;

			if (_currentItemsInBrowseList != null) {
				_nextBrowseID = new List<string>();

				if (_currentItemsInBrowseList.Count > 0) {
					foreach (UPnPFolderItem elem in _currentItemsInBrowseList) {

						if (elem.Type == EUPnPItemType.Item) {
							_remotePlayerPopUpGfx.AddItemInBrowseList (elem.Name, ERemotePlayerItemType.File, true);
						}else if (elem.Type == EUPnPItemType.Folder) {
							_remotePlayerPopUpGfx.AddItemInBrowseList (elem.Name, ERemotePlayerItemType.Folder, true);
						}else{
							_remotePlayerPopUpGfx.AddItemInBrowseList (elem.Name, ERemotePlayerItemType.Unknown, true);
						}

						_nextBrowseID.Add (elem.Id);
					}
				} else {
					_remotePlayerPopUpGfx.AddItemInBrowseList ("Empty", ERemotePlayerItemType.File, false);

				}
			}
		}
	}

	/// <summary>
	/// Only info for _currentUUIDToRefresh is applied. Requests go to every player, but only the
	/// default device's state, volume, position, track and artwork are shown.
	/// </summary>
	private void onUPnPPlayerInfoResponse(System.Object data){
		UPnPPlayerInfo currentInfo = data  as UPnPPlayerInfo;

		if (currentInfo != null && _remotePlayerPopUpGfx != null && _mediaControllerNode != null && currentInfo.UDN == _currentUUIDToRefresh) {

			if (_remotePlayerPopUpGfx != null) {
				_remotePlayerPopUpGfx.SetPlayerState(currentInfo.PlayerState);
				_remotePlayerPopUpGfx.SetPlayerMode(currentInfo.PlayerMode);
				_remotePlayerPopUpGfx.SetVolume(currentInfo.Volume);
				_remotePlayerPopUpGfx.SetMute(currentInfo.Mute);
				_remotePlayerPopUpGfx.SetPositionAndDuration(currentInfo.Position, currentInfo.Duration);
				_remotePlayerPopUpGfx.SetTrackInfo(currentInfo.TrackName, currentInfo.ArtistName);
				_remotePlayerPopUpGfx.SetAlbumImageUrl(currentInfo.AlbumArtURI);
			}
		}
	}

	/// <summary>
	/// Shows one Service row per entry and stores the list so row clicks can index it; the list is
	/// stored even if the cast fails.
	/// </summary>
	private void onUPnPServicesResponse(System.Object data){
		if (data != null && _remotePlayerPopUpGfx != null) {
		  
						_remotePlayerPopUpGfx.ClearItemsInBrowseList();

						List<msServiceModel> services = data as List<msServiceModel>;

						if (services != null) {
							foreach (msServiceModel elem in services) {
									_remotePlayerPopUpGfx.AddItemInBrowseList (elem.serviceName, ERemotePlayerItemType.Service, true);
							}
						}

						_currentServices = services;
	}
	}

	/// <summary>
	/// A reply holding exactly one streaming entry is played at once on the selected renderers. Any
	/// other list replaces the rows and becomes _currentRadios.
	/// </summary>
	private void onUPnPRadioResponse(System.Object data){
		if (data != null && _remotePlayerPopUpGfx != null) {


			List<msRadioModel> radios = data as List<msRadioModel>;

			if (radios != null) {

				// In the streaming case the media-control list is built from the previously stored
				// _currentRadios, with _lastRadioIDSelected marked. For example, one streaming
				// entry plays, while two entries of any kind are listed.
				if (radios.Count == 1 && (radios [0].isStreamingURL)) {

					foreach (string ss in _currentMediaRenderSelected) {
						UPnPGraph.UPnPDevice itemSelected = _upnpGraph.GetDeviceByUDN (ss);

						if (itemSelected != null) {
							UPnPGraph.UPnPMethodBase method = itemSelected.GetMethodByType (EUPnPType.PlayUrl);

							if (method != null) {
								Dictionary<string, string> dicPlayUrl = new Dictionary<string, string> ();
								dicPlayUrl.Add ("url", radios [0].url);
								dicPlayUrl.Add ("autoplay", "true");

								try {
									LogicDataTunnelProtocol protocolPlayUrl = new LogicDataTunnelProtocol (ELogicDataTunnelPluginType.UPnP, ELogicDataTunnelCommandType.Request, msUtility.InstanceID (), LogicDataTunnelProtocol.EVELogicID, _mediaControllerNode.reference, method.Execute (dicPlayUrl));
									msUtility.logicDataTunnelManager ().SendMessage (protocolPlayUrl);
								} catch (Exception exc) {
									Debug.Log ("Ex " + exc.Message);
								}
							}
						}
					}

					if (_currentMediaRenderSelected.Count > 0) {

						_remotePlayerPopUpGfx.OpenPlayer ();


						string[] names = new string[0];
						string[] images = new string[0];

						foreach (msRadioModel elem in _currentRadios) {
							string imageUrl = string.Empty;

							if (!string.IsNullOrEmpty (elem.iconURL)) {
								imageUrl = elem.iconURL;
							}	

							Array.Resize (ref names, names.Length + 1);
							Array.Resize (ref images, images.Length + 1);
							names [names.Length - 1] = string.Empty;
							// Names stay empty and images use each radio's icon URL when present;
							// both arrays grow together.
							images [names.Length - 1] = imageUrl;

						}

						_remotePlayerPopUpGfx.AddItemsInMediaControlList (names, _lastRadioIDSelected, images);

					} else {
						msUtility.showGfxMessage ("No player selected", msUtility.EMessaggeBoxLogType.Normal, null, TextAlignment.Center, false);
					}


				} else {
					_remotePlayerPopUpGfx.ClearItemsInBrowseList ();

					foreach (msRadioModel radio in radios) {
						_remotePlayerPopUpGfx.AddItemInBrowseList (radio.name, ERemotePlayerItemType.Service, true);
					}

					_currentRadios = radios;
				}
			}
		}
	}

	/// <summary>
	/// Resets the popup to device level. The stack becomes ["-1"], the next IDs and items are
	/// cleared, the server index goes to -1 and services mode ends. It does nothing unless both the
	/// graph and the player exist.
	/// </summary>
	private void onBrowseButtonClicked (){
		if (_upnpGraph != null && _remotePlayerPopUpGfx != null) {
			_remotePlayerPopUpGfx.ClearItemsInBrowseList();
			List<UPnPGraph.UPnPDevice> devices = _upnpGraph.GetDevicesByType(UPnPGraph.EUPnPDeviceType.Server);

			_prevBrowseID = new List<string>() { "-1" };
			_nextBrowseID = new List<string>();
			_currentItemsInBrowseList = new List<UPnPFolderItem>();

			_lastBrowseDevID = -1;

			_remotePlayerPopUpGfx.CreateBrowseList();
		

			// Null devices get neither a row nor an ID, which keeps row indexes aligned with
			// _nextBrowseID.
			foreach (UPnPGraph.UPnPDevice device in devices) {
				if (device != null) {
					_remotePlayerPopUpGfx.AddItemInBrowseList(device.name, ERemotePlayerItemType.Device, true);
					_nextBrowseID.Add("0");
				}
			}


			isInServicesMode = false;

		}
	}

	/// <summary>
	/// Rebuilds the player rows, each marked by whether its UDN is selected. With auto-select, the
	/// default device is also added. Afterwards UDNs not found among the graph's players are
	/// dropped. For example, selection {A,X} with players {A,B} gives rows A(selected) and B, and X
	/// is removed.
	/// </summary>
	private void RefreshPlayerList(bool autoselectDefaultPlayer = false){

		if (_upnpGraph != null && _currentMediaRenderSelected != null && _remotePlayerPopUpGfx  != null) {


			_remotePlayerPopUpGfx.ClearItemsInPlayerList();

			List<string> devicesMediaRenderer = new List<string>();
			List<UPnPGraph.UPnPDevice> devices = _upnpGraph.GetDevicesByType(UPnPGraph.EUPnPDeviceType.Player);
			foreach (UPnPGraph.UPnPDevice device in devices) {
					devicesMediaRenderer.Add (device.udn);

					bool isSelected = _currentMediaRenderSelected.Contains (device.udn);

					if (autoselectDefaultPlayer && !isSelected && device.udn == _mediaControllerNode.udnDefaultDevice) {
						isSelected = true;
						if (!_currentMediaRenderSelected.Contains (device.udn)) {
							_currentMediaRenderSelected.Add (device.udn);
						}
					}

					_remotePlayerPopUpGfx.AddItemInPlayerList (device.name, isSelected);


			}


			var differences = _currentMediaRenderSelected.Except(devicesMediaRenderer).ToList();

			foreach (string elem in differences) {
				_currentMediaRenderSelected.Remove(elem);
			}
		}
	}

	/// <summary>
	/// Mirrors the node's disabled and hidden flags onto the row.
	/// </summary>
	private void onGuiBehaviourChangeCallback(Base sender){
		_remoteRowGfx.isDisable = sender.isDisable;
		_remoteRowGfx.isHide = sender.isHide;
	}

	/// <summary>
	/// Sends a PlayerInfo request carrying the device UDN to every Player device that has the
	/// method. The try surrounds the whole loop, so one exception is logged and stops the remaining
	/// requests.
	/// </summary>
	private void RefreshPlayerInfo(){

		if (_upnpGraph != null) {

			List<UPnPGraph.UPnPDevice> devices = _upnpGraph.GetDevicesByType(UPnPGraph.EUPnPDeviceType.Player);
	
			if (devices != null && devices.Count > 0) {
					
				try{
						foreach (UPnPGraph.UPnPDevice device in devices) {
								UPnPGraph.UPnPMethodBase method = device.GetMethodByType (EUPnPType.PlayerInfo);

								if (method != null) {
										Dictionary<string, string> dicBrowse = new Dictionary<string, string> ();
										dicBrowse.Add ("udn", device.udn);
										
										LogicDataTunnelProtocol protocolMetadata = new LogicDataTunnelProtocol (ELogicDataTunnelPluginType.UPnP, ELogicDataTunnelCommandType.Request, msUtility.InstanceID (), LogicDataTunnelProtocol.EVELogicID, _mediaControllerNode.reference, method.Execute (dicBrowse));
										msUtility.logicDataTunnelManager().SendMessage (protocolMetadata);

								}

						}
					
					}catch(Exception e){
						Debug.Log(e.StackTrace);
					}
			}

		}

	
	}

	#endregion
}
