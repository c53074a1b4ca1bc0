/*
 * A MonoBehaviour shell for the switch row that creates its controller, forwards Awake and
 * OnDestroy to it and exposes it through the controller interface.
 */
using UnityEngine;

public class syvelinGui3dEveRowSwitchPro : MonoBehaviour
{
    private syvelinGui3dEveRowSwitchProController _controller = new syvelinGui3dEveRowSwitchProController();

    public syvelinIGui3dEveRowSwitchProController syvelinController { get { return _controller; } }

    private void Awake()
    {
        useGUILayout = false;
        _controller.onAwake(this);
    }

    private void OnDestroy()
    {
        _controller.onDestroy();
    }
}
