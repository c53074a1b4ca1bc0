/*
 * Drives a row that shows a coloured info text beside the base row's label, plus an edit button
 * that appears only in timer mode while msUtility.editMode is EditUI. onAwake builds both children
 * under the row item and subscribes to the row's screen, size, layer and transparency events, so
 * update_presentation reruns on resize and the children follow the row's layer and fade.
 * update_presentation places the text and icon per visual style: RowStyle puts the text in the
 * right half, IconStyle and SummaryStyle stretch it over the whole row. In timer mode, clicks on
 * the row, the text or the icon are forwarded to onClickComponentCallback. SetText and SetColor
 * change the info text, and SetText can lock the font size of both labels.
 */
using System.Collections.Generic;
using UnityEngine;
using syvelin.Unity.Gui;
using EGfxState = syvelin.Unity.Gui.syvelinGui3dButtonProController.EGfxState;
using Event = syvelin.Unity.Gui.syvelinGui3dButtonProGfxEvent;

public class syvelinGui3dEveRowInfoColorTextProController : syvelinIGui3dEveRowInfoColorTextProController, syvelinIGui3dBaseController
{
    // PRIVATE MEMBERS
    //

    private syvelinGui3dEveRowProController _baseItem = new syvelinGui3dEveRowProController();

    private syvelinIGui3dTextProController _infoColorText;
    private syvelinIGui3dButtonProController _editIcon;

    private float _zHeight;
    /// <summary>
    /// Set by SetText when a font size is given; after that RowStyle and SummaryStyle stop
    /// recomputing the info text font size.
    /// </summary>
    private bool _customSize = false;

    /// <summary>
    /// Negative means automatic, so RowStyle offsets the info text itself; zero or more is applied
    /// as the base label's x offset instead.
    /// </summary>
    private float _textXOffest = -1.0f;

    private syvelinGui3dEveRowInfoColorTextProEvent _onValueChangeCallback;
    private syvelinGui3dEveRowChildComponentProEvent _onClickComponentCallback;

    private bool _isHide;
    private bool _isDisable;

    private bool _isTimerMode;

    /// <summary>
    /// Multiplies only the IconStyle font size; the setter does not relayout, so a later Update is
    /// needed to see it.
    /// </summary>
    private float _textScaleFactor = 1.0f;

    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //

    public syvelinGui3dEveRowInfoColorTextProController()
    {
    }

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

    public float zHeight
    {
        get { return _zHeight; }
    }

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

    public syvelinGui3dEveRowInfoColorTextProEvent onValueChangeCallback
    {
        get { return _onValueChangeCallback; }
        set { _onValueChangeCallback = value; }
    }

    public syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback
    {
        get { return _onClickComponentCallback; }
        set { _onClickComponentCallback = value; }
    }

    public syvelinIGui3dTextProController infoText
    {
        get { return _infoColorText; }
    }

    public float textXOffest
    {
        get { return _textXOffest; }
        set { _textXOffest = value; }
    }

    public void Update()
    {
        update_presentation();
    }

    public bool IsHide
    {
        get { return _isHide; }
        set
        {
            if (_isHide != value)
            {
                _isHide = value;
                _baseItem.IsHide = value;
                update_presentation();
            }
        }
    }

