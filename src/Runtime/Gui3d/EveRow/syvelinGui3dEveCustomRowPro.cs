/*
 * This MonoBehaviour builds the custom row controller in Awake, destroys it in OnDestroy, and
 * exposes it through syvelinController.
 */
using UnityEngine;

public class syvelinGui3dEveCustomRowPro : MonoBehaviour
{
    // PRIVATE MEMBERS
    //
    syvelinGui3dEveCustomRowProController _controller = new syvelinGui3dEveCustomRowProController();
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
    public syvelinIGui3dEveCustomRowProController syvelinController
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
