/*
 * Converts between Unity's RGB Color and HSB. The constructor takes hue from whichever channel is
 * largest, and ToColor rebuilds RGB from the sixth of the hue wheel that the hue falls in. Alpha
 * is carried through unchanged.
 */
using UnityEngine;

// A colour as hue, saturation and brightness (each 0..1) with alpha; brightness is the largest channel.
public struct HSBColor
{
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor(Color color)
	{
		float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
		float min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
		float delta = max - min;
		h = 0f;
		s = max > 0f ? delta / max : 0f;
		b = max;
		a = color.a;
		// A grey (delta 0) keeps hue 0. Cyan (0,1,1) has green as its largest channel, so h = (2 +
		// 1) / 6 = 0.5.
		if (delta > 0f)
		{
			if (max == color.r)
				h = (color.g - color.b) / delta;
			else if (max == color.g)
				h = 2f + (color.b - color.r) / delta;
			else
				h = 4f + (color.r - color.g) / delta;
			h /= 6f;
			if (h < 0f)
				h += 1f;
		}
	}

	public Color ToColor()
	{
		float v = Mathf.Clamp01(b);
		float sat = Mathf.Clamp01(s);
		// Only the fraction of h counts, so 1.5 acts as 0.5. An h of 0.5 gives sector 3, i 3 and f
		// 0, and with s and b of 1 the result is (0,1,1).
		float sector = (h - Mathf.Floor(h)) * 6f;
		int i = (int)Mathf.Floor(sector) % 6;
		float f = sector - Mathf.Floor(sector);
		float p = v * (1f - sat);
		float q = v * (1f - sat * f);
		float t = v * (1f - sat * (1f - f));
		switch (i)
		{
			case 0: return new Color(v, t, p, a);
			case 1: return new Color(q, v, p, a);
			case 2: return new Color(p, v, t, a);
			case 3: return new Color(p, q, v, a);
			case 4: return new Color(t, p, v, a);
			default: return new Color(v, p, q, a);
		}
	}
}
