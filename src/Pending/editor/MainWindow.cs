// Placeholders (editor area): MainWindow members owned by plugins, deleted when their code lands.
namespace ApkHelper
{
    public partial class MainWindow
    {
        public void SetLoading(bool loading) { throw new System.NotImplementedException(); }
    }
}
