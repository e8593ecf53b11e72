/*
 * Swaps the sprite on this object's Image between a bright and a dark skin, applying the current
 * game setting at Start and then following each SkinChangedMessage the game's message center
 * sends.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITheme : MonoBehaviour
{
    public Sprite brightSkin;
    public Sprite darkSkin;

    Image m_image;

    void Awake()
    {
        // Cached here because Start and the message handler both write m_image.sprite, and Awake
        // runs before either of them.
        m_image = GetComponent<Image>();
    }

    void Start()
    {
        RegisterMessages();
        SetImage(game.GameContext.gameSettings.skin);
    }

    void RegisterMessages()
    {
        MessageCenter messageCenter = game.GameContext.messageCenter;

        if (messageCenter != null)
        {
            messageCenter.Register<game.SkinChangedMessage>(this, HandleSkinChangedMessage);
        }
    }

    void DeregisterMessages()
    {
        MessageCenter messageCenter = game.GameContext.messageCenter;

        if (messageCenter != null)
        {
            messageCenter.Deregister<game.SkinChangedMessage>(this);
        }
    }

    void SetImage(game.Skin skin)
    {
        // A skin value other than Bright or Dark leaves the current sprite as it is.
        switch (skin)
        {
            case game.Skin.Bright:
                m_image.sprite = brightSkin;
                break;
            case game.Skin.Dark:
                m_image.sprite = darkSkin;
                break;
        }
    }

    bool HandleSkinChangedMessage(game.IMessageProvider provider)
    {
        SetImage(provider.GetMessage<game.SkinChangedMessage>().skin);
        return true;
    }
}
