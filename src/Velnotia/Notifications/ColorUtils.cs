/*
 * Turns a Unity Color into a six-digit RRGGBB hex string by splitting each channel, scaled to
 * 0–255, into two hex digits; alpha is ignored.
 */
using UnityEngine;
namespace Velnotia.Notifications
{
    /// <summary>
    /// Some functions for work with colors. 
    /// </summary>
    public class ColorUtils
    {
        /// <summary>
        /// digit must be 0–15; any other value indexes outside the digit table and throws.
        /// </summary>
        private static string GetHex(int digit)
        {
            string s = "0123456789ABCDEF";
            string retv = string.Empty + s[digit];
            return retv;
        }
        /// <summary>
        /// Functions convert Color value to string
        /// </summary>
        /// <returns>String value with color in html format (RRGGBB)</returns>
        /// <param name="color">Color</param>
        public static string ToHtmlStringRGB(Color color)
        {
            float r = color.r * 255;
            float g = color.g * 255;
            float b = color.b * 255;
            // Integer division and remainder already give whole digits, so Floor and Round change
            // nothing. Example: Color(1, 0.5, 0) gives r=255 as FF, g=127.5 as 127 or 7F, and b=0
            // as 00, so the result is FF7F00.
            string redHigh = GetHex((int)Mathf.Floor(((int)r / 16)));
            string redLow = GetHex((int)Mathf.Round(((int)r % 16)));

            string greenHigh = GetHex((int)Mathf.Floor(((int)g / 16)));
            string greenLow = GetHex((int)Mathf.Round(((int)g % 16)));
            string blueHigh = GetHex((int)Mathf.Floor(((int)b / 16)));
            string blueLow = GetHex((int)Mathf.Round(((int)b % 16)));

            string returnedString = redHigh + redLow + greenHigh + greenLow + blueHigh + blueLow;
            return returnedString;
        }
    }
}
