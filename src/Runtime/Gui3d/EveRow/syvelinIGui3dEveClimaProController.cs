/*
 * Defines the clima panel and its change callbacks. Power is a bool and the set point is a string.
 * Mode and fan speed are ints that sit beside the string name lists given by SetModes and
 * SetFanSpeeds. The panel also exposes its tuner row.
 */
using System.Collections.Generic;

public delegate void syvelinGui3dEveClimaProEvent(syvelinIGui3dEveClimaProController sender);

public interface syvelinIGui3dEveClimaProController : syvelinIGui3dBaseController
{
    syvelinIGui3dEveRowTunerProController Tuner { get; }
    bool power { get; set; }
    string temperature { get; set; }
    int mode { get; set; }
    int fanSpeed { get; set; }

    syvelinGui3dEveClimaProEvent onPowerChange { get; set; }
    syvelinGui3dEveClimaProEvent onSetPointChange { get; set; }
    syvelinGui3dEveClimaProEvent onModeChange { get; set; }
    syvelinGui3dEveClimaProEvent onFanSpeedChange { get; set; }

    void SetModes(List<string> modes);
    void SetFanSpeeds(List<string> fanSpeeds);
}
