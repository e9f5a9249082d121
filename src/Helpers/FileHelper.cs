using System.IO;
using System.Xml;

/// <summary>File and XML-file helpers (GetImageSource is in FileHelper.GetImageSource.cs).</summary>
public static partial class FileHelper
{
    public static bool FileExists(string path)
    {
        return File.Exists(path);
    }

    public static bool ExistFile(string path)
    {
        return File.Exists(path);
    }

    public static void Delete(string path)
    {
        File.Delete(path);
    }

    public static DirectoryInfo GetDirectoryInfo(string path)
    {
        return new DirectoryInfo(path);
    }

    /// <summary>The file's text in its own encoding, "" when it is missing.</summary>
    public static string ReadFile(string path)
    {
        return Common.ReadFile(path);
    }

    public static string getFileContent(string path)
    {
        return Common.ReadFile(path);
    }

    public static void WriteFile(string path, string content)
    {
        Common.writeFileWithXmlNS(path, content);
    }

    public static void OpenXmlFile(XmlDocument doc, string path)
    {
        doc.Load(path);
    }

    public static void OpenFromXmlFile(XmlDocument doc, string path)
    {
        OpenXmlFile(doc, path);
    }

    public static void SaveXmlFile(XmlDocument doc, string path)
    {
        doc.Save(path);
    }
}
