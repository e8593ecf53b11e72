/*
 * Carries the Skin that MenuState applies and saves; reset returns it to Bright.
 */
namespace game
{
    public class ChangeSkinMessage : Message 
    {
        public Skin skin;

        public ChangeSkinMessage()
        {
        }

        public override void ResetToCleanState()
        {
            skin = Skin.Bright;
        }
    }
}
