/*
 * Builds a form around a base button controller: a list fills the top, and up to three buttons sit
 * side by side along the bottom edge, all parented under the base item. onAwake creates these
 * children and subscribes to the base item's screen, size, layer and transparency events.
 * SetButtons decides which buttons are active from their labels. update_presentation then
 * recomputes button widths, positions and font sizes, and the list height, from the base size and
 * the active set. Button clicks reach the three onButtonNClicked callbacks with the form as
 * sender, and onAwake has to run before anything that touches the list or buttons.
 */
using UnityEngine;

public class syvelinGui3dEveFormProController: syvelinIGui3dEveFormProController, syvelinIGui3dBaseController
{
	/// <summary>
	/// Supplies the form's own item and text. Its item is the parent of the list and the buttons.
	/// </summary>
	private syvelinGui3dButtonProController _base = new syvelinGui3dButtonProController();

	/// <summary>
	/// Created in onAwake and sized by update_presentation to the space above the active buttons.
	/// </summary>
	private syvelinIGui3dListProController _list;
	/// <summary>
	/// Each button is active only if SetButtons gave it a non-empty label.
	/// </summary>
	private syvelinIGui3dButtonProController _button1;
	private syvelinIGui3dButtonProController _button2;
	private syvelinIGui3dButtonProController _button3;
	
	/// <summary>
	/// Called with the form when the matching button is clicked. A null callback is skipped.
	/// </summary>
	private syvelinGui3dEveFormProControllerEvent _onButton1Clicked;
	private syvelinGui3dEveFormProControllerEvent _onButton2Clicked;
	private syvelinGui3dEveFormProControllerEvent _onButton3Clicked;
	
	/// <summary>
	/// Extra depth on top of the base depth, set at the end of onAwake.
	/// </summary>
	private float _zHeight = 0;

	public syvelinGui3dEveFormProControllerEvent onButton1Clicked
	{
		get
		{
			return _onButton1Clicked;
		}
		set
		{
			_onButton1Clicked = value;
		}
	}
	
	public syvelinGui3dEveFormProControllerEvent onButton2Clicked
	{
		get
		{
			return _onButton2Clicked;
		}
		set
		{
			_onButton2Clicked = value;
		}
	}
	
	public syvelinGui3dEveFormProControllerEvent onButton3Clicked
	{
		get
		{
			return _onButton3Clicked;
		}
		set 
		{
			_onButton3Clicked = value;
		}
	}
	
	public syvelinIGui3dItem item
	{
		get
		{
			return _base.item;
		}
	}
	
	public syvelinIGui3dMeshText text
	{
		get
		{
			return _base.text;
		}
	}
	
	public float zHeight
	{
		get
		{
			// The base depth plus the form's own offset. Since that offset is the base depth minus
			// 0.001, a base depth of 0 gives -0.001.
			return (_base.zHeight+_zHeight);
		}
	}
	
	public void Update()
	{
		// The base is updated first, then the children are laid out on every call.
		_base.Update();
		update_presentation();
	}
	
