using UnityEngine;

/// <summary>
/// Receives the animation-end event of its animator and raises animationEndHandler.
/// </summary>
public class AnimationEvents : MonoBehaviour
{
    public delegate void AnimationEndHandler();

    public event AnimationEndHandler animationEndHandler;

    /// <summary>
    /// Called by the animation event at the end of the clip.
    /// </summary>
    void OnAnimationEnd()
    {
        if (animationEndHandler != null)
        {
            animationEndHandler();
        }
    }
}
