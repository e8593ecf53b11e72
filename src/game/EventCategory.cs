namespace game
{
	//Event category values
	public enum EventCategory
	{
		/// <summary>
		/// Button is 0. The order fixes each value, so append new categories at the end.
		/// </summary>
		Button = 0,
		Game,
		Purchase,
		Exception
	}
}
