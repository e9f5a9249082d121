using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

public static partial class FileHelper
{
    /// <summary>
    /// The image of a file, read fully at once so the file stays free to be replaced; null when it
    /// does not exist.
    /// </summary>
    public static ImageSource GetImageSource(string path)
    {
        if (!File.Exists(path))
            return null;
        BitmapImage image = new BitmapImage();
        image.BeginInit();
        image.CacheOption = BitmapCacheOption.OnLoad;
        image.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
        image.UriSource = new Uri(Path.GetFullPath(path));
        image.EndInit();
        return image;
    }
}
