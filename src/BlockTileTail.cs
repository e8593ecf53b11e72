/*
 * Toggles a tail object, tints its sprite and restarts an idle animation chosen by side; Awake
 * caches the components that Show and SetColor rely on.
 */
using UnityEngine;

public class BlockTileTail : MonoBehaviour {
    private SpriteRenderer m_spriteRenderer;
    private Animator m_animator;

    readonly int IdleLeftAnim = Animator.StringToHash ("IdleLeft");
    readonly int IdleRightAnim = Animator.StringToHash ("IdleRight");

    public void Show (game.Side side) {
        this.gameObject.SetActive (true);
        // Any side other than Right plays the left idle, restarted from time 0 on layer 0.
        m_animator.Play (side == game.Side.Right ? IdleRightAnim : IdleLeftAnim, 0, 0f);
    }

    public void Hide () {
        this.gameObject.SetActive (false);
    }

    public void SetColor (Color color) {
        this.m_spriteRenderer.color = color;
    }

	void Awake () {
        m_spriteRenderer = GetComponent<SpriteRenderer> ();
        m_animator = GetComponent<Animator> ();
	}
}
