/*
 * Keeps a vertical, scrollable list of edit rows inside a base button item. Each time the layout
 * is refreshed, the rows are resized to the list width and given alternating background colours.
 * Server addresses found by auto-search come in through onFoundNewEve. By default that handler
 * adds each new address to the dropdown of rows flagged for auto-search, ignoring case when
 * checking for duplicates.
 */
using System.Collections.Generic;
using UnityEngine;
using syvelin.Eden;
using Gui = syvelin.Unity.Gui;

public class syvelinGui3dEveEditLoginProController : syvelinIGui3dEveEditLoginProController,syvelinIGui3dBaseController
{
    syvelinGui3dButtonProController _baseItem = new syvelinGui3dButtonProController();
    syvelinIGui3dListProController _list;
    float _zHeight = 0;
	//*************************************************************************
    public syvelinIGui3dItem item{get{return(_baseItem.item);}}
    public syvelinIGui3dMeshText text{get{return(_baseItem.text);}}
	public syvelinIGui3dListProController list{get{return(_list);}}
    public float zHeight{get{return(_zHeight);}}
	//*************************************************************************

    public void Update(){update_presentation();}

    /// <summary>
    /// Toggles per row during layout; it is reset at the start of every pass.
    /// </summary>
    bool bkgColorA = true;

    public List<syvelinIGui3dBaseController> children { get { return _list.children; } }

    syvelinIGui3dEveEditLoginProAutoSearchEvent _onFoundNewEve;

    public syvelinIGui3dEveEditLoginProAutoSearchEvent onFoundNewEve
    {
        get { return _onFoundNewEve; }
        set { _onFoundNewEve = value; }
    }
    
    //*************************************************************************
    public void onAwake(MonoBehaviour behaviour)
	{
        // Installs the internal handler as the default; assigning onFoundNewEve later replaces it
        // rather than adding to it.
        _onFoundNewEve = new syvelinIGui3dEveEditLoginProAutoSearchEvent(addNewFoundEveFromAutoSearch);

        Vector3 newPosition = new Vector3(0,0,0);

        _baseItem.onAwake(behaviour);	
		_baseItem.item.onScreenChangedCallback += onScreenChanged; 
        _baseItem.item.onLayerChangedCallback += onLayerChanged; 
        _baseItem.item.onSizeChangedCallback += onSizeChanged; 
        _baseItem.item.onTransparencyCallback += onTransparencyChanged;	
        _baseItem.item.transform.localPosition = newPosition;
        _baseItem.item.mesh.texture = null;
        _baseItem.item.mesh.color = Gui.System.skin.eveListBackgroundColor;      
        // Moves the label 0.001 along negative z, the same offset the list uses relative to the
        // base item.
        _baseItem.text.transform.localPosition = new Vector3(_baseItem.text.transform.localPosition.x, _baseItem.text.transform.localPosition.y,_baseItem.text.transform.localPosition.z - 0.001f);
        _baseItem.onGfxStateCallback = (sender, eState) => {
       };	
		_baseItem.text.text = string.Empty;_baseItem.text.Update();	

        _list = Gui.System.CreateList();
        _list.item.mesh.isEmpty = true;
        _list.horizontal = false;       
        // The list is aligned top-left, with its scroll bar shown and its outline off.
        _list.item.AlignToScreen(syvelinAlignUtility.EMode.TopLeft);
        _list.scrollBar.item.isActive = true;
        _list.outline = false;        

        _list.item.name = "list";
        _list.item.transform.parent = this._baseItem.item.transform;
        _list.item.transform.localPosition = new Vector3(newPosition.x, newPosition.y, -0.001f);
        _list.item.mesh.Update();

        _zHeight = newPosition.z;
	}
	//***********************************************************************
	public void onDestroy()
	{
		_baseItem.onDestroy();
	}
	//***********************************************************************
	void onScreenChanged(float swidth, float sheight) {update_presentation();}
	void onLayerChanged(GameObject oObj, int previousLayer)
	{
        _list.item.layer = _baseItem.item.layer = oObj.layer;
	}
	void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) { update_presentation(); }
	void onTransparencyChanged(float transparency)
	{
        _list.item.transparency = _baseItem.item.transparency = transparency;
	}
	//***********************************************************************
	void update_presentation()
	{
        // Resetting the flag means the first row is always colour A, however many rows the last
        // pass had.
        bkgColorA = true;
        _list.item.size = _baseItem.item.size;
        _list.item.transform.localPosition = new Vector3(0, 0, _baseItem.item.transform.localPosition.z - 0.001f);

        foreach (syvelinIGui3dBaseController item in _list.children)
        {
            // Every row gets the full list width and one standard row height.
            item.item.size = new Vector3(_list.item.size.x, msUtility.CalculateHeightRow(0));
            if (bkgColorA)
            {
                item.item.mesh.color = Gui.System.skin.eveBackgroundColorA;
            }
            else
            {
                item.item.mesh.color = Gui.System.skin.eveBackgroundColorB;
            }
            bkgColorA = !bkgColorA;
        }

        // Reorders and refreshes the list only after the rows have been resized, so the positions
        // use the new sizes.
        _list.Reorder(true);
        _list.Update();

	}

    /// <summary>
    /// With no list yet, the row is dropped, but the layout pass still runs.
    /// </summary>
    public void AddEditRow(syvelinIGui3dBaseController item)
    {
        if (_list!=null)
        {
            _list.AddItem(item,null);
        }

        update_presentation();

    }

    void addNewFoundEveFromAutoSearch(string foundEve)
    {
        foreach (syvelinIGui3dBaseController item in _list.children)
        {
            syvelinIGui3dEveCustomRowProController itemC = item as syvelinIGui3dEveCustomRowProController;
            
            // Only rows that are of the custom row type and flagged for auto-search receive found
            // addresses.
            if (itemC != null && itemC.isAutoSearchRow)
            {
                
                // The duplicate check ignores case, so "Host" and "HOST" count as one entry. On a
                // match the method returns, and no later auto-search row is updated either.
                for (int i = 0; i < itemC.dropDown.countItems; i++)
                {
                    if (itemC.dropDown.GetItem(i).name.ToUpper() == foundEve.ToUpper())
                        return;
                }
                
                itemC.dropDown.AddItem(foundEve);

                // The label becomes the new item count followed by the translated suffix, and the
                // row is then refreshed.
                itemC.dropDown.text.text = itemC.dropDown.countItems + msUtility.Translate(" server found");
                itemC.dropDown.text.Update();
                itemC.Update(); 
               
            }
        }
    }    
}
