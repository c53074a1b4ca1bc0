using System.Collections.Generic;

public interface syvelinIGui3dListProController : syvelinIGui3dBaseController
{
	List<syvelinIGui3dBaseController> children { get; }
	bool horizontal { get; set; }
	bool outline { get; set; }
	bool centerItems { get; set; }
	bool scrollable { get; set; }
	syvelinIGui3dButtonProController scrollBar { get; }
	void AddItem(syvelinIGui3dBaseController child, object data = null);
	void RemoveAllItems(bool destroy);
	void Reorder(bool keepPosition);
	void ReorderFromContentSize();
}
