/// <summary>
/// Keeps string identifiers for app variants as public constants. Because they are C# const fields,
/// each value is copied into the code that uses it at compile time, so changing one here means
/// rebuilding every assembly that refers to it.
/// </summary>
public class AppUuids {
	public const string EVDEVIK_JA				= "XSwTNEwJgQ-rhrpSL-5HkA";
	public const string EVDEVIK_EN				= "DJGhnzuzy9WsCxgZA3h_FQ";
	public const string GURUVR_JA			= "fL0uryPbRNOdGNLTjaxxqg";
	public const string GURUVR_EN			= "EvgM_nSpB17sCR7lN72t6g";
	/// <summary>
	/// Unlike its neighbors, this value is a plain lowercase word rather than a random-looking
	/// token.
	/// </summary>
	public const string MARINEVR			= "marinevr";
    public const string VRTOKAI             = "lJIoc5Lmsh8nHnb0lNSeRg";
	public const string GURUVR_IB_DEMO		= "ZIIE6e6zyv-j0ZV9xxMygQ";
	public const string GuruVR_TOGO_DEMO    = "3-MurRt46LiLR4GDxhOx4Q";
	public const string Debug_UUID 		    = "o1Wtz3vPcBqvuuxkbc0DIg";
	public const string VRSAGA				= "uJfWiXr_GN-VDWmCNN8ujw";
    public const string SunflowerVR         = "9I51N0CJpf8A2j1tlfdfaA";
	public const string OBS_JA              = "O9lQ9Yt5zvV9bagEy_VTUQ";
	public const string OBS_EN              = "j_FkUBjdxHpT36jvRelyBg";
	public const string ELVIVEX			= "LDfcmiSYeytHSMIzkQkjZw";
	public const string LORVODEX 			= "VOMJneBo1EGGL4ST2eBTfw";
	public const string MEDIA_PRO_DEMO      = "J_AQ60HDE-VaP6uaiY2O8g";
	public const string JJ_DEMO             = "oaub5KDHWdvW3ioIIKNu8g";
	public const string LANTAREX_KEIRIN        = "VRLh9SJ0aibJozmpX13M1A";
	public const string INNOVATION_FESTA    = "l7C61AaDhwisaxSiVdkJgw";
	public const string AD_TECH				= "vcb3tT_rXpiiTHs2x4HHsQ";
	public const string LANVARIA_VR	= "SUKO5XENE1_SR5zN4flv5Q";
}
