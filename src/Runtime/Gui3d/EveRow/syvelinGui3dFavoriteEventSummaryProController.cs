/*
 * Wraps a plain button as a clear container for one row, handed in by an AddComponent overload,
 * and an optional option icon at its right. Unlike the event summary, these overloads only place
 * the row: no value is read or hooked. update_presentation runs again on size, screen and icon
 * changes. It gives the icon a square as high as the summary and gives the row the rest of the
 * width. Layer and transparency changes are passed to both.
 */
using UnityEngine;

// The favourite event summary: holds the node's own row, which stays live (its MVController
// joins it to the node), over the summary's width but the option icon at its right end.
public class syvelinGui3dFavoriteEventSummaryProController : syvelinIGui3dFavoriteEventSummaryProController, syvelinIGui3dBaseController
{
    // PRIVATE MEMBERS
    //
    private syvelinGui3dButtonProController _base = new syvelinGui3dButtonProController();

    private syvelinIGui3dEveImageProController _option;
    private syvelinIGui3dBaseController _component;
    /// <summary>
    /// Stored and returned as set; nothing in this class reads it.
    /// </summary>
    private string _id = string.Empty;
    private float _zHeight;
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
        get { return _base.zHeight + _zHeight; }
    }

    public string id
    {
        get { return _id; }
        set { _id = value; }
    }

    public void Update()
    {
        _base.Update();
        update_presentation();
    }

    public void onAwake(MonoBehaviour behaviour)
    {
        _base.onAwake(behaviour);

        item.onScreenChangedCallback += (float w, float h) => { update_presentation(); };
        item.onSizeChangedCallback += (syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) => { update_presentation(); };
        item.onLayerChangedCallback += (GameObject oObj, int previousLayer) =>
        {
            _option.item.layer = oObj.layer;
            if (_component != null)
                _component.item.layer = oObj.layer;
        };
        item.onTransparencyCallback += (float transparency) =>
        {
            _option.item.transparency = transparency;
            if (_component != null)
                _component.item.transparency = transparency;
        };
        // The container itself draws nothing: clear colour, no texture, no label.
        item.mesh.color = Color.clear;
        item.mesh.texture = null;
        text.text = string.Empty;
        text.Update();

        _option = msFactory.CreateImage();
        _option.item.name = "_option";
        _option.item.transform.parent = item.transform;
        _option.item.mesh.texture = null;
        _option.item.mesh.color = Color.clear;
        _option.text.text = string.Empty;
        // Hidden until setOptionIcon gets an icon, so until then the row gets the full width.
        _option.item.isActive = false;

        _zHeight = -0.001f;
    }

    public void onDestroy()
    {
        _base.onDestroy();
    }

    public void setOptionIcon(IconModel icon)
    {
        // A null icon hides the option and leaves its previous image in place; the layout is
        // redone either way, so the row widens or narrows.
        _option.item.isActive = icon != null;
        if (icon != null)
        {
            _option.image = icon.Icon;
            _option.imageColor = icon.IconTextureColor;
            _option.imageTextureSize = icon.IconTextureSize;
            _option.imageTextureOffset = icon.IconTextureOffset;
        }
        update_presentation();
    }

    public void AddComponent(syvelinIGui3dEveRowSwitchProController cmp) { add_component(cmp); }
    public void AddComponent(syvelinIGui3dEveRowPulseProController cmp) { add_component(cmp); }
    public void AddComponent(syvelinIGui3dEveRowLockProController cmp) { add_component(cmp); }
    public void AddComponent(syvelinIGui3dEveRowShutterProController cmp) { add_component(cmp); }
    public void AddComponent(syvelinIGui3dEveRowDropDownProController cmp) { add_component(cmp); }
    public void AddComponent(syvelinIGui3dEveRowSliderProController cmp) { add_component(cmp); }
    public void AddComponent(syvelinIGui3dEveRowTunerProController cmp) { add_component(cmp); }
    public void AddComponent(syvelinIGui3dEveRowChronothermostatProController cmp) { add_component(cmp); }
    public void AddComponent(syvelinIGui3dEveRowScenarioProController cmp) { add_component(cmp); }
    public void AddComponent(syvelinIGui3dEveRowRGBProController cmp) { add_component(cmp); }
    public void AddComponent(syvelinIGui3dEveRowSeekerProController cmp) { add_component(cmp); }
    public void AddComponent(syvelinIGui3dEveRowInfoColorProController cmp) { add_component(cmp); }
    public void AddComponent(syvelinIGui3dEveRowInfoColorTextProController cmp) { add_component(cmp); }
    public void AddComponent(syvelinIGui3dEveRowInfoProController cmp) { add_component(cmp); }
    public void AddComponent(syvelinIGui3dEveRowBrowserProController cmp) { add_component(cmp); }
    //
    // ENDOF "PUBLIC FUNCTIONS"

    // PRIVATE FUNCTIONS
    //
    private void add_component(syvelinIGui3dBaseController cmp)
    {
        // Only one row is kept: the previous row's game object is destroyed, and the new one takes
        // the container's layer and transparency.
        if (_component != null)
            Object.Destroy(_component.item.gameObject);
        _component = cmp;
        cmp.item.transform.parent = item.transform;
        cmp.item.layer = item.layer;
        cmp.item.transparency = item.transparency;
        update_presentation();
    }

    private void update_presentation()
    {
        // Returns until onAwake has created the option.
        if (_option == null)
            return;
        Vector3 size = item.size;
        // A 300 by 40 summary with an icon gives a 40 by 40 option at x 260 and a 260-wide row at
        // x 0; without an icon the side is 0 and the row is 300 wide.
        float side = _option.item.isActive ? size.y : 0f;
        _option.item.size = new Vector3(side, side);
        _option.item.transform.localPosition = new Vector3(size.x - side, 0, _zHeight);
        _option.imageScale = msUtility.CalculateScale(_option.item.size, 0.4f);
        _option.Update();
        if (_component != null)
        {
            _component.item.size = new Vector3(Mathf.Max(0, size.x - side), size.y);
            _component.item.transform.localPosition = new Vector3(0, 0, _zHeight);
            _component.Update();
        }
    }
    //
    // ENDOF "PRIVATE FUNCTIONS"
}
