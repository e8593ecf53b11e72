/*
 * A single sprite in a wave: Activate enables it, colors it and its glow, moves it into place and
 * resets it to idle, Wave starts its wave animation, and OnNextAnimation and OnEndAnimation raise
 * the events its owning Wave uses to chain tiles and detect the end.
 */
using UnityEngine;

public class WaveTile : MonoBehaviour
{
    public delegate void NextAnimationHandler(WaveTile waveTile);

    public delegate void EndAnimationHandler(WaveTile waveTile);

    public SpriteRenderer glowRenderer;

    public event NextAnimationHandler nextAnimationHandler;

    public event EndAnimationHandler endAnimationHandler;

    readonly int IdleAnim = Animator.StringToHash("Idle");
    readonly int WaveAnim = Animator.StringToHash("Wave");

    SpriteRenderer m_spriteRenderer;
    Animator m_animator;
    Transform m_transform;

    /// <summary>
    /// Mirrors the behaviour's enabled flag, which SetEnabled keeps in step with both renderers, so
    /// an inactive tile is also invisible.
    /// </summary>
    public bool isActive { get { return enabled; } }

    public int index { get; set; }

    public void Activate(Color color, Vector2 position)
    {
        SetEnabled(true);
        SetColor(color);

        m_transform.position = position;
        m_transform.localScale = Vector3.one;
        m_animator.Play(IdleAnim, 0, 0f);
    }

    public void Deactivate()
    {
        SetEnabled(false);
    }

    public void Wave()
    {
        m_animator.Play(WaveAnim, 0, 0f);
    }

    public void SetColor(Color color)
    {
        m_spriteRenderer.color = color;
        glowRenderer.color = color;
    }

    void OnNextAnimation()
    {
        if (nextAnimationHandler != null)
        {
            nextAnimationHandler(this);
        }
    }

    void OnEndAnimation()
    {
        // Listeners run before the tile disables itself, so a handler that reads this tile still
        // sees it as active.
        if (endAnimationHandler != null)
        {
            endAnimationHandler(this);
        }

        SetEnabled(false);
    }

    void SetEnabled(bool enabled)
    {
        this.enabled = enabled;
        m_spriteRenderer.enabled = enabled;
        glowRenderer.enabled = enabled;
    }

    void Awake()
    {
        m_spriteRenderer = GetComponent<SpriteRenderer>();
        m_animator = GetComponent<Animator>();
        m_transform = transform;

        // Tiles start hidden and inactive until a Wave activates them.
        SetEnabled(false);
    }
}
