/*
 * Holds the colours, textures and icon atlases one skin draws with, together with a few sizes and
 * factors. Every field starts at the default set beside it. The constructor records which skin was
 * chosen and changes only the login row style. Each texture field is filled by Named when the skin
 * object is built, so every skin instance owns its own set of textures and atlases.
 */
using UnityEngine;

// Colours, textures and icon atlases of the chosen skin.
public class syvelinGui3dSkin
{
	public syvelinEGui3dSkinPro eSkin;
	public ELoginRowStyle loginStyle = ELoginRowStyle.Normal;
	public float disableFactor = 0.6f;
	public float titelBarHeight = 0.1f;
	public float eveLoginBarTransparency = 0.2f;

	public Color textColor = Color.white;
	public Color textDisabledColor = Color.gray;
	public Color selectionColor = new Color(0.2f, 0.6f, 1f, 1f);
	public Color eveSelectionColor = new Color(0.2f, 0.6f, 1f, 1f);
	public Color alertColor = Color.red;
	public Color eveBackgroundColorA = new Color(0.15f, 0.15f, 0.15f, 1f);
	public Color eveBackgroundColorB = new Color(0.25f, 0.25f, 0.25f, 1f);
	public Color eveBackgroundColorC = new Color(0.35f, 0.35f, 0.35f, 1f);
	public Color eveDefaultIconColor = Color.white;
	public Color eveDropDownColor = new Color(0.3f, 0.3f, 0.3f, 1f);
	public Color eveListBackgroundColor = new Color(0.1f, 0.1f, 0.1f, 1f);
	public Color eveLineColor = Color.gray;
	public Color backgroundSceneColor = Color.black;
	public Color backgroundColor = Color.black;
	public Color itemBackgroundColor = new Color(0.2f, 0.2f, 0.2f, 1f);

	public syvelinGui3dIconAtlas icons = new syvelinGui3dIconAtlas("icons");
	public syvelinGui3dIconAtlas iconsSelected = new syvelinGui3dIconAtlas("iconsSelected");
	public syvelinGui3dIconAtlas eveIcons = new syvelinGui3dIconAtlas("eveIcons");
	public syvelinGui3dIconAtlas eveIconsSelected = new syvelinGui3dIconAtlas("eveIconsSelected");

	public Texture2D eveBackgroundTexture = Named("eveBackground");
	public Texture2D backgroundTexture = Named("background");
	public Texture2D itemBackgroundTexture = Named("itemBackground");
	public Texture2D logoTexture = Named("logo");
	public Texture2D calendarTexture = Named("calendar");
	public Texture2D eveTimerTexture = Named("eveTimer");
	public Texture2D trashTexture = Named("trash");
	public Texture2D accessSchedulingTexture = Named("accessScheduling");
	public Texture2D accessZoneTexture = Named("accessZone");
	public Texture2D evePinTexture = Named("evePin");
	public Texture2D eveColorChangeTexture = Named("eveColorChange");
	public Texture2D eveCameraTexture = Named("eveCamera");
	public Texture2D eveIPCameraInitTexture = Named("eveIPCameraInit");
	public Texture2D eveRemoteTexture = Named("eveRemote");
	public Texture2D eveProfileTexture = Named("eveProfile");
	public Texture2D eveScreenOrientationTexture = Named("eveScreenOrientation");

	/// <summary>
	/// The field initializers have already run when this body starts, so every skin begins with the
	/// defaults above. Only GalteNex and GalteNex_Norvora get the small login row; any other value
	/// keeps Normal.
	/// </summary>
	public syvelinGui3dSkin(syvelinEGui3dSkinPro skin)
	{
		eSkin = skin;
		if (skin == syvelinEGui3dSkinPro.GalteNex || skin == syvelinEGui3dSkinPro.GalteNex_Norvora)
			loginStyle = ELoginRowStyle.Small;
	}

	/// <summary>
	/// This must be static so that field initializers can call it. Each call builds a new 4x4
	/// Texture2D that carries only the given name, so two skins never share a texture object.
	/// </summary>
	static Texture2D Named(string name)
	{
		Texture2D t = new Texture2D(4, 4);
		t.name = name;
		return t;
	}
}
