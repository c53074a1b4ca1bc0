using UnityEngine;

// The chronothermostat row: its icon is the on/off switch of the thermostat's programme (a tap
// toggles it and raises onValueChangeCallback), and the "_week" button opens its week of temperatures.
public class syvelinGui3dEveRowChronothermostatProController : syvelinGui3dEveRowIconProController, syvelinIGui3dEveRowChronothermostatProController
{
    private syvelinIGui3dButtonProController _week;

    public syvelinGui3dEveRowChronothermostatProEvent onValueChangeCallback { get; set; }
    public syvelinGui3dEveRowChronothermostatProEvent onChronothermostatPopUpClick { get; set; }

    public override void onAwake(MonoBehaviour behaviour)
    {
        base.onAwake(behaviour);
        _week = CreateButton("_week");
        _week.item.mesh.texture = syvelin.Unity.Gui.System.skin.eveTimerTexture;
        _week.item.mesh.color = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
        _week.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            if (_isTimerMode)
                raiseClickComponent();
            else if (onChronothermostatPopUpClick != null)
                onChronothermostatPopUpClick(this);
        };
        update_presentation();
    }

    public void SetValue(bool value)
    {
        _componentSelected = value;
        update_presentation();
    }

    public bool GetValue()
    {
        return _componentSelected;
    }

    public string GetValueAsString()
    {
        return _componentSelected ? "1" : "0";
    }

    protected override void onComponentClicked()
    {
        SetValue(!_componentSelected);
        if (onValueChangeCallback != null)
            onValueChangeCallback(this);
    }

    protected override void update_presentation()
    {
        if (_week == null)
            return;
        // the week button shows in the list style only, left of the switch
        _week.item.isActive = !_isHide && _baseItem.item.eVisualStyle == syvelinGui3dItem.EVisualStyle.RowStyle;
        PlaceSquare(_week, 1);
        _week.item.mesh.scale = msUtility.CalculateScale(_week.item.size, 0.6f);
        _week.item.mesh.Update();
        base.update_presentation();
    }
}
