using System.Collections.Generic;
using UnityEngine;

// An icon atlas of a skin: one texture cut in an 8x8 grid; each icon name gets its own cell.
// Get returns the cell as (offset x, offset y, size x, size y) in texture coordinates.
public class syvelinGui3dIconAtlas
{
	const int Cells = 8;
	Dictionary<string, int> _cells = new Dictionary<string, int>();

	public Texture2D texture;

	public syvelinGui3dIconAtlas(string name)
	{
		texture = new Texture2D(Cells * 64, Cells * 64);
		texture.name = name;
	}

	public Vector4 Get(string name)
	{
		int index;
		if (!_cells.TryGetValue(name, out index))
		{
			index = _cells.Count % (Cells * Cells);
			_cells[name] = index;
		}
		float size = 1f / Cells;
		return new Vector4((index % Cells) * size, 1f - ((index / Cells) + 1) * size, size, size);
	}
}
