/*
 * A chart widget with a colour, whose data is given as a JSON string.
 */
using UnityEngine;

public interface syvelinIGui3dChartProController : syvelinIGui3dBaseController
{
	Color color { get; set; }
	void SetData(string json);
}
