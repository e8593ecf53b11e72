/*
 * Dataless signal; ShopHandler answers it by rebuilding the saved owned product list.
 */
namespace game
{
public class RequestProductsSucceededMessage : Message
{
}
}
