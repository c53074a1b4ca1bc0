using System.Collections;
using UnityEngine;

// A loading wheel (speed in degrees a second); SetTimeout raises onTimeoutCallback after the
// seconds given unless the loader is hidden or destroyed first.
public class syvelinGui3dLoaderProController : syvelinGui3dBaseProController, syvelinIGui3dLoaderProController
{
	Coroutine _timeout;

	public float speed { get; set; } = 180f;
	public Color color { get { return _item.mesh.color; } set { _item.mesh.color = value; } }
	public syvelinGui3dLoaderProEvent onTimeoutCallback { get; set; }

	public void SetTimeout(float seconds)
	{
		if (_timeout != null)
			_behaviour.StopCoroutine(_timeout);
		_timeout = _behaviour.StartCoroutine(timeout(seconds));
	}

	IEnumerator timeout(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		_timeout = null;
		if (_item.isActive && onTimeoutCallback != null)
			onTimeoutCallback(this);
	}
}