    public bool IsDisable
    {
        get { return _isDisable; }
        set
        {
            if (_isDisable != value)
            {
                _isDisable = value;
                _baseItem.IsDisable = value;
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
            // The edit icon shows only when timer mode is on and msUtility.editMode is EditUI; the
            // relayout then shifts the info text clear of it.
            if (msUtility.editMode == EEditMode.EditUI)
                _editIcon.item.isActive = value;
            else
                _editIcon.item.isActive = false;
            update_presentation();
        }
    }

    public float textScaleFactor
    {
        get { return _textScaleFactor; }
        set { _textScaleFactor = value; }
    }

    public void onAwake(MonoBehaviour behaviour)
    {
        _baseItem.onAwake(behaviour);

        _baseItem.item.onScreenChangedCallback += onScreenChanged;
        _baseItem.item.onLayerChangedCallback += onLayerChanged;
        _baseItem.item.onSizeChangedCallback += onSizeChanged;
        _baseItem.item.onTransparencyCallback += onTransparencyChanged;

        // The row, the info text and the edit icon each forward clicks to
        // onClickComponentCallback, and only while in timer mode.
        _baseItem.item.selectionCallbacks.onClickedCallback += (syvelinSelectionManager.SelectionData data) =>
        {
            if (_isTimerMode && _onClickComponentCallback != null)
                _onClickComponentCallback.Invoke();
        };

        // Only z is kept, stored as zHeight -0.001.
        Vector3 offset = new Vector3(0, 0, -0.001f);

        // INFO COLOR TEXT
        //
        _infoColorText = syvelinGui3dSystem.CreateText();
        _infoColorText.item.name = "_infoColorText";
        _infoColorText.text.text = "textInfoColor";
        _infoColorText.item.mesh.color = Color.clear;
        _infoColorText.text.color = syvelinGui3dSystem.skin.textColor;
        _infoColorText.item.transform.parent = _baseItem.item.transform;
        _infoColorText.text.anchor = TextAnchor.MiddleRight;
        _infoColorText.Update();

        _infoColorText.item.selectionCallbacks.onClickedCallback += (syvelinSelectionManager.SelectionData data) =>
        {
            if (_isTimerMode && _onClickComponentCallback != null)
                _onClickComponentCallback.Invoke();
        };
        //
        // ENDOF "INFO COLOR TEXT"

        // EDIT ICON
        //
        _editIcon = syvelinGui3dSystem.CreateButton();
        _editIcon.item.name = "_editIcon";
        _editIcon.text.text = string.Empty;
        _editIcon.item.mesh.color = Color.white;
        _editIcon.onGfxStateCallback += (syvelinIGui3dButtonProController button, EGfxState state) =>
        {

        };

        _editIcon.item.mesh.texture = syvelinGui3dSystem.skin.icons.texture;


        // The edit icon's atlas entry packs the texture size in x and y and the offset in z and w.
        var rt = syvelinGui3dSystem.skin.icons.Get("edit");

        _editIcon.item.mesh.textureSize = new Vector2(rt.x, rt.y);
        _editIcon.item.mesh.textureOffset = new Vector2(rt.z, rt.w);
        _editIcon.item.transform.parent = _baseItem.item.transform;
        _editIcon.text.Update();
        // Starts hidden; only the isTimerMode setter shows it.
        _editIcon.item.isActive = false;

        _editIcon.item.selectionCallbacks.onClickedCallback += (data) =>
        {
            if (_isTimerMode && _onClickComponentCallback != null)
                _onClickComponentCallback.Invoke();
        };
        //
        // ENDOF "EDIT ICON"

        _zHeight = offset.z;
    }

    public void onDestroy()
    {
        _baseItem.onDestroy();
    }

    private void onScreenChanged(float w, float h)
    {
        update_presentation();
    }

    private void onLayerChanged(GameObject oObj, int previousLayer)
    {
        // Children copy the layer of the object that raised the event.
        _infoColorText.item.layer = _editIcon.item.layer = oObj.layer;
    }

    private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
    {
        update_presentation();
    }

    private void onTransparencyChanged(float transparency)
    {
        // Disabled fade is (1 - t) * (1 - disableFactor): t 0 with disableFactor 0.5 gives 0.5.
        if (_isDisable)
        {
            float t = (1 - transparency) * (1f - syvelinGui3dSystem.skin.disableFactor);
            _infoColorText.item.transparency = _editIcon.item.transparency = t;
        }
        else
            _infoColorText.item.transparency = _editIcon.item.transparency = transparency;
    }

    /// <summary>
    /// Lays out the info text and edit icon for the current style, then applies disable and hide to
    /// the info text's transparency.
    /// </summary>
    private void update_presentation()
    {
        switch (item.eVisualStyle)
        {
            case syvelinGui3dItem.EVisualStyle.RowStyle:
            {
                // In every style the edit icon gets a component size from the row width, sits at x
                // = row width - icon width, centred vertically 0.01 along -z, and its mesh scale
                // comes from CalculateScale with 0.6.
                _editIcon.item.size = msUtility.CalculateComponentSize(_baseItem.item.size.x, 1);
                _editIcon.item.transform.localPosition = new Vector3(_baseItem.item.size.x - _editIcon.item.size.x, -(_baseItem.item.size.y - _editIcon.item.size.y) / 2f, -0.01f);

                _editIcon.item.mesh.scale = msUtility.CalculateScale(_editIcon.item.size, 0.6f);
                _editIcon.item.mesh.Update();
                _editIcon.Update();
                _baseItem.item.isInteractive = true;
                _infoColorText.item.isInteractive = true;

                _baseItem.overflowScale = Vector3.one * .5f;

                // A fixed _textXOffest moves only the base label and leaves the info text's
                // previous offset; otherwise the info text is pulled left by a third of the row
                // height, plus the icon width when shown. With row height 0.3 and icon width 0.1
                // that gives -0.1 - 0.1 = -0.2.
                if (_textXOffest >= 0)
                {
                    _baseItem.text.offset = new Vector3(_textXOffest, 0);
                    _baseItem.text.Update();
                }
                else
                {
                    if (_editIcon.item.isActive)
                        _infoColorText.text.offset = new Vector3(-1 * msUtility.CalculateHeightRow() / 3f - _editIcon.item.size.x, 0);
                    else
                        _infoColorText.text.offset = new Vector3(-1 * msUtility.CalculateHeightRow() / 3f, 0);
                }
                _baseItem.text.Update();

                // Font size is 0.3 of the row height unless SetText locked it.
                if (!_customSize)
                    _infoColorText.text.fontSize = msUtility.CalculateHeightRow() * .3f;

                // The info text takes the right half of the row, right-aligned, centred vertically
                // at 0.001 along -z, and may not overflow.
                _infoColorText.item.size = new Vector3(_baseItem.item.size.x / 2f, _baseItem.item.size.y);
                _infoColorText.item.transform.localPosition = new Vector3(_baseItem.item.size.x - _infoColorText.item.size.x, -(_baseItem.item.size.y - _infoColorText.item.size.y) / 2f, -0.001f);

                _infoColorText.text.overflow = false;
                _infoColorText.text.anchor = TextAnchor.MiddleRight;

                if (_baseItem.boldText)
                    _infoColorText.text.fontStyle = FontStyle.Bold;
                else
                    _infoColorText.text.fontStyle = FontStyle.Normal;

                _infoColorText.text.Update();

                // The label offset and info text width go to TextOverFlowScale with the row width,
                // and the result becomes overflowScale before the label refresh.
                List<float> values = new List<float>();
                values.Add(_baseItem.text.offset.x);
                values.Add(_infoColorText.item.size.x);
                _baseItem.overflowScale = msUtility.TextOverFlowScale(values, _baseItem.item.size.x);
                _baseItem.text.Update();

            }break;
            case syvelinGui3dItem.EVisualStyle.IconStyle:
            {
                _editIcon.item.size = msUtility.CalculateComponentSize(_baseItem.item.size.x, 1);
                _editIcon.item.transform.localPosition = new Vector3(_baseItem.item.size.x - _editIcon.item.size.x, -(_baseItem.item.size.y - _editIcon.item.size.y) / 2f, -0.01f);

                _editIcon.item.mesh.scale = msUtility.CalculateScale(_editIcon.item.size, 0.6f);
                _editIcon.item.mesh.Update();
                _editIcon.Update();
                // IconStyle: the row and text take input only in timer mode, and the row is drawn
                // without background.
                _baseItem.item.isInteractive = _isTimerMode;
                _infoColorText.item.isInteractive = _isTimerMode;

                _baseItem.withoutBackground = true;

                _infoColorText.item.size = new Vector3(_baseItem.item.size.x, _baseItem.item.size.y);
                // The info text spans the whole row, anchored upper-left and allowed to overflow,
                // shifted left by the icon width when the icon is shown.
                _infoColorText.item.transform.localPosition = new Vector3((_baseItem.item.size.x - _infoColorText.item.size.x) / 2f, -(_baseItem.item.size.y - _infoColorText.item.size.y) / 2f, -0.001f);

                if (_editIcon.item.isActive)
                    _infoColorText.text.offset = new Vector3(-1 * _editIcon.item.size.x, 0);
                else
                    _infoColorText.text.offset = new Vector3(0, 0);


                _infoColorText.text.anchor = TextAnchor.UpperLeft;
                _infoColorText.text.overflow = true;
                if (_baseItem.boldText)
                    _infoColorText.text.fontStyle = FontStyle.Bold;
                else
                    _infoColorText.text.fontStyle = FontStyle.Normal;


                // This size ignores _customSize: fontSize / 2.5 * _textScaleFactor, so 10 with
                // factor 1.2 gives 4.8.
                _infoColorText.text.fontSize = syvelinGui3dSystem.fontSize / 2.5f * _textScaleFactor;

                _infoColorText.text.Update();
            } break;
            case syvelinGui3dItem.EVisualStyle.SummaryStyle:
            {
                _editIcon.item.size = msUtility.CalculateComponentSize(_baseItem.item.size.x, 1);
                _editIcon.item.transform.localPosition = new Vector3(_baseItem.item.size.x - _editIcon.item.size.x, -(_baseItem.item.size.y - _editIcon.item.size.y) / 2f, -0.01f);

                _editIcon.item.mesh.scale = msUtility.CalculateScale(_editIcon.item.size, 0.6f);
                _editIcon.item.mesh.Update();
                _editIcon.Update();
                // SummaryStyle: like IconStyle but always interactive, using the row-height font
                // rule and no overflow.
                _baseItem.item.isInteractive = true;
                _infoColorText.item.isInteractive = true;

                _baseItem.withoutBackground = true;

                if (!_customSize)
                    _infoColorText.text.fontSize = msUtility.CalculateHeightRow() * .3f;

                _infoColorText.item.size = new Vector3(_baseItem.item.size.x, _baseItem.item.size.y);
                _infoColorText.item.transform.localPosition = new Vector3((_baseItem.item.size.x - _infoColorText.item.size.x) / 2f, -(_baseItem.item.size.y - _infoColorText.item.size.y) / 2f, -0.001f);

                if (_editIcon.item.isActive)
                    _infoColorText.text.offset = new Vector3(-1 * _editIcon.item.size.x, 0);
                else
                    _infoColorText.text.offset = new Vector3(0, 0);
                _infoColorText.text.anchor = TextAnchor.UpperLeft;
                _infoColorText.text.overflow = false;
                if (_baseItem.boldText)
                    _infoColorText.text.fontStyle = FontStyle.Bold;
                else
                    _infoColorText.text.fontStyle = FontStyle.Normal;
                _infoColorText.text.Update();

            } break;
        }

        // Same disable fade as onTransparencyChanged; a hidden row then overrides it with full
        // transparency 1.
        if (_isDisable)
        {
            _infoColorText.item.transparency = (1 - _baseItem.item.transparency) * (1f - syvelinGui3dSystem.skin.disableFactor);
        }
        else
        {
            _infoColorText.item.transparency = _baseItem.item.transparency;
        }

        if (_isHide)
        {
            _infoColorText.item.transparency = 1f;
        }

    }


    public void SetColor(Color newColor)
    {
        _infoColorText.text.color = newColor;
        _infoColorText.text.Update();
    }

    /// <summary>
    /// A fontText of -1 keeps the current sizes; any other value goes to both the info text and the
    /// base label, sets customFont on the base row and _customSize here, so RowStyle and
    /// SummaryStyle stop recomputing the info text size.
    /// </summary>
    public void SetText(string newText, float fontText = -1)
    {

        if (fontText != -1)
        {
            _baseItem.customFont = true;
            _customSize = true;
            _infoColorText.text.fontSize = fontText;
            _baseItem.text.fontSize = fontText;
            _infoColorText.text.Update();
            _baseItem.text.Update();
        }

        _infoColorText.text.text = newText;
        _infoColorText.text.Update(); //Actualizo el texto del texto informativo

        update_presentation(); //Actualizo la info del texto informativo    
    }



    //
    // ENDOF "PUBLIC FUNCTIONS"
}
