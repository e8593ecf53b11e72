using UnityEngine;

public class BlockPickArea : MonoBehaviour
{
    public Vector2 areaSize { get; private set; }

    public float blockScale = 0.5f;

    BlockQueue m_blockQueue;
    Transform m_transform;
    Block m_block;
    BlockPreview m_blockPreview;
    TouchCircle m_touchCircle;



    public Block currentBlock
    {
        get { return m_block; } 
    }



    public bool hasBlock
    {
        get { return m_block != null; }
    }



    void Awake()
    {
        m_transform = transform;
        m_blockQueue = FindObjectOfType<BlockQueue>();
        m_blockPreview = FindObjectOfType<BlockPreview>();
        m_touchCircle = FindObjectOfType<TouchCircle>();
    }



    void Start()
    {
        SetPositionAndSize();
        RegisterMessages();
    }



    void RegisterMessages()
    {
        MessageCenter mc = game.GameContext.messageCenter;
        if (mc != null)
        {
            mc.Register<game.PickUpBlockMessage>(this, HandlePickUpBlockMessage);
            mc.Register<game.DropBlockSuccessMessage>(this, HandleDropBlockSuccessMessage);
            mc.Register<game.DropBlockFailMessage>(this, HandleDropBlockFailMessage);
            mc.Register<game.StartGameMessage>(this, HandleStartGameMessage);
            mc.Register<game.SkinChangedMessage>(this, HandleSkinChangedMessage);
            mc.Register<game.MultiplierUpdatedMessage>(this, HandleMultiplierUpdatedMessage);
        }
    }



    void DeregisterMessages()
    {
        MessageCenter mc = game.GameContext.messageCenter;
        if (mc != null)
        {
            mc.Deregister<game.PickUpBlockMessage>(this);
            mc.Deregister<game.DropBlockSuccessMessage>(this);
            mc.Deregister<game.DropBlockFailMessage>(this);
            mc.Deregister<game.StartGameMessage>(this);
            mc.Deregister<game.SkinChangedMessage>(this);
            mc.Deregister<game.MultiplierUpdatedMessage>(this);
        }
    }



    /// <summary>
    /// Area spans from the board's lower edge down to the top of the banner: height = boardBottom -
    /// (cameraBottom + banner). E.g. boardBottom -3, cameraBottom -8, banner 1 gives height 4,
    /// centred at y -5.
    /// </summary>
    void SetPositionAndSize()
    {
        Board board = game.GameContext.board;
        // Assumes the board is centered on the origin.
        float y = board.transform.position.y - board.boardSize.y * 0.5f;
        CameraController cameraController = game.GameContext.cameraController;
        // We want to stay above any banner ads.
        float bannerHeightInUnits = game.GameHelper.GetBannerHeightInUnits();
        float width = board.boardSize.x;
        // Becomes zero or negative if the banner reaches the board, which yields a degenerate
        // collider.
        float height = y - (cameraController.bottom + bannerHeightInUnits);

        areaSize = new Vector2(width, height);

        BoxCollider2D collider = GetComponent<BoxCollider2D>();
        collider.size = areaSize;

        Vector3 position = m_transform.position;
        position.y = cameraController.bottom +
                     bannerHeightInUnits + height / 2.0f;

        m_transform.position = position;

        // The touch circle is placed on top of the pick area.
        if (m_touchCircle != null)
        {
            m_touchCircle.SetOrigin(position);
        }
    }



    /// <summary>
    /// A DequeuedBlockMessage is sent only when a block was actually obtained, so the preview
    /// refreshes only then.
    /// </summary>
    void DequeueBlock()
    {
        Block block = m_blockQueue.DequeueBlock();
        if (block != null)
        {
            SetNewBlock(block);
            game.DequeuedBlockMessage message = game.GameContext.messageDispatcher.AddMessage<game.DequeuedBlockMessage>();
            message.block = block;
        }
    }



    void SetNewBlock(Block block)
    {
        if (block == null)
            return;

        m_block = block;

        // Start the new block at the BlockPreview position within in the
        // BlockPickArea. Using this as a source Tween we can simply call the
        // normal Tween function to position it at the drag position.
        m_block.position = m_blockPreview.transform.position;

        // GameObjectPool returns blocks at 100% scale.
        // We must scale the block down to its standard pick scale;
        m_block.SetScale(blockScale);
        // We must reset the sorting layer as it may have been changed during 
        // drag operations.
        m_block.ResetSortingLayer();

        // Set the block color to the skin color and correct shade for the 
        // current score.
        game.GameHelper.SetBlockColor(m_block,
                                      game.GameContext.gameSettings.skin,
                                      game.GameContext.scoreManager.multiplier);

        // The tail points away from the player's hand: right-handed players get it on the left.
        game.Side side = game.GameContext.gameSettings.handedness == game.Handedness.Right ? game.Side.Left : game.Side.Right;
        BlockTileTail tail = m_block.tail;
        tail.Show(side);

        // Starts from the preview position set above, so the block visibly moves from the preview
        // into the pick area.
        game.GameHelper.TweenNextPickUpBlock(m_block.gameObject, m_transform.position);
    }


    void SetBlockColor(game.Skin skin)
    {
        if (m_block != null)
        {
            ColorManager cm = game.GameContext.colorManager;
            int multiplier = game.GameContext.scoreManager.multiplier;
            Color color = cm.GetBlockColor(skin, multiplier);
            Color outlineColor = cm.GetBlockOutlineColor(skin, multiplier);
            m_block.SetColor(color, outlineColor, true);
        }
    }



    /// <summary>
    /// Only drops the reference; BlockPicker owns the block while it is dragged.
    /// </summary>
    bool HandlePickUpBlockMessage(game.IMessageProvider provider)
    {
        // The BlockPicker has picked up the block we're dragging.
        if (m_block != null)
        {
            m_block.tail.Hide();
            m_block = null;
        }

        return true;
    }



    /// <summary>
    /// The dropped block now belongs to the board, so a fresh one is taken from the queue.
    /// </summary>
    bool HandleDropBlockSuccessMessage(game.IMessageProvider provider)
    {
        // Block was successfully dropped into the board.
        DequeueBlock();
        return true;
    }



    bool HandleDropBlockFailMessage(game.IMessageProvider provider)
    {
        // Block was not dropped. Return it to the pick area.
        game.DropBlockFailMessage message = provider.GetMessage<game.DropBlockFailMessage>();
        if (message.block != null)
        {
            // Reclaims ownership of the block that was being dragged and tweens it back to the
            // pick-area scale and centre.
            m_block = message.block;
            m_block.showOutline = false;
            // The pick-up tween may still be running and would fight the return tween.
            m_block.CancelTween();
            Cheatsheet cs = game.GameContext.cheatsheet;
            m_block.TweenPosition(m_transform.position,
                                  cs.blockDropFailTweenDuration,
                                  cs.blockDropFailTweenType);

            m_block.TweenScale(blockScale, 0.5f);
            m_block.TweenTileScale(1.0f, 0.5f);
        }

        return true;
    }
    
    
    
    /// <summary>
    /// The first block of a game comes from here; later ones come only after successful drops.
    /// </summary>
    bool HandleStartGameMessage(game.IMessageProvider provider)
    {
        DequeueBlock();
        return true;
    }


    bool HandleSkinChangedMessage(game.IMessageProvider provider)
    {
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
