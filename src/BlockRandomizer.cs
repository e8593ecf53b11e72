using UnityEngine;

/// <summary>
/// Picks the next block: a group by the BucketTwister (one bucket per block group with the group's
/// bucket range), then one of the group's variations at random.
/// </summary>
public class BlockRandomizer : MonoBehaviour
{
    BlockManager m_blockManager;
    BucketTwister m_bucketTwister;

    public Block randomBlock
    {
        get
        {
            object payload = m_bucketTwister.randomBucket;
            if (payload == null)
            {
                return null;
            }

            int groupIndex = (int)payload;
            int variationIndex = Random.Range(0, m_blockManager.GetVariationCount(groupIndex));
            return m_blockManager.GetBlock(groupIndex, variationIndex);
        }
    }

    void Awake()
    {
        m_blockManager = game.GameContext.blockManager;
        m_bucketTwister = GetComponent<BucketTwister>();
    }

    /// <summary>
    /// The groups exist once BlockManager's Awake has run, so the buckets are made here.
    /// </summary>
    void Start()
    {
        int groupCount = m_blockManager.GetGroupCount();
        for (int groupIndex = 0; groupIndex < groupCount; ++groupIndex)
        {
            int minBucket;
            int maxBucket;
            m_blockManager.GetGroupBucket(groupIndex, out minBucket, out maxBucket);
            m_bucketTwister.AddBucket(minBucket, maxBucket, groupIndex);
        }
    }
}
