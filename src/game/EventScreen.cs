namespace game
{
	//Event screen values
	public enum EventScreen
	{
		/// <summary>
		/// Credits is 0. Inserting a screen in the middle renumbers every later screen.
		/// </summary>
		Credits = 0,
		Game,
		GameOver,
		Menu,
		Result,
		Shop
	}
}
