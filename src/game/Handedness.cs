namespace game
{
	//Player handedness
	public enum Handedness
	{
		/// <summary>
		/// Left is 0, so an unset Handedness value defaults to Left.
		/// </summary>
		Left = 0,
		Right
	}
}
