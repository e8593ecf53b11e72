/*
 * Carries a game result: score, high score, total score, and the previous high and total scores.
 * Reset sets all five to zero.
 */
namespace game
{
    public class ResultMessage : Message 
    {
        public int score;
        public int highScore;
        public int totalScore;
        public int prevHighScore;
        public int prevTotalScore;

        public ResultMessage()
        {
        }

        public override void ResetToCleanState()
        {
            score = 0;
            highScore = 0;
            totalScore = 0;
            prevHighScore = 0;
            prevTotalScore = 0;
        }
    }
}
