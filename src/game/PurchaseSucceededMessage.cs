/*
 * Carries a ProductType and the transaction state of a purchase. Reset sets None and
 * IABTransactionState.Failed rather than a success state.
 */
namespace game
{
    public class PurchaseSucceededMessage : Message
    {
        public ProductType productType;
        public IABTransactionState transactionState;

        public PurchaseSucceededMessage()
        {
        }

        public override void ResetToCleanState()
        {
            productType = ProductType.None;
            transactionState = IABTransactionState.Failed;
        }
    }
}
