namespace game
{
	//Two possible skin values
	public enum Skin
	{
		/// <summary>
		/// Dark is 0, so an unset Skin value means Dark.
		/// </summary>
		Dark = 0,
		Bright
	}
}
