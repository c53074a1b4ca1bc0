/*
 * Drives a row with a single icon button on top of a base row controller. onAwake creates the
 * button as a child of the row, and the row's events and update_presentation keep the button's
 * size, position, layer, transparency and interactivity in step with the row. A click on the
 * button does one of three things: it ends favorites edit mode, it opens a full-screen timing
 * scheduler popup, or, in timer mode, it fires the component callback. The popup is held in
 * _timingScheduler until its option or back button destroys it, and children and the list methods
 * only act while it exists. onAwake has to run first, because update_presentation and SetIcon use
 * the button that it creates.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class syvelinGui3dEveFavoritesRowProController : syvelinIGui3dEveFavoritesRowProController, syvelinIGui3dBaseController
{
    /// <summary>
    /// Holds the last icon model passed to SetIcon. Only a non-null argument replaces it.
    /// </summary>
    private IconModel iconRemoteControl = new IconModel();

	/// <summary>
	/// Created in onAwake and parented under the base row's transform, so it is null until then.
	/// </summary>
	private syvelinIGui3dButtonProController _favoritesButton;
    /// <summary>
    /// Supplies this controller's item, text and label. Its item is the button's parent and the
    /// source of size, layer and transparency.
    /// </summary>
    private syvelinGui3dEveRowProController _baseItem = new syvelinGui3dEveRowProController();
    /// <summary>
    /// Set by OpenTimingScheduler and reset to null when the popup's option or back button closes
    /// it. Null means no popup is open.
    /// </summary>
    private syvelinIGui3dTimingSchedulerProController _timingScheduler;
 	  
	/// <summary>
	/// Called with this controller right after a click has opened the popup.
	/// </summary>
	private syvelinGui3dEveFavoritesRowProEvent _onFavoritesPopUpClick;
    /// <summary>
    /// Called before every popup destruction: when a popup is replaced, closed by back, or closed
    /// by the option button.
    /// </summary>
    private syvelinGui3dEveFavoritesRowProEvent _onFavoritesPopUpClose;
    /// <summary>
    /// Called first when the popup's option button is pressed, before the close callback and
    /// destruction.
    /// </summary>
    private syvelinGui3dEveFavoritesRowProEvent _onStartRecordingModeClick;
    /// <summary>
    /// Called on a click when timer mode is off and msUtility.editMode is Favorites. No popup opens
    /// in that case.
    /// </summary>
    private syvelinGui3dEveFavoritesRowProEvent _onEndRecordingModeClick;
	/// <summary>
	/// Called with no arguments on a click while timer mode is on. Nothing else runs on that path.
	/// </summary>
	private syvelinGui3dEveRowChildComponentProEvent _onClickComponentCallback;

	/// <summary>
	/// Mirrored into the base row. update_presentation applies it to the button by turning off
	/// interaction and rescaling transparency.
	/// </summary>
	private bool _isDisable = false;
    /// <summary>
    /// When set, update_presentation draws the button's mesh as transparent.
    /// </summary>
    private bool _isHide = false;
    /// <summary>
    /// Only chooses which action a click takes. Setting it triggers no relayout.
    /// </summary>
    private bool _isTimerMode = false;

	/// <summary>
	/// Depth of the button relative to the row, set to -0.001 at the end of onAwake.
	/// </summary>
	private float _zHeight = 0;

    public syvelinGui3dEveFavoritesRowProEvent onFavoritesPopUpClick
	{
		get
		{
			return _onFavoritesPopUpClick;
		}
		set
		{
			_onFavoritesPopUpClick = value;
		}
	}

	public syvelinGui3dEveFavoritesRowProEvent onFavoritesPopUpClose
	{
		get
		{
			return _onFavoritesPopUpClose;
		}
		set 
		{
			_onFavoritesPopUpClose = value;
		}
	}

    public syvelinGui3dEveFavoritesRowProEvent onStartRecordingModeClick
    {
        get
        {
            return _onStartRecordingModeClick;
        }
        set
        {
            _onStartRecordingModeClick = value;
        }
    }

    public syvelinGui3dEveFavoritesRowProEvent onEndRecordingModeClick
    {
        get
        {
            return _onEndRecordingModeClick;
        }
        set
        {
            _onEndRecordingModeClick = value;
        }
    }

	public syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback
	{
		get
		{
			return _onClickComponentCallback;
		}
		set
		{
			_onClickComponentCallback = value;
		}
	}

    /// <summary>
    /// Pass-through to the base row; nothing is stored here.
    /// </summary>
    public bool isFeedbackBarVisible
    {
        get
        {
            return _baseItem.isFeedbackBarVisible;
        }
        set
        {
            _baseItem.isFeedbackBarVisible = value;
        }
    }

    public bool isArrowSubMenuVisible
    {
        get
        {
            return _baseItem.isArrowSubMenuVisible;
        }
        set
        {
            _baseItem.isArrowSubMenuVisible = value;
        }
    }

	public bool isDisable
	{
		get
		{
			return _isDisable;
		}
        set
        {
            // Only a real change is forwarded to the base row and relaid out. Assigning the
            // current value does nothing.
            if (_isDisable != value)
            {
                _isDisable = value;
                _baseItem.IsDisable = value;
                update_presentation();
            }
        }
	}

	public bool isHide
	{
		get
		{
			return _isHide;
		}
        set
        {
            // As with isDisable, repeated values are ignored.
            if (_isHide != value)
            {
                _isHide = value;
                _baseItem.IsHide = value;
                update_presentation();
            }
        }
    }

    public bool isTimerMode
    {
        get { return _isTimerMode; }
        set
        {
            _isTimerMode = value;
        }
    }

    public syvelinGui3dEveRowProController baseItemRow
    {
        get
        {
            return _baseItem;
        }
    }

    public syvelinIGui3dItem item
	{
		get
		{
            return _baseItem.item;
        }
	}

	public syvelinIGui3dMeshText text
	{
		get
		{
            return _baseItem.text;
        }
	}

	public float zHeight
	{
		get
		{
			return _zHeight;
		}
	}

    public List<syvelinIGui3dBaseController> children
    {
        get
        {
            // Returns the popup's items while it is open and null otherwise, so callers must
            // handle null.
            if (_timingScheduler != null)
            {
                return _timingScheduler.GetItems();
            }
            return null;
        }
    }

    /// <summary>
    /// Lays out the button and the popup on every call. update_presentation ends by updating the
    /// base row too.
    /// </summary>
    public void Update()
	{
        update_presentation();
        
    }

	public void onAwake(MonoBehaviour behaviour)
	{
        // The base row is awakened first, because everything below goes through its item and text.
        _baseItem.onAwake(behaviour);

		// Screen and size changes trigger a relayout, while layer and transparency changes are
		// copied to the button.
		_baseItem.item.onScreenChangedCallback += onScreenChanged;
		_baseItem.item.onLayerChangedCallback += onLayerChanged;
		_baseItem.item.onSizeChangedCallback += onSizeChanged;
        _baseItem.item.onTransparencyCallback += onTransparencyChanged;

        _baseItem.text.anchor = TextAnchor.MiddleLeft;
        _baseItem.item.mesh.textureSize = new Vector2(1.0f, 2.0f);
        // Only its z value, -0.001, is used, and it becomes the stored zHeight.
        Vector3 temp = new Vector3(0, 0, -0.001f);

        _favoritesButton = syvelin.Unity.Gui.System.CreateButton();
        _favoritesButton.item.name = "_favoritesButton";
        _favoritesButton.item.transform.parent = _baseItem.item.transform;
        _favoritesButton.text.text = string.Empty;
        _favoritesButton.item.mesh.texture = syvelin.Unity.Gui.System.skin.eveRemoteTexture;
        _favoritesButton.item.mesh.color = Color.white;
        // Replaces any graphic-state handler with an empty one, so press and hover states leave
        // the button's look as set here.
        _favoritesButton.onGfxStateCallback = new syvelinGui3dButtonProGfxEvent(delegate(syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState)
        {
        });
        _favoritesButton.onClickedCallback += new syvelinGui3dButtonProEvent(delegate(syvelinIGui3dButtonProController a)
        {
            // Timer mode takes priority. Otherwise, Favorites edit mode ends recording and any
            // other mode opens the popup.
            if(!_isTimerMode)
            {
                if (msUtility.editMode == EEditMode.Favorites)
                {
                    if (_onEndRecordingModeClick != null)
                    {
                        _onEndRecordingModeClick(this);
                    }
                }
                else
                {
                    // The popup is opened before onFavoritesPopUpClick fires, so a handler can
                    // already fill it through addItemToList.
                    OpenTimingScheduler();
                    if (_onFavoritesPopUpClick != null)
                    {
                        _onFavoritesPopUpClick(this);
                    }
                }
			}
			else
			{
				if(_onClickComponentCallback != null)
				{
					_onClickComponentCallback();
				}
			}
        });
        // Applies the same hide and disable rules as update_presentation, so the button looks
        // right before the first layout.
        if(_isHide)
        {
            _favoritesButton.item.mesh.isTrasparent = true;
        }
        else
        {
            _favoritesButton.item.mesh.isTrasparent = false;
        }

        if (_isDisable)
        {
            // Example: a row transparency of 0.2 and a skin disableFactor of 0.5 give (1 - 0.2) *
            // (1 - 0.5) = 0.4.
            _favoritesButton.item.transparency = (1.0f-_baseItem.item.transparency)*(1.0f-syvelin.Unity.Gui.System.skin.disableFactor);
            _favoritesButton.item.isInteractive = false;
        }
        else
        {
            _favoritesButton.item.transparency = _baseItem.item.transparency;
            _favoritesButton.item.isInteractive = true;
        }
        _zHeight = temp.z;
    
	}

	public void onDestroy()
	{
		// Passes teardown on to the base row.
		_baseItem.onDestroy();
	}

	private void onScreenChanged(float w, float h)
	{
		update_presentation();
	}

	private void onLayerChanged(GameObject oObj, int previousLayer)
	{
		// Copies the new layer of the object that changed onto both the base row item and the
		// button. The previous layer is not used.
		int layer = oObj.layer;
		_baseItem.item.layer = layer;

        int layer2 = layer;
        _favoritesButton.item.layer = layer2;
	}

	private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
	{
		update_presentation();
	}

	private void onTransparencyChanged(float transparency)
	{
        // Receives the row's new transparency. When disabled it uses the same formula as
        // update_presentation; otherwise the value is copied directly.
        if (_isDisable)
        {
            _favoritesButton.item.transparency = (1.0f - transparency) * (1.0f - syvelin.Unity.Gui.System.skin.disableFactor);
        }
        else
        {
            _favoritesButton.item.transparency = transparency;
        }
    }

    private void update_presentation()
	{
        // Only RowStyle, IconStyle and SummaryStyle size and place the button. The other styles
        // leave it where it last was.
        switch (_baseItem.item.eVisualStyle)
        {
            case syvelinGui3dItem.EVisualStyle.RowStyle:
                Vector3 size = _baseItem.item.size;

                // The button's size comes from the row width; the button is then pinned to the
                // right edge and centred vertically, with local y growing downward. Example: a 10
                // x 2 row with a 1.5 x 1 button puts it at (8.5, -0.5, -0.001).
                _favoritesButton.item.size = msUtility.CalculateComponentSize(_baseItem.item.size.x, (int)msUtility.EComponentType.Favorites);
                _favoritesButton.item.gameObject.transform.localPosition = new Vector3(size.x - _favoritesButton.item.size.x, -size.y / 2 + _favoritesButton.item.size.y / 2, -0.001f);
                // The icon mesh is scaled from the button size with factor 0.75 and rebuilt at
                // once.
                _favoritesButton.item.mesh.scale = msUtility.CalculateScale(_favoritesButton.item.size,0.75f);
                _favoritesButton.item.mesh.Update();

                List<float> temp = new List<float>();
                
                // The text's left offset and the button width, together with the row width, go to
                // TextOverFlowScale. Its result becomes the base row's overflowScale before the
                // text is redrawn.
                temp.Add(_baseItem.text.offset.x);
                temp.Add(_favoritesButton.item.size.x);

                _baseItem.overflowScale = msUtility.TextOverFlowScale(temp, _baseItem.item.size.x);
                _baseItem.text.Update();

                break;

            case syvelinGui3dItem.EVisualStyle.IconStyle:

                Vector3 iconSize = _baseItem.item.size;

                // The button takes the full icon size, so with equal sizes both centring offsets
                // come to 0.
                _favoritesButton.item.size = iconSize;
                _favoritesButton.item.gameObject.transform.localPosition = new Vector3((_baseItem.item.size.x - _favoritesButton.item.size.x) / 2, -(iconSize.y - _favoritesButton.item.size.y) / 2, -0.001f);
                _favoritesButton.item.mesh.scale = msUtility.CalculateScale(_favoritesButton.item.size, 0.75f);
                _favoritesButton.item.mesh.Update();

                break;


            case syvelinGui3dItem.EVisualStyle.BuzzRowStyle:
                break;

            case syvelinGui3dItem.EVisualStyle.SummaryStyle:
                Vector3 sSize = _baseItem.item.size;

                // Uses the same layout as RowStyle.
                _favoritesButton.item.size = msUtility.CalculateComponentSize(_baseItem.item.size.x, (int)msUtility.EComponentType.Favorites);
                _favoritesButton.item.gameObject.transform.localPosition = new Vector3(sSize.x - _favoritesButton.item.size.x, -sSize.y / 2 + _favoritesButton.item.size.y / 2, -0.001f);
                _favoritesButton.item.mesh.scale = msUtility.CalculateScale(_favoritesButton.item.size, 0.75f);
                _favoritesButton.item.mesh.Update();

                List<float> summaryTemp = new List<float>();

                summaryTemp.Add(_baseItem.text.offset.x);
                summaryTemp.Add(_favoritesButton.item.size.x);

                _baseItem.overflowScale = msUtility.TextOverFlowScale(summaryTemp, _baseItem.item.size.x);
                _baseItem.text.Update();

                break;

            case syvelinGui3dItem.EVisualStyle.SceneStyle:
                break;

            case syvelinGui3dItem.EVisualStyle.ImageStyle:
                break;

            case syvelinGui3dItem.EVisualStyle.AdvertisementStyle:

                break;
        }

        if (_timingScheduler != null)
        {
            // On each pass an open popup is resized to the app screen, aligned by
            // msScreen.AlignmentMode, and placed at the row's z minus 1.
            _timingScheduler.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
            _timingScheduler.item.AlignToScreen(msScreen.AlignmentMode);
            _timingScheduler.item.transform.position = new Vector3(_timingScheduler.item.transform.position.x, 
            _timingScheduler.item.transform.position.y, _baseItem.item.transform.position.z - 1.0f);
        }

        if (_isHide)
        {
            _favoritesButton.item.mesh.isTrasparent = true;
        }
        else
        {
            _favoritesButton.item.mesh.isTrasparent = false;
        }

        if (_isDisable)
        {
            _favoritesButton.item.transparency = (1.0f - _baseItem.item.transparency) * (1.0f - syvelin.Unity.Gui.System.skin.disableFactor);
            _favoritesButton.item.isInteractive = false;
        }
        else
        {
            _favoritesButton.item.transparency = _baseItem.item.transparency;
            _favoritesButton.item.isInteractive = true;
        }
        _baseItem.item.eVisualStyle = item.eVisualStyle;
        // Runs last, so the base row's own layout follows the changes made above.
        _baseItem.Update();
    }

    public void SetIcon(IconModel icon)
    {
        // Null is ignored. Otherwise the model is stored, and its texture, texture size, offset
        // and colour are copied to the button, whose label is cleared.
        if (icon != null)
        {
            iconRemoteControl = icon;

            _favoritesButton.item.mesh.texture = iconRemoteControl.Icon;
            _favoritesButton.item.mesh.textureSize = iconRemoteControl.IconTextureSize;
            _favoritesButton.item.mesh.textureOffset = iconRemoteControl.IconTextureOffset;
            _favoritesButton.item.mesh.color = iconRemoteControl.IconTextureColor;
            _favoritesButton.text.text = string.Empty;
            _favoritesButton.text.Update();
        }
    }

    private void OpenTimingScheduler()
    {
        // An open popup is announced as closed and destroyed first, so at most one exists at a
        // time.
        if (_timingScheduler != null)
        {
            if (_onFavoritesPopUpClose != null)
            {
                _onFavoritesPopUpClose(this);
            }

            UnityEngine.Object.Destroy(_timingScheduler.item.gameObject);
            _timingScheduler = null;
        }

        // The new popup copies the row's transparency, layer and label, shows the Rec option icon,
        // and has days disabled.
        _timingScheduler = msFactory.CreateTimingScheduler("_timingScheduler");

        _timingScheduler.item.transparency = this._baseItem.item.transparency;
        _timingScheduler.item.layer = _baseItem.item.layer;
        _timingScheduler.item.name = "_timingScheduler";
        _timingScheduler.label = _baseItem.label;

        _timingScheduler.setOptionIcon(IconModel.Rec);
        _timingScheduler.enableDays = false;

        // Fires start-recording, then close, then destroys the popup. Clearing the field makes
        // children and the list methods inert again.
        _timingScheduler.onOptionBarButtonClickedCallback += delegate(syvelinIGui3dTimingSchedulerProController a)
         {
             if (_onStartRecordingModeClick != null)
             {
                 _onStartRecordingModeClick(this);
             }

             if (this._onFavoritesPopUpClose != null)
             {
                 this._onFavoritesPopUpClose(this);
             }
             UnityEngine.Object.Destroy(_timingScheduler.item.gameObject);
             _timingScheduler = null;
         };

        // Fires close only, then destroys the popup the same way.
        _timingScheduler.onBackCallback += delegate(syvelinIGui3dTimingSchedulerProController a)
        {
            if (_onFavoritesPopUpClose != null)
            {
                _onFavoritesPopUpClose(this);
            }
            UnityEngine.Object.Destroy(_timingScheduler.item.gameObject);
            _timingScheduler = null;
        };

        // Lays out at once so the new popup gets its screen size and depth before the next Update.
        update_presentation();
    }

    public void addItemToList(syvelinIGui3dBaseController item)
    {
        // Ignored while no popup is open or when the item is null.
        if(_timingScheduler != null && item != null)
        {
            _timingScheduler.addItem(item);
        }
    }


    public void removeItemToList(syvelinIGui3dBaseController item)
    {
        // Follows the same rules as addItemToList.
        if(_timingScheduler != null && item != null)
        {
            _timingScheduler.removeItem(item);
        }
    }
}
