/*
 * The panel is laid out with the title bar on top, one row high, and the calendar under it taking
 * the rest; Update redoes this and runs on size or screen changes. The title is the GameObject's
 * name when onAwake runs, the left button is a back arrow and the right one is hidden. _value
 * always holds a date with no time part. SetValue moves the calendar to that month and marks that
 * single day, and day taps go through SetValue as well. No event is raised on a day tap.
 */
using System;
using UnityEngine;

// The date picker panel: the title bar (back, the node's name) over a month calendar; a tap on
// a day makes it the value, read on back.
public class syvelinGui3dEveDatePickerProController : syvelinIGui3dEveDatePickerProController, syvelinIGui3dBaseController
{
    private syvelinGui3dButtonProController _base = new syvelinGui3dButtonProController();
    private syvelinIGui3dTitleBarProController _titleBar;
    private syvelinIGui3dYearCalendarProController _calendar;
    /// <summary>
    /// Starts as today; onAwake ends by applying it, so the calendar first opens on today's month.
    /// </summary>
    private DateTime _value = DateTime.Today;
    private syvelinGui3dEveDatePickerProEvent _onBackCallback;

    public syvelinIGui3dItem item
    {
        get { return _base.item; }
    }

    public syvelinIGui3dMeshText text
    {
        get { return _base.text; }
    }

    public float zHeight
    {
        get { return _base.zHeight + 0.001f; }
    }

    public syvelinGui3dEveDatePickerProEvent onBackCallback
    {
        get { return _onBackCallback; }
        set { _onBackCallback = value; }
    }

    public void onAwake(MonoBehaviour behaviour)
    {
        _base.onAwake(behaviour);
        item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
        item.mesh.texture = null;
        item.onSizeChangedCallback += (syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) => { Update(); };
        item.onScreenChangedCallback += (float w, float h) => { Update(); };
        // These handlers use _titleBar and _calendar, which exist once onAwake has run.
        item.onLayerChangedCallback += (GameObject oObj, int previousLayer) => { _titleBar.item.layer = _calendar.item.layer = oObj.layer; };
        item.onTransparencyCallback += (float transparency) => { _titleBar.item.transparency = _calendar.item.transparency = transparency; };

        _titleBar = syvelin.Unity.Gui.System.CreateTitleBar();
        _titleBar.item.name = "_titleBar";
        _titleBar.item.transform.parent = item.transform;
        _titleBar.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
        _titleBar.label = behaviour.gameObject.name;
        syvelinIGui3dButtonProController back = _titleBar.buttonLeft;
        // Atlas region for the arrow: size in x, y and offset in z, w.
        Vector4 rt = syvelin.Unity.Gui.System.skin.icons.Get("arrow_left");
        back.item.isActive = true;
        back.item.mesh.texture = syvelin.Unity.Gui.System.skin.icons.texture;
        back.item.mesh.textureSize = new Vector2(rt.x, rt.y);
        back.item.mesh.textureOffset = new Vector2(rt.z, rt.w);
        back.item.mesh.color = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
        back.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            if (_onBackCallback != null)
                _onBackCallback(this);
        };
        _titleBar.buttonRight.item.isActive = false;

        _calendar = syvelin.Unity.Gui.System.CreateYearCalendar();
        _calendar.item.name = "_calendar";
        _calendar.item.transform.parent = item.transform;
        _calendar.onDaySelectedCallback += (syvelinIGui3dYearCalendarProController sender, syvelinIGui3dButtonProController selectedDay) =>
        {
            SetValue(sender.selectedDate);
        };
        // SetValue needs _calendar, so calling it before onAwake would throw.
        SetValue(_value);
    }

    public void onDestroy()
    {
        _base.onDestroy();
    }

    public void SetValue(DateTime date)
    {
        // The time is dropped, so for example 14:30 on a day becomes midnight of that day.
        _value = date.Date;
        _calendar.SelectMonthYear(_value);
        _calendar.SelectDays(new DateTime[] { _value });
    }

    public DateTime GetValue()
    {
        return _value;
    }

    public void Update()
    {
        _base.Update();
        float heightRow = msUtility.CalculateHeightRow(0);
        Vector3 size = item.size;
        _titleBar.item.size = new Vector3(size.x, heightRow);
        _titleBar.item.transform.localPosition = new Vector3(0, 0, -0.001f);
        _titleBar.Update();
        // If the panel is shorter than one row, the calendar gets zero height rather than a
        // negative one.
        _calendar.item.size = new Vector3(size.x, Mathf.Max(0, size.y - heightRow));
        _calendar.item.transform.localPosition = new Vector3(0, -heightRow, -0.001f);
        _calendar.Update();
    }
}
