/*
 * Inspector-editable colour set for one skin; each array starts with a single grey entry.
 */
using UnityEngine;

namespace game
{
  [System.Serializable]
  public class ColorPalette
  {
    public Skin     skin;

    public Color    blockPreview    = Color.grey;
    public Color[]  blocks          = { Color.grey };
    public Color[]  blockOutlines   = { Color.grey };
    public Color[]  iconTexts       = { Color.grey };
  }
}
