// Stand-in for the outside ICSharpCode.AvalonEdit text editor (not served by any registry): the
// rendering names the program uses. The stand-in draws the TextBox only; layers are repainted whole.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Rendering
{
    public enum KnownLayer
    {
        Background
    }

    public interface IBackgroundRenderer
    {
        KnownLayer Layer { get; }

        void Draw(TextView textView, DrawingContext drawingContext);
    }

    public class TextView : FrameworkElement
    {
        internal readonly TextBox Box;

        public TextView(TextBox box)
        {
            Box = box;
        }

        public void EnsureVisualLines()
        {
            Box.UpdateLayout();
        }

        public void InvalidateLayer(KnownLayer layer)
        {
            Box.InvalidateVisual();
        }
    }

    public static class BackgroundGeometryBuilder
    {
        public static IEnumerable<Rect> GetRectsForSegment(TextView textView, ISegment segment, bool extendToFullWidthAtLineEnd = false)
        {
            Rect rect = textView.Box.GetRectFromCharacterIndex(segment.Offset);
            if (!rect.IsEmpty)
            {
                yield return rect;
            }
        }
    }
}
