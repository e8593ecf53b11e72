/*
 * A message with no fields; its type alone is the signal.
 */
namespace game
{
    public class GameOverScreenFinishedMessage : Message
    {
        public GameOverScreenFinishedMessage()
        {
        }
    }
}
