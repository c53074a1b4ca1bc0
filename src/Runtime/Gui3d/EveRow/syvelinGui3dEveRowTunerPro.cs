using UnityEngine;
using System.Collections;

public class syvelinGui3dEveRowTunerPro : MonoBehaviour
{
    // PRIVATE MEMBERS
    //
    syvelinGui3dEveRowTunerProController _controller = new syvelinGui3dEveRowTunerProController();
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
    public syvelinIGui3dEveRowTunerProController syvelinController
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

    // held minus: the controller starts it on down and stops it on up
    IEnumerator co_Decrement()
    {
        yield return new WaitForSeconds(1);
        while (true)
        {
            double cValue = _controller.GetValue();
            cValue -= _controller.increment;
            _controller.SetValue(cValue);

            yield return new WaitForSeconds(0.1f);
        }
    }

    // held plus
    IEnumerator co_Increment()
    {
        yield return new WaitForSeconds(1);
        while (true)
        {
            double cValue = _controller.GetValue();
            cValue += _controller.increment;
            _controller.SetValue(cValue);

            yield return new WaitForSeconds(0.1f);
        }
    }
}
