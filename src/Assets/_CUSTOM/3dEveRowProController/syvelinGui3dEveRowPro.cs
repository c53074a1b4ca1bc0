/*
 * Creates a controller, passes it this component on Awake, tells it on OnDestroy, and exposes it
 * through an interface.
 */
using UnityEngine;

public class syvelinGui3dEveRowPro : MonoBehaviour
{
    syvelinGui3dEveRowProController _controller = new syvelinGui3dEveRowProController();
    public syvelinIGui3dEveRowProController syvelinController { get { return _controller; } }
    void Awake()
    {
        // Skips Unity's GUILayout pass for this component.
        useGUILayout = false;
        _controller.onAwake(this);
    }

    void OnDestroy()
    {
        _controller.onDestroy();
    }
}
