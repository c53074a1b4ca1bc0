/*
 * List contract: child controllers are added with optional data, removed singly or all at once
 * (destroy defaults to true), reordered, and laid out horizontally or vertically with an optional
 * scroll bar.
 */
using System.Collections.Generic;

public interface syvelinIGui3dListProController : syvelinIGui3dBaseController
{
	List<syvelinIGui3dBaseController> children { get; }
	bool horizontal { get; set; }
	bool outline { get; set; }
	bool centerItems { get; set; }
	bool scrollable { get; set; }
	syvelinIGui3dButtonProController scrollBar { get; }
	bool isHide { get; }
	void AddItem(syvelinIGui3dBaseController child, object data = null);
	void RemoveItem(syvelinIGui3dBaseController child);
	void RemoveAllItems(bool destroy = true);
	void Reorder(bool keepPosition = false);
	void ReorderFromContentSize();
}
