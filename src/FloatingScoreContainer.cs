using UnityEngine;

/// Pool of floating score objects.
public class FloatingScoreContainer : MonoBehaviour
{
  /// <summary>
  /// Filled in the Inspector. FloatingScoreManager reads this array in Awake.
  /// </summary>
  public UIFloatingScore[]      floatingScores;
}
