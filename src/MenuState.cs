/*
 * Runs the menu scene. Awake initializes the shared GameContext, caches its managers and the
 * scene's sound and screen objects, and loads the savegame. Start then registers the message
 * handlers and sends out the saved volume and skin. The handlers react to menu messages: they play
 * sounds, load scenes behind a fade in the theme's color, store setting changes, open game-service
 * screens, open URLs, or quit. Every setting change follows the same order: apply it, write the
 * new value into the savegame settings, then save.
 */
using UnityEngine;
using game;

public class MenuState : MonoBehaviour 
{
    private IMessageDispatcher m_messageDispatcher;
    private SavegameManager m_savegameManager;
    /// <summary>
    /// m_sfxPlayer plays single effects by index, while m_sfxManager holds the overall effect
    /// volume that SetSfxVolume sets.
    /// </summary>
    private SfxPlayer m_sfxPlayer;
    private SfxManager m_sfxManager;
    private ThemeManager m_themeManager;
    private UIShopScreen m_shopScreen;
    private UICreditsScreen m_creditsScreen;

    /// <summary>
    /// Unity runs every Awake before any Start, so the savegame loaded here is ready when Start
    /// reads gameSettings. GameContext.Initialize has to run before any GameContext member is read.
    /// </summary>
    void Awake()
    {
        GameContext.Initialize();
        GameContext.productManager.Initialize();

        m_messageDispatcher = GameContext.messageDispatcher;
        m_savegameManager = GameContext.savegameManager;
        m_themeManager = GameContext.themeManager;
        // FindObjectOfType returns null when the scene has no active object of that type;
        // HandlePlaySoundMessage checks m_sfxPlayer for that case.
        m_sfxPlayer = FindObjectOfType<SfxPlayer>();
        m_sfxManager = FindObjectOfType<SfxManager>();
        m_shopScreen = FindObjectOfType<UIShopScreen>();
        m_creditsScreen = FindObjectOfType<UICreditsScreen>();

        LoadGame();
    }

    void Start()
    {
        RegisterMessages();

        // Apply game settings.
        GameSettings gameSettings = m_savegameManager.gameSettings;
        // Broadcasts the stored volume and skin so listeners start with the saved values. Nothing
        // is saved here, because the values came from the savegame.
        SetSfxVolume(gameSettings.soundVolume);
        SetSkin(gameSettings.skin);

        // Hide banners
        GameHelper.HideBanner();

        // Send log message
        GameHelper.LogScreen(EventScreen.Menu);
    }

