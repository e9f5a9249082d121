using System.IO;
using ApkHelper.Control;

namespace App.Holders
{
    public static class Sentinel29
    {
        /// <summary>Opens the project's Auto.js script (assets\project\main.js) in the editor.</summary>
        public static void LoadEditor(Editor editor)
        {
            string script = SelectApkPanel.apkSourcePath + "assets\\project\\main.js";
            if (File.Exists(script))
            {
                editor.beginEdit(script, "", -1);
            }
        }
    }
}
