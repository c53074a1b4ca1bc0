/*
 * MonoBehaviour wrapper that creates a timing scheduler controller, forwards Awake and OnDestroy
 * to it, and exposes it through an interface property.
 */
using UnityEngine;

using syvelin.Unity;

public class syvelinGui3dTimingSchedulerPro : MonoBehaviour {

	private syvelinGui3dTimingSchedulerProController _controller = new syvelinGui3dTimingSchedulerProController();

	public syvelinIGui3dTimingSchedulerProController syvelinController
	{
		get
		{
			return _controller;
		}
	}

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
