/*
 * Empty message type whose arrival is the whole signal, without data.
 */
namespace game
{
public class ShowAchievementsMessage : Message
{
}
}
