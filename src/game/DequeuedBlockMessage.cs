/*
 * Carries a Block reference; resetting sets it to null, dropping the reference.
 */
using UnityEngine;

namespace game
{
    public class DequeuedBlockMessage : Message
    {
        public Block block;

        public DequeuedBlockMessage()
        {
        }

        public override void ResetToCleanState()
        {
            block = null;
        }
    }
}
