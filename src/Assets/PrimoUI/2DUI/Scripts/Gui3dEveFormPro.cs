/*
 * Unity component that passes its Awake and OnDestroy calls to a form controller, turns off OnGUI
 * layout, and exposes that controller through its interface.
 */
using UnityEngine;

public class syvelinGui3dEveFormPro: MonoBehaviour
{
	private syvelinGui3dEveFormProController _controller = new syvelinGui3dEveFormProController();

    public syvelinIGui3dEveFormProController syvelinController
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
