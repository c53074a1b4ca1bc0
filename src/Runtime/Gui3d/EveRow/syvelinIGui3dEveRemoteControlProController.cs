/// <summary>
/// Defines the key callback of a remote control, which reports the int index of the key pressed.
/// </summary>
public delegate void syvelinGui3dEveRemoteControlProKeyEvent(syvelinIGui3dEveRemoteControlProController sender, int index);

public interface syvelinIGui3dEveRemoteControlProController : syvelinIGui3dBaseController
{
    int selectedDevice { get; set; }
    syvelinGui3dEveRemoteControlProKeyEvent onNavigationPadClick { get; set; }
    syvelinGui3dEveRemoteControlProKeyEvent onKeyPadClick { get; set; }
    /// <summary>
    /// SetData loads the keys from one RemoteControllerModel.
    /// </summary>
    void SetData(RemoteControllerModel model);
}
