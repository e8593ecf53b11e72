/*
 * A message with no fields; its type alone is the signal.
 */
namespace game
{
    public class CloseOptionsMessage : Message
    {
        public CloseOptionsMessage()
        {
        }
    }
}
