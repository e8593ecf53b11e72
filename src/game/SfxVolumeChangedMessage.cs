/*
 * Carries the Volume that MenuState.SetSfxVolume sends out; reset sets Volume.On.
 */
namespace game
{
    public class SfxVolumeChangedMessage : Message 
    {
        public Volume volume;

        public SfxVolumeChangedMessage()
        {
        }

        public override void ResetToCleanState()
        {
            volume = Volume.On;
        }
    }
}
