/*
 * Maps a skin and a multiplier to colours from the palette whose skin matches. With no matching
 * palette, a default one built in Awake answers, and each of its arrays holds a single grey.
 * Out-of-range lookups return magenta, or cyan for icon text.
 */
using UnityEngine;

public class ColorManager : MonoBehaviour
{
  public game.ColorPalette[] palettes;

  private game.ColorPalette m_defaultPalette;

  public Color GetBlockColor(game.Skin skin, int multiplier)
  {
    game.ColorPalette palette   = GetPalette(skin);
    // Multiplier is 1-based: with three block colours, 3 reads blocks[2] and 4 falls through to
    // magenta.
    if (palette.blocks != null && palette.blocks.Length > 0 && multiplier <= palette.blocks.Length)
    {
      return palette.blocks[multiplier - 1];
    }
    return Color.magenta;
  }

  public Color GetBlockOutlineColor(game.Skin skin, int multiplier)
  {
    game.ColorPalette palette   = GetPalette(skin);
    if (palette.blockOutlines != null && palette.blockOutlines.Length > 0 && multiplier <= palette.blockOutlines.Length)
    {
      return palette.blockOutlines[multiplier - 1];
    }
    return Color.magenta;
  }

  public Color GetBlockPreviewColor(game.Skin skin, int multiplier)
  {
    game.ColorPalette palette   = GetPalette(skin);
    if (palette.blocks != null && palette.blocks.Length > 0 && multiplier <= palette.blocks.Length)
    {
      Color color   = palette.blocks[multiplier - 1];
      // Keeps the block's RGB and takes only the alpha from blockPreview.
      color.a       = palette.blockPreview.a;
      return color;
    }
    return Color.magenta;
  }

  public Color GetIconTextColor(game.Skin skin, int multiplier)
  {
    game.ColorPalette palette   = GetPalette(skin);
    if (palette.iconTexts != null && palette.iconTexts.Length > 0 && multiplier <= palette.iconTexts.Length)
    {
      return palette.iconTexts[multiplier - 1];
    }
    return Color.cyan;
  }

  public game.ColorPalette GetPalette(game.Skin skin)
  {
    // Linear search; when two palettes share a skin, the first one wins.
    for (int i = 0; i < palettes.Length; ++i)
    {
      if (palettes[i].skin == skin)
      {
        return palettes[i];
      }
    }
    return m_defaultPalette;
  }

  void Awake()
  {
    m_defaultPalette      = new game.ColorPalette();
  }
}
