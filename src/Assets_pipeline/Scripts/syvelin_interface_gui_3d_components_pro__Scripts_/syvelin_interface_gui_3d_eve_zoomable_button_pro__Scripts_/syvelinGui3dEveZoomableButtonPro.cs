/*
 * MonoBehaviour wrapper that passes itself to a zoomable button controller's onAwake in Awake,
 * forwards OnDestroy, and exposes that controller through an interface property.
 */
using UnityEngine;

public class syvelinGui3dEveZoomableButtonPro : MonoBehaviour
{
	private syvelinGui3dEveZoomableButtonProController _controller = new syvelinGui3dEveZoomableButtonProController();
#region Public Properties
	public syvelinIGui3dEveZoomableButtonProController syvelinController
	{
		get { return _controller; }
	}
#endregion
#region Life Cycle
	void Awake()
	{
		useGUILayout = false;
		_controller.onAwake(this);
	}
	void OnDestroy()
	{
		_controller.onDestroy();
	}
#endregion
}
