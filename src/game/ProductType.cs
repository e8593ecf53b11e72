namespace game
{
	//Purchasable IAP types
	public enum ProductType
	{
		/// <summary>
		/// None is 0, so a default value names no purchasable product.
		/// </summary>
		None = 0,
		AdsFree,
		MultiplierBoost
	}
}
