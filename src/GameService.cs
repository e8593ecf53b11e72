using UnityEngine;

using game;

/// <summary>
/// The game's leaderboard and achievement service: holds the platform service (Google Play Games
/// on Android, Game Center otherwise), forwards every call to it, and reports the four leaderboards
/// at once.
/// </summary>
public class GameService : MonoBehaviour, IGameService
{
    public const string HighScoreLeaderboardId = "HighScore";
    public const string TotalScoreLeaderboardId = "TotalScore";
    public const string BlocksLeaderboardId = "Blocks";
    public const string LinesLeaderboardId = "Lines";

    public string applicationId = string.Empty;

    private IGameService m_service;

    public bool isAuthenticated { get { return m_service.isAuthenticated; } }
    public GameServiceState state { get { return m_service.state; } }

    public void Initialize(string applicationId) { m_service.Initialize(applicationId); }
    public void Shutdown() { m_service.Shutdown(); }
    public void SignIn(bool silent) { m_service.SignIn(silent); }
    public void SignOut() { m_service.SignOut(); }
    public void ShowLeaderboards() { m_service.ShowLeaderboards(); }
    public void ShowAchievements() { m_service.ShowAchievements(); }
    public void ReportScore(string leaderboardId, int score) { m_service.ReportScore(leaderboardId, score); }
    public void LoadScore(string leaderboardId) { m_service.LoadScore(leaderboardId); }
    public bool GetLoadedScore(string leaderboardId, out int loadedScore) { return m_service.GetLoadedScore(leaderboardId, out loadedScore); }
    public void UnlockAchievement(string achievementId) { m_service.UnlockAchievement(achievementId); }
    public void IncrementAchievement(string achievementId, int steps) { m_service.IncrementAchievement(achievementId, steps); }
    public void ReportAchievement(string achievementId, float percentage) { m_service.ReportAchievement(achievementId, percentage); }
    public void RevealAchievement(string achievementId) { m_service.RevealAchievement(achievementId); }

    public void ReportScores(int highScore, int totalScore, int blocks, int lines)
    {
        ReportScore(HighScoreLeaderboardId, highScore);
        ReportScore(TotalScoreLeaderboardId, totalScore);
        ReportScore(BlocksLeaderboardId, blocks);
        ReportScore(LinesLeaderboardId, lines);
    }

    private void Awake()
    {
#if UNITY_ANDROID
        m_service = new GooglePlayService();
#else
        m_service = new GameCenterService();
#endif
        m_service.Initialize(applicationId);
    }

    private void OnDestroy()
    {
        m_service.Shutdown();
    }
}
