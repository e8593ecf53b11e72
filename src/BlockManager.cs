/*
 * Builds every block template at startup from a JSON text asset and hands out pooled Block
 * instances by group and variation index. Awake creates the id dictionary before CreateBlocks
 * runs. CreateBlocks reads the config, gives each block definition an id, then instantiates one
 * inactive template per pattern and registers it as its own pool. Each group keeps the names of
 * those pools, so a variation index is a position in that list and spans all patterns of all
 * blocks in the group. GetBlock and the stepping methods turn indexes into pooled blocks and
 * return null when a lookup fails.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BlockManager : MonoBehaviour
{
    public TextAsset blockConfig;

    List<BlockGroup> m_groups;
    GameObjectPool m_pool;
    /// <summary>
    /// Maps a block definition name to its numeric id. StoreBlockDef fills it in config order, and
    /// GetBlockId reads it.
    /// </summary>
    Dictionary<string,int> m_blockIds;
    /// <summary>
    /// Ids start at 1 and rise by one per definition read, so the first block in the config gets 1
    /// and the third gets 3.
    /// </summary>
    int m_nextBlockId = 1;

    const int MaxBlocks = 8;

    /// <summary>
    /// Runtime view of one group: its pool names in variation order and the bucket range copied
    /// from the config.
    /// </summary>
    class BlockGroup
    {
        public string name { get; set; }
        public string[] poolNames { get; set; }

        public int minBucket { get; set; }
        public int maxBucket { get; set; }
    }



    void Awake()
    {
        m_pool = GetComponent<GameObjectPool>();
        m_blockIds = new Dictionary<string,int>();
        CreateBlocks();
    }



    public int GetGroupCount()
    {
        return m_groups.Count;
    }



    public int GetVariationCount(int groupIndex)
    {
        return m_groups[groupIndex].poolNames.Length;
    }



    public string GetGroupName(int groupIndex)
    {
        return m_groups[groupIndex].name;
    }



    public void GetGroupBucket(int groupIndex,
                               out int minBucket,
                               out int maxBucket)
    {
        minBucket = m_groups[groupIndex].minBucket;
        maxBucket = m_groups[groupIndex].maxBucket;
    }



    public Block GetBlock(int groupIndex, int variationIndex)
    {
        try
        {
            // An out-of-range group or variation index throws here, and the empty catch below
            // turns that into a null return.
            string poolName = m_groups[groupIndex].poolNames[variationIndex];
            GameObject obj = m_pool.GetGameObject(poolName);
            if (obj != null)
            {
                Block block = obj.GetComponent<Block>();
                if (block != null)
                {
                    block.groupIndex = groupIndex;
                    block.variationIndex = variationIndex;
                    return block;
                }
            }
        }
        catch (Exception)
        {
        }

        return null;
    }



    public Block GetNextBlockInGroup(int groupIndex)
    {
        // Steps to the next group, not to another variation, and wraps: with 3 groups, index 2
        // becomes 0. The first variation of that group is returned.
        groupIndex = (groupIndex + 1) % m_groups.Count;
        return GetBlock(groupIndex, 0);
    }



    public Block GetPrevBlockInGroup(int groupIndex)
    {
        // Steps to the previous group, wrapping index 0 to the last group, and returns its first
        // variation.
        --groupIndex;
        if (groupIndex < 0)
            groupIndex = m_groups.Count - 1;
        
        return GetBlock(groupIndex, 0);
    }



    public Block GetNextBlockVariationInGroup(int groupIndex,
                                              int variationIndex)
    {
        // Wraps within the group's variations: with 3 pool names, variation 2 becomes 0.
        variationIndex = (variationIndex + 1) %
                         m_groups[groupIndex].poolNames.Length;
        return GetBlock(groupIndex, variationIndex);
    }



    public Block GetPrevBlockVariationInGroup(int groupIndex,
                                              int variationIndex)
    {
        --variationIndex;
        if (variationIndex < 0)
            variationIndex = m_groups[groupIndex].poolNames.Length - 1;

        return GetBlock(groupIndex, variationIndex);
    }



    void CreateBlocks()
    {
        List<game.BlockDefGroup> groups = new List<game.BlockDefGroup>();
        List<game.BlockDef> blocks = new List<game.BlockDef>();

        // Read blocks from config.
        game.BlockConfigReader.Read(blockConfig, ref groups, ref blocks);
        // Every definition gets its id here, before the instantiation loop, because that loop
        // looks ids up by name.
        foreach (game.BlockDef def in blocks)
            StoreBlockDef(def);


        // Instantiate blocks.
        m_groups = new List<BlockGroup>(groups.Count);

        foreach (game.BlockDefGroup groupDef in groups)
        {
            BlockGroup group = new BlockGroup();
            group.name = groupDef.name;
            group.minBucket = groupDef.minBucket;
            group.maxBucket = groupDef.maxBucket;
            m_groups.Add(group);

            List<string> poolNames = new List<string>(groupDef.blocks.Count);

            // Counts patterns across the whole group, so pool names run group_1, group_2, ...
            // continuing from the previous block rather than restarting per block.
            int globalBlockIndex = 1;
            foreach (game.BlockDef blockDef in groupDef.blocks)
            {
                // The lookup succeeds for every block in a group, since Read links groups only to
                // definitions from this same blocks list.
                int blockId = GetBlockId(blockDef.name);
                int blockVariation = 1;

                foreach (string pattern in blockDef.patterns)
                {
                    // With a group "L" holding block A with two patterns and block B with one,
                    // this gives pools L_1, L_2 and L_3. The template objects are named A_1, A_2
                    // and B_1, because blockVariation restarts per block.
                    string name = ConstructPoolName(groupDef.name,
                                                    globalBlockIndex);
                    poolNames.Add(name);

                    GameObject obj = Instantiate(game.GameContext.prefabs.block);
                    obj.name = blockDef.name + "_" + blockVariation;
                    obj.transform.parent = this.transform;

                    Block block = obj.GetComponent<Block>();
                    block.id = blockId;
                    block.pattern = pattern;

                    // Deactivated before CreatePool receives it, so the template parented under
                    // this manager is not shown in the scene.
                    obj.SetActive(false);
                    m_pool.CreatePool(name, obj, transform, 0, MaxBlocks);

                    ++globalBlockIndex;
                    ++blockVariation;
                }
            }

            // Set only after all patterns are added, so the array order matches the variation
            // indexes used by GetBlock.
            group.poolNames = poolNames.ToArray();
        }
    }



    string ConstructPoolName(string groupName, int variation)
    {
        return groupName + "_" + variation;
    }



    void StoreBlockDef(game.BlockDef blockDef)
    {
        // A repeated name takes a fresh id and overwrites the earlier entry, so the earlier id is
        // never looked up.
        int blockId = m_nextBlockId++;
        m_blockIds[blockDef.name] = blockId;
    }



    int GetBlockId(string blockName)
    {
        int id;
        if (m_blockIds.TryGetValue(blockName, out id))
            return id;

        // -1 is returned for a name that StoreBlockDef never saw.
        return -1;
    }
}
