/*
 * Unity component that passes its Awake and OnDestroy calls to a
 * syvelinGui3dEveRowHUEProController, turns off OnGUI layout, and exposes that controller through
 * its interface.
 */
using UnityEngine;

public class syvelinGui3dEveHUERowPro: MonoBehaviour
{
	private syvelinGui3dEveRowHUEProController _controller = new syvelinGui3dEveRowHUEProController();

    public syvelinIGui3dEveRowHUEProController syvelinController
    {
        get { return _controller; }
    }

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
