/*
 * Turns a JSON string into meshes and texts parented under the item. SetData stores the string and
 * draw rebuilds everything: it destroys what the last draw made, parses the JSON and hands the
 * root to walk. walk descends through lists and objects, carrying the nearest min and max, and
 * sends each object to series, bar or label. These scale their values with the item's current
 * size, so a change of size or of colour triggers a full redraw.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// The framework's chart: draws the chart JSON that ILogicPlugin.libs.Charts writes (toJSONString).
// Each object with points (area, line) or steps (bar) becomes a chart mesh, each object with a text
// (axis labels) a text, scaled into the item between the chart's min and max; a text under each
// mesh reads its values.
public class syvelinGui3dChartProController : syvelinGui3dBaseProController, syvelinIGui3dChartProController
{
	/// <summary>
	/// The layer given to every mesh and text the chart creates.
	/// </summary>
	int _layer;
	string _data = string.Empty;
	/// <summary>
	/// Holds the top-level GameObjects of the last draw so the next draw can destroy them, and
	/// children such as value texts go with their parent.
	/// </summary>
	List<GameObject> _drawn = new List<GameObject>();

	Color _color = Color.white;

	public Color color
	{
		get { return _color; }
		set { _color = value; draw(); }
	}

	public syvelinGui3dChartProController(int layer)
	{
		_layer = layer;
	}

	public override void onAwake(MonoBehaviour behaviour)
	{
		base.onAwake(behaviour);
		_item.mesh.isTrasparent = true;
		// Positions are multiplied by the item's size, so a resize has to redraw.
		_item.onSizeChangedCallback += (syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) => { draw(); };
	}

	public void SetData(string json)
	{
		_data = json ?? string.Empty;
		draw();
	}

	void draw()
	{
		foreach (GameObject o in _drawn)
			Object.Destroy(o);
		_drawn.Clear();
		// An empty or blank string leaves the chart empty, since the old drawing has already been
		// removed.
		if (_data.Trim().Length == 0)
			return;
		object root;
		try { root = fastJSON.JSON.Parse(_data); }
		catch (System.Exception e)
		{
			syvelin.Console.WriteLine("chart: " + e.Message);
			return;
		}
		// The root starts with min and max both 0, so scale takes values as fractions of the
		// height until an object sets a range.
		walk(root, 0, 0);
	}

	void walk(object node, double min, double max)
	{
		// Lists are walked item by item, and values that are neither list nor object are ignored.
		List<object> list = node as List<object>;
		if (list != null)
		{
			foreach (object o in list)
				walk(o, min, max);
			return;
		}
		Dictionary<string, object> d = node as Dictionary<string, object>;
		if (d == null)
			return;
		// An object's min or max overrides the inherited one for itself and everything below it.
		if (d.ContainsKey("min")) min = number(d["min"]);
		if (d.ContainsKey("max")) max = number(d["max"]);
		// Only one drawing per object, in this order: points beat steps and steps beat text.
		if (d.ContainsKey("points"))
			series(d, d["points"] as List<object>, min, max);
		else if (d.ContainsKey("steps"))
			bar(d, d["steps"] as List<object>, min, max);
		else if (d.ContainsKey("text") && d["text"] is string)
			label(d);
		// The object's other members are walked too, so nested series inherit its range; points
		// and steps are skipped because they were already drawn.
		foreach (KeyValuePair<string, object> p in d)
			if (p.Key != "points" && p.Key != "steps")
				walk(p.Value, min, max);
	}

	// a line or area: its points from left (x 0) to right (x 1)
	void series(Dictionary<string, object> d, List<object> points, double min, double max)
	{
		if (points == null)
			return;
		List<Vector3> p = new List<Vector3>();
		List<Color> c = new List<Color>();
		List<string> values = new List<string>();
		Color col = rgba(d, "rgba");
		foreach (object o in points)
		{
			Dictionary<string, object> pt = o as Dictionary<string, object>;
			// Points lacking x or y are skipped instead of drawn at 0.
			if (pt == null || !pt.ContainsKey("x") || !pt.ContainsKey("y"))
				continue;
			double x = number(pt["x"]), y = number(pt["y"]);
			// x is a fraction of the width (0.5 on a 4-wide item gives 2), and y goes through the
			// range.
			p.Add(new Vector3((float)x * _item.size.x, scale(y, min, max), 0));
			c.Add(col);
			// The value text reads "x: y", e.g. "0.5: 12.35" for x 0.5 and y 12.345.
			values.Add(text(x) + ": " + text(y));
		}
		// Lines and areas both use EChartType.Line, and the mesh takes the object's name when it
		// has one.
		mesh(d.ContainsKey("name") ? d["name"].ToString() : "_line", EChartType.Line, p, c, values);
	}

	// a bar: its steps stacked at x, w wide, each in its colour
	void bar(Dictionary<string, object> d, List<object> steps, double min, double max)
	{
		if (steps == null)
			return;
		List<object> colors = d.ContainsKey("rgba") ? d["rgba"] as List<object> : null;
		// The bar's x defaults to 0, the left edge.
		float x = (float)number(d.ContainsKey("x") ? d["x"] : 0) * _item.size.x;
		List<Vector3> p = new List<Vector3>();
		List<Color> c = new List<Color>();
		List<string> values = new List<string>();
		// Steps stack from min: with min 0, max 10, height 2 and steps [3, 5], the first segment
		// runs from y 0 to 0.6 and the second from 0.6 to 1.6.
		double bottom = min;
		for (int i = 0; i < steps.Count; i++)
		{
			double value = number(steps[i]);
			// Step i takes colour i of the rgba list, and any step beyond the list takes the chart
			// colour.
			Color col = (colors != null && i < colors.Count) ? syvelinMathUtility.ColorFromHex(colors[i].ToString()) : color;
			p.Add(new Vector3(x, scale(bottom, min, max), 0));
			p.Add(new Vector3(x, scale(bottom + value, min, max), 0));
			c.Add(col);
			c.Add(col);
			bottom += value;
			values.Add(text(value));
		}
		mesh("_bar", EChartType.Bar, p, c, values);
	}

	void label(Dictionary<string, object> d)
	{
		syvelinGui3dMeshText t = new syvelinGui3dMeshText(_layer);
		t.Init();
		t.gameObject.name = "_label";
		t.text = d["text"].ToString();
		t.color = d.ContainsKey("rgba") ? rgba(d, "rgba") : color;
		t.gameObject.transform.parent = _item.transform;
		// y is scaled with min and max both 0, so a label's y is always a fraction of the height,
		// whatever range its parent gives.
		t.offset = new Vector3((float)number(d.ContainsKey("x") ? d["x"] : 0) * _item.size.x, scale(number(d.ContainsKey("y") ? d["y"] : 0), 0, 0));
		t.Update();
		_drawn.Add(t.gameObject);
	}

	void mesh(string name, EChartType eType, List<Vector3> points, List<Color> colors, List<string> values)
	{
		syvelinGui3dMeshChart chart = new syvelinGui3dMeshChart(_layer);
		chart.Init();
		chart.gameObject.name = name;
		chart.gameObject.transform.parent = _item.transform;
		// The chart's origin sits at the item's bottom edge (the item is laid out downward from
		// its top), so point y grows upward, 0.001 in front of the item.
		chart.gameObject.transform.localPosition = new Vector3(0, -_item.size.y, -0.001f);
		chart.eType = eType;
		chart.color = color;
		chart.SetMixedLine(points.ToArray(), colors.ToArray());
		chart.Update();

		syvelinGui3dMeshText t = new syvelinGui3dMeshText(_layer);
		t.Init();
		t.gameObject.name = "_values";
		// Values are joined with two spaces and coloured like the first point; the text is
		// parented to the chart so it is destroyed along with it.
		t.text = string.Join("  ", values);
		t.color = colors.Count > 0 ? colors[0] : color;
		t.gameObject.transform.parent = chart.gameObject.transform;
		t.Update();
		_drawn.Add(chart.gameObject);
	}

	// y from the chart's min..max (or 0..1 when it has none) into the item's height
	float scale(double y, double min, double max)
	{
		// When max is not above min, y is used as is, so 0.5 lands halfway up.
		if (max > min)
			y = (y - min) / (max - min);
		// With min 0, max 200 and height 2, a y of 50 becomes 0.25 of the height, so 0.5.
		return (float)y * _item.size.y;
	}

	Color rgba(Dictionary<string, object> d, string key)
	{
		// Falls back to the chart colour when the key is missing.
		return d.ContainsKey(key) ? syvelinMathUtility.ColorFromHex(d[key].ToString()) : color;
	}

	static double number(object o)
	{
		double v;
		// A null, non-numeric or unparsable value yields 0 because TryParse writes 0 on failure;
		// invariant culture means a dot is the decimal separator.
		double.TryParse(System.Convert.ToString(o, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out v);
		return v;
	}

	static string text(double v)
	{
		// Keeps at most two decimals with no trailing zeros: 3.14159 gives "3.14" and 2 gives "2".
		return v.ToString("0.##", CultureInfo.InvariantCulture);
	}
}
