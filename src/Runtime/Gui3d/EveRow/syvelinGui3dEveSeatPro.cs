/*
 * A MonoBehaviour shell for the seat row: Awake and OnDestroy are forwarded to its controller,
 * which it exposes through the interface.
 */
using UnityEngine;

public class syvelinGui3dEveSeatPro : MonoBehaviour
{
    private syvelinGui3dEveSeatProController _controller = new syvelinGui3dEveSeatProController();
    public syvelinIGui3dEveSeatProController syvelinController { get { return _controller; } }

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
