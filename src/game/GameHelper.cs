using System;
using UnityEngine;

namespace game
{
	/// <summary>
	/// Small services shared by the scenes: scene names, analytics, ads, owned products, leaderboard
	/// sync, block colours and tweens, coordinate conversion and UI sounds.
	/// </summary>
	public static class GameHelper
	{
		/// <summary>
		/// Time a new block takes to slide from the preview into the pick area, or into the preview.
		/// </summary>
		private const float NextBlockTweenDuration = 0.3f;
		private const LeanTweenType NextBlockTweenType = LeanTweenType.easeOutQuad;

		public static string GetSceneName(SceneType sceneType)
		{
			switch (sceneType)
			{
				case SceneType.Menu:
					return "Menu";
				case SceneType.Game:
					return "Game";
			}
			return string.Empty;
		}

		public static void LogScreen(EventScreen screen)
		{
			if (GoogleAnalytics.instance != null)
			{
				GoogleAnalytics.instance.LogScreen(screen.ToString());
			}
		}

		public static void LogEvent(EventCategory category, EventAction action, string label = null, long value = 0)
		{
			if (GoogleAnalytics.instance != null)
			{
				GoogleAnalytics.instance.LogEvent(category.ToString(), action.ToString(), label, value);
			}
		}

		/// <summary>
		/// No banner and no interstitial once AdsFree is owned.
		/// </summary>
		public static void ShowBanner()
		{
			AdManager adManager = GameContext.adManager;
			if (adManager != null && !OwnsProduct(ProductType.AdsFree))
			{
				adManager.ShowBanner();
			}
		}

		public static void HideBanner()
		{
			AdManager adManager = GameContext.adManager;
			if (adManager != null)
			{
				adManager.HideBanner();
			}
		}

		public static void LoadInterstitial()
		{
			AdManager adManager = GameContext.adManager;
			if (adManager != null && !OwnsProduct(ProductType.AdsFree))
			{
				adManager.LoadInterstitial();
			}
		}

		public static void ShowInterstitial()
		{
			AdManager adManager = GameContext.adManager;
			if (adManager != null && !OwnsProduct(ProductType.AdsFree))
			{
				adManager.ShowInterstitial();
			}
		}

		/// <summary>
		/// World height kept free at the bottom for the banner; 0 when there is no banner (no ad
		/// service, or AdsFree owned).
		/// </summary>
		public static float GetBannerHeightInUnits()
		{
			AdManager adManager = GameContext.adManager;
			CameraController cameraController = GameContext.cameraController;
			if (adManager == null || cameraController == null || OwnsProduct(ProductType.AdsFree))
			{
				return 0.0f;
			}
			return adManager.bannerHeight / Screen.height * cameraController.height;
		}

		public static bool OwnsProduct(ProductType productType)
		{
			GameSettings gameSettings = GameContext.gameSettings;
			return gameSettings != null && gameSettings.products.Contains(productType);
		}

		/// <summary>
		/// Raises each saved best to the score the service has loaded for the player where that is
		/// higher, asks for fresh scores, and reports the bests.
		/// </summary>
		public static void SyncScoresWithGameService()
		{
			GameService gameService = GameContext.gameService;
			GameSettings gameSettings = GameContext.gameSettings;
			if (gameService == null || gameSettings == null)
			{
				return;
			}

			gameSettings.highScore = SyncScore(gameService, GameService.HighScoreLeaderboardId, gameSettings.highScore);
			gameSettings.totalScore = SyncScore(gameService, GameService.TotalScoreLeaderboardId, gameSettings.totalScore);
			gameSettings.bestBlockCount = SyncScore(gameService, GameService.BlocksLeaderboardId, gameSettings.bestBlockCount);
			gameSettings.bestLineCount = SyncScore(gameService, GameService.LinesLeaderboardId, gameSettings.bestLineCount);
			GameContext.savegameManager.Save();

			gameService.ReportScores(gameSettings.highScore, gameSettings.totalScore, gameSettings.bestBlockCount, gameSettings.bestLineCount);
		}

		private static int SyncScore(GameService gameService, string leaderboardId, int savedScore)
		{
			int loadedScore;
			if (gameService.GetLoadedScore(leaderboardId, out loadedScore) && loadedScore > savedScore)
			{
				savedScore = loadedScore;
			}
			gameService.LoadScore(leaderboardId);
			return savedScore;
		}

		public static void SetBlockColor(Block block, Skin skin, int multiplier)
		{
			ColorManager colorManager = GameContext.colorManager;
			Color color = colorManager.GetBlockColor(skin, multiplier);
			Color outlineColor = colorManager.GetBlockOutlineColor(skin, multiplier);
			block.SetColor(color, outlineColor, true);
		}

		public static void TweenNextPickUpBlock(GameObject gameObject, Vector3 position, Action onComplete = null)
		{
			LeanTween.move(gameObject, position, NextBlockTweenDuration).setEase(NextBlockTweenType);
		}

		public static void TweenNextPreviewBlock(GameObject gameObject, Vector3 position)
		{
			LeanTween.move(gameObject, position, NextBlockTweenDuration).setEase(NextBlockTweenType);
		}

		/// <summary>
		/// The world point under a screen position, on the z = 0 plane.
		/// </summary>
		public static Vector3 ConvertScreenToWorldPoint(Vector3 screenPosition, Camera camera)
		{
			Vector3 worldPosition = camera.ScreenToWorldPoint(screenPosition);
			worldPosition.z = 0.0f;
			return worldPosition;
		}

		public static void PlayButtonSound()
		{
			PlaySound(SfxId.Button);
		}

		public static void PlayMenuWooshSound()
		{
			PlaySound(SfxId.MenuWoosh);
		}

		private static void PlaySound(SfxId sfxId)
		{
			IMessageDispatcher dispatcher = GameContext.messageDispatcher;
			if (dispatcher != null)
			{
				PlaySoundMessage message = dispatcher.AddMessage<PlaySoundMessage>();
				message.sfxId = sfxId;
			}
		}

		/// <summary>
		/// Decimal digits of the number, 1 for 0; the sign is not counted.
		/// </summary>
		public static int GetDigitCount(int number)
		{
			int count = 1;
			long value = Math.Abs((long)number);
			while (value >= 10)
			{
				value /= 10;
				++count;
			}
			return count;
		}
	}

} // namespace game
