using UnityEngine;
using syvelin.Unity.Gui;

public class syvelinGui3dEveCheckInPro : MonoBehaviour
{
	syvelinGui3dEveCheckInProController _controller = new syvelinGui3dEveCheckInProController();

	// get only access to _controller
	public syvelinIGui3dEveCheckInProController syvelinController
	{
		get
		{
			return _controller;
		}
	}

	/// <summary>
	/// Awake is called when the script instance is being loaded
	/// </summary>
	private void Awake()
	{
		// No OnGUI layout pass is needed; drawing goes through the Gui3d controller.
		useGUILayout = false;
		// The controller builds its items on Awake, before any Update uses them.
		_controller.onAwake(this);
	}

	/// <summary>
	/// OnDestroy is called when the MonoBehaviour will be destroyed
	/// </summary>
	private void OnDestroy()
	{
		_controller.onDestroy();
	}

}
