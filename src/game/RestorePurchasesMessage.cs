/*
 * Dataless signal; ShopHandler answers it by asking ProductManager to restore purchases.
 */
namespace game
{
public class RestorePurchasesMessage : Message
{
}
}
