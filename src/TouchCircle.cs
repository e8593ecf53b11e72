/*
 * Drives a circle sprite that marks where the next block can be picked up and then trails the
 * finger while a block is dragged. Game messages switch it between states: a dequeued block snaps
 * it onto the block, starts a tween and plays Open; a pick-up plays Close and starts following; a
 * failed drop snaps it back to the origin. Update eases the transform toward the last touch point
 * with SmoothDamp and, while m_active is false, replays the Pulse animation each time the
 * configured inactive time elapses. Sprite colors come from the current skin, theme and score
 * multiplier.
 */
using game;

using UnityEngine;

public class TouchCircle : MonoBehaviour
{
	#region Private Fields

	/// <summary>
	/// The gradient and pulse renderers are tinted with the block color for the skin and
	/// multiplier, and the solid renderer takes the theme font color (see UpdateSprites).
	/// </summary>
	public SpriteRenderer gradientRenderer;
	public SpriteRenderer solidRenderer;
	public SpriteRenderer pulseRenderer;

	/// <summary>
	/// SmoothDamp smoothing time in seconds; a smaller value makes the circle catch up with the
	/// finger faster.
	/// </summary>
	public float tweenDuration = 0.1f;

	/// <summary>
	/// Seeds both x and y of the SmoothDamp velocity on pick-up, so the circle starts with this
	/// speed instead of from rest.
	/// </summary>
	public float tweenStartSpeed = 5;

	/// <summary>
	/// Cached in Awake; m_gameObject is also the object LeanTween.cancel is given.
	/// </summary>
	GameObject m_gameObject;
	Transform m_transform;
	Animator m_animator;

	/// <summary>
	/// State hashes are computed once per instance, so Play does not hash the state names on every
	/// call.
	/// </summary>
	readonly int OpenAnim = Animator.StringToHash("Open");
	readonly int CloseAnim = Animator.StringToHash("Close");
	readonly int PulseAnim = Animator.StringToHash("Pulse");

	/// <summary>
	/// World position the circle snaps back to after a failed drop, also handed to the pick-up
	/// tween.
	/// </summary>
	Vector2 m_origin;
	/// <summary>
	/// Latest touch point in world space; Update damps toward it while m_followTouch is set.
	/// </summary>
	Vector2 m_followPosition;
	/// <summary>
	/// Running SmoothDamp velocity, passed by ref so it carries over from frame to frame.
	/// </summary>
	Vector3 m_followVelocity;

	bool m_followTouch;

	/// <summary>
	/// False until a block is picked up and again after any drop; while false, m_inactiveTime
	/// accumulates and drives the pulse.
	/// </summary>
	bool m_active;
	float m_inactiveTime;

	#endregion
    #region Public Methods

	/// <summary>
	/// Stores the return point and moves there at once; z becomes 0 because the Vector3 is built
	/// from two components.
	/// </summary>
	public void SetOrigin(Vector2 origin)
	{
		m_origin = origin;
		m_transform.position = new Vector3(origin.x, origin.y);
	}

    #endregion
    #region MonoBehaviour Methods

	/// <summary>
	/// References are cached here, before Start registers for messages, so the handlers can rely on
	/// them.
	/// </summary>
	void Awake()
	{
		m_gameObject = gameObject;
		m_transform = transform;
		m_animator = GetComponent<Animator>();
	}

	void Start()
	{
		RegisterMessages();
	}

	void Update()
	{
		if (m_followTouch)
		{
			// Smoothly follow the touch position
			m_transform.position = Vector3.SmoothDamp(m_transform.position,
			                                          new Vector3(m_followPosition.x, m_followPosition.y),
			                                          ref m_followVelocity, tweenDuration);
		}

		// Example: with an inactive time of 2 s, the pulse restarts from its first frame about
		// every 2 s; resetting to 0 rather than subtracting drops the leftover fraction of a
		// frame.
		if (!m_active)
		{
			m_inactiveTime += Time.deltaTime;

			if (m_inactiveTime >= GameContext.cheatsheet.touchCircleInactiveTime)
			{
				m_animator.Play(PulseAnim, 0, 0f);
				m_inactiveTime = 0f;
			}
		}
	}

    #endregion
	#region Private Methods

	/// <summary>
	/// If there is no message center, nothing is registered and the circle never reacts to game
	/// events.
	/// </summary>
	void RegisterMessages()
	{
		MessageCenter messageCenter = GameContext.messageCenter;
		if (messageCenter != null)
		{
			messageCenter.Register<SkinChangedMessage>(this, HandleSkinChangedMessage);
			messageCenter.Register<DequeuedBlockMessage>(this, HandleDequeuedBlockMessage);
			messageCenter.Register<PickUpBlockMessage>(this, HandlePickUpBlockMessage);
			messageCenter.Register<DropBlockSuccessMessage>(this, HandleDropBlockSuccessMessage);
			messageCenter.Register<DropBlockFailMessage>(this, HandleDropBlockFailMessage);
			messageCenter.Register<TouchMovedMessage>(this, HandleTouchMovedMessage);
			messageCenter.Register<MultiplierUpdatedMessage>(this, HandleMultiplierUpdatedMessage);
			messageCenter.Register<RestoreSessionMessage>(this, HandleRestoreSessionMessage);
			messageCenter.Register<GameOverMessage>(this, HandleGameOverMessage);
		}
	}

