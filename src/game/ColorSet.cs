/*
 * Pairs a bright and a dark colour, fixed at construction: no arguments gives magenta for both,
 * and one colour fills both.
 */
using UnityEngine;

namespace game
{
  [System.Serializable]
  public class ColorSet
  {
    public Color      bright        { get; private set; }
    public Color      dark          { get; private set; }

    public ColorSet()
    {
      bright      = dark = Color.magenta;
    }

    public ColorSet(Color color)
    {
      bright      = dark = color;
    }

    public ColorSet(Color bright, Color dark)
    {
      this.bright = bright;
      this.dark   = dark;
    }
  }
}
