/*
 * Carries the result of a successful block drop: the block's tile count, the cleared, horizontal
 * and vertical line counts, and two block positions. Reset zeroes every count and sets both
 * positions to Vector2.zero.
 */
using UnityEngine;

namespace game
{
    public class DropBlockSuccessMessage : Message 
    {
        public int blockTileCount;
        public int numClearedLines;
        public int numHorizontalLines;
        public int numVerticalLines;
        public Vector2 blockCenterPosition;
        public Vector2 blockTopCenterPosition;

        public DropBlockSuccessMessage()
        {
        }

        public override void ResetToCleanState()
        {
            blockTileCount = 0;
            numClearedLines = 0;
            numHorizontalLines = 0;
            numVerticalLines = 0;
            blockCenterPosition = Vector2.zero;
            blockTopCenterPosition = Vector2.zero;
        }
    }
}
