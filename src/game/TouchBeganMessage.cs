/*
 * Carries a touch position and whether the pointer was over a UI object; reset sets zero and
 * false.
 */
using UnityEngine;

namespace game
{
    public class TouchBeganMessage : Message
    {
        public Vector2 touchPosition;
        public bool isPointerOverUIObject;

        public TouchBeganMessage()
        {
        }

        public override void ResetToCleanState()
        {
            touchPosition = Vector2.zero;
            isPointerOverUIObject = false;
        }
    }
}
