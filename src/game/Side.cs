namespace game
{
	//Two block pick locations
	public enum Side
	{
		/// <summary>
		/// Left is 0, so an unset Side defaults to Left.
		/// </summary>
		Left = 0,
		Right
	}
}
