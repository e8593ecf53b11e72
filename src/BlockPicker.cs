/*
 * Turns touch messages into dragging the block offered by BlockPickArea. A touch that begins over
 * the tagged pick-area collider takes that area's current block, tweens it above the finger and
 * enlarges it. It then posts PickUpBlockMessage, which makes BlockPickArea drop its own reference.
 * Each move sets the block position directly and posts HighlightBoardMessage, and the touch end
 * posts DropBlockAttemptMessage and clears the drag state. Options and game-over messages end a
 * drag early; game over also disables the component, and only CloseOptionsMessage enables it
 * again.
 */
using UnityEngine;

public class BlockPicker : MonoBehaviour
{
    /// <summary>
    /// The distance, in units, from the pick position to the bottom of the
    /// block after pick-up and dragging has started.
    /// </summary>
    public float dragOffset = 0.5f;

    /// <summary>
    /// The scale of the block after its initial drag is started.
    /// </summary>
    public float blockScale = 0.6f;
    
    /// <summary>
    /// The scale of the block tile after its initial drag is started.
    /// </summary>
    public float blockTileScale = 0.75f;

    /// <summary>
    /// The physics layers that can be picked.
    /// </summary>
    public LayerMask blockPickMask;

    /// <summary>
    /// Has one slot, so OverlapPointNonAlloc reports at most one collider and only that one is
    /// examined. If that collider is not the pick area, the touch picks nothing.
    /// </summary>
    Collider2D[] m_colliders = new Collider2D[1];
    Camera m_camera;
    game.IMessageDispatcher m_messageDispatcher;

    /// <summary>
    /// True from a successful pick until EndDrag. The options and game-over handlers use it to
    /// decide whether a drop must be posted.
    /// </summary>
    bool m_isDragging;

    Block m_block;
    /// <summary>
    /// Last world touch position applied, used to skip moves that would not change the block.
    /// </summary>
    Vector2 m_lastPosition;



    void Awake()
    {
        m_camera = Camera.main;
        m_messageDispatcher = game.GameContext.messageDispatcher;
    }



    void Start()
    {
        RegisterMessages();
    }



    void RegisterMessages()
    {
        MessageCenter messageCenter = game.GameContext.messageCenter;
        if (messageCenter != null)
        {
            messageCenter.Register<game.OpenOptionsMessage>(this, HandleOpenOptionsMessage);
            messageCenter.Register<game.CloseOptionsMessage>(this, HandleCloseOptionsMessage);
            messageCenter.Register<game.TouchBeganMessage>(this, HandleTouchBeganMessage);
            messageCenter.Register<game.TouchMovedMessage>(this, HandleTouchMovedMessage);
            messageCenter.Register<game.TouchEndedMessage>(this, HandleTouchEndedMessage);
            messageCenter.Register<game.GameOverMessage>(this, HandleGameOverMessage);
            messageCenter.Register<game.SkinChangedMessage>(this, HandleSkinChangedMessage);
            messageCenter.Register<game.MultiplierUpdatedMessage>(this, HandleMultiplierUpdatedMessage);
        }
    }



    void DeregisterMessages()
    {
        MessageCenter messageCenter = game.GameContext.messageCenter;
        if (messageCenter != null)
        {
            messageCenter.Deregister<game.OpenOptionsMessage>(this);
            messageCenter.Deregister<game.CloseOptionsMessage>(this);
            messageCenter.Deregister<game.TouchBeganMessage>(this);
            messageCenter.Deregister<game.TouchMovedMessage>(this);
            messageCenter.Deregister<game.TouchEndedMessage>(this);
            messageCenter.Deregister<game.GameOverMessage>(this);
            messageCenter.Deregister<game.SkinChangedMessage>(this);
            messageCenter.Deregister<game.MultiplierUpdatedMessage>(this);
        }
    }



    void BeginDrag(Vector3 touchPosition)
    {
        // The touch is converted to world space once and reused for the hit test, the tween target
        // and the message.
        Vector3 worldPos = game.GameHelper.ConvertScreenToWorldPoint(touchPosition, m_camera);
        int hits = Physics2D.OverlapPointNonAlloc(worldPos,
                                                  m_colliders, 
                                                  blockPickMask);
        if (hits > 0)
        {
            GameObject obj = m_colliders[0].gameObject;
            // The tag check comes before GetComponent, and a pick area without a block is ignored.
            if (obj.CompareTag(game.Constants.blockPickAreaTag))
            {
                BlockPickArea pickArea = obj.GetComponent<BlockPickArea>();
                if (pickArea != null && pickArea.hasBlock)
                {
                    m_block = pickArea.currentBlock;
                    m_block.showOutline = true;
                    // Any running tween, such as the one BlockPickArea starts to return a failed
                    // drop, is cancelled before the pick-up tween starts.
                    m_block.CancelTween();
                    // With dragOffset 0.5 and blockHeightUnits 2, the block's target is 1.5 units
                    // above the touch point.
                    float offsetY = dragOffset + m_block.blockHeightUnits * 0.5f;
                    Cheatsheet cs = game.GameContext.cheatsheet;
                    m_block.TweenPosition(worldPos + Vector3.up * offsetY,
                                          cs.blockPickUpTweenDuration,
                                          cs.blockPickUpTweenType);
                    m_block.TweenScale(blockScale, 0.5f);
                    m_block.TweenTileScale(blockTileScale, 0.5f);

                    m_lastPosition = worldPos;
                    m_isDragging = true;
                    // Posted only after the drag state is set, and only for a successful pick.
                    game.PickUpBlockMessage message = m_messageDispatcher.AddMessage<game.PickUpBlockMessage>();
                    message.pickPosition = worldPos;
                }
            }
        }
    }



