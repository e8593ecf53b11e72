/*
 * Dataless signal that ShopHandler queues after the owned product list changes.
 */
namespace game
{
public class OwnedProductsUpdatedMessage : Message
{
}
}
