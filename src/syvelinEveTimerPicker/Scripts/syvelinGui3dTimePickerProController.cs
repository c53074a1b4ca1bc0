/*
 * Edits a time of day, or with useDayTime off an hour count up to 99, plus an optional mask of
 * weekdays. onAwake builds everything under the host object: a background item, a large rich-text
 * time display, a hidden days selector and a numeric pad. It must run before any property setter
 * or Update. Digits from the pad go to onNumber, which walks a cursor through four positions,
 * overwrites one digit at a time with clamping, and has update_gfx_time redraw the time with the
 * next position coloured. Setting hours or minutes in code clamps, redraws and moves the cursor
 * back to the first digit. update_presentation puts the time on top, the days below it when
 * active, and the pad in the bottom half.
 */
using UnityEngine;
using System;

public class syvelinGui3dTimePickerProController : syvelinIGui3dTimePickerProController, syvelinIGui3dBaseController {

	private MonoBehaviour	 		_behaviour;

	private syvelinGui3dItem			_baseItem;

	private syvelinGui3dMeshText 		_textItem;
	private syvelinIGui3dNumericPadProController	_numericPad;

	private syvelinIGui3dTextProController 			_time;
	private syvelinIGui3dDaysProController 			_days;

	private bool	_useDaysSelector = false;
	private byte 	_hours = 0;
	private byte 	_minutes = 0;
	private int		_daysMask = 0;

	syvelinGui3dTimePickerProControllerEvent	_onBackCallback;
	syvelinGui3dTimePickerProControllerEvent	_onDeleteCallback;
	syvelinGui3dTimePickerProControllerEvent	_onDaysMaskChangeCallback;

	/// <summary>
	/// Colour for the digit being edited; white until onAwake replaces it with the skin's alert
	/// colour.
	/// </summary>
	string		_editRichTextColor = "#FFFFFFFF";
	/// <summary>
	/// True caps hours at 23 and the first hour digit at 3; false caps hours at 99 and allows any
	/// digit.
	/// </summary>
	bool		_useDayTime = true;
	

	public syvelinIGui3dItem item
	{
		get 
		{
			return _baseItem;
		}
	}

	public syvelinIGui3dMeshText text
	{
		get 
		{
			return _textItem;
		}
	}

	public float zHeight
	{
		get 
		{
			return 0.0f;
		}
	}

	public bool useDayTime
	{
		get 
		{
			return _useDayTime;
		}
		set
		{
			_useDayTime = value;

		}
	}

	public bool useDaysSelector
	{
		get 
		{
			return _useDaysSelector;
		}
		// Only shows or hides the days selector; the time area shrinks on the next
		// update_presentation, which checks whether the selector is active. Needs onAwake first,
		// because _days is created there.
		set
		{
			_useDaysSelector = value;
			
			_days.item.isActive = value;

		}
	}

	public syvelinIGui3dNumericPadProController numericPad
	{

		get 
		{
			return _numericPad;
		}
	}

	public byte hours
	{
		get 
		{
			return _hours;
		}
		set 
		{
			// An unchanged value does nothing, so the cursor is not reset either. A larger byte is
			// clamped, e.g. 30 in day-time mode becomes 23.
			if (_hours != value)
			{
				_hours = value;

				if (_useDayTime)
				{
					if (_hours > 23)
					{
						_hours = 23;
					}
				}
				else
				{
					if (_hours > 99)
					{
						_hours = 99;
					}
				}					
	
				// update_time draws plain text, then update_gfx_time redraws it with the hour tens
				// digit highlighted and the cursor reset to that digit.
				update_time();
				
				_currentIndexNumber = 1;
				update_gfx_time(_currentIndexNumber);
			}
		}
	}

	public byte minutes
	{
		get 
		{
			return _minutes;
		}
		set 
		{
			if (_minutes != value)
			{
				_minutes = value;

				// e.g. 75 becomes 59, then the same redraw and cursor reset as for hours.
				if (_minutes > 59)
				{
					_minutes = 59;
				}
				
				update_time();

				_currentIndexNumber = 1;
				update_gfx_time(_currentIndexNumber);

			}
		}
	}

	public void SetNowDateTime()
	{
		// Goes through the hours and minutes setters, so clamping and redraw apply; Hour 0-23 and
		// Minute 0-59 always fit in a byte.
		DateTime now = DateTime.Now;
		hours = (byte)now.Hour;
		minutes = (byte)now.Minute;
	}

	public int	daysMask
	{
		get 
		{
			return _daysMask;
		}
		set 
		{
			// Stores the mask and pushes it into the selector; user taps come back through the
			// onChangeCallback set in onAwake.
			_daysMask = value;

			_days.maskDays = _daysMask;


		}
	}

	public void SetDateTime(DateTime date)
	{
		hours = (byte)date.Hour;
		minutes = (byte)date.Minute;
	}

