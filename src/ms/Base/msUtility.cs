using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

// Helpers of the Eve widgets: sizes and fonts from the screen, the edit mode and its change
// event, text formats, translations, the message box, the web page manager, ids and hashes.
public static class msUtility
{
	public enum EFontSize
	{
		small,
		medium,
		large
	}

	public enum EMessaggeBoxLogType
	{
		Normal,
		Alert
	}

	public enum EMessaggeBoxButtonType
	{
		Ok,
		Cancel
	}

	public enum EDateTimeCultureType
	{
		eve,
		system
	}

	public enum EComponentType
	{
		Row,
		Button,
		Favorites
	}

	static EEditMode _editMode = EEditMode.Normal;
	static string _instanceID;
	static syvelinIGui3dListProController _messageBox;
	static LogicDataTunnelManager _logicDataTunnelManager;
	static WebPageManager _webPageManager;

	public static bool useFX = false;
	// of the house shown: it has sunrise/sunset times (events may use them), it has week timers to edit
	public static bool isSunriseSunsetPresent = false;
	public static bool isTimed = false;
	public static event msUtilityEvent onChangeEditMode;

	// translations of the current language: text -> translated text (the text itself when missing)
	public static Dictionary<string, string> translations = new Dictionary<string, string>();

	public static EEditMode editMode
	{
		get { return _editMode; }
		set
		{
			if (_editMode != value)
			{
				_editMode = value;
				if (onChangeEditMode != null)
					onChangeEditMode(value);
			}
		}
	}

	public static void SetHomeState(EEditMode mode)
	{
		editMode = mode;
	}

	// height of a row: an eighth of the shorter side of the app, plus offset
	public static float CalculateHeightRow(float offset = 0f)
	{
		return Mathf.Min(msScreen.AppWidth, msScreen.AppHeight) / 8f + offset;
	}

	// a square component of a row: a row high, and no wider than the row shared by count + 1
	public static Vector3 CalculateComponentSize(float width, int count)
	{
		float side = Mathf.Min(CalculateHeightRow(), width / (count + 1));
		return new Vector3(side, side, 0);
	}

	// mesh scale that shows a square icon of factor times the item's smaller side
	public static Vector2 CalculateScale(Vector3 size, float factor)
	{
		if (size.x <= 0 || size.y <= 0)
			return Vector2.one * factor;
		float side = Mathf.Min(size.x, size.y) * factor;
		return new Vector2(side / size.x, side / size.y);
	}

	public static float CalculateFontSize(Vector3 size, EFontSize eSize, float factor = 1f)
	{
		float part = eSize == EFontSize.small ? 0.25f : (eSize == EFontSize.medium ? 0.35f : 0.45f);
		return Mathf.Min(size.y, CalculateHeightRow()) * part * factor;
	}

	// scale of a row's label so that it fits in what the other parts (widths) leave of width
	public static Vector3 TextOverFlowScale(List<float> widths, float width)
	{
		float used = 0;
		foreach (float w in widths)
			used += w;
		if (width <= 0 || used <= width)
			return Vector3.one;
		float scale = Mathf.Clamp(width / used, 0.5f, 1f);
		return new Vector3(scale, 1f, 1f);
	}

	public static string Translate(string text)
	{
		string value;
		if (text != null && translations.TryGetValue(text, out value))
			return value;
		return text;
	}

	// a view mode as a number: Widget -1, Classic 0, Modal 1, ...
	public static int EComponentGuiViewModeToInt(syvelin.Eden.SceneGraph.EComponentGuiViewMode mode)
	{
		return (int)mode;
	}

	// a node's text formats as the widgets take them
	public static List<msTextFormat> AsMSTextFormat(List<syvelin.Eden.SceneGraph.TextFormat> formats)
	{
		List<msTextFormat> list = new List<msTextFormat>();
		if (formats != null)
			foreach (syvelin.Eden.SceneGraph.TextFormat f in formats)
				list.Add(new msTextFormat() { digits = f.digits, decimals = f.decimals, divisor = f.divisor, suffix = f.suffix });
		return list;
	}

