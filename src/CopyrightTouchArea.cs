using UnityEngine;
using System.Collections.Generic;

public class CopyrightTouchArea : MonoBehaviour
{
  private const int       TapCount            = 7;
  private const float     MaxTime             = 2.0f;

  public LayerMask        layerMask;

  private Camera          m_camera;
  private Collider2D[]    m_colliders;
  private List<float>     m_taps;

  void Awake()
  {
    m_camera      = Camera.main;
    m_colliders   = new Collider2D[1];
    m_taps        = new List<float>(TapCount);
  }

  void Start()
  {
    SetPositionAndSize();
    RegisterMessages();
  }

  void RegisterMessages()
  {
    MessageCenter messageCenter   = game.GameContext.messageCenter;
    if (messageCenter != null)
    {
      messageCenter.Register<game.TouchBeganMessage>(this, HandleTouchBeganMessage);
    }
  }

  void DeregisterMessages()
  {
    MessageCenter messageCenter   = game.GameContext.messageCenter;
    if (messageCenter != null)
    {
      messageCenter.Deregister<game.TouchBeganMessage>(this);
    }
  }

  /// Set the area dimensions.  Reaches from top to the top of the HUD, width of the board.
  private void SetPositionAndSize()
  {
    // Find the Y position for the top of the marker.
    GameObject bar          = GameObject.FindWithTag(game.Constants.barMarker);
    Vector3 barWorldPos     = game.GameHelper.ConvertScreenToWorldPoint(bar.transform.position, Camera.main);

    float width             = game.GameContext.board.boardSize.x * 0.5f;
    float height            = game.GameContext.cameraController.top - barWorldPos.y;

    BoxCollider2D collider  = GetComponent<BoxCollider2D>();
    collider.size           = new Vector2(width, height);

    Vector3 position        = transform.position;
    // Centres the box so its top edge sits at the camera's top: with top 5 and the bar at 3,
    // height is 2 and y becomes 4.
    position.y              = game.GameContext.cameraController.top - height / 2.0f;

    transform.position      = position;
  }

  private void TestTouch(Vector2 touchPosition)
  {
    Vector3 worldPosition   = game.GameHelper.ConvertScreenToWorldPoint(touchPosition, m_camera);
    int hits                = Physics2D.OverlapPointNonAlloc(worldPosition, m_colliders, layerMask);

    if (hits > 0)
    {
      GameObject area       = m_colliders[0].gameObject;
      if (area.CompareTag(game.Constants.copyrightArea))
      {
        float time          = Time.time;
        int count           = m_taps.Count;

        // Tap times are measured against the first tap of the run; a tap more than 2 seconds after
        // it starts a new run with itself as the first.
        if (count == 0)
        {
          m_taps.Add(time);
        }
        else if (time - m_taps[0] > MaxTime)
        {
          m_taps.Clear();
          m_taps.Add(time);
        }
        else if (count == TapCount - 1)
        {
          game.GameContext.messageDispatcher.AddMessage<game.ShowCopyrightMessage>();
          m_taps.Clear();
        }
        else
        {
          m_taps.Add(time);
        }
      }
    }
  }

  #region Message Handlers

  bool HandleTouchBeganMessage(game.IMessageProvider provider)
  {
    game.TouchBeganMessage message = provider.GetMessage<game.TouchBeganMessage>();
    TestTouch(message.touchPosition);
    return true;
  }

  #endregion
}