	public void Update()
	{
		update_presentation();
	}

	public syvelinGui3dTimePickerProControllerEvent onBackCallback
	{
		get 
		{
			return _onBackCallback;
		}
		set
		{
			_onBackCallback = value;
		}
	}


	public syvelinGui3dTimePickerProControllerEvent onDeleteCallback
	{
		get 
		{
			return _onDeleteCallback;
		}
		set
		{
			_onDeleteCallback = value;	
		}
	}

	public syvelinGui3dTimePickerProControllerEvent onDaysMaskChangeCallback
	{
		get 
		{
			return _onDaysMaskChangeCallback;
		}
		set
		{
			_onDaysMaskChangeCallback = value;
		}
	}

	/// <summary>
	/// Read from the skin when the controller object is constructed, so the skin must already exist
	/// at that point.
	/// </summary>
	float			_titleBarSizeY = syvelin.Unity.Gui.System.skin.titelBarHeight;
	public float titleBarSizeY
	{
		get 
		{
			return _titleBarSizeY;
		}
		set
		{
			_titleBarSizeY = value;
		}
	}

	
	public void onAwake(MonoBehaviour behaviour)
	{
		_behaviour = behaviour;
		
		GameObject obj = _behaviour.gameObject;
		
		BoxCollider col = obj.GetComponent<BoxCollider>();
		
		_baseItem = new syvelinGui3dItem();
		
		_baseItem.Init(obj, col, this);
		
		_baseItem.onScreenChangedCallback += onScreenChanged;
		_baseItem.onLayerChangedCallback += onLayerChanged;
		_baseItem.onSizeChangedCallback += onSizeChanged;
		_baseItem.onTransparencyCallback += onTransparencyChanged;
		_baseItem.onActiveCallback += onActive;
		
		_baseItem.mesh.texture = syvelin.Unity.Gui.System.skin.eveBackgroundTexture;
		_baseItem.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
		_baseItem.mesh.Update();

		Vector3 offset = new Vector3(0.0f, 0.0f, -0.001f);
		
		_textItem = new syvelinGui3dMeshText(0);
		_textItem.Init();			
		_textItem.gameObject.name = "_textItem";
		_textItem.text = string.Empty;
		_textItem.anchor = TextAnchor.MiddleCenter;
		_textItem.color = syvelin.Unity.Gui.System.skin.textColor;
		_textItem.gameObject.transform.parent = obj.transform;
		_textItem.gameObject.transform.localPosition = offset;


		// Tempo
		
		_time = syvelin.Unity.Gui.System.CreateText();
		_time.item.transform.parent = _baseItem.transform;
		_time.item.name = "_time";
		_time.text.text = "00 : 00";
		_time.text.richText = true;
		_time.text.fontSize = _time.text.fontSize * 3.0f;
		_time.text.anchor = TextAnchor.MiddleCenter;
		_time.text.color = syvelin.Unity.Gui.System.skin.textColor;
		_time.item.mesh.color = Color.clear;
		_time.item.mesh.Update();
		_time.text.Update();
		
		_days = syvelin.Unity.Gui.System.CreateDays();
		_days.item.transform.parent = _baseItem.transform;
		
		_days.toggle = true;
		_days.multiSelection = true; 
		_days.alwaysOneSelected = true;
		
		_days.item.mesh.texture = null;
		_days.item.mesh.color = Color.clear;
		_days.item.mesh.Update();
		
		// Hidden by default; useDaysSelector turns it on.
		_days.item.isActive = false;
		
		// User changes are copied into _daysMask before the listener is told, so daysMask already
		// holds the new value inside onDaysMaskChangeCallback.
		_days.onChangeCallback += (syvelinIGui3dDaysProController sender) =>
		{
			_daysMask = _days.maskDays;

			if (_onDaysMaskChangeCallback != null)
			{
				_onDaysMaskChangeCallback(this);
			}					
		};

		DateTime now = DateTime.Now;
		// Shifts DayOfWeek (Sunday is 0) so Monday maps to bit 0 and Sunday to bit 6; % binds
		// tighter than <<, so Wednesday gives (3 + 6) % 7 = 2 and a mask of 1 << 2 = 4. Today
		// starts selected.
		int	d = (((int)now.DayOfWeek) + 6);
		_days.maskDays = 1 << d % 7;
		_daysMask = _days.maskDays;

		_numericPad = syvelin.Unity.Gui.System.CreateNumbericPad();
		_numericPad.onNumberCallback += onNumber;
		_numericPad.item.gameObject.name = "_numericPad";
		_numericPad.item.gameObject.transform.parent = obj.transform;
		_numericPad.item.gameObject.transform.localPosition = offset;
		_numericPad.item.mesh.texture = null;
		_numericPad.item.mesh.color = Color.clear;
		_numericPad.item.mesh.Update();

		// Number buttons get transparent meshes; null entries are skipped.
		foreach(syvelinIGui3dButtonProController item in numericPad.numbers)
		{
			if (item != null)
			{
				item.item.mesh.isTrasparent = true;
				item.item.mesh.Update();
			}
		}
		
		
		// Set before the first update_gfx_time call below so the highlight already uses the skin
		// colour.
		_editRichTextColor = "#" + syvelinMathUtility.ColorToHex(syvelin.Unity.Gui.System.skin.alertColor);

		_currentIndexNumber = 1;

		update_gfx_time(_currentIndexNumber);

		// Runs last because the setters redraw _time with the colour set above; at 00:00 they see
		// no change and the highlighted display drawn just before stays.
		SetNowDateTime();
	}

