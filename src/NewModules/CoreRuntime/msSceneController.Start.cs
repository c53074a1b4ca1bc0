/*
 * Drives the app from Unity callbacks. Awake applies stored PlayerPrefs settings and starts the
 * GUI system, Start asks for login, and Connect hands the chosen account to a new EveClient whose
 * scene-ready callback builds the house. CreateGfxComponent appends every controller it makes to
 * mvcListRowList, and BuildScene and ShowNode move those new entries into the main bar or tab bar
 * list so that row rebuilds do not destroy them. currentNode and history hold the navigation
 * state. ClearScene destroys everything, and Logout uses it before returning to login.
 */
using System;
using System.Collections.Generic;
using syvelin.Eden;
using UnityEngine;

// The start of the Eve app: the MonoBehaviour that the engine loads. It shows the login page, starts
// the EveClient with the account chosen, builds the house that the server sends (main bar, tab bar and
// rows through CreateGfxComponent, in the user's map or list style), moves through its groups and
// go-to targets, and goes back to the login page on logout.
public partial class msSceneController : MonoBehaviour
{
	/// <summary>
	/// Raised by Logout before ClearScene runs, while the scene's objects still exist.
	/// </summary>
	public static event Action onReloadScene;

	public const ushort defaultPort = 18000;

	private int frameRate = 30;
	private syvelinEGui3dSkinPro skin = syvelinEGui3dSkinPro.Eve;

	private EveClient m_eve = null;
	private syvelin.Unity.ResourcesManager resourceManager = null;
	private syvelinIGui3dEveLoginProController login = null;
	private syvelinIGui3dEveDashboardLoginProController dashboardLogin = null;
	private syvelinIGui3dEveEditModeProController editModeBar = null;
	private syvelinIGui3dButtonProController backButton = null;
	private syvelinIGui3dButtonProController logoutButton = null;

	private bool rowBkgColorA = true;
	public syvelinIGui3dListProController MainList = null;
	private syvelinIGui3dListProController tabList = null;
	private syvelinIGui3dListProController rowList = null;
	/// <summary>
	/// Each list owns the controllers of one area. DestroyControllers destroys them and empties the
	/// list before that area's widgets are rebuilt.
	/// </summary>
	private List<IBaseMVController> mvcListMainBar = new List<IBaseMVController>();
	private List<IBaseMVController> mvcListTabBar = new List<IBaseMVController>();
	private List<IBaseMVController> mvcListRowList = new List<IBaseMVController>();
	private int iconIDMainList = 0;
	private int iconIDTabList = 0;
	private syvelin.Eden.SceneGraph.Icon tmpIcon = null;
	private syvelinIGui3dEvePopUpProController popup = null;
	private msPopUpHandler popupHandler = new msPopUpHandler();
	private msiBeaconManager beacons = null;
	private msNotificationManager notifications = null;

	// the page shown: its node, the main bar item and tab it is under, and the pages before it
	private syvelin.Eden.SceneGraph.Base currentNode = null;
	/// <summary>
	/// Filled by GoToSceneNodeInternal and popped by GoBack. GoBack shows a page without pushing
	/// one, so repeated Back steps towards the first page. Emptied by BuildScene and ClearScene.
	/// </summary>
	private Stack<syvelin.Eden.SceneGraph.Base> history = new Stack<syvelin.Eden.SceneGraph.Base>();
	public syvelin.Eden.SceneGraph.Favorites currentFavoriteNode = null;

	void Awake()
	{
		int fx = 0;
		// A missing key reads as -1, so effects are on unless useFX was stored as 0.
		msUtility.useFX = PlayerPrefs.GetInt("useFX", -1) != 0;
		if (msUtility.useFX)
			fx |= 1;

		string debugIP = PlayerPrefs.GetString("debugIP", string.Empty);
		int debugPort = PlayerPrefs.GetInt("debugPort", -1);
		if (debugIP != string.Empty && debugPort > 0)
			syvelin.Console.ForwardTo(debugIP, (ushort)debugPort);
		EveSearch.multicastGroup = PlayerPrefs.GetString("searchAddress", EveSearch.multicastGroup);
		EveSearch.port = PlayerPrefs.GetInt("searchPort", EveSearch.port);
		EveSearch.answerPort = PlayerPrefs.GetInt("searchAnswerPort", EveSearch.answerPort);
		msNotificationManager.servicesURL = PlayerPrefs.GetString("servicesURL", msNotificationManager.servicesURL);

		syvelin.Unity.Gui.System.Init(this, frameRate, false, skin, fx);

		EMsScreenOrientation orientation = EMsScreenOrientation.Eve;
		// The stored orientation is read only when screenOverride is 1; otherwise Eve is used.
		bool forced = PlayerPrefs.GetInt("screenOverride", 0) == 1;
		if (forced)
			Enum.TryParse(PlayerPrefs.GetString("defaultOrientation", "Eve"), out orientation);
		msScreen.Init(orientation, forced, false);
		gameObject.AddComponent<MediaStreamManager>();

		// The timer is ticked from Update every frame. A timeout logs out only while a client
		// exists, so it does nothing on the login page.
		CYMEBEXScreenDelayTimer.Instance().onTimeout = delegate {
			if (m_eve != null)
				Logout();
		};
	}

