// Stand-in for the outside ICSharpCode.AvalonEdit text editor (not served by any registry): the
// text area hosts the TextBox; the caret follows its caret and tells when it moves.
using System;
using System.Windows.Controls;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;

namespace ICSharpCode.AvalonEdit.Editing
{
    public class TextArea : ContentControl
    {
        public TextArea(TextBox box)
        {
            Content = box;
            Caret = new Caret(box);
            TextView = new TextView(box);
        }

        public Caret Caret { get; private set; }

        public TextView TextView { get; private set; }
    }

    public class Caret
    {
        private readonly TextBox box;
        private readonly TextDocument document;

        public Caret(TextBox box)
        {
            this.box = box;
            document = new TextDocument(box);
            box.SelectionChanged += delegate { PositionChanged?.Invoke(this, EventArgs.Empty); };
        }

        public event EventHandler PositionChanged;

        public int Line
        {
            get { return document.GetLineByOffset(box.CaretIndex).LineNumber; }
            set { Position = new TextViewPosition(value, 1); }
        }

        public int Column
        {
            get { return box.CaretIndex - document.GetLineByOffset(box.CaretIndex).Offset + 1; }
            set { Position = new TextViewPosition(Line, value); }
        }

        public TextViewPosition Position
        {
            get { return new TextViewPosition(Line, Column); }
            set
            {
                DocumentLine line = document.GetLineByOffset(document.GetOffset(value.Line));
                int offset = line.Offset + Math.Max(0, Math.Min(value.Column - 1, line.Length));
                // As in AvalonEdit, a caret put inside the selection keeps it (the editor's right click).
                if (box.SelectionLength == 0 || offset < box.SelectionStart || offset > box.SelectionStart + box.SelectionLength)
                {
                    box.CaretIndex = offset;
                }
            }
        }
    }
}
