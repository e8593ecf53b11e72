/*
 * Carries no fields; receivers react to the message type alone.
 */
namespace game
{
public class HideCopyrightMessage : Message
{
}
}
