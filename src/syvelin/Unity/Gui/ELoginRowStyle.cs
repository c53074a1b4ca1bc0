// Size of the login rows a skin asks for.
public enum ELoginRowStyle
{
	Normal,
	/// <summary>
	/// The GalteNex and GalteNex_Norvora skins pick Small. Every other skin keeps Normal.
	/// </summary>
	Small
}
