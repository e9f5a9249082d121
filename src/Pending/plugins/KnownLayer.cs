// Placeholder: the AvalonEdit stand-in (namespace ICSharpCode.AvalonEdit.Rendering, imported by
// AppNavigate) is owned by "editor"; deleted when its code lands.
namespace ICSharpCode.AvalonEdit.Rendering
{
    public enum KnownLayer { Background }
}
