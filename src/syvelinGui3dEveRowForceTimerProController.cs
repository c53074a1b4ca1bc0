/*
 * Builds one timer row for a schedule list. The right side hosts a device-row control as a
 * read-only preview. The left side shows start and end date-time labels with calendar buttons, and
 * a delete button sits at the bottom right; all of these are built as children of a wrapped base
 * button. onAwake must run first, because it creates every child that the property setters,
 * update_presentation and the AddComponent overloads dereference. An AddComponent overload parents
 * the preview, seeds componentValue from it and, for most types, installs a click handler that
 * opens a full-screen editor whose changes are written back to the preview and to componentValue.
 * Date picks go through openDateTimePicker, which keeps the start before the end, and the layout
 * is recomputed from the base item's size on every Update and on size, screen or style changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static syvelin.Eden.SceneGraph;

/// <summary>
/// Composes rather than inherits: item, text and the base depth all come from _base, and the row's
/// own size, layer, screen and transparency handlers are attached to _base.item in onAwake.
/// </summary>
public class syvelinGui3dEveRowForceTimerProController : syvelinIGui3dEveRowForceTimerProController, syvelinIGui3dBaseController
{
	#region "private fields"
	/// <summary>
	/// _base is created with the row; every other child is created in onAwake, in an AddComponent
	/// click handler or on demand, so it is null until then.
	/// </summary>
	private syvelinGui3dButtonProController _base = new syvelinGui3dButtonProController();
	/// <summary>
	/// Transparent button in the top-right square; the hosted control becomes its child, and
	/// AddComponent sets its click handler.
	/// </summary>
	private syvelinIGui3dButtonProController _component;
	/// <summary>
	/// Last control passed to AddComponent; only this one is resized in update_presentation and
	/// updated by the layer and transparency handlers.
	/// </summary>
	private syvelinIGui3dBaseController _componentChildren;
	/// <summary>
	/// Full-screen overlay created per edit click by createEditButton and set back to null when it
	/// is clicked.
	/// </summary>
	private syvelinIGui3dButtonProController _editButton;

	/// <summary>
	/// Only assigned by the RGB overload's click handler.
	/// </summary>
	private syvelinIGui3dEvePopUpProController _popUp;
	
	private syvelinIGui3dButtonProController _startButton;
	private syvelinIGui3dTextProController _startDateText;

	private syvelinIGui3dButtonProController _endButton;
	private syvelinIGui3dTextProController _endDateText;

	/// <summary>
	/// At most one picker exists; openDateTimePicker destroys any previous one before creating
	/// another.
	/// </summary>
	private syvelinIGui3dEveDateTimePickerProController _dateTimePicker;

	private syvelinIGui3dButtonProController _deleteButton;

	private syvelinGui3dMeshChart _lines;
	/// <summary>
	/// Four points refreshed in update_presentation: 0 and 1 span the date-text column, 2 and 3
	/// span the full row width at its bottom edge.
	/// </summary>
	private Vector3[] _linesPoints = new Vector3[4];
	private Color[] _linesColors = new Color[4];

	private syvelinGui3dEveRowForceTimerProEvent _onEditValueCallback;
	private syvelinGui3dEveRowForceTimerProEvent _onDeleteCallback;

	/// <summary>
	/// String form of the hosted control's value, in a format set by the AddComponent overload: a
	/// dropdown index, a seeker value as int, a colour as a decimal packed uint, or "1" for
	/// scenario, remote scenario and pulse.
	/// </summary>
	private string _actualValue = string.Empty;
    private EForceTimerRowStyle _uiStyle = EForceTimerRowStyle.StartEndDate;
    /// <summary>
    /// The MinValue and MaxValue defaults let the first pick of either date pass the ordering
    /// checks in openDateTimePicker.
    /// </summary>
    private DateTime _currentStartDateTime = DateTime.MinValue;
	private DateTime _currentEndDateTime = DateTime.MaxValue;
    /// <summary>
    /// Set once in onAwake to the base depth minus 0.001, the z offset used for the children.
    /// </summary>
    private float _zHeight;
	#endregion

	#region "public properties"
	public string componentValue
	{
		get { return _actualValue; }
	}

	public EForceTimerRowStyle uiStyle
	{
		get { return _uiStyle; }
		// Setting the style triggers a relayout at once, so it is only valid after onAwake has
		// created the children.
		set
		{
			_uiStyle = value;
			update_presentation();
		}
	}

	/// <summary>
	/// Invoked with this row when the edit overlay is dismissed, when the RGB pop-up closes, or on
	/// each tuner change; it may be null.
	/// </summary>
	public syvelinGui3dEveRowForceTimerProEvent onEditValueCallback
	{
		get { return _onEditValueCallback; }
		set { _onEditValueCallback = value; }
	}

	/// <summary>
	/// Invoked only from the delete button; the row does not remove itself.
	/// </summary>
	public syvelinGui3dEveRowForceTimerProEvent onDeleteCallback
	{
		get { return _onDeleteCallback; }
		set { _onDeleteCallback = value; }
	}

	public DateTime startDateTime
	{
		get { return _currentStartDateTime; }
		// Writes the label directly and skips the start-before-end rule that openDateTimePicker
		// enforces; _startDateText must exist, so call this only after onAwake.
		set
		{
			_currentStartDateTime = value;
			_startDateText.text.text = msUtility.ToStringWithCulture(value, syvelinGui3dMeshText.locale, msUtility.EDateTimeCultureType.eve);
			_startDateText.text.Update();
		}
	}

	public DateTime endDateTime
	{
		get { return _currentEndDateTime; }
		// Like startDateTime, this setter applies no ordering check against the start.
		set
		{
			_currentEndDateTime = value;
			_endDateText.text.text = msUtility.ToStringWithCulture(value, syvelinGui3dMeshText.locale, msUtility.EDateTimeCultureType.eve);
			_endDateText.text.Update();
		}
	}

	public syvelinIGui3dItem item
	{
		get { return _base.item; }
	}

	public syvelinIGui3dMeshText text
	{
		get { return _base.text; }
	}

	public float zHeight
	{
		// Adds _zHeight to the base depth; because _zHeight was itself taken as the base depth
		// minus 0.001, a base depth of Z gives 2Z - 0.001.
		get { return _base.zHeight + _zHeight; }
	}
	#endregion

	#region "public methods"
	/// <summary>
	/// Runs the base update, then recomputes the whole layout; nothing is cached, so every call
	/// repositions and re-meshes all children.
	/// </summary>
	public void Update()
	{
		_base.Update();
		update_presentation();
	}

	public void onAwake(MonoBehaviour behaviour)
	{
		// Must come first: item and text are read through _base and only exist after its onAwake.
		_base.onAwake(behaviour);

		//initialize visual-style
        _base.onGfxStateCallback += onGfxState;

		_base.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
		_base.item.mesh.texture = syvelin.Unity.Gui.System.skin.eveBackgroundTexture;
		// Provisional value; update_presentation replaces it with the row height divided by
		// CalculateHeightRow(0).
		_base.item.mesh.textureSize = new Vector2(1, msUtility.CalculateHeightRow(0));

		// These handlers keep the children in step with the base item: relayout on screen or size
		// change, and layer and transparency copied to each child.
		item.onScreenChangedCallback += onScreenChanged;
		item.onLayerChangedCallback += onLayerChanged;
		item.onSizeChangedCallback += onSizeChanged;
		item.onTransparencyCallback += onTransparencyChanged;

		//initialize the label
		text.anchor = TextAnchor.MiddleLeft;
		text.text = string.Empty;
		text.Update();

		//initialize the component
		Vector3 componentLocalPosition = Vector3.zero;
		// Children sit 0.001 lower in z than the base; update_presentation reuses the same -0.001
		// offset for every child.
		componentLocalPosition.z = _base.zHeight + -0.001f;

		_component = syvelin.Unity.Gui.System.CreateButton();
		_component.item.gameObject.name = "_component";
		// Parented to the base item so it moves with the row; update_presentation sets its local
		// position.
		_component.item.gameObject.transform.parent = _base.item.transform;
		_component.onGfxStateCallback += delegate (syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState) { };
		// Fully transparent with no texture, so only the hosted control shows while this button
		// still takes the click.
		_component.item.mesh.color = new Color(0, 0, 0, 0);
		_component.item.mesh.texture = null;
		_component.text.text = string.Empty;
		_component.text.Update();
		_component.item.mesh.Update();

		//initialize the start button
		_startButton = syvelin.Unity.Gui.System.CreateButton();
		_startButton.item.gameObject.name = "_startButton";
		_startButton.item.gameObject.transform.parent = _base.item.transform;
		_startButton.onGfxStateCallback += delegate (syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState) { };
		_startButton.item.mesh.texture = syvelin.Unity.Gui.System.skin.calendarTexture;
		_startButton.item.mesh.color = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
		_startButton.text.text = string.Empty;
		_startButton.text.Update();
        // The icon and the date text both open the same picker; true selects the start date.
        _startButton.onClickedCallback += delegate (syvelinIGui3dButtonProController a) {
            openDateTimePicker(true);
        };

		//initialize startDate text
		_startDateText = syvelin.Unity.Gui.System.CreateText();
		_startDateText.item.mesh.color = Color.clear;
		_startDateText.item.transform.parent = _base.item.transform;
		_startDateText.text.text = msUtility.ToStringWithCulture(_currentStartDateTime, syvelinGui3dMeshText.locale, msUtility.EDateTimeCultureType.eve);
		_startDateText.text.anchor = TextAnchor.MiddleLeft;
		_startDateText.text.Update();
        _startDateText.item.selectionCallbacks.onClickedCallback += delegate(syvelinSelectionManager.SelectionData a)
        {
            openDateTimePicker(true);
        };

		//initialize the end button
		_endButton = syvelin.Unity.Gui.System.CreateButton();
		_endButton.item.gameObject.name = "_endButton";
		_endButton.item.gameObject.transform.parent = _base.item.transform;
		_endButton.onGfxStateCallback += delegate (syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState) { };
		_endButton.item.mesh.texture = syvelin.Unity.Gui.System.skin.calendarTexture;
		_endButton.item.mesh.color = syvelin.Unity.Gui.System.skin.eveDefaultIconColor;
		_endButton.text.text = string.Empty;
		_endButton.text.Update();
        _endButton.onClickedCallback += delegate (syvelinIGui3dButtonProController a) {
            openDateTimePicker(false);
        };

		//initialize endDate texte
		_endDateText = syvelin.Unity.Gui.System.CreateText();
		_endDateText.item.mesh.color = Color.clear;
		_endDateText.item.transform.parent = _base.item.transform;
		_endDateText.text.text = msUtility.ToStringWithCulture(_currentEndDateTime, syvelinGui3dMeshText.locale, msUtility.EDateTimeCultureType.eve);
		_endDateText.text.anchor = TextAnchor.MiddleLeft;        
		_endDateText.text.Update();
        _endDateText.item.selectionCallbacks.onClickedCallback += delegate(syvelinSelectionManager.SelectionData a)
        {
            openDateTimePicker(false);
        };

		//initialize the line
		_lines = new syvelinGui3dMeshChart(0);
		_lines.Init();
		_lines.gameObject.name = "_lines";
		_lines.gameObject.transform.parent = _base.item.transform;
		_lines.gameObject.transform.localPosition = componentLocalPosition;
		_lines.gameObject.transform.Rotate(0, 0, 90);
		_lines.eType = EChartType.MixedLine;
		_lines.color = Color.white;
		// All four points share the skin's line colour and start at the origin until the first
		// layout.
		for (int i = 0; i < _linesColors.Length; i++)
		{
			_linesColors[i] = syvelin.Unity.Gui.System.skin.eveLineColor;
			_linesPoints[i] = Vector3.zero;
		}

		//initialize the delete button
		_deleteButton = syvelin.Unity.Gui.System.CreateButton();
		_deleteButton.item.gameObject.name = "_deleteButton";
		_deleteButton.item.gameObject.transform.parent = _base.item.transform;
		_deleteButton.onGfxStateCallback += delegate (syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState) { };
		_deleteButton.item.mesh.texture = syvelin.Unity.Gui.System.skin.trashTexture;
		_deleteButton.item.mesh.color = Color.red;
		_deleteButton.text.text = string.Empty;
		_deleteButton.text.Update();
		_deleteButton.onClickedCallback += delegate (syvelinIGui3dButtonProController a)
		{
			// Only notifies the owner with this row; nothing is torn down here.
			if (_onDeleteCallback != null)
				_onDeleteCallback(this);
		};

		// Stores the child offset computed above for the zHeight property.
		_zHeight = componentLocalPosition.z;
	}
	
	public void onDestroy()
	{
		// openDateTimePicker never parents the picker under the row, so it is destroyed explicitly
		// here before the base is torn down.
		if (_dateTimePicker != null)
		{
			MonoBehaviour.Destroy(_dateTimePicker.item.gameObject);
			_dateTimePicker = null;
		}
		_base.onDestroy();
	}
	#endregion

	#region "private methods"
	private void onScreenChanged(float w, float h)
	{
		update_presentation();
	}

	private void onLayerChanged(GameObject oObj, int previousLayer)
	{
		// Each child is null-checked because the overlay, the picker and the hosted control exist
		// only after particular calls.
		if (_component != null)
			_component.item.layer = oObj.layer;
		if (_componentChildren != null)
			_componentChildren.item.layer = oObj.layer;
		if (_editButton != null)
			_editButton.item.layer = oObj.layer;
		if (_startButton != null)
			_startButton.item.layer = oObj.layer;
		if (_startDateText != null)
			_startDateText.item.layer = oObj.layer;
		if (_endButton != null)
			_endButton.item.layer = oObj.layer;
		if (_endDateText != null)
			_endDateText.item.layer = oObj.layer;
		if (_dateTimePicker != null)
			_dateTimePicker.item.layer = oObj.layer;
		if (_deleteButton != null)
			_deleteButton.item.layer = oObj.layer;
		if (_lines != null)
			_lines.gameObject.layer = oObj.layer;
	}

	private void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
	{
		update_presentation();
	}

	private void onTransparencyChanged(float transparency)
	{
		// Same null-guarded fan-out as onLayerChanged, applied to transparency.
		if (_component != null)
			_component.item.transparency = transparency;
		if (_componentChildren != null)
			_componentChildren.item.transparency = transparency;	
		if (_editButton != null)
			_editButton.item.transparency = transparency;
        if (_startButton != null)
            _startButton.item.transparency = transparency;
		if (_startDateText != null)
			_startDateText.item.transparency = transparency;
		if (_endButton != null)
			_endButton.item.transparency = transparency;
		if (_endDateText != null)
			_endDateText.item.transparency = transparency;
		if (_dateTimePicker != null)
			_dateTimePicker.item.transparency = transparency;
        if (_deleteButton != null)
            _deleteButton.item.transparency = transparency;
		if (_lines != null)
            _lines.transparency = transparency;
    }

	private void onGfxState(syvelinIGui3dButtonProController sender, syvelinGui3dButtonProController.EGfxState eState)
	{
    }

	/// <summary>
	/// Lays out every child from the base size, with y going negative downward. For a 400 x 100 row
	/// the square side is min(400,100)/2 = 50, so the preview sits at (350, 0) and delete at (350,
	/// -50). In StartEndDate style the start row is at y 0 and the end row at y -50; otherwise the
	/// start row is centred at y -25 and the end row is hidden.
	/// </summary>
	private void update_presentation()
	{
		//update background texture
		_base.item.mesh.textureSize = new Vector2(1, _base.item.size.y / msUtility.CalculateHeightRow(0));

		//update the component, child of base button
		if (_base.item.size.x > _base.item.size.y)
			_component.item.size = new Vector3(_base.item.size.y / 2f, _base.item.size.y / 2f);
		else
			_component.item.size = new Vector3(_base.item.size.x / 2f, _base.item.size.x / 2f);

		_component.item.mesh.scale = msUtility.CalculateScale(_component.item.size, 0.6f);
		_component.item.mesh.Update();
		// Top-right corner: x = width - side, y = 0.
		_component.item.transform.localPosition = new Vector3(_base.item.size.x - _component.item.size.x, 0, -0.001f);

		// The delete button copies the preview size and sits in the bottom-right corner: x = width
		// - side, y = -(height - side).
		_deleteButton.item.size = _component.item.size;
		_deleteButton.item.transform.localPosition = new Vector3(_base.item.size.x - _deleteButton.item.size.x, -(_base.item.size.y - _deleteButton.item.size.y), -0.001f);
		_deleteButton.item.mesh.scale = msUtility.CalculateScale(_component.item.size, 0.6f);
		_deleteButton.item.mesh.Update();

		//update the value-component
		if (_componentChildren != null)
		{
			// The hosted control fills the preview square at its origin; AddComponent already
			// parented it.
			_componentChildren.item.size = _component.item.size;
			_componentChildren.item.transform.localPosition = new Vector3(0, 0, -0.001f);
		}

		//update start button
		if (_base.item.size.x > _base.item.size.y)
			_startButton.item.size = new Vector3(_base.item.size.y / 2f, _base.item.size.y / 2f);
		else
			_startButton.item.size = new Vector3(_base.item.size.x / 2f, _base.item.size.x / 2f);
        
        // StartEndDate puts the start button in the top half at y = -(h/2 - side), which is 0 when
        // side is h/2; other styles centre it vertically at -(h - side)/2, e.g. -25 for h 100.
        if (_uiStyle == EForceTimerRowStyle.StartEndDate)
        {
            _startButton.item.transform.localPosition = new Vector3(0f, -(_base.item.size.y / 2f - _startButton.item.size.y), -0.001f);
        }
        else
        {
            _startButton.item.transform.localPosition = new Vector3(0f, -((_base.item.size.y - _startButton.item.size.y) / 2f), -0.001f);
        }
        _startButton.item.mesh.scale = msUtility.CalculateScale(_startButton.item.size, 0.6f);
		_startButton.item.mesh.Update();

		//update start date text
		_startDateText.item.size = new Vector3((float)(_base.item.size.x - _component.item.size.x - _startButton.item.size.x), _base.item.size.y / 2f);
		if (_uiStyle == EForceTimerRowStyle.StartEndDate)
		{
			_startDateText.item.transform.localPosition = new Vector3(_startButton.item.transform.localPosition.x + _startButton.item.size.x, -(_base.item.size.y / 2f - _startDateText.item.size.y), -0.001f);
		}
		else
		{
			_startDateText.item.transform.localPosition = new Vector3(_startButton.item.transform.localPosition.x + _startButton.item.size.x, -(_base.item.size.y - _startDateText.item.size.y) / 2f, -0.001f);
		}
		_startDateText.text.fontSize = msUtility.CalculateFontSize(_startDateText.item.size, msUtility.EFontSize.large);
		// Left padding of one eighth of the row height, e.g. 12.5 for a 100-high row.
		_startDateText.text.offset = new Vector3(_base.item.size.y / 8f, 0f);
		_startDateText.text.Update();

		//update end button
		_endButton.item.isActive = _uiStyle == EForceTimerRowStyle.StartEndDate;
		_endDateText.item.isActive = _uiStyle == EForceTimerRowStyle.StartEndDate;

		_endButton.item.size = _startButton.item.size;
		// The end row always starts at half height, directly under the start row and aligned with
		// its x.
		_endButton.item.transform.localPosition = new Vector3(_startButton.item.transform.localPosition.x, -_base.item.size.y / 2f, -0.001f);
		_endButton.item.mesh.scale = msUtility.CalculateScale(_endButton.item.size, 0.6f);
		_endButton.item.mesh.Update();

		//update end text
		_endDateText.item.size = _startDateText.item.size;
		_endDateText.item.transform.localPosition = new Vector3(_endButton.item.transform.localPosition.x + _endButton.item.size.x, -_base.item.size.y / 2f, -0.001f);
		_endDateText.text.fontSize = msUtility.CalculateFontSize(_endDateText.item.size, msUtility.EFontSize.large);
		_endDateText.text.offset = new Vector3(_base.item.size.y / 8f, 0f);
		_endDateText.text.Update();

		//update lines
		_linesPoints[0].x = _startDateText.item.transform.localPosition.x;
		_linesPoints[1].x = _startDateText.item.transform.localPosition.x + _startDateText.item.size.x;
		if (_uiStyle == EForceTimerRowStyle.StartEndDate)
		{
			_linesPoints[0].y = _linesPoints[1].y = -_base.item.size.y / 2f;
		}
		else
		{
			_linesPoints[0].y = _linesPoints[1].y = -_base.item.size.y;
		}
		// Points 2 and 3 span the whole row width along its bottom edge.
		_linesPoints[2].x = 0;
		_linesPoints[3].x = _base.item.size.x;
		_linesPoints[2].y = _linesPoints[3].y = -_base.item.size.y;
		_lines.SetMixedLine(_linesPoints, _linesColors);
		_lines.Update();

		//update dateTimePicker
		if (_dateTimePicker != null)
		{
			// An open picker is refitted to the full app screen and kept at z -2, so it stays full
			// screen after screen changes.
			_dateTimePicker.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight, 0);
			_dateTimePicker.item.AlignToScreen(msScreen.AlignmentMode);
			_dateTimePicker.item.transform.localPosition = new Vector3(_dateTimePicker.item.transform.localPosition.x, _dateTimePicker.item.transform.localPosition.y, -2);
			_dateTimePicker.Update();
		}
    }
    #endregion

    #region "public methods"
    /// <summary>
    /// Every AddComponent overload hosts cmp as a preview: it is parented to _component, sized to
    /// the square, and given the same layer and transparency. Most overloads also disable its
    /// interaction and repeat that on every screen change of cmp.
    /// </summary>
    public void AddComponent(syvelinIGui3dEveRowSwitchProController cmp)
	{
		// componentValue is seeded from the control before any edit.
		_actualValue = cmp.GetValueAsString();
		
		cmp.item.transform.parent = _component.item.transform;
		cmp.item.size = _component.item.size;
		cmp.item.transform.localPosition = new Vector3(0, 0, -0.001f);
		cmp.item.layer = _component.item.layer;
		cmp.item.transparency = _component.item.transparency;
		cmp.DisableAllInteraction(true);
		cmp.item.onScreenChangedCallback += delegate (float w, float h)
		{
			cmp.DisableAllInteraction(true);
		};

		// Only the last hosted control is tracked for layout, layer and transparency.
		_componentChildren = cmp;

		// Assigned with =, not +=, so a later AddComponent replaces this handler. Each click
		// builds a new overlay and a fresh editor copy of the control.
		_component.onClickedCallback = delegate (syvelinIGui3dButtonProController sender)
		{
			// The overlay must exist first, because the editor is parented to it and sized from
			// it.
			createEditButton(cmp.baseItemRow.label);

			syvelinIGui3dEveRowSwitchProController cmpEdit = msFactory.CreateSwitch(cmp.baseItemRow.label);
			cmpEdit.item.layer = _component.item.layer;
			cmpEdit.SetIcon(cmp.GetIcons()[0], cmp.GetIcons()[1]);
			cmpEdit.SetValue(cmp.GetValue());
			cmpEdit.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;
			cmpEdit.baseItemRow.withTimerBackground = true;
			cmpEdit.item.transform.parent = _editButton.item.transform;
			// The editor spans the overlay width and two row heights and is centred vertically:
			// for an 800-high overlay and 50-high rows, y = -((800 - 100) / 2) = -350.
			cmpEdit.item.size = new Vector3(_editButton.item.size.x, msUtility.CalculateHeightRow(0) * 2f);
			cmpEdit.item.transform.localPosition = new Vector3((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -((_editButton.item.size.y - cmpEdit.item.size.y) / 2), -0.001f);
			cmpEdit.item.onScreenChangedCallback += delegate (float w, float h)
			{
				cmpEdit.item.size = new Vector3(_editButton.item.size.x, msUtility.CalculateHeightRow(0) * 2f);
				cmpEdit.item.transform.localPosition = new Vector3((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -((_editButton.item.size.y - cmpEdit.item.size.y) / 2), -0.001f);
			};
			// Edits flow back into the preview and into componentValue at once; the owner is
			// notified only when the overlay is dismissed.
			cmpEdit.onValueChangeCallback += delegate (syvelinIGui3dEveRowSwitchProController senders)
			{
				cmp.SetValue(senders.GetValue());
				_actualValue = senders.GetValueAsString();
			};
		};

		update_presentation();
	}

	/// <summary>
	/// Same preview-and-editor pattern as the switch overload, with a single icon and IconStyle.
	/// </summary>
	public void AddComponent(syvelinIGui3dEveRowChronothermostatProController cmp)
	{
		_actualValue = cmp.GetValueAsString();
		
		cmp.item.transform.parent = _component.item.transform;
		cmp.item.size = _component.item.size;
		cmp.item.transform.localPosition = new Vector3(0, 0, -0.001f);
		cmp.item.layer = _component.item.layer;
		cmp.item.transparency = _component.item.transparency;
		cmp.DisableAllInteraction(true);
		cmp.item.onScreenChangedCallback += delegate (float w, float h)
		{
			cmp.DisableAllInteraction(true);
		};

		_componentChildren = cmp;

		_component.onClickedCallback = delegate (syvelinIGui3dButtonProController sender)
		{
			createEditButton(cmp.baseItemRow.label);

			syvelinIGui3dEveRowChronothermostatProController cmpEdit = msFactory.CreateChronotermostatRow(cmp.baseItemRow.label);
			cmpEdit.item.layer = _component.item.layer;
			cmpEdit.SetIcon(cmp.GetIcon());
			cmpEdit.SetValue(cmp.GetValue());
			cmpEdit.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.IconStyle;
			cmpEdit.baseItemRow.withTimerBackground = true;
			cmpEdit.item.transform.parent = _editButton.item.transform;
			cmpEdit.item.size = new Vector3(_editButton.item.size.x, msUtility.CalculateHeightRow(0) * 2);
			cmpEdit.item.transform.localPosition = new Vector3((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -((_editButton.item.size.y - cmpEdit.item.size.y) / 2), -0.001f);
			cmpEdit.item.onScreenChangedCallback += delegate (float w, float h)
			{
				cmpEdit.item.size = new Vector3(_editButton.item.size.x, msUtility.CalculateHeightRow(0) * 2);
				cmpEdit.item.transform.localPosition = new Vector3((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -((_editButton.item.size.y - cmpEdit.item.size.y) / 2), -0.001f);
			};
			cmpEdit.onValueChangeCallback += delegate (syvelinIGui3dEveRowChronothermostatProController senders)
			{
				cmp.SetValue(senders.GetValue());
				_actualValue = senders.GetValueAsString();
			};
		};

		update_presentation();
	}

	public void AddComponent(syvelinIGui3dEveRowRemoteScenarioProController cmp)
	{
		cmp.item.transform.parent = _component.item.transform;
		cmp.item.size = _component.item.size;
		cmp.item.transform.localPosition = new Vector3(0, 0, -0.001f);
		cmp.item.layer = _component.item.layer;
		cmp.item.transparency = _component.item.transparency;
		cmp.DisableAllInteraction(true);
		cmp.item.onScreenChangedCallback += delegate (float w, float h)
		{
			cmp.DisableAllInteraction(true);
		};

		// No value is read from a remote scenario: componentValue is fixed to "1" and no click
		// handler is installed, so the preview opens no editor.
		_actualValue = 1.ToString();

		_componentChildren = cmp;

		update_presentation();
	}

	public void AddComponent(syvelinIGui3dEveRowRGBProController cmp, List<Color32> presetColors, string title)
	{
		Debug.Log("Create RGB Timer row");
		// The colour is stored as the decimal form of its packed 32-bit value.
		_actualValue = syvelinMathUtility.ColorUint32FromColor(cmp.GetColor).ToString();

		cmp.item.transform.parent = _component.item.transform;
		cmp.item.size = _component.item.size;
		cmp.item.transform.localPosition = new Vector3(0, 0, -0.001f);
		cmp.item.layer = _component.item.layer;
		cmp.item.transparency = _component.item.transparency;
		cmp.DisableAllInteraction(true);
		cmp.item.onScreenChangedCallback += delegate (float w, float h)
		{
			cmp.DisableAllInteraction(true);
		};

		_componentChildren = cmp;

		// Unlike the other editors, this opens a layer pop-up instead of the edit overlay.
		_component.onClickedCallback = delegate (syvelinIGui3dButtonProController sender)
		{
			_popUp = msFactory.CreatePopUp();
			_popUp.iconTexture = null;
			_popUp.iconColor = Color.clear;
			_popUp.title = title;
			_popUp.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight, 0);
			_popUp.item.AlignToScreen(msScreen.AlignmentMode);
			// z -0.1 places the pop-up in front of the row while keeping the computed
			// screen-aligned x and y.
			_popUp.item.transform.localPosition = new Vector3(_popUp.item.transform.localPosition.x, _popUp.item.transform.localPosition.y, -0.1f);

			syvelinIGui3dEveRGBProController rgbPopUp;
			rgbPopUp = msFactory.CreateColor("rgbPopUp");
			rgbPopUp.item.layer = _component.item.layer;
			rgbPopUp.withBrightness = true;
			rgbPopUp.SetBrightness(cmp.Brightness());
			// The colour picker fills the pop-up below one row height, which leaves room for the
			// title.
			rgbPopUp.item.size = new Vector3(_popUp.item.size.x, _popUp.item.size.y - msUtility.CalculateHeightRow(0));
			rgbPopUp.item.transform.localPosition = new Vector3(_popUp.item.transform.localPosition.x,
																_popUp.item.transform.localPosition.y - msUtility.CalculateHeightRow(0),
																_popUp.item.transform.localPosition.z - 0.001f);
			_popUp.list.AddItem(rgbPopUp, null);
			rgbPopUp.SetColor(cmp.GetColor);
			// SetBrightness runs again after SetColor, so cmp's brightness is the last value
			// applied to the picker.
			rgbPopUp.SetBrightness(cmp.Brightness());

			_popUp.onClosePopUp = delegate (syvelinIGui3dEvePopUpProController s)
			{
				// Closing re-reads the colour from cmp so the stored value matches the preview,
				// hides the pop-up layer, then notifies the owner.
				_actualValue = syvelinMathUtility.ColorUint32FromColor(cmp.GetColor).ToString();

				syvelin.Unity.Gui.System.HideLayerPopUp();
				rgbPopUp = null;
				if (_onEditValueCallback != null)
					_onEditValueCallback(this);
			};

			rgbPopUp.onMouseUpCallback += delegate (syvelinIGui3dEveRGBProController senders, Color color)
			{
				// Release and drag both push the colour into cmp with false as the second
				// argument; release stores the raw colour, while drag re-reads it from cmp.
				cmp.setColor(color, false);
				_actualValue = syvelinMathUtility.ColorUint32FromColor(color).ToString();
				Debug.Log("Set : " + _actualValue);
			};

			rgbPopUp.onColorChangeCallback += delegate (syvelinIGui3dEveRGBProController senders, Color color)
			{
				cmp.setColor(color, false);
				_actualValue = syvelinMathUtility.ColorUint32FromColor(cmp.GetColor).ToString();
			};

			syvelin.Unity.Gui.System.ShowLayerPopUp(_popUp);
		};
		update_presentation();
	}

	public void AddComponent(syvelinIGui3dEveRowLockProController cmp)
	{
		_actualValue = cmp.GetValueAsString();

		cmp.item.transform.parent = _component.item.transform;
		cmp.item.size = _component.item.size;
		cmp.item.transform.localPosition = new Vector3(0, 0, -0.001f);
		cmp.item.layer = _component.item.layer;
		cmp.item.transparency = _component.item.transparency;
		cmp.DisableAllInteraction(true);
		cmp.item.onScreenChangedCallback += delegate (float w, float h)
		{
			cmp.DisableAllInteraction(true);
		};

		_componentChildren = cmp;

		_component.onClickedCallback = delegate (syvelinIGui3dButtonProController sender)
		{
			createEditButton(cmp.baseItemRow.label);

			syvelinIGui3dEveRowLockProController cmpEdit = msFactory.CreateLock(cmp.baseItemRow.label);
			cmpEdit.item.layer = _component.item.layer;
			cmpEdit.SetIcon(cmp.GetIcon());
			cmpEdit.SetValue(cmp.GetValue());
			cmpEdit.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.IconStyle;
			cmpEdit.baseItemRow.withTimerBackground = true;
			cmpEdit.item.transform.parent = _editButton.item.transform;
			// The password is copied so the editor uses the same one as the preview.
			cmpEdit.password = cmp.password;
			cmpEdit.item.size = new Vector3(_editButton.item.size.x, msUtility.CalculateHeightRow(0) * 2);
			cmpEdit.item.transform.localPosition = new Vector3((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -((_editButton.item.size.y - cmpEdit.item.size.y) / 2), -0.001f);
			cmpEdit.item.onScreenChangedCallback += delegate (float w, float h)
			{
				cmpEdit.item.size = new Vector3(_editButton.item.size.x, msUtility.CalculateHeightRow(0) * 2);
				cmpEdit.item.transform.localPosition = new Vector3((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -((_editButton.item.size.y - cmpEdit.item.size.y) / 2), -0.001f);
			};
			cmpEdit.onValueChangeCallback += delegate (syvelinIGui3dEveRowLockProController senders)
			{
				cmp.SetValue(senders.GetValue());
				_actualValue = senders.GetValueAsString();
			};
		};

		update_presentation();
	}

	public void AddComponent(syvelinIGui3dEveRowPulseProController cmp)
	{
		cmp.item.transform.parent = _component.item.transform;
		cmp.item.size = _component.item.size;
		cmp.item.transform.localPosition = new Vector3(0, 0, -0.001f);
		cmp.item.layer = _component.item.layer;
		cmp.item.transparency = _component.item.transparency;
		cmp.DisableAllInteraction(true);
		cmp.item.onScreenChangedCallback += delegate (float w, float h)
		{
			cmp.DisableAllInteraction(true);
		};

		// Same as the remote-scenario overload: fixed "1" and no editor.
		_actualValue = 1.ToString();

		_componentChildren = cmp;

		update_presentation();
	}

	public void AddComponent(syvelinIGui3dEveRowDropDownProController cmp)
	{
		// The selection is read before the items are rebuilt, because ClearAllItems runs in
		// between.
		int previousSelection = cmp.selectedItem;
		_actualValue = previousSelection.ToString();

		List<syvelinGui3dDropDownProController.Item> AllItems = new List<syvelinGui3dDropDownProController.Item>();

		for (int i = 0; i < cmp.countItems; i++)
		{
			AllItems.Add(cmp.GetItem(i));
		}

		// The preview is rebuilt with empty names so it shows only colours and textures; the full
		// items stay in AllItems for the editor.
		cmp.ClearAllItems();

		foreach (syvelinGui3dDropDownProController.Item i in AllItems)
		{
			cmp.AddItem(string.Empty, i.color, i.texture, i.textureTransform);
		}

		cmp.Update();
		// The selection is restored after the rebuild and Update.
		cmp.selectedItem = previousSelection;

		cmp.item.transform.parent = _component.item.transform;
		cmp.item.size = _component.item.size;
		cmp.item.transform.localPosition = new Vector3(0, 0, -0.001f);
		cmp.item.layer = _component.item.layer;
		cmp.item.transparency = _component.item.transparency;
		cmp.DisableAllInteraction(true);
		cmp.item.onScreenChangedCallback += delegate (float w, float h)
		{
			cmp.DisableAllInteraction(true);
		};

		_componentChildren = cmp;

		_component.onClickedCallback = delegate (syvelinIGui3dButtonProController sender)
		{
			createEditButton(cmp.baseItemRow.label);

			syvelinIGui3dEveRowDropDownProController cmpEdit = msFactory.CreateDropDown(cmp.baseItemRow.label);
			cmpEdit.item.layer = _component.item.layer;
			cmpEdit.useTimerUI = true;
			// Editors are filled from the AllItems snapshot taken when the component was added,
			// with the original names.
			foreach (syvelinGui3dDropDownProController.Item i in AllItems)
			{
				cmpEdit.AddItem(i.name, i.color, i.texture, i.textureTransform);
			}
			cmpEdit.Update();
			cmpEdit.selectedItem = cmp.selectedItem;
			cmpEdit.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.IconStyle;
			cmpEdit.baseItemRow.withTimerBackground = true;
			cmpEdit.item.transform.parent = _editButton.item.transform;
			cmpEdit.item.size = new Vector3(_editButton.item.size.x, msUtility.CalculateHeightRow(0) * 2);
			cmpEdit.item.transform.localPosition = new Vector3((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -((_editButton.item.size.y - cmpEdit.item.size.y) / 2), -0.001f);
			cmpEdit.item.onScreenChangedCallback += delegate (float w, float h)
			{
				cmpEdit.item.size = new Vector3(_editButton.item.size.x, msUtility.CalculateHeightRow(0) * 2);
				cmpEdit.item.transform.localPosition = new Vector3((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -((_editButton.item.size.y - cmpEdit.item.size.y) / 2), -0.001f);
			};

			cmpEdit.onSelectionChangedCallback += delegate (syvelinIGui3dEveRowDropDownProController senders)
			{
				// Selection changes update and refresh the preview, and store the new index as
				// componentValue.
				cmp.selectedItem = senders.selectedItem;
				cmp.Update();
				_actualValue = senders.selectedItem.ToString();
			};

			cmpEdit.Update();
		};

		update_presentation();
	}

	public void AddComponent(syvelinIGui3dEveRowScenarioProController cmp)
	{
		cmp.item.transform.parent = _component.item.transform;
		cmp.item.size = _component.item.size;
		cmp.item.transform.localPosition = new Vector3(0, 0, -0.001f);
		cmp.item.layer = _component.item.layer;
		cmp.item.transparency = _component.item.transparency;
		cmp.DisableAllInteraction(true);
		cmp.item.onScreenChangedCallback += delegate (float w, float h)
		{
			cmp.DisableAllInteraction(true);
		};

		// Same as the remote-scenario overload: fixed "1" and no editor.
		_actualValue = 1.ToString();

		_componentChildren = cmp;

		update_presentation();
	}

	public void AddComponent(syvelinIGui3dEveRowSeekerProController cmp)
	{
		// Seeker values are an ESeekerValue; componentValue holds its integer value.
		_actualValue = ((int)cmp.GetValue()).ToString();

		cmp.item.transform.parent = _component.item.transform;
		cmp.item.size = _component.item.size;
		cmp.item.transform.localPosition = new Vector3(0, 0, -0.001f);
		cmp.item.layer = _component.item.layer;
		cmp.item.transparency = _component.item.transparency;
		cmp.DisableAllInteraction(true);
		cmp.item.onScreenChangedCallback += delegate (float w, float h)
		{
			cmp.DisableAllInteraction(true);
		};

		_componentChildren = cmp;

		_component.onClickedCallback = delegate (syvelinIGui3dButtonProController sender)
		{
			createEditButton(cmp.baseItemRow.label);

			syvelinIGui3dEveRowSeekerProController cmpEdit = msFactory.CreateSeeker(cmp.baseItemRow.label);
			cmpEdit.item.layer = _component.item.layer;
			cmpEdit.SetIcon(cmp.prevIcon, cmp.nextIcon);
			cmpEdit.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;
			cmpEdit.baseItemRow.withTimerBackground = true;
			cmpEdit.SetValue(cmp.GetValue());
			cmpEdit.item.transform.parent = _editButton.item.transform;
			cmpEdit.item.size = new Vector3(_editButton.item.size.x, msUtility.CalculateHeightRow(0) * 2);
			cmpEdit.item.transform.localPosition = new Vector3((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -((_editButton.item.size.y - cmpEdit.item.size.y) / 2), -0.001f);
			cmpEdit.item.onScreenChangedCallback += delegate (float w, float h)
			{
				cmpEdit.item.size = new Vector3(_editButton.item.size.x, msUtility.CalculateHeightRow(0) * 2);
				cmpEdit.item.transform.localPosition = new Vector3((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -((_editButton.item.size.y - cmpEdit.item.size.y) / 2), -0.001f);
			};

			cmpEdit.onValueChangeCallback += delegate (syvelinIGui3dEveRowSeekerProController senders, ESeekerValue eValue)
			{
				cmp.SetValue(eValue);
				_actualValue = ((int)eValue).ToString();
			};
		};

		update_presentation();
	}

	public void AddComponent(syvelinIGui3dEveRowShutterProController cmp)
	{
		_actualValue = cmp.GetValue().ToString();

		cmp.item.transform.parent = _component.item.transform;
		cmp.item.size = _component.item.size;
		cmp.item.transform.localPosition = new Vector3(0, 0, -0.001f);
		cmp.item.layer = _component.item.layer;
		cmp.item.transparency = _component.item.transparency;
		cmp.DisableAllInteraction(true);
		cmp.item.onScreenChangedCallback += delegate (float w, float h)
		{
			cmp.DisableAllInteraction(true);
		};

		_componentChildren = cmp;

		_component.onClickedCallback = delegate (syvelinIGui3dButtonProController sender)
		{
			createEditButton(cmp.baseItemRow.label);

			syvelinIGui3dEveRowShutterProController cmpEdit = msFactory.CreateShutter(cmp.baseItemRow.label);
			cmpEdit.item.layer = _component.item.layer;
			cmpEdit.isTimerRow = true;
			// The shutter editor gets the preview's three icons with an unknown state and is
			// marked as a timer row.
			cmpEdit.SetIcons(cmp.arrowLeftIcon, cmp.handIcon, cmp.arrowRightIcon, EShutterState.unknown);
			cmpEdit.SetValue(cmp.GetValue());
			cmpEdit.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;
			cmpEdit.baseItemRow.withTimerBackground = true;
			cmpEdit.item.transform.parent = _editButton.item.transform;
			cmpEdit.item.size = new Vector3(_editButton.item.size.x, msUtility.CalculateHeightRow(0) * 2);
			cmpEdit.item.transform.localPosition = new Vector3((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -((_editButton.item.size.y - cmpEdit.item.size.y) / 2), -0.001f);
			cmpEdit.item.onScreenChangedCallback += delegate (float w, float h)
			{
				cmpEdit.item.size = new Vector3(_editButton.item.size.x, msUtility.CalculateHeightRow(0) * 2);
				cmpEdit.item.transform.localPosition = new Vector3((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -((_editButton.item.size.y - cmpEdit.item.size.y) / 2), -0.001f);
			};

			cmpEdit.onValueChangeCallback += delegate (syvelinIGui3dEveRowShutterProController senders)
			{
				cmp.SetValue(senders.GetValue());
				_actualValue = senders.GetValue().ToString();
			};
		};

		update_presentation();
	}

	public void AddComponent(syvelinIGui3dEveRowSliderProController cmp)
	{
		// componentValue holds the slider value's ToString.
		_actualValue = cmp.value.ToString();

		cmp.item.transform.parent = _component.item.transform;
		cmp.item.size = _component.item.size;
		cmp.item.transform.localPosition = new Vector3(0, 0, -0.001f);
		cmp.item.layer = _component.item.layer;
		cmp.item.transparency = _component.item.transparency;
		cmp.DisableAllInteraction(true);
		cmp.item.onScreenChangedCallback += delegate (float w, float h)
		{
			cmp.DisableAllInteraction(true);
		};

		_componentChildren = cmp;

		_component.onClickedCallback = delegate (syvelinIGui3dButtonProController sender)
		{
			createEditButton(cmp.baseItemRow.label);

			syvelinIGui3dEveRowSliderProController cmpEdit = msFactory.CreateSlider(cmp.baseItemRow.label);
			cmpEdit.item.layer = _component.item.layer;
			cmpEdit.min = cmp.min;
			cmpEdit.max = cmp.max;
			cmpEdit.SetValue(cmp.value);
			cmpEdit.step = cmp.step;
			cmpEdit.suffix = cmp.suffix;
			cmpEdit.digits = cmp.digits;
            cmpEdit.zHeigthNumericPad = cmp.zHeigthNumericPad;
			cmpEdit.item.eVisualStyle = syvelinGui3dItem.EVisualStyle.SummaryStyle;
			cmpEdit.baseItemRow.withTimerBackground = true;
			cmpEdit.item.transform.parent = _editButton.item.transform;
			cmpEdit.item.size = new Vector3(_editButton.item.size.x, msUtility.CalculateHeightRow(0) * 2);
			cmpEdit.item.transform.localPosition = new Vector3((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -((_editButton.item.size.y - cmpEdit.item.size.y) / 2), -0.001f);
			cmpEdit.item.onScreenChangedCallback += delegate (float w, float h)
			{
				cmpEdit.item.size = new Vector3(_editButton.item.size.x, msUtility.CalculateHeightRow(0) * 2);
				cmpEdit.item.transform.localPosition = new Vector3((_editButton.item.size.x - cmpEdit.item.size.x) / 2, -((_editButton.item.size.y - cmpEdit.item.size.y) / 2), -0.001f);
			};
			// Slider edits apply only on release, and they read cmpEdit's value rather than the
			// sender.
			cmpEdit.onSliderUpCallback += delegate (syvelinIGui3dEveRowSliderProController senders)
			{
				cmp.SetValue(cmpEdit.value);
				_actualValue = cmpEdit.value.ToString();
			};
		};

		update_presentation();
	}

	public void AddComponent(syvelinIGui3dEveRowTunerProController cmp)
	{
		_actualValue = cmp.GetValue().ToString();

		cmp.item.transform.parent = _component.item.transform;
		cmp.item.size = _component.item.size;
		cmp.item.transform.localPosition = new Vector3(0, 0, -0.001f);
		cmp.item.layer = _component.item.layer;
		cmp.item.transparency = _component.item.transparency;
		// The tuner stays interactive and is edited in place, so there is no overlay.
		cmp.isTimerRow = true;

		// Assigned with =, replacing any earlier value handler; each change updates componentValue
		// and notifies the owner at once.
		cmp.onValueChangeCallback = delegate (syvelinIGui3dEveRowTunerProController sender)
		{
            _actualValue = sender.GetValue().ToString();
            if (_onEditValueCallback != null)
				_onEditValueCallback(this);
		};

		_componentChildren = cmp;

		update_presentation();
	}
	#endregion

	#region "private methods"
	/// <summary>
	/// Builds a full-screen black overlay at transparency 0.2 that holds the editor. Clicking it
	/// destroys it, along with the editor parented under it, and notifies the owner with the final
	/// value.
	/// </summary>
	private void createEditButton(string name)
	{
		_editButton = syvelin.Unity.Gui.System.CreateButton();
		_editButton.item.layer = _base.item.layer;
		_editButton.item.name = name;
		_editButton.onGfxStateCallback += delegate (syvelinIGui3dButtonProController senders, syvelinGui3dButtonProController.EGfxState eState) { };
		_editButton.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight, 0);
		_editButton.item.AlignToScreen(msScreen.AlignmentMode);
		// Placed 0.05 lower in world z than the row, the same direction the children's -0.001
		// offsets take relative to their parent.
		_editButton.item.transform.position = new Vector3(_editButton.item.transform.localPosition.x, _editButton.item.transform.localPosition.y, _base.item.transform.position.z - 0.05f);
		_editButton.text.text = string.Empty;
		_editButton.text.Update();
		_editButton.item.mesh.texture = null;
		_editButton.item.mesh.color = Color.black;
		_editButton.item.mesh.transparency = 0.2f;
		_editButton.onClickedCallback += delegate (syvelinIGui3dButtonProController senders)
		{
			// The destroy happens before the owner callback, and the field is set to null after
			// it.
			MonoBehaviour.Destroy(_editButton.item.gameObject);
			if (_onEditValueCallback != null)
				_onEditValueCallback(this);
			_editButton = null;
		};
	}

	private void openDateTimePicker(bool isStartDateTime)
	{
		// Reopening replaces the existing picker, so there is only one at a time.
		if (_dateTimePicker != null)
		{
			MonoBehaviour.Destroy(_dateTimePicker.item.gameObject);
			_dateTimePicker = null;
		}

		_dateTimePicker = msFactory.CreateDateTimePicker("_dateTimePicker");
		_dateTimePicker.item.size = new Vector3(msScreen.AppWidth, msScreen.AppHeight, 0);
		_dateTimePicker.item.AlignToScreen(msScreen.AlignmentMode);
		// z -2 keeps the picker in front of the row, as update_presentation does too.
		_dateTimePicker.item.transform.localPosition = new Vector3(_dateTimePicker.item.transform.localPosition.x, _dateTimePicker.item.transform.localPosition.y, -2);
		_dateTimePicker.onCancelCallback += delegate (syvelinIGui3dEveDateTimePickerProController a)
		{
			if (_dateTimePicker != null)
			{
				MonoBehaviour.Destroy(_dateTimePicker.item.gameObject);
				_dateTimePicker = null;
			}
		};
		_dateTimePicker.onOkCallback += delegate (syvelinIGui3dEveDateTimePickerProController sender)
		{
			DateTime newValue = sender.GetCurrentDateTime();

			// A start is accepted only if it is earlier than the current end, or in SchedulerDate
			// style, where no end is shown; a rejected pick is dropped, but the picker still
			// closes.
			if (isStartDateTime == true)
			{
				//only update startDate if new < endDate
				if (_currentEndDateTime > newValue || _uiStyle == EForceTimerRowStyle.SchedulerDate)
				{
					_currentStartDateTime = newValue;
					_startDateText.text.text = msUtility.ToStringWithCulture(_currentStartDateTime, syvelinGui3dMeshText.locale, msUtility.EDateTimeCultureType.eve);
					_startDateText.text.Update();
				}
			}
			else
			{
				// An end earlier than the start on the same calendar day moves to the next day
				// with the picked time: with start 22:00 and a picked end of 06:00 that day, the
				// end becomes 06:00 the following day. An earlier end on another day is dropped.
				if (_currentStartDateTime > newValue)
				{
					if (_currentStartDateTime.Year == newValue.Year && _currentStartDateTime.Month == newValue.Month && _currentStartDateTime.Day == newValue.Day)
					{
						_currentEndDateTime = new DateTime(_currentStartDateTime.Year, _currentStartDateTime.Month, _currentStartDateTime.Day, newValue.Hour, newValue.Minute, newValue.Second).AddDays(1);
						_endDateText.text.text = msUtility.ToStringWithCulture(_currentEndDateTime, syvelinGui3dMeshText.locale, msUtility.EDateTimeCultureType.eve);
						_endDateText.text.Update();
					}
				}
				else
				{
                    // An end at or after the start is taken as it is, so the end may equal the
                    // start.
                    _currentEndDateTime = newValue;
					_endDateText.text.text = msUtility.ToStringWithCulture(_currentEndDateTime, syvelinGui3dMeshText.locale, msUtility.EDateTimeCultureType.eve);
					_endDateText.text.Update();
				}     
            }

			if (_dateTimePicker != null)
			{
				MonoBehaviour.Destroy(_dateTimePicker.item.gameObject);
				_dateTimePicker = null;
			}
		};
		// The layer follows the row, and the picker opens on the value of the date being edited.
		_dateTimePicker.item.layer = _base.item.layer;
		if (isStartDateTime == true)
		{
			_dateTimePicker.SetValue(_currentStartDateTime);
		}
		else
		{
			_dateTimePicker.SetValue(_currentEndDateTime);
		}

		// The relayout also sizes and aligns the new picker through update_presentation.
		update_presentation();
	}
    #endregion
}
