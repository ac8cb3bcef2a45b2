/*
 * Color and string helpers for working with hexadecimal colour text.
 */
using System.Linq;
using Xamarin.Forms;

namespace QuaviNix.Helpers
{
    public static class ExtensionMethods
    {
        public static string GetHexString(this Color color, bool useAlpha = false)
        {
            // Each 0–1 channel is scaled to 0–255 and then truncated by the int cast, so 0.5
            // becomes 127.
            var r = (int)(color.R * 255);
            var g = (int)(color.G * 255);
            var b = (int)(color.B * 255);
            var a = (int)(color.A * 255);

            // Channels are written red, green, blue, with alpha appended last only when requested.
            return useAlpha ? $"#{r:X2}{g:X2}{b:X2}{a:X2}" : $"#{r:X2}{g:X2}{b:X2}";
        }

        public static bool IsHexString(this string hexString)
        {
            // Accepts only the digits and a–f in either case, so "#" or "0x" prefixes fail. An
            // empty string returns true.
            return hexString.Select(currentCharacter => ((currentCharacter >= '0' && currentCharacter <= '9') ||
                                       (currentCharacter >= 'a' && currentCharacter <= 'f') ||
                                       (currentCharacter >= 'A' && currentCharacter <= 'F'))).All(isHexCharacter => isHexCharacter);
        }
    }
}
