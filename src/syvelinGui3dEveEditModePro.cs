/*
 * Hosts an edit-mode controller on a GameObject: Awake turns off GUI layout and initialises the
 * controller, and OnDestroy passes teardown on to it.
 */
using UnityEngine;

//*************************************************************************
public class syvelinGui3dEveEditModePro : MonoBehaviour
{
    syvelinGui3dEveEditModeProController _controller = new syvelinGui3dEveEditModeProController();
	//*************************************************************************
 	public syvelinIGui3dEveEditModeProController syvelinController {get{return(_controller);}}
	//*************************************************************************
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
