/*
 * Holds tuning values as inspector fields. These cover tween durations and easings for picking up
 * and dropping blocks, UI timings, and the boost meter's decay settings, which BoostManager reads
 * through GameContext.cheatsheet.
 */
using UnityEngine;

public class Cheatsheet : MonoBehaviour
{
  public float      blockPickUpTweenDuration            = 0.1f;
  public LeanTweenType
                    blockPickUpTweenType                = LeanTweenType.easeInSine;

  public float      blockDropSuccessTweenDuration       = 0.1f;
  public LeanTweenType
                    blockDropSuccessTweenType           = LeanTweenType.easeInSine;

  public float      blockDropFailTweenDuration          = 0.1f;
  public LeanTweenType
                    blockDropFailTweenType              = LeanTweenType.easeInSine;

  public float      touchCircleInactiveTime             = 5.0f;
  public float      boardColorTweenTime                 = 0.5f;
  public float      gameOverScreenActiveTime            = 4.0f;

  /// <summary>
  /// Cap for the decay speed, in meter units per second; the meter holds up to 7.
  /// </summary>
  public float      boostDegradationSpeed               = 0.01f;
  public float      boostDegradationDelay               = 3.0f;
  public float      boostShowFullBarTime                = 1.0f;
  public float      boostIconFadeOutValue               = 0.1f;
}
