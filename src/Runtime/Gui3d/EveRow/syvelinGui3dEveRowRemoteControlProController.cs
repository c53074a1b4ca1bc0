// The remote-control row (remote controls and media controllers): a tap on its icon opens the remote.
public class syvelinGui3dEveRowRemoteControlProController : syvelinGui3dEveRowIconProController, syvelinIGui3dEveRowRemoteControlProController
{
    public syvelinGui3dEveRowRemoteControlProEvent onRemoteControlPopUpClick { get; set; }

    public bool isHide { get { return IsHide; } set { IsHide = value; } }
    public bool isDisable { get { return IsDisable; } set { IsDisable = value; } }

    protected override void onComponentClicked()
    {
        if (onRemoteControlPopUpClick != null)
            onRemoteControlPopUpClick(this);
    }
}