	public void onAwake(MonoBehaviour behaviour)
	{
		// The base is awakened first, because item and text below come from it.
		_base.onAwake(behaviour);
		
		_base.onGfxStateCallback += onGfxState;
		
		// Screen and size changes trigger a relayout, while layer and transparency changes are
		// copied to the list and buttons.
		item.onScreenChangedCallback += onScreenChanged;
		item.onLayerChangedCallback += onLayerChanged;
		item.onSizeChangedCallback += onSizeChanged;
		item.onTransparencyCallback += onTransparencyChanged;
		
		text.anchor = TextAnchor.MiddleLeft;
		text.Update();
		
		Vector3 temp = new Vector3();
		// Stored as _zHeight at the end of onAwake.
		temp.z = (_base.zHeight+(-0.001f));
		
        // Selection data reported by children is passed to the base item's selection callbacks
        // together with the base game object.
        item.selectable.onChildrenNotify += delegate(syvelinSelectionManager.SelectionData oData)
		{
			_base.item.selectionCallbacks.Parse(oData, _base.item.gameObject);		
		};
		
		
		_list = syvelin.Unity.Gui.System.CreateList();
		_list.item.name = "_list";
		_list.item.transform.parent = _base.item.transform;
		
		
		// The list is drawn in a flat skin colour with no texture, label or outline, on the base
		// layer, and its items are not centred.
		_list.item.mesh.texture = null;
		_list.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorC;
		_list.item.mesh.Update();
		
		_list.text.text = string.Empty;
		_list.text.Update();
		
		_list.outline = false;
		
		_list.item.layer = _base.item.layer;
		
		_list.centerItems = false;
		
		_list.Update();
		
		_button1 = syvelin.Unity.Gui.System.CreateButton();
		_button1.item.name = "_button1";
		_button1.item.transform.parent = _base.item.transform;
		
		// Skin colour A in state OnNone and colour C in every other state. The button starts with
		// colour C and no texture.
		_button1.onGfxStateCallback += delegate(syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState)
		{
			if(eState == syvelinGui3dButtonProController.EGfxState.OnNone)
			{
				_button1.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
			}
			else
			{
				_button1.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorC;
			}
			
		};
		
		// The click is forwarded with the form as sender, not the button.
		_button1.onClickedCallback += delegate(syvelinIGui3dButtonProController a)
		{
			if(_onButton1Clicked != null)
			{
				_onButton1Clicked(this);
			}
		};
		
		_button1.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorC;
		_button1.item.mesh.texture = null;
		
		_button2 = syvelin.Unity.Gui.System.CreateButton();
		_button2.item.name = "_button2";
		_button2.item.transform.parent = _base.item.transform;
		
		// Same colour rules and click forwarding as button1.
		_button2.onGfxStateCallback += delegate(syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState)
		{
			if(eState == syvelinGui3dButtonProController.EGfxState.OnNone)
			{
				_button2.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
			}
			else
			{
				_button2.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorC;
			}
			
		};
		
		_button2.onClickedCallback += delegate(syvelinIGui3dButtonProController a)
		{
			if(_onButton2Clicked != null)
			{
				_onButton2Clicked(this);
			}
		};
		
		_button2.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorC;
		_button2.item.mesh.texture = null;
		
		_button3 = syvelin.Unity.Gui.System.CreateButton();
		_button3.item.name = "_button3";
		_button3.item.transform.parent = _base.item.transform;
		
		// Same colour rules and click forwarding as button1.
		_button3.onGfxStateCallback += delegate(syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState)
		{
			if(eState == syvelinGui3dButtonProController.EGfxState.OnNone)
			{
				_button3.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
			}
			else
			{
				_button3.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorC;
			}
			
		};
		
		_button3.onClickedCallback += delegate(syvelinIGui3dButtonProController a)
		{
			if(_onButton3Clicked != null)
			{
				_onButton3Clicked(this);
			}
		};
		
		_button3.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorC;
		_button3.item.mesh.texture = null;
		
		_zHeight = temp.z;
	}
	
	public void onDestroy()
	{
		// Passes teardown on to the base only.
		_base.onDestroy();
	}
	
	private void onScreenChanged(float w, float h)
	{
		update_presentation();
	}
	
	private void onLayerChanged(GameObject oObj, int previousLayer)
	{
		// Copies the new layer of the changed object to the list and all three buttons.
		int layer = oObj.layer;
		_list.item.layer = layer;
		
		int layer2 = layer;
		_button3.item.layer = layer2;
		
		int layer3 = layer;
		_button2.item.layer = layer3;
		
		int layer4 = layer;
		_button1.item.layer = layer4;
	}
	
	private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
	{
		update_presentation();
	}
	
	private void onTransparencyChanged(float transparency)
	{
		
		// Copies the new transparency unchanged to the list and all three buttons.
		float num = transparency;
		_list.item.transparency = num;
		
		float num3 = num;
		_button3.item.transparency = num3;
		
		float num2 = num3;
		_button2.item.transparency = num2;
		
		float num4 = num2;
		_button1.item.transparency = num4;
	}
	
	private void onGfxState(syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState)
	{
	}
	
