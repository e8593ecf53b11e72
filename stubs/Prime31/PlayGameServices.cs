// Stand-in for Prime31's Google Play Games plug-in. The sign-in service is not rebuilt: its licence
// check always refuses, so signing in raises licenseCheckFailedEvent and nothing ever authenticates.
// Requests made while not signed in are answered with their failed event ("not signed in"). Every
// answer comes on a later frame (Engine.Defer), and every request and answer prints one line.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public enum GPGLeaderboardTimeScope
    {
        AllTime
    }

    public class GPGScore
    {
        public string playerId { get; set; }
        public string leaderboardId { get; set; }
        public long value { get; set; }
    }

    public class GPGPlayerInfo
    {
        public string playerId { get; set; }
    }

    public static class GPGManager
    {
        public static event Action<string> authenticationSucceededEvent;
        public static event Action<string> authenticationFailedEvent;
        public static event Action licenseCheckFailedEvent;
        public static event Action userSignedOutEvent;
        public static event Action<string, bool> unlockAchievementSucceededEvent;
        public static event Action<string, string> unlockAchievementFailedEvent;
        public static event Action<string, string> incrementAchievementFailedEvent;
        public static event Action<string, string> revealAchievementFailedEvent;
        public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
        public static event Action<string, string> submitScoreFailedEvent;
        public static event Action<string, string> loadScoresFailedEvent;
        public static event Action<List<GPGScore>> loadScoresSucceededEvent;

        internal static void RaiseLicenseCheckFailed()
        {
            if (licenseCheckFailedEvent != null)
            {
                licenseCheckFailedEvent();
            }
        }

        internal static void RaiseUserSignedOut()
        {
            if (userSignedOutEvent != null)
            {
                userSignedOutEvent();
            }
        }

        internal static void RaiseUnlockAchievementFailed(string achievementId, string error)
        {
            if (unlockAchievementFailedEvent != null)
            {
                unlockAchievementFailedEvent(achievementId, error);
            }
        }

        internal static void RaiseIncrementAchievementFailed(string achievementId, string error)
        {
            if (incrementAchievementFailedEvent != null)
            {
                incrementAchievementFailedEvent(achievementId, error);
            }
        }

        internal static void RaiseRevealAchievementFailed(string achievementId, string error)
        {
            if (revealAchievementFailedEvent != null)
            {
                revealAchievementFailedEvent(achievementId, error);
            }
        }

        internal static void RaiseSubmitScoreFailed(string leaderboardId, string error)
        {
            if (submitScoreFailedEvent != null)
            {
                submitScoreFailedEvent(leaderboardId, error);
            }
        }

        internal static void RaiseLoadScoresFailed(string leaderboardId, string error)
        {
            if (loadScoresFailedEvent != null)
            {
                loadScoresFailedEvent(leaderboardId, error);
            }
        }
    }

    public static class PlayGameServices
    {
        private const string NotSignedIn = "not signed in";

        /// <summary>
        /// Always false: the licence check refuses every sign-in.
        /// </summary>
        public static bool isSignedIn()
        {
            return false;
        }

        public static void authenticate()
        {
            Debug.Log("[play games] authenticate");
            Engine.Defer(RefuseLicence);
        }

        public static void attemptSilentAuthentication()
        {
            Debug.Log("[play games] silent authentication");
            Engine.Defer(RefuseLicence);
        }

        public static void signOut()
        {
            Debug.Log("[play games] sign out");
            // A sign-out is reported on the next frame even though no sign-in ever succeeded.
            Engine.Defer(delegate
            {
                Debug.Log("[play games] signed out");
                GPGManager.RaiseUserSignedOut();
            });
        }

        public static void showLeaderboards()
        {
            // This only prints: no leaderboard screen opens and no event answers the call.
            Debug.Log("[play games] show leaderboards (not signed in)");
        }

        public static void showAchievements()
        {
            // This only prints: no achievement screen opens and no event answers the call.
            Debug.Log("[play games] show achievements (not signed in)");
        }

        public static void submitScore(string leaderboardId, long score, string scoreTag)
        {
            // scoreTag is ignored and no score is stored; submitScoreSucceededEvent is never
            // raised.
            Debug.Log("[play games] submit score " + leaderboardId + " " + score);
            Engine.Defer(delegate
            {
                Debug.Log("[play games] submit score " + leaderboardId + " failed: " + NotSignedIn);
                GPGManager.RaiseSubmitScoreFailed(leaderboardId, NotSignedIn);
            });
        }

        public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial, bool personalCenteredOnly)
        {
            // isSocial and personalCenteredOnly are ignored, and no scores are ever returned
            // through loadScoresSucceededEvent.
            Debug.Log("[play games] load scores " + leaderboardId + " " + timeScope);
            Engine.Defer(delegate
            {
                Debug.Log("[play games] load scores " + leaderboardId + " failed: " + NotSignedIn);
                GPGManager.RaiseLoadScoresFailed(leaderboardId, NotSignedIn);
            });
        }

        /// <summary>
        /// Nobody is signed in: an info with no id.
        /// </summary>
        public static GPGPlayerInfo getLocalPlayerInfo()
        {
            return new GPGPlayerInfo();
        }

        public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
        {
            // showsCompletionNotification is ignored; no achievement is ever unlocked, so
            // unlockAchievementSucceededEvent never fires.
            Debug.Log("[play games] unlock achievement " + achievementId);
            Engine.Defer(delegate
            {
                Debug.Log("[play games] unlock achievement " + achievementId + " failed: " + NotSignedIn);
                GPGManager.RaiseUnlockAchievementFailed(achievementId, NotSignedIn);
            });
        }

        public static void incrementAchievement(string achievementId, int numSteps)
        {
            // numSteps is only printed; no progress is kept.
            Debug.Log("[play games] increment achievement " + achievementId + " by " + numSteps);
            Engine.Defer(delegate
            {
                Debug.Log("[play games] increment achievement " + achievementId + " failed: " + NotSignedIn);
                GPGManager.RaiseIncrementAchievementFailed(achievementId, NotSignedIn);
            });
        }

        public static void revealAchievement(string achievementId)
        {
            Debug.Log("[play games] reveal achievement " + achievementId);
            Engine.Defer(delegate
            {
                Debug.Log("[play games] reveal achievement " + achievementId + " failed: " + NotSignedIn);
                GPGManager.RaiseRevealAchievementFailed(achievementId, NotSignedIn);
            });
        }

        private static void RefuseLicence()
        {
            Debug.Log("[play games] licence check failed");
            GPGManager.RaiseLicenseCheckFailed();
        }
    }
}
