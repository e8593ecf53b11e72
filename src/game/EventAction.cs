/*
 * Lists the action values that label button, game and purchase events. Members after Achievements
 * take consecutive integers, so inserting one mid-list shifts every later value.
 */
namespace game
{
	//Event action values
	public enum EventAction
	{
		Achievements = 0,
		Facebook,
		Leaderboards,
		Rating,
		Restart,
		Twitter,
		Website,
		Boost,
		Boost1x,
		Boost7x,
		Clear1x,
		Clear2x,
		Clear3x,
		Clear4x,
		Clear5x,
		Clear6x,
		Copyright,
		HandednessRight,
		HandednessLeft,
		HighScore,
		SessionLoaded,
		SessionSaved,
		SfxOff,
		SfxOn,
		SkinBright,
		SkinDark,
		AdsFree,
		MultiplierBoost,
		SavegameLoadFailed,
		SavegameCorrupted,
		HeadStartBoostActive,
		HeadStartBoostInactive
	}
}
