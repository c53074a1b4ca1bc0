/*
 * Component that owns a scheduler-row controller, turns off GUI layout and passes its Awake and
 * OnDestroy on to that controller.
 */
using UnityEngine;

public class syvelinGui3dEveRowSchedulerPro : MonoBehaviour {
    syvelinGui3dEveRowSchedulerProController _controller = new syvelinGui3dEveRowSchedulerProController();

    public syvelinIGui3dEveRowSchedulerProController syvelinController { get { return _controller; } }

    void Awake() {
        useGUILayout = false;
        _controller.onAwake(this);
    }

    void OnDestroy() {
        _controller.onDestroy();
    }
}
