/*
 * Runs the game scene as a deferred state machine and links gameplay messages to saving, sound,
 * analytics, ads and achievements. Awake pulls shared services from game.GameContext and finds
 * scene objects; Start registers every message handler, loads the savegame and requests Init.
 * Handlers never change m_state directly: they set m_nextState, and Update applies the change at
 * the end of the frame, running setup only for Init, GameOver and Result. Init restores a saved
 * session if one exists and then posts StartGameMessage. GameOver adds the finished game to
 * lifetime totals. Result reports both sets of scores. A running session is written to the
 * savegame when focus is lost and when returning to the menu.
 */
using UnityEngine;

/// <summary>
/// One instance drives one game scene; every handler below is registered in Start and removed in
/// OnDestroy.
/// </summary>
public class GameState : MonoBehaviour
{
	// ------------------------------------------
	// State
	// ------------------------------------------

	private enum State
	{
		/// <summary>
		/// The starting value; m_state keeps it until the first Update after Start, and
		/// OnApplicationFocus ignores focus changes while it holds.
		/// </summary>
		Undefined,
		Init,
		Playing,
		Options,
		GameOver,
		Result
	}

	// ------------------------------------------
	// Fields
	// ------------------------------------------

	private Board						m_board;
	private ScoreManager				m_scoreManager;
	private SavegameManager				m_savegameManager;
	private game.IMessageDispatcher		m_messageDispatcher;
	private SfxPlayer					m_sfxPlayer;
	private SfxManager					m_sfxManager;
	private ThemeManager				m_themeManager;
	private AchievementManager			m_achievementManager;
	private UIShopScreen				m_shopScreen;

	/// <summary>
	/// Set only when LoadSession succeeds; HandleStartGameMessage reads it so a restored game gets
	/// no head-start boost.
	/// </summary>
	private bool						m_sessionRestored;

	/// <summary>
	/// m_state is the applied state and m_nextState the requested one; Update copies the request
	/// across, so several requests in one frame leave only the last.
	/// </summary>
	private State						m_state			= State.Undefined;
	private State						m_nextState		= State.Undefined;

	// ------------------------------------------
	// MonoBehaviour
	// ------------------------------------------

	private void Awake()
	{
		// GameContext must be initialized before its members are read below.
		game.GameContext.Initialize();
		game.GameContext.productManager.Initialize();

		m_achievementManager		= game.GameContext.achievementManager;
		m_board						= game.GameContext.board;
		m_messageDispatcher			= game.GameContext.messageDispatcher;
		m_savegameManager			= game.GameContext.savegameManager;
		m_scoreManager				= game.GameContext.scoreManager;
		// SfxManager, SfxPlayer and UIShopScreen come from the loaded scene rather than
		// GameContext, so they are looked up once here.
		m_sfxManager				= GameObject.FindObjectOfType<SfxManager>();
		m_sfxPlayer					= GameObject.FindObjectOfType<SfxPlayer>();
		m_themeManager				= game.GameContext.themeManager;
		m_shopScreen				= GameObject.FindObjectOfType<UIShopScreen>();
	}

	private void Start()
	{
		RegisterMessages();
		// The savegame is loaded here, before the first Update runs SetInitState, which reads
		// gameSettings.
		LoadGame();
		m_nextState = State.Init;
	}

	/// <summary>
	/// After a scene load, fades in using the current skin's fade colour, unless the SceneLoader is
	/// already busy.
	/// </summary>
	private void OnLevelWasLoaded(int level)
	{
		SceneLoader sceneLoader = GameObject.FindObjectOfType<SceneLoader>();
		if (sceneLoader != null)
		{
			if (!sceneLoader.isLoading)
			{
				Theme theme = GetCurrentTheme();
				sceneLoader.fadeInColor = theme.fadeColor;
				sceneLoader.FadeIn();
			}
		}
	}

	private void OnApplicationFocus(bool focusStatus)
	{
		if (m_state == State.Undefined)
			return;

		// Only losing focus saves; SaveSession itself decides whether there is anything worth
		// keeping.
		if (focusStatus == false)
		{
			SaveSession();
		}
	}

	private void OnDestroy()
	{
		DeregisterMessages();
	}

	// ------------------------------------------
	// Update
	// ------------------------------------------

