// Stand-in for the outside ICSharpCode.AvalonEdit text editor (not served by any registry): no
// highlighting definitions exist, so every file is shown without colouring.
namespace ICSharpCode.AvalonEdit.Highlighting
{
    public class HighlightingManager
    {
        public static HighlightingManager Instance { get; } = new HighlightingManager();

        public IHighlightingDefinition GetDefinitionByExtension(string extension)
        {
            return null;
        }
    }
}
