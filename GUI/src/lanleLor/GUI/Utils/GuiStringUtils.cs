/*
 * Shortens a text so that it fits a width in device-independent pixels at the default UI font;
 * a shortened text ends in "...".
 */
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace lanleLor.GUI.Utils
{
    public static class GuiStringUtils
    {
        private const string Ellipsis = "...";

        /// <summary>
        /// Null or empty text is returned as it is. Otherwise characters are dropped from the end
        /// one at a time until the prefix plus "..." fits. If even "..." alone is too wide, the
        /// loop stops at length 0 and returns "...", which is still wider than the given width.
        /// </summary>
        public static string GetTrimmedToFixedWidth(this string text, double width)
        {
            if (string.IsNullOrEmpty(text) || MeasureWidth(text) <= width)
            {
                return text;
            }

            var length = text.Length;
            while (length > 0 && MeasureWidth(text.Substring(0, length) + Ellipsis) > width)
            {
                length--;
            }

            return text.Substring(0, length) + Ellipsis;
        }

        private static double MeasureWidth(string text)
        {
            var typeface = new Typeface(SystemFonts.MessageFontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            // The text is measured in the system message font at its size with the current UI
            // culture, and trailing whitespace counts toward the width.
            var formattedText = new FormattedText(text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                                                  typeface, SystemFonts.MessageFontSize, Brushes.Black);
            return formattedText.WidthIncludingTrailingWhitespace;
        }
    }
}