	private void Update()
	{
		switch (m_state)
		{
			case State.Init:
				break;
			case State.Playing:
				// Playing is the only state with per-frame work.
				UpdatePlayingState();
				break;
			case State.Options:
				break;
			case State.GameOver:
				break;
			case State.Result:
				break;
			case State.Undefined:
				break;
		}

		// Checked after the per-state work, so a state requested by a handler takes effect by the
		// end of this frame.
		if (m_state != m_nextState)
			SwitchToNextState(m_nextState);
	}

	// ------------------------------------------
	// Private
	// ------------------------------------------

	private void SwitchToNextState(State nextState)
	{
		// Playing and Options have no setup and fall to the default case; only the state value
		// changes for them.
		switch (nextState)
		{
			case State.Init:
				SetInitState();
				break;
			case State.GameOver:
				SetGameOverState();
				break;
			case State.Result:
				SetResultState();
				break;
			default:
				break;
		}

		// Assigned after the setup call, so setup methods still see the previous state in m_state.
		m_state = nextState;
	}

	/// <summary>
	/// Order matters: settings are broadcast and applied before a saved session is restored, and
	/// StartGameMessage is posted last so the game starts on the final board.
	/// </summary>
	private void SetInitState()
	{
		game.GameHelper.LogScreen(game.EventScreen.Game);
		game.GameHelper.LoadInterstitial();
		game.GameHelper.ShowBanner();

		m_achievementManager.UpdateWelcome();

		// Lets listeners read the loaded settings before the game starts.
		game.SavegameLoadedMessage savegameLoadedMessage = m_messageDispatcher.AddMessage<game.SavegameLoadedMessage>();
		savegameLoadedMessage.gameSettings = m_savegameManager.gameSettings;

		SetSfxVolume(m_savegameManager.gameSettings.soundVolume);
		SetSkin(m_savegameManager.gameSettings.skin);
		SetHandedness(m_savegameManager.gameSettings.handedness);

		if (IsRestorableSessionAvailable())
		{
			// When the board rejects the saved state, the session is cleared and saved so the same
			// broken session is not retried on the next launch.
			if (!LoadSession())
			{
				ClearSessionState();
				SaveGame();
			}
		}

		// HandleStartGameMessage answers this by requesting Playing and, for a fresh game only,
		// possibly a head-start boost.
		m_messageDispatcher.AddMessage<game.StartGameMessage>();
	}

	/// <summary>
	/// Reached from HandleGameOverMessage; the finished game is added to the saved totals here,
	/// before the result screen.
	/// </summary>
	private void SetGameOverState()
	{
		game.GameHelper.LogScreen(game.EventScreen.GameOver);

		UpdatePlayThrough();
	}

	private void SetResultState()
	{
		game.GameHelper.LogScreen(game.EventScreen.Result);

		// By now UpdatePlayThrough has already updated gameSettings, while this class only reads
		// ScoreManager, so the message pairs new and earlier totals. For example, with a
		// ScoreManager high score of 500 and a score of 700, highScore is 700 and prevHighScore
		// 500.
		game.GameSettings gameSettings = m_savegameManager.gameSettings;

		game.ResultMessage resultMessage = m_messageDispatcher.AddMessage<game.ResultMessage>();
		resultMessage.score = m_scoreManager.score;
		resultMessage.highScore = gameSettings.highScore;
		resultMessage.totalScore = gameSettings.totalScore;
		resultMessage.prevHighScore = m_scoreManager.highScore;
		resultMessage.prevTotalScore = m_scoreManager.totalScore;

		// Played when the result state is entered.
		m_sfxPlayer.Play((int)game.SfxId.ResultScreen);
	}

	private void UpdatePlayingState()
	{
	}

	private void ClearSessionState()
	{
		m_savegameManager.gameSettings.ClearSessionState();
	}

	/// <summary>
	/// A saved session needs a loaded savegame and a score above zero; a session saved with score 0
	/// is never restored.
	/// </summary>
	private bool IsRestorableSessionAvailable()
	{
		return m_savegameManager.savegameLoaded && m_savegameManager.gameSettings.session.score > 0;
	}

