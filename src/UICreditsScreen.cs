/*
 * Shows and hides a credits panel in response to messages from the game's message center. Opening
 * activates the root object, fills the label from a text asset, plays the appear animation and
 * marks the screen active. Closing plays the disappear animation; the root itself is hidden later,
 * in OnEndDisappearAnimation. While the panel is active, a touch or escape queues a close message
 * instead of closing directly.
 */
using UnityEngine;
using UnityEngine.UI;
using game;

public class UICreditsScreen : MonoBehaviour
{
    public GameObject root;
    public TextAsset creditsText;
    public Text creditsLabel;

    private Animator m_animator;

    /// <summary>
    /// The state names are hashed once, so each Play call passes an int id.
    /// </summary>
    private readonly int AppearAnim = Animator.StringToHash("Appear");
    private readonly int DisappearAnim = Animator.StringToHash("Disappear");

    /// <summary>
    /// Set on open and cleared on close, not when the animations end, so touches during the
    /// disappear animation queue no further closes.
    /// </summary>
    private bool m_active;
    public bool isActive { get { return m_active; } }

    #region Mono Lifecycle

    void Awake()
    {
        m_animator = GetComponent<Animator>();
    }

    void Start()
    {
        RegisterMessages();
    }
    #endregion

    #region Message Handling

    private void RegisterMessages()
    {
        var messageCenter = GameContext.messageCenter;

        // If no message center exists, nothing is registered and the panel can never open.
        if (messageCenter != null)
        {
            messageCenter.Register<OpenCreditsMessage>(this,HandleOpenCreditsMessage);
            messageCenter.Register<CloseCreditsMessage>(this,HandleCloseCreditsMessage);
            messageCenter.Register<SkinChangedMessage>(this, HandleSkinChangedMessage);
            messageCenter.Register<TouchBeganMessage>(this,HandleTouchBeganMessage);
            messageCenter.Register<EscapeMessage>(this, HandleEscapeMessage);
        }
    }

    private void DeregisterMessages()
    {
        var messageCenter = GameContext.messageCenter;

        if (messageCenter != null)
        {
            messageCenter.Deregister<OpenCreditsMessage>(this);
            messageCenter.Deregister<CloseCreditsMessage>(this);
            messageCenter.Deregister<SkinChangedMessage>(this);
            messageCenter.Deregister<TouchBeganMessage>(this);
            messageCenter.Deregister<EscapeMessage>(this);
        }
    }
    #endregion

    private void OnEndDisappearAnimation()
    {
        root.SetActive(false);
    }
    #region Message Handler

    private bool HandleOpenCreditsMessage(IMessageProvider provider)
    {
        root.SetActive(true);
        creditsLabel.text = creditsText.text;
        // Layer 0 at normalized time 0 restarts the animation from its start, even if it is
        // mid-play.
        m_animator.Play(AppearAnim,0,0f);
        GameHelper.PlayMenuWooshSound();
        GameHelper.LogScreen(EventScreen.Credits);
        m_active = true;

        return true;
    }

    private bool HandleCloseCreditsMessage(IMessageProvider provider)
    {
        m_animator.Play(DisappearAnim,0,0f);
        GameHelper.PlayMenuWooshSound();
        GameHelper.PlayButtonSound();
        m_active = false;
        return true;
    }

    private bool HandleSkinChangedMessage(IMessageProvider provider)
    {
        var theme = provider.GetMessage<SkinChangedMessage>().theme;
        creditsLabel.color = theme.fontColor;

        return true;
    }

    private bool HandleTouchBeganMessage(IMessageProvider provider)
    {
        if (m_active)
        {
            // Queuing the message routes the close through HandleCloseCreditsMessage, so its
            // sounds and state change happen in one place.
            GameContext.messageDispatcher.AddMessage<CloseCreditsMessage>();
        }

        return true;
    }

    private bool HandleEscapeMessage(IMessageProvider provider)
    {
        if (m_active)
        {
            GameContext.messageDispatcher.AddMessage<CloseCreditsMessage>();
        }

        return true;
    }
    #endregion
}
