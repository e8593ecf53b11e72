/*
 * Carries the ProductType of a requested purchase; resetting sets ProductType.None.
 */
namespace game
{
    public class PurchaseRequestMessage : Message
    {
        public ProductType productType;

        public PurchaseRequestMessage()
        {
        }

        public override void ResetToCleanState()
        {
            productType = ProductType.None;
        }
    }
}
