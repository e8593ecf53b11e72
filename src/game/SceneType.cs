namespace game
{
	//Two game scenes plus an empty scene identifier
	public enum SceneType
	{
		/// <summary>
		/// None is 0 and marks no scene, matching the default value.
		/// </summary>
		None = 0,
		Menu,
		Game
	}
}