	// value divided by the format's divisor, with its decimals, digits and suffix
	public static string AsTextFormatString(string value, List<msTextFormat> formats)
	{
		double number;
		if (formats == null || formats.Count == 0 || !double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			return value;
		msTextFormat format = formats[0];
		if (format.divisor != 0)
			number /= format.divisor;
		string text = number.ToString("F" + format.decimals, CultureInfo.InvariantCulture);
		if (format.digits > 0)
		{
			int dot = text.IndexOf('.');
			int integerDigits = dot < 0 ? text.Length : dot;
			if (number >= 0 && integerDigits < format.digits)
				text = new string('0', format.digits - integerDigits) + text;
		}
		return text + format.suffix;
	}

	// date and time as the app shows them: the locale's date and 24 hours time for eve
	public static string ToStringWithCulture(DateTime value, string locale, EDateTimeCultureType eType)
	{
		CultureInfo culture;
		try { culture = CultureInfo.GetCultureInfo(string.IsNullOrEmpty(locale) ? "en-US" : locale); }
		catch (CultureNotFoundException) { culture = CultureInfo.InvariantCulture; }
		if (eType == EDateTimeCultureType.eve)
			return value.ToString(culture.DateTimeFormat.ShortDatePattern + " HH:mm", culture);
		return value.ToString(culture);
	}

	// every day from begin to end, both included
	public static DateTime[] GetDaysByRange(DateTime begin, DateTime end)
	{
		List<DateTime> days = new List<DateTime>();
		for (DateTime day = begin.Date; day <= end.Date; day = day.AddDays(1))
			days.Add(day);
		return days.ToArray();
	}

	public static double RoundWithStep(double value, double step, int digits)
	{
		return syvelinMathUtility.RoundWithStep(value, step, digits);
	}

	public static Color32 colorToColor32(Color color)
	{
		return color;
	}

	// atlas cell (offset x, offset y, size x, size y) of a scene icon's texture transform
	public static Vector4 textureTransform(IList<float> size, IList<float> offset)
	{
		return new Vector4(offset[0], offset[1], size[0], size[1]);
	}

	// this app's id on the home server, kept across runs
	public static string InstanceID()
	{
		if (_instanceID == null)
		{
			_instanceID = PlayerPrefs.GetString("msInstanceID", string.Empty);
			if (_instanceID == string.Empty)
			{
				_instanceID = Guid.NewGuid().ToString("N");
				PlayerPrefs.SetString("msInstanceID", _instanceID);
				PlayerPrefs.Save();
			}
		}
		return _instanceID;
	}

	// the app's one logic data tunnel manager: null until JoinLogicDataTunnel
	public static LogicDataTunnelManager logicDataTunnelManager()
	{
		return _logicDataTunnelManager;
	}

	// creates the shared manager on the scene's tunnel node, and sends the node's Model changes
	// (the messages the manager sets) to the server through the client, as each MVController
	// dispatches its own node
	public static LogicDataTunnelManager JoinLogicDataTunnel(syvelin.Eden.SceneGraph.LogicDataTunnel node, syvelin.Eden.IEveClientController eve)
	{
		_logicDataTunnelManager = new LogicDataTunnelManager(node, InstanceID());
		node.onValueChangeCallback += (sender, eChanger) =>
		{
			if (eChanger == syvelin.Eden.SceneGraph.EChanger.Model)
				eve.DispatchNodeValue(sender);
		};
		return _logicDataTunnelManager;
	}

	// puts the text on the clipboard
	public static void Copy(string text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	public static string CalculateMD5Hash(string input)
	{
		return syvelin.Utility.GetMD5String(input ?? string.Empty);
	}

	public static string SHA1HashStringForUTF8String(string input)
	{
		return Convert.ToHexStringLower(SHA1.HashData(Encoding.UTF8.GetBytes(input ?? string.Empty)));
	}

	// Shows a message on the popup layer with a button for each text of buttons (the first is
	// Ok, the second Cancel) and returns the buttons; the callers close it with CloseMessageBox.
	public static Dictionary<EMessaggeBoxButtonType, syvelinIGui3dButtonProController> showGfxMessage(string message, EMessaggeBoxLogType eType, string[] buttons, TextAlignment alignment = TextAlignment.Center, bool closeOnTap = false)
	{
		CloseMessageBox();
		Dictionary<EMessaggeBoxButtonType, syvelinIGui3dButtonProController> result = new Dictionary<EMessaggeBoxButtonType, syvelinIGui3dButtonProController>();
		float row = CalculateHeightRow();
		_messageBox = syvelin.Unity.Gui.System.CreateList();
		_messageBox.item.name = "_messageBox";
		_messageBox.item.size = new Vector3(msScreen.AppWidth * 0.8f, row * 3f, 0);
		_messageBox.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
		_messageBox.horizontal = false;

		syvelinIGui3dTextProController text = syvelin.Unity.Gui.System.CreateText();
		text.item.name = "_message";
		text.item.size = new Vector3(_messageBox.item.size.x, row * 2f, 0);
		text.text.text = Translate(message);
		text.text.alignment = alignment;
		text.text.color = eType == EMessaggeBoxLogType.Alert ? syvelin.Unity.Gui.System.skin.alertColor : syvelin.Unity.Gui.System.skin.textColor;
		text.Update();
		_messageBox.AddItem(text);

		int count = buttons == null ? 0 : Mathf.Min(buttons.Length, 2);
		for (int i = 0; i < count; i++)
		{
			syvelinIGui3dButtonProController button = syvelin.Unity.Gui.System.CreateButton();
			button.item.name = "_messageButton" + i;
			button.item.transform.parent = _messageBox.item.transform;
			button.item.size = new Vector3(_messageBox.item.size.x / count, row, 0);
			button.item.transform.localPosition = new Vector3(i * button.item.size.x, -row * 2f, -0.001f);
			button.text.text = Translate(buttons[i]);
			button.Update();
			result[i == 0 ? EMessaggeBoxButtonType.Ok : EMessaggeBoxButtonType.Cancel] = button;
		}
		_messageBox.Reorder(false);
		syvelin.Unity.Gui.System.ShowLayerPopUp(_messageBox);
		syvelin.Unity.Gui.System.ShowOverlayCamera(true, closeOnTap, CloseMessageBox);
		return result;
	}

	public static void CloseMessageBox()
	{
		if (_messageBox == null)
			return;
		syvelinIGui3dListProController box = _messageBox;
		_messageBox = null;
		syvelin.Unity.Gui.System.HideLayerPopUp();
		syvelin.Unity.Gui.System.ShowOverlayCamera(false);
		UnityEngine.Object.Destroy(box.item.gameObject);
	}

	// the app's web page manager, made on first use
	public static WebPageManager WebPageManager()
	{
		if (_webPageManager == null)
			_webPageManager = new GameObject("WebPageManager").AddComponent<WebPageManager>();
		return _webPageManager;
	}
}
