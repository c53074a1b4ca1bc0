public delegate void syvelinAnimationClipEvent(syvelinIAnimationClip sender, float easeDelta);

// An animation from start to end over duration seconds: start, each frame and end are raised
// with the eased progress.
public interface syvelinIAnimationClip
{
	float duration { get; set; }
	syvelinAnimatorEase.EType easeType { get; set; }
	object start { get; set; }
	object end { get; set; }
	bool isPlaying { get; }
	syvelinAnimationClipEvent onStartCallback { get; set; }
	syvelinAnimationClipEvent onUpdateCallback { get; set; }
	syvelinAnimationClipEvent onEndCallback { get; set; }
	void Start(float delay);
}