	void DeregisterMessages()
	{
		MessageCenter messageCenter = GameContext.messageCenter;
		if (messageCenter != null)
		{
			messageCenter.Deregister<SkinChangedMessage>(this);
			messageCenter.Deregister<DequeuedBlockMessage>(this);
			messageCenter.Deregister<PickUpBlockMessage>(this);
			messageCenter.Deregister<DropBlockSuccessMessage>(this);
			messageCenter.Deregister<DropBlockFailMessage>(this);
			messageCenter.Deregister<TouchMovedMessage>(this);
			messageCenter.Deregister<MultiplierUpdatedMessage>(this);
			messageCenter.Deregister<RestoreSessionMessage>(this);
			messageCenter.Deregister<GameOverMessage>(this);
		}
	}

	void UpdateSprites(Skin skin, Theme theme, int multiplier)
	{
		Color blockColor = GameContext.colorManager.GetBlockColor(skin, multiplier);

		gradientRenderer.color = blockColor;
		solidRenderer.color    = theme.fontColor;

		pulseRenderer.color = blockColor;
	}

	void Open()
	{
		m_animator.Play(OpenAnim, 0, 0f);
	}

	void Close()
	{
		m_animator.Play(CloseAnim, 0, 0f);
	}

	#endregion
	#region Message Handlers

	/// <summary>
	/// The skin message carries only skin and theme, so the multiplier is read from the score
	/// manager.
	/// </summary>
	bool HandleSkinChangedMessage(IMessageProvider provider)
	{
		SkinChangedMessage message = provider.GetMessage<SkinChangedMessage>();

		UpdateSprites(message.skin, message.theme, GameContext.scoreManager.multiplier);

		return true;
	}

	/// <summary>
	/// Snaps onto the new block, cancels any tween still running on this object, then starts the
	/// tween with m_origin and stops following so Update's SmoothDamp does not also move the
	/// transform.
	/// </summary>
	bool HandleDequeuedBlockMessage(IMessageProvider provider)
	{
		DequeuedBlockMessage message = provider.GetMessage<DequeuedBlockMessage>();

		m_transform.position = new Vector3(message.block.position.x, message.block.position.y);

		LeanTween.cancel(m_gameObject);
		GameHelper.TweenNextPickUpBlock(m_gameObject, m_origin, null);
		Open();

		m_followTouch = false;

		return true;
	}

	bool HandlePickUpBlockMessage(IMessageProvider provider)
	{
		PickUpBlockMessage message = provider.GetMessage<PickUpBlockMessage>();

		// Cancelling first keeps a running tween and Update's SmoothDamp from both moving the
		// transform.
		LeanTween.cancel(m_gameObject);
		Close();

		m_followTouch = true;
		// pickPosition is used as given, unlike touch moves, which are converted from screen to
		// world space.
		m_followPosition = message.pickPosition;
		m_followVelocity = new Vector3(tweenStartSpeed, tweenStartSpeed, 0);

		m_active = true;

		return true;
	}

	/// <summary>
	/// Leaves position and following as they are; only restarts the idle pulse countdown from zero.
	/// </summary>
	bool HandleDropBlockSuccessMessage(IMessageProvider provider)
	{
		m_active = false;
		m_inactiveTime = 0f;

		return true;
	}

	bool HandleDropBlockFailMessage(IMessageProvider provider)
	{
		m_transform.position = new Vector3(m_origin.x, m_origin.y);

		LeanTween.cancel(m_gameObject);
		Open();

		m_followTouch = false;

		m_active = false;
		m_inactiveTime = 0f;

		return true;
	}

	bool HandleTouchMovedMessage(IMessageProvider provider)
	{
		// Moves are ignored unless following, so touches before a pick-up or after a failed drop
		// do not change the target.
		if (m_followTouch)
		{
			TouchMovedMessage message = provider.GetMessage<TouchMovedMessage>();

			// Move circle position to new touch position
			Vector3 movePoint = GameHelper.ConvertScreenToWorldPoint(message.touchPosition, Camera.main);
			m_followPosition = movePoint;
		}

		return true;
	}

	bool HandleMultiplierUpdatedMessage(IMessageProvider provider)
	{
		MultiplierUpdatedMessage message = provider.GetMessage<MultiplierUpdatedMessage>();

		Skin skin = GameContext.gameSettings.skin;
		UpdateSprites(skin, GameContext.themeManager.GetTheme(skin), message.newMultiplier);

		return true;
	}

	bool HandleRestoreSessionMessage(IMessageProvider provider)
	{
		RestoreSessionMessage message = provider.GetMessage<RestoreSessionMessage>();

		Skin skin = GameContext.gameSettings.skin;
		UpdateSprites(skin, GameContext.themeManager.GetTheme(skin), message.multiplier);

		return true;
	}

	/// <summary>
	/// Disabling the component stops Unity from calling Update, which freezes both following and
	/// pulsing.
	/// </summary>
	bool HandleGameOverMessage(IMessageProvider provider)
	{
		enabled = false;

		return true;
	}

    #endregion
}
