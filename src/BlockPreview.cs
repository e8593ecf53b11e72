/*
 * Shows the next queued block beside the pick area, on the side chosen by handedness. Start
 * computes a left and a right resting position and a spawn position on each side. SetPosition,
 * driven by savegame-loaded and handedness messages, picks one resting position and spawn point.
 * On each DequeuedBlockMessage from BlockPickArea, it peeks the queue's front block, moves it to
 * the spawn point, shrinks it, puts it on the preview sorting layer and tweens it in. Skin and
 * multiplier changes recolor the shown block with the preview palette.
 */
using UnityEngine;

public class BlockPreview : MonoBehaviour
{
    public float blockScale = 0.5f;
    public string sortingLayerName = "Preview";

    public Vector2 areaSize { get; private set; }

    BlockQueue m_blockQueue;
    Transform m_transform;
    Block m_block;
    Vector3 m_leftPosition;
    Vector3 m_rightPosition;
    Vector3 m_leftSpawnPosition;
    Vector3 m_rightSpawnPosition;
    /// <summary>
    /// Stays at the zero vector until SetPosition runs for the first time.
    /// </summary>
    Vector3 m_currentSpawnPoint;


    public Block currentBlock
    {
        get { return m_block; }
    }



    void Awake()
    {
        m_transform = transform;
        m_blockQueue = FindObjectOfType<BlockQueue>();
    }



    void Start()
    {
        CalculatePositionsAndSize();
        RegisterMessages();
    }



    void RegisterMessages()
    {
        MessageCenter messageCenter = game.GameContext.messageCenter;
        if (messageCenter != null)
        {
            messageCenter.Register<game.DequeuedBlockMessage>(this, HandleDequeuedBlockMessage);
            messageCenter.Register<game.SavegameLoadedMessage>(this, HandleSavegameLoadedMessage);
            messageCenter.Register<game.HandednessChangedMessage>(this, HandleHandednessChangedMessage);
            messageCenter.Register<game.SkinChangedMessage>(this, HandleSkinChangedMessage);
            messageCenter.Register<game.MultiplierUpdatedMessage>(this, HandleMultiplierUpdatedMessage);
        }
    }



    void DeregisterMessages()
    {
        MessageCenter messageCenter = game.GameContext.messageCenter;
        if (messageCenter != null)
        {
            messageCenter.Deregister<game.DequeuedBlockMessage>(this);
            messageCenter.Deregister<game.SavegameLoadedMessage>(this);
            messageCenter.Deregister<game.HandednessChangedMessage>(this);
            messageCenter.Deregister<game.SkinChangedMessage>(this);
            messageCenter.Deregister<game.MultiplierUpdatedMessage>(this);
        }
    }



    /// <summary>
    /// Uses the same strip as BlockPickArea, from the top of any banner up to the bottom of the
    /// board.
    /// </summary>
    void CalculatePositionsAndSize()
    {
        Board board = game.GameContext.board;
        // Assumes the board is centered on the origin.
        float y = board.transform.position.y - board.boardSize.y * 0.5f;
        CameraController cameraController = game.GameContext.cameraController;
        // We want to stay above any banner ads.
        float bannerHeightInUnits = game.GameHelper.GetBannerHeightInUnits();
        float width = board.boardSize.x;
        // For a board centered at y 0 with height 10, y is -5. With a camera bottom of -8 and a
        // 1-unit banner, the strip is 2 units high and centered at y -6.
        float height = y - (cameraController.bottom + bannerHeightInUnits);

        areaSize = new Vector2(width, height);

        // The resting positions sit 40% of the board width either side of the board center, so ±4
        // units for a 10-unit-wide board.
        float offsetX = board.boardSize.x * 0.4f;
        Vector3 position = m_transform.position;
        position.x = board.transform.position.x + offsetX;
        position.y = cameraController.bottom + bannerHeightInUnits + height / 2.0f;

        m_rightPosition = position;

        position.x = board.transform.position.x - offsetX;
        m_leftPosition = position;


        // The spawn points are half a unit beyond cameraController.right and left, at the same
        // height as the resting positions.
        position.x = cameraController.right + 0.5f;
        m_rightSpawnPosition = position;

        position.x = cameraController.left - 0.5f;
        m_leftSpawnPosition = position;
    }



    void SetPosition(game.Handedness handedness)
    {
        // The Vector2 drops z, so assigning it sets the transform's z to 0.
        Vector2 position = handedness == game.Handedness.Right ? m_rightPosition : m_leftPosition;
        m_transform.position = position;

        m_currentSpawnPoint = handedness == game.Handedness.Right ? m_rightSpawnPosition : m_leftSpawnPosition; 

        if (m_block != null)
        {
            // A block already shown jumps to the new side at once, without a tween.
            m_block.position = position;
        }
    }



    void ShowNextBlock()
    {
        // Runs after BlockQueue.DequeueBlock removed the block now in the pick area, so index 0 is
        // the block that will be dequeued next. It is null when the queue is empty.
        m_block = m_blockQueue.Peek(0);
        if (m_block != null)
        {
            game.Skin skin = game.GameContext.gameSettings.skin;

            // The next upcoming block will be wherever the pick area is last 
            // time the player dropped, or yet untouched if the level started.
            m_block.position = m_currentSpawnPoint;
            m_block.SetScale(blockScale);
            m_block.SetTileScale(1.0f);
            // The preview sorting layer set here is reset by BlockPickArea when this block later
            // becomes the pick block.
            m_block.SetSortingLayer(sortingLayerName);
            m_block.showOutline = false;
            // The queue keeps waiting blocks inactive, so the preview must activate the block
            // itself to show it.
            m_block.gameObject.SetActive(true);
            SetPreviewColor(skin, game.GameContext.scoreManager.multiplier);
            game.GameHelper.TweenNextPreviewBlock(m_block.gameObject, m_transform.position);
        }
    }



    void SetPreviewColor(game.Skin skin, int multiplier)
    {
        ColorManager cm = game.GameContext.colorManager;
        Color color = cm.GetBlockPreviewColor(skin, multiplier);
        Color outlineColor = cm.GetBlockOutlineColor(skin, multiplier);
        m_block.SetColor(color, outlineColor, false);
    }



    bool HandleDequeuedBlockMessage(game.IMessageProvider provider)
    {
        // The BlockPickArea dequeued the previous next block.
        // Show the new next block.
        ShowNextBlock();
        return true;
    }



    bool HandleSavegameLoadedMessage(game.IMessageProvider provider)
    {
        game.Handedness handedness = provider.GetMessage<game.SavegameLoadedMessage>().gameSettings.handedness;
        SetPosition(handedness);
        return true;
    }



    bool HandleHandednessChangedMessage(game.IMessageProvider provider)
    {
        game.Handedness handedness = provider.GetMessage<game.HandednessChangedMessage>().handedness;
        SetPosition(handedness);
        return true;
    }



    bool HandleSkinChangedMessage(game.IMessageProvider provider)
    {
        if (m_block != null)
        {
            game.Skin skin = provider.GetMessage<game.SkinChangedMessage>().skin;
            SetPreviewColor(skin, game.GameContext.scoreManager.multiplier);
        }

        return true;
    }



    bool HandleMultiplierUpdatedMessage(game.IMessageProvider provider)
    {
        if (m_block != null)
        {
            int multiplier = provider.GetMessage<game.MultiplierUpdatedMessage>().newMultiplier;
            SetPreviewColor(game.GameContext.gameSettings.skin, multiplier);
        }

        return true;
    }
}
