namespace game
{
	//IAB transaction states
	public enum IABTransactionState
	{
		/// <summary>
		/// Failed is 0, so an unset transaction state reads as failed.
		/// </summary>
		Failed = 0,
		Purchased,
		Restored
	}
}
