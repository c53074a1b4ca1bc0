using UnityEngine;

// A MonoBehaviour that plays one animation clip on its GameObject and removes itself at the end.
public class syvelinAnimationClipEmpty : MonoBehaviour
{
	syvelinAnimationClip _clip = new syvelinAnimationClip();

	public syvelinIAnimationClip syvelinAnimationClip { get { return _clip; } }

	void Update()
	{
		if (!_clip.Tick(Time.deltaTime) && !_clip.isPlaying)
			Destroy(this);
	}
}
