/*
 * Shows a reusable "+score" popup: Activate places and reveals it, restarts the Appear animation
 * and sizes the background by digit count, and the child animation's end event hides it and marks
 * it available again.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIFloatingScore : MonoBehaviour
{
	public Image background;
	public Text label;
	public Sprite[] digitsBackgrounds;
	private Transform m_transform;
	private Animator m_animator;
	private bool m_available;
	private readonly int AppearAnim = Animator.StringToHash("Appear");

		public bool isAvailable {
		get{ return m_available; }
	}

	public Color fontColor {
		set { label.color = value; }
	}

		public void Activate (Vector2 position, int score)
	{
		SetEnabled (true);

		m_transform.position = position;
		label.text = "+" + score.ToString ();
		m_animator.Play (AppearAnim, 0, 0);

		int digitsCount = game.GameHelper.GetDigitCount (score);
		// For example, 1234 has 4 digits, which gives index 3; counts beyond the array reuse the
		// last sprite.
		int digitsIndex = Mathf.Clamp (digitsCount - 1, 0, digitsBackgrounds.Length - 1);
		background.sprite = digitsBackgrounds [digitsIndex];

		Theme theme = game.GameContext.themeManager.GetTheme (game.GameContext.gameSettings.skin);
		background.color = theme.floatingScoreBackgroundColor;
	}

	public void OnEndAnimation ()
	{
		SetEnabled (false);
	}

	private void SetEnabled (bool enabled)
	{
		// Available means hidden and free to reuse.
		m_available = !enabled;

		background.enabled = enabled;
		label.enabled = enabled;
	}

	private void Awake ()
	{
		m_transform = transform;
		m_animator = GetComponentInChildren<Animator> ();

		// Without this subscription the popup would stay visible and never become available again.
		GetComponentInChildren<AnimationEvents> ().animationEndHandler += OnEndAnimation;

		SetEnabled (false);
	}
}
