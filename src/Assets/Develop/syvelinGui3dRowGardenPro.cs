/*
 * Component that owns a garden-row controller, turns off GUI layout and passes Awake and OnDestroy
 * to it, which builds and tears down the row.
 */
using UnityEngine;

public class syvelinGui3dRowGardenPro : MonoBehaviour {
    syvelinGui3dRowGardenProController _controller = new syvelinGui3dRowGardenProController();

    public syvelinIGui3dRowGardenProController syvelinController { get { return _controller; }}

    void Awake() {
        useGUILayout = false;
        _controller.onAwake(this);
    }

    void OnDestroy() {
        _controller.onDestroy();
    }
}
