/*
 * This MonoBehaviour starts the dynamic row controller in Awake, ends it in OnDestroy, and exposes
 * it through syvelinController.
 */
using UnityEngine;

public class syvelinGui3dEveDynamicPro : MonoBehaviour
{
    private syvelinGui3dEveDynamicProController _controller = new syvelinGui3dEveDynamicProController();
    public syvelinIGui3dEveDynamicProController syvelinController { get { return _controller; } }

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
