using System.IO;
using System.Windows.Controls;

namespace ApkHelper.Control
{
    /// <summary>The current project: its folder and what its Config.ini says of the app.</summary>
    public class ProjectInfoPanel : UserControl
    {
        private readonly TextBlock text = new TextBlock { TextWrapping = System.Windows.TextWrapping.Wrap };

        public ProjectInfoPanel()
        {
            Content = text;
        }

        public void Refresh()
        {
            string dir = SelectApkPanel.apkSourcePath ?? "";
            string ini = dir + "Config.ini";
            text.Text = dir == "" || !File.Exists(ini)
                ? "尚未打开项目"
                : "项目：" + dir + "\n应用：" + IniUtil.Read(ini, "AppName", "") + "\n包名：" + IniUtil.Read(ini, "PackageName", "")
                  + "\n版本：" + IniUtil.Read(ini, "VersionName", "") + "\n入口：" + IniUtil.Read(ini, "MainActivity", "");
        }
    }
}
