/*
 * Extends a popup with a bar of option buttons and a days selector, stacked under the title bar
 * and above the popup's list. onAwake keeps the popup open on taps, forwards its back and
 * option-button clicks to this class's callbacks and creates the days selector. setOptionsIcon
 * rebuilds the option buttons from icons. update_presentation runs on Update, size changes and
 * most setters. It stacks the bars one row high each, gives the list the height left over and
 * resizes every list child to a full-width row. Layer changes reach the days and every option
 * button.
 */
using System.Collections.Generic;
using UnityEngine;

// The timing scheduler panel: the popup (title bar with back and option button, list of items)
// with a bar of option buttons under its title (a tap selects one) and the days when enabled.
public class syvelinGui3dTimingSchedulerProController : syvelinIGui3dTimingSchedulerProController, syvelinIGui3dBaseController
{
    // PRIVATE MEMBERS
    //
    private syvelinGui3dEvePopUpProController _base = new syvelinGui3dEvePopUpProController();
    private List<syvelinIGui3dButtonProController> _options = new List<syvelinIGui3dButtonProController>();
    private syvelinIGui3dDaysProController _days;
    private bool _enableDays = true;
    /// <summary>
    /// Index into _options of the selected button; it is kept when setOptionsIcon rebuilds the
    /// buttons.
    /// </summary>
    private int _optionsSelected = -1;

