/*
 * Carries no fields; receivers act on the message type alone.
 */
namespace game
{
public class MenuDisappearedMessage : Message
{
}
}
