/*
 * Polls once a frame and turns only the first touch and the Escape key into messages: it fetches
 * the dispatcher, maps the touch phase to one message type and fills in its fields.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns the first touch and the back key into messages each frame: TouchBeganMessage (with
/// whether it landed on a UI element), TouchMovedMessage, TouchEndedMessage and EscapeMessage.
/// </summary>
public class InputController : MonoBehaviour
{
    void Update()
    {
        game.IMessageDispatcher dispatcher = game.GameContext.messageDispatcher;
        // Without a dispatcher this frame's input is dropped, not kept for later.
        if (dispatcher == null)
        {
            return;
        }

        if (Input.touchCount > 0)
        {
            // Only index 0 is read, so other fingers are ignored, and Stationary frames post
            // nothing.
            Touch touch = Input.GetTouch(0);
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    game.TouchBeganMessage began = dispatcher.AddMessage<game.TouchBeganMessage>();
                    began.touchPosition = touch.position;
                    // Tested only when a touch begins, by fingerId, so the event system checks
                    // this touch's own pointer.
                    began.isPointerOverUIObject = IsPointerOverUIObject(touch.fingerId);
                    break;
                case TouchPhase.Moved:
                    game.TouchMovedMessage moved = dispatcher.AddMessage<game.TouchMovedMessage>();
                    moved.touchPosition = touch.position;
                    break;
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    game.TouchEndedMessage ended = dispatcher.AddMessage<game.TouchEndedMessage>();
                    ended.touchPosition = touch.position;
                    // A cancel reuses the ended message, told apart by this flag.
                    ended.canceled = touch.phase == TouchPhase.Canceled;
                    break;
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // On Android the back button reports as Escape.
            dispatcher.AddMessage<game.EscapeMessage>();
        }
    }

    bool IsPointerOverUIObject(int fingerId)
    {
        EventSystem eventSystem = EventSystem.current;
        // With no current EventSystem a touch counts as not over UI.
        return eventSystem != null && eventSystem.IsPointerOverGameObject(fingerId);
    }
}