	public void onDestroy()
	{
		_textItem.Term();
		_baseItem.Term();
	}
	
	void onScreenChanged(float w, float h)
	{
		update_presentation();
	}

	/// <summary>
	/// All four children follow the host object's new layer.
	/// </summary>
	void onLayerChanged(GameObject oObj, int previousLayer)
	{
		_days.item.layer = oObj.layer;
		_textItem.gameObject.layer = oObj.layer;
		_numericPad.item.layer = oObj.layer;
		_time.item.layer = oObj.layer;
	}
	
	void onSizeChanged(syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize)
	{
		update_presentation();
	}

	/// <summary>
	/// Copied unchanged to every child, with no separate disabled handling.
	/// </summary>
	void onTransparencyChanged(float transparency)
	{
		_textItem.transparency = transparency;
		_numericPad.item.transparency = transparency;
		_time.item.transparency = transparency;
		_days.item.transparency = transparency;
	}
	
	/// <summary>
	/// Each activation restarts entry at the hour tens digit.
	/// </summary>
	void onActive(syvelinIGui3dItem oObj)
	{
		_currentIndexNumber = 1;
		update_gfx_time(_currentIndexNumber);
	}
	
	/// <summary>
	/// Cursor position 1-4: hour tens, hour units, minute tens, minute units; onNumber advances it
	/// and wraps 4 back to 1.
	/// </summary>
	int _currentIndexNumber = 1;
	void onNumber(syvelinIGui3dNumericPadProController sender)
	{
		byte doubleLimit;
		int singleLimit;

		if (_useDayTime)
		{
			doubleLimit = 23;
			singleLimit = 3;
		}
		else 
		{
			doubleLimit = 99;
			singleLimit = 9;
		}

		switch (_currentIndexNumber)
		{
			case 1:
			{
				// Replaces the hour tens digit and keeps the units digit: with 15 in day-time
				// mode, pressing 2 gives 25, clamped to 23. A digit above singleLimit is rejected:
				// the decrement cancels the increment after the switch, so the cursor stays and
				// nothing is redrawn.
				if ((sender.lastNumber >= 0) && (sender.lastNumber < (singleLimit + 1)))
				{
					string lastSum = sender.lastNumber.ToString();
					lastSum += _hours.ToString("D2").Substring(1, 1);
					_hours = byte.Parse(lastSum);

					if (_hours > doubleLimit)
					{
						_hours = doubleLimit;
					}
					
					update_gfx_time(2);
				}
				else
				{
					_currentIndexNumber--;
				} 
			}
			break;

			case 2:
			{
				// f is the hour tens digit; only when it is 2 is the units digit limited to
				// 0-singleLimit (20-23 in day-time mode); otherwise any digit is taken and the
				// result is still clamped.
				byte f = byte.Parse(_hours.ToString("D2").Substring(0, 1));

				if (f == 2)
				{
					if ((sender.lastNumber >= 0) && (sender.lastNumber < (singleLimit + 1)))
					{
						string lastSum = _hours.ToString("D2").Substring(0, 1);
						lastSum += sender.lastNumber.ToString();
						_hours = byte.Parse(lastSum);
						
						if (_hours > doubleLimit)
						{
							_hours = doubleLimit;
						}
						
						update_gfx_time(3);
					}
					else
					{
						_currentIndexNumber--;
					} 
				}
				else
				{
					string lastSum = _hours.ToString("D2").Substring(0, 1);
					lastSum += sender.lastNumber.ToString();
					_hours = byte.Parse(lastSum);
					
					if (_hours > doubleLimit)
					{
						_hours = doubleLimit;
					}
					
					update_gfx_time(3);
				}  
			}
			break;
				
			case 3:
			{
				// Minute tens accepts 0-5 only; a rejected 6-9 leaves the cursor on this position.
				if ((sender.lastNumber >= 0) && (sender.lastNumber < 6))
				{
					string lastSum = sender.lastNumber.ToString();
					lastSum += _minutes.ToString("D2").Substring(1, 1);
					_minutes = byte.Parse(lastSum);
		
					if (_minutes > 59)
					{
						_minutes = 59;
					}
					
					update_gfx_time(4);
				}
				else
				{
					_currentIndexNumber--;
				} 
			}
			break;
				
			case 4:
			{
				// Any digit is appended to the kept minute tens digit, then the highlight returns
				// to the hour tens digit.
				string lastSum = _minutes.ToString("D2").Substring(0, 1);
				lastSum += sender.lastNumber.ToString();
				_minutes = byte.Parse(lastSum);
	
				if (_minutes > 59)
				{
					_minutes = 59;
				}
				
				update_gfx_time(1);
			}
			break;
		}

		_currentIndexNumber++;

		if (_currentIndexNumber == 5)
		{
			_currentIndexNumber = 1;
		}
	}
	