	private void update_presentation()
	{
		// calculates the size for each button
		float buttonsWidth = _base.item.size.x / 3.0f;
		// Button height comes from CalculateHeightRow(0). The width starts at a third of the form
		// and is widened below when fewer buttons are active.
		float buttonsHeight = msUtility.CalculateHeightRow(0.0f);
		
		// calculates the size for list/row
		float rowWidth = _base.item.size.x;
		// The list takes the full height when no button is active; otherwise it leaves
		// buttonsHeight free at the bottom. With no button active none of the branches below runs,
		// so the buttons keep their last sizes and positions.
		float rowHeight = (_button1.item.isActive == false && _button2.item.isActive == false && _button3.item.isActive == false) ? _base.item.size.y : _base.item.size.y - buttonsHeight;
		
		// if all buttons are active
		if(_button1.item.isActive == true && _button2.item.isActive == true && _button3.item.isActive == true)
		{
			_button1.item.size = new Vector3(buttonsWidth, buttonsHeight);
			_button1.item.transform.localPosition = new Vector3(0, -(_base.item.size.y - _button1.item.size.y), -0.01f);
			
			_button2.item.size = new Vector3(buttonsWidth, buttonsHeight);
			_button2.item.transform.localPosition = new Vector3(_button1.item.transform.localPosition.x + _button1.item.size.x, -(_base.item.size.y - _button2.item.size.y), -0.01f);
			
			_button3.item.size = new Vector3(buttonsWidth, buttonsHeight);
			_button3.item.transform.localPosition = new Vector3(_button2.item.transform.localPosition.x + _button2.item.size.x, -(_base.item.size.y - _button3.item.size.y), -0.01f);
		}
		else if(_button1.item.isActive == true && _button2.item.isActive == true && _button3.item.isActive == false)
		{
			// With two active buttons each is 4.5 wide in the 9-wide example, the first at 0 and
			// the second at 4.5. The inactive button is still given a size and position.
			buttonsWidth = _base.item.size.x / 2.0f;
			
			_button1.item.size = new Vector3(buttonsWidth, buttonsHeight);
			_button1.item.transform.localPosition = new Vector3(0, -(_base.item.size.y - _button1.item.size.y), -0.01f);
			
			_button2.item.size = new Vector3(buttonsWidth, buttonsHeight);
			_button2.item.transform.localPosition = new Vector3(_button1.item.transform.localPosition.x + _button1.item.size.x, -(_base.item.size.y - _button2.item.size.y), -0.01f);
			
			_button3.item.size = new Vector3(buttonsWidth, buttonsHeight);
			_button3.item.transform.localPosition = new Vector3(_button2.item.transform.localPosition.x + _button2.item.size.x, -(_base.item.size.y - _button3.item.size.y), -0.01f);
		}
		else if(_button1.item.isActive == false && _button2.item.isActive == true && _button3.item.isActive == true)
		{
			// With button1 inactive, button2 moves to x 0 and button3 follows it.
			buttonsWidth = _base.item.size.x / 2.0f;
			
			_button1.item.size = new Vector3(buttonsWidth, buttonsHeight);
			_button1.item.transform.localPosition = new Vector3(0, -(_base.item.size.y - _button1.item.size.y), -0.01f);
			
			_button2.item.size = new Vector3(buttonsWidth, buttonsHeight);
			_button2.item.transform.localPosition = new Vector3(0, -(_base.item.size.y - _button2.item.size.y), -0.01f);
			
			_button3.item.size = new Vector3(buttonsWidth, buttonsHeight);
			_button3.item.transform.localPosition = new Vector3(_button2.item.transform.localPosition.x + _button2.item.size.x, -(_base.item.size.y - _button3.item.size.y), -0.01f);
		}
		else if(_button1.item.isActive == true && _button2.item.isActive == false && _button3.item.isActive == true)
		{
			// Button3 is placed one button width from button1, directly after it.
			buttonsWidth = _base.item.size.x / 2.0f;
			
			_button1.item.size = new Vector3(buttonsWidth, buttonsHeight);
			_button1.item.transform.localPosition = new Vector3(0, -(_base.item.size.y - _button1.item.size.y), -0.01f);
			
			_button2.item.size = new Vector3(buttonsWidth, buttonsHeight);
			_button2.item.transform.localPosition = new Vector3(_button1.item.transform.localPosition.x + _button1.item.size.x, -(_base.item.size.y - _button2.item.size.y), -0.01f);
			
			_button3.item.size = new Vector3(buttonsWidth, buttonsHeight);
			_button3.item.transform.localPosition = new Vector3(_button1.item.transform.localPosition.x + _button2.item.size.x, -(_base.item.size.y - _button3.item.size.y), -0.01f);
		}
		else if(_button1.item.isActive == true && _button2.item.isActive == false && _button3.item.isActive == false)
		{
			// A single active button takes the full width at x 0.
			buttonsWidth = _base.item.size.x;
			
			_button1.item.size = new Vector3(buttonsWidth, buttonsHeight);
			_button1.item.transform.localPosition = new Vector3(0, -(_base.item.size.y - _button1.item.size.y), -0.01f);
			
			_button2.item.size = new Vector3(buttonsWidth, buttonsHeight);
			_button2.item.transform.localPosition = new Vector3(_button1.item.transform.localPosition.x + _button1.item.size.x, -(_base.item.size.y - _button2.item.size.y), -0.01f);
			
			_button3.item.size = new Vector3(buttonsWidth, buttonsHeight);
			_button3.item.transform.localPosition = new Vector3(_button2.item.transform.localPosition.x + _button2.item.size.x, -(_base.item.size.y - _button3.item.size.y), -0.01f);
		}
		else if(_button1.item.isActive == false && _button2.item.isActive == true && _button3.item.isActive == false)
		{
			// A single active button2 is placed at x 0.
			buttonsWidth = _base.item.size.x;
			
			_button1.item.size = new Vector3(buttonsWidth, buttonsHeight);
			_button1.item.transform.localPosition = new Vector3(0, -(_base.item.size.y - _button1.item.size.y), -0.01f);
			
			_button2.item.size = new Vector3(buttonsWidth, buttonsHeight);
			_button2.item.transform.localPosition = new Vector3(0, -(_base.item.size.y - _button2.item.size.y), -0.01f);
			
			_button3.item.size = new Vector3(buttonsWidth, buttonsHeight);
			_button3.item.transform.localPosition = new Vector3(_button2.item.transform.localPosition.x + _button2.item.size.x, -(_base.item.size.y - _button3.item.size.y), -0.01f);
		}
		else if(_button1.item.isActive == false && _button2.item.isActive == false && _button3.item.isActive == true)
		{
			// A single active button3 is placed at x 0.
			buttonsWidth = _base.item.size.x;
			
			_button1.item.size = new Vector3(buttonsWidth, buttonsHeight);
			_button1.item.transform.localPosition = new Vector3(0, -(_base.item.size.y - _button1.item.size.y), -0.01f);
			
			_button2.item.size = new Vector3(buttonsWidth, buttonsHeight);
			_button2.item.transform.localPosition = new Vector3(_button1.item.transform.localPosition.x + _button1.item.size.x, -(_base.item.size.y - _button2.item.size.y), -0.01f);
			
			_button3.item.size = new Vector3(buttonsWidth, buttonsHeight);
			_button3.item.transform.localPosition = new Vector3(0, -(_base.item.size.y - _button3.item.size.y), -0.01f);
		}
		
		// Font sizes are recomputed from each button's new size at the medium step.
		_button1.text.fontSize = msUtility.CalculateFontSize(_button1.item.size, msUtility.EFontSize.medium);
		_button2.text.fontSize = msUtility.CalculateFontSize(_button2.item.size, msUtility.EFontSize.medium);
		_button3.text.fontSize = msUtility.CalculateFontSize(_button3.item.size, msUtility.EFontSize.medium);
		
		_button1.text.Update();
		_button2.text.Update();
		_button3.text.Update();
		
		_list.item.size = new Vector3(rowWidth, rowHeight);
		// The list spans the full width, so its x offset comes to 0. It sits at the top at depth
		// -0.001.
		_list.item.transform.localPosition = new Vector3((_base.item.size.x - _list.item.size.x)/2, 0, -0.001f);
		
		// Reorders and redraws the list at its new size.
		_list.Reorder(true);
		_list.Update();
	}

