using System.Collections.Generic;

namespace game
{
	/// <summary>
	/// The unfinished round, saved so it can be resumed. An empty board or a score of 0 means there is
	/// no session.
	/// </summary>
	public class GameSession
	{
		public int score;
		public int multiplier = 1;
		public int blocks;
		public int lines;
		public int singles;
		public int doubles;
		public int triples;
		public int quadruples;
		public int quintuples;
		public int sextuples;
		public int boosts;
		public float boostValue;
		public float boostDegradationSpeed;
		public float boostDegradationTimer;
		public bool boostedAtStart;
		public List<int> lastMultipliers = new List<int>();
		public string board = string.Empty;
		public Pair<int, int> currentBlock = new Pair<int, int>();
		public Pair<int, int> enqueuedBlock = new Pair<int, int>();
	}

	/// <summary>
	/// Everything the savegame keeps: options, bests and totals, owned products and the session.
	/// </summary>
	public class GameSettings
	{
		public Skin skin;
		public Volume soundVolume;
		public Handedness handedness;
		public bool boostEnabled;

		public int gameCount;
		public int highScore;
		public int totalScore;
		public int bestBlockCount;
		public int bestLineCount;
		public int totalBlocks;
		public int totalLines;
		public int singles;
		public int doubles;
		public int triples;
		public int quadruples;
		public int quintuples;
		public int sextuples;
		public int boosts;

		public List<ProductType> products = new List<ProductType>();

		public GameSession session = new GameSession();

		public GameSettings()
		{
			Reset();
		}

		/// <summary>
		/// Back to the defaults of a new install.
		/// </summary>
		public void Reset()
		{
			skin = Skin.Bright;
			soundVolume = Volume.On;
			handedness = Handedness.Right;
			boostEnabled = false;

			gameCount = 0;
			highScore = 0;
			totalScore = 0;
			bestBlockCount = 0;
			bestLineCount = 0;
			totalBlocks = 0;
			totalLines = 0;
			singles = 0;
			doubles = 0;
			triples = 0;
			quadruples = 0;
			quintuples = 0;
			sextuples = 0;
			boosts = 0;

			products.Clear();

			ClearSessionState();
		}

		public void ClearSessionState()
		{
			session = new GameSession();
		}
	}

} // namespace game
