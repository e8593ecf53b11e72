/*
 * Buffers upcoming blocks drawn from BlockRandomizer, keeping them inactive at the spawn point.
 * DequeueBlock tops the list up, then hands out the front block active. Peek reads without
 * refilling. A restored session appends saved group and variation pairs through BlockManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockQueue : MonoBehaviour
{
    /// <summary>
    /// How many blocks to buffer in the queue.
    /// </summary>
    public int queueSize = 3;

    List<Block> m_queue;
    BlockRandomizer m_blockRandomizer;
    SpawnPoint m_spawnPoint;
    BlockManager m_blockManager;


    public int GetQueueSize()
    {
        return queueSize;
    }
    
    
    
    public Block DequeueBlock()
    {
        FillQueue();

        Block block = null;
        if (m_queue.Count > 0)
        {
            block = m_queue[0];
            block.gameObject.SetActive(true);
            m_queue.RemoveAt(0);
        }

        return block;
    }



    public Block Peek(int index)
    {
        // Returns null for an index past the end and never refills the queue.
        return index < m_queue.Count ? m_queue[index] : null;
    }



    void Awake()
    {
        m_blockManager = game.GameContext.blockManager;
        m_blockRandomizer = FindObjectOfType<BlockRandomizer>();
        m_queue = new List<Block>();
        m_spawnPoint = FindObjectOfType<SpawnPoint>();
    }



    void Start()
    {
        RegisterMessages();
    }



    void RegisterMessages()
    {
        MessageCenter mc = game.GameContext.messageCenter;
        if (mc != null)
        {
            mc.Register<game.RestoreSessionMessage>(this, HandleRestoreSessionMessage);
        }
    }



    void DeregisterMessages()
    {
        MessageCenter mc = game.GameContext.messageCenter;
        if (mc != null)
        {
            mc.Deregister<game.RestoreSessionMessage>(this);
        }
    }



    void FillQueue()
    {
        // Adds blocks until the queue holds max(1, queueSize), with at most queueSize + 1 draws.
        // With queueSize 3 and an empty queue, it tries up to four times and stops once three are
        // held, so null draws can leave it short.
        for (int i = queueSize, n = Mathf.Max(1, queueSize); m_queue.Count < n && i >= 0; --i)
        {
            Block block = m_blockRandomizer.randomBlock;
            if (block != null)
            {
                block.gameObject.SetActive(false);
                block.position = m_spawnPoint.position;
                m_queue.Add(block);
            }
        }
    }



    void Clear()
    {
        foreach (Block block in m_queue)
        {
            block.MakeAvailableForReuse();   
        }

        m_queue.Clear();
    }



    void EnqueueBlock(int groupIndex, int variationIndex)
    {
        Block block = m_blockManager.GetBlock(groupIndex, variationIndex);
        if (block != null)
        {
            // Restored blocks are kept inactive but, unlike in FillQueue, are not moved to the
            // spawn point.
            block.gameObject.SetActive(false);
            m_queue.Add(block);
        }
    }



    bool HandleRestoreSessionMessage(game.IMessageProvider provider)
    {
        game.RestoreSessionMessage message = provider.GetMessage<game.RestoreSessionMessage>();

        if (message.success)
        {
            // Appended after anything already queued. A pair for which GetBlock returns null is
            // skipped.
            foreach (game.Pair<int, int> blockIndex in message.enqueuedBlocks)
            {
                EnqueueBlock(blockIndex.first, blockIndex.second);
            }
        }

        return true;
    }
}
