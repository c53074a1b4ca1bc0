/*
 * Builds and runs a 3D-GUI login screen. A top bar holds a settings button, a centred logo and an
 * add-account button, and a list below it shows one row per stored account. onAwake creates every
 * widget under the base item, then LoadAccountList clears the list, reloads accounts from storage
 * and calls addLogin once per account. update_presentation then lays everything out, and the same
 * layout pass runs on Update and on screen or size changes. Account editing and the settings panel
 * open as popups built row by row from EEditLoginRow arrays. Their delegates write into a shared
 * LoginDataModel or PlayerPrefs, and the list is reloaded when the user goes back. A long press on
 * the logo opens a debug overlay that forwards the console to a typed address.
 */
using UnityEngine;
using System;
using System.Net;
using System.Collections.Generic;
/// <summary>
/// The host forwards onAwake, Update and onDestroy to this controller. onAwake must run first,
/// because update_presentation dereferences the bar, list and buttons without null checks.
/// </summary>
public class syvelinGui3dEveLoginProController : syvelinIGui3dEveLoginProController, syvelinIGui3dBaseController
{
	//Variables
	private syvelinIGui3dButtonProController _bar;
	private syvelinIGui3dButtonProController _editButton;
	private syvelinIGui3dImageProController _logoButton;
	private syvelinIGui3dButtonProController _settingButton;
	private syvelinIGui3dListProController _list;
	/// <summary>
	/// editLogin and popUpEdit hold the most recently opened account or settings panel. Each time a
	/// panel opens, both references are replaced. Layer and transparency changes reach them only
	/// while they are non-null.
	/// </summary>
	private syvelinIGui3dEveEditLoginProController editLogin = null;
	private syvelinIGui3dEvePopUpProController popUpEdit = null;
	private syvelinIGui3dButtonProController _debugButton;
	private syvelinIGui3dTextProController _debugIpValue;
	private syvelinIGui3dTextProController _debugCustomFilePath;
	/// <summary>
	/// Exists only while the idle-time keypad is open. Its close and save handlers and
	/// ClosePinPopUp destroy it and reset it to null, and update_presentation relies on that null
	/// to skip the keypad layout.
	/// </summary>
	private syvelinIGui3dEveNumericPadProController _numericPad;
	/// <summary>
	/// Holds the set-pin popup opened from the settings panel, so ClosePinPopUp can destroy it from
	/// outside.
	/// </summary>
	private syvelinIGui3dEvePopUpProController popUpPin = null;
	/// <summary>
	/// msQRCode component attached to the QR popup while it is open; the popup's close handler sets
	/// it back to null.
	/// </summary>
	private msQRCode _QRCodeManager = null;
	/// <summary>
	/// Invisible root button. The bar and list are parented to it, and its item's screen, size,
	/// layer and transparency callbacks drive every relayout and propagation.
	/// </summary>
	private syvelinIGui3dButtonProController _baseItem = new syvelinGui3dButtonProController();
	/// <summary>
	/// Alternation flag for row background colours. It is set back to true before each panel is
	/// built, so the first row of every panel gets ColorA.
	/// </summary>
	private bool bkgColorA = true;
	private MonoBehaviour _behaviour;
	/// <summary>
	/// Storage-backed account collection. Handlers call LoadStorage before reading or writing, so
	/// each works on the currently stored accounts.
	/// </summary>
	private syvelin.syvelinAccounts accounts;
	/// <summary>
	/// Set by preference handlers in the settings panel. The settings back handler raises
	/// onEditSetting only when this flag is true.
	/// </summary>
	private bool _callOnEditSettingsCallback = false;
	private syvelinIGui3dEveLoginProConnectionEvent _onConnectLoginCallback;
	private syvelinIGui3dEveLoginProConnectionEvent _onEnterInEditMode;
	private syvelinIGui3dEveLoginProEvent _onEditSetting;
	private syvelinIGui3dEveLoginProEvent _onSaveAccount;
	private syvelinIGui3dEveLoginProEvent _onRemoveLogin;
	private syvelinIGui3dEveLoginProEvent _onChangePin;
	/// <summary>
	/// Height given to each account row. It stays 0.4 unless update_presentation replaces it for
	/// the GalteNex skin.
	/// </summary>
	private float loginItemSizeY = 0.4f;
	/// <summary>
	/// Recorded from the start position at the end of onAwake, so it holds 0.
	/// </summary>
	private float _zHeight;
	/// <summary>
	/// Shown read-only in the settings panel's Version row. The row copies the value once when the
	/// panel is built, so set it before the panel opens.
	/// </summary>
	private string _appVersion = string.Empty;
	#region Properties
	public string appVersion
	{
		get { return _appVersion; }
		set { _appVersion = value; }
	}
	/// <summary>
	/// Raised from a row's onLogin with that row's account data.
	/// </summary>
	public syvelinIGui3dEveLoginProConnectionEvent onConnectLoginCallback
	{
		get { return _onConnectLoginCallback; }
		set { _onConnectLoginCallback = value; }
	}
	/// <summary>
	/// Raised with the account data when the add/edit popup opens, and with null when the settings
	/// popup opens.
	/// </summary>
	public syvelinIGui3dEveLoginProConnectionEvent onEnterInEditMode
	{
		get { return _onEnterInEditMode; }
		set { _onEnterInEditMode = value; }
	}
	/// <summary>
	/// Raised when going back from settings, but only if a preference handler has set
	/// _callOnEditSettingsCallback.
	/// </summary>
	public syvelinIGui3dEveLoginProEvent onEditSetting
	{
		get { return _onEditSetting; }
		set { _onEditSetting = value; }
	}
	/// <summary>
	/// Raised after the add/edit popup's back handler has stored or rejected the account, in both
	/// add and edit mode.
	/// </summary>
	public syvelinIGui3dEveLoginProEvent onSaveAccount
	{
		get { return _onSaveAccount; }
		set { _onSaveAccount = value; }
	}
	/// <summary>
	/// Raised after the Delete row has removed the account and the list has been reloaded.
	/// </summary>
	public syvelinIGui3dEveLoginProEvent onRemoveLogin
	{
		get { return _onRemoveLogin; }
		set { _onRemoveLogin = value; }
	}
	/// <summary>
	/// Raised just before the set-pin popup or the idle-time keypad opens.
	/// </summary>
	public syvelinIGui3dEveLoginProEvent onChangePin
	{
		get { return _onChangePin; }
		set { _onChangePin = value; }
	}
	/// <summary>
	/// Exposes the root item so a parent can size and place the whole screen. A size change fires
	/// onSizeChanged, which relayouts everything.
	/// </summary>
	public syvelinIGui3dItem item
	{
		get { return _baseItem.item; }
	}

