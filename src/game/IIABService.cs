namespace game
{
	//Interface for defining in-app billing service functions
	internal interface IIABService
	{
		//Properties
		IABBillingState billingState { get; }
		/// <summary>
		/// Tracks the product request separately from billingState, which only says whether billing
		/// is supported at all.
		/// </summary>
		IABRequestState requestState { get; }
		IABProduct[] products { get; }
		IABPurchase[] purchases { get; }

		//Methods
		void Initialize(string key);
		void Shutdown();
		void ReInit();
		void RequestProducts(string[] productIds);
		void PurchaseProduct(string productId);
		void RestorePurchases();
	}
}
