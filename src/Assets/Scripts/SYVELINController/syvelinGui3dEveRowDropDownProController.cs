/*
 * Unity component that turns off OnGUI layout on wake, then wakes a drop-down row controller and
 * forwards its own destruction to it.
 */
using UnityEngine;

public class syvelinGui3dEveRowDropDownPro : MonoBehaviour
{
    private syvelinGui3dEveRowDropDownProController _controller = new syvelinGui3dEveRowDropDownProController();
    public syvelinIGui3dEveRowDropDownProController syvelinController { get { return _controller; } }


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
