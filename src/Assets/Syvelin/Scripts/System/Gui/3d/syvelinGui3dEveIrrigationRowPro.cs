/*
 * Unity component that builds one irrigation row controller with itself, calls its onAwake with
 * this behaviour when Unity wakes the object and its onDestroy on OnDestroy, and exposes it
 * through syvelinController.
 */
using UnityEngine;

public class syvelinGui3dEveIrrigationRowPro : MonoBehaviour
{
    #region Instance variables

    private syvelinGui3dEveIrrigationRowProController _controller = new syvelinGui3dEveIrrigationRowProController();

    #endregion Instance variables

    public syvelinGui3dEveIrrigationRowPro()
    {
    }

    public syvelinIGui3dEveIrrigationRowProController syvelinController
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
}