    private syvelinGui3dTimingSchedulerProEvent _onBackCallback;
    private syvelinGui3dTimingSchedulerProEvent _onOptionBarButtonClickedCallback;
    private syvelinGui3dTimingSchedulerProEvent _onOptionsButtonClickedCallback;
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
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
        get { return _base.zHeight; }
    }

    public string label
    {
        get { return _base.title; }
        set { _base.title = value; }
    }

    public bool enableDays
    {
        get { return _enableDays; }
        set { _enableDays = value; update_presentation(); }
    }

    // the option selected (-1: none)
    public int optionsSelected
    {
        get { return _optionsSelected; }
        set
        {
            // Any index outside 0 to Count - 1, such as -1, is still stored but leaves every
            // button unselected.
            _optionsSelected = value;
            for (int i = 0; i < _options.Count; i++)
                _options[i].selected = i == value;
        }
    }

    public syvelinGui3dTimingSchedulerProEvent onBackCallback
    {
        get { return _onBackCallback; }
        set { _onBackCallback = value; }
    }

    public syvelinGui3dTimingSchedulerProEvent onOptionBarButtonClickedCallback
    {
        get { return _onOptionBarButtonClickedCallback; }
        set { _onOptionBarButtonClickedCallback = value; }
    }

    public syvelinGui3dTimingSchedulerProEvent onOptionsButtonClickedCallback
    {
        get { return _onOptionsButtonClickedCallback; }
        set { _onOptionsButtonClickedCallback = value; }
    }

    public void Update()
    {
        _base.Update();
        update_presentation();
    }

    public void onAwake(MonoBehaviour behaviour)
    {
        _base.onAwake(behaviour);
        // Taps inside don't close the popup; back and option button are handled through the
        // callbacks instead.
        _base.closeOnClick = false;
        _base.onClickBack += (syvelinIGui3dEvePopUpProController sender) =>
        {
            if (_onBackCallback != null)
                _onBackCallback(this);
        };
        _base.onClickOptionButton += (syvelinIGui3dEvePopUpProController sender) =>
        {
            if (_onOptionBarButtonClickedCallback != null)
                _onOptionBarButtonClickedCallback(this);
        };
        item.onSizeChangedCallback += (syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) => { update_presentation(); };
        item.onLayerChangedCallback += (GameObject oObj, int previousLayer) =>
        {
            _days.item.layer = oObj.layer;
            foreach (syvelinIGui3dButtonProController b in _options)
                b.item.layer = oObj.layer;
        };

        _days = syvelin.Unity.Gui.System.CreateDays();
        _days.item.name = "_days";
        _days.item.transform.parent = item.transform;
        _days.toggle = true;
        // Toggle with multiple selection, so several days can be on at once.
        _days.multiSelection = true;
    }

    public void onDestroy()
    {
        _base.onDestroy();
    }

    public void setOptionIcon(IconModel icon)
    {
        // A null icon hides the popup's option button; the icon is passed on either way.
        _base.showOptionButton = icon != null;
        _base.setOptionIcon(icon);
    }

    // one button an icon; a tap selects it and raises onOptionsButtonClickedCallback
    public void setOptionsIcon(List<IconModel> icons)
    {
        // Old buttons are destroyed before new ones are made, so each call replaces the whole bar;
        // icons must not be null.
        foreach (syvelinIGui3dButtonProController b in _options)
            Object.Destroy(b.item.gameObject);
        _options.Clear();
        for (int i = 0; i < icons.Count; i++)
        {
            // index and icon are copied on each pass so each closure keeps its own button's
            // values, not the loop variable.
            int index = i;
            IconModel icon = icons[i];
            syvelinIGui3dButtonProController b = syvelin.Unity.Gui.System.CreateButton();
            b.item.name = "_option" + i;
            b.item.transform.parent = item.transform;
            b.item.layer = item.layer;
            b.text.text = string.Empty;
            // Each state change redraws the button from its icon: the selected texture, colour,
            // size and offset when selected, the plain ones otherwise.
            b.onGfxStateCallback += (syvelinIGui3dButtonProController sender, syvelin.Unity.Gui.syvelinGui3dButtonProController.EGfxState eState) =>
            {
                bool selected = sender.selected;
                sender.item.mesh.texture = selected ? icon.IconSelected : icon.Icon;
                sender.item.mesh.color = selected ? icon.IconSelectedTextureColor : icon.IconTextureColor;
                sender.item.mesh.textureSize = selected ? icon.IconSelectedTextureSize : icon.IconTextureSize;
                sender.item.mesh.textureOffset = selected ? icon.IconSelectedTextureOffset : icon.IconTextureOffset;
                sender.item.mesh.Update();
            };
            b.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
            {
                // Going through the setter deselects every other button before the callback runs.
                optionsSelected = index;
                if (_onOptionsButtonClickedCallback != null)
                    _onOptionsButtonClickedCallback(this);
            };
            _options.Add(b);
        }
        // Reapplies the stored index to the new buttons, so index 1 stays selected if the new bar
        // has at least two buttons.
        optionsSelected = _optionsSelected;
        update_presentation();
    }

    public void addItem(syvelinIGui3dBaseController item)
    {
        _base.list.AddItem(item);
        update_presentation();
    }

    public void removeItem(syvelinIGui3dBaseController item)
    {
        _base.list.RemoveItem(item);
        update_presentation();
    }

    public void removeItems()
    {
        _base.list.RemoveAllItems(true);
    }

    public List<syvelinIGui3dBaseController> GetItems()
    {
        // A new list of the same children, so callers can change it without changing the popup's
        // list.
        return new List<syvelinIGui3dBaseController>(_base.list.children);
    }
    //
    // ENDOF "PUBLIC FUNCTIONS"

    // PRIVATE FUNCTIONS
    //
    // under the title bar: the options bar, then the days when enabled, then the list
    private void update_presentation()
    {
        if (_days == null)
            return;
        // One row height from msUtility is both the offset for the title bar, where y starts, and
        // the height of each bar.
        float heightRow = msUtility.CalculateHeightRow(0);
        Vector3 size = item.size;
        float y = heightRow;
        if (_options.Count > 0)
        {
            // The options share the width equally: three in a 300-wide panel are 100 wide, at x 0,
            // 100 and 200.
            float w = size.x / _options.Count;
            for (int i = 0; i < _options.Count; i++)
            {
                _options[i].item.size = new Vector3(w, heightRow);
                _options[i].item.transform.localPosition = new Vector3(i * w, -y, -0.002f);
                _options[i].item.mesh.scale = msUtility.CalculateScale(_options[i].item.size, 0.6f);
                _options[i].Update();
            }
            y += heightRow;
        }
        // Hidden days take no space, so the list moves up by one row.
        _days.item.isActive = _enableDays;
        if (_enableDays)
        {
            _days.item.size = new Vector3(size.x, heightRow);
            _days.item.transform.localPosition = new Vector3(0, -y, -0.002f);
            _days.Update();
            y += heightRow;
        }
        syvelinIGui3dListProController list = _base.list;
        // A 500-high panel with a row height of 50, options and days gives y = 150 and a list 350
        // high at y -150; the height is clamped at 0.
        list.item.size = new Vector3(size.x, Mathf.Max(0, size.y - y));
        list.item.transform.localPosition = new Vector3(0, -y, -0.002f);
        // Every list child is forced to a full-width row before Reorder restacks them.
        foreach (syvelinIGui3dBaseController child in list.children)
            child.item.size = new Vector3(size.x, heightRow);
        list.Reorder();
        list.Update();
    }
    //
    // ENDOF "PRIVATE FUNCTIONS"
}
