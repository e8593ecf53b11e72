namespace game
{
	//Globally available sound effect IDs
	public enum SfxId
	{
		/// <summary>
		/// Invalid is 0, so an unset SfxId holds Invalid rather than Button.
		/// </summary>
		Invalid = 0,
		Button,
		Score,
		HighScore,
		BlockWoosh,
		Pickup,
		DropSuccess,
		DropFail,
		ClearLine,
		GameOver,
		ResultScreen,
		MenuWoosh,
		Boost
	}
}
