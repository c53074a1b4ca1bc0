using System;
using UnityEngine;

// The idle timer of the Eve app: every touch resets it; when the idle time set on the settings
// page ("idleTime" on, "idleTimeValue" minutes) runs out, onTimeout is raised.
public class CYMEBEXScreenDelayTimer
{
	static CYMEBEXScreenDelayTimer _instance;
	float _lastTouch;

	public Action onTimeout;

	public static CYMEBEXScreenDelayTimer Instance()
	{
		if (_instance == null)
			_instance = new CYMEBEXScreenDelayTimer();
		return _instance;
	}

	public void Reset()
	{
		_lastTouch = Time.time;
	}

	// called every frame by the app
	public void Update()
	{
		if (PlayerPrefs.GetInt("idleTime", 0) != 1)
			return;
		if (Input.touchCount > 0)
			Reset();
		if (Time.time - _lastTouch >= PlayerPrefs.GetInt("idleTimeValue", 1) * 60f)
		{
			Reset();
			if (onTimeout != null)
				onTimeout();
		}
	}
}
