namespace game
{
	//IAB request states
	public enum IABRequestState
	{
		/// <summary>
		/// NotRequested is 0, so a default value means no request has been made yet.
		/// </summary>
		NotRequested = 0,
		Requesting,
		Succeeded,
		Failed
	}
}
