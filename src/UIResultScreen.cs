/*
 * Fills in and shows the result screen when a ResultMessage arrives. The message's score, best and
 * total go into the labels, and the colours come from the theme of the saved skin. A
 * ResultScreenFinishedMessage is queued right after the screen is shown. The subscription is made
 * once in Start.
 */
using game;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the round's score, the best and the total from ResultMessage in the theme's result colours,
/// then sends ResultScreenFinishedMessage. Its Retry and Home buttons are UIButton's.
/// </summary>
public class UIResultScreen : MonoBehaviour
{
	#region Public Fields

	public GameObject root;
	public Text titleLabel;
	public Text scoreLabel;
	public Text highScoreLabel;
	public Text totalScoreLabel;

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
			messageCenter.Register<ResultMessage>(this, HandleResultMessage);
		}
	}

	void DeregisterMessages()
	{
		MessageCenter messageCenter = GameContext.messageCenter;
		if (messageCenter != null)
		{
			messageCenter.Deregister<ResultMessage>(this);
		}
	}

	#endregion
	#region Message Handlers

	bool HandleResultMessage(IMessageProvider provider)
	{
		ResultMessage message = provider.GetMessage<ResultMessage>();
		// The skin is read from the saved settings, so a SavegameManager must be in the scene;
		// without one gameSettings is null and this line throws.
		Theme theme = GameContext.themeManager.GetTheme(GameContext.gameSettings.skin);

		scoreLabel.text = message.score.ToString();
		highScoreLabel.text = message.highScore.ToString();
		totalScoreLabel.text = message.totalScore.ToString();

		// The title has its own theme colour, while the three number labels share the score
		// colour.
		titleLabel.color = theme.resultScreenTitleFontColor;
		scoreLabel.color = theme.resultScreenScoreFontColor;
		highScoreLabel.color = theme.resultScreenScoreFontColor;
		totalScoreLabel.color = theme.resultScreenScoreFontColor;

		root.SetActive(true);

		// This is queued only after root is active, so the finished message always follows a
		// visible screen.
		GameContext.messageDispatcher.AddMessage<ResultScreenFinishedMessage>();

		return true;
	}

	#endregion
}
