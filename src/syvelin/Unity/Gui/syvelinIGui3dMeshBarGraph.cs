using UnityEngine;

// The bars of a bar graph: how many, their shape, the colour ramp and the alpha of lit and unlit bars.
// Drawing is a stand-in: each bar keeps the colour it would be drawn with.
public interface syvelinIGui3dMeshBarGraph
{
	int bars { get; }
	EBarGraphVisual eVisual { get; }
	EBarGraphOrientation eOrientation { get; }
	float value { get; set; }
	float barCircleSpace { get; set; }
	float barCircleSize { get; set; }
	Color[] barColors { get; }
	void Rebuild(int bars, EBarGraphVisual eVisual, EBarGraphOrientation eOrientation);
	void SetAlpha(float offAlpha, float onAlpha);
	void SetColors(Color[] colors, float[] datum, bool stepped);
	void Update();
}
