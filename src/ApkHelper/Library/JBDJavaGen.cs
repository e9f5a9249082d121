using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using ApkHelper.Control;

namespace ApkHelper.Library
{
    /// <summary>
    /// Java code through the outside decompiler (setting "javaDecompiler", a jadx command line:
    /// it reads apk, dex, class and smali files and writes the .java files under outDir\sources).
    /// </summary>
    public static class JBDJavaGen
    {
        /// <summary>Whether the decompiler can be run: a program on PATH, or a file that exists.</summary>
        public static bool Installed
        {
            get { return !Common.JavaDecompiler.Contains("\\") && !Common.JavaDecompiler.Contains("/") || File.Exists(Common.JavaDecompiler); }
        }

        /// <summary>Decompiles input into outDir; deobf renames obfuscated names. Returns the decompiler's output.</summary>
        public static string Decompile(string input, string outDir, bool deobf, DataReceivedEventHandler onData)
        {
            return CmdHelper.Run(Common.JavaDecompiler, (deobf ? "--deobf " : "") + "-d \"" + outDir + "\" \"" + input + "\"", onData);
        }

        /// <summary>Decompiles one .class file into javaFile (nothing when the class file is missing).</summary>
        public static void ByteCodeToCode(string classFile, string javaFile, object callback)
        {
            if (!File.Exists(classFile))
            {
                return;
            }
            string outDir = Path.Combine(Common.tempDir, "javaclass", Guid.NewGuid().ToString("N"));
            Decompile(classFile, outDir, false, callback as DataReceivedEventHandler);
            string made = Directory.Exists(outDir) ? Directory.GetFiles(outDir, "*.java", SearchOption.AllDirectories).FirstOrDefault() : null;
            if (made != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(javaFile));
                File.Copy(made, javaFile, true);
                Directory.Delete(outDir, true);
            }
        }

        /// <summary>
        /// Decompiles on a worker thread while MainWindow shows it is busy, then calls done with the
        /// sources folder on the UI thread; tells the decompiler's output when it wrote nothing.
        /// </summary>
        public static void DecompileThen(string input, string outDir, bool deobf, Action<string> done)
        {
            if (!Installed)
            {
                MessageBox.Show("找不到Java反编译工具，请在设置 javaDecompiler 中指定：" + Common.JavaDecompiler);
                return;
            }
            MainWindow.mainWindow.SetLoading(true);
            Application app = Application.Current;
            new Thread(() =>
            {
                string output = Decompile(input, outDir, deobf, null);
                string sources = Path.Combine(outDir, "sources");
                app.Dispatcher.Invoke(new Action(() =>
                {
                    MainWindow.mainWindow.SetLoading(false);
                    if (Directory.Exists(sources))
                    {
                        done(sources);
                    }
                    else
                    {
                        MessageBox.Show("反编译失败：" + output);
                    }
                }));
            }) { IsBackground = true }.Start();
        }
    }
}
