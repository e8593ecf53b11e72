/*
 * Gathers shared string constants: tag names, link targets, a startup log line and status texts.
 * Because each is const, its value is copied into calling code at compile time, so a change needs
 * every assembly that uses it rebuilt.
 */
namespace game
{
	//Class for storing custom constants
	public static class Constants
	{
		//Common string constants
		public const string barMarker = "BarMarker";
		public const string blockTag = "Block";
		public const string blockPickAreaTag = "BlockPickArea";
		public const string boardTileTag = "BoardTile";
		public const string copyrightArea = "CopyrightArea";
		public const string coreTag = "Core";
		public const string homepageUrl = "http://www.zenmelio.example";
		public const string privacyPolicyUrl = "http://www.zenmelio.example/privacy-policy";
		public const string facebookUrl = "http://www.facebook.com/blocktilepuzzle";
		public const string twitterUrl = "http://www.twitter.com/zenmelio";
		/// <summary>
		/// Uses the market: scheme instead of http, so opening it depends on the device having a
		/// handler for that scheme.
		/// </summary>
		public const string storeUrl = "market://details?id=com.zenmelio.blocktilepuzzle";

		//Common log messages
		public const string welcomeLog = "+++++++++++ Welcome to Block Tile Puzzle +++++++++++";

		//Common debug strings
		public const string dummyProductPrice = "$999.99";
		public const string dummyText = "Dummy Text o(-_-)o";
		public const string lastRequest = "Last Request:";
		public const string requestFailed = "Cannot connect to Google Play Store.";
		public const string notAvailable = "n/a";
	}
}