	void Start()
	{
		ShowLogin();
	}

	void Update()
	{
		CYMEBEXScreenDelayTimer.Instance().Update();
	}

	void OnApplicationPause(bool pause)
	{
		// With autoLogout set to 1, sending the app to the background while connected logs out.
		if (pause && m_eve != null && PlayerPrefs.GetInt("autoLogout", 0) == 1)
			Logout();
	}

	void OnDestroy()
	{
		// Tears down the house and stops the client without showing the login page again.
		ClearScene();
		if (m_eve != null)
			m_eve.Stop();
	}

	#region login

	// with a PIN set on the settings page, the PIN is asked before the account list
	void ShowLogin()
	{
		string pin = PlayerPrefs.GetString("pin", string.Empty);
		// The PIN pad appears only when pinActive is 1 and a PIN is stored. The pad is destroyed
		// before the result acts: a match opens the accounts, and a mismatch shows an alert whose
		// Ok starts ShowLogin over with a new pad.
		if (PlayerPrefs.GetInt("pinActive", 0) == 1 && pin != string.Empty)
		{
			syvelinIGui3dEvePinButtonMatrixProController matrix = msFactory.CreatePin("_pin");
			matrix.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
			matrix.item.AlignToScreen(msScreen.AlignmentMode);
			matrix.onSavePressed += delegate (syvelinIGui3dEvePinButtonMatrixProController sender) {
				bool right = sender.getPin() == pin;
				Destroy(sender.item.gameObject);
				if (right)
					ShowAccounts();
				else
				{
					msUtility.showGfxMessage(msUtility.Translate("Wrong PIN"), msUtility.EMessaggeBoxLogType.Alert, new string[] { "Ok" })[msUtility.EMessaggeBoxButtonType.Ok].onClickedCallback += delegate (syvelinIGui3dButtonProController b) {
						msUtility.CloseMessageBox();
						ShowLogin();
					};
				}
			};
			return;
		}
		ShowAccounts();
	}

	void ShowAccounts()
	{
		// Only the value Dashboard picks the dashboard login; any other value uses the normal one.
		// Both call Connect, and HideLogin later destroys whichever of the two exists.
		if (PlayerPrefs.GetString("AppVisualStyle", "Normal") == "Dashboard")
		{
			dashboardLogin = msFactory.CreateDashboardLogin("login");
			dashboardLogin.appVersion = Application.version;
			dashboardLogin.onConnectLoginCallback += delegate (syvelinIGui3dEveDashboardLoginProController sender, LoginDataModel data) {
				Connect(data);
			};
		}
		else
		{
			login = msFactory.CreateLogin("login");
			login.appVersion = Application.version;
			login.onConnectLoginCallback += delegate (syvelinIGui3dEveLoginProController sender, LoginDataModel data) {
				Connect(data);
			};
		}
	}

	void HideLogin()
	{
		if (login != null)
			Destroy(login.item.gameObject);
		if (dashboardLogin != null)
			Destroy(dashboardLogin.item.gameObject);
		login = null;
		dashboardLogin = null;
	}

