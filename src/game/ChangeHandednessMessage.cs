/*
 * A message carrying a Handedness value; resetting returns it to Handedness.Right.
 */
namespace game
{
    public class ChangeHandednessMessage : Message 
    {
        public Handedness handedness;

        public ChangeHandednessMessage()
        {
        }

        public override void ResetToCleanState()
        {
            handedness = Handedness.Right;
        }
    }
}
