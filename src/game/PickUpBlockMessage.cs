/*
 * Carries a pick position; resetting sets it to Vector2.zero, the origin.
 */
using UnityEngine;

namespace game
{
    public class PickUpBlockMessage : Message
    {
        public Vector2 pickPosition;

        public PickUpBlockMessage()
        {
        }

        public override void ResetToCleanState()
        {
            pickPosition = Vector2.zero;
        }
    }
}
