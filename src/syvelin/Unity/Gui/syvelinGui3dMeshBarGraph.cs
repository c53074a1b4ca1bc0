using UnityEngine;

// Bar graph mesh stand-in. value (0..1) lights that part of the bars; each bar takes its colour from
// the ramp (colors at the positions in datum, blended between them unless stepped) and the lit or
// unlit alpha.
public class syvelinGui3dMeshBarGraph : syvelinIGui3dMeshBarGraph
{
	int _bars;
	EBarGraphVisual _eVisual;
	EBarGraphOrientation _eOrientation;
	Color[] _colors = new Color[] { Color.white };
	float[] _datum = new float[] { 0f };
	bool _stepped;
	float _offAlpha = 1f;
	float _onAlpha = 1f;
	Color[] _barColors = new Color[0];

	public int bars { get { return _bars; } }
	public EBarGraphVisual eVisual { get { return _eVisual; } }
	public EBarGraphOrientation eOrientation { get { return _eOrientation; } }
	public float value { get; set; }
	public float barCircleSpace { get; set; }
	public float barCircleSize { get; set; }
	public Color[] barColors { get { return _barColors; } }

	public void Rebuild(int bars, EBarGraphVisual eVisual, EBarGraphOrientation eOrientation)
	{
		_bars = bars;
		_eVisual = eVisual;
		_eOrientation = eOrientation;
		_barColors = new Color[bars];
		Update();
	}

	public void SetAlpha(float offAlpha, float onAlpha)
	{
		_offAlpha = offAlpha;
		_onAlpha = onAlpha;
	}

	public void SetColors(Color[] colors, float[] datum, bool stepped)
	{
		_colors = colors;
		_datum = datum;
		_stepped = stepped;
	}

	public void Update()
	{
		int lit = Mathf.RoundToInt(Mathf.Clamp01(value) * _bars);
		for (int i = 0; i < _bars; i++)
		{
			Color c = ramp(_bars > 1 ? (float)i / (_bars - 1) : 0f);
			c.a = i < lit ? _onAlpha : _offAlpha;
			_barColors[i] = c;
		}
	}

	Color ramp(float t)
	{
		int last = Mathf.Min(_colors.Length, _datum.Length) - 1;
		for (int k = 0; k < last; k++)
		{
			if (t <= _datum[k + 1])
			{
				if (_stepped || _datum[k + 1] <= _datum[k])
					return _colors[k];
				return Color.Lerp(_colors[k], _colors[k + 1], (t - _datum[k]) / (_datum[k + 1] - _datum[k]));
			}
		}
		return _colors[last];
	}
}
