/*
 * Carries a touch position; resetting sets it to Vector2.zero, the origin.
 */
using UnityEngine;

namespace game
{
    public class TouchMovedMessage : Message
    {
        public Vector2 touchPosition;

        public TouchMovedMessage()
        {
        }

        public override void ResetToCleanState()
        {
            touchPosition = Vector2.zero;
        }
    }
}
