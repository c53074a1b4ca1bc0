/*
 * Unity component that owns one input-text row controller, starts it in Awake with this behaviour
 * as host and tears it down in OnDestroy; other code reaches the row only through
 * syvelinController.
 */
using UnityEngine;
using syvelin.Unity.Gui;
using EGfxState = syvelin.Unity.Gui.syvelinGui3dButtonProController.EGfxState;
using Event = syvelin.Unity.Gui.syvelinGui3dButtonProGfxEvent;

public class syvelinGui3dEveInputTextPro : MonoBehaviour
{
    // PRIVATE MEMBERS
    //
    syvelinGui3dEveInputTextProController _controller = new syvelinGui3dEveInputTextProController();
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
    public syvelinIGui3dEveInputTextProController syvelinController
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
