/*
 * Builds one summary row for a scenario event: a label, a read-only preview of a device control, a
 * time-offset text and two small buttons, laid out left to right. onAwake must run first, because
 * it creates the child widgets that Update and the layout routine use without null checks; after
 * that, Update and the item's screen and size callbacks re-run the layout. Each AddComponent
 * overload attaches a preview control and records its value as a string, and most overloads also
 * wire a click that opens a full-screen editor copy whose changes are written back to the preview
 * and to that string. Tapping the time text opens a time-offset picker whose result becomes the
 * stored offset and the displayed text. GetValue and getOffset report the current value and
 * offset, and onEditValueCallback tells listeners when an edit closes or a tuner value changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class syvelinGui3dRemoteScenarioEventSummaryProController : syvelinIGui3dRemoteScenarioEventSummaryProController, syvelinIGui3dBaseController
{
	///////////////////////////////////////////////////////////////////////////
	// MEMBERS
	///////////////////////////////////////////////////////////////////////////

	private syvelinGui3dEveRowProController	_base		= new syvelinGui3dEveRowProController();

	/// <summary>
	/// A transparent, textless button in the middle slot; it hosts the preview control from
	/// AddComponent, and AddComponent assigns its click handler.
	/// </summary>
	private syvelinIGui3dButtonProController	_component;
	/// <summary>
	/// The preview control from the latest AddComponent call; it stays null until then, which is
	/// why the layout, layer and transparency code check it.
	/// </summary>
	private syvelinIGui3dBaseController			_componentChildren;
	/// <summary>
	/// Pop-up built when an RGB preview is clicked.
	/// </summary>
	private syvelinIGui3dEvePopUpProController	_popUp;
	/// <summary>
	/// A full-screen dimming button that exists only while an editor copy is open; it is null
	/// otherwise, and clicking it closes the editor.
	/// </summary>
	private syvelinIGui3dButtonProController	_editButton;
	/// <summary>
	/// Exists only while the time picker is open; OK and cancel destroy it and set it back to null.
	/// </summary>
	private syvelinIGui3dEveDateTimePickerProController _dateTimePicker;
	private syvelinIGui3dTextProController _time;
	private syvelinIGui3dTextProController _componentName;
	private syvelinIGui3dButtonProController	_itemDisable;
	private syvelinIGui3dEveImageProController	_optionsArrow;

	private string						_daysNames			= string.Empty;
	/// <summary>
	/// String form of the attached control's value, as returned by GetValue; it is empty until an
	/// AddComponent call, and the edit handlers keep it current afterwards.
	/// </summary>
	private string						_actualValue		= string.Empty;
	private string						_id					= string.Empty;

	/// <summary>
	/// Bit for the current weekday with Monday as bit 0; onAwake computes it.
	/// </summary>
	private int							_currentDaysMask;

	/// <summary>
	/// TimeSpan.MinValue stands for "no offset chosen yet"; the picker receives that value if it
	/// opens before setOffset or an OK.
	/// </summary>
	System.TimeSpan _currentOffset = System.TimeSpan.MinValue;
	/// <summary>
	/// Depth offset that onAwake computes once; zHeight adds it to the base row's depth.
	/// </summary>
	float _zHeight;

	private syvelinGui3dRemoteScenarioEventSummaryProControllerEvent _onOptionClicked;
	private syvelinGui3dRemoteScenarioEventSummaryProControllerEvent _onEditValueCallback;

	public syvelinGui3dRemoteScenarioEventSummaryProController ()
	{

	}

	public syvelinIGui3dItem item
	{
		get{
			return _base.item;
		}
	}

	public syvelinIGui3dMeshText text
	{ 
		get{
			return _base.text;
		}
	}

	/// <summary>
	/// Sums the base depth and the stored offset; if the base depth is 0, onAwake stores -0.001 and
	/// this returns -0.001.
	/// </summary>
	public float zHeight
	{
		get {
			return _base.zHeight + _zHeight;
		}
	}

	/// <summary>
	/// Raised with this row as the argument when the options button is clicked.
	/// </summary>
	public syvelinGui3dRemoteScenarioEventSummaryProControllerEvent onOptionClicked
	{
		get{
			return _onOptionClicked;
		}
		set{
			_onOptionClicked = value;
		}
	}

	/// <summary>
	/// Raised with this row when an edit overlay or RGB pop-up closes, and on every value change of
	/// a tuner preview.
	/// </summary>
	public syvelinGui3dRemoteScenarioEventSummaryProControllerEvent onEditValueCallback
	{
		get{
			return _onEditValueCallback;
		}
		set{
			_onEditValueCallback = value;
		}
	}

	public string id
	{
		get{
			return _id;
		}
		set{
			_id = value;
		}
	}
	/// <summary>
	/// Updates the base first, then runs a full relayout, so the child sizes follow the row on
	/// every call.
	/// </summary>
	public void Update()
	{
		_base.Update();
		update_presentation();
	}

	/// <summary>
	/// Both accessors dereference the label text that onAwake creates, so they throw if onAwake has
	/// not run; the setter refreshes the mesh text at once.
	/// </summary>
	public string componentLabel
	{
		get {
			return _componentName.text.text;
		}
		set {
			_componentName.text.text = value;
			_componentName.text.Update();
		}
	}

	///////////////////////////////////////////////////////////////////////////
	//
	public void onAwake( MonoBehaviour behaviour )
	{
		// DayOfWeek counts Sunday as 0, so adding 6 and taking modulo 7 maps Monday to 0 and
		// Sunday to 6. The modulo binds tighter than the shift, so Monday gives 1 << 0 = 1 and
		// Sunday gives 1 << 6 = 64.
		int iDayOfWeek = (int)DateTime.Now.DayOfWeek + 6;
		_currentDaysMask = 1 << iDayOfWeek % 7;

		// The base must wake first so that item and text exist before the callbacks below are
		// attached to them.
		_base.onAwake( behaviour );

		// Screen and size changes trigger a relayout; layer and transparency changes are copied to
		// the children.
		item.onScreenChangedCallback += onScreenChanged;
		item.onLayerChangedCallback	+= onLayerChanged;
		item.onSizeChangedCallback	+= onSizeChanged;
		item.onTransparencyCallback += onTransparencyChanged;

		// The time label starts as "00:00" on a clear background and opens the time picker when
		// clicked.
		_time = syvelin.Unity.Gui.System.CreateText();
		_time.item.transform.parent = _base.item.transform;
		_time.item.name = "_time";
		_time.text.text = "00:00";
		_time.text.Update();
		_time.item.mesh.color = Color.clear;
		_time.item.mesh.Update();
		_time.item.selectionCallbacks.onClickedCallback += (syvelinSelectionManager.SelectionData a) => {
			openTimePicker(); 
		};

		// The slot button is fully transparent and has no text, so only the preview placed inside
		// it shows.
		_component = syvelin.Unity.Gui.System.CreateButton();

		_component.item.gameObject.name = "_component";
		_component.item.gameObject.transform.parent = _base.item.transform;
		_component.onGfxStateCallback += (syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState) => {

		};
		_component.item.mesh.color = new Color (0.0f, 0.0f, 0.0f, 0.0f);
		_component.item.mesh.texture = null;
		_component.text.text = string.Empty;
		_component.text.Update ();

		_component.item.mesh.Update();

		// A left-anchored label without overflow, filled through componentLabel.
		_componentName = syvelin.Unity.Gui.System.CreateText();
		_componentName.item.name = "_componentName";
		_componentName.item.mesh.texture = null;
		_componentName.item.mesh.color = Color.clear;
		_componentName.item.transform.parent = _base.item.transform;
		_componentName.text.text = "componentName";
		_componentName.text.overflow = false;
		_componentName.text.anchor = TextAnchor.MiddleLeft;
		_componentName.text.Update ();


		// A toggle that starts selected and inactive; its mesh turns white when released and black
		// in other states. The dropdown overload hooks its selection to toggle the preview's
		// disabled state.
		_itemDisable = syvelin.Unity.Gui.System.CreateButton();
		_itemDisable.item.gameObject.name = "_itemDisable";
		_itemDisable.item.gameObject.transform.parent = _base.item.transform;
		_itemDisable.label = string.Empty;
		_itemDisable.toggle = true;
		_itemDisable.selected = true;
		_itemDisable.item.mesh.texture = syvelin.Unity.Gui.System.skin.itemBackgroundTexture;
		_itemDisable.onGfxStateCallback += (sender, eGfxState) => {

			if (eGfxState == syvelinGui3dButtonProController.EGfxState.released) {
				_itemDisable.item.mesh.color = Color.white;
			} else {
				_itemDisable.item.mesh.color = Color.black;
			}
		};

		_itemDisable.item.isActive = false;

		// The options button on the far right has no image until setOptionIcon supplies one; its
		// click forwards to onOptionClicked.
		_optionsArrow = msFactory.CreateImage ();
		_optionsArrow.item.gameObject.name = "_optionsArrow";
		_optionsArrow.item.gameObject.transform.parent = _base.item.transform;
		_optionsArrow.text.text = string.Empty;
		_optionsArrow.text.Update ();
		_optionsArrow.item.mesh.texture = null;
		_optionsArrow.item.mesh.color = Color.clear;
		_optionsArrow.item.mesh.Update();

		_optionsArrow.onClickedCallback += (a, b) => {
			if(_onOptionClicked != null)
				_onOptionClicked(this);
		};

		// The base row's own text is cleared, because the child labels carry the content.
		text.anchor = TextAnchor.MiddleLeft;
		text.text = string.Empty;
		text.Update();

		// Places the row's extra depth one thousandth of a unit in front of the base depth, as
		// read at wake time.
		Vector3 v = Vector3.zero;
		v.z = _base.zHeight + -0.001f;
		_zHeight = v.z;

	}

	///////////////////////////////////////////////////////////////////////////
	//
	public void onDestroy()
	{
		// Only the base is torn down here; the children created in onAwake sit under the base
		// item.
		_base.onDestroy();
	}

	///////////////////////////////////////////////////////////////////////////
	// PRIVATE FUNCTIONS
	///////////////////////////////////////////////////////////////////////////
	private void onScreenChanged( float w, float h )
	{
		update_presentation();
	}

	///////////////////////////////////////////////////////////////////////////
	//
	private void onLayerChanged( GameObject oObj, int previousLayer )
	{
		// Each child that may exist follows the row's new layer; the null checks cover widgets
		// that are created later or only on demand.
		if (_dateTimePicker != null)
			_dateTimePicker.item.layer = oObj.layer;
		if (_time != null)
			_time.item.layer = oObj.layer;
		if (_component != null)
			_component.item.layer = oObj.layer;
		if (_componentChildren != null)
			_componentChildren.item.layer = oObj.layer;
		if (_itemDisable != null)
			_itemDisable.item.layer = oObj.layer;
		if (_optionsArrow != null)
			_optionsArrow.item.layer = oObj.layer;
	}

	///////////////////////////////////////////////////////////////////////////
	//
	private void onSizeChanged( syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize )
	{
		update_presentation();
	}

	///////////////////////////////////////////////////////////////////////////
	//
	private void onTransparencyChanged( float transparency )
	{
		// Propagates transparency to the same children, with the same null checks.
		if (_dateTimePicker != null)
			_dateTimePicker.item.transparency = transparency;
		if (_time != null)
			_time.item.transparency = transparency;
		if (_component != null)
			_component.item.transparency = transparency;
		if (_componentChildren != null)
			_componentChildren.item.transparency = transparency;
		if (_itemDisable != null)
			_itemDisable.item.transparency = transparency;
		if (_optionsArrow != null)
			_optionsArrow.item.transparency = transparency;

	}

	///////////////////////////////////////////////////////////////////////////
	//
	private void onGfxState( syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState )
	{

	}

	///////////////////////////////////////////////////////////////////////////
	//
	private void update_presentation()
	{
		// Layout along the row width W: the name takes 0.4 W at x 0, the component 0.2 W after it,
		// the time 0.2 W after that, and the last 0.2 W is split between the disable and options
		// buttons at the right edge. For W = 1000 the spans are 0–400, 400–600, 600–800, 800–900
		// and 900–1000.
		_componentName.item.size = new Vector3 (item.size.x * 0.4f, item.size.y);

		// This y term is 0 when the child is as tall as the row; for a half-height child such as
		// _time it is -h/4, so a height of 100 gives -25. The z of -0.001 puts each child just in
		// front of the row.
		_componentName.item.transform.localPosition = new Vector3 (0.0f, -(item.size.y - _componentName.item.size.y) / 2.0f, -0.001f);

		// The name's font size comes from _time's size as the previous layout pass left it,
		// because _time is resized further down in this method.
		_componentName.text.fontSize = msUtility.CalculateFontSize ((Vector2)_time.item.size, msUtility.EFontSize.large, 1.5f);
		// Left padding of a quarter of a standard row height.
		_componentName.text.offset = new Vector3 (msUtility.CalculateHeightRow (0.0f) / 4.0f, 0.0f);
		_componentName.text.Update ();

		_component.item.size = new Vector3 (item.size.x * 0.2f, item.size.y);

		// Starts where the name ends; since the name's x is 0, this is 0.4 W.
		_component.item.transform.localPosition = new Vector3 (_componentName.item.size.x + _componentName.item.transform.localPosition.x, -(item.size.y - _component.item.size.y) / 2.0f, -0.001f);

		if (_componentChildren != null) {
			// The preview fills the component slot at the slot's origin; it is parented under
			// _component, so this position is relative to the slot.
			_componentChildren.item.size = _component.item.size;
			_componentChildren.item.transform.localPosition = new Vector3 (0.0f, 0.0f, -0.001f);
			_componentChildren.Update ();
		}
			
		// The time label takes half the row height.
		_time.item.size = new Vector3 (item.size.x * 0.2f, item.size.y/2, 0.0f);

		_time.item.transform.localPosition = new Vector3 (_component.item.size.x + _component.item.transform.localPosition.x, -(item.size.y - _time.item.size.y) / 2.0f, -0.001f);
		_time.text.fontSize = msUtility.CalculateFontSize((Vector2)_time.item.size, msUtility.EFontSize.large, 1.5f);
		_time.text.Update();

		// An open picker is kept at screen size and at z -2, so it sits in front of the rows.
		if (_dateTimePicker != null) {
			_dateTimePicker.item.size = new Vector3 (msScreen.AppWidth, msScreen.AppHeight);
			_dateTimePicker.item.AlignToScreen (msScreen.AlignmentMode);

			_dateTimePicker.item.transform.localPosition = new Vector3 (_dateTimePicker.item.transform.localPosition.x, _dateTimePicker.item.transform.localPosition.y, -2.0f);
			_dateTimePicker.Update ();
		}

		// An open edit overlay is kept at screen size and 0.05 in front of this row's world depth.
		if (_editButton != null) {
			_editButton.item.size = new Vector3 (msScreen.AppWidth, msScreen.AppHeight);
			_editButton.item.AlignToScreen (msScreen.AlignmentMode);
			_editButton.item.transform.position = new Vector3(_editButton.item.transform.localPosition.x, _editButton.item.transform.localPosition.y, _base.item.transform.position.z - 0.05f);
		}

		// W minus 0.8 W, halved, leaves 0.1 W per button; for W = 1000 each button is 100 wide.
		float buttonsWidth = (item.size.x - (_component.item.size.x+ _time.item.size.x+ _componentName.item.size.x)) / 2.0f;
		_optionsArrow.item.size = new Vector3 (buttonsWidth, item.size.y);
		// The icon is scaled to 0.4 of the button size; the disable button below uses 0.3 of the
		// same size.
		_optionsArrow.item.mesh.scale = msUtility.CalculateScale(_optionsArrow.item.size, 0.4f);
		_optionsArrow.imageScale = msUtility.CalculateScale(_optionsArrow.item.size, 0.4f);
		_optionsArrow.item.mesh.Update ();
		_optionsArrow.Update ();

		// Right-aligned at x = W - 0.1 W.
		_optionsArrow.item.transform.localPosition = new Vector3 (item.size.x - _optionsArrow.item.size.x, -(item.size.y - _optionsArrow.item.size.y) / 2.0f, -0.001f);

		_itemDisable.item.size = new Vector3 (buttonsWidth, item.size.y);
		_itemDisable.item.mesh.scale = msUtility.CalculateScale(_optionsArrow.item.size, 0.3f);
		_itemDisable.item.mesh.Update ();

		// Placed just left of the options button, at x = W - 0.2 W.
		_itemDisable.item.transform.localPosition = new Vector3 (item.size.x - _itemDisable.item.size.x - _optionsArrow.item.size.x, -(item.size.y - _itemDisable.item.size.y) / 2.0f, -0.001f);

	}

	///////////////////////////////////////////////////////////////////////////
	//
	private void openTimePicker()
	{
		// Any picker still open is destroyed first, so only one exists at a time.
		if(_dateTimePicker != null){
			GameObject.Destroy(_dateTimePicker.item.gameObject);
			_dateTimePicker = null;
		}
		_dateTimePicker = msFactory.CreateDateTimePicker ("_dateTimePicker");

		// Offset-only mode with day selection off and an empty day mask, preloaded with the stored
		// offset.
		_dateTimePicker.SetMode (EDateTimePickerMode.OnlyTimeOffset);
		_dateTimePicker.isDaysSelectorEnabled = false;
		_dateTimePicker.daysMask  = 0;
		_dateTimePicker.SetValue (_currentOffset, false);

		// OK reads the offset, stores it, shows it in the same format as setOffset and destroys
		// the picker. For example, 2 days 3 h 4 min shows "2 days 03:04", 1 day 5 min shows "1 day
		// 00:05", and 5 min 30 s shows "05:30".
		_dateTimePicker.onOkCallback += (a) => {
			var offset = _dateTimePicker.GetCurrentOffset(true);
			_currentOffset = offset;
			if (offset.Days > 0)
			{
				if (offset.Days == 1)
				{
					_time.text.text = offset.Days + " day " + offset.Hours.ToString("D2") + ":" + offset.Minutes.ToString("D2");
				}
				else
				{
					_time.text.text = offset.Days + " days " + offset.Hours.ToString("D2") + ":" + offset.Minutes.ToString("D2");
				}
			}
			else
			{
				_time.text.text = offset.Minutes.ToString("D2") + ":" + offset.Seconds.ToString("D2");
			}
			_time.text.Update();

			GameObject.Destroy(_dateTimePicker.item.gameObject);
			_dateTimePicker = null;

		};

		// Cancel discards the picker and keeps the previous offset and text.
		_dateTimePicker.onCancelCallback += (a) => {
			GameObject.Destroy(_dateTimePicker.item.gameObject);
			_dateTimePicker = null;
		};

		_dateTimePicker.Update();

		// Relayout so the new picker is sized to the screen and pushed to z -2.
		update_presentation ();

	}

	///////////////////////////////////////////////////////////////////////////
	//
	public void setOptionIcon( IconModel icon )
	{
		// A null icon leaves the options button as it is; otherwise the normal and selected image
		// settings are both copied, then the row is laid out again.
		if (icon != null) {
			_optionsArrow.image = icon.Icon;
			_optionsArrow.imageColor = icon.IconTextureColor;
			_optionsArrow.imageTextureSize = icon.IconTextureSize;
			_optionsArrow.imageTextureOffset = icon.IconTextureOffset;

			_optionsArrow.imageSelected = icon.IconSelected;
			_optionsArrow.imageSelectedColor = icon.IconSelectedTextureColor;
			_optionsArrow.imageSelectedTextureSize = icon.IconSelectedTextureSize;
			_optionsArrow.imageSelectedTextureOffset = icon.IconSelectedTextureOffset;
			_optionsArrow.Update ();
			update_presentation ();
		}
	}

	///////////////////////////////////////////////////////////////////////////
	//
	public void AddComponent( syvelinIGui3dEveRowSwitchProController cmp )
	{
		// Every AddComponent overload follows the same pattern: record the value, reparent the
		// control into the slot, match its size, layer and transparency, disable its interaction,
		// and keep it as _componentChildren.
		_actualValue = cmp.GetValueAsString();

		cmp.item.transform.parent = _component.item.transform;
		cmp.item.size = _component.item.size;
		cmp.item.transform.localPosition = new Vector3 (0.0f, 0.0f, -0.001f);
		cmp.item.layer = _component.item.layer;
		cmp.item.transparency = _component.item.transparency;
		cmp.DisableAllInteraction (true);
		// Assigned with =, so it replaces any handler already on this item; interaction is
		// disabled again after each screen change.
		cmp.item.onScreenChangedCallback = (float w, float h) => {
			cmp.DisableAllInteraction(true);
		};
		_componentChildren = cmp;

		// Assigned with =, so it replaces any click handler an earlier AddComponent set. A click
		// builds the overlay and a new switch editor copied from the preview's label, icons and
		// value.
		_component.onClickedCallback = (sender) => {
			createEditButton (cmp.baseItemRow.label);
			var cmpEdit = msFactory.CreateSwitch(cmp.baseItemRow.label);
			cmpEdit.item.layer = _component.item.layer;
			// GetIcons must return at least two entries here, because indexes 0 and 1 are read.
			cmpEdit.SetIcon (cmp.GetIcons () [0], cmp.GetIcons () [1]);
			cmpEdit.SetValue (cmp.GetValue ());
			cmpEdit.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;
			cmpEdit.baseItemRow.withTimerBackground = true;
			cmpEdit.item.transform.parent = _editButton.item.transform;
			// The editor spans the overlay's width and two row heights. Its x is 0 because the
			// widths match, and its y is -(overlay height - editor height)/2, so 1000 and 100 give
			// -450.
			cmpEdit.item.size = new Vector3 (_editButton.item.size.x, msUtility.CalculateHeightRow(0) * 2);
			cmpEdit.item.transform.localPosition = new Vector3 ((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -(_editButton.item.size.y - cmpEdit.item.size.y) / 2, -0.001f);

			cmpEdit.item.onScreenChangedCallback += (float w, float h) => {
				cmpEdit.item.size = new Vector3 (_editButton.item.size.x, msUtility.CalculateHeightRow (0) * 2);
				cmpEdit.item.transform.localPosition = new Vector3 ((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -(_editButton.item.size.y - cmpEdit.item.size.y) / 2, -0.001f);
			};
			// Each editor change goes back to the preview and to _actualValue; listeners are
			// notified only when the overlay is dismissed.
			cmpEdit.onValueChangeCallback += (senders) => {
				cmp.SetValue(senders.GetValue());
				_actualValue = senders.GetValueAsString()  ;
			};
		};
	}

	///////////////////////////////////////////////////////////////////////////
	//
	public void AddComponent( syvelinIGui3dEveRowChronothermostatProController cmp )
	{
		// Same flow as the switch overload, with a single icon and the icon visual style.
		_actualValue = cmp.GetValueAsString ();

		cmp.item.transform.parent = _component.item.transform;
		cmp.item.size = _component.item.size;
		cmp.item.transform.localPosition = new Vector3 (0.0f, 0.0f, -0.001f);
		cmp.item.layer = _component.item.layer;
		cmp.item.transparency = _component.item.transparency;
		cmp.DisableAllInteraction (true);
		cmp.item.onScreenChangedCallback = (float w, float h) => {
			cmp.DisableAllInteraction(true);
		};
		_componentChildren = cmp;

		_component.onClickedCallback = (sender) => {
			createEditButton (cmp.baseItemRow.label);
			var cmpEdit = msFactory.CreateChronotermostatRow(cmp.baseItemRow.label);
			cmpEdit.item.layer = _component.item.layer;
			cmpEdit.SetIcon (cmp.GetIcon ());
			cmpEdit.SetValue (cmp.GetValue ());
			cmpEdit.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.IconStyle;
			cmpEdit.baseItemRow.withTimerBackground = true;
			cmpEdit.item.transform.parent = _editButton.item.transform;
			cmpEdit.item.size = new Vector3 (_editButton.item.size.x, msUtility.CalculateHeightRow(0) * 2);
			cmpEdit.item.transform.localPosition = new Vector3 ((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -(_editButton.item.size.y - cmpEdit.item.size.y) / 2, -0.001f);

			cmpEdit.item.onScreenChangedCallback += (float w, float h) => {
				cmpEdit.item.size = new Vector3 (_editButton.item.size.x, msUtility.CalculateHeightRow (0) * 2);
				cmpEdit.item.transform.localPosition = new Vector3 ((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -(_editButton.item.size.y - cmpEdit.item.size.y) / 2, -0.001f);
			};
			cmpEdit.onValueChangeCallback += (senders) => {
				cmp.SetValue(senders.GetValue());
				_actualValue = senders.GetValueAsString();
			};
		};

	}

	///////////////////////////////////////////////////////////////////////////
	//
	public void AddComponent( syvelinIGui3dEveRowRemoteScenarioProController cmp )
	{
		// No value is read from a scenario row: the value is fixed at "1" and no click handler is
		// set.
		cmp.item.transform.parent = _component.item.transform;
		cmp.item.size = _component.item.size;
		cmp.item.transform.localPosition = new Vector3 (0.0f, 0.0f, -0.001f);
		cmp.item.layer = _component.item.layer;
		cmp.item.transparency = _component.item.transparency;
		cmp.DisableAllInteraction (true);
		cmp.item.onScreenChangedCallback = (float w, float h) => {
			cmp.DisableAllInteraction(true);
		};
		_actualValue = 1.ToString();
		_componentChildren = cmp;

	}

	///////////////////////////////////////////////////////////////////////////
	//
	public void AddComponent( syvelinIGui3dEveRowRGBProController cmp, List<Color32> presetColors, string title )
	{
		// The colour is stored as its packed 32-bit form, written in decimal.
		_actualValue = syvelinMathUtility.ColorUint32FromColor(cmp.GetColor).ToString();

		cmp.item.transform.parent = _component.item.transform;
		cmp.item.size = _component.item.size;
		cmp.item.transform.localPosition = new Vector3 (0.0f, 0.0f, -0.001f);
		cmp.item.layer = _component.item.layer;
		cmp.item.transparency = _component.item.transparency;
		cmp.DisableAllInteraction (true);
		cmp.item.onScreenChangedCallback = (float w, float h) => {
			cmp.DisableAllInteraction(true);
		};
		_componentChildren = cmp;

		// A click opens a screen-sized pop-up at z -0.1, holding a colour picker preset to the
		// preview's colour and brightness.
		_component.onClickedCallback = (sender) => {

			/* popUp */
			_popUp = msFactory.CreatePopUp();
			_popUp.iconTexture = null;
			_popUp.iconColor = Color.clear;
			_popUp.title = title;
			_popUp.item.size = new Vector3 (msScreen.AppWidth, msScreen.AppHeight);
			_popUp.item.AlignToScreen (msScreen.AlignmentMode);
			_popUp.item.transform.localPosition = new Vector3 (_popUp.item.transform.localPosition.x, _popUp.item.transform.localPosition.y, -0.1f);

			var rgbPopUp = msFactory.CreateColor ("rgbPopUp");
			rgbPopUp.item.layer = _component.item.layer;
			rgbPopUp.withBrightness = true;
			rgbPopUp.SetBrightness (cmp.Brightness ());

			// The picker fills the pop-up below one row height kept for the title, and sits just
			// in front of the pop-up.
			rgbPopUp.item.size = new Vector3 (_popUp.item.size.x, _popUp.item.size.y - msUtility.CalculateHeightRow (0));
			rgbPopUp.item.transform.localPosition = new Vector3 (_popUp.item.transform.localPosition.x, _popUp.item.transform.localPosition.y - msUtility.CalculateHeightRow (0), _popUp.item.transform.localPosition.z - 0.001f);

			_popUp.list.AddItem (rgbPopUp, null);
			// Colour and brightness are applied again after the picker has joined the pop-up list.
			rgbPopUp.SetColor (cmp.GetColor);
			rgbPopUp.SetBrightness (cmp.Brightness ());

			// Closing reads the colour back from the preview, hides the pop-up layer and then
			// notifies listeners.
			_popUp.onClosePopUp = (s) => {
				_actualValue = syvelinMathUtility.ColorUint32FromColor(cmp.GetColor).ToString();

				syvelin.Unity.Gui.System.HideLayerPopUp ();
				rgbPopUp = null;
				if(_onEditValueCallback != null)
					_onEditValueCallback(this);
			};

			// Mouse-up and live colour changes both push the colour into the preview with the flag
			// false and refresh _actualValue; mouse-up also logs the value.
			rgbPopUp.onMouseUpCallback += (senders, color)   => {
				cmp.setColor(color, false);
				_actualValue = syvelinMathUtility.ColorUint32FromColor(color).ToString();
				Debug.Log("Set : " + _actualValue);
			};

			rgbPopUp.onColorChangeCallback += (senders, color)   => {
				cmp.setColor(color, false);
				_actualValue = syvelinMathUtility.ColorUint32FromColor(cmp.GetColor).ToString();
			};

			syvelin.Unity.Gui.System.ShowLayerPopUp (_popUp);

		};
	}

	///////////////////////////////////////////////////////////////////////////
	//
	public void AddComponent( syvelinIGui3dEveRowLockProController cmp )
	{
		// Same flow as the switch overload, using a lock editor that also receives the preview's
		// password.
		_actualValue = cmp.GetValueAsString();

		cmp.item.transform.parent = _component.item.transform;
		cmp.item.size = _component.item.size;
		cmp.item.transform.localPosition = new Vector3 (0.0f, 0.0f, -0.001f);
		cmp.item.layer = _component.item.layer;
		cmp.item.transparency = _component.item.transparency;
		cmp.DisableAllInteraction (true);
		cmp.item.onScreenChangedCallback = (float w, float h) => {
			cmp.DisableAllInteraction(true);
		};
		_componentChildren = cmp;

		_component.onClickedCallback = (sender) => {
			createEditButton (cmp.baseItemRow.label);
			var cmpEdit = msFactory.CreateLock(cmp.baseItemRow.label);
			cmpEdit.item.layer = _component.item.layer;
			cmpEdit.SetIcon (cmp.GetIcon ());
			cmpEdit.SetValue (cmp.GetValue ());
			cmpEdit.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.IconStyle;
			cmpEdit.baseItemRow.withTimerBackground = true;
			cmpEdit.item.transform.parent = _editButton.item.transform;
			cmpEdit.password = cmp.password;

			cmpEdit.item.size = new Vector3 (_editButton.item.size.x, msUtility.CalculateHeightRow(0) * 2);
			cmpEdit.item.transform.localPosition = new Vector3 ((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -(_editButton.item.size.y - cmpEdit.item.size.y) / 2, -0.001f);

			cmpEdit.item.onScreenChangedCallback += (float w, float h) => {
				cmpEdit.item.size = new Vector3 (_editButton.item.size.x, msUtility.CalculateHeightRow (0) * 2);
				cmpEdit.item.transform.localPosition = new Vector3 ((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -(_editButton.item.size.y - cmpEdit.item.size.y) / 2, -0.001f);
			};
			cmpEdit.onValueChangeCallback += (senders) => {
				cmp.SetValue(senders.GetValue());
				_actualValue = senders.GetValueAsString();
			};
		};
	}

	///////////////////////////////////////////////////////////////////////////
	//
	public void AddComponent(  syvelinIGui3dEveRowPulseProController cmp  )
	{
		// Like the scenario overloads, a pulse row keeps the fixed value "1" and gets no editor.
		cmp.item.transform.parent = _component.item.transform;
		cmp.item.size = _component.item.size;
		cmp.item.transform.localPosition = new Vector3 (0.0f, 0.0f, -0.001f);
		cmp.item.layer = _component.item.layer;
		cmp.item.transparency = _component.item.transparency;
		cmp.DisableAllInteraction (true);
		cmp.item.onScreenChangedCallback = (float w, float h) => {
			cmp.DisableAllInteraction(true);
		};
		_actualValue = 1.ToString();
		_componentChildren = cmp;
	}

	///////////////////////////////////////////////////////////////////////////
	//
	public void AddComponent( syvelinIGui3dEveRowDropDownProController cmp )
	{
		// The selection index is saved before ClearAllItems runs; the preview is then rebuilt with
		// the same colours and textures but empty names, and the saved index is applied again.
		int selectedItem = cmp.selectedItem;
		_actualValue = selectedItem.ToString();

		// The click handler below captures AllItems, so the editor gets the full entries, names
		// included.
		List<syvelinGui3dDropDownProController.Item> AllItems = new List<syvelinGui3dDropDownProController.Item> ();

		for (int i = 0; i < cmp.countItems; ++i) {
			AllItems.Add (cmp.GetItem (i));
		}
		cmp.ClearAllItems ();

		foreach (var item in AllItems) {
			cmp.AddItem (string.Empty, item.color, item.texture, item.textureTransform);
		};
		cmp.Update ();
		cmp.selectedItem = selectedItem;

		cmp.item.transform.parent = _component.item.transform;
		cmp.item.size = _component.item.size;
		cmp.item.transform.localPosition = new Vector3 (0.0f, 0.0f, -0.001f);
		cmp.item.layer = _component.item.layer;
		cmp.item.transparency = _component.item.transparency;
		cmp.DisableAllInteraction (true);
		cmp.item.onScreenChangedCallback = (float w, float h) => {
			cmp.DisableAllInteraction(true);
		};

		// Added with +=; each select on the disable button flips the preview's IsDisable.
		_itemDisable.onSelectCallback += (sender) => {
			cmp.IsDisable = !cmp.IsDisable;
		};
		_componentChildren = cmp;
		// A click builds a dropdown editor with the full item names and the preview's current
		// selection.
		_component.onClickedCallback = (sender) => {
			createEditButton (cmp.baseItemRow.label);
			var cmpEdit = msFactory.CreateDropDown(cmp.baseItemRow.label);
			cmpEdit.item.layer = _component.item.layer;
			cmpEdit.useTimerUI = true;
			foreach (var item in AllItems) {
				cmpEdit.AddItem (item.name, item.color, item.texture, item.textureTransform);
			};
			cmpEdit.Update ();
			cmpEdit.selectedItem = cmp.selectedItem;


			cmpEdit.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.IconStyle;
			cmpEdit.baseItemRow.withTimerBackground = true;
			cmpEdit.item.transform.parent = _editButton.item.transform;
			cmpEdit.item.size = new Vector3 (_editButton.item.size.x, msUtility.CalculateHeightRow(0) * 2);
			cmpEdit.item.transform.localPosition = new Vector3 ((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -(_editButton.item.size.y - cmpEdit.item.size.y) / 2, -0.001f);

			cmpEdit.item.onScreenChangedCallback += (float w, float h) => {
				cmpEdit.item.size = new Vector3 (_editButton.item.size.x, msUtility.CalculateHeightRow (0) * 2);
				cmpEdit.item.transform.localPosition = new Vector3 ((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -(_editButton.item.size.y - cmpEdit.item.size.y) / 2, -0.001f);
			};
			// A selection change sets the preview's index, refreshes the preview and stores the
			// index as _actualValue.
			cmpEdit.onSelectionChangedCallback += (senders) => {
				cmp.selectedItem = senders.selectedItem;
				cmp.Update();
				_actualValue =  senders.selectedItem.ToString();
			};
			cmpEdit.Update();
		};
	}

	///////////////////////////////////////////////////////////////////////////
	//
	public void AddComponent( syvelinIGui3dEveRowScenarioProController cmp )
	{
		// Fixed value "1" and no editor, as in the remote scenario overload.
		cmp.item.transform.parent = _component.item.transform;
		cmp.item.size = _component.item.size;
		cmp.item.transform.localPosition = new Vector3 (0.0f, 0.0f, -0.001f);
		cmp.item.layer = _component.item.layer;
		cmp.item.transparency = _component.item.transparency;
		cmp.DisableAllInteraction (true);
		cmp.item.onScreenChangedCallback = (float w, float h) => {
			cmp.DisableAllInteraction(true);
		};
		_actualValue = 1.ToString();
		_componentChildren = cmp;

	}

	///////////////////////////////////////////////////////////////////////////
	//
	public void AddComponent( syvelinIGui3dEveRowSeekerProController cmp )
	{
		// The seeker value is stored as its integer value.
		_actualValue = ((int)cmp.GetValue()).ToString();

		cmp.item.transform.parent = _component.item.transform;
		cmp.item.size = _component.item.size;
		cmp.item.transform.localPosition = new Vector3 (0.0f, 0.0f, -0.001f);
		cmp.item.layer = _component.item.layer;
		cmp.item.transparency = _component.item.transparency;
		cmp.DisableAllInteraction (true);
		cmp.item.onScreenChangedCallback = (float w, float h) => {
			cmp.DisableAllInteraction(true);
		};
		_componentChildren = cmp;

		_component.onClickedCallback = (sender) => {
			createEditButton (cmp.baseItemRow.label);
			// The editor copies the preview's previous and next icons, its interaction mode and
			// its value; each change goes back to the preview and is stored as an integer.
			var cmpEdit = msFactory.CreateSeeker(cmp.baseItemRow.label);
			cmpEdit.item.layer = _component.item.layer;
			cmpEdit.SetIcon (cmp.prevIcon, cmp.nextIcon);
			cmpEdit.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;
			cmpEdit.baseItemRow.withTimerBackground = true;
			cmpEdit.interactionMode = cmp.interactionMode;
			cmpEdit.SetValue (cmp.GetValue ());
			cmpEdit.item.transform.parent = _editButton.item.transform;
			cmpEdit.item.size = new Vector3 (_editButton.item.size.x, msUtility.CalculateHeightRow(0) * 2);
			cmpEdit.item.transform.localPosition = new Vector3 ((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -(_editButton.item.size.y - cmpEdit.item.size.y) / 2, -0.001f);

			cmpEdit.item.onScreenChangedCallback += (float w, float h) => {
				cmpEdit.item.size = new Vector3 (_editButton.item.size.x, msUtility.CalculateHeightRow (0) * 2);
				cmpEdit.item.transform.localPosition = new Vector3 ((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -(_editButton.item.size.y - cmpEdit.item.size.y) / 2, -0.001f);
			};
			cmpEdit.onValueChangeCallback += (senders, eValue) => {
				cmp.SetValue(eValue);
				_actualValue = ((int)eValue).ToString();
			};

		};
	}

	///////////////////////////////////////////////////////////////////////////
	//
	public void AddComponent(  syvelinIGui3dEveRowShutterProController cmp )
	{
		// The editor is marked as a timer row and given the preview's three icons in the unknown
		// state.
		_actualValue = cmp.GetValue().ToString();

		cmp.item.transform.parent = _component.item.transform;
		cmp.item.size = _component.item.size;
		cmp.item.transform.localPosition = new Vector3 (0.0f, 0.0f, -0.001f);
		cmp.item.layer = _component.item.layer;
		cmp.item.transparency = _component.item.transparency;
		cmp.DisableAllInteraction (true);
		cmp.item.onScreenChangedCallback = (float w, float h) => {
			cmp.DisableAllInteraction(true);
		};
		_componentChildren = cmp;

		_component.onClickedCallback = (sender) => {
			createEditButton (cmp.baseItemRow.label);
			var cmpEdit = msFactory.CreateShutter(cmp.baseItemRow.label);
			cmpEdit.item.layer = _component.item.layer;
			cmpEdit.isTimerRow = true;
			cmpEdit.SetIcons (cmp.arrowLeftIcon, cmp.handIcon, cmp.arrowRightIcon, EShutterState.unknown);
			cmpEdit.SetValue (cmp.GetValue ());
			cmpEdit.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;
			cmpEdit.baseItemRow.withTimerBackground = true;
			cmpEdit.item.transform.parent = _editButton.item.transform;
			cmpEdit.item.size = new Vector3 (_editButton.item.size.x, msUtility.CalculateHeightRow(0) * 2);
			cmpEdit.item.transform.localPosition = new Vector3 ((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -(_editButton.item.size.y - cmpEdit.item.size.y) / 2, -0.001f);

			cmpEdit.item.onScreenChangedCallback += (float w, float h) => {
				cmpEdit.item.size = new Vector3 (_editButton.item.size.x, msUtility.CalculateHeightRow (0) * 2);
				cmpEdit.item.transform.localPosition = new Vector3 ((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -(_editButton.item.size.y - cmpEdit.item.size.y) / 2, -0.001f);
			};
			cmpEdit.onValueChangeCallback += (senders) => {
				cmp.SetValue(senders.GetValue());
				_actualValue = senders.GetValue().ToString();
			};
		};
	}

	///////////////////////////////////////////////////////////////////////////
	//
	public void AddComponent( syvelinIGui3dEveRowSliderProController cmp )
	{
		// The editor copies the preview's range, step, suffix, digits and numeric-pad depth before
		// it is placed.
		_actualValue = cmp.value.ToString();

		cmp.item.transform.parent = _component.item.transform;
		cmp.item.size = _component.item.size;
		cmp.item.transform.localPosition = new Vector3 (0.0f, 0.0f, -0.001f);
		cmp.item.layer = _component.item.layer;
		cmp.item.transparency = _component.item.transparency;
		cmp.DisableAllInteraction (true);
		cmp.item.onScreenChangedCallback = (float w, float h) => {
			cmp.DisableAllInteraction(true);
		};

		_componentChildren = cmp;
		_component.onClickedCallback = (sender) => {
			createEditButton (cmp.baseItemRow.label);
			var cmpEdit = msFactory.CreateSlider (cmp.baseItemRow.label);
			cmpEdit.item.layer = _component.item.layer;
			cmpEdit.min = cmp.min;
			cmpEdit.max = cmp.max;
			cmpEdit.SetValue (cmp.value);
			cmpEdit.step = cmp.step;
			cmpEdit.suffix = cmp.suffix;
			cmpEdit.digits = cmp.digits;
			cmpEdit.zHeigthNumericPad = cmp.zHeigthNumericPad;
			cmpEdit.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;
			cmpEdit.baseItemRow.withTimerBackground = true;
			cmpEdit.item.transform.parent = _editButton.item.transform;
			cmpEdit.item.size = new Vector3 (_editButton.item.size.x, msUtility.CalculateHeightRow (0) * 2);
			cmpEdit.item.transform.localPosition = new Vector3 ((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -(_editButton.item.size.y - cmpEdit.item.size.y) / 2, -0.001f);

			cmpEdit.item.onScreenChangedCallback += (float w, float h) => {
				cmpEdit.item.size = new Vector3 (_editButton.item.size.x, msUtility.CalculateHeightRow (0) * 2);
				cmpEdit.item.transform.localPosition = new Vector3 ((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -(_editButton.item.size.y - cmpEdit.item.size.y) / 2, -0.001f);
			};
			// Only releasing the slider writes back, so values passed during a drag are not
			// stored.
			cmpEdit.onSliderUpCallback += (senders) => {
				cmp.SetValue(cmpEdit.value);
				_actualValue = cmpEdit.value.ToString(); 
			};
		};
	}

	///////////////////////////////////////////////////////////////////////////
	//
	public void AddComponent(  syvelinIGui3dEveRowTunerProController cmp )
	{
		// A tuner stays interactive in place and gets no overlay: each value change updates
		// _actualValue and notifies listeners at once. Its handler is assigned with =, replacing
		// any earlier one.
		_actualValue = cmp.GetValue().ToString();

		cmp.item.transform.parent = _component.item.transform;
		cmp.item.size = _component.item.size;
		cmp.item.transform.localPosition = new Vector3(0.0f, 0.0f, -0.001f);
		cmp.item.layer = _component.item.layer;
		cmp.item.transparency = _component.item.transparency;

		cmp.isTimerRow = true;
		cmp.onValueChangeCallback = (sender) =>{
			_actualValue = sender.GetValue().ToString();
			if(_onEditValueCallback != null)
				_onEditValueCallback(this);

		};
		_componentChildren = cmp;
	}

	///////////////////////////////////////////////////////////////////////////
	//
	private void createEditButton(string name){
		// Builds the full-screen black overlay at transparency 0.2, placed 0.05 in front of this
		// row, and keeps it in _editButton. Clicking anywhere on it destroys it together with the
		// editor parented under it, then notifies listeners.
		_editButton = syvelin.Unity.Gui.System.CreateButton ();
		_editButton.item.layer = _base.item.layer;
		_editButton.item.name = name;
		_editButton.onGfxStateCallback += (senders, eState) => {
		};
		_editButton.item.size = new Vector3 (msScreen.AppWidth, msScreen.AppHeight);
		_editButton.item.AlignToScreen (msScreen.AlignmentMode);
		_editButton.item.transform.position = new Vector3(_editButton.item.transform.localPosition.x, _editButton.item.transform.localPosition.y, _base.item.transform.position.z - 0.05f);

		_editButton.text.text = string.Empty;
		_editButton.text.Update ();
		_editButton.item.mesh.texture = null;
		_editButton.item.mesh.color = Color.black;
		_editButton.item.mesh.transparency = 0.2f;

		_editButton.onClickedCallback += (senders) => {
			// Unity defers Destroy to the end of the frame, so _editButton can still be used until
			// it is set to null below.
			GameObject.Destroy (_editButton.item.gameObject);
			if(_onEditValueCallback != null)
				_onEditValueCallback(this);
			_editButton = null;
		};
	}

	///////////////////////////////////////////////////////////////////////////
	//
	public string GetValue()
	{
		// Returns an empty string before any AddComponent call.
		return _actualValue;
	}

	/// <summary>
	/// Returns TimeSpan.MinValue until an offset has been set.
	/// </summary>
	public System.TimeSpan getOffset()
	{
		return _currentOffset;
	}
	/// <summary>
	/// Needs onAwake to have created _time. Uses the same format as the picker's OK handler; for
	/// example, 1 day 2 h 5 min shows "1 day 02:05".
	/// </summary>
	public void setOffset(System.TimeSpan offset)
	{
		_currentOffset = offset;

		// Offsets under one day show only minutes and seconds.
		if (offset.Days > 0)
		{
			if (offset.Days == 1)
			{
				_time.text.text = offset.Days + " day " + offset.Hours.ToString("D2") + ":" + offset.Minutes.ToString("D2");
			}
			else
			{
				_time.text.text = offset.Days + " days " + offset.Hours.ToString("D2") + ":" + offset.Minutes.ToString("D2");
			}
		}
		else
		{
			_time.text.text = offset.Minutes.ToString("D2") + ":" + offset.Seconds.ToString("D2");
		}
		_time.text.Update();
	}
}
