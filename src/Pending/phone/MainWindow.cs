// Placeholder for MainWindow members of "packaging" (UnPackApk) and "plugins" (ShowAdornerDecorator); deleted when that code lands.
namespace ApkHelper
{
    public partial class MainWindow
    {
        public void UnPackApk(string apkPath)
        {
            throw new System.NotImplementedException();
        }

        public void ShowAdornerDecorator(bool show)
        {
            throw new System.NotImplementedException();
        }
    }
}
