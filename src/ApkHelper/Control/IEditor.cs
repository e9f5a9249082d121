/*
 * Declares the editing surface that find-and-replace code works through: reading text and
 * selection, replacing or selecting ranges, and bracketing changes.
 */
namespace ApkHelper.Control
{
    public interface IEditor
    {
        void BeginChange();
        void EndChange();
        void Replace(int start, int length, string ReplaceWith);
        void Select(int start, int length);

        string Text { get; }

        int SelectionStart { get; }
        int SelectionLength { get; }
    }
}
