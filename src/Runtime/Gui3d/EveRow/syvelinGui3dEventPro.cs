/*
 * Unity component that owns one event-pro controller, hands itself to it on Awake and tells it on
 * OnDestroy; other code reaches it through syvelinController.
 */
using UnityEngine;

public class syvelinGui3dEventPro : MonoBehaviour
{
    // PRIVATE MEMBERS
    //
    syvelinGui3dEventProController _controller = new syvelinGui3dEventProController();
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
    public syvelinIGui3dEventProController syvelinController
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
