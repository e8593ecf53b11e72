/*
 * Shows score popups from the pool held by the scene's FloatingScoreContainer, which is found once
 * in Awake. Skin changes recolour every pooled popup's font. Each score update activates the first
 * available popup at the score's screen position with the points added. When no popup is free, the
 * update is dropped.
 */
using UnityEngine;

/// Manage floating score UI gameobject.
public class FloatingScoreManager : MonoBehaviour
{
  private Camera                  m_camera;
  private UIFloatingScore[]       m_floatingScores;

  void Awake()
  {
    m_camera              = Camera.main;
    m_floatingScores      = FindObjectOfType<FloatingScoreContainer>().floatingScores;
  }

  void Start()
  {
    RegisterMessages();
  }

#region Messages

  void RegisterMessages()
  {
    MessageCenter messageCenter   = game.GameContext.messageCenter;
    if (messageCenter != null)
    {
      messageCenter.Register<game.SkinChangedMessage>(this, HandleSkinChangedMessage);
      messageCenter.Register<game.ScoreUpdatedMessage>(this, HandleScoreUpdatedMessage);
    }
  }

  void DeregisterMessages()
  {
    MessageCenter messageCenter   = game.GameContext.messageCenter;
    if (messageCenter != null)
    {
      messageCenter.Deregister<game.SkinChangedMessage>(this);
      messageCenter.Deregister<game.ScoreUpdatedMessage>(this);
    }
  }

  bool HandleSkinChangedMessage(game.IMessageProvider provider)
  {
    Theme theme = provider.GetMessage<game.SkinChangedMessage>().theme;

    for (int i = 0, s = m_floatingScores.Length; i < s; ++i)
    {
      m_floatingScores[i].fontColor = theme.fontColor;
    }

    return true;
  }

  bool HandleScoreUpdatedMessage(game.IMessageProvider provider)
  {
    for (int i = 0, s = m_floatingScores.Length; i < s; ++i)
    {
      if (m_floatingScores[i].isAvailable)
      {
        game.ScoreUpdatedMessage message = provider.GetMessage<game.ScoreUpdatedMessage>();
        // The score position is in world space, so it is projected through the main camera to
        // screen pixels before the popup is placed.
        Vector2 screenPosition  = RectTransformUtility.WorldToScreenPoint(m_camera, message.scorePosition);

        m_floatingScores[i].Activate(screenPosition, message.addedPoints);

        // Stopping here keeps one score update to one popup.
        break;
      }
    }

    return true;
  }

#endregion
}
