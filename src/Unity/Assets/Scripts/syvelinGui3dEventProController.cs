/*
 * Builds and lays out a 3D panel for editing an event's weekday and time. The panel holds a title
 * bar with back and delete buttons, a day selector, a "TIME" label, a large rich-text time
 * readout, and a numeric pad with two sunrise/sunset option buttons. onAwake must run before
 * anything else: it creates the children, parents them under the behaviour's GameObject, wires the
 * button and pad callbacks, and ends by loading the current local time. Pad digits go through
 * onNumber, which edits hours and minutes one digit at a time, using _currentIndexNumber as a
 * cursor and update_gfx_time to highlight the next digit. Screen and size changes reflow the
 * children through update_presentation, and layer and transparency changes are copied down to each
 * child.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class syvelinGui3dEventProController : syvelinIGui3dEventProController
{
    #region Member
    private MonoBehaviour       _behaviour      = null;
    private syvelinGui3dItem        _baseItem       = null;
    private syvelinGui3dMeshText    _textItem       = null;
    private syvelinIGui3dTitleBarProController  _titleBar   = null;
    private syvelinIGui3dDaysProController      _days       = null;
    private syvelinIGui3dNumericPadProController _numericPad= null;
    private syvelinGui3dMeshText    _timeLabel          = null;
    private syvelinGui3dMeshText    _time               = null;
    private Byte                _hours              = 0;
    private Byte                _minutes            = 0;
    /// <summary>
    /// Value placed inside the rich-text color tag that highlights the digit being edited. onAwake
    /// replaces it with "#" followed by the hex of the skin's alert colour.
    /// </summary>
    private string              _editRichTextColor  = "#FFFFFFFF";
    /// <summary>
    /// Height given to the title bar by update_presentation. The days row is placed twice this
    /// height below the origin, so changing it also moves the rows beneath.
    /// </summary>
    private float               _titleBarSizeY      = syvelin.Unity.Gui.System.skin.titelBarHeight;
    private syvelinGui3dEventProControllerEvent _onBackCallback     = null;
    private syvelinGui3dEventProControllerEvent _onDeleteCallback   = null;
    private syvelinGui3dEventProControllerEvent _onSunriseChangeValueCallback   = null;
    private syvelinGui3dEventProControllerEvent _onSunsetChangeValueCallback    = null;
    /// <summary>
    /// These flags are flipped by option button clicks. The public setters also push the value into
    /// the matching button's selected state.
    /// </summary>
    private bool _sunrise = false;
    private bool _sunset = false;
    #endregion

    #region Methode

    /// <summary>
    /// Digit-entry cursor: 1 is the hours tens digit, 2 the hours units, 3 the minutes tens and 4
    /// the minutes units. onNumber advances it and wraps 5 back to 1.
    /// </summary>
    private int _currentIndexNumber = 1;

    public syvelinIGui3dItem item
    {
        get {
            return _baseItem;
        }
    }

    public syvelinIGui3dMeshText text
    {
        get {
            return _textItem;
        }
    }

    public float zHeight
    {
        get {
            return 0.0f;
        }
    }

    /// <summary>
    /// Reads true only when both option buttons are active. The setter shows or hides the two
    /// buttons together.
    /// </summary>
    public bool useSunriseSunsetOption
    {
        get {
            return _numericPad.optionLeft.item.isActive && _numericPad.optionRight.item.isActive;
        }

        set {

            _numericPad.optionLeft. item.isActive = 
            _numericPad.optionRight.item.isActive = value;

        }
    }

    public syvelinIGui3dTitleBarProController titleBar
    {
        get {
            return _titleBar;
        }
    }

    public syvelinIGui3dDaysProController days
    {
        get {
            return _days;
        }
    }

    public syvelinIGui3dNumericPadProController numericPad
    {
        get {
            return _numericPad;
        }
    }

    public int maskDays
    {
        get
        {
            return _days.maskDays;
        }

        set
        {
            _days.maskDays = value;
        }
    }

    public Byte hours
    {
        get
        {
            return _hours;
        }

        set
        {
            // Nothing happens unless the value differs. The clamp runs after the assignment, so 30
            // becomes 23 and is then drawn and stored as 23.
            if (_hours != value) {

                _hours = value;

                if (_hours > 23) {
                    _hours = 23;
                }

                // Whatever update_time writes is replaced at once by the highlighted text from
                // update_gfx_time(1). Any typed-digit sequence restarts at the hours tens digit.
                update_time();

                _currentIndexNumber = 1;
                update_gfx_time(_currentIndexNumber);
            }
        }
    }

    public Byte minutes
    {
        get
        {
            return _minutes;
        }

        set
        {
            if (_minutes != value) {

                _minutes = value;

                // Values above 59 are stored as 59. As with hours, the entry cursor then resets to
                // the hours tens digit.
                if (_minutes > 59) {
                    _minutes = 59;
                }

                update_time();

                _currentIndexNumber = 1;
                update_gfx_time(_currentIndexNumber);
            }
        }
    }

    public void SetNowDateTime()
    {
        System.DateTime Now = System.DateTime.Now;
        // DayOfWeek counts Sunday as 0 through Saturday as 6, so (d + 6) % 7 makes Monday bit 0
        // and Sunday bit 6. For example, Wednesday (3) gives 9 % 7 = 2, so the mask is 4.
        int j = (int)Now.DayOfWeek + 6;
        // Exactly one day bit is set, which replaces any previously selected days.
        _days.maskDays = 1 << (j % 7);
        // Goes through the property setters so the readout is clamped and redrawn. A setter skips
        // the redraw when its value is unchanged.
        hours = (byte)Now.Hour;
        minutes = (byte)Now.Minute;

    }

    public void SetDateTime(DateTime date)
    {
        // Same weekday-to-bit mapping as SetNowDateTime, applied to the given date. The date part
        // beyond the weekday is not stored.
        int j = (int)date.DayOfWeek + 6;
        _days.maskDays = 1 << (j % 7);

        hours = (byte)date.Hour;
        minutes = (byte)date.Minute;

    }

    public void Update()
    {
        // Recomputes the whole layout of the children from the base item's current size.
        update_presentation();
    }

    public syvelinGui3dEventProControllerEvent onBackCallback
    {
        get {
            return _onBackCallback;
        }

        set {
            _onBackCallback = value;
        }
    }

    public syvelinGui3dEventProControllerEvent onDeleteCallback
    {
        get {
            return _onDeleteCallback;
        }

        set {
            _onDeleteCallback = value;
        }
    }

    public syvelinGui3dEventProControllerEvent onSunriseChangeValueCallback
    {
        get {
            return _onSunriseChangeValueCallback;
        }

        set {
            _onSunriseChangeValueCallback = value;
        }
    }

    public syvelinGui3dEventProControllerEvent onSunsetChangeValueCallback
    {
        get {
            return _onSunsetChangeValueCallback;
        }

        set {
            _onSunsetChangeValueCallback = value;
        }
    }

    public float titleBarSizeY
    {
        get {
            return _titleBarSizeY;
        }

        set {
            _titleBarSizeY = value;
        }
    }

    public bool sunrise
    {
        get {
            return _sunrise;
        }

        set {
            // Only a click fires onSunriseChangeValueCallback. Setting the property here updates
            // state silently.
            _sunrise = value;
            _numericPad.optionLeft.selected = value;
        }
    }

    public bool sunset
    {
        get {
            return _sunset;
        }

        set {
            // Like sunrise, this writes the flag and the right option's selected state without
            // firing the sunset callback.
            _sunset = value;
            _numericPad.optionRight.selected = value;
        }
    }
    #endregion

    #region Callback
    /// <summary>
    /// The order of creation matters. Property setters and update_gfx_time dereference _days, _time
    /// and _numericPad, so those must exist before SetNowDateTime runs at the end.
    /// </summary>
    public void onAwake(MonoBehaviour behaviour)
    {
        _behaviour = behaviour;
        GameObject gObj = _behaviour.gameObject;

        // Create Basic Item (Calc and Update)
        _baseItem = new syvelinGui3dItem();
        _baseItem.Init(gObj, gObj.GetComponent<BoxCollider>(), this, 0);
        // Add Callback
        _baseItem.onScreenChangedCallback   += onScreenChanged;
        _baseItem.onLayerChangedCallback    += onLayerChanged;
        _baseItem.onSizeChangedCallback     += onSizeChanged;
        _baseItem.onTransparencyCallback    += onTransparencyChanged;
        _baseItem.onActiveCallback          += onActive;
        _baseItem.mesh.color    = syvelin.Unity.Gui.System.skin.backgroundColor;
        _baseItem.mesh.texture  = syvelin.Unity.Gui.System.skin.backgroundTexture;
        // Every child is placed at this small negative z offset from the base item's plane, so it
        // does not sit at the background's depth.
        Vector3 offsetPlane = new Vector3(0.0f, 0.0f, -0.001f);

        // Label
        _textItem                   = new syvelinGui3dMeshText(0);
        _textItem.Init();
        _textItem.gameObject.name   = "_textItem";
        _textItem.text              = string.Empty;
        _textItem.anchor            = TextAnchor.MiddleCenter;
        _textItem.color             = syvelin.Unity.Gui.System.skin.textColor;
        // Parenting under the root object lets the children follow the panel's transform. Their
        // sizes and positions are set later by update_presentation.
        _textItem.gameObject.transform.parent           = gObj.transform;
        _textItem.gameObject.transform.localPosition    = offsetPlane;

        //  Barre
        _titleBar = syvelin.Unity.Gui.System.CreateTitleBar();
        _titleBar.label = "EVENT";
        _titleBar.item.gameObject.name          = "_titleBar";
        _titleBar.item.gameObject.transform.parent          = gObj.transform;
        _titleBar.item.gameObject.transform.localPosition   = offsetPlane;
        _titleBar.item.mesh.color       = Color.black;
        _titleBar.item.mesh.texture     = null;

        // Bouton Back
        syvelinIGui3dButtonProController buttonBack = _titleBar.buttonLeft;
        buttonBack.item.isActive    = true;
        buttonBack.toggle           = false;

        var iconRect = syvelin.Unity.Gui.System.skin.icons.Get("arrow_left");
        buttonBack.item.mesh.textureSize    = new Vector3(iconRect.x, iconRect.y);
        buttonBack.item.mesh.textureOffset  = new Vector3(iconRect.z, iconRect.w);

        buttonBack.item.mesh.scale = new Vector3(0.5f, 0.5f, 0.0f);
        // Maps button visual states to mesh colour and texture. LongDown leaves the texture alone
        // and dims the button text to half the skin text colour.
        buttonBack.onGfxStateCallback   += (syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState) =>
        {
            switch (eState) {
                case syvelinGui3dButtonProController.EGfxState.Selected: 
                sender.item.mesh.color    = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
                    sender.item.mesh.texture  = syvelin.Unity.Gui.System.skin.iconsSelected.texture;
                    break;
                case syvelinGui3dButtonProController.EGfxState.LongDown: 
                    sender.item.mesh.color    = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
                    sender.text.color       = syvelin.Unity.Gui.System.skin.textColor * 0.5f;
                    sender.text.Update();
                    break;
                case syvelinGui3dButtonProController.EGfxState.NotSelected: 
                    sender.item.mesh.color    = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
                    sender.item.mesh.texture  = syvelin.Unity.Gui.System.skin.icons.texture;
                    break;
                case syvelinGui3dButtonProController.EGfxState.Disable: 
                    sender.item.mesh.color    = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
                    sender.item.mesh.texture  = syvelin.Unity.Gui.System.skin.icons.texture;
                    break;
            }
        };
        // Forwards the click with this controller as the sender. It does nothing when no handler
        // is assigned.
        buttonBack.onClickedCallback    += (syvelinIGui3dButtonProController sender) =>
        {
            if (_onBackCallback != null)
                _onBackCallback(this);
        };

        syvelinIGui3dButtonProController buttonDelete = _titleBar.buttonRight;
        buttonDelete.item.isActive    = true;
        buttonDelete.toggle           = false;

        iconRect = syvelin.Unity.Gui.System.skin.icons.Get("delete");
        buttonDelete.item.mesh.textureSize    = new Vector3(iconRect.x, iconRect.y);
        buttonDelete.item.mesh.textureOffset  = new Vector3(iconRect.z, iconRect.w);

        buttonDelete.item.mesh.scale = new Vector3(0.5f, 0.5f, 0.0f);
        // Same handling as the back button, except the Selected state uses the skin's alert
        // colour.
        buttonDelete.onGfxStateCallback   += (syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState) =>
        {
            switch (eState) {
                case syvelinGui3dButtonProController.EGfxState.Selected: 
                    sender.item.mesh.color    = syvelin.Unity.Gui.System.skin.alertColor;
                    sender.item.mesh.texture  = syvelin.Unity.Gui.System.skin.iconsSelected.texture;
                    break;
                case syvelinGui3dButtonProController.EGfxState.LongDown: 
                    sender.item.mesh.color    = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
                    sender.text.color       = syvelin.Unity.Gui.System.skin.textColor * 0.5f;
                    sender.text.Update();
                    break;
                case syvelinGui3dButtonProController.EGfxState.NotSelected: 
                    sender.item.mesh.color    = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
                    sender.item.mesh.texture  = syvelin.Unity.Gui.System.skin.icons.texture;
                    break;
                case syvelinGui3dButtonProController.EGfxState.Disable: 
                    sender.item.mesh.color    = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
                    sender.item.mesh.texture  = syvelin.Unity.Gui.System.skin.icons.texture;
                    break;
            }
        };
        buttonDelete.onClickedCallback    += (syvelinIGui3dButtonProController sender) =>
        {
            if (_onDeleteCallback != null)
                _onDeleteCallback(this);
        };

        _days = syvelin.Unity.Gui.System.CreateDays();
        _days.toggle                = true;
        _days.alwaysOneSelected     = true;
        _days.text.text             = "DAYS";
        _days.text.color            = syvelin.Unity.Gui.System.skin.textColor;
        _days.item.gameObject.name  = "_days";
        _days.item.gameObject.transform.parent          = gObj.transform;
        _days.item.gameObject.transform.localPosition   = offsetPlane;
        _days.item.mesh.isTrasparent = true;

        // Intitule
        _timeLabel                  = new syvelinGui3dMeshText(0);
        _timeLabel.Init();
        _timeLabel.gameObject.name  = "_timeLabel";
        _timeLabel.text             = "TIME";
        _timeLabel.anchor           = TextAnchor.UpperCenter;
        _timeLabel.color            = syvelin.Unity.Gui.System.skin.textDisabledColor;
        _timeLabel.gameObject.transform.parent          = gObj.transform;
        _timeLabel.gameObject.transform.localPosition   = offsetPlane;

        // Hour
        _time                   = new syvelinGui3dMeshText(0);
        _time.Init();
        _time.gameObject.name   = "_time";
        _time.text              = "00 : 00";
        _time.richText          = true;
        // Multiplies the default font size by three so the time readout stands out from the other
        // labels.
        _time.fontSize         *= 3.0f;
        _time.anchor            = TextAnchor.UpperCenter;
        _time.color             = syvelin.Unity.Gui.System.skin.textColor;
        _time.gameObject.transform.parent           = gObj.transform;
        _time.gameObject.transform.localPosition    = offsetPlane;

        _numericPad                 = syvelin.Unity.Gui.System.CreateNumbericPad();
        // Every digit key on the pad is routed to onNumber. That method interprets the key
        // according to the current cursor position.
        _numericPad.onNumberCallback += onNumber;
        _numericPad.item.gameObject.name                = "_numericPad";
        _numericPad.item.gameObject.transform.parent    = gObj.transform;
        _numericPad.item.gameObject.transform.localPosition = offsetPlane;
        _numericPad.item.mesh.isTrasparent  = true;

        _numericPad.optionLeft.item.isActive    = true;
        _numericPad.optionRight.item.isActive   = true;

        _numericPad.optionLeft.toggle   = true;
        _numericPad.optionRight.toggle  = true;

        IconModel SunriseIcon  = IconModel.SunriseIcon;
        IconModel SunsetIcon   = IconModel.SunsetIcon;

        // The Selected state swaps in the selected sunrise icon variant with the skin's selection
        // colour. Every other state restores the normal icon, colour and texture window. Both
        // paths then rescale the mesh from the button size with factor 0.75 and refresh it.
        _numericPad.optionLeft.onGfxStateCallback += (syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState) =>
        {
            switch (eState) {
            case syvelinGui3dButtonProController.EGfxState.Selected: 
                sender.item.mesh.texture = SunriseIcon.IconSelected; 
                sender.item.mesh.color = syvelin.Unity.Gui.System.skin.eveSelectionColor;
                sender.item.mesh.textureSize = SunriseIcon.IconSelectedTextureSize;
                sender.item.mesh.textureOffset = SunriseIcon.IconSelectedTextureOffset;
                break;
            default: 
                sender.item.mesh.texture = SunriseIcon.Icon; 
                sender.item.mesh.color = SunriseIcon.IconTextureColor;
                sender.item.mesh.textureSize = SunriseIcon.IconTextureSize;
                sender.item.mesh.textureOffset = SunriseIcon.IconTextureOffset;
                break;
            }

            sender.item.mesh.scale = msUtility.CalculateScale(sender.item.size, 0.75f);
            sender.item.mesh.Update();
        };

        _numericPad.optionRight.onGfxStateCallback += (syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState) =>
        {
            switch (eState) {
            case syvelinGui3dButtonProController.EGfxState.Selected: 
                sender.item.mesh.texture = SunsetIcon.IconSelected; 
                sender.item.mesh.color = syvelin.Unity.Gui.System.skin.eveSelectionColor;
                sender.item.mesh.textureSize = SunsetIcon.IconSelectedTextureSize;
                sender.item.mesh.textureOffset = SunsetIcon.IconSelectedTextureOffset;
                break;
            default: 
                sender.item.mesh.texture = SunsetIcon.Icon; 
                sender.item.mesh.color = SunsetIcon.IconTextureColor;
                sender.item.mesh.textureSize = SunsetIcon.IconTextureSize;
                sender.item.mesh.textureOffset = SunsetIcon.IconTextureOffset;
                break;
            }

            sender.item.mesh.scale = msUtility.CalculateScale(sender.item.size, 0.75f);
            sender.item.mesh.Update();
        };

        // Flips the local flag instead of reading the button's selected state, then notifies the
        // listener. If the button's toggle state and _sunrise ever diverge, a click keeps them
        // apart.
        _numericPad.optionLeft.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            _sunrise = !_sunrise;
            if (_onSunriseChangeValueCallback != null)
                _onSunriseChangeValueCallback(this);
        };

        _numericPad.optionRight.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            _sunset = !_sunset;
            if (_onSunsetChangeValueCallback != null)
                _onSunsetChangeValueCallback(this);
        };

        // Both options are hidden once they are configured. useSunriseSunsetOption is the switch
        // that shows them again.
        _numericPad.optionLeft. item.isActive    = false;
        _numericPad.optionRight.item.isActive    = false;

        _editRichTextColor = "#" + syvelinMathUtility.ColorToHex(syvelin.Unity.Gui.System.skin.alertColor);
        _currentIndexNumber = 1;
        // Drawing here first matters at midnight. If the current time is 00:00, neither setter in
        // SetNowDateTime sees a change, so neither would redraw.
        update_gfx_time(_currentIndexNumber);

        SetNowDateTime();
    }

    public void onDestroy()
    {
        _textItem.Term();
        _baseItem.Term();
    }

    private void    onScreenChanged(float w, float h)
    {
        update_presentation();
    }

    private void    onLayerChanged(GameObject oObj, int previousLayer)
    {
        syvelinIGui3dItem oTitleBarItem     = _titleBar.item;
       int layer = oObj.layer;

        _textItem.gameObject.layer          = layer;
        _numericPad.item.layer              = layer;
        _timeLabel.gameObject.layer         = layer;
        _time.gameObject.layer              = layer;
        _days   .item.layer                 = layer;
        oTitleBarItem                       .layer= layer;
    }

    private void    onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
    {
        update_presentation();
    }

    private void    onTransparencyChanged(float transparency)
    {
        syvelinIGui3dItem oTitleBarItem     = _titleBar     .item;
        float oTransparency  = transparency;

        _textItem.transparency                  = oTransparency;

        _numericPad.item.transparency           = oTransparency;

        _timeLabel.transparency                 = oTransparency;
        _time.transparency                      = oTransparency;

        _days   .item. transparency             = oTransparency;

        oTitleBarItem                   .transparency= oTransparency;
    }

    private void    onActive(syvelinIGui3dItem oObj)
    {
        // Each activation restarts digit entry at the hours tens digit and highlights it.
        _currentIndexNumber = 1;
        update_gfx_time(_currentIndexNumber);
    }

    private void    onNumber(syvelinIGui3dNumericPadProController sender)
    {
        switch (_currentIndexNumber) {
        case 1:
            // The hours tens digit accepts only 0 to 2 and keeps the old units digit. For example,
            // hours 19 with key 2 gives "29", which clamps to 23.
            if(sender.lastNumber >= 0 && sender.lastNumber < 3){
                string newhours = sender.lastNumber.ToString();
                newhours += _hours.ToString("D2").Substring(1, 1);
                _hours = byte.Parse(newhours);
                if (_hours > 23) {
                    _hours = 23;
                }
                update_gfx_time(2);
            }
            else{
                _currentIndexNumber--;
            }
            break;
        case 2:
            // Leading digit of the current two-digit hours. A tens digit of 2 limits the units
            // digit to 0 to 3, so the hours cannot pass 23.
            byte tmp = byte.Parse(_hours.ToString("D2").Substring(0, 1));
            if(tmp == 2){
                if(sender.lastNumber >= 0 && sender.lastNumber < 4){
                    string newhours  = _hours.ToString("D2").Substring(0, 1);
                    newhours += sender.lastNumber.ToString();
                    _hours = byte.Parse(newhours);
                    if (_hours > 23) {
                        _hours = 23;
                    }
                    update_gfx_time(3);
                }
                else{
                    _currentIndexNumber--;
                }
            }
            else{
                // With tens digit 0 or 1, any units digit is allowed. For example, hours 14 with
                // key 7 gives "17".
                string newhours  = _hours.ToString("D2").Substring(0, 1);
                newhours += sender.lastNumber.ToString();
                _hours = byte.Parse(newhours);
                if (_hours > 23) {
                    _hours = 23;
                }
                update_gfx_time(3);
            }
            break;
        case 3:
            // The minutes tens digit accepts only 0 to 5, so the minutes can never exceed 59
            // through this path.
            if(sender.lastNumber >= 0 && sender.lastNumber < 6){
                string newminutes = sender.lastNumber.ToString();
                newminutes += _minutes.ToString("D2").Substring(1, 1);
                _minutes = byte.Parse(newminutes);
                if (_minutes > 59) {
                    _minutes = 59;
                }
                update_gfx_time(4);
            }
            else{
                _currentIndexNumber--;
            }
            break;
        case 4:
            // Any digit is valid as the minutes units digit. The highlight then wraps back to the
            // hours tens digit.
            string newminutes2 = _minutes.ToString("D2").Substring(0, 1);
            newminutes2 += sender.lastNumber.ToString();
            _minutes = byte.Parse(newminutes2);
            if (_minutes > 59) {
                _minutes = 59;
            }
            update_gfx_time(1);
            break;
        default:
            break;
        }

        // After the fourth digit the cursor reaches 5 and wraps to 1, so entry cycles HH:MM
        // indefinitely.
        _currentIndexNumber++;
        if(_currentIndexNumber == 5){
            _currentIndexNumber = 1;
        }

    }

    #endregion

    #region Private

    /// <summary>
    /// Indexes 1 to 4 wrap the matching digit of "HH : MM" in a color tag, and 5 draws the time
    /// plain. Any other index leaves the text unchanged but still refreshes the mesh. For example,
    /// hours 7, minutes 5 and index 2 give "0&lt;color=...&gt;7&lt;/color&gt; : 05".
    /// </summary>
    private void update_gfx_time(int index){
        switch (index)
        {
            case 1:
                _time.text = "<color="+_editRichTextColor+">" + _hours.ToString("D2").Substring(0, 1) + "</color>" + _hours.ToString("D2").Substring(1, 1) + " : " + _minutes.ToString("D2");
                break;
            case 2:
                _time.text = _hours.ToString("D2").Substring(0, 1) + "<color="+_editRichTextColor+">" + _hours.ToString("D2").Substring(1, 1) + "</color> : " + _minutes.ToString("D2");
                break;
            case 3:
                _time.text = _hours.ToString("D2") + " : <color="+_editRichTextColor+">" + _minutes.ToString("D2").Substring(0, 1) + "</color>" + _minutes.ToString("D2").Substring(1, 1);
                break;
            case 4:
                _time.text = _hours.ToString("D2") + " : " + _minutes.ToString("D2").Substring(0, 1) + "<color="+_editRichTextColor+">" + _minutes.ToString("D2").Substring(1, 1) + "</color>";
                break;
            case 5:
                _time.text = _hours.ToString("D2") + " : " + _minutes.ToString("D2");
                break;
            default:
                break;
        }
        _time.Update();
    }

    private void update_time(){
        // Plain two-digit "HH : MM" with no highlight, such as "07 : 05".
        _time.text = _hours.ToString("D2") + " : " + _minutes.ToString("D2");
        _time.Update();
    }

    /// <summary>
    /// Stacks the rows vertically from the root's origin downward. The title bar spans the full
    /// width at height _titleBarSizeY. The days row is 0.2 high at twice that height below. The
    /// numeric pad takes 40% of the panel height. The label and time readout go in the gap between
    /// the days row and the pad.
    /// </summary>
    private void update_presentation()
    {
        _textItem.containerSize   = _baseItem.size;
        _textItem.Update();
        Vector3 itemSize    = _baseItem.size;
        // The z value is taken from the text item, so the title bar keeps the offsetPlane depth
        // while x and y are zeroed.
        Vector3 posObj      = _textItem.transform.localPosition;
        posObj.x            = 0.0f;
        posObj.y            = 0.0f;
        itemSize.y          = _titleBarSizeY;
        _titleBar.item.size   = itemSize;
        _titleBar.item.transform.localPosition = posObj;

        posObj.y            = -(itemSize.y * 2.0f);
        itemSize.y          = 0.2f;

        // Lifts the days caption by a third of the 0.2 row height times two, that is 0.2 / 1.5.
        _days.text.offset           = new Vector3(0.0f, itemSize.y/ 1.5f, 0.0f);

        _days.item.size             = itemSize;
        _days.item.transform.localPosition  = posObj;


        itemSize.y          = _baseItem.size.y * 0.4f;
        posObj.x            = 0.0f;
        // The pad's y is the panel height minus the pad height, negated. With a height H this
        // gives -0.6H.
        posObj.y            = -(_baseItem.size.y - itemSize.y );


        _numericPad.item.size     = itemSize;
        _numericPad.item.transform.localPosition  = posObj;


        // mmm is the days row's distance below the origin plus its height, and ddd is the
        // remaining gap down to the pad. For H = 1 and a title bar of 0.1: days y = -0.2, mmm =
        // 0.4, pad y = -0.6, ddd = 0.2.
        float mmm = -_days.item.transform.localPosition.y + _days.item.size.y; 
        float ddd =  -posObj.y - mmm ;


        _timeLabel.containerSize    = _baseItem.size;
        // Places the label 80% of the gap above the pad's y and the time 60% above it. With the
        // example above, that gives -0.44 and -0.48.
        _timeLabel.offset           = new Vector3(0.0f, posObj.y + ddd * 0.8f , 0.0f);
        _timeLabel.Update();

        _time.containerSize         = _baseItem.size;
        _time.offset                = new Vector3(0.0f, posObj.y + ddd * 0.6f, 0.0f);
        _time.Update();
    }
    #endregion
}
