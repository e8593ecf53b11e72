/*
 * Carries the values of a game session: scores, multipliers, block and line counts, line clears by
 * size, boost state and the queued blocks as pairs of ints.
 */
using System.Collections.Generic;

namespace game
{
    public class RestoreSessionMessage : Message
    {
        public bool success;
        public int score;
        public int highScore;
        public int multiplier;
        public int lastMultiplier;
        /// <summary>
        /// Both lists are created once with the message and only cleared on reset, so the same list
        /// objects stay with this message.
        /// </summary>
        public List<int> lastMultipliers = new List<int>();
        public int blocks;
        public int lines;
        public int singles;
        public int doubles;
        public int triples;
        public int quadruples;
        public int quintuples;
        public int sextuples;
        public int boosts;
        public float boostValue;
        public float boostDegradationSpeed;
        public float boostDegradationTimer;
        public bool boostedAtStart;
        public List<Pair<int, int>> enqueuedBlocks = new List<Pair<int, int>>(); 

        public RestoreSessionMessage()
        {
        }

        public override void ResetToCleanState()
        {
            success = false;
            score = 0;
            highScore = 0;
            // The two multipliers reset to 1, while every other number resets to 0 and both flags
            // reset to false.
            multiplier = 1;
            lastMultiplier = 1;
            lastMultipliers.Clear();
            blocks = 0;
            lines = 0;
            singles = 0;
            doubles = 0;
            triples = 0;
            quadruples = 0;
            quintuples = 0;
            sextuples = 0;
            boosts = 0;
            boostValue = 0f;
            boostDegradationSpeed = 0f;
            boostDegradationTimer = 0f;
            boostedAtStart = false;
            enqueuedBlocks.Clear();
        }
    }
}