	public void SetButtons(string button1Text, string button2Text, string button3Text)
	{
		// A null or empty label deactivates a button. A non-empty label activates it and sets its
		// text with overflow off. The relayout at the end picks the layout branch from the
		// resulting active set.
		if(string.IsNullOrEmpty(button1Text) == false)
		{
			_button1.item.isActive = true;
			_button1.text.text = button1Text;	
			_button1.text.overflow = false;
			_button1.text.Update();
		}
		else
		{
			_button1.item.isActive = false;
		}

		if(string.IsNullOrEmpty(button2Text) == false)
		{
			_button2.item.isActive = true;
			_button2.text.text = button2Text;
			_button2.text.overflow = false;
			_button2.text.Update();
		}
		else
		{
			_button2.item.isActive = false;
		}
		
		if(string.IsNullOrEmpty(button3Text) == false)
		{
			_button3.item.isActive = true;
			_button3.text.text = button3Text;
			_button3.text.overflow = false;
			_button3.text.Update();
		}
		else
		{
			_button3.item.isActive = false;
		}

		update_presentation();
	}

	public void addItemToList(syvelinIGui3dBaseController item)
	{
		// Adds the item with a null second argument, then lays out again so the list is resized
		// and reordered.
		_list.AddItem(item, null);
		update_presentation();
	}
}
