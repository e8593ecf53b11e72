/*
 * A message carrying a head-start boost flag; resetting sets the flag back to false.
 */
namespace game
{
    public class BoostMultiplierMessage : Message
    {
        public bool headStartBoost;

        public BoostMultiplierMessage()
        {
        }

        public override void ResetToCleanState()
        {
            headStartBoost = false;
        }
    }
}
