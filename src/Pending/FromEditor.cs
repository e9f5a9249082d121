// PENDING: throwaway declarations of what the "editor" area (issue 7) writes; deleted when it lands.
using System;
using ApkHelper;

public partial class Common
{
    public static void editFile(MainWindow owner, string path) { throw new NotImplementedException(); }
}
public static class ProcessHelper
{
    public static string RunAdb(string args) { throw new NotImplementedException(); }
}
namespace ApkHelper.Library
{
    public static class ReversalJavaDecompile
    {
        public static void Open(string apkPath) { throw new NotImplementedException(); }
    }
}
namespace ICSharpCode.AvalonEdit.Rendering
{
    public enum KnownLayer { Background }
}
