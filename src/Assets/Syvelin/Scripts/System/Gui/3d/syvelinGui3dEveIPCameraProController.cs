/*
 * Drives a camera tile in the 3D GUI: a button base carries a letterboxed image child that shows
 * the camera frame and a spinning loader child that can time out into an "unavailable" message.
 * onAwake must run first, since it creates the image and loader that most other members read.
 * Size, screen and transparency events from the base item, and the IsHide and IsDisable setters,
 * funnel into update_presentation, which lays out both children for the current visual style and
 * recomputes their transparency. Clicks go to the camera callback, or to the component callback
 * while in timer mode, and setIcon turns the tile into a static icon whose colour follows press
 * and release.
 */
using UnityEngine;

public class syvelinGui3dEveIPCameraProController : syvelinIGui3dEveIPCameraProController, syvelinIGui3dBaseController
{
    #region Instance variables

    /// <summary>
    /// Button that supplies item, text, click handling and the parent transform for both children;
    /// usable only after its own onAwake has run.
    /// </summary>
    private syvelinGui3dButtonProController _base = new syvelinGui3dButtonProController();
    /// <summary>
    /// _image and oLoader stay null until onAwake creates them.
    /// </summary>
    private syvelinIGui3dImageProController _image;

    /// <summary>
    /// Requested interactivity; update_presentation applies it to the base only while the tile is
    /// not disabled.
    /// </summary>
    private bool _isInteractive = true;
    private syvelinIGui3dLoaderProController oLoader;
    /// <summary>
    /// Set true by setIcon and never cleared here; it enables the press colours and stops IconStyle
    /// from clearing the mesh colours.
    /// </summary>
    private bool _isIcon;

    private bool _loaderIsHide;
    private syvelinGui3dEveIPCameraProControllerEvent _onDestroyCamera;
    private syvelinGui3dEveIPCameraProControllerEvent _onClickCamera;
    private syvelinGui3dEveRowChildComponentProEvent _onClickComponentCallback;
    /// <summary>
    /// Set on loader timeout or ShowError, cleared by HideError.
    /// </summary>
    private bool _errorOnLoadCamera;

    private bool _isHide;
    private bool _isDisable;
    /// <summary>
    /// While on, clicks go to _onClickComponentCallback instead of _onClickCamera.
    /// </summary>
    private bool _isTimerMode;

    private IconModel _icon;

    /// <summary>
    /// Recorded in onAwake as the base zHeight minus 0.001; the zHeight property adds the current
    /// base zHeight on every read.
    /// </summary>
    private float _zHeight;


    #endregion Instance variables

    #region Constructors

    public syvelinGui3dEveIPCameraProController() : base()
    {
    }

    #endregion Constructors

    #region Public properties

    public bool loaderIsHide
    {
        get { return _loaderIsHide; }
        set { _loaderIsHide= value; }
    }

    public bool isInteractive
    {
        get { return _isInteractive; }
        set { _isInteractive = value; }
    }

    public Texture2D cameraTexture
    {
        // Reads the texture currently on the image child; valid only after onAwake.
        get { return _image.image; }
    }

    public syvelinGui3dEveIPCameraProControllerEvent onDestroyCamera
    {
        get { return _onDestroyCamera; }
        set { _onDestroyCamera = value; }
    }

    public syvelinGui3dEveIPCameraProControllerEvent onClickCamera
    {
        get { return _onClickCamera; }
        set { _onClickCamera = value; }
    }

    public syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback
    {
        get { return _onClickComponentCallback; }
        set { _onClickComponentCallback = value; }
    }

    public bool errorOnLoadCamera
    {
        get { return _errorOnLoadCamera; }
    }

    public bool IsHide
    {
        get { return _isHide; }
        set
        {
            // Equal values return early, so repeated sets skip the re-layout.
            if (_isHide == value) return;

            _isHide = value;
            update_presentation();
        }
    }

    public bool IsDisable
    {
        get { return _isDisable; }
        set
        {
            if (_isDisable == value) return;

            _isDisable = value;
            // Re-running the layout applies the disabled transparency formula and switches base
            // interactivity off.
            update_presentation();
        }
    }

    public bool isTimerMode
    {
        get { return _isTimerMode; }
        set
        {
            // Unlike IsHide and IsDisable this setter does not re-layout; the flag is only read
            // when a click arrives.
            _isTimerMode = value;
        }
    }

    #endregion Public properties

    #region Implement interface syvelinIGui3dItem

    /// <summary>
    /// Direct access to the syvelinIGui3dItem interface. It is the collection of basic properties 
    /// shared by all syvelin components.
    /// </summary>
    public syvelinIGui3dItem item
    {
        get { return _base.item; }
    }

