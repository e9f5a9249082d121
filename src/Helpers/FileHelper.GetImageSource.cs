using System.Windows.Media;

public static partial class FileHelper
{
    /// <summary>
    /// The image of a file, read fully at once so the file stays free to be replaced; null when it
    /// does not exist.
    /// </summary>
    public static ImageSource GetImageSource(string path)
    {
        return ApkHelper.DB.ImageUtil.ImageFromFile(path);
    }
}