	public syvelinIGui3dMeshText text
	{
		get { return _baseItem.text; }
	}
	public float zHeight
	{
		get { return _zHeight; }
	}
	#endregion
	#region Callbacks
	/// <summary>
	/// Runs the full layout pass on every call, so the screen follows any size or state change
	/// without waiting for a callback.
	/// </summary>
	public void Update()
	{
		this.update_presentation();
	}
	/// <summary>
	/// Must run once, before anything else. It creates accounts, wires the root's change callbacks,
	/// then builds the bar, edit button, logo, list and settings button, and finally loads the
	/// accounts. All widgets must exist before LoadAccountList, because that method ends in
	/// update_presentation, which reads every one of them.
	/// </summary>
	public void onAwake(MonoBehaviour behaviour)
	{
		_behaviour = behaviour;
		this.accounts = new syvelin.syvelinAccounts();
		Vector3 startPosition = new Vector3(0.0f, 0.0f, 0.0f);
		_baseItem.onAwake(behaviour);
		// These subscriptions route the root's screen, layer, size and transparency changes back
		// into this controller's handlers.
		this._baseItem.item.onScreenChangedCallback += onScreenChanged;
		this._baseItem.item.onLayerChangedCallback += onLayerChanged;
		this._baseItem.item.onSizeChangedCallback += onSizeChanged;
		this._baseItem.item.onTransparencyCallback += onTransparencyChanged;
		this._baseItem.onGfxStateCallback += delegate (syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState) {
		};
        
		this._baseItem.item.transform.localPosition = startPosition;
		// Moves the root's text 0.001 along negative z, the same direction used throughout the
		// file to stack a widget above its parent.
		this._baseItem.text.transform.localPosition = new Vector3(this._baseItem.text.transform.localPosition.x, this._baseItem.text.transform.localPosition.y, this._baseItem.text.transform.localPosition.z - 0.001f);
		this._baseItem.text.text = string.Empty;
		this._baseItem.item.mesh.texture = null;
		// A null texture plus a fully transparent colour makes the root invisible; only its
		// children are drawn.
		this._baseItem.item.mesh.color = new UnityEngine.Color(0.0f, 0.0f, 0.0f, 0.0f);
		this._baseItem.item.mesh.Update();
		this._baseItem.text.Update();
		
		//Edit bar
		_bar = syvelin.Unity.Gui.System.CreateButton();
		_bar.item.transform.parent = _baseItem.item.transform;
		_bar.item.mesh.texture = null;
		// Skins other than GalteNex and GalteNex_Norvora get a black bar. Those two skins use the
		// skin's scene background colour instead.
		if(syvelin.Unity.Gui.System.skin.eSkin != syvelinEGui3dSkinPro.GalteNex && syvelin.Unity.Gui.System.skin.eSkin != syvelinEGui3dSkinPro.GalteNex_Norvora)
		{
			_bar.item.mesh.color = Color.black;
		}
		else
		{
			_bar.item.mesh.color = syvelin.Unity.Gui.System.skin.backgroundSceneColor;
		}
		_bar.item.name = "_bar";
		_bar.text.text = string.Empty;
		_bar.text.Update();
		// The bar itself takes no input; only its child buttons react.
		_bar.item.isInteractive = false;
		_bar.onGfxStateCallback += delegate(syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState)
		{
		};
		_bar.item.transparency =  syvelin.Unity.Gui.System.skin.eveLoginBarTransparency;
		
		//Edit button
		_editButton = syvelin.Unity.Gui.System.CreateButton();
		_editButton.item.transform.parent = _bar.item.transform;
		_editButton.item.mesh.texture = syvelin.Unity.Gui.System.skin.eveProfileTexture;
		_editButton.item.mesh.color = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
		// Small-style skins start the icon at three quarters scale. update_presentation later
		// replaces this scale with one computed from the button size.
		if(syvelin.Unity.Gui.System.skin.loginStyle == ELoginRowStyle.Small)
		{
		_editButton.item.mesh.scale = new Vector3(0.75f, 0.75f);
		}
		else
		{
		_editButton.item.mesh.scale = new Vector3(1.0f, 1.0f);
		}
		_editButton.item.mesh.Update();
		_editButton.item.name = "_editButton";
		_editButton.text.text = string.Empty;
		_editButton.text.Update();
		_editButton.onGfxStateCallback += delegate(syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState)
		{
			
		};
		// Builds a blank model with the default colours from syvelinAccount and opens
		// createEditLogin in add mode. On back, the entry is stored as a new account instead of
		// replacing an existing one.
		_editButton.onClickedCallback += delegate(syvelinIGui3dButtonProController sender)
		{
			LoginDataModel loginData = new LoginDataModel("New account", string.Empty, string.Empty, string.Empty, syvelinMathUtility.ColorFromHex(syvelin.syvelinAccount.COLOR), syvelinMathUtility.ColorFromHex(syvelin.syvelinAccount.COLORNAME), null, false);
			createEditLogin("New account", loginData, false);
		};
		
		
		//LogoButton
		_logoButton = syvelin.Unity.Gui.System.CreateImage();
		_logoButton.item.mesh.color = Color.clear;
		_logoButton.item.transform.parent = _bar.item.transform;
		_logoButton.image = syvelin.Unity.Gui.System.skin.logoTexture;
		_logoButton.imageColor = Color.white;
		_logoButton.item.name = "_logoButton";
		_logoButton.text.text = string.Empty;
		_logoButton.text.Update();
		_logoButton.letterBox = true;
		// Long-down must be enabled for the long-press handler below to fire. Pressing tints the
		// logo with the selection colour except on the GalteNex skins, and releasing restores
		// white.
		_logoButton.item.selectionCallbacks.enableLongDown = true;
		_logoButton.item.selectionCallbacks.onDownCallback += (syvelinSelectionManager.SelectionData oData) =>
		{
				if(syvelin.Unity.Gui.System.skin.eSkin != syvelinEGui3dSkinPro.GalteNex && syvelin.Unity.Gui.System.skin.eSkin != syvelinEGui3dSkinPro.GalteNex_Norvora)
				{
					_logoButton.imageColor = syvelin.Unity.Gui.System.skin.eveSelectionColor;
				}
		};
		_logoButton.item.selectionCallbacks.onUpCallback += (syvelinSelectionManager.SelectionData oData) =>
		{
			_logoButton.imageColor = Color.white;
		};
		// Each long press builds a new debug overlay over the screen.
		_logoButton.item.selectionCallbacks.onLongDownCallback += (syvelinSelectionManager.SelectionData oData) =>
		{
			this.CreateDebugWindow();
		};
		_logoButton.Update();
		
		//Login list
		_list = syvelin.Unity.Gui.System.CreateList();
		_list.item.mesh.isEmpty = false;
		// Styles other than Small get a translucent black background behind the rows (alpha 100 of
		// 255); Small leaves it clear.
		if(syvelin.Unity.Gui.System.skin.loginStyle != ELoginRowStyle.Small)
		{
			_list.item.mesh.color = new Color32(0, 0, 0, 100);
		}
		else
		{
			_list.item.mesh.color = Color.clear;
		}
		_list.horizontal = false;
		_list.item.AlignToScreen(msScreen.AlignmentMode);
		_list.scrollBar.item.isActive = true;
		_list.outline = false;
		_list.item.name = "_list";
		// The list is parented to the root and placed 0.001 in front of it; update_presentation
		// later repositions it under the bar.
		_list.item.transform.parent = _baseItem.item.transform;
		_list.item.transform.localPosition= new Vector3(startPosition.x, startPosition.y, -0.001f);
		_list.item.mesh.Update();
		_list.centerItems = true;
		_list.scrollBar.item.isActive = false;
		
		//Settings button
		_settingButton = syvelin.Unity.Gui.System.CreateButton();
		_settingButton.item.transform.parent = _bar.item.transform;
		_settingButton.item.mesh.texture = syvelin.Unity.Gui.System.skin.icons.texture;
		// icons.Get returns atlas data packed in a Vector4: size in x,y and offset in z,w, as the
		// next two lines unpack it.
		Vector4 beckgroundTextureUV = syvelin.Unity.Gui.System.skin.icons.Get("setting");
		_settingButton.item.mesh.textureSize = new Vector2(beckgroundTextureUV.x, beckgroundTextureUV.y);
		_settingButton.item.mesh.textureOffset = new Vector2(beckgroundTextureUV.z, beckgroundTextureUV.w);
		_settingButton.item.mesh.color = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
		if(syvelin.Unity.Gui.System.skin.loginStyle == ELoginRowStyle.Small)
		{
		_settingButton.item.mesh.scale = new Vector3(0.75f, 0.75f);
		}
		else
		{
		_settingButton.item.mesh.scale = new Vector3(1.0f, 1.0f);
		}
		_settingButton.item.mesh.Update();
		_settingButton.item.name = "_settingButton";
		_settingButton.text.text = string.Empty;
		_settingButton.text.Update();
		_settingButton.onGfxStateCallback += delegate(syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState)
		{
		};
		// Opens the settings popup; see createSettingLogin.
		_settingButton.onClickedCallback += delegate(syvelinIGui3dButtonProController sender)
		{
			this.createSettingLogin();
		};
		
		//Load final list
		this.LoadAccountList(true);
		_zHeight = startPosition.z;
	}
	