    /// <summary>
    /// Direct access to the syvelinIGui3dMeshText interface. It is the collection of basic properties 
    /// shared by all the elements that can contain text properties.
    /// </summary>
    public syvelinIGui3dMeshText text
    {
        get { return _base.text; }
    }

    /// <summary>
    ///     Z property represent a height of the component.
    ///     It's usefull to display component relative to the parent - children axis.
    ///     for example in scroll list.
    /// </summary>
    public float zHeight
    {
        // Example: a base zHeight of 0.01 at awake stores 0.009, so this reads 0.019 while the
        // base stays at 0.01.
        get { return _base.zHeight + _zHeight; }
    }

    /// <summary>
    /// Text embedded in a syvelinGui3dButton element, it's usefull to display information of button action.
    /// </summary>
    public string label
    {
        get
        {
            return _base.text.text;
        }
        set
        {
            _base.text.text = value;
        }
    }

    /// <summary>
    /// Method to refresh all the presentation properties based on the values already defined in the component.
    /// </summary>
    public void Update()
    {
        // The base refreshes first so the children are sized from its current size.
        _base.Update();
        update_presentation();
    }

    #endregion Implement interface syvelinIGui3dItem

    #region IPCameraItem properties

    public syvelinIGui3dItem letterBoxImage { get { return _image.letterBoxImage; } }

    #endregion IPCameraItem properties

    #region Public functions

    public void onAwake(MonoBehaviour behaviour)
    {
        var monoObject = behaviour.gameObject;

        // The base must be awake before its item exists, so this precedes the parenting and colour
        // setup.
        _base.onAwake(behaviour);
        // Parents the base item under the behaviour's game object so it follows that object's
        // transform.
        _base.item.transform.parent = monoObject.transform;
        _base.onGfxStateCallback += onGfxState;

        // The tile starts as a plain black, untextured panel.
        _base.item.mesh.color = Color.black;
        _base.item.mesh.texture = null;
        _base.item.mesh.Update();

        item.onScreenChangedCallback += onScreenChanged;
        item.onLayerChangedCallback += onLayerChanged;
        item.onSizeChangedCallback += onSizeChanged;
        item.onTransparencyCallback += onTransparencyChanged;

        _base.text.text = string.Empty;
        _base.text.Update();

        // Press and release only recolour the image once an icon has been set; camera frames are
        // left untouched.
        _base.onDownCallback += delegate(syvelinIGui3dButtonProController sender)
        {
            if (_isIcon)
                _image.imageColor = _icon.IconSelectedTextureColor;
        };

        _base.onUpCallback += delegate(syvelinIGui3dButtonProController sender)
        {
            if (_isIcon)
                _image.imageColor = _icon.IconTextureColor;
        };

        // Dispatch depends on _isTimerMode at click time; a null target callback makes the click
        // do nothing.
        _base.onClickedCallback += delegate(syvelinIGui3dButtonProController sender)
        {
            if (!_isTimerMode)
            {
                if (_onClickCamera != null)
                    _onClickCamera(this);
            }
            else
            {
                if (_onClickComponentCallback != null) _onClickComponentCallback();
            }
        };

        // Image child: letterboxed on black, showing the skin's initial camera texture tinted
        // black until setImage or HideLoader sets another colour; it ignores input itself and
        // notifies its parent on selection.
        _image = syvelin.Unity.Gui.System.CreateImage();
        _image.item.name = "_image";
        _image.item.transform.parent = _base.item.transform;
        _image.letterBox = true;
        _image.backgroundColor = Color.black;
        _image.item.mesh.texture = null;
        _image.item.mesh.Update();
        _image.image = syvelin.Unity.Gui.System.skin.eveIPCameraInitTexture;
        _image.imageColor = Color.black;
        // Caption font is 30 percent of the row height, the same cap ErrorLoadCamera applies.
        _image.text.fontSize = msUtility.CalculateHeightRow() * 0.3f;
        _image.text.text = string.Empty;
        _image.text.Update();
        _image.item.isInteractive = false;
        _image.item.selectable.parentNotify = true;
        _image.Update();

        // Only depth.z is used, to store _zHeight at the end of this method.
        Vector3 depth = new Vector3(0, 0, 0.0f);
        depth.z = _base.zHeight + -0.001f;

        // Loader child starts in front of the image at z -0.004; update_presentation later resizes
        // it and moves it to -0.01.
        oLoader = syvelin.Unity.Gui.System.CreateLoader();
        oLoader.item.transform.parent = _base.item.transform;
        oLoader.color = Color.white;
        oLoader.speed = 360.0f;
        oLoader.item.transform.localPosition = new Vector3(0.0f, 0.0f, -0.004f);
        // When the loader's timeout of 60 elapses, the tile switches to the error state.
        oLoader.SetTimeout(60);
        oLoader.item.isInteractive = false;
        oLoader.onTimeoutCallback += delegate (syvelinIGui3dLoaderProController sender)
        {
            ErrorLoadCamera();
        };
        oLoader.Update();

        _zHeight = depth.z;
    }

