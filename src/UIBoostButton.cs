/*
 * Toggle button that flips the saved boost setting, saves it, and shows one of four sprites chosen
 * by the current skin and boost state. The sprite is refreshed on start, after each press, and on
 * every skin change.
 */
using game;

using UnityEngine;
using UnityEngine.UI;

public class UIBoostButton : MonoBehaviour
{
    #region Public Methods

	public void OnBoostButtonPressed()
	{
		// The new value is saved before the sprite is refreshed, and UpdateSprite reads it back
		// from settings, so the image matches what was stored.
		GameContext.gameSettings.boostEnabled = !GameContext.gameSettings.boostEnabled;
		GameContext.savegameManager.Save();

		UpdateSprite();

		GameHelper.PlayButtonSound();
	}

	#endregion
	#region Public Fields

	public Sprite offBright;
	public Sprite onBright;
	public Sprite offDark;
	public Sprite onDark;

	public Image image;

	#endregion
	#region MonoBehaviour Methods

	void Start()
	{
		RegisterMessages();

		UpdateSprite();
	}

    #endregion
    #region Private Methods

	void RegisterMessages()
	{
		MessageCenter messageCenter = GameContext.messageCenter;
		if (messageCenter != null)
		{
			messageCenter.Register<SkinChangedMessage>(this, HandleSkinChangedMessage);
		}
	}

	void DeregisterMessages()
	{
		MessageCenter messageCenter = GameContext.messageCenter;
		if (messageCenter != null)
		{
			messageCenter.Deregister<SkinChangedMessage>(this);
		}
	}

	void UpdateSprite()
	{
		Skin skin = GameContext.gameSettings.skin;
		bool boostEnabled = GameContext.gameSettings.boostEnabled;

		Sprite sprite = null;
		// Any skin other than Bright uses the dark sprites.
		if (skin == Skin.Bright)
		{
			sprite = boostEnabled ? onBright : offBright;
		}
		else
		{
			sprite = boostEnabled ? onDark : offDark;
		}

		image.sprite = sprite;
	}

    #endregion
    #region Message Handlers

	bool HandleSkinChangedMessage(IMessageProvider provider)
	{
		UpdateSprite();

		return true;
	}

    #endregion
}
