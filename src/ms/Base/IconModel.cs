/*
 * Holds what an icon widget draws in two states, idle and selected, each as a texture with a size,
 * offset and tint, plus a few values about the key it shows. The Init overloads fill these fields,
 * and the static properties build ready models from the current skin's atlases by name.
 */
using UnityEngine;

// An icon of a widget: its texture, atlas cell and colour, idle and selected, with the text,
// switch state, value and edit mode of the key or option it stands for.
public class IconModel
{
	public Texture2D Icon;
	public Vector3 IconTextureSize = Vector3.one;
	public Vector3 IconTextureOffset = Vector3.zero;
	public Color IconTextureColor = Color.white;
	public Texture2D IconSelected;
	public Vector3 IconSelectedTextureSize = Vector3.one;
	public Vector3 IconSelectedTextureOffset = Vector3.zero;
	public Color IconSelectedTextureColor = Color.white;
	public string Text = string.Empty;
	public bool IsSwitch;
	public bool SwitchValue;
	public float Value = -1f;
	public EEditMode EditMode = EEditMode.Normal;
	public bool TextSelectedAppearance = true;
	public bool IsBackGroundVisible = true;

	/// <summary>
	/// Sets every field except TextSelectedAppearance and IsBackGroundVisible. When left out, the
	/// selected size and offset are zero vectors and the selected colour is Color32's default, with
	/// all channels 0. Color32 converts to Color, so 255 becomes 1.
	/// </summary>
	public void Init(Texture2D icon, Vector3 iconSize, Vector3 iconOffset, Color32 iconColor, Texture2D iconSelected = null, Vector3 iconSelectedSize = default(Vector3), Vector3 iconSelectedOffset = default(Vector3), Color32 iconSelectedColor = default(Color32), string text = "", bool isSwitch = false, bool switchValue = false, float value = -1f, EEditMode editMode = EEditMode.Normal)
	{
		Icon = icon;
		IconTextureSize = iconSize;
		IconTextureOffset = iconOffset;
		IconTextureColor = iconColor;
		IconSelected = iconSelected;
		IconSelectedTextureSize = iconSelectedSize;
		IconSelectedTextureOffset = iconSelectedOffset;
		IconSelectedTextureColor = iconSelectedColor;
		Text = text;
		IsSwitch = isSwitch;
		SwitchValue = switchValue;
		Value = value;
		EditMode = editMode;
	}

	/// <summary>
	/// Passes the edit mode by position, so text is empty, the switch is off and Value is -1.
	/// </summary>
	public void Init(Texture2D icon, Vector3 iconSize, Vector3 iconOffset, Color32 iconColor, Texture2D iconSelected, Vector3 iconSelectedSize, Vector3 iconSelectedOffset, Color32 iconSelectedColor, EEditMode editMode)
	{
		Init(icon, iconSize, iconOffset, iconColor, iconSelected, iconSelectedSize, iconSelectedOffset, iconSelectedColor, string.Empty, false, false, -1f, editMode);
	}

	// as the timer editor's summaries call it: selected parts by name, without the key's text look or background
	public void Init(Texture2D icon, Vector3 iconSize, Vector3 iconOffset, Color32 iconColor, Texture2D iconSelected, Vector3 imgOnSelectedSize, Vector3 imgOnSelectedOffset, Color32 imgOnSelectedColor, string text, bool textSelectedAppearance, bool isBackGroundVisible)
	{
		// The two look flags are set after the first Init, which leaves them as they were.
		Init(icon, iconSize, iconOffset, iconColor, iconSelected, imgOnSelectedSize, imgOnSelectedOffset, imgOnSelectedColor, text);
		TextSelectedAppearance = textSelectedAppearance;
		IsBackGroundVisible = isBackGroundVisible;
	}

	// an icon of the skin's atlases, by name
	static IconModel FromSkin(string name)
	{
		// Each atlas entry is a Vector4 read as x, y for the offset and z, w for the size; the
		// resulting vectors get z 0. The idle tint is eveDefaultIconColor and the selected tint is
		// eveSelectionColor.
		syvelinGui3dSkin skin = syvelin.Unity.Gui.System.skin;
		Vector4 idle = skin.icons.Get(name);
		Vector4 selected = skin.iconsSelected.Get(name);
		IconModel model = new IconModel();
		model.Init(skin.icons.texture, new Vector3(idle.z, idle.w), new Vector3(idle.x, idle.y), skin.eveDefaultIconColor,
			skin.iconsSelected.texture, new Vector3(selected.z, selected.w), new Vector3(selected.x, selected.y), skin.eveSelectionColor);
		return model;
	}

	/// <summary>
	/// Every read builds a new IconModel from the skin as it is at that moment, so changing one
	/// returned model does not affect the next read.
	/// </summary>
	public static IconModel DeleteIcon { get { return FromSkin("delete"); } }
	public static IconModel SwitchOnIcon { get { return FromSkin("switch_on"); } }
	public static IconModel ZoneIcon { get { return FromSkin("zone"); } }
	public static IconModel SunriseIcon { get { return FromSkin("sunrise"); } }
	public static IconModel SunsetIcon { get { return FromSkin("sunset"); } }
	public static IconModel RepeatIcon { get { return FromSkin("repeat"); } }
	public static IconModel Rec { get { return FromSkin("rec"); } }
	public static IconModel QuitIcon { get { return FromSkin("quit"); } }
	public static IconModel NotificationDefaultIcon { get { return FromSkin("notification"); } }
}