	/// <summary>
	/// Hands teardown to the base item.
	/// </summary>
	public void onDestroy()
	{
		_baseItem.onDestroy();
	}
	private void onScreenChanged(float w, float h)
	{
		update_presentation();
	}
	/// <summary>
	/// Copies the new layer to each optional overlay first, null-checking each because it exists
	/// only while open. Then the fixed widgets get the layer, so popups render on the same layer as
	/// the screen.
	/// </summary>
	private void onLayerChanged(GameObject oObj, int previousLayer)
	{
		if(_debugIpValue != null)
		{
			this._debugIpValue.item.layer = oObj.layer;
		}
		
		if(_debugCustomFilePath != null)
		{
			this._debugCustomFilePath.item.layer = oObj.layer;
		}
		
		if(this._debugButton != null)
		{
			this._debugButton.item.layer = oObj.layer;
		}
		
		if(this.popUpEdit != null)
		{
			this.popUpEdit.item.layer = oObj.layer;
		}
		
		if(this.editLogin != null)
		{
			this.editLogin.item.layer = oObj.layer;
		}
		
		if(_numericPad != null)
		{
			_numericPad.item.layer = oObj.layer;
		}
		
		// The chained assignment evaluates right to left, so all six widgets end up on oObj.layer.
		this._baseItem.item.layer = this._bar.item.layer = this._list.item.layer =  this._editButton.item.layer = this._logoButton.item.layer = this._settingButton.item.layer = oObj.layer;
	}
	private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
	{
		update_presentation();
	}
	/// <summary>
	/// Follows the same pattern as onLayerChanged. The debug overlay is not included, so its
	/// transparency comes only from setBlur.
	/// </summary>
	private void onTransparencyChanged(float transparency)
	{
		if(_debugIpValue != null)
		{
			this._debugIpValue.item.transparency = transparency;
		}
		
		if(_debugCustomFilePath != null)
		{
			this._debugCustomFilePath.item.transparency = transparency;
		}
		
		if(this.popUpEdit != null)
		{
			this.popUpEdit.item.transparency = transparency;
		}
		
		if(this.editLogin != null)
		{
			this.editLogin.item.transparency = transparency;
		}
		
		if(_numericPad != null)
		{
			_numericPad.item.transparency = transparency;
		}
		
		
		this._baseItem.item.transparency = this._bar.item.transparency = this._list.item.transparency = this._editButton.item.transparency = this._logoButton.item.transparency = this._settingButton.item.transparency = transparency;
	}
	#endregion
	#region Other
	/// <summary>
	/// Recomputes every size and position from the root item's size. The bar is laid out first,
	/// because the edit button, logo, settings button and list all derive from its size.
	/// </summary>
	private void update_presentation()
	{
		//Modifico la bkgColorA in modo da tornare a settarsi sempre su true.
		this.bkgColorA = true;
		
		//Bar
		this._bar.item.size = new Vector3(this._baseItem.item.size.x, msUtility.CalculateHeightRow(0.0f));
		this._bar.item.transform.localPosition = new Vector3(0.0f, 0.0f, this._baseItem.item.transform.localPosition.z - 0.05f);
		
		//Edit button
		this._editButton.item.size = new Vector3(this._bar.item.size.y, this._bar.item.size.y);
		this._editButton.item.transform.localPosition = new Vector3(this._bar.item.size.x - this._editButton.item.size.x, this._bar.item.transform.localPosition.y, -0.001f);
		this._editButton.item.mesh.scale = msUtility.CalculateScale(this._editButton.item.size, 0.5f);
		this._editButton.item.mesh.Update();
		
		//Logo
		this._logoButton.item.size = new Vector3(this._bar.item.size.x / 3, this._bar.item.size.y);
		this._logoButton.item.transform.localPosition = new Vector3((this._baseItem.item.size.x - this._logoButton.item.size.x) / 2, this._bar.item.transform.localPosition.y + (this._logoButton.item.size.y - this._bar.item.size.y) / 2, -0.001f);
		this._logoButton.item.mesh.scale = msUtility.CalculateScale(this._logoButton.item.size, 1.0f);
		this._logoButton.item.mesh.Update();
		
		//Login list
		this._list.item.size = new Vector3(this._baseItem.item.size.x, this._baseItem.item.size.y - this._bar.item.size.y);
		this._list.item.transform.localPosition = new Vector3(0.0f, -this._bar.item.size.y, this._baseItem.item.transform.localPosition.z - 0.001f);

        float test = msUtility.CalculateHeightRow(0.0f) * 2;
        // Only the GalteNex skin replaces the row height, with 1.3 row heights. Other skins keep
        // the current value, 0.4 unless already replaced.
        if (syvelin.Unity.Gui.System.skin.eSkin == syvelinEGui3dSkinPro.GalteNex && syvelin.Unity.Gui.System.skin.eSkin != syvelinEGui3dSkinPro.GalteNex_Norvora)
        {
            loginItemSizeY = msUtility.CalculateHeightRow(0.0f) * 1.3f;
        }

        // Vertical gap of 0.2 row heights between rows in Small style.
        float psMargin = msUtility.CalculateHeightRow(0.0f) * 0.2f;

		// In Small style each row is list width / 1.3 wide and centred. With list width 6.5, a row
		// is 5 wide at x 0.75. The first row sits at y 0 and each next one one gap plus its height
		// below the previous. With height 1.3 and gap 0.2 that gives 0, -1.5 and -3.0.
		for(int i=0;i<_list.children.Count;i++)
		{
			if(syvelin.Unity.Gui.System.skin.loginStyle == ELoginRowStyle.Small)
			{
				this._list.children[i].item.size = new Vector3(this._list.item.size.x / 1.3f, loginItemSizeY);
				this._list.children[i].item.transform.localPosition = new Vector3((this._list.item.size.x - this._list.children[i].item.size.x) / 2, (i == 0) ? 0 : this._list.children[i-1].item.transform.localPosition.y - psMargin - this._list.children[i].item.size.y, this._list.children[i].item.transform.localPosition.z);
			}
			else
			{
				// Other styles get full-width rows and leave positioning to Reorder below.
				this._list.children[i].item.size = new Vector3(this._list.item.size.x, loginItemSizeY);
			}
			this._list.children[i].Update();
		}
		this._list.Update();

		// Small style keeps the positions set in the loop and reorders from content size; other
		// styles let Reorder(false) stack the rows.
		if(syvelin.Unity.Gui.System.skin.loginStyle != ELoginRowStyle.Small)
		{
			this._list.Reorder(false);
		}
		else
		{
			this._list.ReorderFromContentSize();
		}
		
		
		//Settings button
		this._settingButton.item.size = new Vector3(this._bar.item.size.y, this._bar.item.size.y);
		this._settingButton.item.transform.localPosition = new Vector3(0, this._bar.item.transform.localPosition.y, -0.001f);
		this._settingButton.item.mesh.scale = msUtility.CalculateScale(this._settingButton.item.size, 0.5f);
		this._settingButton.item.mesh.Update();
		
		// The debug overlay exists only after a long press on the logo. It covers the whole root
		// at z -0.1, taking the root's layer before setBlur may move it.
		if(_debugButton != null)
		{
			this._debugButton.item.size = this._baseItem.item.size;
			this._debugButton.item.transform.localPosition = new Vector3(0.0f, 0.0f, -0.1f);
			this._debugButton.item.layer = this._baseItem.item.layer;
			
			
			this._debugIpValue.item.size = new Vector3(this._debugButton.item.size.x, msUtility.CalculateHeightRow(0.0f));
			// The IP field is full overlay width and shifted down by half the leftover height. An
			// overlay 10 high with row height 1 puts it at y -4.5.
			this._debugIpValue.item.transform.localPosition = new Vector3((this._debugButton.item.size.x - this._debugIpValue.item.size.x) / 2, -(this._debugButton.item.size.y - this._debugIpValue.item.size.y) / 2, this._bar.item.transform.localPosition.z - 0.002f);
			this._debugIpValue.item.layer = this._debugIpValue.item.layer;
			
			this._debugCustomFilePath.item.size = new Vector3(this._debugButton.item.size.x, msUtility.CalculateHeightRow(0.0f));
			// The file-path field sits one row below the IP field at the same x and z, for example
			// at y -5.5 in the same setup.
			this._debugCustomFilePath.item.transform.localPosition = new Vector3(this._debugIpValue.item.transform.localPosition.x, this._debugIpValue.item.transform.localPosition.y - this._debugCustomFilePath.item.size.y, this._debugIpValue.item.transform.localPosition.z);
			this._debugCustomFilePath.item.layer = this._debugIpValue.item.layer;
			
			this._debugButton.text.containerSize = this._debugButton.item.size;
			// Offsets the overlay's caption by one field height, so it is not drawn on the IP
			// field.
			this._debugButton.text.offset = new Vector3(0, this._debugIpValue.item.size.y);
			this._debugButton.text.Update();
		}
		this._list.Update();
		// The keypad is sized to the whole app screen and placed at z -1, in front of the other
		// widgets.
		if(this._numericPad != null)
		{
			_numericPad.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
			_numericPad.item.AlignToScreen(msScreen.AlignmentMode);
			_numericPad.item.transform.localPosition = new Vector3(_numericPad.item.transform.localPosition.x, _numericPad.item.transform.localPosition.y, -1.0f);
		}
		
		// Runs last so the blur layer can override the overlay layer that was just copied from the
		// root.
		this.setBlur();
	}
	
	
	/// <summary>
	/// Opens the popup that adds an account (isEditMode false) or edits one. loginData is the live
	/// model: every row handler writes straight into it. Storage is reloaded first, so name
	/// deduplication checks against the current accounts.
	/// </summary>
	private void createEditLogin(string title, LoginDataModel loginData, bool isEditMode)
	{
		accounts.LoadStorage();
		if(this._onEnterInEditMode != null)
		{
			this._onEnterInEditMode(this, loginData);
		}
		
		// Snapshots the account before any row can change loginData. The back handler uses the
		// snapshot to locate the stored entry, the Title and QR handlers compare against it, and
		// Delete removes by oldName.
		string oldName = loginData.name;
		string oldHost = loginData.host;
		string oldPassword = loginData.password;
		string oldUsername = loginData.username;

		Color32 oldImageColor	= loginData.imageColor;
		Color32 oldTextColor	= loginData.textColor;
		Texture2D oldImage		= loginData.image;
		bool oldIsFavourite		= loginData.isFavorite;
		//Modifico la bkgColorA in modo da tornare a settarsi sempre su true.
		this.bkgColorA = true;
		// Replaces any previous panel references. The popup is placed 0.032 in front of the bar.
		editLogin = msFactory.CreateEditLogin();
		popUpEdit = msFactory.CreatePopUp();
		this.popUpEdit.item.size = new Vector3(this._baseItem.item.size.x, msScreen.AppHeight);
		this.popUpEdit.item.AlignToScreen(msScreen.AlignmentMode);
		this.popUpEdit.item.transform.localPosition = new Vector3(this.popUpEdit.item.transform.localPosition.x, this.popUpEdit.item.transform.localPosition.y, this._bar.item.transform.localPosition.z - 0.032f);
		this.popUpEdit.iconTexture = syvelin.Unity.Gui.System.skin.icons.texture;
		Vector4 icon = syvelin.Unity.Gui.System.skin.icons.Get("edit");
		this.popUpEdit.iconTextureSize = new Vector2(icon.x, icon.y);
		this.popUpEdit.iconTextureOffset = new Vector2(icon.z, icon.w);
		if(syvelin.Unity.Gui.System.skin.loginStyle == ELoginRowStyle.Small)
		{
			this.popUpEdit.iconTextureScale = new Vector2(0.6f, 0.6f);
		}
		else
		{
			this.popUpEdit.iconTextureScale = new Vector2(1.0f, 1.0f);
		}
		this.popUpEdit.iconColor = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
		this.popUpEdit.title = msUtility.Translate(title);
		// In edit mode, back replaces the stored entry matching the snapshot with the edited model
		// and reloads the list. In add mode, the model is stored under a deduplicated name only if
		// host, password and username are all non-empty; otherwise it is only logged. Both modes
		// then hide the keyboard and raise onSaveAccount.
		this.popUpEdit.onClickBack += delegate(syvelinIGui3dEvePopUpProController sender)
		{
			accounts.LoadStorage();
			if(isEditMode)
			{
				LoginDataModel oldLogin = new LoginDataModel(oldName, oldHost, oldPassword, oldUsername, oldImageColor, oldTextColor, oldImage, oldIsFavourite);
				accounts.ChangeStorage(oldLogin.ConvertTo_syvelinAccount(), loginData.ConvertTo_syvelinAccount());
            	this.LoadAccountList(false);
			}
			else
			{
				// If the user fills host and username but leaves the password empty, nothing is
				// stored and the reloaded list is unchanged.
				if(loginData.host != string.Empty && loginData.password != string.Empty && loginData.username != string.Empty)
				{
					loginData.name = accounts.EnsureNoDuplicateName(loginData.name);
					accounts.AddStorage(loginData.ConvertTo_syvelinAccount());
				}
				else
				{
					syvelin.Console.WriteLine("Host or password or username are empty");
				}
			    this.LoadAccountList(false);
			}
			
			syvelin.Unity.Gui.System.HideKeyboard();
			
			if(_onSaveAccount != null)
			{
				_onSaveAccount(this);
			}
		};
		// Edit mode shows the same rows as add mode, plus DeleteLogin at the end; add mode has no
		// delete row.
		EEditLoginRow[] rows = new EEditLoginRow[] {};
		if(isEditMode)
		{
			rows = new EEditLoginRow[] {EEditLoginRow.Title,
										EEditLoginRow.AutoSearch,
										EEditLoginRow.IpAddress,
										EEditLoginRow.Username,
										EEditLoginRow.Password,
										EEditLoginRow.ColorText,
										EEditLoginRow.Photo,
										EEditLoginRow.ColorImage,
										EEditLoginRow.QRCodeAccess,
										EEditLoginRow.DeleteLogin};
		}
		else
		{
			rows = new EEditLoginRow[] {EEditLoginRow.Title,
										EEditLoginRow.AutoSearch,
										EEditLoginRow.IpAddress,
										EEditLoginRow.Username,
										EEditLoginRow.Password,
										EEditLoginRow.ColorText,
										EEditLoginRow.Photo,
										EEditLoginRow.ColorImage,
										EEditLoginRow.QRCodeAccess};
		}
		foreach(EEditLoginRow row in rows)
		{
			syvelinIGui3dEveCustomRowProController customRow = msFactory.CreateCustomRow(row.ToString());
			customRow.rowType = row;
			customRow.item.size = new Vector3(this._baseItem.item.size.x, msUtility.CalculateHeightRow(0.0f));
			// Backgrounds alternate A, B, A, … starting from A, because bkgColorA was set back to
			// true above.
			if(this.bkgColorA)
			{
				customRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
			}
			else
			{
				customRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
			}
			this.bkgColorA = !this.bkgColorA;
			switch(row)
			{
			// The dropdown starts with "No server found". Choosing an entry writes its name into
			// the IP row and loginData.host. It also fills an empty password row with "password"
			// and an empty username row with "admin", setting the model to match.
			case EEditLoginRow.AutoSearch:
				customRow.text.text = msUtility.Translate("Auto search");
				customRow.isDropDown = true;
				customRow.isAutoSearchRow = true;
				customRow.dropDown.text.text = msUtility.Translate("No server found");
				customRow.dropDown.text.Update();
				customRow.dropDown.onSelectionChangedCallback += delegate(syvelinIGui3dDropDownProController sender)
				{
					foreach(syvelinIGui3dEveCustomRowProController child in editLogin.list.children)
					{
						switch(child.rowType)
						{ 
						case EEditLoginRow.Password:
							if(child.getText() == string.Empty)
							{
								child.setText("password", msUtility.Translate("Password"), TextAnchor.MiddleCenter);
								loginData.password = "password";
							}
						break;
						case EEditLoginRow.IpAddress:
							string newModel = sender.GetItem(sender.selectedItem).name;
							child.setText(newModel, msUtility.Translate("Ip address"), TextAnchor.MiddleCenter);
							loginData.host = newModel;
							break;
						case EEditLoginRow.Username:
							if(child.getText() == string.Empty)
							{
								child.setText("admin", msUtility.Translate("Username"), TextAnchor.MiddleCenter);
								loginData.username = "admin";
							}							
						break;
						}
					}
				};
				
				break;
			// The icon opens a full-screen colour picker 0.03 in front of the edit popup, seeded
			// with loginData.imageColor. Both live changes and release write into the model at
			// once, with no confirm step. The edit popup's back handler is what stores the result.
			case EEditLoginRow.ColorImage:
				customRow.text.text = msUtility.Translate("Picture color");
				customRow.isTextEditable = false;
				customRow.isPassword = false;
				IconModel iconColorChange = new IconModel();
				iconColorChange.Init(syvelin.Unity.Gui.System.skin.eveColorChangeTexture, Vector3.one, Vector3.one, syvelin.Unity.Gui.System.skin.eveDefaultIconColor, null, Vector3.zero, Vector3.zero, new Color32(0, 0, 0, 0), string.Empty, false, false, -1.0f, EEditMode.Normal);
				customRow.setComponentIcon(iconColorChange, 0.65f);
				customRow.onClickedComponent += delegate (syvelinIGui3dEveCustomRowProController sender)
				{
					syvelinIGui3dEvePopUpProController popUp = msFactory.CreatePopUp();
					popUp.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
					popUp.item.AlignToScreen(msScreen.AlignmentMode);
					popUp.item.transform.localPosition = new Vector3(popUp.item.transform.localPosition.x, popUp.item.transform.localPosition.y, this.popUpEdit.item.transform.localPosition.z - 0.03f);
					popUp.iconTexture = syvelin.Unity.Gui.System.skin.eveColorChangeTexture;
					popUp.iconColor = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
					popUp.iconTextureSize = Vector2.one;
					popUp.iconTextureOffset = Vector2.one;
					popUp.title = msUtility.Translate("Picture color");
					syvelinIGui3dEveRGBProController colorPicker = msFactory.CreateColor("_colorPicker");
					colorPicker.item.size = new Vector3(msScreen.AppWidth, popUp.item.size.y - msUtility.CalculateHeightRow(0.0f));
					colorPicker.SetColor(loginData.imageColor);
					popUp.list.AddItem(colorPicker);
					colorPicker.onColorChangeCallback = delegate(syvelinIGui3dEveRGBProController senders, UnityEngine.Color new_color) {
						loginData.imageColor = new_color;
					};
					colorPicker.onMouseUpCallback = delegate(syvelinIGui3dEveRGBProController senders, UnityEngine.Color new_color) {
						loginData.imageColor = new_color;
					};
				};
				
				break;
				
			// Works the same as the picture-colour row, but reads and writes loginData.textColor.
			case EEditLoginRow.ColorText:
				customRow.text.text = msUtility.Translate("Title color");
				customRow.isTextEditable = false;
				customRow.isPassword = false;
				IconModel iconTextColorChange = new IconModel();
				iconTextColorChange.Init(syvelin.Unity.Gui.System.skin.eveColorChangeTexture, Vector3.one, Vector3.one, syvelin.Unity.Gui.System.skin.eveDefaultIconColor, null, Vector3.zero, Vector3.zero, new Color32(0, 0, 0, 0), string.Empty, false, false, -1.0f, EEditMode.Normal);
				customRow.setComponentIcon(iconTextColorChange, 0.65f);
				customRow.onClickedComponent += delegate (syvelinIGui3dEveCustomRowProController sender)
				{
					syvelinIGui3dEvePopUpProController popUp = msFactory.CreatePopUp();
					popUp.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
					popUp.item.AlignToScreen(msScreen.AlignmentMode);
					popUp.item.transform.localPosition = new Vector3(popUp.item.transform.localPosition.x, popUp.item.transform.localPosition.y, this.popUpEdit.item.transform.localPosition.z - 0.03f);
					popUp.iconTexture = syvelin.Unity.Gui.System.skin.eveColorChangeTexture;
					popUp.iconColor = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
					popUp.iconTextureSize = Vector2.one;
					popUp.iconTextureOffset = Vector2.one;
					popUp.title = msUtility.Translate("Title color");
					syvelinIGui3dEveRGBProController colorPicker = msFactory.CreateColor("_colorPicker");
					colorPicker.item.size = new Vector3(msScreen.AppWidth, popUp.item.size.y - msUtility.CalculateHeightRow(0.0f));
					colorPicker.SetColor(loginData.textColor);
					popUp.list.AddItem(colorPicker);
					colorPicker.onColorChangeCallback = delegate(syvelinIGui3dEveRGBProController senders, UnityEngine.Color new_color) {
						loginData.textColor = new_color;
					};
					colorPicker.onMouseUpCallback = delegate(syvelinIGui3dEveRGBProController senders, UnityEngine.Color new_color) {
						loginData.textColor = new_color;
					};
				};
				break;
			// Every text change is copied into loginData.host, so the back handler sees the latest
			// value.
			case EEditLoginRow.IpAddress:
				customRow.text.text = msUtility.Translate("IP address");
				customRow.isTextEditable = true;
				customRow.isPassword = false;
				customRow.setText(loginData.host, msUtility.Translate("IP address"), TextAnchor.MiddleCenter);
				customRow.onTextChange = delegate(syvelinIGui3dEveCustomRowProController sender, string value)
				{
					loginData.host = value;
				};
				break;
			// Masked input; every change is copied into loginData.password.
			case EEditLoginRow.Password:
				customRow.text.text = msUtility.Translate("Password");
				customRow.isTextEditable = true;
				customRow.isPassword = true;
				customRow.setText(loginData.password, msUtility.Translate("Password"), TextAnchor.MiddleCenter);
				customRow.onTextChange = delegate(syvelinIGui3dEveCustomRowProController sender, string value)
				{
					loginData.password = value;
				};
				break;
			// Opens a camera popup whose visible area matches one account row, so the captured
			// image fits a row. The snapshot button toggles: while playing it captures into
			// loginData.image and pauses, and while paused it resumes. Deleting clears the image
			// and closes the popup.
			case EEditLoginRow.Photo:
				customRow.text.text = msUtility.Translate("Picture");
				customRow.isTextEditable = false;
				customRow.isPassword = false;
				IconModel iconCamera = new IconModel();
				iconCamera.Init(syvelin.Unity.Gui.System.skin.eveCameraTexture, Vector3.one, Vector3.one, syvelin.Unity.Gui.System.skin.eveDefaultIconColor, null, Vector3.zero, Vector3.zero, new Color32(0, 0, 0, 0), string.Empty, false, false, -1.0f, EEditMode.Normal);
				customRow.setComponentIcon(iconCamera, 1.0f);
				customRow.onClickedComponent += delegate (syvelinIGui3dEveCustomRowProController sender)
				{
					syvelinIGui3dEvePopUpProController popUp = msFactory.CreatePopUp();
					popUp.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
					popUp.item.AlignToScreen(msScreen.AlignmentMode);
					popUp.item.transform.localPosition = new Vector3(popUp.item.transform.localPosition.x, popUp.item.transform.localPosition.y, this.popUpEdit.item.transform.localPosition.z - 0.03f);
					popUp.iconTexture = syvelin.Unity.Gui.System.skin.eveCameraTexture;
					popUp.iconColor = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
					popUp.iconTextureSize = Vector2.one;
					popUp.iconTextureOffset = Vector2.one;
					popUp.title = msUtility.Translate("Login picture");
					syvelinIGui3dCameraSnapshotProController cmr = msFactory.CreateCamerasnapshot();
					cmr.item.size = new Vector3(msScreen.AppWidth, popUp.item.size.y - msUtility.CalculateHeightRow(0.0f));
					cmr.setVisibleArea(new Vector2(this._baseItem.item.size.x, loginItemSizeY));
					cmr.onSnapshotCallback += delegate(syvelinIGui3dCameraSnapshotProController senders)
					{
						if(cmr.isInPlay)
						{
							loginData.image = senders.GetSnapshot(true);
							cmr.Pause();	
						}
						else
						{
							cmr.Play();
						}
					};
					cmr.onDeleteSnapshotCallback += delegate(syvelinIGui3dCameraSnapshotProController senders)
					{
						loginData.image = null;
						popUp.ClosePopUp();
					};
					// Closing the popup stops the camera, drops its callbacks and destroys its
					// GameObject, so the camera does not keep running after the popup is gone.
					popUp.onClosePopUp += delegate(syvelinIGui3dEvePopUpProController senders) 
					{
						cmr.Stop();
						cmr.onSnapshotCallback = null;
						cmr.onDeleteSnapshotCallback = null;
						GameObject.Destroy(cmr.item.gameObject);
						cmr = null;
					};
					popUp.list.AddItem(cmr);
				};
				break;
			// In edit mode, keeping the original name bypasses EnsureNoDuplicateName. Every other
			// value, and any value in add mode, is passed through it against the accounts loaded
			// when the popup opened.
			case EEditLoginRow.Title:
				customRow.text.text = msUtility.Translate("Title");
				customRow.isTextEditable = true;
				customRow.isPassword = false;
				customRow.setText(loginData.name, msUtility.Translate("Account title"), TextAnchor.MiddleCenter);
				customRow.onTextChange = delegate(syvelinIGui3dEveCustomRowProController sender, string value){
					if(oldName == value && isEditMode)
					{
						loginData.name = value;
					}
					else
					{
						loginData.name = accounts.EnsureNoDuplicateName(value);
					}
				};
				break;
			case EEditLoginRow.Username:
				customRow.text.text = msUtility.Translate("Username");
				customRow.isTextEditable = true;
				customRow.isPassword = false;
				customRow.setText(loginData.username, msUtility.Translate("Username"), TextAnchor.MiddleCenter);
				customRow.onTextChange = delegate (syvelinIGui3dEveCustomRowProController sender, string value)
				{
					loginData.username = value;
				};
				break;
			// Removes the stored account by its name at popup open, then destroys the edit popup
			// directly. The back handler does not run, so nothing is saved. The list is reloaded
			// and onRemoveLogin is raised.
			case EEditLoginRow.DeleteLogin:
				customRow.text.text = msUtility.Translate("Delete");
				customRow.isTextEditable = false;
				customRow.isPassword = false;
				IconModel iconTrash = new IconModel();
				iconTrash.Icon = syvelin.Unity.Gui.System.skin.trashTexture;
				iconTrash.IconTextureColor = Color.red;
				iconTrash.IconTextureSize = Vector2.one;
				iconTrash.IconTextureOffset = Vector2.zero;
				customRow.setComponentIcon(iconTrash, 1.0f);
				customRow.onClickedComponent += delegate (syvelinIGui3dEveCustomRowProController sender)
				{
					accounts.RemoveStorage(oldName);
					GameObject.Destroy(this.popUpEdit.item.gameObject);
					this.LoadAccountList(false);
					if(_onRemoveLogin != null)
					{
						_onRemoveLogin(this);
					}
				};
				break;
			// Works like the picture row, but the camera covers the full screen, runs in QrCode
			// mode, and has an msQRCode component on the popup's GameObject reading its frames.
			case EEditLoginRow.QRCodeAccess:
				customRow.text.text = msUtility.Translate("QR code access");
				customRow.isTextEditable = false;
				customRow.isPassword = false;
				IconModel iconCameraQRCode = new IconModel();
				iconCameraQRCode.Init(syvelin.Unity.Gui.System.skin.eveCameraTexture, Vector3.one, Vector3.one, syvelin.Unity.Gui.System.skin.eveDefaultIconColor, null, Vector3.zero, Vector3.zero, new Color32(0, 0, 0, 0), string.Empty, false, false, -1.0f, EEditMode.Normal);
				customRow.setComponentIcon(iconCameraQRCode, 1.0f);
				customRow.onClickedComponent += delegate (syvelinIGui3dEveCustomRowProController sender)
				{
					syvelinIGui3dEvePopUpProController popUp = msFactory.CreatePopUp();
					popUp.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
					popUp.item.AlignToScreen(msScreen.AlignmentMode);
					popUp.item.transform.localPosition = new Vector3(popUp.item.transform.localPosition.x, popUp.item.transform.localPosition.y, this.popUpEdit.item.transform.localPosition.z - 0.03f);
					popUp.iconTexture = syvelin.Unity.Gui.System.skin.eveCameraTexture;
					popUp.iconColor = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
					popUp.iconTextureSize = Vector2.one;
					popUp.iconTextureOffset = Vector2.one;
					popUp.title = msUtility.Translate("QR code access");
					syvelinIGui3dCameraSnapshotProController cmr = msFactory.CreateCamerasnapshot();
					cmr.item.size = new Vector3(msScreen.AppWidth, popUp.item.size.y - msUtility.CalculateHeightRow(0.0f));
					cmr.setVisibleArea(new Vector2(msScreen.AppWidth, msScreen.AppHeight));
					cmr.onSnapshotCallback += delegate(syvelinIGui3dCameraSnapshotProController senders)
					{
						if(cmr.isInPlay)
						{
							loginData.image = senders.GetSnapshot(true);
							cmr.Pause();	
						}
						else
						{
							cmr.Play();
						}
					};
					cmr.onDeleteSnapshotCallback += delegate(syvelinIGui3dCameraSnapshotProController senders)
					{
						loginData.image = null;
						popUp.ClosePopUp();
					};
					cmr.snapshotMode = ESyvelinCameraSnapshotMode.QrCode;
					cmr.Update();
					_QRCodeManager = popUp.item.gameObject.AddComponent<msQRCode>();
					_QRCodeManager.camController = cmr;
					// Empty results are ignored. Other text is passed through
					// syvelin.Utility.EncryptString and parsed with fastJSON. It must yield a
					// dictionary with title, ipAddress, username and password keys. Any exception
					// is swallowed, so the popup stays open for another scan.
					_QRCodeManager.onQRCodeDecoded = delegate(string text) {
						if(!string.IsNullOrEmpty(text))
						{
							try
							{
								text = syvelin.Utility.EncryptString(text);
								var dic = fastJSON.JSON.Parse(text) as Dictionary<string, System.Object>;
								if (dic != null && dic.ContainsKey("title") && dic.ContainsKey("ipAddress") && dic.ContainsKey("username") && dic.ContainsKey("password"))
								{
									// The title follows the same rule as the Title row: the
									// original name is kept only in edit mode, and every other
									// name is deduplicated.
									if(oldName == dic["title"].ToString() && isEditMode)
									{
										loginData.name = dic["title"].ToString();
									}
									else
									{
										loginData.name = accounts.EnsureNoDuplicateName(dic["title"].ToString());
									}
									loginData.host = dic["ipAddress"].ToString();
						            loginData.username = dic["username"].ToString();
						            loginData.password = dic["password"].ToString();
									// Refreshes the visible rows, so the form shows the scanned
									// values that the back handler will store.
									foreach(syvelinIGui3dEveCustomRowProController child in editLogin.children)
									{
										switch(child.rowType)
										{
											case EEditLoginRow.Title:
												child.setText(loginData.name, msUtility.Translate("Account title"), TextAnchor.MiddleCenter);
												break;
											case EEditLoginRow.IpAddress:
												child.setText(loginData.host, msUtility.Translate("IP address"), TextAnchor.MiddleCenter);
												break;
											case EEditLoginRow.Username:
												child.setText(loginData.username, msUtility.Translate("Username"), TextAnchor.MiddleCenter);
												break;
											case EEditLoginRow.Password:
												child.setText(loginData.password, msUtility.Translate("Password"), TextAnchor.MiddleCenter);
												break;
										}
									}
									popUp.ClosePopUp();
								}
							}
							catch(Exception)
							{
							}
						}
					};
					// Closing the popup stops and destroys the camera and clears _QRCodeManager,
					// so no decode handler refers to a closed popup.
					popUp.onClosePopUp += delegate(syvelinIGui3dEvePopUpProController senders) 
					{
						cmr.Stop();
						cmr.onSnapshotCallback = null;
						cmr.onDeleteSnapshotCallback = null;
						GameObject.Destroy(cmr.item.gameObject);
						cmr = null;
						_QRCodeManager = null;
					};
					popUp.list.AddItem(cmr);
				};
				break;
			}
			customRow.text.Update();
			customRow.Update();
			editLogin.AddEditRow(customRow);
		}
		// editLogin is added to the popup only after all its rows exist.
		popUpEdit.list.AddItem(editLogin);
		popUpEdit.Update();
	}
	
