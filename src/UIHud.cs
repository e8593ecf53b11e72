/*
 * Keeps the HUD labels in step with messages. A loaded savegame resets the score, the best and the
 * multiplier, and a restored session refills them. Score and multiplier updates rewrite their
 * labels, and a skin change recolours everything. The announcement flag is shared by the load,
 * restore and score handlers and limits NewHighScoreMessage to one per round.
 */
using game;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The round's score, the saved best and the multiplier, in the theme's colours. Announces a new
/// high score once a round, when the score first passes the saved best.
/// </summary>
public class UIHud : MonoBehaviour
{
	#region Public Fields

	public Text scoreLabel;
	public Text highScoreLabel;
	public Text multiplierCaption;
	public Text multiplierLabel;
	public Image multiplierIcon;
	public UIBoostBar boostBar;

	#endregion
	#region Private Fields

	/// <summary>
	/// Cleared on savegame load, taken from a restored session, and set when the announcement is
	/// posted.
	/// </summary>
	bool m_newHighScoreAnnounced;

	#endregion
	#region MonoBehaviour Methods

	void Start()
	{
		RegisterMessages();
	}

	#endregion
	#region Private Methods

	void RegisterMessages()
	{
		MessageCenter messageCenter = GameContext.messageCenter;
		if (messageCenter != null)
		{
			// All five handlers share this owner, so the center drops all of them once the HUD is
			// destroyed.
			messageCenter.Register<SavegameLoadedMessage>(this, HandleSavegameLoadedMessage);
			messageCenter.Register<RestoreSessionMessage>(this, HandleRestoreSessionMessage);
			messageCenter.Register<ScoreUpdatedMessage>(this, HandleScoreUpdatedMessage);
			messageCenter.Register<MultiplierUpdatedMessage>(this, HandleMultiplierUpdatedMessage);
			messageCenter.Register<SkinChangedMessage>(this, HandleSkinChangedMessage);
		}
	}

	void DeregisterMessages()
	{
		MessageCenter messageCenter = GameContext.messageCenter;
		if (messageCenter != null)
		{
			messageCenter.Deregister<SavegameLoadedMessage>(this);
			messageCenter.Deregister<RestoreSessionMessage>(this);
			messageCenter.Deregister<ScoreUpdatedMessage>(this);
			messageCenter.Deregister<MultiplierUpdatedMessage>(this);
			messageCenter.Deregister<SkinChangedMessage>(this);
		}
	}

	void SetScore(int score)
	{
		scoreLabel.text = score.ToString();
	}

	void SetMultiplier(int multiplier)
	{
		Skin skin = GameContext.gameSettings.skin;
		ColorManager colorManager = GameContext.colorManager;

		// A multiplier of 3 shows as "x3"; the text and icon colours are looked up by skin and
		// multiplier.
		multiplierLabel.text = "x" + multiplier;
		multiplierLabel.color = colorManager.GetIconTextColor(skin, multiplier);
		multiplierIcon.color = colorManager.GetBlockColor(skin, multiplier);
	}

	#endregion
	#region Message Handlers

	bool HandleSavegameLoadedMessage(IMessageProvider provider)
	{
		GameSettings gameSettings = provider.GetMessage<SavegameLoadedMessage>().gameSettings;

		// This shows the saved best, and nothing here raises it while the round passes it.
		highScoreLabel.text = gameSettings.highScore.ToString();
		SetScore(0);
		SetMultiplier(1);
		m_newHighScoreAnnounced = false;

		return true;
	}

	/// <summary>
	/// A restored round that is already past the best has had its announcement.
	/// </summary>
	bool HandleRestoreSessionMessage(IMessageProvider provider)
	{
		RestoreSessionMessage message = provider.GetMessage<RestoreSessionMessage>();
		if (message.success)
		{
			SetScore(message.score);
			SetMultiplier(message.multiplier);
			// Strictly greater: a score of 1200 against a best of 1000 sets the flag, while a
			// score equal to the best leaves it clear so a later update can still announce.
			m_newHighScoreAnnounced = message.score > message.highScore;
		}

		return true;
	}

	bool HandleScoreUpdatedMessage(IMessageProvider provider)
	{
		SetScore(provider.GetMessage<ScoreUpdatedMessage>().newScore);

		// The score manager decides whether the score beats the best; this class never compares
		// the numbers itself.
		if (!m_newHighScoreAnnounced && GameContext.scoreManager.isNewHighScore)
		{
			m_newHighScoreAnnounced = true;
			GameContext.messageDispatcher.AddMessage<NewHighScoreMessage>();
		}

		return true;
	}

	bool HandleMultiplierUpdatedMessage(IMessageProvider provider)
	{
		SetMultiplier(provider.GetMessage<MultiplierUpdatedMessage>().newMultiplier);
		return true;
	}

	bool HandleSkinChangedMessage(IMessageProvider provider)
	{
		SkinChangedMessage message = provider.GetMessage<SkinChangedMessage>();
		Theme theme = message.theme;

		scoreLabel.color = theme.scoreFontColor;
		highScoreLabel.color = theme.highScoreFontColor;
		multiplierCaption.color = theme.multiplierFontColor;
		// Reapplies the current multiplier so its label and icon take the new skin's colours.
		SetMultiplier(GameContext.scoreManager.multiplier);
		// The bar's own colour tween goes to the block colour at multiplier 7.
		boostBar.UpdateSkinColor(GameContext.colorManager.GetBlockColor(message.skin, 7));

		return true;
	}

	#endregion
}
