/*
 * Builds an info row in the 3D GUI: a base row controller holds the frame, and this class adds a
 * value text child and an edit icon button on top of it. onAwake must run first, since it creates
 * both children that the setters and the layout read. Screen, size and transparency events on the
 * row, plus the hide, disable, timer mode and text scale setters, all re-run update_presentation,
 * which lays out both children for the row's visual style and then reapplies transparency and text
 * colour. In timer mode a click on the row, the value text or the edit icon is reported through
 * onClickComponentCallback.
 */
using System.Collections.Generic;
using UnityEngine;

public class syvelinGui3dEveRowInfoProController : syvelinIGui3dEveRowInfoProController, syvelinIGui3dBaseController
{
    #region Instance variables

    /// <summary>
    /// Base row owning item, text, background and the parent transform for both children.
    /// </summary>
    private syvelinGui3dEveRowProController _baseItem = new syvelinGui3dEveRowProController();
    private syvelinIGui3dTextProController _info;
    private syvelinIGui3dButtonProController _editIcon;
    /// <summary>
    /// Fixed at -0.001 in onAwake; the zHeight property returns only this offset, without the base
    /// row's height.
    /// </summary>
    private float _zHeight;
    private bool _isHide;
    private bool _isDisable;
    private bool _isTimerMode;

    /// <summary>
    /// Reapplied at the end of every layout pass, so a style change keeps the chosen colour.
    /// </summary>
    private Color32 _textColor = Color.white;
    /// <summary>
    /// Only the IconStyle font size uses this factor.
    /// </summary>
    private float _textScaleFactor = 1.0f;
    private syvelinGui3dEveRowSwitchProEvent _onValueChangeCallback;
    private syvelinGui3dEveRowChildComponentProEvent _onClickComponentCallback;
    private syvelinGui3dEveRowProEvent _onClickedCallback;


    #endregion Instance variables

    #region Constructors

    public syvelinGui3dEveRowInfoProController()
    {
    }

    #endregion Constructors

    #region Public properties

    public syvelinGui3dEveRowProController baseItemRow
    {
        get { return _baseItem; }
    }

    public syvelinIGui3dItem item
    {
        get { return _baseItem.item; }
    }

    public syvelinIGui3dMeshText text
    {
        get { return _baseItem.text; }
    }

    public float zHeight { get { return _zHeight; } }

    public bool isFeedbackBarVisible
    {
        get { return _baseItem.isFeedbackBarVisible; }
        set { _baseItem.isFeedbackBarVisible = value; }
    }

    public bool isArrowSubMenuVisible
    {
        get { return _baseItem.isArrowSubMenuVisible; }
        set { _baseItem.isArrowSubMenuVisible = value; }
    }

    public bool IsHide
    {
        get { return _isHide; }
        set
        {
            if (_isHide == value) return;

            _isHide = value;
            // Forwarded to the base row before this class re-lays out its own children.
            _baseItem.IsHide = value;
            update_presentation();
        }
    }

    public bool IsDisable
    {
        get { return _isDisable; }
        set
        {
            // Equal values return early, avoiding a redundant layout pass.
            if (_isDisable == value) return;

            _isDisable = value;
            _baseItem.IsDisable = value;
            update_presentation();
        }
    }

    public bool isTimerMode
    {
        get { return _isTimerMode; }
        set {
            _isTimerMode = value;
            // The edit icon appears only when timer mode is on and the UI is in EditUI edit mode;
            // otherwise it is hidden.
            if (msUtility.editMode == EEditMode.EditUI)
            {
                _editIcon.item.isActive = value;
            }
            else
            {
                _editIcon.item.isActive = false;
            }

            // Re-layout so the text offset makes room for, or takes back, the icon's width.
            update_presentation();
        }
    }

    public syvelinGui3dEveRowSwitchProEvent onValueChangeCallback
    {
        get { return _onValueChangeCallback; }
        set { _onValueChangeCallback = value; }
    }

    public syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback
    {
        get { return _onClickComponentCallback; }
        set { _onClickComponentCallback = value; }
    }

