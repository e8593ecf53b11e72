using UnityEngine;
using System.Collections.Generic;
using Prime31;
using game;

#if UNITY_ANDROID
internal class GooglePlayService : IGameService
{
    public delegate void PlayerAuthenticatedEvent(bool success);

    public event PlayerAuthenticatedEvent playerAuthenticatedEvent;

    public bool hasLicenseCheckFailed { get; private set; }

    public bool isAuthenticated 
    { 
        get {
            return m_state != GameServiceState.Error &&
                    PlayGameServices.isSignedIn();
        } 
    }

    public GameServiceState state
    {
        get 
        {
            return m_state;
        }
    }

    private GameServiceState m_state;

    private Dictionary<string, int> m_loadedScores;

    public GooglePlayService()
    {
        m_state = GameServiceState.NotAuthenticated;

        m_loadedScores = new Dictionary<string, int>();
        hasLicenseCheckFailed = false;
    }

    public void Initialize(string applicationId)
    {
        RegisterCallbacks();
    }

    public void Shutdown()
    {
        DeregisterCallbacks();
    }

    public void SignIn(bool silent)
    {
        if (m_state == GameServiceState.Error) {
            return;
        }
        if (silent) {
            PlayGameServices.attemptSilentAuthentication();
        } else {
            PlayGameServices.authenticate();
        }
        m_state = GameServiceState.InProgress;
    }

    public void SignOut()
    {
        PlayGameServices.signOut();
    }

    public void ShowLeaderboards()
    {
        PlayGameServices.showLeaderboards();
    }

    public void ShowAchievements()
    {
        PlayGameServices.showAchievements();
    }

    public void ReportScore(string leaderboardId, int score)
    {
        if (isAuthenticated == false) {
            return;
        }
        PlayGameServices.submitScore(leaderboardId, score, string.Empty);
    }

    public void LoadScore(string leaderboardId)
    {
        if (leaderboardId != null) {
            if (m_loadedScores.ContainsKey(leaderboardId) == false) {
                m_loadedScores[leaderboardId] = 0;
            }
            PlayGameServices.loadScoresForLeaderboard(leaderboardId, GPGLeaderboardTimeScope.AllTime, false, true);
        }
    }

    public bool GetLoadedScore(string leaderboardId, out int loadedScore)
    {
        if (m_loadedScores.TryGetValue(leaderboardId, out loadedScore) == true) {
            return true;
        }
        return false;
    }

    public void UnlockAchievement(string achievementId)
    {
        PlayGameServices.unlockAchievement(achievementId, true);
    }

    public void IncrementAchievement(string achievementId, int steps)
    {
        PlayGameServices.incrementAchievement(achievementId, steps);
    }

    public void ReportAchievement(string achievementId, float percentage)
    {
    }

    public void RevealAchievement(string achievementId)
    {
        PlayGameServices.revealAchievement(achievementId);
    }

    private void RegisterCallbacks()
    {
        GPGManager.authenticationSucceededEvent += OnAuthenticationSucceededEvent;
        GPGManager.authenticationFailedEvent += OnAuthenticationFailedEvent;   
        GPGManager.licenseCheckFailedEvent += OnLicenseCheckFailedEvent; 
        GPGManager.userSignedOutEvent += OnUserSignedOut;
        GPGManager.unlockAchievementSucceededEvent += OnUnlockAchievementSucceeded;
        GPGManager.unlockAchievementFailedEvent += OnUnlockAchievementFailed;
        GPGManager.incrementAchievementFailedEvent += OnUnlockAchievementFailed;
        GPGManager.revealAchievementFailedEvent += OnUnlockAchievementFailed;
        GPGManager.submitScoreSucceededEvent += OnSubmitScoreSucceeded;
        GPGManager.submitScoreFailedEvent += OnSubmitScoreFailed;
        GPGManager.loadScoresFailedEvent += OnLoadScoresFailed;
        GPGManager.loadScoresSucceededEvent += OnLoadScoresSucceeded;
    }

    private void DeregisterCallbacks()
    {
        GPGManager.userSignedOutEvent -= OnUserSignedOut;
        GPGManager.authenticationSucceededEvent -= OnAuthenticationSucceededEvent;
        GPGManager.authenticationFailedEvent -= OnAuthenticationFailedEvent;
        GPGManager.licenseCheckFailedEvent -= OnLicenseCheckFailedEvent; 
        GPGManager.unlockAchievementSucceededEvent -= OnUnlockAchievementSucceeded;
        GPGManager.unlockAchievementFailedEvent -= OnUnlockAchievementFailed;
        GPGManager.incrementAchievementFailedEvent -= OnUnlockAchievementFailed;
        GPGManager.revealAchievementFailedEvent -= OnUnlockAchievementFailed;
        GPGManager.submitScoreSucceededEvent -= OnSubmitScoreSucceeded;
        GPGManager.submitScoreFailedEvent -= OnSubmitScoreFailed;
        GPGManager.loadScoresSucceededEvent -= OnLoadScoresSucceeded;
        GPGManager.loadScoresFailedEvent -= OnLoadScoresFailed;
    }

    private void OnAuthenticationSucceededEvent(string param)
    {
        m_state = GameServiceState.Authenticated;

        if (playerAuthenticatedEvent != null) {
            playerAuthenticatedEvent(true);
        }
    }

    private void OnAuthenticationFailedEvent(string error)
    {
        m_state = GameServiceState.FailedToAuthenticate;

        if (playerAuthenticatedEvent != null) {
            playerAuthenticatedEvent(false);
        }
    }

    private void OnLicenseCheckFailedEvent()
    {
        m_state = GameServiceState.Error;
        this.hasLicenseCheckFailed = true;
    }

    private void OnUnlockAchievementSucceeded(string achievementId, bool newlyUnlocked)
    {
    }

    private void OnUnlockAchievementFailed(string achievementId, string error)
    {
    }

    private void OnSubmitScoreSucceeded(string leaderboardId, Dictionary<string, object> extraData)
    {
    }

    private void OnSubmitScoreFailed(string leaderboardId, string error)
    {
    }
    
    private void OnUserSignedOut()
    {
        m_state = GameServiceState.NotAuthenticated;
    }

    private void OnLoadScoresFailed(string leaderboardId, string error)
    {
    }

    private void OnLoadScoresSucceeded(List<GPGScore> scores)
    {
        if (scores == null) {
            return;
        }

        string localPlayerId = PlayGameServices.getLocalPlayerInfo().playerId;

        int count = scores.Count;
        for (int i = 0; i < count; ++i) {
            GPGScore score = scores[i];
            if (score == null || score.playerId != localPlayerId) {
                continue;
            }
            int scoreValue = (int)score.value;
            m_loadedScores[score.leaderboardId] = scoreValue;
        }
    }
}
#endif
