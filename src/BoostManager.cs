/*
 * Accumulates a boost meter from non-boosted multiplier updates and lets it decay over time. Each
 * gain resets the decay ramp and restarts a delay timer. Once the delay runs out, a
 * degradation-started message is posted and the value drains at a speed that climbs toward the
 * cheatsheet's cap. Reaching 7 empties the meter and posts a boost-multiplier message. Session
 * restore reloads value, speed and timer, and game over disables the component so Update stops.
 */
using UnityEngine;

public class BoostManager : MonoBehaviour
{
  public float            boostValue                  { get { return m_currentValue; } }
  /// <summary>
  /// Fraction of the full meter, where 7 is full; a value of 3.5 gives 0.5.
  /// </summary>
  public float            normalizedBoostValue        { get { return m_currentValue / 7.0f; } }
  public float            boostDegradationSpeed       { get { return m_degradationSpeed; } }
  public float            boostDegradationTimer       { get { return m_degradationTimer; } }

  private float           m_currentValue;
  private float           m_degradationSpeed;
  private float           m_degradationTimer;

  void Start()
  {
    RegisterMessages();
  }

  void Update()
  {
    if (m_degradationTimer > 0.0f)
    {
      m_degradationTimer = Mathf.Max(0.0f, m_degradationTimer - Time.deltaTime);
      // Zero is reached only through the Max clamp, so the message is posted once; the next frame
      // takes the decay branch.
      if (m_degradationTimer == 0.0f)
      {
        // Boost fade out.
        game.GameContext.messageDispatcher.AddMessage<game.BoostDegradationStartedMessage>();
      }
    }
    else if (m_currentValue > 0.0f)
    {
      // Speed grows by deltaTime each frame, one unit per second, until it reaches the cheatsheet
      // cap, which it never exceeds.
      m_degradationSpeed    = Mathf.Min(m_degradationSpeed + Time.deltaTime, game.GameContext.cheatsheet.boostDegradationSpeed);
      m_currentValue       -= m_degradationSpeed * Time.deltaTime;

      if (m_currentValue < 0.0f)
      {
        // Boost lost.
        m_currentValue       = 0.0f;
      }
    }
  }

  void Reset()
  {
    m_currentValue        = 0.0f;
  }

#region Message Handlers

  void RegisterMessages()
  {
    MessageCenter messageCenter = game.GameContext.messageCenter;
    if (messageCenter != null)
    {
      messageCenter.Register<game.RestoreSessionMessage>(this, HandleRestoreSessionMessage);
      messageCenter.Register<game.GameOverMessage>(this, HandleGameOverMessage);
      messageCenter.Register<game.MultiplierUpdatedMessage>(this, HandleMultiplierUpdatedMessage);
    }
  }

  void DeregisterMessages()
  {
    MessageCenter messageCenter = game.GameContext.messageCenter;
    if (messageCenter != null)
    {
      messageCenter.Deregister<game.RestoreSessionMessage>(this);
      messageCenter.Deregister<game.GameOverMessage>(this);
      messageCenter.Deregister<game.MultiplierUpdatedMessage>(this);
    }
  }

  private void AddBoost(float boostValue)
  {
    m_currentValue         += boostValue;
    // Restarting the ramp at zero makes each drain begin slowly after a gain.
    m_degradationSpeed      = 0.0f;

    game.BoostValueMessage message = game.GameContext.messageDispatcher.AddMessage<game.BoostValueMessage>();
    // Example: 3 plus a multiplier of 2 gives 5, below 7, so the delay restarts and 5 is reported;
    // 5 plus 3 gives 8, so the meter empties and 7 is reported.
    if (m_currentValue < 7.0f)
    {
      m_degradationTimer    = game.GameContext.cheatsheet.boostDegradationDelay;
      message.boostValue    = m_currentValue;
    }
    else
    {
      m_currentValue        = 0.0f;
      m_degradationTimer    = 0.0f;

      message.boostValue    = 7.0f;

      game.GameContext.messageDispatcher.AddMessage<game.BoostMultiplierMessage>();
    }
  }

  bool HandleRestoreSessionMessage(game.IMessageProvider provider)
  {
    game.RestoreSessionMessage message = provider.GetMessage<game.RestoreSessionMessage>();
    if (message.success)
    {
      m_currentValue        = message.boostValue;
      m_degradationSpeed    = message.boostDegradationSpeed;
      m_degradationTimer    = message.boostDegradationTimer;
    }
    else
    {
      // If we failed to restore the session, we need to reset.
      Reset();
    }
    return true;
  }

  bool HandleGameOverMessage(game.IMessageProvider provider)
  {
    enabled = false;
    return true;
  }

  bool HandleMultiplierUpdatedMessage(game.IMessageProvider provider)
  {
    game.MultiplierUpdatedMessage message = provider.GetMessage<game.MultiplierUpdatedMessage>();
    if (!message.isBoostedMultiplier)
    {
      AddBoost(message.newMultiplier);
    }
    return true;
  }

#endregion
}