    public Color32 textColor
    {
        get
        {
            return _textColor;
        }
        set
        {
            _textColor = value;
            // Applied at once; needs _info, so only valid after onAwake.
            _info.text.color = _textColor;
            _info.text.Update();
        }
    }

    public syvelinGui3dEveRowProEvent onClickedCallback
    {
        get { return _onClickedCallback; }
        set { _onClickedCallback = value; }
    }

    public void Update()
    {
        update_presentation();
    }

    public float textScaleFactor {
        get { return _textScaleFactor; }
        // Re-lays out so the new font size takes effect.
        set { _textScaleFactor = value; update_presentation(); }
    }

    #endregion Public properties

    #region Public functions

    public void onAwake(MonoBehaviour behaviour)
    {
        // The base row must wake first; its item is the parent and event source for everything
        // below.
        _baseItem.onAwake(behaviour);
        _baseItem.item.onScreenChangedCallback += onScreenChanged;
        _baseItem.item.onLayerChangedCallback += onLayerChanged;
        _baseItem.item.onSizeChangedCallback += onSizeChanged;
        _baseItem.item.onTransparencyCallback += onTransparencyChanged;

        // Row, value text and edit icon each get this same handler, so a click on any of them in
        // timer mode reaches onClickComponentCallback; outside timer mode they do nothing here.
        _baseItem.item.selectionCallbacks.onClickedCallback += delegate(syvelinSelectionManager.SelectionData a)
        {
            if (_isTimerMode)
                if (_onClickComponentCallback != null) _onClickComponentCallback();
        };

        Vector3 depth = new Vector3(0, 0, -0.001f);
        // Value text: clear background, anchored middle right until a non-row style changes the
        // anchor.
        _info = syvelin.Unity.Gui.System.CreateText();
        _info.item.name = "_info";
        _info.text.text = string.Empty;
        _info.item.mesh.color = Color.clear;
        _info.item.transform.parent = _baseItem.item.transform;
        _info.text.anchor = TextAnchor.MiddleRight;
        _info.text.Update();

        _info.item.selectionCallbacks.onClickedCallback += delegate (syvelinSelectionManager.SelectionData a)
        {
            if (_isTimerMode)
                if (_onClickComponentCallback != null) _onClickComponentCallback();
        };

        // Edit icon button drawn from the skin's "edit" icon, hidden until isTimerMode shows it.
        _editIcon = syvelin.Unity.Gui.System.CreateButton();
        _editIcon.item.name = "_editIcon";
        _editIcon.text.text = string.Empty;
        _editIcon.item.mesh.color = Color.white;
        _editIcon.onGfxStateCallback += delegate(syvelinIGui3dButtonProController a, syvelinGui3dButtonProController.EGfxState b)
        {
        };

        _editIcon.item.mesh.texture = syvelin.Unity.Gui.System.skin.icons.texture;
        // The atlas lookup packs the size in x and y and the offset in z and w.
        var offset = syvelin.Unity.Gui.System.skin.icons.Get("edit");
        _editIcon.item.mesh.textureSize = new Vector2(offset.x, offset.y);
        _editIcon.item.mesh.textureOffset = new Vector2(offset.z, offset.w);

        _editIcon.item.transform.parent = _baseItem.item.transform;
        _editIcon.text.Update();
        _editIcon.item.isActive = false;
        _editIcon.item.selectionCallbacks.onClickedCallback += delegate(syvelinSelectionManager.SelectionData oData)
        {
            if (_isTimerMode)
                if (_onClickComponentCallback != null) _onClickComponentCallback();
        };

        // Only the z of depth is kept, as this row's fixed zHeight.
        _zHeight = depth.z;
    }

    public void onDestroy()
    {
        // Only the base row's onDestroy is called; both children hang under its transform.
        _baseItem.onDestroy();
    }

    #endregion Public functions

    #region Private functions

    private void onScreenChanged(float w, float h)
    {
        update_presentation();
    }

    /// <summary>
    /// Copies the row's new layer to the value text and the edit icon.
    /// </summary>
    private void onLayerChanged(GameObject oObj, int previousLayer)
    {
        // Reasign to all the frames
        var layer = oObj.layer;

        _info.item.layer = layer;
        _editIcon.item.layer = layer;
    }

