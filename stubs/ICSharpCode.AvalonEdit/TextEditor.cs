// Stand-in for the outside ICSharpCode.AvalonEdit text editor (not served by any registry): a
// TextEditor drawn over a plain WPF TextBox, with only the members the program calls (caret,
// selection, lines, document insert, scroll, read-only, options). It gives no colouring.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;

namespace ICSharpCode.AvalonEdit
{
    public class TextEditor : ContentControl
    {
        private readonly TextBox box = new TextBox
        {
            AcceptsReturn = true,
            AcceptsTab = true,
            TextWrapping = TextWrapping.NoWrap,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            IsInactiveSelectionHighlightEnabled = true
        };

        public TextEditor()
        {
            TextArea = new TextArea(box);
            Content = TextArea;
            Document = new TextDocument(box);
            Options = new TextEditorOptions();
            box.TextChanged += delegate
            {
                IsModified = true;
                TextChanged?.Invoke(this, EventArgs.Empty);
            };
        }

        public event EventHandler TextChanged;

        /// <summary>Focus given to the editor goes on to its text, as in AvalonEdit.</summary>
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (e.NewFocus == this)
            {
                box.Focus();
            }
        }

        public TextArea TextArea { get; private set; }

        public TextDocument Document { get; set; }

        public TextEditorOptions Options { get; set; }

        public IHighlightingDefinition SyntaxHighlighting { get; set; }

        public bool ShowLineNumbers { get; set; }

        public bool IsModified { get; set; }

        public bool IsReadOnly
        {
            get { return box.IsReadOnly; }
            set { box.IsReadOnly = value; }
        }

        public string Text
        {
            get { return box.Text; }
            set { box.Text = value ?? ""; box.CaretIndex = 0; }
        }

        public string SelectedText
        {
            get { return box.SelectedText; }
            set { box.SelectedText = value ?? ""; }
        }

        public int SelectionStart => box.SelectionStart;

        public int SelectionLength => box.SelectionLength;

        public int CaretOffset
        {
            get { return box.CaretIndex; }
            set { box.CaretIndex = Math.Max(0, Math.Min(value, box.Text.Length)); }
        }

        public void Select(int start, int length)
        {
            if (start < 0 || start > box.Text.Length)
            {
                return;
            }
            box.Select(start, Math.Min(length, box.Text.Length - start));
        }

        public void ScrollToLine(int line)
        {
            if (line >= 1 && line <= box.LineCount)
            {
                box.ScrollToLine(line - 1);
            }
        }

        public void BeginChange()
        {
            box.BeginChange();
        }

        public void EndChange()
        {
            box.EndChange();
        }

        public TextViewPosition? GetPositionFromPoint(Point point)
        {
            int offset = box.GetCharacterIndexFromPoint(TranslatePoint(point, box), true);
            if (offset < 0)
            {
                return null;
            }
            DocumentLine line = Document.GetLineByOffset(offset);
            return new TextViewPosition(line.LineNumber, offset - line.Offset + 1);
        }
    }

    public class TextEditorOptions
    {
        public bool EnableHyperlinks { get; set; } = true;

        public bool EnableEmailHyperlinks { get; set; } = true;

        public bool EnableRectangularSelection { get; set; } = true;
    }

    /// <summary>A caret place: line and column, both from 1.</summary>
    public struct TextViewPosition
    {
        public TextViewPosition(int line, int column)
        {
            Line = line;
            Column = column;
        }

        public int Line { get; }

        public int Column { get; }
    }
}
