/*
 * Carries the position where a touch ended and a canceled flag; reset sets zero and false.
 */
using UnityEngine;

namespace game
{
    public class TouchEndedMessage : Message
    {
        public Vector2 touchPosition;
        public bool canceled;

        public TouchEndedMessage()
        {
        }

        public override void ResetToCleanState()
        {
            touchPosition = Vector2.zero;
            canceled = false;
        }
    }
}
