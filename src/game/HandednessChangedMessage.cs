/*
 * Carries a Handedness value; resetting returns it to Handedness.Right.
 */
namespace game
{
    public class HandednessChangedMessage : Message 
    {
        public Handedness handedness;

        public HandednessChangedMessage()
        {
        }

        public override void ResetToCleanState()
        {
            handedness = Handedness.Right;
        }
    }
}
