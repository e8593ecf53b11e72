/*
 * Icon that rides along the boost bar and plays its own animations as the boost changes. An
 * instance is active only when its configured skin and handedness match the current ones, so
 * several variants can sit in the scene with one showing. Update places the icon at its start
 * position plus or minus the bar width times the bar's fill, and starts a fade once the boost
 * falls into a low range. Boost messages switch between the Idle, FadeOutIdle and Shrink states
 * and rearm that fade.
 */
using game;

using UnityEngine;

public class UIBoostIcon : MonoBehaviour
{
	#region Idle Properties

    public enum Origin
    {
        Left,
        Right
    }

    /// <summary>
    /// Together with handedness, the variant this instance stands for; see UpdateSkinAndHandedness.
    /// </summary>
    public Skin skin;
    public Handedness handedness;

    public Origin origin;

	#endregion
    #region Public Fields

    public UIBoostBar boostBar;

    #endregion
	#region Private Fields

	Animator m_animator;
	RectTransform m_rectTransform;

    BoostManager m_boostManager;

    /// <summary>
    /// Anchored position captured in Start; every offset is measured from it rather than
    /// accumulated.
    /// </summary>
    Vector3 m_originPosition;

    float m_barWidth;

	/// <summary>
	/// Set once the fade has started so it is not restarted every frame; boost messages clear it.
	/// </summary>
	bool m_fadeOut;

	/// <summary>
	/// Cleared on every enable, so the first Update after activation picks a start animation for
	/// the current boost value.
	/// </summary>
	bool m_startAnim;

	readonly int IdleAnim = Animator.StringToHash("Idle");
	readonly int ShrinkAnim = Animator.StringToHash("Shrink");
	readonly int ShrinkIdleAnim = Animator.StringToHash("ShrinkIdle");
	readonly int FadeOutAnim = Animator.StringToHash("FadeOut");
	readonly int FadeOutIdleAnim = Animator.StringToHash("FadeOutIdle");

    #endregion
    #region Public Methods

    public void SetBarWidth(float barWidth)
    {
        m_barWidth = barWidth;
    }

    public void UpdateSkinAndHandedness(Skin setSkin, Handedness setHandedness)
    {
        gameObject.SetActive(skin == setSkin && handedness == setHandedness);
    }

    #endregion
    #region MonoBehaviour Methods
	
	void Awake()
	{
		m_animator = GetComponent<Animator>();
		m_rectTransform = transform as RectTransform;

        // Found by searching the scene, unlike UIBoostBar, which reads GameContext.boostManager.
        m_boostManager = FindObjectOfType<BoostManager>();
	}

	void Start()
	{
		RegisterMessages();

		m_originPosition = m_rectTransform.anchoredPosition;
        // Copied from the bar once in Start; a later SetBarWidth call replaces it.
        m_barWidth = boostBar.barWidth;
	}

	void OnEnable()
	{
		m_startAnim = false;
	}

	void Update()
	{
		if (!m_startAnim)
		{
			PlayStartAnim();
			m_startAnim = true;
		}

		// The fade fires only for a boost strictly above 0 and at most the configured value; with
		// a value of 1, a boost of 0.8 fades but 0 does not.
		if (!m_fadeOut && m_boostManager.boostValue > 0f && m_boostManager.boostValue <= GameContext.cheatsheet.boostIconFadeOutValue)
		{
            m_animator.Play(FadeOutAnim, 0, 0f);
			m_fadeOut = true;
		}

		// Example: a bar width of 600 and fill of 0.5 put a Left-origin icon 300 units right of
		// its start and a Right-origin icon 300 units left.
		SetPosition(m_barWidth * boostBar.fillAmount);
	}

    #endregion
	#region Private Methods

	void RegisterMessages()
	{
		MessageCenter messageCenter = GameContext.messageCenter;
		if (messageCenter != null)
		{
			messageCenter.Register<BoostValueMessage>(this, HandleBoostValueMessage);
			messageCenter.Register<BoostDegradationStartedMessage>(this, HandleBoostDegradationStartedMessage);
		}
	}

	void DeregisterMessages()
	{
		MessageCenter messageCenter = GameContext.messageCenter;
		if (messageCenter != null)
		{
			messageCenter.Deregister<BoostValueMessage>(this);
			messageCenter.Deregister<BoostDegradationStartedMessage>(this);
		}
	}

	void SetPosition(float offset)
	{
        Vector3 position = m_rectTransform.anchoredPosition;

        if (origin == Origin.Left)
        {
            position.x = m_originPosition.x + offset;
        }
        else
        {
            position.x = m_originPosition.x - offset;
        }

		m_rectTransform.anchoredPosition = position;
	}

	void PlayStartAnim()
    {
        // A positive boost starts in ShrinkIdle, an empty one in FadeOutIdle.
        int animHash = m_boostManager.boostValue > 0f ? ShrinkIdleAnim : FadeOutIdleAnim;
		m_animator.Play(animHash, 0, 0f);
	}

	#endregion
	#region Message Handlers

	bool HandleBoostValueMessage(IMessageProvider provider)
	{
		BoostValueMessage message = provider.GetMessage<BoostValueMessage>();

		m_fadeOut = false;

		// Below 7 the icon idles; at 7 or more it sits in FadeOutIdle.
		if (message.boostValue < 7f)
		{
			m_animator.Play(IdleAnim, 0, 0f);
		}
		else
		{
			m_animator.Play(FadeOutIdleAnim, 0, 0f);
		}

		return true;
	}

	bool HandleBoostDegradationStartedMessage(IMessageProvider provider)
	{
		m_animator.Play(ShrinkAnim, 0, 0f);

		m_fadeOut = false;

		return true;
	}

	#endregion
}
