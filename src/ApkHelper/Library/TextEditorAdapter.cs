using ApkHelper.Control;
using ICSharpCode.AvalonEdit;

namespace ApkHelper.Library
{
    /// <summary>IEditor over a TextEditor, for FindReplaceMgr.</summary>
    public class TextEditorAdapter : IEditor
    {
        private readonly TextEditor editor;

        public TextEditorAdapter(TextEditor editor)
        {
            this.editor = editor;
        }

        public string Text => editor.Text;

        public int SelectionStart => editor.SelectionStart;

        public int SelectionLength => editor.SelectionLength;

        public void BeginChange()
        {
            editor.BeginChange();
        }

        public void EndChange()
        {
            editor.EndChange();
        }

        public void Select(int start, int length)
        {
            editor.Select(start, length);
            editor.ScrollToLine(editor.Document.GetLineByOffset(start).LineNumber);
        }

        public void Replace(int start, int length, string ReplaceWith)
        {
            editor.Select(start, length);
            editor.SelectedText = ReplaceWith;
        }

        /// <summary>Two adapters are the same editor when they wrap the same TextEditor.</summary>
        public override bool Equals(object obj)
        {
            return obj is TextEditorAdapter other && other.editor == editor;
        }

        public override int GetHashCode()
        {
            return editor.GetHashCode();
        }
    }
}
