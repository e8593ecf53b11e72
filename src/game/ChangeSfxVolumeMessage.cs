/*
 * Carries the Volume that MenuState applies and saves; reset returns it to On.
 */
namespace game
{
    public class ChangeSfxVolumeMessage : Message 
    {
        public Volume volume;

        public ChangeSfxVolumeMessage()
        {
        }

        public override void ResetToCleanState()
        {
            volume = Volume.On;
        }
    }
}
