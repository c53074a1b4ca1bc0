/*
 * Unity component that owns a list-view controller, hands it this behaviour in Awake and calls its
 * onDestroy in OnDestroy; callers reach the controller only through its interface via
 * syvelinController.
 */
using syvelin.Unity.Gui;
using EGfxState = syvelin.Unity.Gui.syvelinGui3dButtonProController.EGfxState;
using Event = syvelin.Unity.Gui.syvelinGui3dButtonProGfxEvent;

public class syvelinGui3dEveListViewPro : UnityEngine.MonoBehaviour
{
    // PRIVATE MEMBERS
    //
    syvelinGui3dEveListViewProController _controller = new syvelinGui3dEveListViewProController();
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
    public syvelinIGui3dEveListViewProController syvelinController
    {
        get { return _controller; }
    }

    void Awake()
    {
        useGUILayout = false;
        _controller.onAwake(this);
    }

    void OnDestroy()
    {
        _controller.onDestroy();
    }
    //
    // ENDOF "PUBLIC FUNCTIONS"
}
