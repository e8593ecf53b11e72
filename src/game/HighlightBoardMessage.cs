/*
 * Carries a Block reference; resetting sets it to null, dropping the reference.
 */
using UnityEngine;

namespace game
{
    public class HighlightBoardMessage : Message
    {
        public Block block;

        public HighlightBoardMessage()
        {
        }

        public override void ResetToCleanState()
        {
            block = null;
        }
    }
}
