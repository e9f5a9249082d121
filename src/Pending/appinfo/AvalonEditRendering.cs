// Placeholder: MergeProject.xaml.cs has `using ICSharpCode.AvalonEdit.Rendering;` (it uses nothing from it).
// The namespace comes with the AvalonEdit stand-in members of the editor area; deleted by the integrator.
namespace ICSharpCode.AvalonEdit.Rendering
{
    internal static class PendingAppinfoNamespace
    {
    }
}
