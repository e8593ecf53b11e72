using UnityEngine;

// Class takes care of playing the push button animation
// Also called from a push button animation event to disable the animation at the end

public class UIButtonAnimation : MonoBehaviour
{
    #region Properties

	// Use button push animation pointing to the left side of the screen?

	public bool useLeftSideAnimation;

	#endregion
    #region Private Fields

	/// <summary>
	/// Kept disabled except while a push plays, so the Animator holds no pose between presses.
	/// </summary>
	Animator m_animator;

	readonly int PushAnim = Animator.StringToHash("Push");
	readonly int PushLeftAnim = Animator.StringToHash("PushLeft");

	#endregion
    #region Methods

	// Play the push button animation
	public void PlayPushAnimation()
	{
		// Null only if no Animator was found on this object; the press then plays no animation.
		if (m_animator != null)
		{
			m_animator.enabled = true;
			m_animator.Play(useLeftSideAnimation? PushLeftAnim : PushAnim, 0, 0f);
		}
	}

    #endregion
	#region Event Methods

	// Disable component at the end of the push button animation event
	public void OnEndPushAnimation()
	{
		m_animator.enabled = false;
	}

    #endregion
    #region MonoBehaviour Methods

	void Awake()
	{
		m_animator = GetComponent<Animator>();
		m_animator.enabled = false;
	}

    #endregion
}
