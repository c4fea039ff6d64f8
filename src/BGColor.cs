/*
 * Turns an eight-digit hex string into a Color by parsing each pair of digits as a byte and
 * dividing by 255, so "FF8000FF" gives (1, 0.50, 0, 1); a string shorter than eight characters or
 * with a non-hex pair throws.
 */
using UnityEngine;

public static class BGColor
{
    /// <summary>
    /// Reads "RRGGBBAA" into a Color.
    /// </summary>
    public static Color HexToColor (string hex)
    {
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        byte a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);

        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }
}
