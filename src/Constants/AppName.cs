/*
 * Lists product names for the build variants as string constants. Some contain spaces, and several
 * differ in spelling or case from the matching AppUuids member names, so the two sets cannot be
 * swapped for each other.
 */
namespace Constants{
	public class AppName
	{
		public const string GuruVR		= "GuruVR";
		public const string KushiroVR	= "KushiroVR";
		public const string GuruVRGearVR = "GuruVRGearVR";
		public const string EVDEVIK = "EVDEVIK";
		public const string GuruVRLiveDemo = "GuruVR Live Demo";
		public const string GuruVRIBDemo = "GuruVRIBDemo";
		public const string GuruVRDemo = "GuruVRDemo";
		public const string VRKyushu = "VRKyushu";
		public const string GuruVRStaging = "GuruVR Staging";
		public const string MarineVR = "MarineVR";
		public const string VRTOKAI = "VRTOKAI";
		public const string VRNAGASAKI = "VRNAGASAKI";
		public const string VRNIIGATA = "VRNIIGATA";
		public const string GuruVRVirZOOM = "GuruVR VirZOOM";
		public const string DRARITRO = "DRARITRO";
		public const string VRSAGA = "VRSAGA";
        public const string SunflowerVR = "SunflowerVR";
		public const string Onsen = "Onsen";
		public const string ELVIVEX = "ELVIVEX";
		/// <summary>
		/// The value is mixed case, unlike the constant's name, and C# string equality is
		/// case-sensitive.
		/// </summary>
		public const string LANVARIAVR = "LanvaRiaVR";
	}
}
