namespace game
{
	//IAB billing states
	public enum IABBillingState
	{
		/// <summary>
		/// Zero is the unsupported state, so a default value means billing is unavailable.
		/// </summary>
		BillingNotSupported = 0,
		BillingSupported
	}
}