    public void onDestroy()
    {
        // The base is torn down before listeners are told, so handlers see an already destroyed
        // base.
        _base.onDestroy();
        if (_onDestroyCamera != null)
            _onDestroyCamera(this);
    }

    #endregion Public functions

    #region Private functions

    private void onScreenChanged(float w, float h)
    {
        update_presentation();
    }

    /// <summary>
    /// Copies the new layer to the base and both children so all three render on the same layer.
    /// </summary>
    private void onLayerChanged(GameObject oObj, int previousLayer)
    {
        // Reasign to all the frames
        var layer = oObj.layer;

        _base.item.layer = layer;
        _image.item.layer = layer;
        oLoader.item.layer = layer;
    }

    private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
    {
        update_presentation();
    }

    /// <summary>
    /// Pushes the base transparency to all three parts. When disabled the value is inverted and
    /// scaled: transparency 0 with disableFactor 0.4 gives (1 - 0) * (1 - 0.4) = 0.6.
    /// </summary>
    private void onTransparencyChanged(float transparency)
    {
        float transparencyCalc;
        if (_isDisable)
        {
            transparencyCalc = (1.0f - (transparency)) * (1.0f - syvelin.Unity.Gui.System.skin.disableFactor);

            _base.item.transparency = transparencyCalc;
            _image.item.transparency = transparencyCalc;
            oLoader.item.transparency = transparencyCalc;
        }
        else
        {
            transparencyCalc = transparency;

            _base.item.transparency = transparencyCalc;
            _image.item.transparency = transparencyCalc;
            oLoader.item.transparency = transparencyCalc;
        }
    }

    private void onGfxState(syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState)
    {
    }

    /// <summary>
    /// Lays out the children for the current visual style, then recomputes their transparency and
    /// the base's interactivity from the disable and hide flags.
    /// </summary>
    private void update_presentation()
    {
        _image.Update();

        // All three styles size the image to the base and place it at z -0.002; IconStyle also
        // clears the base and image colours when no icon is set. Any other style leaves the layout
        // unchanged.
        switch (_base.item.eVisualStyle)
        {
            case syvelinGui3dItem.EVisualStyle.RowStyle:

                _image.item.size = _base.item.size;
                _image.item.transform.localPosition = new Vector3(0, 0, -0.002f);
                _image.Update();

                // Loader is half the base's width and height, offset by a quarter of each: a 200
                // by 100 base gives a 100 by 50 loader at (50, -25, -0.01).
                oLoader.item.size = new Vector3(_base.item.size.x / 2, _base.item.size.y / 2, _base.item.size.z);
                oLoader.item.transform.localPosition = new Vector3((_base.item.size.x - oLoader.item.size.x) / 2,
                    -(_base.item.size.y - oLoader.item.size.y) / 2,
                    -0.01f);
                break;

            case syvelinGui3dItem.EVisualStyle.IconStyle:

                if (!_isIcon)
                {
                    _base.item.mesh.color = Color.clear;
                    _image.item.mesh.color = Color.clear;
                }

                _image.item.size = _base.item.size;
                _image.item.transform.localPosition = new Vector3(0, 0, -0.002f);
                _image.Update();

                oLoader.item.size = new Vector3(_base.item.size.x / 2, _base.item.size.y / 2, _base.item.size.z);
                oLoader.item.transform.localPosition = new Vector3((_base.item.size.x - oLoader.item.size.x) / 2,
                    -(_base.item.size.y - oLoader.item.size.y) / 2,
                    -0.01f);
                break;

            case syvelinGui3dItem.EVisualStyle.SummaryStyle:

                _image.item.size = _base.item.size;
                _image.item.transform.localPosition = new Vector3(0, 0, -0.002f);
                _image.Update();

                oLoader.item.size = new Vector3(_base.item.size.x / 2, _base.item.size.y / 2, _base.item.size.z);
                oLoader.item.transform.localPosition = new Vector3((_base.item.size.x - oLoader.item.size.x) / 2,
                    -(_base.item.size.y - oLoader.item.size.y) / 2,
                    -0.01f);
                break;
        }

        float transparencyCalc;
        // Disabled tiles use the same inverted formula as onTransparencyChanged, reading the
        // base's own transparency, and refuse input whatever isInteractive holds.
        if (_isDisable)
        {
            transparencyCalc = (1.0f - (_base.item.transparency)) * (1.0f - syvelin.Unity.Gui.System.skin.disableFactor);

            _image.item.transparency = transparencyCalc;
            oLoader.item.transparency = transparencyCalc;

            _base.item.isInteractive = false;
        }
        else
        {
            transparencyCalc = (_base.item.transparency);

            _image.item.transparency = transparencyCalc;
            oLoader.item.transparency = transparencyCalc;

            _base.item.isInteractive = _isInteractive;
        }

        // Hiding forces both children fully transparent (1.0); when neither hidden nor disabled
        // they are set to 0.0, replacing the value computed above.
        if (_isHide)
        {
            _image.item.transparency = 1.0f;
            oLoader.item.transparency = 1.0f;
        }
        else
        {
            if (!_isDisable)
            {
                _image.item.transparency = 0.0f;
                oLoader.item.transparency = 0.0f;
            }
        }
    }

