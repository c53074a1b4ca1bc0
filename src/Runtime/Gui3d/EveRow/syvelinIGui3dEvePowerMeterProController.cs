/// <summary>
/// Defines the chart callbacks of a power meter row, which has energy and power readings and chart
/// buttons.
/// </summary>
public delegate void syvelinGui3dEvePowerMeterProEvent();

public interface syvelinIGui3dEvePowerMeterProController : syvelinIGui3dBaseController
{
    // PUBLIC PROPERTIES
    //
    syvelinGui3dEveRowChildComponentProEvent onClickComponentCallback { get; set; }
    /// <summary>
    /// These two use a parameterless delegate, so unlike the other callbacks they do not say which
    /// meter raised them. A handler shared by several meters cannot tell them apart.
    /// </summary>
    syvelinGui3dEvePowerMeterProEvent onPowerChartClick { get; set; }
    syvelinGui3dEvePowerMeterProEvent onEnergyChartClick { get; set; }
    bool isArrowSubMenuVisible { get; set; }
    bool isTimerMode { get; set; }
    bool IsDisable { get; set; }
    bool IsHide { get; set; }
    float maxValue { get; set; }
    syvelinGui3dEveRowProController baseItemRow { get; }
    //
    // ENDOF "PUBLIC PROPERTIES"

    // PUBLIC FUNCTIONS
    //
    void setIcons(IconModel energyIcon, IconModel powerIcon);
    void setEnergyValue(string text);
    void setPowerValue(string text);
    void setPowerValue(float value);
    /// <summary>
    /// Each chart button is shown or hidden on its own.
    /// </summary>
    void setChartButtons(bool isPowerButtonVisible, bool isEnergyButtonVisible);
    //
    // ENDOF "PUBLIC FUNCTIONS"
}
