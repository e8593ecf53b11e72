namespace game
{
    /// <summary>
    /// A message with no fields; its type alone is the signal.
    /// </summary>
    public class OpenOptionsMessage : Message
    {
        public OpenOptionsMessage()
        {
        }
    }
}
