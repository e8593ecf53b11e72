/*
 * Empty message type; its arrival alone is the signal, carrying no data.
 */
namespace game
{
public class ShowLeaderboardsMessage : Message
{
}
}
