using UnityEngine;

// Easing curves of the animation clips: time 0..1 to progress 0..1.
public static class syvelinAnimatorEase
{
	public enum EType
	{
		Linear,
		OutLinear,
		InQuad,
		OutQuad
	}

	public static float Evaluate(EType eType, float t)
	{
		t = Mathf.Clamp01(t);
		switch (eType)
		{
			case EType.InQuad: return t * t;
			case EType.OutQuad: return 1f - (1f - t) * (1f - t);
			default: return t;
		}
	}
}
