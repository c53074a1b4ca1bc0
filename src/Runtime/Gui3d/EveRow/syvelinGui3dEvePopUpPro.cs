/*
 * A Unity component that owns a pop-up controller. Awake turns off OnGUI layout and initialises
 * the controller with this behaviour, OnDestroy releases it, and syvelinController exposes it
 * through its interface.
 */
using UnityEngine;

public class syvelinGui3dEvePopUpPro : MonoBehaviour
{
    // PRIVATE MEMBERS
    //
    syvelinGui3dEvePopUpProController _controller = new syvelinGui3dEvePopUpProController();
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
    public syvelinIGui3dEvePopUpProController syvelinController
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
