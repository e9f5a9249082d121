using System.IO;
using System.Linq;
using ApkHelper.Control;

namespace ApkHelper.Library
{
    public static class CommonOpenFileMethod
    {
        /// <summary>Opens a file with the program the system gives its type.</summary>
        public static void OpenFile(string path)
        {
            Common.openApp(path);
        }

        /// <summary>
        /// Java code into the project's javacode folder: of the whole APK (source.apk: the folder is
        /// opened), or of one smali class (its .java is opened in the editor).
        /// </summary>
        public static void OpenJavaCode(string path)
        {
            string outDir = Path.Combine(SelectApkPanel.apkSourcePath, "javacode");
            if (!path.EndsWith(".smali"))
            {
                JBDJavaGen.DecompileThen(path, outDir, false, ProcessHelper.OpenDir);
                return;
            }
            string className = File.ReadLines(path).Where(l => l.StartsWith(".class")).Select(l => Common.StringsAfter(l, " L", ";")).FirstOrDefault() ?? "";
            string javaFile = className.Split('$')[0].Replace('/', Path.DirectorySeparatorChar) + ".java";
            JBDJavaGen.DecompileThen(path, outDir, false, sources =>
            {
                if (File.Exists(Path.Combine(sources, javaFile)))
                {
                    Common.editFile(MainWindow.mainWindow, Path.Combine(sources, javaFile));
                }
                else
                {
                    ProcessHelper.OpenDir(sources);
                }
            });
        }

        /// <summary>The smali file of a class ("a/b/C" or "La/b/C;") in the project's smali folders; "" if none.</summary>
        public static string GetJavaSourceFile(string smaliClass)
        {
            string name = smaliClass.Trim();
            if (name.StartsWith("L") && name.EndsWith(";"))
            {
                name = name.Substring(1, name.Length - 2);
            }
            DirectoryInfo project = new DirectoryInfo(SelectApkPanel.apkSourcePath);
            if (name == "" || !project.Exists)
            {
                return "";
            }
            return project.GetDirectories("smali*").OrderBy(d => d.Name.Length).ThenBy(d => d.Name)
                .Select(d => Path.Combine(d.FullName, name.Replace('/', Path.DirectorySeparatorChar) + ".smali"))
                .FirstOrDefault(File.Exists) ?? "";
        }
    }
}
