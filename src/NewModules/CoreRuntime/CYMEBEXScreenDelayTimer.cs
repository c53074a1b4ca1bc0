using System;
using UnityEngine;

// The idle timer of the Eve app: every touch resets it; when idleSeconds (the idle time the app
// takes from the settings page at login; 0: none) pass without one, onTimeout is raised.
public class CYMEBEXScreenDelayTimer
{
	static CYMEBEXScreenDelayTimer _instance;
	float _lastTouch;

	public float idleSeconds;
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
		if (idleSeconds <= 0)
			return;
		if (Input.touchCount > 0)
			Reset();
		if (Time.time - _lastTouch >= idleSeconds)
		{
			Reset();
			if (onTimeout != null)
				onTimeout();
		}
	}
}
