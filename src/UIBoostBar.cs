/*
 * Shows the boost level as a filled Image with a row of knob markers along it. Each frame, Update
 * either mirrors the boost manager's normalized value and knob count or, for a set time after a
 * non-head-start boost multiplier message, holds the bar full with all knobs lit while fading its
 * alpha to zero. A multiplier update starts a color tween from white to a block color for the
 * current skin. Alpha and color are written separately, so fading and recoloring do not overwrite
 * each other.
 */
using game;

using UnityEngine;
using UnityEngine.UI;

public class UIBoostBar : MonoBehaviour
{
	#region Public Fields

    public Image image;
    /// <summary>
    /// Copied to image.fillOrigin in Awake; its meaning depends on the Image's fill method.
    /// </summary>
    public int fillOrigin;

    /// <summary>
    /// Spaced along the bar in Awake; knob i is lit once the boost value reaches i + 1.
    /// </summary>
    public UIBoostKnob[] knobs;

	#endregion
	#region Properties

	public float fillAmount { get { return image.fillAmount; } }
	/// <summary>
	/// Measured once in Awake from the RectTransform; UIBoostIcon reads it to slide along the bar.
	/// </summary>
	public float barWidth { get { return m_barWidth; } }

	#endregion
    #region Private Fields

	BoostManager m_boostManager;

	/// <summary>
	/// Seconds left of the full-bar display; zero or below means the bar follows the live boost
	/// value.
	/// </summary>
	float m_showFullBar;

	Color m_tweenTargetColor;

	float m_elapsedTweenTime;

    float m_barWidth;

	bool m_colorTweenInProgress;

    #endregion
    #region Public Methods

    /// <summary>
    /// The incoming alpha is replaced with the image's current alpha so an ongoing fade is kept,
    /// and a running tween is retargeted to the new color.
    /// </summary>
    public void UpdateSkinColor(Color color)
    {
		float alpha = image.color.a;
		color.a = alpha;

        image.color = color;

        foreach (UIBoostKnob knob in knobs)
        {
            knob.UpdateColor(color);
        }

		if (m_colorTweenInProgress)
		{
			m_tweenTargetColor = color;
		}
    }

	#endregion
	#region Private Methods

	void UpdateColor(Color color)
	{
		float alpha = image.color.a;
		color.a = alpha;

		image.color = color;

		foreach (UIBoostKnob knob in knobs)
		{
			knob.UpdateColor(color);
		}
	}

	/// <summary>
	/// Keeps the current RGB, sets only alpha, and pushes the same color to every knob.
	/// </summary>
	void UpdateAlpha(float alpha)
	{
		Color color = image.color;
		color.a = alpha;

		image.color = color;

		foreach (UIBoostKnob knob in knobs)
		{
			knob.UpdateColor(color);
		}
	}

    #endregion
    #region MonoBehaviour Methods

    void Awake()
	{
		image.fillOrigin = fillOrigin;

		RectTransform t = transform as RectTransform;
		m_barWidth = t.rect.width;

		// Example: a 700-unit bar gives an offset of 100, so knobs[0] shifts by 100 and knobs[1]
		// by 200, each added to the knob's own anchored x.
		float knobOffset = m_barWidth / 7f;
		for (int i = 0; i < knobs.Length; i++)
		{
			knobs[i].SetPosition(knobOffset * (i+1));
		}
	}

	/// <summary>
	/// m_boostManager is read here, and Unity runs Start before the first Update that uses it.
	/// </summary>
	void Start()
	{
		RegisterMessages();

		foreach (UIBoostKnob knob in knobs)
		{
			knob.Hide();
		}

		m_boostManager = GameContext.boostManager;
	}

	/// <summary>
	/// Each time the bar is enabled it starts empty and fully opaque, with no full-bar display
	/// pending and all knobs hidden.
	/// </summary>
	void OnEnable()
	{
		image.fillAmount = 0f;
		m_showFullBar = 0f;
		UpdateAlpha(1f);

		HideKnobs();
	}

	void Update()
	{
		if (m_colorTweenInProgress)
		{
			TweenBarColor();
		}

		if (m_showFullBar > 0f)
		{
			m_showFullBar -= Time.deltaTime;
			// When the display runs out, the bar is emptied and made opaque again with its knobs
			// hidden, and the live value takes over on the next frame.
			if (m_showFullBar <= 0f)
			{
				image.fillAmount = 0f;
				UpdateAlpha(1f);
				HideKnobs();
			}
			else
			{
				image.fillAmount = 1f;
				// Example: with a display time of 2 s and 0.5 s left, normalized is 1.5 and alpha
				// is 1 - 1.5/2 = 0.25, so the bar fades linearly from opaque to clear.
				float normalized = GameContext.cheatsheet.boostShowFullBarTime - m_showFullBar;
				float alpha = Mathf.Clamp01(1f - normalized / GameContext.cheatsheet.boostShowFullBarTime);

				UpdateAlpha(alpha);

				ShowKnobs(7f);
			}
		}
		else
		{
			image.fillAmount = m_boostManager.normalizedBoostValue;
			ShowKnobs(m_boostManager.boostValue);
		}
	}

	void RegisterMessages()
	{
		MessageCenter messageCenter = GameContext.messageCenter;
		if (messageCenter != null)
		{
			messageCenter.Register<BoostMultiplierMessage>(this, HandleBoostMultiplierMessage);
			messageCenter.Register<MultiplierUpdatedMessage>(this, HandleMultiplierUpdatedMessage);
		}
	}

	void DeregisterMessages()
	{
		MessageCenter messageCenter = GameContext.messageCenter;
		if (messageCenter != null)
		{
			messageCenter.Deregister<BoostMultiplierMessage>(this);
			messageCenter.Deregister<MultiplierUpdatedMessage>(this);
		}
	}

	void ShowKnobs(float boostValue)
	{
		int length = knobs.Length;
		for (int i = 0; i < length; i++)
		{
			knobs[i].SetEnabled(boostValue >= (i + 1));
		}
	}

	void HideKnobs()
	{
		foreach (UIBoostKnob knob in knobs)
		{
			knob.Hide();
		}
	}

	void TweenBarColor()
	{
		float normalized = Mathf.Clamp01(m_elapsedTweenTime / GameContext.cheatsheet.boardColorTweenTime);
		Color newBarColor = Color.Lerp(Color.white, m_tweenTargetColor, Tween.EaseOutCubic(0f,
		                                                                                     1f, normalized));
		UpdateColor(newBarColor);

		// Time advances after the color is applied, so the first frame is pure white and the tween
		// stops only after a frame has drawn the exact target.
		m_elapsedTweenTime += Time.smoothDeltaTime;

		if (normalized == 1f)
		{
			m_colorTweenInProgress = false;
		}
	}

    #endregion
    #region Message Handlers

	bool HandleBoostMultiplierMessage(IMessageProvider provider)
	{
		BoostMultiplierMessage message = provider.GetMessage<BoostMultiplierMessage>();

		// Head-start boosts skip the full-bar display.
		if (!message.headStartBoost)
		{
			m_showFullBar = GameContext.cheatsheet.boostShowFullBarTime;
		}

		return true;
	}

	bool HandleMultiplierUpdatedMessage(IMessageProvider provider)
	{
		// The target is the block color for multiplier 7 whatever the message holds, and each
		// update restarts the tween from white.
		m_tweenTargetColor = GameContext.colorManager.GetBlockColor(GameContext.gameSettings.skin, 7);
		m_elapsedTweenTime = 0f;

		m_colorTweenInProgress = true;

		return true;
	}

    #endregion
}
