// Placeholders for FileHelper members owned by the common area; deleted by the integrator.
using System.IO;

public static partial class FileHelper
{
    public static bool ExistFile(string path) { throw new System.NotImplementedException(); }
    public static string getFileContent(string path) { throw new System.NotImplementedException(); }
    public static void WriteFile(string path, string content) { throw new System.NotImplementedException(); }
    public static DirectoryInfo GetDirectoryInfo(string path) { throw new System.NotImplementedException(); }
}