    private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
    {
        update_presentation();
    }

    /// <summary>
    /// Mirrors the row transparency onto both children; when disabled the value is inverted and
    /// scaled, so 0.2 with disableFactor 0.5 gives 0.8 * 0.5 = 0.4.
    /// </summary>
    private void onTransparencyChanged(float transparency)
    {
        float transparencyCalc;
        if (_isDisable)
        {
            transparencyCalc = (1.0f - (transparency)) * (1.0f - syvelin.Unity.Gui.System.skin.disableFactor);

            _info.item.transparency = transparencyCalc;
            _editIcon.item.transparency = transparencyCalc;
        }
        else
        {
            transparencyCalc = transparency;

            _info.item.transparency = transparencyCalc;
            _editIcon.item.transparency = transparencyCalc;
        }
    }

    /// <summary>
    /// Lays out the children for the row's visual style, then reapplies transparency, hide state
    /// and text colour.
    /// </summary>
    private void update_presentation()
    {
        switch (item.eVisualStyle)
        {
            case syvelinGui3dItem.EVisualStyle.RowStyle:

                // Font size comes from the value text's size as it stands before the next line
                // resets it.
                _info.text.fontSize = msUtility.CalculateFontSize(_info.item.size, msUtility.EFontSize.large);
                // Value text takes the right half of the row: a 400 by 60 row gives a 200 by 60
                // text at (200, 0, -0.001).
                _info.item.size = new Vector3(_baseItem.item.size.x / 2, _baseItem.item.size.y);

                _info.item.transform.localPosition = new Vector3((_baseItem.item.size.x - _info.item.size.x),
                    -(_baseItem.item.size.y - _info.item.size.y) / 2,
                    -0.001f);

                _editIcon.item.size = msUtility.CalculateComponentSize(_baseItem.item.size.x, 1);

                // Edit icon is pinned to the row's right edge and vertically centred by the
                // half-difference rule.
                _editIcon.item.transform.localPosition = new Vector3(_baseItem.item.size.x - _editIcon.item.size.x,
                    -(_baseItem.item.size.y - _editIcon.item.size.y) / 2,
                    -0.01f);

                _editIcon.item.mesh.scale = msUtility.CalculateScale(_editIcon.item.size, 0.6f);
                _editIcon.item.mesh.Update();
                _editIcon.Update();

                _baseItem.item.isInteractive = true;
                _info.item.isInteractive = true;

                // Text is pulled left by a third of the row height, plus the icon's width when the
                // icon is shown, so it does not run under the icon.
                if (_editIcon.item.isActive)
                    _info.text.offset = new Vector3(-(msUtility.CalculateHeightRow()) / 3.0f - _editIcon.item.size.x, 0);
                else
                    _info.text.offset = new Vector3(-(msUtility.CalculateHeightRow()) / 3.0f, 0);
                _info.text.overflow = false;

                if (_baseItem.boldText)
                    _info.text.fontStyle = FontStyle.Bold;
                else
                    _info.text.fontStyle = FontStyle.Normal;

                _info.text.Update();

                _info.item.isInteractive = true;


                // The overflow scale compares the value text's width with the full row width.
                List<float> textSizes = new List<float>();
                textSizes.Add(_info.item.size.x);
                _baseItem.overflowScale = msUtility.TextOverFlowScale(textSizes, _baseItem.item.size.x);

                _baseItem.text.Update();

                break;

            case syvelinGui3dItem.EVisualStyle.IconStyle:
                _editIcon.item.size = msUtility.CalculateComponentSize(_baseItem.item.size.x, 1);

                _editIcon.item.transform.localPosition = new Vector3(_baseItem.item.size.x - _editIcon.item.size.x,
                    -(_baseItem.item.size.y - _editIcon.item.size.y) / 2,
                    -0.01f);

                _editIcon.item.mesh.scale = msUtility.CalculateScale(_editIcon.item.size, 0.6f);
                _editIcon.item.mesh.Update();
                _editIcon.Update();

                // In IconStyle the row accepts input only in timer mode; the value text ends up
                // non-interactive a few lines below.
                _baseItem.item.isInteractive = _isTimerMode;
                _info.item.isInteractive = _isTimerMode;

                // Font size scales with the system font size: 30 divided by 2.5 with factor 1
                // gives 12.
                _info.text.fontSize = syvelinGui3dSystem.fontSize / 2.5f * _textScaleFactor;
                _info.item.size = new Vector3(_baseItem.item.size.x, _baseItem.item.size.y);

                _info.item.transform.localPosition = new Vector3((_baseItem.item.size.x - _info.item.size.x)/2,
                    -(_baseItem.item.size.y - _info.item.size.y) / 2,
                    -0.001f);

                // This anchor persists, since RowStyle does not set it back to MiddleRight.
                _info.text.anchor = TextAnchor.UpperLeft;

                if (_editIcon.item.isActive)
                    _info.text.offset = new Vector3(-_editIcon.item.size.x, 0);
                else
                    _info.text.offset = new Vector3(0, 0);

                // IconStyle alone lets the text overflow its box.
                _info.text.overflow = true;

                if (_baseItem.boldText)
                    _info.text.fontStyle = FontStyle.Bold;
                else
                    _info.text.fontStyle = FontStyle.Normal;

                _info.text.Update();

                _info.item.isInteractive = false;

                // Icon and summary styles drop the row background and refresh the base row.
                _baseItem.withoutBackground = true;
                _baseItem.Update();

                break;

            case syvelinGui3dItem.EVisualStyle.SummaryStyle:

                _editIcon.item.size = msUtility.CalculateComponentSize(_baseItem.item.size.x, 1);

                _editIcon.item.transform.localPosition = new Vector3(_baseItem.item.size.x - _editIcon.item.size.x,
                    -(_baseItem.item.size.y - _editIcon.item.size.y) / 2,
                    -0.01f);

                _editIcon.item.mesh.scale = msUtility.CalculateScale(_editIcon.item.size, 0.6f);
                _editIcon.item.mesh.Update();
                _editIcon.Update();

                _baseItem.item.isInteractive = true;
                _info.item.isInteractive = true;

                // As in RowStyle, font size is taken from the value text's size before the resize
                // below.
                _info.text.fontSize = msUtility.CalculateFontSize(_info.item.size, msUtility.EFontSize.large);
                _info.item.size = new Vector3(_baseItem.item.size.x, _baseItem.item.size.y);

                _info.item.transform.localPosition = new Vector3((_baseItem.item.size.x - _info.item.size.x) / 2,
                    -(_baseItem.item.size.y - _info.item.size.y) / 2,
                    -0.001f);

                _info.text.anchor = TextAnchor.UpperLeft;

                if (_editIcon.item.isActive)
                    _info.text.offset = new Vector3(-_editIcon.item.size.x, 0);
                else
                    _info.text.offset = new Vector3(0, 0);

                _info.text.overflow = false;

                if (_baseItem.boldText)
                    _info.text.fontStyle = FontStyle.Bold;
                else
                    _info.text.fontStyle = FontStyle.Normal;

                _info.text.Update();

                _info.item.isInteractive = false;

                _baseItem.withoutBackground = true;
                _baseItem.Update();

                break;
        }


        // Disabled rows apply the inverted formula to the row's transparency; otherwise the text
        // item copies it.
        if (_isDisable)
            _info.item.transparency = (1.0f - (_baseItem.item.transparency)) * (1.0f - syvelin.Unity.Gui.System.skin.disableFactor);
        else
            _info.item.transparency = _baseItem.item.transparency;

        // Hiding forces the value item fully transparent; when shown, the text's own transparency
        // is reset to 0.
        if (_isHide)
            _info.item.transparency = 1.0f;
        else
            _info.text.transparency = 0.0f;

        _info.text.color = _textColor;
        _info.text.Update();
    }

    /// <summary>
    /// Writes the shown value without a layout pass; needs onAwake first.
    /// </summary>
    public void SetValue(string newValue)
    {
        _info.text.text = newValue;
        _info.text.Update();
    }

    /// <summary>
    /// Returns the text as last set, or empty before any SetValue.
    /// </summary>
    public string GetValue()
    {
        return _info.text.text;
    }

    #endregion Private functions
}