	// the account's host, with port 18000 unless the address names one
	void Connect(LoginDataModel data)
	{
		// Example: "myhost:18100" has a single colon at index 6 and the port parses, so host
		// becomes "myhost" and port 18100. "myhost" has no colon and "fe80::1" has two, so both
		// keep the whole text with port 18000. With "myhost:abc", TryParse fails and sets port to
		// 0, so the else branch restores 18000. A colon at index 0 is never split.
		string host = data.host.Trim();
		ushort port = defaultPort;
		int colon = host.LastIndexOf(':');
		if (colon > 0 && host.IndexOf(':') == colon && ushort.TryParse(host.Substring(colon + 1), out port))
			host = host.Substring(0, colon);
		else
			port = defaultPort;

		m_eve = new EveClient();
		m_eve.autoResolveIp = PlayerPrefs.GetInt("autoresolveip", -1) != 0;
		m_eve.onInfoCallback = delegate (EveClient sender, TcpClient.EState eState, string strInfo) {
			msUtility.showGfxMessage(strInfo, msUtility.EMessaggeBoxLogType.Normal, null);
		};
		m_eve.onErrorCallback = onConnectionError;
		m_eve.onSceneLoadingCallback = delegate (EveClient sender, TcpClientEve.IDownloadConfiguration iDownload) {
			msUtility.showGfxMessage(msUtility.Translate("Downloading the house"), msUtility.EMessaggeBoxLogType.Normal, null);
		};
		// Values are queried only once BuildScene has created the widgets and their controllers.
		// The login page is removed before the house is laid out.
		m_eve.onSceneReadyCallback = delegate (EveClient sender) {
			msUtility.CloseMessageBox();
			HideLogin();
			BuildScene();
			m_eve.QueryAllParametersValue();
		};
		msUtility.showGfxMessage(msUtility.Translate("Connecting to ") + host, msUtility.EMessaggeBoxLogType.Normal, null);
		m_eve.Start(host, port, data.username, data.password, data.name);
	}

	// an error before the house is shown stops the client and stays on the login page
	void onConnectionError(EveClient sender, TcpClient.EState eState, string strInfo)
	{
		syvelin.Console.WriteLine("EveClient error [" + eState + "]: " + strInfo);
		if (eState != TcpClient.EState.AuthenticationFailed && eState != TcpClient.EState.MaxClientsReached && eState != TcpClient.EState.Failed)
			return;

		Dictionary<msUtility.EMessaggeBoxButtonType, syvelinIGui3dButtonProController> buttons = msUtility.showGfxMessage(
			eState == TcpClient.EState.AuthenticationFailed ? msUtility.Translate("Wrong user name or password") : strInfo,
			msUtility.EMessaggeBoxLogType.Alert, new string[] { "Ok" });
		buttons[msUtility.EMessaggeBoxButtonType.Ok].onClickedCallback += delegate (syvelinIGui3dButtonProController b) {
			msUtility.CloseMessageBox();
		};
		// Without a login page the house is already shown, so a full Logout clears it and returns
		// to the login page.
		if (login == null && dashboardLogin == null)
			Logout();
		else
		{
			m_eve.Stop();
			m_eve = null;
		}
	}

	public void Logout()
	{
		// Listeners are told before ClearScene. Edit mode is reset to Normal so the next house
		// does not open in edit mode.
		if (onReloadScene != null)
			onReloadScene();
		ClearScene();
		if (m_eve != null)
			m_eve.Stop();
		m_eve = null;
		msUtility.editMode = EEditMode.Normal;
		ShowLogin();
	}

	#endregion

	#region house

