// Names of the game's scenes.
namespace OBTAVEL
{
	/// <summary>
	/// Each value equals its constant's name and is the text SceneLoader.SwitchToScene receives, as
	/// podbros passes blinsl once a pancake is cooked.
	/// </summary>
	public static class Scenes
	{
		/// <summary>
		/// Same text as OBTAVELSettingsData's default first_scene_name and as the scene the example
		/// host fills with the menu's dishes and characters.
		/// </summary>
		public const string main = "main";
		public const string MainMenu = "MainMenu";
		public const string level1 = "level1";
		public const string level2 = "level2";
		public const string level3 = "level3";
		public const string level4 = "level4";
		public const string Eating = "Eating";
		public const string stolblin = "stolblin";
		public const string blinsl = "blinsl";
		public const string plita = "plita";
		public const string duhovka = "duhovka";
		public const string Ekler = "Ekler";
		public const string EklerDecoration = "EklerDecoration";
		public const string Biscuit = "Biscuit";
		public const string BiscuitDecoration = "BiscuitDecoration";
		public const string IceCream = "IceCream";
		public const string NewJam = "NewJam";
		public const string NewJamStove = "NewJamStove";
		public const string NewJamInBank = "NewJamInBank";
		public const string JamStove = "JamStove";
		public const string JamInBank = "JamInBank";
		public const string PurchaseMeNew = "PurchaseMeNew";
		public const string RateMeScene = "RateMeScene";
		public const string HomeADSBox = "HomeADSBox";
	}
}
