/*
 * Carries a URL for MenuState to open; reset sets an empty string, which MenuState ignores.
 */
namespace game
{
    public class OpenUrlMessage : Message 
    {
        public string url;

        public OpenUrlMessage ()
        {
        }

        public override void ResetToCleanState()
        {
            url = string.Empty;
        }
    }
}
