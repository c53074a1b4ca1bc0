/// <summary>
/// Defines the chronothermostat callbacks. The plain event carries only the sender. The temperature
/// event also carries the day, the hour and the new float value of a single cell.
/// </summary>
public delegate void syvelinGui3dEveChronothermostatProEvent(syvelinIGui3dEveChronothermostatProController sender);
public delegate void syvelinGui3dEveChronothermostatProTemperatureEvent(syvelinIGui3dEveChronothermostatProController sender, int day, int hour, float value);

// The chronothermostat panel: the mode of a TimedThermostat and its set point for each hour of the week.
public interface syvelinIGui3dEveChronothermostatProController : syvelinIGui3dBaseController
{
    float valueMin { get; set; }
    float valueMax { get; set; }
    float valueStep { get; set; }
    syvelinGui3dEveChronothermostatProEvent onStateChangeCallback { get; set; }
    syvelinGui3dEveChronothermostatProTemperatureEvent onTemperatureChangeCallback { get; set; }
    /// <summary>
    /// This callback gets only the sender, so its handler must read the whole set back through
    /// GetTemperaturesValue.
    /// </summary>
    syvelinGui3dEveChronothermostatProEvent onTemperaturesChangeCallback { get; set; }
    void SetIcon(IconModel floor, IconModel cold, IconModel hot, IconModel state);
    void SetValue(bool state);
    void SetValue(float[] temperatures);
    bool GetStateValue();
    float[] GetTemperaturesValue();
}
