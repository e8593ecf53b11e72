/*
 * Shows a short pooled flash at a board position, turned to match a row or column, and marks
 * itself reusable once its animation end callback runs.
 */
using UnityEngine;

public class WaveFlash : MonoBehaviour
{
    readonly int AppearAnim = Animator.StringToHash("Appear");

    Animator m_animator;
    Transform m_transform;
    PoolObject m_poolObject;

    public void Activate(Vector2 position, game.Orientation orientation)
    {
        m_transform.position = position;

        // Horizontal keeps the sprite unrotated; any other orientation turns it 90 degrees about
        // the z axis.
        float angle = orientation == game.Orientation.Horizontal ? 0f : 90f;
        m_transform.rotation = Quaternion.Euler(0f, 0f, angle);

        m_animator.Play(AppearAnim, 0, 0f);
    }

    void OnEndFlashAnimation()
    {
        m_poolObject.isAvailableForReuse = true;
    }

    void Awake()
    {
        m_poolObject = GetComponent<PoolObject>();
        m_animator = GetComponent<Animator>();
        m_transform = transform;
    }
}
