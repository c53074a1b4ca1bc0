/*
 * Hosts the numeric pad's controller on a GameObject and forwards the lifecycle: Awake builds it
 * through onAwake, and OnDestroy calls onDestroy.
 */
using UnityEngine;

public class syvelinGui3dEveNumericPadPro : MonoBehaviour
{
    // PRIVATE MEMBERS
    //
    syvelinGui3dEveNumericPadProController _controller = new syvelinGui3dEveNumericPadProController();
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
    public syvelinIGui3dEveNumericPadProController syvelinController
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
