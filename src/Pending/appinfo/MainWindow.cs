// Placeholder for a MainWindow member owned by the plugins area; deleted by the integrator.
namespace ApkHelper
{
    public partial class MainWindow
    {
        public void SetLoading(bool loading) { throw new System.NotImplementedException(); }
    }
}
