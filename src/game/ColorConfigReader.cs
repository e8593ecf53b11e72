/*
 * Parses a JSON text asset and adds each entry of its top-level colors object to the caller's
 * dictionary, converting the RRGGBB string value into a Color32. Other top-level keys and null
 * entries are skipped, and a null parse result adds nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

/// Read colors
namespace game
{
  public static class ColorConfigReader
  {
    public static void Read(TextAsset   jsonFile,
                            ref Dictionary<string, Color32> colors)
    {
      JSONObject jsonObject = JSONObject.Create(jsonFile.text);
      if (jsonObject == null)
      {
        return;
      }

      for (int i = 0, s = jsonObject.list.Count; i < s; ++i)
      {
        string keyValue = jsonObject.keys[i];

        JSONObject item = jsonObject.list[i];
        if (item == null)
        {
          continue;
        }

        if (keyValue == "colors")
        {
          for (int j = 0, t = item.list.Count; j < t; ++j)
          {
            string keyName      = item.keys[j];
            Color32 color       = ReadHexColor(item.list[j].str);
            // Dictionary.Add throws when a name is already present, whether it came from this file
            // or was put in earlier by the caller.
            colors.Add(keyName, color);
          }
        }
      }
    }

    /// Convert hex string to color struct.
    ///
    /// Accepts string length of 6 (RRGGBB).
    ///
    /// @param colorString Hex string
    ///
    /// @returns Color struct
    private static Color32 ReadHexColor(string colorString)
    {
      // Starting from magenta keeps its full alpha, so parsed colours are opaque and strings of
      // other lengths stay magenta.
      Color32 color     = Color.magenta;
      if (colorString.Length == 6)
      {
        String rString    = colorString.Substring(0, 2);
        String gString    = colorString.Substring(2, 2);
        String bString    = colorString.Substring(4, 2);

        // Example: FF8000 gives r 255, g 128, b 0.
        color.r           = System.Convert.ToByte(int.Parse(rString, System.Globalization.NumberStyles.HexNumber));
        color.g           = System.Convert.ToByte(int.Parse(gString, System.Globalization.NumberStyles.HexNumber));
        color.b           = System.Convert.ToByte(int.Parse(bString, System.Globalization.NumberStyles.HexNumber));
      }
      return color;
    }
  }
}
