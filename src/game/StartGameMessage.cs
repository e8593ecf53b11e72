/*
 * A message with no fields; its type alone is the signal.
 */
namespace game
{
    public class StartGameMessage : Message
    {
        public StartGameMessage()
        {
        }
    }
}
