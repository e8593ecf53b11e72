/*
 * One marker on the boost bar whose visibility is animated: SetEnabled plays Appear or Disappear,
 * and after Disappear the image is switched off only when OnDisappearAnimEnd is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBoostKnob : MonoBehaviour
{
    #region Public Fields

	public Image image;

	#endregion
	#region Private Fields

	Animator m_animator;

	bool m_disappearing;

	readonly int AppearAnim = Animator.StringToHash("Appear");
	readonly int DisappearAnim = Animator.StringToHash("Disappear");

	#endregion
	#region Public Methods

	/// <summary>
	/// Adds x to the current anchored x, so a second call shifts the knob again.
	/// </summary>
	public void SetPosition(float x)
	{
		RectTransform t = transform as RectTransform;

		Vector2 pos = t.anchoredPosition;
		pos.x += x;
		t.anchoredPosition = pos;
	}

	public void SetEnabled(bool shouldEnable)
	{
		bool isEnabled = image.enabled;

		// Enabling also cuts off a disappear in progress and replays Appear from the start.
		if (shouldEnable && (!isEnabled || m_disappearing))
		{
			m_animator.Play(AppearAnim, 0, 0f);
			image.enabled = true;

			m_disappearing = false;
		}
		else if (!shouldEnable && isEnabled && !m_disappearing) // Don't disable when appearing
		{
			m_animator.Play(DisappearAnim, 0, 0f);
			m_disappearing = true;
		}
	}

	public void Hide()
	{
		image.enabled = false;
	}

	public void UpdateColor(Color color)
	{
		image.color = color;
	}

	public void OnDisappearAnimEnd()
	{
		// If an enable arrived mid-disappear, the flag is already cleared, so the image stays on.
		if (m_disappearing)
		{
			image.enabled = false;

			m_disappearing = false;
		}
	}

    #endregion
	#region MonoBehaviour Methods

	void Awake()
	{
		m_animator = GetComponent<Animator>();
		image.enabled = false;
	}

    #endregion
}