	/// <summary>
	/// Builds the settings popup. Most rows read their preference from PlayerPrefs once, at build
	/// time, and write it back when changed. onEnterInEditMode is raised with null data, since no
	/// account is involved.
	/// </summary>
	private void createSettingLogin()
	{
		if(this._onEnterInEditMode != null)
		{
			this._onEnterInEditMode(this, null);
		}
		//Modifico la bkgColorA in modo da tornare a settarsi sempre su true.
		this.bkgColorA = true;
		editLogin = msFactory.CreateEditLogin();
		popUpEdit = msFactory.CreatePopUp();
		// Sized to the root item and placed 0.04 in front of the bar, ahead of the account popup's
		// 0.032.
		this.popUpEdit.item.size = new Vector3(this._baseItem.item.size.x, this._baseItem.item.size.y);
		this.popUpEdit.item.AlignToScreen(msScreen.AlignmentMode);
		this.popUpEdit.item.transform.localPosition = new Vector3(this.popUpEdit.item.transform.localPosition.x, this.popUpEdit.item.transform.localPosition.y, this._bar.item.transform.localPosition.z - 0.04f);
		this.popUpEdit.iconTexture = syvelin.Unity.Gui.System.skin.icons.texture;
		Vector4 icon = syvelin.Unity.Gui.System.skin.icons.Get("setting");
		this.popUpEdit.iconTextureOffset = new Vector2(icon.z, icon.w);
		this.popUpEdit.iconTextureSize = new Vector2(icon.x, icon.y);
		// Only Small style sets an icon scale here; other styles keep the popup's own scale.
		if(syvelin.Unity.Gui.System.skin.loginStyle == ELoginRowStyle.Small)
		{
			this.popUpEdit.iconTextureScale = new Vector2(0.6f, 0.6f);
		}
		this.popUpEdit.iconColor = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
		this.popUpEdit.title = msUtility.Translate("Settings");
		// Assigned with = rather than +=, so this replaces any close handler already on the popup.
		this.popUpEdit.onClosePopUp = delegate(syvelinIGui3dEvePopUpProController sender)
		{
			syvelin.Unity.Gui.System.HideKeyboard();
		};
		// Back hides every account row and raises onEditSetting only if some handler marked a
		// change. It then rebuilds the list from storage.
		this.popUpEdit.onClickBack = delegate(syvelinIGui3dEvePopUpProController sender)
		{
			foreach(syvelinIGui3dEveLoginRowProController child in _list.children)
			{
				child.Hide();
			}
			if(_onEditSetting != null && _callOnEditSettingsCallback)
			{
				_onEditSetting(this);
			}
			this.LoadAccountList(false);
		};
		
		// The array order is the display order; AppVersion comes first and gets ColorA.
		EEditLoginRow[] rows = new EEditLoginRow[] {
			EEditLoginRow.AppVersion,
			EEditLoginRow.Pin,
			EEditLoginRow.ScreenOrientation,
			EEditLoginRow.AlwaysOnScreen,
			EEditLoginRow.AutoLogoutOnUpToBackground,
			EEditLoginRow.UseFX,
			EEditLoginRow.PowerConsumption,
			EEditLoginRow.ScaleSize,
			EEditLoginRow.IsArabic,
			EEditLoginRow.AutoResolveIP,
			EEditLoginRow.IdleTime,
			EEditLoginRow.ScreenWidth,
			EEditLoginRow.ScreenHeight,
			EEditLoginRow.ForceExit
		};
		foreach(EEditLoginRow row in rows){
			syvelinIGui3dEveCustomRowProController customRow = msFactory.CreateCustomRow(row.ToString());
			if(this.bkgColorA){customRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;}
			else {customRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;}
			this.bkgColorA = !this.bkgColorA;
			switch(row)
			{
			// A missing (-1) or 0 value in "pinActive" shows the flag off, and 1 shows it on; any
			// other stored value leaves the flag as created. Toggling stores 1 or 0 and marks
			// settings as changed.
			case EEditLoginRow.Pin:
				customRow.text.text = msUtility.Translate("Pin");
				customRow.isTextEditable = false;
				customRow.isPassword = false;
				IconModel iconPin = new IconModel();
				iconPin.Init(syvelin.Unity.Gui.System.skin.evePinTexture, Vector3.one, Vector3.one, syvelin.Unity.Gui.System.skin.eveDefaultIconColor, null, Vector3.zero, Vector3.zero, new Color32(0, 0, 0, 0), string.Empty, false, false, -1.0f, EEditMode.Normal);
				customRow.setComponentIcon(iconPin, 0.75f);
				customRow.flag = true;
				int pinActive = PlayerPrefs.GetInt("pinActive", -1);
				if(pinActive == -1 || pinActive == 0){
					customRow.setFlagValue(false);
				}else if(pinActive == 1){
					customRow.setFlagValue(true);
				}
				customRow.onFlagValueChange += delegate(syvelinIGui3dEveCustomRowProController sender, bool value)
				{
					_callOnEditSettingsCallback = true;
					if(value)
					{
						PlayerPrefs.SetInt("pinActive", 1);
					}
					else
					{
						PlayerPrefs.SetInt("pinActive", 0);
					}
				};
				
				// The icon raises onChangePin, then opens a pin matrix popup 0.08 in front of
				// settings. Saving stores the entered pin under "pin", marks settings as changed
				// and destroys the popup.
				customRow.onClickedComponent += delegate (syvelinIGui3dEveCustomRowProController sender)
				{
					if(_onChangePin != null)
					{
						_onChangePin(this);
					}
					popUpPin = msFactory.CreatePopUp();
					popUpPin.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
					popUpPin.item.AlignToScreen(msScreen.AlignmentMode);
					popUpPin.item.transform.localPosition = new Vector3(popUpPin.item.transform.localPosition.x, popUpPin.item.transform.localPosition.y, this.popUpEdit.item.transform.localPosition.z - 0.08f);
					popUpPin.iconTexture = syvelin.Unity.Gui.System.skin.evePinTexture;
					popUpPin.iconColor = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
					popUpPin.iconTextureSize = Vector2.one;
					popUpPin.iconTextureOffset = Vector2.one;
					popUpPin.title = msUtility.Translate("Set pin");
					syvelinIGui3dEvePinButtonMatrixProController pin = msFactory.CreatePin("_pin");
					pin.item.size = new Vector3(msScreen.AppWidth, popUpPin.item.size.y - msUtility.CalculateHeightRow(0.0f));
					popUpPin.list.AddItem(pin);
					pin.onSavePressed += delegate(syvelinIGui3dEvePinButtonMatrixProController senders) {
						_callOnEditSettingsCallback = true;
						PlayerPrefs.SetString("pin", senders.getPin());
						GameObject.Destroy(popUpPin.item.gameObject);
					};
				};
				break;
			// The flag follows the same scheme under "screenOverride". The icon opens an
			// orientation selector that applies the choice at once through msScreen.SetOrientation
			// and stores its name under "defaultOrientation".
			case EEditLoginRow.ScreenOrientation:
				customRow.text.text = msUtility.Translate("Force orientation");
				customRow.isTextEditable = false;
				customRow.isPassword = false;
				customRow.flag = true;
				IconModel iconOrientation = new IconModel();
				iconOrientation.Init(syvelin.Unity.Gui.System.skin.eveScreenOrientationTexture, Vector3.one, Vector3.one, syvelin.Unity.Gui.System.skin.eveDefaultIconColor, null, Vector3.zero, Vector3.zero, new Color32(0, 0, 0, 0), string.Empty, false, false, -1.0f, EEditMode.Normal);
				customRow.setComponentIcon(iconOrientation, 0.75f);
				int ScreenOverrideValue = PlayerPrefs.GetInt("screenOverride", -1);
				if(ScreenOverrideValue == -1 || ScreenOverrideValue == 0)
				{
					customRow.setFlagValue(false);
				}
				else if(ScreenOverrideValue == 1)
				{
					customRow.setFlagValue(true);
				}
				customRow.onFlagValueChange += delegate(syvelinIGui3dEveCustomRowProController sender, bool value)
				{
					_callOnEditSettingsCallback = true;
					if(value)
					{
						PlayerPrefs.SetInt("screenOverride", 1);
					}
					else
					{
						PlayerPrefs.SetInt("screenOverride", 0);
					}
				};
				customRow.onClickedComponent += delegate (syvelinIGui3dEveCustomRowProController sender)
				{
					syvelinIGui3dEvePopUpProController popUp = msFactory.CreatePopUp();
					popUp.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
					popUp.item.AlignToScreen(msScreen.AlignmentMode);
					popUp.item.transform.localPosition = new Vector3(popUp.item.transform.localPosition.x, popUp.item.transform.localPosition.y, this.popUpEdit.item.transform.localPosition.z - 0.08f);
					popUp.iconTexture = syvelin.Unity.Gui.System.skin.eveScreenOrientationTexture;
					popUp.iconColor = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
					popUp.iconTextureSize = Vector2.one;
					popUp.iconTextureOffset = Vector2.one;
					popUp.title = msUtility.Translate("Force orientation");
					syvelinIGui3dEveScreenOrientationSelectorProController senorMotion = msFactory.CreateScreenOrientationSelector();
					senorMotion.item.size = new Vector3(msScreen.AppWidth, popUp.item.size.y - msUtility.CalculateHeightRow(0.0f));
					senorMotion.item.transform.localPosition = new Vector3(0, 0, -0.001f);
					senorMotion.onChangeRotation += delegate(syvelinIGui3dEveScreenOrientationSelectorProController senders, EMsScreenOrientation eOrientation) {
						_callOnEditSettingsCallback = true;
						msScreen.SetOrientation(eOrientation);
						PlayerPrefs.SetString("defaultOrientation", eOrientation.ToString());
					};
					popUp.list.AddItem(senorMotion);
				};
				break;
			// Stored under "alwaysOnScreen": off when missing or 0, on when 1.
			case EEditLoginRow.AlwaysOnScreen:
				customRow.text.text = msUtility.Translate("Force screen always on");
				customRow.isTextEditable = false;
				customRow.isPassword = false;
				customRow.flag = true;
				customRow.withoutIcon = true;
				int alwaysOnActive = PlayerPrefs.GetInt("alwaysOnScreen", -1);
				if(alwaysOnActive == -1 || alwaysOnActive == 0){
					customRow.setFlagValue(false);
				}else if(alwaysOnActive == 1){
					customRow.setFlagValue(true);
				}
				customRow.onFlagValueChange += delegate(syvelinIGui3dEveCustomRowProController sender, bool value)
				{
					_callOnEditSettingsCallback = true;
					if(value)
					{
						PlayerPrefs.SetInt("alwaysOnScreen", 1);
					}
					else
					{
						PlayerPrefs.SetInt("alwaysOnScreen", 0);
					}
				};
				break;
			// Stored under "autoLogout": off when missing or 0, on when 1.
			case EEditLoginRow.AutoLogoutOnUpToBackground:
				customRow.text.text = msUtility.Translate("Logout when in background");
				customRow.isTextEditable = false;
				customRow.isPassword = false;
				customRow.flag = true;
				customRow.withoutIcon = true;
				int autoLogoutActive = PlayerPrefs.GetInt("autoLogout", -1);
				if(autoLogoutActive == -1 || autoLogoutActive == 0){
					customRow.setFlagValue(false);
				}else if(autoLogoutActive == 1){
					customRow.setFlagValue(true);
				}
				customRow.onFlagValueChange += delegate(syvelinIGui3dEveCustomRowProController sender, bool value)
				{
					_callOnEditSettingsCallback = true;
					if(value)
					{
						PlayerPrefs.SetInt("autoLogout", 1);
					}
					else
					{
						PlayerPrefs.SetInt("autoLogout", 0);
					}
				};
				break;
			// Read-only row showing _appVersion, right-aligned.
			case EEditLoginRow.AppVersion:
				customRow.text.text = msUtility.Translate("Version");
				customRow.isTextEditable = false;
				customRow.isOnlyText = true;
				customRow.isPassword = false;
				customRow.setText(_appVersion, string.Empty, TextAnchor.MiddleRight);
				break;
			// Shows the pixel width read when the panel was built; it is not updated afterwards.
			case EEditLoginRow.ScreenWidth:
				customRow.text.text = msUtility.Translate("Screen width");
				customRow.isTextEditable = false;
				customRow.isOnlyText = true;
				customRow.isPassword = false;
				customRow.setText(Screen.width.ToString(), string.Empty, TextAnchor.MiddleRight);
				break;
			// Shows the pixel height read when the panel was built.
			case EEditLoginRow.ScreenHeight:
				customRow.text.text = msUtility.Translate("Screen height");
				customRow.isTextEditable = false;
				customRow.isOnlyText = true;
				customRow.isPassword = false;
				customRow.setText(Screen.height.ToString(), string.Empty, TextAnchor.MiddleRight);
				break;
			// Unlike the flags above, this one defaults to on: a missing or 1 "useFX" shows on,
			// and 0 shows off.
			case EEditLoginRow.UseFX:
				customRow.text.text = msUtility.Translate("Use effects");
				customRow.isTextEditable = false;
				customRow.isPassword = false;
				customRow.flag = true;
				customRow.withoutIcon = true;
				int useFXActive = PlayerPrefs.GetInt("useFX", -1);
				if(useFXActive == -1 || useFXActive == 1){
					customRow.setFlagValue(true);
				}else if(useFXActive == 0){
					customRow.setFlagValue(false);
				}
				customRow.onFlagValueChange += delegate(syvelinIGui3dEveCustomRowProController sender, bool value)
				{
					_callOnEditSettingsCallback = true;
					if(value)
					{
						PlayerPrefs.SetInt("useFX", 1);
					}
					else
					{
						PlayerPrefs.SetInt("useFX", 0);
					}
				};
				break;
			// Dropdown indexes map to frame rates: 0 High gives 60, 1 Medium gives 30, 2 Low gives
			// 15. The stored index defaults to 0. The frame rate is set only when the selection
			// changes, and this handler does not mark settings as changed.
			case EEditLoginRow.PowerConsumption:
				customRow.text.text = msUtility.Translate("Power consumption");
				customRow.isDropDown = true;
				customRow.dropDown.text.Update();
				customRow.dropDown.AddItem("High");
				customRow.dropDown.AddItem("Medium");
				customRow.dropDown.AddItem("Low");
				int powerconsumption = PlayerPrefs.GetInt("powerconsumption", 0);
				customRow.dropDown.selectedItem = powerconsumption;
				customRow.dropDown.Update();
				customRow.dropDown.onSelectionChangedCallback += delegate(syvelinIGui3dDropDownProController sender)
				{
					PlayerPrefs.SetInt("powerconsumption", sender.selectedItem);
					if(sender.selectedItem == 0)
					{
						syvelin.Unity.syvelinSystem.frameRate = 60;
					}
					else if(sender.selectedItem == 1)
					{
						syvelin.Unity.syvelinSystem.frameRate = 30;
					}
					else if(sender.selectedItem == 2)
					{
						syvelin.Unity.syvelinSystem.frameRate = 15;
					}
				};
				break;
			// Stores the selected index under "displayscale", defaulting to 1 (Medium), and marks
			// settings as changed.
			case EEditLoginRow.ScaleSize:
				customRow.text.text = msUtility.Translate("Display size");
				customRow.isDropDown = true;
				customRow.dropDown.text.Update();
				customRow.dropDown.AddItem("Large");
				customRow.dropDown.AddItem("Medium");
				customRow.dropDown.AddItem("Small");
				int displayscale = PlayerPrefs.GetInt("displayscale", 1);
				customRow.dropDown.selectedItem = displayscale;
				customRow.dropDown.Update();
				customRow.dropDown.onSelectionChangedCallback += delegate(syvelinIGui3dDropDownProController sender)
				{
					PlayerPrefs.SetInt("displayscale", sender.selectedItem);
					this._callOnEditSettingsCallback = true;
				};
				break;
			// Index 0 is left to right and 1 is right to left, stored under "isarabic" with
			// default 0.
			case EEditLoginRow.IsArabic:
				customRow.text.text = msUtility.Translate("Writing system");
				customRow.isDropDown = true;
				customRow.dropDown.text.Update();
				customRow.dropDown.AddItem("Left to right");
				customRow.dropDown.AddItem("Right to left");
				int isarabic = PlayerPrefs.GetInt("isarabic", 0);
				customRow.dropDown.selectedItem = isarabic;
				customRow.dropDown.Update();
				customRow.dropDown.onSelectionChangedCallback += delegate(syvelinIGui3dDropDownProController sender)
				{
					PlayerPrefs.SetInt("isarabic", sender.selectedItem);
					this._callOnEditSettingsCallback = true;
				};
				break;
			// Defaults to on: a missing or 1 "autoresolveip" shows on, and 0 shows off.
			case EEditLoginRow.AutoResolveIP:
				customRow.text.text = msUtility.Translate("Auto Resolve IP");
				customRow.isTextEditable = false;
				customRow.isPassword = false;
				customRow.flag = true;
				customRow.withoutIcon = true;
				int autoresolveip = PlayerPrefs.GetInt("autoresolveip", -1);
				if(autoresolveip == -1 || autoresolveip == 1){
					customRow.setFlagValue(true);
				}else if(autoresolveip == 0){
					customRow.setFlagValue(false);
				}
				customRow.onFlagValueChange += delegate(syvelinIGui3dEveCustomRowProController sender, bool value)
				{
					this._callOnEditSettingsCallback = true;
					if(value)
					{
						PlayerPrefs.SetInt("autoresolveip", 1);
					}
					else
					{
						PlayerPrefs.SetInt("autoresolveip", 0);
					}
				};
				break;
			// The flag "idleTime" is off when missing or 0 and on when 1. The icon reuses the
			// "setting" atlas cell, unpacked as size and offset like the settings button.
			case EEditLoginRow.IdleTime:
				customRow.text.text = msUtility.Translate("Show pin on idle");
				customRow.isTextEditable = false;
				customRow.isPassword = false;
				IconModel iconTimeout = new IconModel();
				Vector4 beckgroundTextureUV = syvelin.Unity.Gui.System.skin.icons.Get("setting");
				iconTimeout.Init(syvelin.Unity.Gui.System.skin.icons.texture, new Vector2(beckgroundTextureUV.x, beckgroundTextureUV.y), new Vector2(beckgroundTextureUV.z, beckgroundTextureUV.w), syvelin.Unity.Gui.System.skin.eveDefaultIconColor, null, Vector3.zero, Vector3.zero, new Color32(0, 0, 0, 0), string.Empty, false, false, -1.0f, EEditMode.Normal);
				customRow.setComponentIcon(iconTimeout, 0.75f);
				
				customRow.flag = true;
				int idleTimeActive = PlayerPrefs.GetInt("idleTime", -1);
				if(idleTimeActive == -1 || idleTimeActive == 0)
				{
					customRow.setFlagValue(false);
				}
				else if(idleTimeActive == 1)
				{
					customRow.setFlagValue(true);
				}
				customRow.onFlagValueChange += delegate(syvelinIGui3dEveCustomRowProController sender, bool value)
				{
					_callOnEditSettingsCallback = true;
					if(value)
					{
						PlayerPrefs.SetInt("idleTime", 1);
					}
					else
					{
						PlayerPrefs.SetInt("idleTime", 0);
					}
				};
				// The icon raises onChangePin and opens a numeric pad seeded with "idleTimeValue"
				// (default 1) on the root's layer. update_presentation then sizes it to the full
				// screen.
				customRow.onClickedComponent += delegate (syvelinIGui3dEveCustomRowProController sender)
				{
					if(_onChangePin != null)
					{
						_onChangePin(this);
					}
					_numericPad = msFactory.CreateEveNumericPad("_numPad");
					int idleTimeValue = PlayerPrefs.GetInt("idleTimeValue", 1);
					this._numericPad.SetText(idleTimeValue);
					_numericPad.item.layer = this._baseItem.item.layer;
					_numericPad.onCloseNumericPad = delegate(syvelinIGui3dEveNumericPadProController senders) 
					{
						GameObject.Destroy(senders.item.gameObject);
						_numericPad = null;
					};
					// The value is stored only if GetValue reports success, cast to int so 2.9
					// becomes 2. Both save and close destroy the pad and null the field.
					_numericPad.onSaveNumericPad = delegate(syvelinIGui3dEveNumericPadProController senders) 
					{
						bool result = false;
						double newValue = senders.GetValue(out result);
						if(result){
							PlayerPrefs.SetInt("idleTimeValue", (int)newValue);
						}
						GameObject.Destroy(senders.item.gameObject);
						_numericPad = null;};
					_numericPad.Update();
					update_presentation();
				};
				
				break;
			// Asks for confirmation: Yes closes the box and quits the application, No only closes
			// the box. If the dialog lacks either button, nothing is wired.
			case EEditLoginRow.ForceExit:
				customRow.text.text = msUtility.Translate("Quit");
				customRow.isTextEditable = false;
				customRow.isPassword = false;
				customRow.setComponentIcon(IconModel.QuitIcon, 0.75f);
				customRow.flag = false;
				customRow.onClickedComponent += delegate(syvelinIGui3dEveCustomRowProController sender)
				{
					Dictionary<msUtility.EMessaggeBoxButtonType, syvelinIGui3dButtonProController> dialog = msUtility.showGfxMessage("Sure ?", msUtility.EMessaggeBoxLogType.Alert, new string[2]{"Yes", "No"}, TextAlignment.Center, false);
					if(dialog != null && dialog.ContainsKey(msUtility.EMessaggeBoxButtonType.Ok) && dialog.ContainsKey(msUtility.EMessaggeBoxButtonType.Cancel))
					{
						dialog[msUtility.EMessaggeBoxButtonType.Ok].onClickedCallback += delegate (syvelinIGui3dButtonProController sender2)
						{
							msUtility.CloseMessageBox();
							Application.Quit();
						};
						dialog[msUtility.EMessaggeBoxButtonType.Cancel].onClickedCallback += delegate (syvelinIGui3dButtonProController sender2)
						{
							msUtility.CloseMessageBox();
						};
					}
				};
				break;
			case EEditLoginRow.MultiEVE:
				customRow.text.text = msUtility.Translate("Dashboard View");
				customRow.isTextEditable = false;
				customRow.isPassword = false;
				customRow.setComponentIcon(IconModel.RepeatIcon, 0.75f);
				customRow.flag = false;
				customRow.onClickedComponent += delegate(syvelinIGui3dEveCustomRowProController sender)
				{
					Dictionary<msUtility.EMessaggeBoxButtonType, syvelinIGui3dButtonProController> dialog = msUtility.showGfxMessage("Sure ?", msUtility.EMessaggeBoxLogType.Alert, new string[2]{"Yes", "No"}, TextAlignment.Center, false);
					if(dialog != null && dialog.ContainsKey(msUtility.EMessaggeBoxButtonType.Ok) && dialog.ContainsKey(msUtility.EMessaggeBoxButtonType.Cancel))
					{
						dialog[msUtility.EMessaggeBoxButtonType.Ok].onClickedCallback += delegate (syvelinIGui3dButtonProController sender2)
						{
							var currentValue = PlayerPrefs.GetString("AppVisualStyle", AppVisualStyle.Normal.ToString());
							switch(currentValue.ToLower())
							{
							case "normal":
								PlayerPrefs.SetString("AppVisualStyle", "Dashboard");
								break;
							case "dashboard":
								PlayerPrefs.SetString("AppVisualStyle", "Normal");
								break;
							}
							msUtility.CloseMessageBox();
							Application.Quit();
						};
						dialog[msUtility.EMessaggeBoxButtonType.Cancel].onClickedCallback += delegate (syvelinIGui3dButtonProController sender2)
						{
							msUtility.CloseMessageBox();
						};
					}
				};
				break;
				
			}
			customRow.text.Update();
			customRow.Update();
			editLogin.AddEditRow(customRow);
			// Reorder and Update run inside the loop, so the list is relaid after each added row.
			editLogin.list.Reorder(false);
			editLogin.list.Update();
			editLogin.Update();
		}
		// The finished panel is added to the popup, then the popup's list is reordered and updated
		// once.
		popUpEdit.list.AddItem(editLogin);
		popUpEdit.list.Reorder(false);
		popUpEdit.list.Update();
		popUpEdit.Update();
	}
	