    void EndDrag()
    {
        // Called on every touch end while enabled, even when no pick happened, so the message can
        // carry a null block.
        game.DropBlockAttemptMessage message = m_messageDispatcher.AddMessage<game.DropBlockAttemptMessage>();
        message.block = m_block;

        m_isDragging = false;
        m_block = null;
    }



    void UpdateBlockPosition(Vector2 touchPosition)
    {
        if (m_block == null)
            return;

        Vector2 worldPos = game.GameHelper.ConvertScreenToWorldPoint(touchPosition, m_camera);

        // Note that the tip of the block will be under the finger/cursor.
        if (m_lastPosition != worldPos)
        {
            // Uses the same offset as BeginDrag, but sets the position at once instead of
            // tweening.
            float offsetY = dragOffset + m_block.blockHeightUnits * 0.5f;
            m_block.position = worldPos + Vector2.up * offsetY;
            m_lastPosition = worldPos;

            // Posted only when the position changed, so a finger that stays still sends no
            // highlight requests.
            game.HighlightBoardMessage highlightMessage = m_messageDispatcher.AddMessage<game.HighlightBoardMessage>();
            highlightMessage.block = m_block;
        }
    }



    bool HandleOpenOptionsMessage(game.IMessageProvider provider)
    {
        // Opening options posts a drop attempt for the held block instead of keeping it in hand.
        // The picker itself stays enabled.
        if (m_isDragging)
        {
            EndDrag();
        }

        return true;
    }



    bool HandleCloseOptionsMessage(game.IMessageProvider provider)
    {
        // The only place in this file that re-enables the picker after game over disabled it.
        enabled = true;
        return true;
    }



    bool HandleTouchBeganMessage(game.IMessageProvider provider)
    {
        // The handlers stay registered while the component is disabled, so each touch handler
        // checks enabled itself to ignore input.
        if (enabled)
        {
            game.TouchBeganMessage message = provider.GetMessage<game.TouchBeganMessage>();
            BeginDrag(message.touchPosition);
        }

        return true;
    }



    bool HandleTouchMovedMessage(game.IMessageProvider provider)
    {
        if (enabled)
        {
            game.TouchMovedMessage message = provider.GetMessage<game.TouchMovedMessage>();
            UpdateBlockPosition(message.touchPosition);
        }

        return true;
    }



    bool HandleTouchEndedMessage(game.IMessageProvider provider)
    {
        if (enabled)
        {
            game.TouchEndedMessage message = provider.GetMessage<game.TouchEndedMessage>();
            
            // Make sure we end in the correct position before dropping the block.
            if (!message.canceled)
            {
                // A canceled touch skips the final move, so the block is dropped from its last
                // dragged position.
                UpdateBlockPosition(message.touchPosition);
            }
            
            EndDrag();
        }

        return true;
    }



    bool HandleGameOverMessage(game.IMessageProvider provider)
    {
        if (m_isDragging)
        {
            if (m_block != null)
            {
                // At game over the held block first gets a DropBlockFailMessage, which
                // BlockPickArea uses to take it back and tween it home. EndDrag then still posts
                // the drop attempt for the same block.
                game.DropBlockFailMessage message = m_messageDispatcher.AddMessage<game.DropBlockFailMessage>();
                message.block = m_block;
            }

            EndDrag();
        }
        
        // Disabled whether or not a drag was active, so later touches are ignored.
        enabled = false;
        return true;
    }



    bool HandleSkinChangedMessage(game.IMessageProvider provider)
    {
        // Recolors only while a block is held; the pick area and preview recolor their own blocks.
        if (m_block != null)
        {
            game.Skin skin = provider.GetMessage<game.SkinChangedMessage>().skin;
            game.GameHelper.SetBlockColor(m_block, skin, game.GameContext.scoreManager.multiplier);
        }
        return true;
    }



    bool HandleMultiplierUpdatedMessage(game.IMessageProvider provider)
    {
        if (m_block != null)
        {
            int multiplier = provider.GetMessage<game.MultiplierUpdatedMessage>().newMultiplier;
            game.GameHelper.SetBlockColor(m_block, game.GameContext.gameSettings.skin, multiplier);
        }
        return true;
    }
}
