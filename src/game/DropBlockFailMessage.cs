/*
 * Carries a Block reference; resetting sets it to null, dropping the reference.
 */
using UnityEngine;

namespace game
{
    public class DropBlockFailMessage : Message 
    {
        public Block block;

        public DropBlockFailMessage()
        {
        }

        public override void ResetToCleanState()
        {
            block = null;
        }
    }
}