	/// <summary>
	/// Creates a row from the account data, applies the skin's row style and adds the row to the
	/// list before wiring its events. Returns the row, already in the list.
	/// </summary>
	public syvelinIGui3dEveLoginRowProController addLogin(string name, string ip, string username, string password, Texture2D image, Color32 nameColor, Color32 imageColor, bool isFavourite)
	{
		syvelinIGui3dEveLoginRowProController loginItem = msFactory.CreateLoginItem(name);
		loginItem.rowStyle = syvelin.Unity.Gui.System.skin.loginStyle;
		loginItem.setData(name, ip, username, password, image, nameColor, imageColor, isFavourite);
		_list.AddItem(loginItem);
		_list.Update();
		// When a row starts its show animation, every other row is hidden, matched by ID. This
		// leaves at most one row expanded.
		loginItem.onShowAnimation += delegate(syvelinIGui3dEveLoginRowProController sender)
		{
			foreach(syvelinIGui3dEveLoginRowProController child in _list.children)
			{
				if(loginItem.ID != child.ID)
				{
					child.Hide();
				}
			}
		};
		loginItem.onFavoriteClick += delegate(syvelinIGui3dEveLoginRowProController sender, bool value)
		{
			// Persists the favourite state by the row's ID immediately, without reloading the
			// list.
			accounts.SetFavoriteStorage(sender.ID, value);
		};
		loginItem.onEditClicked += delegate(syvelinIGui3dEveLoginRowProController sender)
		{
			// Opens the edit popup in edit mode on the row's own data, so edits write into that
			// model.
			createEditLogin("Edit ", sender.data, true);
		};
		
		loginItem.onLogin += delegate(syvelinIGui3dEveLoginRowProController sender)
		{
			if(_onConnectLoginCallback != null)
			{
				_onConnectLoginCallback(this, sender.data);
			}
		};
		return loginItem;
	}
	
