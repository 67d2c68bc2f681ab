/*
 * Groups fixed names used by build and asset code: layer names, folder fragments, logo resource
 * names and scripting define symbols. The absolute paths equal joins of the fragments, e.g. ASSETS
 * + ICONS + ANDROID_ICONS gives Assets/Icons/Android.
 */
namespace Constants{
	/// <summary>
	/// If passed to LayerMask.NameToLayer, a name that is not a defined layer yields -1.
	/// </summary>
	public class LayerName
	{
		public const string Default   		= "Default";
		public const string Transition   	= "Transition";

	}

	public class ResourcePath
	{
		/// <summary>
		/// Every fragment ends with a slash except STREAMINGASSETS, ANDROID_ICONS and IOS_ICONS, so
		/// joining after one of those needs its own separator.
		/// </summary>
		public const string ASSETS           = "Assets/";                       
		public const string STREAMINGASSETS  = "StreamingAssets";               
		public const string PREFABS          = "Prefabs/";
		public const string EDITOR           = "Editor/";                       
		public const string RESOURCES        = "Resources/";                     
		public const string ANDROID_ICONS    = "Android"; 
		public const string IOS_ICONS        = "iOS"; 
		public const string ICONS            = "Icons/"; 
		public const string SCENES			 = "Scenes/"; 
		public const string SPRITES			 = "Sprites/"; 
		public const string LOGO 			 = "Logos/"; 

		public const string ANDROID_ICONS_ABSOLUTE_PATH = "Assets/Icons/Android"; 
		public const string IOS_ICONS_ABSOLUTE_PATH      = "Assets/Icons/iOS"; 
		/// <summary>
		/// This path keeps a trailing slash, while the two icon paths above have none.
		/// </summary>
		public const string LOGO_ABSOLUTE_PATH       = "Assets/Logos/"; 
	}

	//ロゴの画像のUnityResourcesFolderでのパス
	public class LogoResourcePaths
	{
		/// <summary>
		/// Names carry no file extension, as Unity's Resources.Load expects.
		/// </summary>
		public const string VRTOKAI_LOGO = "VRTOKAI_Logo";
		public const string DRARITRO_LOGO = "DRARITRO_Logo";
		public const string VRKYUSHU_LOGO = "VRKyushu_Logo";
		public const string VRNAGASAKI_LOGO = "VRNAGASAKI_Logo";
		public const string VRNIIGATA_LOGO = "VRNIIGATA_Logo";
		public const string VRSAGA_LOGO = "VRSAGA_Logo";
		public const string EVDEVIK_LOGO = "EVDEVIK_Logo";
		public const string MARINE_LOGO = "MARINE_Logo";
		public const string KUSHIRO_VR_LOGO = "Kushirovr_Logo";
		public const string ELVIVEX_LOGO = "ELVIVEX_Logo";
        public const string LANVARIAVR_LOGO = "LanvaRiaVR_Logo";
	}

	public class ScriptDefineName
	{
		/// <summary>
		/// Each value must match a scripting define symbol exactly, character for character.
		/// </summary>
		public const string RELEASE_URL          = "RELEASE_URL";                       
		public const string STAGING_URL          = "STAGING_URL";                       
		public const string USE_GEAR_VR          = "USE_GEAR_VR";                       
		public const string CMS_NO_COOPERATION   = "CMS_NO_COOPERATION";                
		public const string USE_LOCAL_JSON       = "USE_LOCAL_JSON";  
		public const string USE_FACEBOOK         = "USE_FACEBOOK";
		public const string DEBUG_MODE           = "DEBUG_MODE";   
		public const string GEAR_VR_PREVIEW       = "GEAR_VR_PREVIEW";    
		public const string DEMO_MODE            = "DEMO_MODE";
		public const string USE_VR_DEBUG_INFO    = "USE_VR_DEBUG_INFO";
		public const string USE_STORE_LOGIN      = "USE_STORE_LOGIN";  
		public const string ONSEN_DEMO     		 = "ONSEN_DEMO";  
		public const string MEDIA_PRO_DEMO 		 = "MEDIA_PRO_DEMO";  
		public const string AD_TECH 			 = "AD_TECH";  
	}
}
