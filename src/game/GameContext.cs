using UnityEngine;

namespace game
{
	/// <summary>
	/// Single access point to the scene's managers and the persistent core objects. Every property
	/// looks the object up the first time it is read and keeps it until that object is destroyed,
	/// so a read from any Awake finds the current scene's object.
	/// </summary>
	public static class GameContext
	{
		static MessageCenter			s_messageCenter;
		static SavegameManager			s_savegameManager;
		static ThemeManager				s_themeManager;
		static ColorManager				s_colorManager;
		static ScoreManager				s_scoreManager;
		static BoostManager				s_boostManager;
		static Board					s_board;
		static BlockManager				s_blockManager;
		static CameraController			s_cameraController;
		static Cheatsheet				s_cheatsheet;
		static Prefabs					s_prefabs;
		static AchievementManager		s_achievementManager;
		static ProductManager			s_productManager;
		static GameService				s_gameService;
		static AdManager				s_adManager;

		/// <summary>
		/// Forgets every object found so far; the next reads look them up in the loaded scenes.
		/// Safe to call from every scene.
		/// </summary>
		public static void Initialize()
		{
			s_messageCenter = null;
			s_savegameManager = null;
			s_themeManager = null;
			s_colorManager = null;
			s_scoreManager = null;
			s_boostManager = null;
			s_board = null;
			s_blockManager = null;
			s_cameraController = null;
			s_cheatsheet = null;
			s_prefabs = null;
			s_achievementManager = null;
			s_productManager = null;
			s_gameService = null;
			s_adManager = null;
		}

		public static MessageCenter messageCenter { get { return Find(ref s_messageCenter); } }
		public static IMessageDispatcher messageDispatcher { get { return messageCenter; } }
		public static SavegameManager savegameManager { get { return Find(ref s_savegameManager); } }

		public static GameSettings gameSettings
		{
			get
			{
				SavegameManager manager = savegameManager;
				return manager != null ? manager.gameSettings : null;
			}
		}

		public static ThemeManager themeManager { get { return Find(ref s_themeManager); } }
		public static ColorManager colorManager { get { return Find(ref s_colorManager); } }
		public static ScoreManager scoreManager { get { return Find(ref s_scoreManager); } }
		public static BoostManager boostManager { get { return Find(ref s_boostManager); } }
		public static Board board { get { return Find(ref s_board); } }
		public static BlockManager blockManager { get { return Find(ref s_blockManager); } }
		public static CameraController cameraController { get { return Find(ref s_cameraController); } }
		public static Cheatsheet cheatsheet { get { return Find(ref s_cheatsheet); } }
		public static Prefabs prefabs { get { return Find(ref s_prefabs); } }
		public static AchievementManager achievementManager { get { return Find(ref s_achievementManager); } }
		public static ProductManager productManager { get { return Find(ref s_productManager); } }
		public static GameService gameService { get { return Find(ref s_gameService); } }
		public static AdManager adManager { get { return Find(ref s_adManager); } }

		static T Find<T>(ref T cached) where T : Object
		{
			if (cached == null)
			{
				cached = Object.FindObjectOfType<T>();
			}
			return cached;
		}
	}

} // namespace game