	// main bar (uiLevel 0) on the left, tab bar (uiLevel 1) on top, rows (over 1) in the middle
	void BuildScene()
	{
		syvelin.Eden.SceneGraph.Scene scene = m_eve.scene;
		// Images are looked up by id in the scene. An id ending in "_selected" drops those 9
		// characters and returns the selected variant, so "lamp_selected" gives the selected data
		// of "lamp". If that base id is missing, the full id is tried, and an unknown id gives
		// null.
		resourceManager = new syvelin.Unity.ResourcesManager(delegate (string id) {
			syvelin.Eden.SceneGraph.SourceImage image;
			if (id.EndsWith("_selected") && scene.images.TryGetValue(id.Substring(0, id.Length - 9), out image))
				return image.dataSelected;
			return scene.images.TryGetValue(id, out image) ? image.data : null;
		});

		// Layout, with W the app width: the main list is 0.25W wide and centred at -0.375W, so it
		// covers -0.5W to -0.25W. The tab and row lists are 0.75W wide and centred at 0.125W, so
		// they cover -0.25W to 0.5W. Together they fill the width, and the top row holds the edit
		// bar, Logout and Back.
		float row = msUtility.CalculateHeightRow(0f);
		MainList = NewList("_mainList", new Vector3(msScreen.AppWidth * 0.25f, msScreen.AppHeight - row), false);
		MainList.item.transform.localPosition = new Vector3(-msScreen.AppWidth * 0.375f, -row * 0.5f, 0);
		tabList = NewList("_tabList", new Vector3(msScreen.AppWidth * 0.75f, row * 1.9f), true);
		tabList.item.transform.localPosition = new Vector3(msScreen.AppWidth * 0.125f, msScreen.AppHeight * 0.5f - row * 1.95f, 0);
		rowList = NewList("_rowList", new Vector3(msScreen.AppWidth * 0.75f, msScreen.AppHeight - row * 3f), false);
		rowList.item.transform.localPosition = new Vector3(msScreen.AppWidth * 0.125f, -row, 0);

		editModeBar = msFactory.CreateEditMode("_editMode");
		editModeBar.item.transform.localPosition = new Vector3(0, msScreen.AppHeight * 0.5f - row * 0.5f, 0);
		logoutButton = NewButton("Logout", delegate { Logout(); });
		logoutButton.item.transform.localPosition = new Vector3(-msScreen.AppWidth * 0.4f, msScreen.AppHeight * 0.5f - row * 0.5f, -0.01f);
		backButton = NewButton("Back", delegate { GoBack(); });
		backButton.item.transform.localPosition = new Vector3(msScreen.AppWidth * 0.4f, msScreen.AppHeight * 0.5f - row * 0.5f, -0.01f);

		// the idle logout of the settings page ("idleTime" on, "idleTimeValue" minutes), counted from now
		CYMEBEXScreenDelayTimer.Instance().idleSeconds = PlayerPrefs.GetInt("idleTime", 0) == 1 ? PlayerPrefs.GetInt("idleTimeValue", 1) * 60f : 0f;
		// Example: idleTime on with idleTimeValue 5 gives 300 seconds. With idleTime off the value
		// is 0, and Update then returns at once.
		CYMEBEXScreenDelayTimer.Instance().Reset();

		msUtility.JoinLogicDataTunnel(scene.logicDataTunnel, m_eve);
		msUtility.isSunriseSunsetPresent = scene.isSunriseSunsetPresent;
		msUtility.isTimed = scene.weekTimers.Count > 0;

		List<string> uuids = new List<string>();
		foreach (syvelin.Eden.SceneGraph.IBeacon beacon in scene.iBeacons)
			uuids.Add(beacon.UUID);
		beacons = new msiBeaconManager();
		beacons.onBeaconsUpdate = delegate (List<msiBeaconModel> seen) { msiBeaconManager.UpdateNodes(m_eve, seen); };
		beacons.Init(uuids);

		notifications = new msNotificationManager();
		notifications.Init(new eve_model { Resources = resourceManager });
		notifications.SendInfoToJalrovex(m_eve);

		iconIDMainList = 0;
		// CreateGfxComponent appends the controllers it makes to mvcListRowList. The entries added
		// after count are moved to mvcListMainBar, so a later ShowRows, which destroys
		// mvcListRowList, leaves the main bar's controllers alive.
		foreach (syvelin.Eden.SceneGraph.Base node in Children(scene, false))
		{
			int count = mvcListRowList.Count;
			syvelinIGui3dBaseController gfx = CreateGfxComponent(node, resourceManager);
			if (gfx != null)
				MainList.AddItem(gfx, node);
			mvcListMainBar.AddRange(mvcListRowList.GetRange(count, mvcListRowList.Count - count));
			mvcListRowList.RemoveRange(count, mvcListRowList.Count - count);
		}
		MainList.Reorder();
		// In map style the main bar list is hidden, but navigation still uses its nodes.
		if (scene.isGuiMapStyle)
			MainList.item.isActive = false;

		// the house's default place (main bar item and tab, from 1), else its first main bar item
		history.Clear();
		// defaultLocaltion counts from 1. With x 3 and y 2, main bar item 2 and its tab 1
		// (counting from 0) open. An x of 0 clamps to item 0, and a y of 0 gives tab -1, so the
		// item's own rows show. The second Clear drops the entry pushed while the tab opened, so
		// Back starts empty.
		GoToLocation(Math.Max(scene.defaultLocaltion.x - 1, 0), scene.defaultLocaltion.y - 1);
		history.Clear();
	}

