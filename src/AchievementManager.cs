using System;
using System.Collections.Generic;
using UnityEngine;

using game;

/// <summary>
/// Decides which achievements a round earns and unlocks, increments or reveals them through the
/// game service, each by its achievement id.
/// </summary>
public class AchievementManager : MonoBehaviour
{
    private static readonly int[] ScoreSteps = { 1000, 5000, 10000, 25000, 50000, 100000 };
    private static readonly int[] TotalScoreSteps = { 10000, 50000, 100000, 500000, 1000000 };
    private static readonly string[] ClearSizes = { "Single", "Double", "Triple", "Quadruple", "Quintuple" };

    private Dictionary<AchievementName, Achievement> m_achievements;

    public void UpdateWelcome()
    {
        Unlock(AchievementName.Welcome);
    }

    public void UpdateScore(int score)
    {
        foreach (int step in ScoreSteps)
        {
            if (score >= step)
            {
                Unlock(ParseName("Score" + step));
            }
        }
    }

    public void UpdateTotalScore(int totalScore)
    {
        foreach (int step in TotalScoreSteps)
        {
            if (totalScore >= step)
            {
                Unlock(ParseName("TotalScore" + step));
            }
        }
    }

    /// <summary>
    /// A finished round: the first one, and one without a single cleared line.
    /// </summary>
    public void UpdatePlayThroughs(int gameCount, int lines)
    {
        if (gameCount >= 1)
        {
            Unlock(AchievementName.CompleteFirstGame);
        }

        if (lines == 0)
        {
            Unlock(AchievementName.CompleteBoonGame);
        }
    }

    /// <summary>
    /// One step for every finished round; the service keeps the step counts.
    /// </summary>
    public void UpdatePlayCounts()
    {
        Increment(AchievementName.PlayFewTimes, 1);
        Increment(AchievementName.PlayManyTimes, 1);
    }

    /// <summary>
    /// Lines cleared by one drop: all rows, all columns, or both kinds.
    /// </summary>
    public void UpdateClearedLines(int horizontalLines, int verticalLines)
    {
        int lines = horizontalLines + verticalLines;
        if (lines >= 6)
        {
            Unlock(AchievementName.ClearSextuple);
        }
        else if (lines > 0)
        {
            string kind = verticalLines == 0 ? "Horizontal" : (horizontalLines == 0 ? "Vertical" : "Mixed");
            Unlock(ParseName("Clear" + ClearSizes[lines - 1] + kind));
        }
    }

    /// <summary>
    /// The round's count of clears of each size, 1 to 6 lines.
    /// </summary>
    public void UpdateMultipliers(int singles, int doubles, int triples, int quadruples, int quintuples, int sextuples)
    {
        if (singles > 0 && doubles > 0 && triples > 0 && quadruples > 0 && quintuples > 0 && sextuples > 0)
        {
            Unlock(AchievementName.AllMultipliers);
        }

        if (doubles >= 2)
        {
            Unlock(AchievementName.TwoDoubles);
        }
        if (triples >= 3)
        {
            Unlock(AchievementName.ThreeTriples);
        }
        if (quadruples >= 4)
        {
            Unlock(AchievementName.FourQuadruples);
        }
        if (quintuples >= 5)
        {
            Unlock(AchievementName.FiveQuintuples);
        }
        if (sextuples >= 6)
        {
            Unlock(AchievementName.SixSextuples);
        }
    }

    /// <summary>
    /// The last multipliers end with a run up or down.
    /// </summary>
    public void UpdateStraights(List<int> lastMultipliers)
    {
        UnlockIfEndsWith(lastMultipliers, AchievementName.Ascending123, 1, 2, 3);
        UnlockIfEndsWith(lastMultipliers, AchievementName.Ascending456, 4, 5, 6);
        UnlockIfEndsWith(lastMultipliers, AchievementName.Ascending123456, 1, 2, 3, 4, 5, 6);
        UnlockIfEndsWith(lastMultipliers, AchievementName.Descending321, 3, 2, 1);
        UnlockIfEndsWith(lastMultipliers, AchievementName.Descending654, 6, 5, 4);
        UnlockIfEndsWith(lastMultipliers, AchievementName.Descending654321, 6, 5, 4, 3, 2, 1);
    }

    /// <summary>
    /// Lines cleared by one drop while the multiplier was boosted.
    /// </summary>
    public void UpdateBoostLines(int lines)
    {
        if (lines > 0)
        {
            Unlock(ParseName("Boost" + Mathf.Min(lines, 6) + "x"));
        }
    }

    /// <summary>
    /// The round's boost count: the first boost, then a second one.
    /// </summary>
    public void UpdateBoost(int boosts)
    {
        if (boosts >= 1)
        {
            Unlock(AchievementName.BlockBooster);
        }
        if (boosts >= 2)
        {
            Unlock(AchievementName.MultiBoost);
        }
    }

    public void UpdateSecret(AchievementName name)
    {
        Unlock(name);
    }

    public void RevealAchievement(AchievementName name)
    {
        GameContext.gameService.RevealAchievement(GetAchievement(name).id);
    }

    public void RevealBoostAchievements()
    {
        RevealAchievement(AchievementName.BlockBooster);
        RevealAchievement(AchievementName.MultiBoost);
        for (int lines = 1; lines <= 6; ++lines)
        {
            RevealAchievement(ParseName("Boost" + lines + "x"));
        }
    }

    private void UnlockIfEndsWith(List<int> values, AchievementName name, params int[] run)
    {
        if (values == null || values.Count < run.Length)
        {
            return;
        }

        int offset = values.Count - run.Length;
        for (int i = 0; i < run.Length; ++i)
        {
            if (values[offset + i] != run[i])
            {
                return;
            }
        }

        Unlock(name);
    }

    private void Unlock(AchievementName name)
    {
        GameContext.gameService.UnlockAchievement(GetAchievement(name).id);
    }

    private void Increment(AchievementName name, int steps)
    {
        GameContext.gameService.IncrementAchievement(GetAchievement(name).id, steps);
    }

    private static AchievementName ParseName(string name)
    {
        return (AchievementName)Enum.Parse(typeof(AchievementName), name);
    }

    /// <summary>
    /// The service ids are the achievement names.
    /// </summary>
    private Achievement GetAchievement(AchievementName name)
    {
        if (m_achievements == null)
        {
            m_achievements = new Dictionary<AchievementName, Achievement>();
            foreach (AchievementName value in Enum.GetValues(typeof(AchievementName)))
            {
                m_achievements[value] = new Achievement(value.ToString(), value.ToString());
            }
        }
        return m_achievements[name];
    }
}
