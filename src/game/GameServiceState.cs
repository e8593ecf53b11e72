namespace game
{
	//Leaderboard and achievement service states
	public enum GameServiceState
	{
		/// <summary>
		/// NotAuthenticated is 0, so a default-initialized state reads as not signed in.
		/// </summary>
		NotAuthenticated = 0,
		InProgress,
		Authenticated,
		FailedToAuthenticate,
		Error
	}
}
