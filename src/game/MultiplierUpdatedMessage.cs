/*
 * Carries the new and previous multiplier, the cleared line count and a boosted flag. Reset puts
 * both multipliers at 1, not 0, with zero lines and no boost.
 */
using UnityEngine;

namespace game
{
    public class MultiplierUpdatedMessage : Message
    {
        public int newMultiplier;
        public int lastMultiplier;
        public int numClearedLines;
        public bool isBoostedMultiplier;

        public MultiplierUpdatedMessage()
        {
        }

        public override void ResetToCleanState()
        {
            newMultiplier = 1;
            lastMultiplier = 1;
            numClearedLines = 0;
            isBoostedMultiplier = false;
        }
    }
}
