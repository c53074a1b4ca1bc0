/*
 * A Unity component that creates one controller, exposes it through an interface-typed property,
 * and passes its Awake and OnDestroy events on to it.
 */
using UnityEngine;

public class syvelinGui3dChartPro : MonoBehaviour {
	
	private syvelinGui3dChartProController _controller = new syvelinGui3dChartProController( 0 );

	//----------------------------------------
	// standard
	
	public syvelinGui3dChartPro() {
	}

	public syvelinIGui3dChartProController syvelinController {
		get { return _controller; }
	}
	
	void Awake() {
		// Turns off the GUILayout pass for this component's OnGUI calls before the controller is
		// handed this component.
		useGUILayout = false;
		_controller.onAwake( this );
	}

	void OnDestroy() {
		_controller.onDestroy();
	}
}