	/// <summary>
	/// Redraws the time with the digit at position index wrapped in a colour tag, or with no
	/// highlight for 5. ToString("D2") always yields two characters, so Substring(0, 1) and (1, 1)
	/// are the tens and units digits; for 09:45 and index 2 the text is 0, a coloured 9, then " :
	/// 45".
	/// </summary>
	void update_gfx_time(int index)
	{
		switch (index)
		{
			case 1:
				{
					_time.text.text = "<color=" + _editRichTextColor + ">" + _hours.ToString("D2").Substring(0, 1) + "</color>" + _hours.ToString("D2").Substring(1, 1) + " : " + _minutes.ToString("D2");
				}
			break;

			case 2:
				{
					_time.text.text = _hours.ToString("D2").Substring(0, 1) + "<color=" + _editRichTextColor + ">" + _hours.ToString("D2").Substring(1, 1) + "</color> : " + _minutes.ToString("D2");
				}
				break;
					

			case 3:
				{
					_time.text.text = _hours.ToString("D2") + " : <color=" + _editRichTextColor + ">" + _minutes.ToString("D2").Substring(0, 1) + "</color>" + _minutes.ToString("D2").Substring(1, 1);
				}
				break;

			case 4:
				{
					_time.text.text = _hours.ToString("D2") + " : " + _minutes.ToString("D2").Substring(0, 1) + "<color=" + _editRichTextColor + ">" + _minutes.ToString("D2").Substring(1, 1) + "</color>";
				}
				break;
					
			case 5:
			{
				_time.text.text = _hours.ToString("D2") + " : " + _minutes.ToString("D2");
			}
			break;
		}
		
		_time.text.Update();
	}
	
	/// <summary>
	/// Plain HH : MM with no highlight.
	/// </summary>
	void update_time()
	{
		_time.text.text = _hours.ToString("D2") + " : " + _minutes.ToString("D2");
		_time.text.Update();
	}
	
	/// <summary>
	/// The background texture's vertical size is the item height in rows. With an item 10 wide and
	/// 8 high and a row height of 1, the time takes 10 x 4 at the top. With the days selector, the
	/// time is 10 x 2 and the selector (10 x 2) sits just below at y = -2. The pad takes the bottom
	/// 10 x 4 at y = -(8 - 4) = -4.
	/// </summary>
	void update_presentation()
	{
		_baseItem.mesh.textureSize = new Vector2(1.0f, (_baseItem.size.y / msUtility.CalculateHeightRow()));
		_baseItem.mesh.Update();

		_days.item.size = new Vector3(_baseItem.size.x, msUtility.CalculateHeightRow() * 2.0f);

		if (_days.item.isActive == false)
		{
			_time.item.size = new Vector3(_baseItem.size.x, _baseItem.size.y / 2.0f);
			_time.item.transform.localPosition = new Vector3(0.0f, 0.0f, -0.001f);
		}
		else
		{
			_time.item.size = new Vector3(_baseItem.size.x,  (_baseItem.size.y / 2.0f) - _days.item.size.y);
			_time.item.transform.localPosition = new Vector3(0.0f, 0.0f, -0.001f);
		}

		_days.item.transform.localPosition = new Vector3(0.0f,  -_time.item.size.y, -0.001f);

		
		// Day buttons are rescaled and their font resized on every layout pass so they follow the
		// selector's new size.
		foreach (syvelinIGui3dButtonProController item in _days.days)
		{
			item.item.mesh.scale = msUtility.CalculateScale(item.item.size, 0.75f);
			item.item.mesh.Update();
			
			item.text.fontSize = msUtility.CalculateFontSize(item.item.size, msUtility.EFontSize.medium, 1.2f);
			item.text.Update();
		}

		_numericPad.item.size = new Vector3(_baseItem.size.x, _baseItem.size.y / 2.0f);
		_numericPad.item.transform.localPosition = new Vector3((_baseItem.size.x - _numericPad.item.size.x) / 2.0f ,  -(_baseItem.size.y - _numericPad.item.size.y), -0.001f);
	}

}
