/*
 * Carries the SfxId that MenuState plays; reset sets SfxId.Invalid.
 */
namespace game
{
    public class PlaySoundMessage : Message
    {
        public SfxId sfxId;

        public PlaySoundMessage()
        {
        }

        public override void ResetToCleanState()
        {
            sfxId = SfxId.Invalid;
        }
    }
}
