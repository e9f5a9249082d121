// Placeholder (packaging): the AvalonEdit stand-in's Rendering namespace (owned by "editor"), which
// EnginPanel.xaml.cs imports; deleted when theirs lands.
namespace ICSharpCode.AvalonEdit.Rendering
{
    public enum KnownLayer { Background }
}
