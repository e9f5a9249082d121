// Placeholder for a member owned by the plugins area (MainWindow.SetLoading); the integrator deletes it.
namespace ApkHelper
{
    public partial class MainWindow
    {
        public void SetLoading(bool loading) { throw new System.NotImplementedException(); }
    }
}
