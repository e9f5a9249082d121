using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ApkHelper.View
{
    /// <summary>A one-line text that scrolls from right to left without end.</summary>
    public class UIScrollingLabel : Canvas
    {
        private readonly TextBlock _text = new TextBlock();

        public UIScrollingLabel(double width, double height, string text)
        {
            if (width > 0) Width = width;
            Height = height > 0 ? height : 24;
            ClipToBounds = true;
            Children.Add(_text);
            SizeChanged += (s, e) => Start();
            setText(text);
        }

        public void setText(string text)
        {
            _text.Text = text;
            Start();
        }

        private void Start()
        {
            _text.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            double from = ActualWidth, to = -_text.DesiredSize.Width;
            if (from <= 0) return;
            _text.BeginAnimation(LeftProperty, new DoubleAnimation(from, to, TimeSpan.FromSeconds((from - to) / 60))
            {
                RepeatBehavior = RepeatBehavior.Forever
            });
        }
    }
}
