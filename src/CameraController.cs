/*
 * Caches an orthographic camera's view size as bounds and derives the view's world edges from the
 * camera's current position.
 */
using UnityEngine;

[AddComponentMenu("Game/Player Camera")]
[RequireComponent(typeof(Camera))]
public class CameraController : MonoBehaviour
{
  public Bounds       bounds        { get; private set; }

  public Vector3      position      { get { return m_transform.position; } }
  public float        width         { get { return bounds.size.x; } }
  public float        height        { get { return bounds.size.y; } }
  public float        top           { get { return m_transform.position.y + bounds.extents.y; } }
  public float        bottom        { get { return m_transform.position.y - bounds.extents.y; } }
  public float        left          { get { return m_transform.position.x - bounds.extents.x; } }
  public float        right         { get { return m_transform.position.x + bounds.extents.x; } }

  private Transform   m_transform;

  void Awake()
  {
    m_transform                 = transform;

    // Size is fixed at Awake: orthographicSize 5 with aspect 0.5 gives 5 wide by 10 high, so at y
    // 0 top is 5 and bottom is -5.
    bounds = new Bounds(
      Vector3.zero,
      new Vector3(GetComponent<Camera>().orthographicSize * GetComponent<Camera>().aspect * 2, GetComponent<Camera>().orthographicSize * 2, 0.0f)
    );
  }
}
