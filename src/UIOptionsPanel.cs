/*
 * Shows and hides the options panel by switching its root object on for an OpenOptionsMessage and
 * off for a CloseOptionsMessage, subscribing once in Start through the shared message center.
 */
using game;

using UnityEngine;

/// <summary>
/// The in-game options panel, shown from OpenOptionsMessage to CloseOptionsMessage.
/// </summary>
public class UIOptionsPanel : MonoBehaviour
{
	#region Public Fields

	public GameObject root;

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
		// The message center is null when no MessageCenter is in the loaded scenes; registration
		// is then skipped and the panel never reacts.
		if (messageCenter != null)
		{
			messageCenter.Register<OpenOptionsMessage>(this, HandleOpenOptionsMessage);
			messageCenter.Register<CloseOptionsMessage>(this, HandleCloseOptionsMessage);
		}
	}

	void DeregisterMessages()
	{
		MessageCenter messageCenter = GameContext.messageCenter;
		if (messageCenter != null)
		{
			messageCenter.Deregister<OpenOptionsMessage>(this);
			messageCenter.Deregister<CloseOptionsMessage>(this);
		}
	}

	#endregion
	#region Message Handlers

	bool HandleOpenOptionsMessage(IMessageProvider provider)
	{
		root.SetActive(true);
		return true;
	}

	bool HandleCloseOptionsMessage(IMessageProvider provider)
	{
		root.SetActive(false);
		return true;
	}

	#endregion
}
