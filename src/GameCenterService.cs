using System;
using System.Collections.Generic;
using UnityEngine;

#if UNITY_IOS
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
#endif

class GameCenterService : game.IGameService
{
  public delegate void PlayerAuthenticatedEvent(bool success);

  private game.GameServiceState                   m_state           = game.GameServiceState.NotAuthenticated;
  private Dictionary<string, int>                 m_loadedScores    = new Dictionary<string, int>();

  #region Required by IGameService

  public bool isAuthenticated
  {
    get
    {
#if UNITY_IOS
      return Social.localUser.authenticated;
#else
      return true;
#endif // UNITY_IOS
    }
  }

  public game.GameServiceState state
  {
    get
    {
      return m_state;
    }
  }

  public event GameCenterService.PlayerAuthenticatedEvent playerAuthenticatedEvent;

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
    if (m_state == game.GameServiceState.Error)
    {
      return;
    }

    m_state = game.GameServiceState.InProgress;

#if UNITY_IOS
    Social.localUser.Authenticate((success) =>
    {
      if (success == true)
      {
        OnPlayerAuthenticatedEvent();
      }
      else
      {
        OnPlayerFailedToAuthenticateEvent("Failed to Authenticate");
      }
    });
#endif // UNITY_IOS
  }

  public void SignOut()
  {
  }

  public void ShowLeaderboards()
  {
  }

  public void ShowAchievements()
  {
  }

  public void ReportScore(string leaderboardId, int score)
  {
    if (isAuthenticated == false)
    {
      return;
    }

#if UNITY_IOS
    Social.ReportScore(score, leaderboardId, (bool success) =>
    {
    });
#endif // UNITY_IOS
  }

  public void LoadScore(string leaderboardId)
  {
    if (leaderboardId != null && m_loadedScores.ContainsKey(leaderboardId) == false)
    {
      m_loadedScores[leaderboardId] = 0;
    }
  }

  public bool GetLoadedScore(string leaderboardId, out int loadedScore)
  {
    if (m_loadedScores.TryGetValue(leaderboardId, out loadedScore))
    {
      return true;
    }

    return false;
  }

  public void UnlockAchievement(string achievementId)
  {
#if UNITY_IOS
    Social.ReportProgress(achievementId, 100.0f, (bool success) =>
    {
      if (success)
      {
        IdentifierLookUp.instance.gameCenterDataService.SetAchievementProgress(achievementId, 100.0f);
      }
    });
#endif // UNITY_IOS
  }

  public void IncrementAchievement(string achievementId, int steps)
  {
#if UNITY_IOS
    Social.LoadAchievements((achievements) =>
    {
      int foundIndex = Array.FindIndex<IAchievement>(achievements, x => x.id.Equals(achievementId));

      if (foundIndex >= 0)
      {
        float result = Math.Max(0.0f, Math.Min((float)(achievements[foundIndex].percentCompleted + (100.0f / steps)), 100.0f));
        ReportAchievement(achievementId, result);
      }
    });
#endif // UNITY_IOS
  }

  public void ReportAchievement(string achievementId, float percentage)
  {
#if UNITY_IOS
    Social.ReportProgress(achievementId, percentage, (success) =>
    {
      if (success)
      {
        IdentifierLookUp.instance.gameCenterDataService.SetAchievementProgress(achievementId, percentage);
      }
    });
#endif // UNITY_IOS
  }

  public void RevealAchievement(string achievementId)
  {
#if UNITY_IOS
    Social.ReportProgress(achievementId, 0.0f, (bool success) =>
    {
      IdentifierLookUp.instance.gameCenterDataService.SetAchievementProgress(achievementId, 0.0f);
    });
#endif // UNITY_IOS
  }
  #endregion

  private void RegisterCallbacks()
  {
#if UNITY_IOS
    GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);

    GameCenterPlatform.playerAuthenticatedEvent += OnPlayerAuthenticatedEvent;
    GameCenterPlatform.playerFailedToAuthenticateEvent += OnPlayerFailedToAuthenticateEvent;
    GameCenterPlatform.playerAuthenticationRequiredEvent += OnPlayerAuthenticationRequiredEvent;
    GameCenterPlatform.playerLoggedOutEvent += OnPlayerLoggedOutEvent;
#elif UNITY_ANDROID
#if USE_PLAY_SERVICES
    PlayGameServices.socialPlatform.playerAuthenticatedEvent += OnPlayerAuthenticatedEvent;
    PlayGameServices.socialPlatform.playerFailedToAuthenticateEvent += OnPlayerFailedToAuthenticateEvent;
    PlayGameServices.socialPlatform.playerAuthenticationRequiredEvent += OnPlayerAuthenticationRequiredEvent;
    PlayGameServices.socialPlatform.playerLoggedOutEvent += OnPlayerLoggedOutEvent;
#endif // USE_PLAY_SERVICES
#endif // UNITY_IOS
  }

  private void DeregisterCallbacks()
  {
#if UNITY_IOS
    GameCenterPlatform.playerAuthenticatedEvent -= OnPlayerAuthenticatedEvent;
    GameCenterPlatform.playerFailedToAuthenticateEvent -= OnPlayerFailedToAuthenticateEvent;
    GameCenterPlatform.playerAuthenticationRequiredEvent -= OnPlayerAuthenticationRequiredEvent;
    GameCenterPlatform.playerLoggedOutEvent -= OnPlayerLoggedOutEvent;
#elif UNITY_ANDROID
#if USE_PLAY_SERVICES
    PlayGameServices.socialPlatform.playerAuthenticatedEvent -= OnPlayerAuthenticatedEvent;
    PlayGameServices.socialPlatform.playerFailedToAuthenticateEvent -= OnPlayerFailedToAuthenticateEvent;
    PlayGameServices.socialPlatform.playerAuthenticationRequiredEvent -= OnPlayerAuthenticationRequiredEvent;
    PlayGameServices.socialPlatform.playerLoggedOutEvent -= OnPlayerLoggedOutEvent;
#endif // USE_PLAY_SERVICES
#endif // UNITY_IOS
  }

  private void OnPlayerAuthenticatedEvent()
  {
    m_state = game.GameServiceState.Authenticated;

    if (playerAuthenticatedEvent != null)
    {
      playerAuthenticatedEvent(true);
    }
  }

  private void OnPlayerFailedToAuthenticateEvent(string error)
  {
    m_state = game.GameServiceState.FailedToAuthenticate;

    if (playerAuthenticatedEvent != null)
    {
      playerAuthenticatedEvent(false);
    }
  }

  private void OnPlayerAuthenticationRequiredEvent()
  {
  }

  private void OnPlayerLoggedOutEvent()
  {
    m_state = game.GameServiceState.NotAuthenticated;
  }
}
