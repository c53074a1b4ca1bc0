// The skins the framework knows.
public enum syvelinEGui3dSkinPro
{
	Eve,
	GalteNex,
	GalteNex_Norvora,
	Cysanex,
	Cysanex_i,
	Daltenia,
	TecnoSpa
}
