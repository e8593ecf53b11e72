/*
 * Carries a loaded GameSettings object; reset sets the reference to null.
 */
namespace game
{
    public class SavegameLoadedMessage : Message 
    {
        public GameSettings gameSettings;

        public SavegameLoadedMessage()
        {
        }

        public override void ResetToCleanState()
        {
            gameSettings = null;
        }
    }
}
