/*
 * Carries a skin with its theme and palette, and MenuState.SetSkin fills in the skin and theme.
 * Reset sets Bright and nulls both references.
 */
namespace game
{
    public class SkinChangedMessage : Message 
    {
        public Skin skin;
        public Theme theme;
        public ColorPalette palette;

        public SkinChangedMessage()
        {
        }

        public override void ResetToCleanState()
        {
            skin = Skin.Bright;
            theme = null;
            palette = null;
        }
    }
}
