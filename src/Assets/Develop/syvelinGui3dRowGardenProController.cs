/*
 * A garden schedule row: it wraps a base row item and, in onAwake, creates a zone dropdown, time
 * text, day letters, an enable switch, a manual toggle and an options image, all parented to the
 * base item. update_presentation lays these children out from the base item's size and row height,
 * and it runs on Update, on screen and size changes, and after data or icon changes. Clicking the
 * time or the days opens a date-time picker, and on OK its offset and day mask are copied into
 * currentOffset and _currentDaysMask, which GetData packs into a GardenModel and SetData restores.
 * Left and right gestures slide the row by one row height to show or hide the options image,
 * tracked by isHide and isOnAnimation. onAwake must run before any property or method here, since
 * they all dereference the children it creates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class syvelinGui3dRowGardenProController : syvelinIGui3dRowGardenProController, syvelinIGui3dBaseController {

    /// <summary>
    /// Uppercase short day names, Monday first and Sunday last; update_gfx_days reads one character
    /// per day, so character i goes with mask bit i.
    /// </summary>
    string _daysNames = string.Empty;
    /// <summary>
    /// Rich-text colour placed around the letters of selected days; days not selected keep the
    /// text's disabled colour.
    /// </summary>
    string _editRichTextColor = "#FFFFFFFF";
    /// <summary>
    /// Duration chosen in the picker; GetData returns it and SetData replaces it.
    /// </summary>
    TimeSpan currentOffset = TimeSpan.Zero;
    syvelinIGui3dDropDownProController _zoneSelector;
    syvelinIGui3dEveDateTimePickerProController _dateTimePicker;
    syvelinIGui3dTextProController _time;
    syvelinIGui3dTextProController _textDays;
    syvelinIGui3dButtonProController _itemDisable;
    syvelinIGui3dButtonProController _manualEnable;
    syvelinIGui3dEveImageProController _optionsArrow;
    /// <summary>
    /// Day bitmask with bit 0 for Monday through bit 6 for Sunday, matching the order of
    /// _daysNames; it is seeded with today in onAwake.
    /// </summary>
    int _currentDaysMask;

    /// <summary>
    /// isOnAnimation is true while a Show or Hide slide runs; isHide is true while the row sits at
    /// its rest position with the options image pushed off the right edge.
    /// </summary>
    bool isOnAnimation = false;
    bool isHide = true;
    /// <summary>
    /// Extra depth added to the base item's zHeight; onAwake sets it to the base zHeight minus
    /// 0.001.
    /// </summary>
    float _zHeight;

    /// <summary>
    /// Supplies item, text and zHeight; every child widget is parented to its transform.
    /// </summary>
    syvelinGui3dEveRowProController _baseItem = new syvelinGui3dEveRowProController();

    syvelinGui3dRowGardenProControllerEvent _onOptionClicked;
    syvelinGui3dRowGardenProControllerEvent _onManualStateStateChange;
    syvelinGui3dRowGardenProControllerEvent _onZoneChange;
    /// <summary>
    /// Only the values are put into the dropdown, in the dictionary's enumeration order, so
    /// selectedZone is a position in that order and not a key.
    /// </summary>
    Dictionary<string, string> _zones;
    bool _manualState;

    #region syvelinIGui3dBaseController

    public syvelinIGui3dItem item { get { return _baseItem.item; } }
    public syvelinIGui3dMeshText text { get { return _baseItem.text; } }
    /// <summary>
    /// The value is base plus _zHeight, which comes to twice the base minus 0.001: a base of 0.01
    /// gives 0.019.
    /// </summary>
    public float zHeight { get { return _baseItem.zHeight + _zHeight; } }

    #endregion

    #region syvelinIGui3dRowGardenProController

    public syvelinGui3dRowGardenProControllerEvent onOptionClicked {
        get { return _onOptionClicked; }
        set { _onOptionClicked = value; }
    }

    public syvelinGui3dRowGardenProControllerEvent onManualStateStateChange {
        get { return _onManualStateStateChange; }
        set { _onManualStateStateChange = value; }
    }

    public syvelinGui3dRowGardenProControllerEvent onZoneChange {
        get { return _onZoneChange; }
        set { _onZoneChange = value; }
    }

    /// <summary>
    /// Rebuilds the dropdown from the values and selects the first entry. A null value is stored
    /// first and then throws at value.Values.
    /// </summary>
    public Dictionary<string, string> zones
    {
        get { return _zones; }
        set
        {
            _zones = value;
            _zoneSelector.ClearAllItems();

            foreach (string str in value.Values)
            {
                _zoneSelector.AddItem(str);
            }

            _zoneSelector.selectedItem = 0;
            _zoneSelector.Update();
        }
    }
    /// <summary>
    /// An index into the dropdown list, not a zone key.
    /// </summary>
    public int selectedZone { get { return _zoneSelector.selectedItem; } }

    /// <summary>
    /// Sets the toggle's look without raising onManualStateStateChange; SetManualState does the
    /// same work.
    /// </summary>
    public bool manualState {
        get { return _manualState; }
        set {
            _manualState = value;
            _manualEnable.selected = value;
            _manualEnable.Update();
        }
    }

    #endregion

    /// <summary>
    /// update_presentation also slides an open row closed unless a slide is already running.
    /// </summary>
    public void Update() {
        _baseItem.Update();
        update_presentation();
    }

    public void onAwake(MonoBehaviour behaviour) {
        // Maps DayOfWeek to a Monday-first bit: Wednesday is 3, (3+6)%7 = 2, so the mask is 4;
        // Sunday is 0, 6%7 = 6, so the mask is 64.
        int offset = (int)DateTime.Now.DayOfWeek + 6;
        _currentDaysMask = (1 << (offset % 7));
        // The base item must exist before item and text are used below.
        _baseItem.onAwake(behaviour);
        // These subscriptions come before any child is created, so the layer and transparency
        // handlers check each child for null.
        item.onScreenChangedCallback += onScreenChanged;
        item.onLayerChangedCallback += onLayerChanged;
        item.onSizeChangedCallback += onSizeChanged;
        item.onTransparencyCallback += onTransparencyChanged;
        item.isGesturable = true;
        // Gestures act only in row style: a left swipe slides the row open and a right swipe
        // slides it closed, and each is ignored if the row is already in that state.
        item.onGestureCallback += (sender, eGesture) => {
            if (item.eVisualStyle == syvelinGui3dItem.EVisualStyle.RowStyle) {
                if (eGesture == syvelinGestureCallbacks.EGesture.Left) {
                    if (isHide) { Show(); }
                } else if (eGesture == syvelinGestureCallbacks.EGesture.Right) {
                    if (!isHide) { Hide(); }
                }
            }
        };

        _zoneSelector = syvelin.Unity.Gui.System.CreateDropDown();
        _zoneSelector.item.transform.parent = _baseItem.item.transform;
        _zoneSelector.item.name = "_zoneSelector";
        _zoneSelector.item.mesh.cornerMask = 15;
        _zoneSelector.item.mesh.cornerRadius = 0.01f;
        _zoneSelector.item.mesh.cornerResolution = 10;
        _zoneSelector.item.mesh.Update();
        _zoneSelector.item.mesh.texture = null;
        _zoneSelector.keepIcon = false;
        _zoneSelector.keepText = true;
        _zoneSelector.Update();
        // Raises onZoneChange with this row; listeners read the new index through selectedZone.
        _zoneSelector.onSelectionChangedCallback += (a) => {
            if (_onZoneChange != null) { _onZoneChange(this); } ;        
        };


        // Shows a placeholder until SetData or the picker writes a duration; its background is
        // cleared, and a click opens the picker.
        _time = syvelin.Unity.Gui.System.CreateText();
        _time.item.transform.parent = _baseItem.item.transform;
        _time.item.name = "_time";
        _time.text.text = "mm:ss";
        _time.text.Update();
        _time.item.mesh.color = Color.clear;
        _time.item.mesh.Update();
        _time.item.selectionCallbacks.onClickedCallback += (a) => {
            openTimePicker();
        };

        // Moves element 0 of the short-day array to the end, so a list that starts with Sunday
        // becomes Monday to Sunday.
        string[] days = syvelin.Unity.Gui.System.GetShortDays();
        for (int i=1; i < days.Length; ++i) {
            _daysNames += days[i].ToUpper();
        }
        _daysNames += days[0].ToUpper();
        _textDays = syvelin.Unity.Gui.System.CreateText();
        _textDays.item.name = "_textDays";
        _textDays.text.text = _daysNames;
        _textDays.text.anchor = TextAnchor.MiddleCenter;
        _textDays.text.color = syvelin.Unity.Gui.System.skin.textDisabledColor;
        _textDays.text.lineSpacing = 0.8f;
        _textDays.item.transform.parent = _baseItem.item.transform;
        // Rich text lets update_gfx_days colour single letters with color tags.
        _textDays.text.richText = true;
        _textDays.text.overflow = true;
        _textDays.text.Update();
        _textDays.item.mesh.color = Color.clear;
        _textDays.item.mesh.Update();
        _textDays.item.selectionCallbacks.onClickedCallback += (a) => {
            openTimePicker();
        };


        // Enable switch; its selected state is what GetData returns as enabled, and it starts
        // selected.
        _itemDisable = syvelin.Unity.Gui.System.CreateButton();
        _itemDisable.item.gameObject.name = "_itemDisable";
        _itemDisable.item.gameObject.transform.parent = _baseItem.item.transform;
        _itemDisable.label = string.Empty;
        _itemDisable.toggle = true;
        _itemDisable.selected = true;
        _itemDisable.item.mesh.texture = syvelin.Unity.Gui.System.skin.icons.texture;
        // Icon atlas entries hold the size in x,y and the offset in z,w.
        Vector4 trasn = syvelin.Unity.Gui.System.skin.icons.Get("switch_off");
        _itemDisable.item.mesh.textureSize = new Vector2(trasn.x, trasn.y);
        _itemDisable.item.mesh.textureOffset = new Vector2(trasn.z, trasn.w);
        _itemDisable.item.mesh.color = Color.white;
        // Swaps between the on and off sprites and tints the switch with the selection colour when
        // it is selected.
        _itemDisable.onGfxStateCallback += (sender, eGfxState) => {
            switch(eGfxState) {
                case syvelinGui3dButtonProController.EGfxState.Selected: {
                    trasn = syvelin.Unity.Gui.System.skin.icons.Get("switch_on");
                    _itemDisable.item.mesh.textureSize = new Vector2(trasn.x, trasn.y);
                    _itemDisable.item.mesh.textureOffset = new Vector2(trasn.z, trasn.w);
                    _itemDisable.item.mesh.color = syvelin.Unity.Gui.System.skin.eveSelectionColor;
                }
                break;
                default: {
                    trasn = syvelin.Unity.Gui.System.skin.icons.Get("switch_off");
                    _itemDisable.item.mesh.textureSize = new Vector2(trasn.x, trasn.y);
                    _itemDisable.item.mesh.textureOffset = new Vector2(trasn.z, trasn.w);
                    _itemDisable.item.mesh.color = Color.white;
                }
                break;
            }
        };

        _manualEnable = syvelin.Unity.Gui.System.CreateButton();
        _manualEnable.item.gameObject.name = "_manualEnable";
        _manualEnable.item.gameObject.transform.parent = _baseItem.item.transform;
        _manualEnable.label = string.Empty;
        _manualEnable.toggle = true;
        _manualEnable.selected = false;
        _manualEnable.item.mesh.texture = syvelin.Unity.Gui.System.skin.itemBackgroundTexture;
        _manualEnable.onGfxStateCallback += (sender, eGfxState) => {
            switch (eGfxState)
            {
                case syvelinGui3dButtonProController.EGfxState.Selected:
                    {
                        _manualEnable.item.mesh.color = syvelin.Unity.Gui.System.skin.eveSelectionColor;
                    }
                    break;
                default:
                    {
                        _manualEnable.item.mesh.color = Color.white;
                    }
                    break;
            }
        };
        // Flips _manualState on its own, apart from the button's selected flag, and then tells the
        // listener.
        _manualEnable.onClickedCallback += (a) => {
            _manualState = !_manualState;
            if (_onManualStateStateChange != null) { _onManualStateStateChange(this); };
        };

        // Sits just past the right edge of the row (see update_presentation) and comes into view
        // when Show slides the row left by one row height; a click raises onOptionClicked.
        _optionsArrow = msFactory.CreateImage();
        _optionsArrow.item.gameObject.name = "_optionsArrow";
        _optionsArrow.item.gameObject.transform.parent = _baseItem.item.transform;
        _optionsArrow.text.text = string.Empty;
        _optionsArrow.text.Update();
        _optionsArrow.item.mesh.texture = null;
        _optionsArrow.item.mesh.color = Color.red;
        _optionsArrow.item.mesh.Update();
        _optionsArrow.onClickedCallback += (sender, buttonId) => {
            if (_onOptionClicked != null) { _onOptionClicked(this); };
        };

        text.anchor = TextAnchor.MiddleLeft;
        text.text = string.Empty;
        text.Update();

        // Works out _zHeight just below the base depth; only z of the vector is used.
        Vector3 zero = Vector3.zero;
        zero.z = _baseItem.zHeight + (-0.001f);
        _zHeight = zero.z;
    }

    /// <summary>
    /// The picker is the only child not parented to the base item here, so it is destroyed
    /// explicitly before the base item is.
    /// </summary>
    public void onDestroy() {

        if (_dateTimePicker != null) {
            UnityEngine.Object.Destroy(_dateTimePicker.item.gameObject);
            _dateTimePicker = null;
        }
        _baseItem.onDestroy();
    }

    #region private

    void onScreenChanged(float w, float h) {
        update_presentation();
    }

    /// <summary>
    /// Keeps every child, including an open picker, on the row's render layer.
    /// </summary>
    void onLayerChanged(GameObject oObj, int previousLayer) {
        if (_zoneSelector != null) { _zoneSelector.item.layer = oObj.layer; }
        if (_dateTimePicker != null) { _dateTimePicker.item.layer = oObj.layer; }
        if (_time != null) { _time.item.layer = oObj.layer; }
        if (_textDays != null) { _textDays.item.layer = oObj.layer; }
        if (_itemDisable != null) { _itemDisable.item.layer = oObj.layer; }
        if (_optionsArrow != null) { _optionsArrow.item.layer = oObj.layer; }
        if (_manualEnable != null) { _manualEnable.item.layer = oObj.layer; }
    }

    void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) {
        update_presentation();
    }

    /// <summary>
    /// Passes the row's transparency on to every existing child.
    /// </summary>
    void onTransparencyChanged(float transparency)
    {
        if (_zoneSelector != null) { _zoneSelector.item.transparency = transparency; }
        if (_dateTimePicker != null) { _dateTimePicker.item.transparency = transparency; }
        if (_time != null) { _time.item.transparency = transparency; }
        if (_textDays != null) { _textDays.item.transparency = transparency; }
        if (_itemDisable != null) { _itemDisable.item.transparency = transparency; }
        if (_optionsArrow != null) { _optionsArrow.item.transparency = transparency; }
        if (_manualEnable != null) { _manualEnable.item.transparency = transparency; }
    }

    void onGfxState(syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState) {
    }

    /// <summary>
    /// Closes an open row first, so a resize or refresh never leaves it offset.
    /// </summary>
    void update_presentation() {
        if(!isHide && !isOnAnimation) {
            Hide ();
        }
        // The zone selector, time and days each take 30% of the row width and half its height. The
        // zone selector starts a quarter row height in from the left, the time sits to its right,
        // and the days sit just below the time.
        _zoneSelector.item.size = new Vector3(_baseItem.item.size.x * 0.3f, _baseItem.item.size.y / 2.0f);
        _zoneSelector.item.transform.localPosition = new Vector3((msUtility.CalculateHeightRow(0f) / 4.0f),  -(_baseItem.item.size.y - _zoneSelector.item.size.y) / 2.0f, -0.001f);
        _zoneSelector.text.fontSize = msUtility.CalculateFontSize(_zoneSelector.item.size, msUtility.EFontSize.large, 1.5f);
        _zoneSelector.text.Update();

        _time.item.size = new Vector3(_baseItem.item.size.x * 0.3f, _baseItem.item.size.y / 2.0f);
        _time.item.transform.localPosition = new Vector3(_zoneSelector.item.transform.localPosition.x + _zoneSelector.item.size.x,  0, -0.001f);
        _time.text.fontSize = msUtility.CalculateFontSize(_time.item.size, msUtility.EFontSize.large, 2.0f);
        _time.text.Update();

        _textDays.item.size = new Vector3(_baseItem.item.size.x * 0.3f, _baseItem.item.size.y / 2.0f);
        _textDays.item.transform.localPosition = new Vector3(_time.item.transform.localPosition.x , _time.item.transform.localPosition.y - _textDays.item.size.y, -0.001f);
        // Sized from _time, which has the same size as _textDays.
        _textDays.text.fontSize = msUtility.CalculateFontSize(_time.item.size, msUtility.EFontSize.large, 1.5f);
        _textDays.text.Update();

        if (_dateTimePicker != null)
        {
            // The picker covers the whole app screen and is pushed to z -2 so it draws in front of
            // the row.
            _dateTimePicker.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight);
            _dateTimePicker.item.AlignToScreen(msScreen.AlignmentMode);
            _dateTimePicker.item.transform.localPosition = new Vector3(_dateTimePicker.item.transform.localPosition.x, _dateTimePicker.item.transform.localPosition.y, -2.0f);
            _dateTimePicker.Update();
        }

        // Shares what is left of the row between three slots. For a row 10 wide with a row height
        // of 1: (10 - (0.25 + 3 + 3)) / 3 = 1.25.
        float width = (_baseItem.item.size.x - (_zoneSelector.item.transform.localPosition.x + _zoneSelector.item.size.x + _time.item.size.x)) / 3.0f;

        // The options image is one row height wide and placed at x equal to the row width.
        _optionsArrow.item.size = new Vector3 (msUtility.CalculateHeightRow(0f), _baseItem.item.size.y);
        _optionsArrow.imageScale = msUtility.CalculateScale(_optionsArrow.item.size, 0.45f);
        _optionsArrow.Update();
        _optionsArrow.item.transform.localPosition = new Vector3(_baseItem.item.size.x , -(_baseItem.item.size.y - _optionsArrow.item.size.y) / 2.0f, -0.001f);


        _itemDisable.item.size = new Vector3(width, _baseItem.item.size.y);
        _itemDisable.item.mesh.scale = msUtility.CalculateScale(_itemDisable.item.size, 0.75f);
        _itemDisable.item.mesh.Update();
        // Right-aligned to the left of the options image; in the example it sits at 10 - 1.25 - 1
        // = 7.75.
        _itemDisable.item.transform.localPosition = new Vector3(_baseItem.item.size.x - _itemDisable.item.size.x - _optionsArrow.item.size.x, -(_baseItem.item.size.y - _itemDisable.item.size.y) / 2.0f, -0.001f);

        _manualEnable.item.size = new Vector3(width, _baseItem.item.size.y);
        _manualEnable.item.mesh.scale = msUtility.CalculateScale(_manualEnable.item.size,0.3f);
        _manualEnable.item.mesh.Update();
        // Placed to the left of the switch, at 7.75 - 1.25 = 6.5 in the example.
        _manualEnable.item.transform.localPosition = new Vector3(_baseItem.item.size.x - _manualEnable.item.size.x - _optionsArrow.item.size.x - _itemDisable.item.size.x, -(_baseItem.item.size.y - _manualEnable.item.size.y) / 2.0f, -0.001f);
    }

    /// <summary>
    /// Always builds a new picker, destroying any open one, and seeds it with the current day mask
    /// and offset.
    /// </summary>
    void openTimePicker() {
        if(_dateTimePicker != null) {
            UnityEngine.Object.Destroy(_dateTimePicker.item.gameObject);
            _dateTimePicker = null;
        }

        _dateTimePicker = msFactory.CreateDateTimePicker("_dateTimePicker");
        _dateTimePicker.SetMode(EDateTimePickerMode.OnlyTimeOffset);
        _dateTimePicker.daysMask = _currentDaysMask;
        _dateTimePicker.SetValue(currentOffset, true);
        _dateTimePicker.isDaysSelectorEnabled = true;
        // OK applies the offset and days and then destroys the picker. The text shows whole
        // minutes and seconds, so 90 s gives 1:30 and 1 h 5 min gives 65:00.
        _dateTimePicker.onOkCallback += (a) => {
            TimeSpan time = _dateTimePicker.GetCurrentOffset(true);
            currentOffset = time;
            _time.text.text = string.Format("{0}:{1:00}", (int)time.TotalMinutes, time.Seconds);
            _time.text.Update();

            update_gfx_days(_dateTimePicker.daysMask);

            UnityEngine.Object.Destroy(_dateTimePicker.item.gameObject);
            _dateTimePicker = null;
        };
        // Cancel destroys the picker and changes neither the offset nor the mask.
        _dateTimePicker.onCancelCallback += (a) => {
            UnityEngine.Object.Destroy(_dateTimePicker.item.gameObject);
            _dateTimePicker = null;
        };
        // Sizes and places the new picker right away.
        update_presentation();
    }

    /// <summary>
    /// Stores the mask and rebuilds the days text, one letter plus a space per day. Letters whose
    /// bit is set are wrapped in colour tags: a mask of 5 colours the first and third letters.
    /// </summary>
    void update_gfx_days(int maskDays) {
        _currentDaysMask = maskDays;
        _textDays.text.text = string.Empty;
        for (int i=0; i < 7; ++i) {
            int mask = 1 << i;
            if ((maskDays & mask) == mask) {
                _textDays.text.text += "<color=" + _editRichTextColor + ">" + _daysNames[i] + "</color> ";
            } else {
                _textDays.text.text += _daysNames[i] + " ";
            }
        }
        _textDays.Update();
    }

    #endregion

    /// <summary>
    /// A null icon is ignored. Otherwise both the normal and the selected images are copied and the
    /// layout is redone.
    /// </summary>
    public void setOptionIcon(IconModel icon) {
        if (icon != null) {
            _optionsArrow.image = icon.Icon;
            _optionsArrow.imageColor = icon.IconTextureColor;
            _optionsArrow.imageTextureSize = icon.IconTextureSize;
            _optionsArrow.imageTextureOffset = icon.IconTextureOffset;
            _optionsArrow.imageSelected = icon.IconSelected;
            _optionsArrow.imageSelectedColor = icon.IconSelectedTextureColor;
            _optionsArrow.imageSelectedTextureSize = icon.IconSelectedTextureSize;
            _optionsArrow.imageSelectedTextureOffset = icon.IconSelectedTextureOffset;
            _optionsArrow.Update();
            update_presentation();
        }
    }

    /// <summary>
    /// Packs the selected zone index, day mask, switch state and duration.
    /// </summary>
    public GardenModel GetData () {
        int zone = _zoneSelector.selectedItem;
        int maskDays = _currentDaysMask;
        bool enabled = _itemDisable.selected;
        TimeSpan duration = currentOffset;
        return new GardenModel(zone, maskDays, enabled, duration);
    }

    /// <summary>
    /// When firstCreation is set, the duration is stored but the time text shows a placeholder,
    /// hh:mm if useMinutes is set and mm:ss otherwise. The manual state is left as it is.
    /// </summary>
    public void SetData(GardenModel data, bool firstCreation = false, bool useMinutes = false) {

        _zoneSelector.selectedItem = data.zone;
        _zoneSelector.Update();

        _currentDaysMask = data.maskDays;
        update_gfx_days(_currentDaysMask);

        _itemDisable.selected = data.enabled;
        currentOffset = data.duration;
        // Same minutes:seconds format as the picker's OK handler.
        if(!firstCreation) { _time.text.text = string.Format("{0}:{1:00}", (int)currentOffset.TotalMinutes, currentOffset.Seconds); }
        else {
            if(useMinutes) { _time.text.text = "hh:mm"; } else { _time.text.text = "mm:ss"; }
        }
        _time.text.Update();
        // Also closes an open row, through update_presentation.
        update_presentation();
    }

    /// <summary>
    /// Same effect as the manualState setter, and it raises no event either.
    /// </summary>
    public void SetManualState(bool value) {
        _manualState = value;
        _manualEnable.selected = value;
        _manualEnable.Update();
    }

    /// <summary>
    /// Adds an animation component to the row's object and slides the base item left by one row
    /// height over 0.05 s. isHide flips at the start, so a second left swipe during the slide is
    /// ignored.
    /// </summary>
    void Show () {
        if(isHide) {
            isOnAnimation = true;
            syvelinAnimationClipEmpty animationClip = item.gameObject.AddComponent<syvelinAnimationClipEmpty>();
            syvelinIAnimationClip animator = animationClip.syvelinAnimationClip;
            isHide = !isHide;
            animator.duration = 0.05f;
            animator.easeType = syvelinAnimatorEase.EType.OutLinear;
            animator.start = _baseItem.item.transform.localPosition;
            animator.end = new Vector3(_baseItem.item.transform.localPosition.x - msUtility.CalculateHeightRow(0f), _baseItem.item.transform.localPosition.y, _baseItem.item.transform.localPosition.z);
            animator.onStartCallback += (sender, easeDelta) => {
                // The start, update and end callbacks all set the position by lerping from start
                // to end with the eased delta; only the end clears isOnAnimation.
                _baseItem.item.transform.localPosition = Vector3.Lerp((Vector3)sender.start, (Vector3)sender.end, easeDelta);
            };
            animator.onUpdateCallback += (sender, easeDelta) => {
                _baseItem.item.transform.localPosition = Vector3.Lerp((Vector3)sender.start, (Vector3)sender.end, easeDelta);
            };
            animator.onEndCallback += (sender, easeDelta) => {
                _baseItem.item.transform.localPosition = Vector3.Lerp((Vector3)sender.start, (Vector3)sender.end, easeDelta);
                isOnAnimation = false;
            };
            animator.Start(0f);
        }
    }

    /// <summary>
    /// Mirror of Show: it slides the row right by one row height back toward its rest position.
    /// </summary>
    void Hide() {
        if (!isHide) {
            isOnAnimation = true;
            syvelinAnimationClipEmpty animationClip = item.gameObject.AddComponent<syvelinAnimationClipEmpty>();
            syvelinIAnimationClip animator = animationClip.syvelinAnimationClip;
            isHide = !isHide;
            animator.duration = 0.05f;
            animator.easeType = syvelinAnimatorEase.EType.OutLinear;
            animator.start = _baseItem.item.transform.localPosition;
            animator.end = new Vector3(_baseItem.item.transform.localPosition.x + msUtility.CalculateHeightRow(0f), _baseItem.item.transform.localPosition.y, _baseItem.item.transform.localPosition.z);
            animator.onStartCallback += (sender, easeDelta) => {
                _baseItem.item.transform.localPosition = Vector3.Lerp((Vector3)sender.start, (Vector3)sender.end, easeDelta);
            };
            animator.onUpdateCallback += (sender, easeDelta) => {
                _baseItem.item.transform.localPosition = Vector3.Lerp((Vector3)sender.start, (Vector3)sender.end, easeDelta);
            };
            animator.onEndCallback += (sender, easeDelta) => {
                // Setting the final position before clearing the flag lets update_presentation
                // close the row again only once this slide has finished.
                _baseItem.item.transform.localPosition = Vector3.Lerp((Vector3)sender.start, (Vector3)sender.end, easeDelta);
                isOnAnimation = false;
            };
            animator.Start(0f);
        }
    }
}
