namespace game
{
	//Two possible quality values
	public enum Quality
	{
		/// <summary>
		/// Low is 0, so an unset Quality value falls back to Low.
		/// </summary>
		Low = 0,
		High
	}
}