    /// <summary>
    /// A null texture tints the image black; any texture is tinted white so its own colours show.
    /// The layout is then refreshed.
    /// </summary>
    public void setImage(Texture2D texture)
    {
        _image.image = texture;
        if (texture == null)
            _image.imageColor = Color.black;
        else _image.imageColor = Color.white;

        update_presentation();
    }

    /// <summary>
    /// Only reactivates the loader and clears the hidden flag; the image tint is left as it is.
    /// </summary>
    public void ShowLoader()
    {
        _loaderIsHide = false;
        oLoader.item.isActive = true;
    }

    /// <summary>
    /// Ends loading: hides the spinner, turns the caption text black and tints the image white so
    /// the frame shows.
    /// </summary>
    public void HideLoader()
    {
        _loaderIsHide = true;
        oLoader.item.isActive = false;
        _image.text.color = Color.black;
        _image.text.Update();

        _image.imageColor = Color.white;

        update_presentation();
    }

    /// <summary>
    /// Marks the load as failed and shows an "unavailable" caption in front of the image, at the
    /// base text's x and y.
    /// </summary>
    private void ErrorLoadCamera()
    {
        _errorOnLoadCamera = true;
        oLoader.item.isActive = false;
        _image.text.transform.localPosition = new Vector3(_base.text.transform.localPosition.x, _base.text.transform.localPosition.y, -0.01f);

        // Caption size is 20 percent of the base width, capped at 30 percent of the row height:
        // width 100 with row height 50 gives min(20, 15) = 15.
        var _maxHeight = _base.item.size.x * 0.2f;
        if (_maxHeight > msUtility.CalculateHeightRow() * 0.3f) _maxHeight = msUtility.CalculateHeightRow() * 0.3f;

        _image.text.fontSize = _maxHeight;
        _image.text.text = "unavailable";

        // In IconStyle the base mesh colour is cleared as well, leaving the caption as the visible
        // content.
        if (_base.item.eVisualStyle == syvelinGui3dItem.EVisualStyle.IconStyle)
        {
            _image.imageColor = Color.clear;
            _base.item.mesh.color = Color.clear;
        }
        else
        {
            _image.imageColor = Color.black;
        }

        _image.text.color = Color.white;
        _image.text.Update();
        _image.imageColor = Color.black;
    }

    /// <summary>
    /// Clears the error flag and caption; the loader stays inactive, so ShowLoader is needed to
    /// show it again.
    /// </summary>
    public void HideError()
    {
        _errorOnLoadCamera = false;
        oLoader.item.isActive = false;
        _image.text.transform.localPosition = new Vector3(_base.text.transform.localPosition.x, _base.text.transform.localPosition.y, -0.01f);
        _image.text.text = string.Empty;
        _image.text.Update();
    }

    public void ShowError()
    {
        ErrorLoadCamera();
    }

    /// <summary>
    /// Turns the tile into a static icon: no loader, the skin's item background on the base, and
    /// the icon's texture region on the image without letterboxing. Needs onAwake first, and icon
    /// must not be null.
    /// </summary>
    public void setIcon(IconModel icon)
    {
        this._icon = icon;
        oLoader.item.isActive = false;

        _base.item.mesh.texture = syvelin.Unity.Gui.System.skin.itemBackgroundTexture;
        _base.item.mesh.color = syvelin.Unity.Gui.System.skin.itemBackgroundColor;

        _image.item.mesh.isEmpty = true;
        _image.image = icon.Icon;
        _image.imageTextureOffset = icon.IconTextureOffset;
        _image.imageTextureSize = icon.IconTextureSize;
        _image.imageColor = icon.IconTextureColor;
        _image.letterBox = false;
        _image.Update();

        // Set last; from here on press and release switch between the icon's selected and normal
        // colours.
        _isIcon = true;
    }

    #endregion Private functions
}
