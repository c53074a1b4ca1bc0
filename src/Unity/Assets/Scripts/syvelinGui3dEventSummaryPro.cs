/*
 * MonoBehaviour wrapper that owns an event-summary controller. It disables useGUILayout, hands
 * itself to the controller on Awake, lets the controller clean up on OnDestroy, and exposes it
 * through syvelinController.
 */
using UnityEngine;
using UnityEngine.UI;

public class syvelinGui3dEventSummaryPro : MonoBehaviour
{

    #region Member
    private syvelinGui3dEventSummaryProController   _controller = new syvelinGui3dEventSummaryProController();
    #endregion

    #region Properties
    public syvelinIGui3dEveEventSummaryProController syvelinController
    {
        get
        {
            return _controller;
        }
    }
    #endregion

    #region MonoBehaviour handlers
    void Awake()
    {
        useGUILayout = false;
        _controller.onAwake(this);
    }

    void OnDestroy()
    {
        _controller.onDestroy();
    }
    #endregion

}
