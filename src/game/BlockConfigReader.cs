/*
 * Parses the block JSON text asset into block definitions and groups, then links each group to its
 * definitions by name. Top-level entries keyed "group" or "block" are read in file order. Entries
 * missing required fields are dropped, and group block names that match no definition are ignored
 * during linking.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    public class BlockDefGroup
    {
        public BlockDefGroup()
        {
            blocks = new List<BlockDef>();
            minBucket = 0;
            // Default bucket range 0 to 7, kept when the config's bucket array does not hold
            // exactly two values.
            maxBucket = 7;
        }

        public string name { get; set; }
        /// <summary>
        /// Block names as written in the config; Read fills blocks from them.
        /// </summary>
        public string[] blockNames { get; set; }
        
        public List<BlockDef> blocks { get; private set; }

        public int minBucket { get; set; }
        public int maxBucket { get; set; }
    }


    public class BlockDef
    {
        public BlockDef()
        {
           
        }

        public string name { get; set; }
        public string[] patterns { get; set; }
    }


    public static class BlockConfigReader
    {
        public static void Read(TextAsset jsonFile,
                                ref List<BlockDefGroup> groups,
                                ref List<BlockDef> blocks)
        {
            JSONObject jsonObj = JSONObject.Create(jsonFile.text, -2, false, false);
            
            // If parsing fails, both lists are left as they were passed in.
            if (jsonObj == null)
            {
                return;
            }

            // Only blocks is cleared; new groups are appended to whatever groups already holds.
            blocks.Clear();

            // keys and list run in parallel, so index i pairs a key with its value.
            for (int i = 0; i < jsonObj.list.Count; ++i)
            {
                string key = jsonObj.keys[i];
                JSONObject item = jsonObj.list[i];
                if (item == null)
                    continue;

                if (key == "group")
                {
                    BlockDefGroup group = ReadGroup(item);
                    if (group != null)
                        groups.Add(group);
                }
                else if (key == "block")
                {
                    BlockDef block = ReadBlock(item);
                    if (block != null)
                        blocks.Add(block);
                }
            }


            // Linking waits until all entries are read, so a group may name blocks that appear
            // later in the file.
            foreach (BlockDefGroup group in groups)
            {
                foreach (string blockName in group.blockNames)
                {
                    foreach (BlockDef block in blocks)
                    {
                        // The first definition with a matching name wins. group.blocks follows the
                        // order of blockNames, and a name with no match adds nothing.
                        if (block.name == blockName)
                        {
                            group.blocks.Add(block);
                            break;
                        }
                    }
                }
            }
        }


        private static BlockDefGroup ReadGroup(JSONObject item)
        {
            JSONObject obj = item["name"];
            if (obj == null)
                return null;

            BlockDefGroup group = new BlockDefGroup();
            group.name = obj.str;


            obj = item["blocks"];
            if (obj == null)
                return null;

            group.blockNames = ReadStringArray(obj);

            obj = item["bucket"];
            // A group lacking name, blocks or bucket is dropped entirely.
            if (obj == null)
                return null;

            if (obj.list.Count == 2)
            {
                // Values are truncated to int: [2, 5] gives 2 and 5, and 2.9 would give 2.
                group.minBucket = (int)obj.list[0].n;
                group.maxBucket = (int)obj.list[1].n;
            }

            return group;
        }


        private static BlockDef ReadBlock(JSONObject item)
        {
            BlockDef block = new BlockDef();

            JSONObject obj = item["name"];
            if (obj == null)
                return null;

            block.name = obj.str;

            obj = item["pattern"];
            if (obj == null)
                return null;

            List<string> patterns = new List<string>();
            foreach (JSONObject pattern in obj.list)
            {
                patterns.Add(pattern.str);
            }

            // A block with an empty pattern list is dropped, so every linked block yields at least
            // one pool in BlockManager.
            if (patterns.Count == 0)
                return null;

            block.patterns = patterns.ToArray();
            return block;
        }


        private static string[] ReadStringArray(JSONObject jsonObj)
        {
            List<string> result = new List<string>();
            foreach (JSONObject strObj in jsonObj.list)
            {
                result.Add(strObj.str);
            }
            return result.ToArray();
        }
    }
}
