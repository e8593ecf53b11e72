/*
 * Shows and hides the root object around a game over. It registers with the message center in
 * Start. Each GameOverMessage colours the label, shows the root and starts a coroutine that later
 * hides it and posts the finished message.
 */
using System.Collections;

using game;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown on GameOverMessage for the cheatsheet's gameOverScreenActiveTime, then hidden with
/// GameOverScreenFinishedMessage.
/// </summary>
public class UIGameOverScreen : MonoBehaviour
{
	#region Public Fields

	public GameObject root;
	public Text label;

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
			messageCenter.Register<GameOverMessage>(this, HandleGameOverMessage);
		}
	}

	void DeregisterMessages()
	{
		MessageCenter messageCenter = GameContext.messageCenter;
		if (messageCenter != null)
		{
			messageCenter.Deregister<GameOverMessage>(this);
		}
	}

	IEnumerator ShowForActiveTime()
	{
		// WaitForSeconds follows Time.timeScale, so a slowed or paused game stretches this wait.
		yield return new WaitForSeconds(GameContext.cheatsheet.gameOverScreenActiveTime);

		root.SetActive(false);
		GameContext.messageDispatcher.AddMessage<GameOverScreenFinishedMessage>();
	}

	#endregion
	#region Message Handlers

	bool HandleGameOverMessage(IMessageProvider provider)
	{
		label.color = GameContext.themeManager.GetTheme(GameContext.gameSettings.skin).gameOverScreenFontColor;
		root.SetActive(true);

		// Each GameOverMessage starts its own timer, so each one later hides the root and posts
		// its own finished message.
		StartCoroutine(ShowForActiveTime());

		return true;
	}

	#endregion
}
