using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace App.Holders
{
    internal static partial class TextWidthHelper
    {
        /// <summary>The width of the text drawn in the given font.</summary>
        public static double MeasureTextWidth(string text, FontFamily fontFamily, FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch, double fontSize)
        {
            FormattedText formatted = new FormattedText(text ?? "", CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(fontFamily, fontStyle, fontWeight, fontStretch), fontSize, Brushes.Black);
            return formatted.WidthIncludingTrailingWhitespace;
        }
    }
}
