/*
 * Drives one board cell's look from a state of empty, reserved or occupied. Each state change sets
 * the tile's tint and sprite together. Only occupying shows the glow and can replay the occupy
 * animation. Highlight and RemoveHighlight change the look alone and leave the state untouched, so
 * the state properties stay as they were during a preview.
 */
using UnityEngine;

public class BoardTile : MonoBehaviour
{
  public Sprite       occupiedSprite;
  public SpriteRenderer
                      glowRenderer;

  public bool         isEmpty     { get { return m_state == State.Empty; } }
  public bool         isOccupied  { get { return m_state == State.Occupied; } }
  public bool         isReserved  { get { return m_state == State.Reserved; } }

  public int          xCoord      { get { return m_xCoord; } }
  public int          yCoord      { get { return m_yCoord; } }

  public Vector2      position    { get { return m_transform.position; } }
  public Color        color       { get { return m_spriteRenderer.color; } }

  private Transform               m_transform;
  private Animator                m_animator;
  private SpriteRenderer          m_spriteRenderer;

  /// <summary>
  /// Starts as occupiedSprite in Awake and is replaced by SetEmptySprite; SetEmpty and
  /// RemoveHighlight draw with it.
  /// </summary>
  private Sprite                  m_emptySprite;
  private Color                   m_emptyColor  = Color.white;

  private State                   m_state;
  private int                     m_xCoord;
  private int                     m_yCoord;

  /// <summary>
  /// Hashed once per tile so Occupy can call Animator.Play by id.
  /// </summary>
  private readonly int            OccupyAnim    = Animator.StringToHash("Occupy");

  private enum State { Empty, Reserved, Occupied }

  public void SetBoardCoords(int xCoord, int yCoord)
  {
    m_xCoord = xCoord;
    m_yCoord = yCoord;
  }

  public void SetEmptySprite(Sprite sprite)
  {
    m_emptySprite = sprite;
    // While reserved or occupied, the new sprite is only stored and shows at the next SetEmpty or
    // RemoveHighlight.
    if (isEmpty)
    {
      SetSprite(sprite);
    }
  }

  public void Clear()
  {
    SetEmpty();
  }

  public void Reserve(Color color)
  {
    m_state = State.Reserved;
    SetColor(color);
    SetSprite(occupiedSprite);
  }

  public void Occupy(Color color, bool playAnimation)
  {
    m_state = State.Occupied;
    SetColor(color);
    SetSprite(occupiedSprite);
    ShowGlow(color);

    if (playAnimation)
    {
      // Layer 0 at normalized time 0 restarts the clip from its first frame, even if it is already
      // playing.
      m_animator.Play(OccupyAnim, 0, 0.0f);
    }
  }

  public void Highlight(Color color)
  {
    SetColor(color);
    SetSprite(occupiedSprite);
  }

  /// <summary>
  /// Restores the empty look without checking or changing the state.
  /// </summary>
  public void RemoveHighlight()
  {
    SetColor(m_emptyColor);
    SetSprite(m_emptySprite);
  }

  public void SetEmpty()
  {
    m_state = State.Empty;
    SetColor(m_emptyColor);
    SetSprite(m_emptySprite);
    HideGlow();
  }

  public void SetColor(Color color)
  {
    m_spriteRenderer.color  = color;
    glowRenderer.color      = color;
  }

  void Awake()
  {
    m_transform       = transform;
    m_animator        = GetComponent<Animator>();
    m_spriteRenderer  = GetComponent<SpriteRenderer>();

    // Until SetEmptySprite is called, empty tiles use the same sprite as occupied ones and differ
    // only by the white tint.
    m_emptySprite     = occupiedSprite;
    SetEmpty();
  }

  private void SetSprite(Sprite sprite)
  {
    m_spriteRenderer.sprite = sprite;
  }

  private void ShowGlow(Color color)
  {
    glowRenderer.enabled    = true;
    glowRenderer.color      = color;
  }

  private void HideGlow()
  {
    glowRenderer.enabled    = false;
  }
}