    /// <summary>
    /// Unity calls this after a scene load. The fade-in uses the current skin's theme color, and it
    /// is skipped when there is no SceneLoader or when one is still loading.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        SceneLoader sceneLoader = FindObjectOfType<SceneLoader>();
        if (sceneLoader != null && sceneLoader.isLoading == false) {
            Theme currentTheme = GetCurrentTheme();
            sceneLoader.fadeInColor = currentTheme.fadeColor;
            sceneLoader.FadeIn();            
        }
    }

    private void RegisterMessages()
    {
        // If there is no message center, registration is skipped silently and none of the handlers
        // below will run.
        MessageCenter messageCenter = GameContext.messageCenter;
        if (messageCenter != null) {
            messageCenter.Register<PlaySoundMessage>(this, HandlePlaySoundMessage);
            messageCenter.Register<LoadSceneMessage>(this, HandleLoadSceneMessage);
            messageCenter.Register<ChangeSkinMessage>(this, HandleChangeSkinMessage);
            messageCenter.Register<ChangeSfxVolumeMessage>(this, HandleChangeSfxVolumeMessage);
            messageCenter.Register<ShowAchievementsMessage>(this, HandleShowAchievementsMessage);
            messageCenter.Register<ShowLeaderboardsMessage>(this, HandleShowLeaderboardsMessage);            
            messageCenter.Register<OpenUrlMessage>(this, HandleOpenUrlMessage);
            messageCenter.Register<EscapeMessage>(this, HandleEscapeMessage);
        }
    }

    /// <summary>
    /// Mirrors RegisterMessages type by type, so a message type added there needs a matching
    /// Deregister call here.
    /// </summary>
    private void DeregisterMessages()
    {
        MessageCenter messageCenter = GameContext.messageCenter;
        if (messageCenter != null) {
            messageCenter.Deregister<PlaySoundMessage>(this);
            messageCenter.Deregister<LoadSceneMessage>(this);
            messageCenter.Deregister<ChangeSkinMessage>(this);
            messageCenter.Deregister<ChangeSfxVolumeMessage>(this);
            messageCenter.Deregister<ShowAchievementsMessage>(this);
            messageCenter.Deregister<ShowLeaderboardsMessage>(this);
            messageCenter.Deregister<OpenUrlMessage>(this);
            messageCenter.Deregister<EscapeMessage>(this);
        }
    }

    /// <summary>
    /// With no savegame manager, loading is skipped, but Start still reads gameSettings from
    /// m_savegameManager.
    /// </summary>
    private void LoadGame()
    {
        if (m_savegameManager != null) {
            m_savegameManager.Load();
        }
    }

    private void SaveGame()
    {
        if (m_savegameManager != null) {
            m_savegameManager.Save();
        }
    }

    private void SetSfxVolume(Volume sfxVolume)
    {
        // Volume.On maps to 1 and every other Volume value maps to 0; for example, Off gives 0.
        // The message that follows carries the enum, not the float.
        float volume = sfxVolume == Volume.On ? 1f : 0f;
        m_sfxManager.volume = volume;
        SfxVolumeChangedMessage message = m_messageDispatcher.AddMessage<SfxVolumeChangedMessage>();
        message.volume = sfxVolume;
    }

    private void SetSkin(Skin skin)
    {
        // AddMessage returns the message object, and its fields are filled in afterwards. The
        // theme is looked up from ThemeManager for the given skin.
        SkinChangedMessage message = m_messageDispatcher.AddMessage<SkinChangedMessage>();
        message.skin = skin;
        message.theme = m_themeManager.GetTheme(skin);
    }

    /// <summary>
    /// Reads the skin from the saved settings, so once HandleChangeSkinMessage has stored a new
    /// skin, the next fade uses the new theme.
    /// </summary>
    private Theme GetCurrentTheme()
    {
        return m_themeManager.GetTheme(m_savegameManager.gameSettings.skin);
    }
    
    private bool HandlePlaySoundMessage(IMessageProvider provider)
    {
        if (m_sfxPlayer != null) {
            var message = provider.GetMessage<PlaySoundMessage>();
            // The SfxId enum is cast to an int, which is the index SfxPlayer.Play receives.
            m_sfxPlayer.Play((int)message.sfxId);
        }
        return true;
    }

    /// <summary>
    /// GameHelper turns the SceneType into a scene name. A request that arrives while a load is
    /// already running is dropped, and the fade-out color comes from the current theme.
    /// </summary>
    private bool HandleLoadSceneMessage(IMessageProvider provider)
    {
        LoadSceneMessage message = provider.GetMessage<LoadSceneMessage>();
        string sceneName = GameHelper.GetSceneName(message.scene);

        SceneLoader sceneLoader = FindObjectOfType<SceneLoader>();
        if (sceneLoader != null && sceneLoader.isLoading == false) {
            Theme currentTheme = GetCurrentTheme();
            sceneLoader.fadeOutColor = currentTheme.fadeColor;
            sceneLoader.Load(sceneName);
        }

        return true;
    }

    private bool HandleChangeSkinMessage(IMessageProvider provider)
    {
        // The skin is applied first, then stored in the settings, and the whole savegame is
        // written on every change.
        Skin newSkin = provider.GetMessage<ChangeSkinMessage>().skin;
        SetSkin(newSkin);

        m_savegameManager.gameSettings.skin = newSkin;
        SaveGame();

        return true;
    }

    private bool HandleChangeSfxVolumeMessage(IMessageProvider provider)
    {
        Volume newSfxVolume = provider.GetMessage<ChangeSfxVolumeMessage>().volume;
        // Same order as the skin change: apply through SetSfxVolume, store soundVolume, save.
        SetSfxVolume(newSfxVolume);

        m_savegameManager.gameSettings.soundVolume = newSfxVolume;
        SaveGame();

        return true;
    }

    private bool HandleShowAchievementsMessage(IMessageProvider provider)
    {
        GameHelper.LogEvent(EventCategory.Button, EventAction.Achievements);
        IGameService gameService = GameContext.gameService;
        // Asks for interactive sign-in and then opens the screen straight away, without waiting
        // for the sign-in result. With GooglePlayService, SignIn does nothing once a license check
        // has failed.
        gameService.SignIn(false);
        gameService.ShowAchievements();
        return true;
    }

    private bool HandleShowLeaderboardsMessage(IMessageProvider provider)
    {
        GameHelper.LogEvent(EventCategory.Button, EventAction.Leaderboards);
        IGameService gameService = GameContext.gameService;
        gameService.SignIn(false);
        // Scores are synced after sign-in is requested and before the leaderboards are shown.
        GameHelper.SyncScoresWithGameService();
        gameService.ShowLeaderboards();
        return true;
    }

    private bool HandleOpenUrlMessage(IMessageProvider provider)
    {
        string url = provider.GetMessage<OpenUrlMessage>().url;
        // A null or empty URL is ignored, and the handler still returns true.
        if (string.IsNullOrEmpty(url) == false) {
            Application.OpenURL(url);
        }
        return true;
    }

    private bool HandleEscapeMessage(IMessageProvider provider)
    {
        // Escape quits the application only when neither the shop screen nor the credits screen is
        // active; otherwise this handler does nothing.
        if (m_shopScreen.isActive == false &&
            m_creditsScreen.isActive == false) {
            Application.Quit();
        }
        return true;
    }
}