	private bool LoadSession()
	{
		// Posted before the board check, so a failed restore still sends the message, with success
		// and the other fields left unset here.
		game.RestoreSessionMessage restoreSessionMessage = m_messageDispatcher.AddMessage<game.RestoreSessionMessage>();

		game.GameSettings gameSettings = m_savegameManager.gameSettings;
		// The board state, skin and multiplier go to the board first; the counters are copied only
		// if it accepts them.
		if (m_board.SetBoardState(gameSettings.session.board, gameSettings.skin, gameSettings.session.multiplier))
		{
			restoreSessionMessage.success					= true;
			restoreSessionMessage.score						= gameSettings.session.score;
			restoreSessionMessage.multiplier				= gameSettings.session.multiplier;
			restoreSessionMessage.highScore					= gameSettings.highScore;
			restoreSessionMessage.blocks					= gameSettings.session.blocks;
			restoreSessionMessage.lines						= gameSettings.session.lines;
			restoreSessionMessage.singles					= gameSettings.session.singles;
			restoreSessionMessage.doubles					= gameSettings.session.doubles;
			restoreSessionMessage.triples					= gameSettings.session.triples;
			restoreSessionMessage.quadruples				= gameSettings.session.quadruples;
			restoreSessionMessage.quintuples				= gameSettings.session.quintuples;
			restoreSessionMessage.sextuples					= gameSettings.session.sextuples;
			restoreSessionMessage.boosts					= gameSettings.session.boosts;
			restoreSessionMessage.boostValue				= gameSettings.session.boostValue;
			restoreSessionMessage.boostDegradationSpeed		= gameSettings.session.boostDegradationSpeed;
			restoreSessionMessage.boostDegradationTimer		= gameSettings.session.boostDegradationTimer;
			restoreSessionMessage.boostedAtStart			= gameSettings.session.boostedAtStart;
			restoreSessionMessage.lastMultipliers			= gameSettings.session.lastMultipliers;
			// Order is current block, then the preview block, each a (groupIndex, variationIndex)
			// pair as written by SaveSession.
			restoreSessionMessage.enqueuedBlocks.Add(gameSettings.session.currentBlock);
			restoreSessionMessage.enqueuedBlocks.Add(gameSettings.session.enqueuedBlock);

			game.GameHelper.LogEvent(game.EventCategory.Game, game.EventAction.SessionLoaded);
			// Stops HandleStartGameMessage from granting a second head-start boost to a restored
			// game.
			m_sessionRestored = true;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Writes the running game into gameSettings.session and saves; LoadSession reads the same
	/// fields back.
	/// </summary>
	private void SaveSession()
	{
		// Before the first block is counted there is nothing to keep, so nothing is written.
		if (m_scoreManager.blocks == 0)
			return;

		BlockPickArea	blockPickArea	= GameObject.FindObjectOfType<BlockPickArea>();
		BlockPreview	blockPreview	= GameObject.FindObjectOfType<BlockPreview>();

		// GameOver and Result are never saved, so a finished game cannot come back as a session.
		if (m_state == State.Playing || m_state == State.Options)
		{
			// A session is saved only while a block is waiting in the pick area, because both
			// queued blocks are stored with it.
			if (blockPickArea != null && blockPickArea.currentBlock != null)
			{
				game.GameSettings gameSettings = m_savegameManager.gameSettings;

				gameSettings.session.score						= m_scoreManager.score;
				gameSettings.session.multiplier					= m_scoreManager.multiplier;
				gameSettings.session.blocks						= m_scoreManager.blocks;
				gameSettings.session.lines						= m_scoreManager.lines;
				gameSettings.session.singles					= m_scoreManager.singles;
				gameSettings.session.doubles					= m_scoreManager.doubles;
				gameSettings.session.triples					= m_scoreManager.triples;
				gameSettings.session.quadruples					= m_scoreManager.quadruples;
				gameSettings.session.quintuples					= m_scoreManager.quintuples;
				gameSettings.session.sextuples					= m_scoreManager.sextuples;
				gameSettings.session.boosts						= m_scoreManager.boosts;
				// Boost values come from the boost manager in GameContext; the other counters come
				// from ScoreManager.
				gameSettings.session.boostValue					= game.GameContext.boostManager.boostValue;
				gameSettings.session.boostDegradationSpeed		= game.GameContext.boostManager.boostDegradationSpeed;
				gameSettings.session.boostDegradationTimer		= game.GameContext.boostManager.boostDegradationTimer;
				gameSettings.session.boostedAtStart				= m_scoreManager.boostedAtStart;
				gameSettings.session.lastMultipliers			= m_scoreManager.lastMultipliers;

				// The board is stored as a string and handed back unchanged to Board.SetBoardState
				// when restoring.
				string boardState = m_board.GetBoardState();
				gameSettings.session.board = boardState;

				Block currentBlock = blockPickArea.currentBlock;
				// Blocks are stored by group and variation index only; LoadSession puts this pair
				// first in enqueuedBlocks.
				gameSettings.session.currentBlock = new game.Pair<int, int>(currentBlock.groupIndex, currentBlock.variationIndex);

				Block enqueuedBlock = blockPreview.currentBlock;
				gameSettings.session.enqueuedBlock = new game.Pair<int, int>(enqueuedBlock.groupIndex, enqueuedBlock.variationIndex);

				SaveGame();
				game.GameHelper.LogEvent(game.EventCategory.Game, game.EventAction.SessionSaved);
			}
		}
	}

	/// <summary>
	/// Adds one finished game to the lifetime statistics, drops the session, saves, and then
	/// reports scores and achievements from the saved values.
	/// </summary>
	private void UpdatePlayThrough()
	{
		game.GameSettings gameSettings			= m_savegameManager.gameSettings;

		gameSettings.gameCount					+= 1;
		// The score is compared with ScoreManager's high score, not the saved one; e.g. a score of
		// 700 against 500 stores 700.
		gameSettings.highScore					= Mathf.Max(m_scoreManager.score, m_scoreManager.highScore);
		gameSettings.totalScore					+= m_scoreManager.score;
		// Best counts keep the larger value, while the totals below add this game's counts.
		gameSettings.bestBlockCount				= Mathf.Max(m_scoreManager.blocks, gameSettings.bestBlockCount);
		gameSettings.bestLineCount				= Mathf.Max(m_scoreManager.lines, gameSettings.bestLineCount);
		gameSettings.totalBlocks				+= m_scoreManager.blocks;
		gameSettings.totalLines					+= m_scoreManager.lines;
		gameSettings.singles					+= m_scoreManager.singles;
		gameSettings.doubles					+= m_scoreManager.doubles;
		gameSettings.triples					+= m_scoreManager.triples;
		gameSettings.quadruples					+= m_scoreManager.quadruples;
		gameSettings.quintuples					+= m_scoreManager.quintuples;
		gameSettings.sextuples					+= m_scoreManager.sextuples;
		gameSettings.boosts						+= m_scoreManager.boosts;

		// Cleared before saving so the savegame holds no session for a game that has ended.
		ClearSessionState();
		SaveGame();

		// Sends the saved high and total scores, but this game's block and line counts.
		game.GameContext.gameService.ReportScores(gameSettings.highScore, gameSettings.totalScore, m_scoreManager.blocks, m_scoreManager.lines);

		m_achievementManager.UpdateScore(m_scoreManager.score);
		m_achievementManager.UpdateTotalScore(gameSettings.totalScore);
		// Receives the updated game count together with this game's line count.
		m_achievementManager.UpdatePlayThroughs(gameSettings.gameCount, m_scoreManager.lines);
		m_achievementManager.UpdatePlayCounts();
	}

	/// <summary>
	/// Each message type maps to one handler, and every handler returns true; DeregisterMessages
	/// lists the same types, so both lists must change together.
	/// </summary>
	private void RegisterMessages()
	{
		MessageCenter messageCenter = game.GameContext.messageCenter;
		// Without a MessageCenter no handler is registered, and this object then never reacts to
		// messages.
		if (messageCenter != null)
		{
			messageCenter.Register<game.PlaySoundMessage>						(this,	HandlePlaySoundMessage);
			messageCenter.Register<game.DequeuedBlockMessage>					(this,	HandleDequeuedBlockMessage);
			messageCenter.Register<game.NewHighScoreMessage>					(this,	HandleNewHighScoreMessage);
			messageCenter.Register<game.GameOverMessage>						(this,	HandleGameOverMessage);
			messageCenter.Register<game.GameOverScreenFinishedMessage>			(this,	HandleGameOverScreenFinishedMessage);
			messageCenter.Register<game.OpenOptionsMessage>						(this,	HandleOpenOptionsMessage);
			messageCenter.Register<game.CloseOptionsMessage>					(this,	HandleCloseOptionsMessage);
			messageCenter.Register<game.LoadSceneMessage>						(this,	HandleLoadSceneMessage);
			messageCenter.Register<game.PickUpBlockMessage>						(this,	HandlePickUpBlockMessage);
			messageCenter.Register<game.DropBlockSuccessMessage>				(this,	HandleDropBlockSuccessMessage);
			messageCenter.Register<game.DropBlockFailMessage>					(this,	HandleDropBlockFailMessage);
			messageCenter.Register<game.ChangeSkinMessage>						(this,	HandleChangeSkinMessage);
			messageCenter.Register<game.ChangeSfxVolumeMessage>					(this,	HandleChangeSfxVolumeMessage);
			messageCenter.Register<game.ChangeHandednessMessage>				(this,	HandleChangeHandednessMessage);
			messageCenter.Register<game.ResultScreenFinishedMessage>			(this,	HandleResultScreenFinishedMessage);
			messageCenter.Register<game.ShowLeaderboardsMessage>				(this,	HandleShowLeaderboardsMessage);
			messageCenter.Register<game.ShowAchievementsMessage>				(this,	HandleShowAchievementsMessage);
			messageCenter.Register<game.TouchBeganMessage>						(this,	HandleTouchBeganMessage);
			messageCenter.Register<game.EscapeMessage>							(this,	HandleEscapeMessage);
			messageCenter.Register<game.ShowCopyrightMessage>					(this,	HandleShowCopyrightMessage);
			messageCenter.Register<game.MultiplierUpdatedMessage>				(this,	HandleMultiplierUpdatedMessage);
			messageCenter.Register<game.MultiplierBoostedMessage>				(this,	HandleMultiplierBoostedMessage);
			messageCenter.Register<game.StartGameMessage>						(this,	HandleStartGameMessage);
		}
	}

	private void DeregisterMessages()
	{
		MessageCenter messageCenter = game.GameContext.messageCenter;
		if (messageCenter != null)
		{
			messageCenter.Deregister<game.PlaySoundMessage>						(this);
			messageCenter.Deregister<game.DequeuedBlockMessage>					(this);
			messageCenter.Deregister<game.NewHighScoreMessage>					(this);
			messageCenter.Deregister<game.GameOverMessage>						(this);
			messageCenter.Deregister<game.GameOverScreenFinishedMessage>		(this);
			messageCenter.Deregister<game.OpenOptionsMessage>					(this);
			messageCenter.Deregister<game.CloseOptionsMessage>					(this);
			messageCenter.Deregister<game.LoadSceneMessage>						(this);
			messageCenter.Deregister<game.PickUpBlockMessage>					(this);
			messageCenter.Deregister<game.DropBlockSuccessMessage>				(this);
			messageCenter.Deregister<game.DropBlockFailMessage>					(this);
			messageCenter.Deregister<game.ChangeSkinMessage>					(this);
			messageCenter.Deregister<game.ChangeSfxVolumeMessage>				(this);
			messageCenter.Deregister<game.ChangeHandednessMessage>				(this);
			messageCenter.Deregister<game.ResultScreenFinishedMessage>			(this);
			messageCenter.Deregister<game.ShowLeaderboardsMessage>				(this);
			messageCenter.Deregister<game.ShowAchievementsMessage>				(this);
			messageCenter.Deregister<game.TouchBeganMessage>					(this);
			messageCenter.Deregister<game.EscapeMessage>						(this);
			messageCenter.Deregister<game.ShowCopyrightMessage>					(this);
			messageCenter.Deregister<game.MultiplierUpdatedMessage>				(this);
			messageCenter.Deregister<game.MultiplierBoostedMessage>				(this);
			messageCenter.Deregister<game.StartGameMessage>						(this);
		}
	}

	private void LoadGame()
	{
		m_savegameManager.Load();
	}

	private void SaveGame()
	{
		m_savegameManager.Save();
	}

	private void SetSfxVolume(game.Volume sfxVolume)
	{
		// Only Volume.On gives full volume; any other value mutes sound effects.
		float volume = sfxVolume == game.Volume.On ? 1f : 0f;
		m_sfxManager.volume = volume;

		game.SfxVolumeChangedMessage message = m_messageDispatcher.AddMessage<game.SfxVolumeChangedMessage>();
		message.volume = sfxVolume;

		game.GameHelper.LogEvent(game.EventCategory.Game, sfxVolume == game.Volume.On ? game.EventAction.SfxOn : game.EventAction.SfxOff);
	}

	/// <summary>
	/// Sends the theme and palette for the skin to listeners; saving the skin is left to the
	/// caller.
	/// </summary>
	private void SetSkin(game.Skin skin)
	{
		Theme theme = m_themeManager.GetTheme(skin);

		game.SkinChangedMessage message = m_messageDispatcher.AddMessage<game.SkinChangedMessage>();
		message.skin = skin;
		message.theme = theme;
		message.palette = game.GameContext.colorManager.GetPalette(skin);

		// Only Bright and Dark log an event; any other skin sends the message without one.
		switch (skin)
		{
			case game.Skin.Bright:
				game.GameHelper.LogEvent(game.EventCategory.Game, game.EventAction.SkinBright);
				break;
			case game.Skin.Dark:
				game.GameHelper.LogEvent(game.EventCategory.Game, game.EventAction.SkinDark);
				break;
		}
	}

	private void SetHandedness(game.Handedness handedness)
	{
		game.HandednessChangedMessage message = m_messageDispatcher.AddMessage<game.HandednessChangedMessage>();
		message.handedness = handedness;

		// Any value other than Right is logged as left-handed.
		game.GameHelper.LogEvent(game.EventCategory.Game, handedness == game.Handedness.Right ? game.EventAction.HandednessRight : game.EventAction.HandednessLeft);
	}

	private Theme GetCurrentTheme()
	{
		// Uses the saved skin, so the fade colour follows the last skin written to gameSettings.
		return m_themeManager.GetTheme(m_savegameManager.gameSettings.skin);
	}

	// ------------------------------------------
	// Event handlers
	// ------------------------------------------

	private bool HandleNewHighScoreMessage(game.IMessageProvider provider)
	{
		m_sfxPlayer.Play((int)game.SfxId.HighScore);

		game.GameHelper.LogEvent(game.EventCategory.Game, game.EventAction.HighScore);

		return true;
	}

	private bool HandleGameOverMessage(game.IMessageProvider provider)
	{
		m_sfxPlayer.Play((int)game.SfxId.GameOver);

		// The sound plays at once, but the lifetime statistics update in SetGameOverState only
		// when Update applies this request.
		m_nextState = State.GameOver;

		return true;
	}

	private bool HandleGameOverScreenFinishedMessage(game.IMessageProvider provider)
	{
		// Result follows the game-over screen; SetResultState then posts the ResultMessage.
		m_nextState = State.Result;

		return true;
	}

	private bool HandleDequeuedBlockMessage(game.IMessageProvider provider)
	{
		game.DequeuedBlockMessage message = provider.GetMessage<game.DequeuedBlockMessage>();

		// Game over is detected here: when a newly dequeued block has no room on the board,
		// GameOverMessage is posted instead of the sound.
		if (m_board.TestSpaceForBlock(message.block))
		{
			m_sfxPlayer.Play((int)game.SfxId.BlockWoosh);
		}
		else
		{
			m_messageDispatcher.AddMessage<game.GameOverMessage>();
		}

		return true;
	}

	private bool HandlePlaySoundMessage(game.IMessageProvider provider)
	{
		// The one handler that does nothing when no SfxPlayer was found.
		if (m_sfxPlayer != null)
		{
			game.PlaySoundMessage message = provider.GetMessage<game.PlaySoundMessage>();
			m_sfxPlayer.Play((int)message.sfxId);
		}

		return true;
	}

	private bool HandleOpenOptionsMessage(game.IMessageProvider provider)
	{
		// Options has no setup step; while it holds, SaveSession still saves and touches outside
		// UI close it.
		m_nextState = State.Options;
		
		return true;
	}

	private bool HandleCloseOptionsMessage(game.IMessageProvider provider)
	{
		m_nextState = State.Playing;

		return true;
	}

	private bool HandleLoadSceneMessage(game.IMessageProvider provider)
	{
		// Menu saves the running session and hides the banner; Game clears the session so the new
		// scene starts fresh. Every scene type is then saved.
		game.SceneType scene = provider.GetMessage<game.LoadSceneMessage>().scene;

		switch (scene)
		{
			case game.SceneType.Menu:
				SaveSession();
				game.GameHelper.HideBanner();
				// An interstitial is shown only when leaving from the options screen with a score
				// above zero.
				if (m_state == State.Options && m_scoreManager.score > 0)
				{
					game.GameHelper.ShowInterstitial();
				}
				break;
			case game.SceneType.Game:
				ClearSessionState();
				break;
			default:
				break;
		}

		SaveGame();

		string sceneName = game.GameHelper.GetSceneName(scene);

		SceneLoader sceneLoader = GameObject.FindObjectOfType<SceneLoader>();
		if (sceneLoader != null)
		{
			// A request made while the loader is busy is ignored, though the savegame has already
			// been written above.
			if (!sceneLoader.isLoading)
			{
				Theme theme = GetCurrentTheme();
				sceneLoader.fadeOutColor = theme.fadeColor;
				sceneLoader.Load(sceneName);
			}
		}

		return true;
	}

	private bool HandlePickUpBlockMessage(game.IMessageProvider provider)
	{
		m_sfxPlayer.Play((int)game.SfxId.Pickup);
		return true;
	}

	private bool HandleDropBlockSuccessMessage(game.IMessageProvider provider)
	{
		game.DropBlockSuccessMessage message = provider.GetMessage<game.DropBlockSuccessMessage>();

		m_sfxPlayer.Play((int)game.SfxId.DropSuccess);
		// ClearLine plays in addition to DropSuccess when lines were cleared.
		if (message.numClearedLines > 0)
		{
			m_sfxPlayer.Play((int)game.SfxId.ClearLine);
		}

		// Achievements update when at least one line was cleared in either direction.
		if (message.numHorizontalLines > 0 || message.numVerticalLines > 0)
		{
			m_achievementManager.UpdateClearedLines(message.numHorizontalLines, message.numVerticalLines);
		}

		return true;
	}

	private bool HandleDropBlockFailMessage(game.IMessageProvider provider)
	{
		m_sfxPlayer.Play((int)game.SfxId.DropFail);
		return true;
	}

	private bool HandleChangeSkinMessage(game.IMessageProvider provider)
	{
		game.Skin skin = provider.GetMessage<game.ChangeSkinMessage>().skin;

		// Applied first, then stored and saved, so the new skin survives a restart.
		SetSkin(skin);

		m_savegameManager.gameSettings.skin = skin;
		SaveGame();

		return true;
	}

	private bool HandleChangeSfxVolumeMessage(game.IMessageProvider provider)
	{
		game.Volume volume = provider.GetMessage<game.ChangeSfxVolumeMessage>().volume;

		SetSfxVolume(volume);

		m_savegameManager.gameSettings.soundVolume = volume;
		SaveGame();

		return true;
	}

	private bool HandleChangeHandednessMessage(game.IMessageProvider provider)
	{
		game.Handedness handedness = provider.GetMessage<game.ChangeHandednessMessage>().handedness;

		// Unlike SetHandedness, this path logs no analytics event; it saves and then broadcasts
		// the change.
		m_savegameManager.gameSettings.handedness = handedness;
		SaveGame();

		game.HandednessChangedMessage message = m_messageDispatcher.AddMessage<game.HandednessChangedMessage>();
		message.handedness = handedness;

		return true;
	}

	private bool HandleResultScreenFinishedMessage(game.IMessageProvider provider)
	{
		// An interstitial is shown each time the result screen finishes.
		game.GameHelper.ShowInterstitial();
		return true;
	}

	private bool HandleShowAchievementsMessage(game.IMessageProvider provider)
	{
		game.GameHelper.LogEvent(game.EventCategory.Button, game.EventAction.Achievements);

		// Sign-in runs before the achievements screen opens.
		game.GameContext.gameService.SignIn(false);
		game.GameContext.gameService.ShowAchievements();

		return true;
	}

	private bool HandleShowLeaderboardsMessage(game.IMessageProvider provider)
	{
		game.GameHelper.LogEvent(game.EventCategory.Button, game.EventAction.Leaderboards);

		game.GameContext.gameService.SignIn(false);
		// Scores are synced before the leaderboards are shown so they include the latest values.
		game.GameHelper.SyncScoresWithGameService();
		game.GameContext.gameService.ShowLeaderboards();

		return true;
	}

	private bool HandleTouchBeganMessage(game.IMessageProvider provider)
	{
		// Only in Options: a touch outside any UI object closes options, which in turn requests
		// Playing.
		if (m_state == State.Options)
		{
			game.TouchBeganMessage message = provider.GetMessage<game.TouchBeganMessage>();
			if (!message.isPointerOverUIObject)
			{
				m_messageDispatcher.AddMessage<game.CloseOptionsMessage>();
			}
		}

		return true;
	}

	private bool HandleEscapeMessage(game.IMessageProvider provider)
	{
		// Escape is handled in order: close the shop if open, else close options, else return to
		// the menu.
		if (m_shopScreen.isActive)
		{
			m_messageDispatcher.AddMessage<game.CloseShopMessage>();
		}
		else if (m_state == State.Options)
		{
			m_messageDispatcher.AddMessage<game.CloseOptionsMessage>();
		}
		else
		{
			game.LoadSceneMessage message = game.GameContext.messageDispatcher.AddMessage<game.LoadSceneMessage>();
			message.scene = game.SceneType.Menu;
		}

		return true;
	}

	private bool HandleShowCopyrightMessage(game.IMessageProvider provider)
	{
		m_achievementManager.UpdateSecret(game.AchievementName.SecretCopyright);
		game.GameHelper.LogEvent(game.EventCategory.Game, game.EventAction.Copyright);

		return true;
	}

	private bool HandleMultiplierUpdatedMessage(game.IMessageProvider provider)
	{
		game.MultiplierUpdatedMessage message = provider.GetMessage<game.MultiplierUpdatedMessage>();

		// Achievement counters are always refreshed from ScoreManager, whatever the new multiplier
		// is.
		m_achievementManager.UpdateMultipliers(
			m_scoreManager.singles,
			m_scoreManager.doubles,
			m_scoreManager.triples,
			m_scoreManager.quadruples,
			m_scoreManager.quintuples,
			m_scoreManager.sextuples);

		m_achievementManager.UpdateStraights(m_scoreManager.lastMultipliers);

		// 7 is the value this handler ties to boosts: lines cleared while the previous multiplier
		// was 7 count toward boost-line achievements.
		if (message.lastMultiplier == 7)
		{
			m_achievementManager.UpdateBoostLines(message.numClearedLines);
		}
		
		if (message.newMultiplier == 7)
		{
			m_achievementManager.UpdateBoost(m_scoreManager.boosts);
		}

		// Values outside 1 to 7 log nothing.
		switch (message.newMultiplier)
		{
			case 1:
				game.GameHelper.LogEvent(game.EventCategory.Game, game.EventAction.Clear1x);
				break;
			case 2:
				game.GameHelper.LogEvent(game.EventCategory.Game, game.EventAction.Clear2x);
				break;
			case 3:
				game.GameHelper.LogEvent(game.EventCategory.Game, game.EventAction.Clear3x);
				break;
			case 4:
				game.GameHelper.LogEvent(game.EventCategory.Game, game.EventAction.Clear4x);
				break;
			case 5:
				game.GameHelper.LogEvent(game.EventCategory.Game, game.EventAction.Clear5x);
				break;
			case 6:
				game.GameHelper.LogEvent(game.EventCategory.Game, game.EventAction.Clear6x);
				break;
			case 7:
				// A multiplier of 7 logs Boost only when the message does not mark it as a boosted
				// multiplier.
				if (!message.isBoostedMultiplier)
				{
					game.GameHelper.LogEvent(game.EventCategory.Game, game.EventAction.Boost);
				}
				break;
		}

		return true;
	}

	private bool HandleMultiplierBoostedMessage(game.IMessageProvider provider)
	{
		m_sfxPlayer.Play((int)game.SfxId.Boost);
		return true;
	}

	private bool HandleStartGameMessage(game.IMessageProvider provider)
	{
		// A fresh game gets a head-start boost only when the boost setting is on and the
		// MultiplierBoost product is owned; the result is logged either way.
		if (!m_sessionRestored)
		{
			bool boostActive = m_savegameManager.gameSettings.boostEnabled && game.GameHelper.OwnsProduct(game.ProductType.MultiplierBoost);
			if (boostActive)
			{
				game.BoostMultiplierMessage boostMultiplierMessage = m_messageDispatcher.AddMessage<game.BoostMultiplierMessage>();
				boostMultiplierMessage.headStartBoost = true;
			}

			game.GameHelper.LogEvent(game.EventCategory.Game, boostActive ? game.EventAction.HeadStartBoostActive : game.EventAction.HeadStartBoostInactive);
		}

		// Both fresh and restored games move to Playing here.
		m_nextState = State.Playing;

		return true;
	}

}
