/*
 * Declares what a leaderboard and achievement backend provides: setup and shutdown, sign-in, score
 * reporting and loading, and achievement updates. Scores are read in two steps: LoadScore by
 * leaderboard id, then GetLoadedScore with its out value.
 */
namespace game
{
	//Interface for defining game service functions
	internal interface IGameService
	{
		//Properties
		bool isAuthenticated { get; }
		GameServiceState state { get; }

		//Methods
		void Initialize(string applicationId);
		void Shutdown();
		void SignIn(bool silent);
		void SignOut();
		void ShowLeaderboards();
		void ShowAchievements();
		void ReportScore(string leaderboardId, int score);
		void LoadScore(string leaderboardId);
		bool GetLoadedScore(string leaderboardId, out int loadedScore);
		void UnlockAchievement(string achievementId);
		void IncrementAchievement(string achievementId, int steps);
		void ReportAchievement(string achievementId, float percentage);
		void RevealAchievement(string achievementId);
	}
}
