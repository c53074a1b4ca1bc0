/*
 * MonoBehaviour wrapper that creates its row timer editor controller, forwards Unity's Awake and
 * OnDestroy to it, and exposes it through an interface property.
 */
using UnityEngine;

using syvelin.Unity;

public class syvelinGui3dEveRowTimerEditorPro : MonoBehaviour {

	private syvelinGui3dEveRowTimerEditorProController _controller = new syvelinGui3dEveRowTimerEditorProController();

	public syvelinIGui3dEveRowTimerEditorProController syvelinController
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
