using UnityEngine;

// MonoBehaviour wrapper of the framework's own controllers (button, text, image, list, ...).
public class syvelinGui3dPro<T> : MonoBehaviour where T : syvelinIGui3dBaseController, new()
{
	T _controller = new T();
	public T syvelinController { get { return _controller; } }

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
