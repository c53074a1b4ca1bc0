// The clock of an animation clip, advanced by its behaviour each frame.
public class syvelinAnimationClip : syvelinIAnimationClip
{
	/// <summary>
	/// Seconds since the start; it is negative while a delay is still running.
	/// </summary>
	float _time;
	bool _started;

	public float duration { get; set; } = 0.25f;
	public syvelinAnimatorEase.EType easeType { get; set; }
	public object start { get; set; }
	public object end { get; set; }
	public bool isPlaying { get; private set; }
	public syvelinAnimationClipEvent onStartCallback { get; set; }
	public syvelinAnimationClipEvent onUpdateCallback { get; set; }
	public syvelinAnimationClipEvent onEndCallback { get; set; }

	public void Start(float delay)
	{
		// A delay of 0.5 gives _time -0.5, so Tick returns true without any callback until 0.5 s
		// have been added.
		_time = -delay;
		_started = false;
		isPlaying = true;
	}

	// advances deltaTime seconds; returns false once the clip has ended
	public bool Tick(float deltaTime)
	{
		if (!isPlaying)
			return false;
		_time += deltaTime;
		if (_time < 0)
			return true;
		// onStartCallback fires once, on the first tick that reaches zero or more.
		if (!_started)
		{
			_started = true;
			if (onStartCallback != null)
				onStartCallback(this, 0f);
		}
		// On the tick that reaches duration, only onEndCallback runs (with 1), and
		// onUpdateCallback is skipped.
		if (_time >= duration)
		{
			isPlaying = false;
			if (onEndCallback != null)
				onEndCallback(this, 1f);
			return false;
		}
		if (onUpdateCallback != null)
			onUpdateCallback(this, syvelinAnimatorEase.Evaluate(easeType, duration > 0 ? _time / duration : 1f));
		return true;
	}
}
