/*
 * Button handlers that mostly turn a press into a message on the game's dispatcher and then play
 * the button sound. Play, Retry and Restart all request the Game scene, and Restart also logs an
 * event. The sound, skin and handedness buttons post the opposite of the current setting instead
 * of changing settings themselves. The link buttons log an event and post an OpenUrlMessage with a
 * constant address.
 */
using game;

public class UIButton : UnityEngine.MonoBehaviour
{
    #region Home Methods

	public void OnHomeButtonPressed()
	{
		// Home is the only button here that requests the Menu scene; the scene is set on the
		// message object AddMessage returns.
		LoadSceneMessage message = messageDispatcher.AddMessage<LoadSceneMessage>();
		message.scene = SceneType.Menu;

		GameHelper.PlayButtonSound();
	}

	#endregion
    #region Game Methods

	public void OnPlayButtonPressed()
	{
		LoadSceneMessage message = messageDispatcher.AddMessage<LoadSceneMessage>();
		message.scene = SceneType.Game;
		
		GameHelper.PlayButtonSound();
	}

	public void OnRetryButtonPressed()
	{
		LoadSceneMessage message = messageDispatcher.AddMessage<LoadSceneMessage>();
		message.scene = SceneType.Game;
		
		GameHelper.PlayButtonSound();
	}

	public void OnRestartButtonPressed()
	{
		// Restart is logged before the scene request is posted; Play and Retry post the same
		// request without logging.
		GameHelper.LogEvent(EventCategory.Button, EventAction.Restart);

		LoadSceneMessage message = messageDispatcher.AddMessage<LoadSceneMessage>();
		message.scene = SceneType.Game;
		
		GameHelper.PlayButtonSound();
	}

	public void OnLeaderboardsButtonPressed()
	{
		// These messages carry no data, so the returned object is not used.
		messageDispatcher.AddMessage<ShowLeaderboardsMessage>();
		
		GameHelper.PlayButtonSound();
	}

	public void OnAchievementsButtonPressed()
	{
		messageDispatcher.AddMessage<ShowAchievementsMessage>();
		
		GameHelper.PlayButtonSound();
	}

	public void OnOptionsButtonPressed()
	{
		messageDispatcher.AddMessage<OpenOptionsMessage>();

		GameHelper.PlayButtonSound();
	}

	#endregion
	#region Settings Methods

	public void OnSoundButtonPressed()
	{
		GameSettings gameSettings = GameContext.gameSettings;
		// Any volume other than On becomes On, and only On becomes Off.
		Volume newVolume = gameSettings.soundVolume == Volume.On ? Volume.Off : Volume.On;

		ChangeSfxVolumeMessage message = messageDispatcher.AddMessage<ChangeSfxVolumeMessage>();
		message.volume = newVolume;
		
		GameHelper.PlayButtonSound();
	}

	public void OnSkinButtonPressed()
	{
		ChangeSkinMessage message = messageDispatcher.AddMessage<ChangeSkinMessage>();

		Skin skin = GameContext.gameSettings.skin;
		// Any skin other than Bright switches to Bright.
		message.skin = skin == Skin.Bright ? Skin.Dark : Skin.Bright;
		
		GameHelper.PlayButtonSound();
	}

	public void OnHandednessButtonPressed()
	{
		ChangeHandednessMessage message = messageDispatcher.AddMessage<ChangeHandednessMessage>();

		Handedness handedness = GameContext.gameSettings.handedness;
		// Any handedness other than Right switches to Right.
		message.handedness = handedness == Handedness.Right ? Handedness.Left : Handedness.Right;
		
		GameHelper.PlayButtonSound();
	}

	public void OnOpenCreditsButtonPressed()
	{
		messageDispatcher.AddMessage<OpenCreditsMessage>();
		
		GameHelper.PlayButtonSound();
	}

	public void OnCloseCreditsButtonPressed()
	{
		messageDispatcher.AddMessage<CloseCreditsMessage>();
		
		GameHelper.PlayButtonSound();
	}

	public void OnHomepageButtonPressed()
	{
		// The homepage and privacy policy buttons log the same Website action, so the log does not
		// say which link was opened.
		GameHelper.LogEvent(EventCategory.Button, EventAction.Website);

		OpenUrlMessage message = messageDispatcher.AddMessage<OpenUrlMessage>();
		message.url = Constants.homepageUrl;
		
		GameHelper.PlayButtonSound();
	}

	public void OnPrivacyPolicyButtonPressed()
	{
		GameHelper.LogEvent(EventCategory.Button, EventAction.Website);

		OpenUrlMessage message = messageDispatcher.AddMessage<OpenUrlMessage>();
		message.url = Constants.privacyPolicyUrl;
		
		GameHelper.PlayButtonSound();
	}

	#endregion
	#region Shop Methods

	public void OnOpenShopButtonPressed()
	{
		messageDispatcher.AddMessage<OpenShopMessage>();

		GameHelper.PlayButtonSound();
	}

	public void OnCloseShopButtonPressed()
	{
		messageDispatcher.AddMessage<CloseShopMessage>();

		GameHelper.PlayButtonSound();
	}

	#endregion
	#region Social Media Methods

	public void OnRatingButtonPressed()
	{
		GameHelper.LogEvent(EventCategory.Button, EventAction.Rating);

		OpenUrlMessage message = messageDispatcher.AddMessage<OpenUrlMessage>();
		// The rating button opens the store address and logs a Rating action.
		message.url = Constants.storeUrl;
		
		GameHelper.PlayButtonSound();
	}

	public void OnFacebookButtonPressed()
	{
		GameHelper.LogEvent(EventCategory.Button, EventAction.Facebook);

		OpenUrlMessage message = messageDispatcher.AddMessage<OpenUrlMessage>();
		message.url = Constants.facebookUrl;
		
		GameHelper.PlayButtonSound();
	}

	public void OnTwitterButtonPressed()
	{
		GameHelper.LogEvent(EventCategory.Button, EventAction.Twitter);

		OpenUrlMessage message = messageDispatcher.AddMessage<OpenUrlMessage>();
		message.url = Constants.twitterUrl;
		
		GameHelper.PlayButtonSound();
	}

	#endregion
	#region Properties

	/// <summary>
	/// Read from GameContext on every access instead of being cached, so each press uses whichever
	/// dispatcher GameContext holds at that moment.
	/// </summary>
	IMessageDispatcher messageDispatcher { get { return GameContext.messageDispatcher; } }

    #endregion
}
