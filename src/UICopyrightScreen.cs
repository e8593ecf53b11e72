using game;

using UnityEngine.UI;

public class UICopyrightScreen : UnityEngine.MonoBehaviour
{
	#region Public Fields

	public UnityEngine.GameObject root;

	public Text text;

	#endregion
    #region Private Fields

	/// <summary>
	/// Tracks whether root is active; only the show and hide handlers set it.
	/// </summary>
	bool m_active;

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
			messageCenter.Register<ShowCopyrightMessage>(this, HandleShowCopyrightMessage);
			messageCenter.Register<HideCopyrightMessage>(this, HandleHideCopyrightMessage);
			messageCenter.Register<TouchBeganMessage>(this, HandleTouchBeganMessage);
			messageCenter.Register<SkinChangedMessage>(this, HandleSkinChangedMessage);
		}
	}

	void DeregisterMessages()
	{
		MessageCenter messageCenter = GameContext.messageCenter;
		if (messageCenter != null)
		{
			messageCenter.Deregister<ShowCopyrightMessage>(this);
			messageCenter.Deregister<HideCopyrightMessage>(this);
			messageCenter.Deregister<TouchBeganMessage>(this);
			messageCenter.Deregister<SkinChangedMessage>(this);
		}
	}

    #endregion
    #region Message Handlers

	bool HandleShowCopyrightMessage(IMessageProvider provider)
	{
		root.SetActive(true);
		m_active = true;

		return true;
	}

	bool HandleHideCopyrightMessage(IMessageProvider provider)
	{
		root.SetActive(false);
		m_active = false;

		return true;
	}

	bool HandleTouchBeganMessage(IMessageProvider provider)
	{
		// Touches are ignored while the panel is hidden, so a hide message is posted only when
		// there is something to hide.
		if (m_active)
		{
			GameContext.messageDispatcher.AddMessage<HideCopyrightMessage>();
		}

		return true;
	}

	bool HandleSkinChangedMessage(IMessageProvider provider)
	{
		SkinChangedMessage message = provider.GetMessage<SkinChangedMessage>();
		Theme theme = message.theme;

		// A skin message with no theme leaves the text color unchanged.
		if (theme != null)
		{
			text.color = theme.fontColor;
		}

		return true;
	}

    #endregion
}
