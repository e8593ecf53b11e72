/*
 * A message carrying a boost value; ResetToCleanState sets it back to zero.
 */
namespace game
{
    public class BoostValueMessage : Message
    {
        public float boostValue;

        public BoostValueMessage()
        {
        }

        public override void ResetToCleanState()
        {
            boostValue = 0f;
        }
    }
}
