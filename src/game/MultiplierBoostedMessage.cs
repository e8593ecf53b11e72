/*
 * Dataless signal that ScoreManager queues each time a boost sets the multiplier.
 */
namespace game
{
public class MultiplierBoostedMessage : Message
{
}
}
