/*
 * Keeps the running score, multiplier and per-game clear statistics, driven wholly by messages
 * from the MessageCenter. Awake builds the multiplier history list, then Start registers the
 * handlers and resets the game counters. Each successful drop adds tile and line points at the
 * current multiplier. When lines clear, the multiplier becomes the number of lines cleared, while
 * a boost forces it to seven instead. Score and multiplier changes are published by queuing
 * ScoreUpdated, MultiplierUpdated and MultiplierBoosted messages on the dispatcher.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    /// <summary>
    /// Number of recent multipliers kept in m_lastMultipliers; TrimMultiplierList drops the oldest
    /// entries beyond eight.
    /// </summary>
    private const int MultiplierListCapacity = 8;
    /// <summary>
    /// Multiplier set by any accepted boost, and the highest multiplier row DumpScores logs.
    /// </summary>
    private const int BoostedMultiplierValue = 7;
    private List<int> m_lastMultipliers;

    private int m_score;
    /// <summary>
    /// High and total scores come only from the loaded savegame and nothing here raises them, so
    /// isNewHighScore compares the live score against the loaded high score.
    /// </summary>
    private int m_highScore;
    private int m_totalScore;
    private int m_multiplier;

    private int m_blocks;
    private int m_lines;
    private int m_singles;
    private int m_doubles;
    private int m_triples;
    private int m_quadruples;
    private int m_quintuples;
    private int m_sextuples;
    private int m_boosts;
    /// <summary>
    /// Set by the first head-start boost of a game, and blocks further head-start boosts until
    /// Reset or a session restore clears it.
    /// </summary>
    private bool m_boostedAtStart;

    /// <summary>
    /// Line score tuning: baseScore is the one-line value, each extra line adds score times the
    /// multiplicator, and the multiplicator is divided by divisor after every step.
    /// </summary>
    public int baseScore = 12;
    public float baseMultiplicator = 3.14159f;
    public float divisor = 1.41421f;


    public int score
    {
        get
        {
            return m_score;
        }
    }

    public int highScore
    {
        get
        {
            return m_highScore;
        }
    }

    public int totalScore
    {
        get
        {
            return m_totalScore;
        }
    }

    public int multiplier
    {
        get
        {
            return m_multiplier;
        }
    }

    public int blocks
    {
        get
        {
            return m_blocks;
        }
    }

    public int lines
    {
        get
        {
            return m_lines;
        }
    }

    public int singles
    {
        get
        {
            return m_singles;
        }
    }

    public int doubles
    {
        get
        {
            return m_doubles;
        }
    }

    public int triples
    {
        get
        {
            return m_triples;
        }
    }

    public int quadruples
    {
        get
        {
            return m_quadruples;
        }
    }

    public int quintuples
    {
        get
        {
            return m_quintuples;
        }
    }

    public int sextuples
    {
        get
        {
            return m_sextuples;
        }
    }

    public int boosts
    {
        get
        {
            return m_boosts;
        }
    }

    public bool isNewHighScore
    {
        get
        {
            return m_score > m_highScore;
        }
    }

    public bool boostedAtStart
    {
        get
        {
            return m_boostedAtStart;
        }
    }

    public List<int> lastMultipliers
    {
        get
        {
            return m_lastMultipliers;
        }
    }

    /// <summary>
    /// Clears per-game state and sets the multiplier back to 1; highScore and totalScore are kept
    /// because they come from the savegame.
    /// </summary>
    public void Reset()
    {
        m_score = 0;
        m_multiplier = 1;

        m_blocks = 0;
        m_lines = 0;
        m_singles = 0;
        m_doubles = 0;
        m_triples = 0;
        m_quadruples = 0;
        m_quintuples = 0;
        m_sextuples = 0;
        m_boosts = 0;

        m_boostedAtStart = false;
        m_lastMultipliers.Clear();
    }


    void Awake()
    {
        // Created in Awake so the list exists before Start calls Reset, which clears it, and
        // before any restore message fills it.
        m_lastMultipliers = new List<int>(MultiplierListCapacity);
    }

    void Start()
    {
        // Handlers are registered before Reset; if GameContext.messageCenter is null, none are
        // registered and this manager never changes the score.
        RegisterMessages();
        Reset();
    }

    private void RegisterMessages()
    {
        MessageCenter messageCenter = game.GameContext.messageCenter;

        if (messageCenter != null)
        {
            messageCenter.Register<game.SavegameLoadedMessage>(this, HandleSavegameLoadedMessage);
            messageCenter.Register<game.RestoreSessionMessage>(this, HandleRestoreSessionMessage);
            messageCenter.Register<game.DropBlockSuccessMessage>(this, HandleDropBlockSuccessMessage);
            messageCenter.Register<game.BoostMultiplierMessage>(this, HandleBoostMultiplierMessage);
        }
    }


    private void DeregisterMessages()
    {
        MessageCenter messageCenter = game.GameContext.messageCenter;

        if (messageCenter != null)
        {
            messageCenter.Deregister<game.SavegameLoadedMessage>(this);
            messageCenter.Deregister<game.RestoreSessionMessage>(this);
            messageCenter.Deregister<game.DropBlockSuccessMessage>(this);
            messageCenter.Deregister<game.BoostMultiplierMessage>(this);
        }
    }

    /// <summary>
    /// Trace with the default fields: 1 line gives 12. 2 lines give 12 + 12 × 3.14159 = 49.7,
    /// floored to 40, and the multiplicator becomes 2.2214. 3 lines then give 40 + 88.9 = 128.9,
    /// floored to 120, and the multiplicator becomes 1.5708. 4 lines give 308.5, floored to 300.
    /// The result is then multiplied by scoreMultiplier.
    /// </summary>
    private int GetLineScore(int lines, int scoreMultiplier)
    {
        if (lines == 0)
        {
            return 0;
        }

        float score = baseScore;
        float multiplicator = baseMultiplicator;

        for (int i = 1; i < lines; ++i)
        {
            // Flooring to tens happens inside the loop, so each later step grows from the already
            // rounded value.
            score += score * multiplicator;

            //NOTE: floor to next 10th value
            score = ((int)(score / 10.0f)) * 10;

            multiplicator /= divisor;
        }

        // The float is truncated to int before multiplying, so the multiplier scales the rounded
        // value.
        return (int)score * scoreMultiplier;
    }

    private void AddScore(int score)
    {
        m_score += score;
    }


    /// <summary>
    /// Removes entries from the front of the list, so the newest eight multipliers are the ones
    /// kept.
    /// </summary>
    private void TrimMultiplierList()
    {
        while (m_lastMultipliers.Count > 0 && m_lastMultipliers.Count > MultiplierListCapacity)
        {
            m_lastMultipliers.RemoveAt(0);
        }
    }


    /// <summary>
    /// Logs the line score table for multipliers 1 to 7 against 1 to 6 cleared lines, one Debug.Log
    /// row per multiplier.
    /// </summary>
    private void DumpScores()
    {
        for (int i = 1; i <= BoostedMultiplierValue; ++i)
        {
            string str = string.Format("Mul:{0}", i);
            for (int j = 1; j <= 6; ++j)
            {
                str += string.Format(" Ln:{0}:{1}", j, GetLineScore(j, i));
            }
            Debug.Log(str);
        }
    }


    private bool HandleSavegameLoadedMessage(game.IMessageProvider provider)
    {
        game.SavegameLoadedMessage message = provider.GetMessage<game.SavegameLoadedMessage>();
        game.GameSettings settings = message.gameSettings;
        // Only the high and total scores are taken from the savegame; the per-game counters are
        // left as they are.
        m_highScore = settings.highScore;
        m_totalScore = settings.totalScore;

        return true;
    }

    private bool HandleRestoreSessionMessage(game.IMessageProvider provider)
    {
        game.RestoreSessionMessage message = provider.GetMessage<game.RestoreSessionMessage>();

        // A failed restore falls back to Reset, so the session starts at score 0 and multiplier 1.
        if (message.success)
        {
            m_score = message.score;
            m_multiplier = message.multiplier;
            m_boostedAtStart = message.boostedAtStart;

            m_blocks = message.blocks;
            m_lines = message.lines;
            m_singles = message.singles;
            m_doubles = message.doubles;
            m_triples = message.triples;
            m_quadruples = message.quadruples;
            m_quintuples = message.quintuples;
            m_sextuples = message.sextuples;
            m_boosts = message.boosts;

            m_lastMultipliers.Clear();

            foreach (int multiplier in message.lastMultipliers)
            {
                m_lastMultipliers.Add(multiplier);
            }

            // The restored history may hold more than eight entries; trimming keeps its newest
            // eight.
            TrimMultiplierList();
        }
        else
        {
            Reset();
        }

        return true;
    }

    private bool HandleDropBlockSuccessMessage(game.IMessageProvider provider)
    {
        game.DropBlockSuccessMessage message = provider.GetMessage<game.DropBlockSuccessMessage>();
        int numClearedLines = message.numClearedLines;

        int numBlockTiles = message.blockTileCount;
        // Points use the multiplier in effect before this drop, because the multiplier only
        // changes further down. Example: at multiplier 2, a 4-tile block clearing 3 lines gives 4
        // × 2 + 120 × 2 = 248, after which the multiplier becomes 3.
        int blockScore = numBlockTiles * m_multiplier;

        int lineScore = GetLineScore(numClearedLines, m_multiplier);
        blockScore += lineScore;

        AddScore(blockScore);

        //NOTE: Add ScoreUpdatedMessage to queue
        game.ScoreUpdatedMessage scoreMessage = game.GameContext.messageDispatcher.AddMessage<game.ScoreUpdatedMessage>();
        // AddMessage returns the queued message, which is filled in here after the points have
        // already been added to m_score.
        scoreMessage.newScore = m_score;
        scoreMessage.addedPoints = blockScore;
        scoreMessage.scorePosition = message.blockTopCenterPosition;

        // A drop that clears no lines leaves the multiplier unchanged, including a boosted 7.
        if (numClearedLines > 0)
        {
            //NOTE: Add MultiplierUpdatedMessage to queue
            game.MultiplierUpdatedMessage multiplierMessage = game.GameContext.messageDispatcher.AddMessage<game.MultiplierUpdatedMessage>();
            multiplierMessage.newMultiplier = numClearedLines;
            multiplierMessage.lastMultiplier = m_multiplier;
            multiplierMessage.numClearedLines = numClearedLines;
            multiplierMessage.isBoostedMultiplier = false;

            // The new multiplier is the number of lines just cleared and replaces any boost; only
            // these line-clear multipliers enter the history.
            m_multiplier = numClearedLines;

            m_lastMultipliers.Add(m_multiplier);
            TrimMultiplierList();

            // Clear counts outside 1 to 6 reach no case, yet they still add to m_lines and to the
            // history.
            switch (numClearedLines)
            {
                case 1:
                    m_singles++;
                    break;
                case 2:
                    m_doubles++;
                    break;
                case 3:
                    m_triples++;
                    break;
                case 4:
                    m_quadruples++;
                    break;
                case 5:
                    m_quintuples++;
                    break;
                case 6:
                    m_sextuples++;
                    break;
            }

            m_lines += numClearedLines;
        }

        // Every successful drop counts as one block, whether or not it cleared lines.
        ++m_blocks;

        return true;
    }

    private bool HandleBoostMultiplierMessage(game.IMessageProvider provider)
    {
        game.BoostMultiplierMessage message = provider.GetMessage<game.BoostMultiplierMessage>();
        bool headStartBoost = message.headStartBoost;

        // A regular boost always applies; a head-start boost applies only while m_boostedAtStart
        // is still false.
        if (!headStartBoost || (headStartBoost && !m_boostedAtStart))
        {
            if (headStartBoost)
            {
                m_boostedAtStart = true;
            }

            //NOTE: Add MultiplierUpdatedMessage to queue
            game.MultiplierUpdatedMessage multiplierMessage = game.GameContext.messageDispatcher.AddMessage<game.MultiplierUpdatedMessage>();
            multiplierMessage.newMultiplier = BoostedMultiplierValue;
            multiplierMessage.lastMultiplier = m_multiplier;
            multiplierMessage.isBoostedMultiplier = true;

            // A boost replaces the multiplier outright rather than adding to it, and it is not
            // recorded in m_lastMultipliers.
            m_multiplier = BoostedMultiplierValue;
            ++m_boosts;

            //NOTE: Add MultiplierBoostedMessage to queue
            game.GameContext.messageDispatcher.AddMessage<game.MultiplierBoostedMessage>();
        }

        return true;
    }
}
