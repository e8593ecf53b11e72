/*
 * Carries a Block reference; resetting sets it to null, dropping the reference.
 */
using UnityEngine;

namespace game
{
    public class DropBlockAttemptMessage : Message 
    {
        public Block block;

        public DropBlockAttemptMessage()
        {
        }

        public override void ResetToCleanState()
        {
            block = null;
        }
    }
}
