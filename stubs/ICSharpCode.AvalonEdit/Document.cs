// Stand-in for the outside ICSharpCode.AvalonEdit text editor (not served by any registry): the
// document of the stand-in TextEditor is the text of its TextBox; lines are counted on '\n'.
using System.Windows.Controls;

namespace ICSharpCode.AvalonEdit.Document
{
    public interface ISegment
    {
        int Offset { get; }

        int Length { get; }
    }

    public class DocumentLine : ISegment
    {
        public DocumentLine(int lineNumber, int offset, int length)
        {
            LineNumber = lineNumber;
            Offset = offset;
            Length = length;
        }

        public int LineNumber { get; private set; }

        public int Offset { get; private set; }

        public int Length { get; private set; }
    }

    public class TextDocument
    {
        private readonly TextBox box;

        public TextDocument(TextBox box)
        {
            this.box = box;
        }

        public void Insert(int offset, string text)
        {
            box.Text = box.Text.Insert(offset, text);
            box.CaretIndex = offset + text.Length;
        }

        public DocumentLine GetLineByOffset(int offset)
        {
            string text = box.Text;
            offset = System.Math.Max(0, System.Math.Min(offset, text.Length));
            int start = offset == 0 ? 0 : text.LastIndexOf('\n', offset - 1) + 1;
            int end = text.IndexOf('\n', offset);
            int number = 1;
            for (int i = 0; i < start; i++)
            {
                if (text[i] == '\n')
                {
                    number++;
                }
            }
            return new DocumentLine(number, start, (end < 0 ? text.Length : end) - start);
        }

        /// <summary>The offset where a line (from 1) begins; the end of the text past the last line.</summary>
        public int GetOffset(int line)
        {
            string text = box.Text;
            int offset = 0;
            for (int i = 1; i < line; i++)
            {
                int next = text.IndexOf('\n', offset);
                if (next < 0)
                {
                    return text.Length;
                }
                offset = next + 1;
            }
            return offset;
        }
    }
}
