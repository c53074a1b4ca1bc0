/*
 * A Unity component holding a remote-player controller. It turns off OnGUI layout and initialises
 * the controller in Awake, releases it in OnDestroy, and exposes it through syvelinController.
 */
using UnityEngine;

public class syvelinGui3dEveRemotePlayerPro : MonoBehaviour
{
    private syvelinGui3dEveRemotePlayerProController _controller = new syvelinGui3dEveRemotePlayerProController();
    public syvelinIGui3dEveRemotePlayerProController syvelinController { get { return _controller; } }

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