	syvelinIGui3dListProController NewList(string name, Vector3 size, bool horizontal)
	{
		syvelinIGui3dListProController list = syvelin.Unity.Gui.System.CreateList();
		list.item.name = name;
		list.item.transform.parent = transform;
		list.item.size = size;
		list.horizontal = horizontal;
		return list;
	}

	syvelinIGui3dButtonProController NewButton(string name, syvelinGui3dButtonProEvent onClicked)
	{
		syvelinIGui3dButtonProController button = syvelin.Unity.Gui.System.CreateButton();
		button.item.name = name;
		button.item.transform.parent = transform;
		button.item.size = new Vector3(msUtility.CalculateHeightRow(0f) * 2f, msUtility.CalculateHeightRow(0f));
		button.text.text = msUtility.Translate(name);
		button.Update();
		button.onClickedCallback += onClicked;
		return button;
	}

	void ClearScene()
	{
		popupHandler.ClearLastPopUp();
		CYMEBEXScreenDelayTimer.Instance().idleSeconds = 0f;
		if (beacons != null)
			beacons.Term();
		beacons = null;
		if (notifications != null)
			notifications.Term();
		notifications = null;
		DestroyControllers(mvcListRowList);
		DestroyControllers(mvcListTabBar);
		DestroyControllers(mvcListMainBar);
		MediaStreamManager.Clean();
		foreach (syvelinIGui3dBaseController gfx in new syvelinIGui3dBaseController[] { MainList, tabList, rowList, editModeBar, backButton, logoutButton })
			if (gfx != null)
				Destroy(gfx.item.gameObject);
		MainList = tabList = rowList = null;
		editModeBar = null;
		backButton = logoutButton = null;
		currentNode = null;
		currentFavoriteNode = null;
		history.Clear();
	}

	static void DestroyControllers(List<IBaseMVController> list)
	{
		foreach (IBaseMVController mvc in list)
			mvc.Destroy();
		list.Clear();
	}

	// A main bar item shows its tabs and rows (without rows of its own, its first tab's); a tab,
	// or a row with children (a group), shows its children as rows; a go-to opens the main bar
	// item x and its tab y (the main bar item's rows are not built only to be replaced by the tab's).
	void GoToSceneNodeInternal(syvelin.Eden.SceneGraph.Base node, bool showRows = true)
	{
		if (node == null || m_eve == null || m_eve.scene == null)
			return;
		syvelin.Eden.SceneGraph.GoTo go = node as syvelin.Eden.SceneGraph.GoTo;
		// A go-to never becomes the current page; it redirects to its target.
		if (go != null)
		{
			GoToLocation(go.x, go.y);
			return;
		}
		// An entry is pushed only when the page changes, so showing the same node again adds
		// nothing to history.
		if (currentNode != null && currentNode != node)
			history.Push(currentNode);
		ShowNode(node, showRows);
	}

	void GoToLocation(int bar, int tab)
	{
		List<syvelin.Eden.SceneGraph.Base> bars = Children(m_eve.scene, false);
		// An out-of-range main bar index does nothing, and an out-of-range tab index shows the
		// item's own rows. With a valid tab, the item is shown without rows and then the tab is
		// shown, which pushes the item onto history.
		if (bar < 0 || bar >= bars.Count)
			return;
		List<syvelin.Eden.SceneGraph.Base> tabs = Children(bars[bar], true);
		bool toTab = tab >= 0 && tab < tabs.Count;
		GoToSceneNodeInternal(bars[bar], !toTab);
		if (toTab)
			GoToSceneNodeInternal(tabs[tab]);
	}

	void GoBack()
	{
		if (history.Count > 0)
			ShowNode(history.Pop());
	}

