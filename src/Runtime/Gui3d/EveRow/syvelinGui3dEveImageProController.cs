using UnityEngine;

// The Eve image: a preset button showing a picture, fitted whole (letterBox) or filling it.
public class syvelinGui3dEveImageProController : syvelinGui3dEveButtonPresetProController, syvelinIGui3dEveImageProController
{
    // PRIVATE MEMBERS
    //
    private bool _isHide;
    private bool _isDisable;
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
    public bool letterBox { get; set; }
    public syvelinGui3dImageProEvent onClickedCallback { get; set; }
    public syvelinGui3dImageProGfxEvent onGfxStateCallback { get; set; }

    public bool IsHide
    {
        get { return _isHide; }
        set { _isHide = value; _item.mesh.isTrasparent = value; Update(); }
    }

    public bool IsDisable
    {
        get { return _isDisable; }
        set { _isDisable = value; _item.isInteractive = !value; Update(); }
    }
    //
    // ENDOF "PUBLIC FUNCTIONS"

    protected override void onGfxState(EGfxState eState)
    {
        if (onGfxStateCallback != null)
            onGfxStateCallback(this, _isDisable ? EGfxState.Disable : eState);
    }

    protected override void onClicked(int id)
    {
        if (onClickedCallback != null)
            onClickedCallback(this, id);
    }
}
