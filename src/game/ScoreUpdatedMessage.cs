/*
 * Carries the new score, the points just added and a position for the score; reset zeroes all
 * three.
 */
using UnityEngine;

namespace game
{
    public class ScoreUpdatedMessage : Message
    {
        public int newScore;
        public int addedPoints;
        public Vector2 scorePosition;

        public ScoreUpdatedMessage()
        {
        }

        public override void ResetToCleanState()
        {
            newScore = 0;
            addedPoints = 0;
            scorePosition = Vector2.zero;
        }
    }
}