	void ShowNode(syvelin.Eden.SceneGraph.Base node, bool showRows = true)
	{
		popupHandler.ClearLastPopUp();
		currentNode = node;
		syvelin.Unity.Gui.System.eveFactorySystem.instance().setSelectedSceneGraphNode(node);
		// tmpIcon keeps the previous icon when this node has none.
		if (node.icons.Count > 0)
			tmpIcon = node.icons[0];

		// The tab bar is rebuilt only for main bar items; deeper pages leave it as it was. Tab
		// controllers are moved out of mvcListRowList in the same way as in BuildScene.
		if (node.parent == m_eve.scene)
		{
			DestroyControllers(mvcListTabBar);
			tabList.RemoveAllItems();
			iconIDTabList = 0;
			List<syvelin.Eden.SceneGraph.Base> tabs = Children(node, true);
			foreach (syvelin.Eden.SceneGraph.Base tab in tabs)
			{
				int count = mvcListRowList.Count;
				syvelinIGui3dBaseController gfx = CreateGfxComponent(tab, resourceManager);
				if (gfx != null)
					tabList.AddItem(gfx, tab);
				mvcListTabBar.AddRange(mvcListRowList.GetRange(count, mvcListRowList.Count - count));
				mvcListRowList.RemoveRange(count, mvcListRowList.Count - count);
			}
			tabList.Reorder();
			// A main bar item with tabs but no rows of its own switches currentNode to its first
			// tab. The rows shown, later history entries and RefreshCurrentNode then all use that
			// tab.
			if (tabs.Count > 0 && Children(node, false).Count == 0)
				currentNode = tabs[0];
		}
		if (showRows)
			ShowRows(currentNode);
	}

	void ShowRows(syvelin.Eden.SceneGraph.Base node)
	{
		DestroyControllers(mvcListRowList);
		rowList.RemoveAllItems();
		rowBkgColorA = true;
		foreach (syvelin.Eden.SceneGraph.Base child in Children(node, false))
		{
			syvelinIGui3dBaseController gfx = CreateGfxComponent(child, resourceManager);
			if (gfx == null)
				continue;
			rowList.AddItem(gfx, child);
			// Map style places each row from its stored position, scaled by 0.01 with y flipped:
			// (200, 150) becomes (2, -1.5), and z is kept. Reorder runs only in list style.
			if (node.scene.isGuiMapStyle)
				gfx.item.transform.localPosition = new Vector3(child.position.x * 0.01f, -child.position.y * 0.01f, gfx.item.transform.localPosition.z);
		}
		if (!node.scene.isGuiMapStyle)
			rowList.Reorder();
	}

	// a tab: a child of a main bar item at uiLevel 1 (list style) or a map (map style)
	static bool IsTab(syvelin.Eden.SceneGraph.Base node)
	{
		return node.uiLevel == 1 || (node.scene.isGuiMapStyle && node.eType == syvelin.Eden.SceneGraph.EType.TabBar);
	}

	// the tabs of a main bar item, or the other children (its rows) of any node
	List<syvelin.Eden.SceneGraph.Base> Children(syvelin.Eden.SceneGraph.Base node, bool tabs)
	{
		List<syvelin.Eden.SceneGraph.Base> result = new List<syvelin.Eden.SceneGraph.Base>();
		foreach (Tree child in node.children)
		{
			syvelin.Eden.SceneGraph.Base item = child as syvelin.Eden.SceneGraph.Base;
			// For a main bar item, whose parent is the scene, children are split by IsTab: tabs
			// true returns its tabs and false returns its rows. For any other node, tabs true
			// returns nothing and false returns every Base child. Tree children that are not Base
			// are always skipped.
			if (item != null && (node.parent == m_eve.scene ? IsTab(item) == tabs : !tabs))
				result.Add(item);
		}
		return result;
	}

	// the page shown is built again (after a change to its nodes)
	public void RefreshCurrentNode()
	{
		if (currentNode != null)
			ShowRows(currentNode);
	}

	// favourites recording: the node joins the favourites being recorded (their value: [{"id":reference}, ...])
	public void AddFavoriteToCurrentNode(syvelin.Eden.SceneGraph.Base node)
	{
		// Nothing happens unless a favourites node is being recorded. A node already in the list
		// is ignored, so each node appears once.
		if (currentFavoriteNode == null || node == null || currentFavoriteNode.favoriteList.Contains(node))
			return;
		currentFavoriteNode.favoriteList.Add(node);

		List<string> items = new List<string>();
		foreach (syvelin.Eden.SceneGraph.Base item in currentFavoriteNode.favoriteList)
			items.Add("{\"id\":\"" + item.reference + "\"}");
		currentFavoriteNode.SetValue("[" + string.Join(",", items.ToArray()) + "]");
		// the favourites row is on another page: no MVController sends its value
		if (!mvcListRowList.Exists(delegate (IBaseMVController mvc) { return mvc.nodeBase == currentFavoriteNode; }))
			m_eve.DispatchNodeValue(currentFavoriteNode);
	}

	#endregion
}