	/// <summary>
	/// Builds a dark overlay over the whole screen (black at alpha 0.8). Tapping it restores the
	/// cursor colour, hides the keyboard and destroys it. It holds an editable address field and a
	/// read-only path field.
	/// </summary>
	private void CreateDebugWindow()
	{
		this._debugButton = syvelin.Unity.Gui.System.CreateButton();
		this._debugButton.item.transform.parent = this._baseItem.item.transform;
		this._debugButton.onGfxStateCallback += delegate(syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState)
		{
		};
		
		this._debugButton.item.mesh.texture = null;
		this._debugButton.item.mesh.color = new UnityEngine.Color(0.0f, 0.0f, 0.0f, 0.8f);
		this._debugButton.item.mesh.Update();
		this._debugButton.onClickedCallback += delegate(syvelinIGui3dButtonProController sender)
		{
			syvelin.Unity.Gui.System.sharedCursor.colorA = Color.white;
			syvelin.Unity.Gui.System.HideKeyboard();
			GameObject.Destroy(this._debugButton.item.gameObject);
			this._debugButton = null;
		};
		this._debugButton.item.name = "_debugButton";
		this._debugButton.text.text = msUtility.Translate("Debug ip address");
		this._debugButton.text.fontSize = msUtility.CalculateHeightRow(0.0f) * 0.3f;
		this._debugButton.text.color = Color.white;
		this._debugButton.text.Update();
		
		this._debugIpValue = syvelin.Unity.Gui.System.CreateText();
		this._debugIpValue.item.name = "_debugIpValue";
		this._debugIpValue.item.gameObject.transform.parent = this._debugButton.item.transform;
		this._debugIpValue.text.password = false;
		this._debugIpValue.text.fontSize = msUtility.CalculateHeightRow(0.0f) * 0.3f;
		this._debugIpValue.placeholderValue = string.Empty;
		this._debugIpValue.editable = true;
		this._debugIpValue.text.overflow = false;
		this._debugIpValue.Update(); // Questo update serve ad aggiornare la sua dimensione cosi da poterla usare nel primo update.
		this._debugIpValue.item.transform.localPosition = new Vector3(0.0f, 0.0f, -0.002f);
		this._debugIpValue.item.mesh.color = new Color32(255, 255, 255, 127);
		this._debugIpValue.text.color = Color.black;
		this._debugIpValue.placeholderColor = new Color32(0, 0, 0, 127);
		
		this._debugIpValue.item.selectionCallbacks.enableLongDown = true;
		// A long press fills the field with eveSelector.DevID and copies that value as well.
		this._debugIpValue.item.selectionCallbacks.onLongDownCallback += delegate(syvelinSelectionManager.SelectionData selectionData)
		{
			_debugIpValue.text.text = eveSelector.DevID;
			_debugIpValue.text.Update();
			msUtility.Copy(eveSelector.DevID);
		};
				
		this._debugIpValue.text.Update();
		// The placeholder shows the last stored target: "ip:port" when a port was saved, the IP
		// alone when the port is still -1, or the prompt text the first time.
		string cachedDebugIP = PlayerPrefs.GetString("debugIP", "insert ip for debug");
		int cachedDebugPort = PlayerPrefs.GetInt("debugPort", -1);
		string cachedDebug = string.Empty;
		if(cachedDebugPort == -1){
			cachedDebug = cachedDebugIP;
		}else {
			cachedDebug = cachedDebugIP + ":" + cachedDebugPort;
		}
		this._debugIpValue.placeholderValue = cachedDebug;
		// On Done, the text is split on ':'. A valid IP replaces the default, which is the last
		// stored IP or the code's fallback. The second part becomes the port, which starts at
		// 10000. For example, a valid address followed by ":9000" forwards to that address on port
		// 9000.
		this._debugIpValue.onKeyboardCallback += delegate(syvelinIKeyboardManagerController sender, syvelinKeyboardManagerController.EKeybordAction eAction, syvelinIGui3dTextProController textController)
		{
			if(eAction == syvelinKeyboardManagerController.EKeybordAction.Done)
			{
			string defaultIP = PlayerPrefs.GetString("debugIP", "127.0.0.1");
			ushort defaultPort = 10000;
				try
				{
					IPAddress newIP;
					string[] dividedIp = textController.text.text.Split(':');
					if(IPAddress.TryParse(dividedIp[0], out newIP))
					{
						defaultIP = newIP.ToString();
					}
					// With no colon, reading the second part throws. The catch logs it, and
					// finally still forwards using the IP parsed so far and port 10000. A
					// non-numeric port becomes 0, because TryParse writes 0 on failure.
					ushort.TryParse(dividedIp[1], out defaultPort);
				}
				catch(Exception ex)
				{
					syvelin.Console.WriteLine("Error on connect to debug --> " + ex.Message);
				}
				finally
				{
					syvelin.Console.ForwardTo(defaultIP, defaultPort);
					syvelin.Console.WriteLine("Connected to ip --> " + defaultIP + " and port --> " + defaultPort);
					PlayerPrefs.SetString("debugIP", defaultIP);
					PlayerPrefs.SetInt("debugPort", (int)defaultPort);
					GameObject.Destroy(_debugButton.item.gameObject);
					_debugButton = null;
				}
				syvelin.Unity.Gui.System.sharedCursor.colorA = Color.white;
			}
		};
		// The shared cursor turns black while the light field is shown; closing the overlay sets
		// it back to white.
		syvelin.Unity.Gui.System.sharedCursor.colorA = Color.black;
		this._debugIpValue.text.Update();
		
		this._debugCustomFilePath = syvelin.Unity.Gui.System.CreateText();
		this._debugCustomFilePath.item.name = "_debugCustomFilePath";
		this._debugCustomFilePath.item.gameObject.transform.parent = this._debugButton.item.transform;
		this._debugCustomFilePath.text.password = false;
		this._debugCustomFilePath.text.fontSize = msUtility.CalculateHeightRow(0.0f) * 0.3f;
		this._debugCustomFilePath.placeholderValue = string.Empty;
		this._debugCustomFilePath.editable = false;
		this._debugCustomFilePath.text.overflow = false;
		this._debugCustomFilePath.Update(); // Questo update serve ad aggiornare la sua dimensione cosi da poterla usare nel primo update.
		this._debugCustomFilePath.item.mesh.color = new Color32(255, 255, 255, 127);
		this._debugCustomFilePath.text.color = Color.black;
		this._debugCustomFilePath.placeholderColor = new Color32(0, 0, 0, 127);
		// The placeholder shows a path built with the platform's directory separator; this field
		// is not editable.
		string debugAutologinName = syvelin.Globals.DirectorySeparatorChar + "jalrovex" + syvelin.Globals.DirectorySeparatorChar + "autologin.json";
		this._debugCustomFilePath.placeholderValue = debugAutologinName;
		this._debugCustomFilePath.text.Update();
		this._debugCustomFilePath.Update();
		
		
		// Lays out the new overlay and applies setBlur to it at once.
		this.update_presentation();
	}
	/// <summary>
	/// Removes every row, reloads storage and recreates one row per stored account, in storage
	/// order. A texture is built only when the image bytes are non-empty, and both colours are
	/// parsed from hex. Ends with a full relayout.
	/// </summary>
	private void LoadAccountList(bool firstLoad)
	{
		_list.RemoveAllItems(true);
		accounts.LoadStorage();

		foreach(var account in accounts.allAccounts)
		{
			if(account.image != null && account.image.Length > 0)
			{
				addLogin(account.name, account.host, account.user, account.password, syvelinResourcesBuilder.BuildTexture2D(account.image), syvelinMathUtility.ColorFromHex(account.colorName), syvelinMathUtility.ColorFromHex(account.color), account.isFavorite);
			}
			else
			{
				addLogin(account.name, account.host, account.user, account.password, null, syvelinMathUtility.ColorFromHex(account.colorName), syvelinMathUtility.ColorFromHex(account.color), account.isFavorite);
			}
		}
		
		this.update_presentation();
	}
	/// <summary>
	/// Acts only while the debug overlay is open. With effects on and a blur setting available, the
	/// overlay, its fields and the shared cursor move to the blur layer, and the overlay shows the
	/// blurred render texture. White tint and skin text colour follow. With effects off, the
	/// overlay is black at transparency 0.2.
	/// </summary>
	private void setBlur()
	{
		if(_debugButton != null)
		{
			if(msUtility.useFX)
			{
				int useLayer;
				RenderTexture textureInput;
				Vector2 textureOffset;
				Vector2 textureSize;
				if(syvelin.Unity.Gui.System.GetBluredTextureSetting(this._debugButton, out useLayer, out textureInput, out textureOffset, out textureSize))
				{
					_debugButton.item.layer = useLayer;
					_debugIpValue.item.layer = useLayer;
					_debugCustomFilePath.item.layer = useLayer;
					syvelin.Unity.Gui.System.sharedCursor.item.layer = useLayer;
					_debugButton.item.mesh.textureRender = textureInput;
					_debugButton.item.mesh.textureOffset = textureOffset;
					_debugButton.item.mesh.textureSize = textureSize;
				}
				_debugButton.item.mesh.color = Color.white;
				_debugButton.text.color = syvelin.Unity.Gui.System.skin.textColor;
				_debugButton.text.Update();
			}
			else
			{
				_debugButton.item.mesh.color = Color.black;
				_debugButton.item.transparency = 0.2f;
				_debugButton.text.Update();
			}
		}
	}

	/// <summary>
	/// Lets the owner close the idle-time keypad and the set-pin popup from outside. Each is
	/// null-checked, so the call does nothing when neither is open.
	/// </summary>
	public void ClosePinPopUp()
	{
		if(_numericPad != null)
		{
			GameObject.Destroy(_numericPad.item.gameObject);
			_numericPad = null;
		}
		if(popUpPin != null)
		{
			GameObject.Destroy(popUpPin.item.gameObject);
			popUpPin = null;
		}
	}
	#endregion
}
