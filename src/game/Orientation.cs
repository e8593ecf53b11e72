namespace game
{
	//Two possible orientation values
	public enum Orientation
	{
		/// <summary>
		/// Horizontal is 0, the value of an unset Orientation.
		/// </summary>
		Horizontal = 0,
		Vertical
	}
}
