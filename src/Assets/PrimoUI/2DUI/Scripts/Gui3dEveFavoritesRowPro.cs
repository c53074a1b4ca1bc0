/*
 * Unity component that passes its Awake and OnDestroy calls to a favorites-row controller, turns
 * off OnGUI layout, and exposes that controller through its interface.
 */
using UnityEngine;

public class syvelinGui3dEveFavoritesRowPro: MonoBehaviour
{
	private syvelinGui3dEveFavoritesRowProController _controller = new syvelinGui3dEveFavoritesRowProController();

    public syvelinIGui3dEveFavoritesRowProController syvelinController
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
