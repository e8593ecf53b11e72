namespace game
{
	//Block placement directions
	public enum Direction
	{
		/// <summary>
		/// Up is 0 and the values go clockwise: Right 1, Down 2, Left 3.
		/// </summary>
		Up = 0,
		Right,
		Down,
		Left
	}
}
