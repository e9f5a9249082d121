// Stand-in for the outside ICSharpCode.AvalonEdit text editor (not served by any registry).
// This file maps the XAML namespace and makes the namespaces the program imports exist; the
// members the program calls live beside it.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://icsharpcode.net/sharpdevelop/avalonedit", "ICSharpCode.AvalonEdit")]

namespace ICSharpCode.AvalonEdit.Highlighting
{
    /// <summary>A highlighting definition; the stand-in gives no colouring.</summary>
    public interface IHighlightingDefinition
    {
    }
}
