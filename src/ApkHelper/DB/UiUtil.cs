using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ApkHelper.DB
{
    public static class ControlCommon
    {
        /// <summary>Runs the button's Click handlers as a click would.</summary>
        public static void TriggerButtonClick(Button button)
        {
            button.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent, button));
        }
    }

    public static class DialogBox
    {
        public static MessageBoxResult MsgBox(string text, string caption, MessageBoxButton button = MessageBoxButton.OK)
        {
            return ApkHelper.Utility.ThemeMessageBox.Show(text, caption, button);
        }
    }

    public static class ImageUtil
    {
        /// <summary>The picture of a file, read into memory so the file stays free; null when missing or unreadable.</summary>
        public static BitmapImage ImageFromFile(string fileName)
        {
            if (!File.Exists(fileName)) return null;
            try
            {
                using (FileStream fs = File.OpenRead(fileName))
                {
                    BitmapImage bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.StreamSource = fs;
                    bitmap.EndInit();
                    bitmap.Freeze();
                    return bitmap;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>A picture of the program's resources: "/ApkHelper;component/..." (also with backslashes) or a pack URI.</summary>
        public static ImageSource Load(string uri)
        {
            uri = uri.Replace('\\', '/');
            if (uri.StartsWith("/")) uri = "pack://application:,,," + uri;
            return new BitmapImage(new Uri(uri, UriKind.Absolute));
        }

        /// <summary>A brush of the colour at the middle of the picture.</summary>
        public static Brush ToSolidColorBrush(ImageSource image)
        {
            BitmapSource bitmap = image as BitmapSource;
            if (bitmap == null || bitmap.PixelWidth == 0 || bitmap.PixelHeight == 0) return Brushes.Transparent;
            byte[] px = new byte[4];
            new FormatConvertedBitmap(bitmap, PixelFormats.Bgra32, null, 0)
                .CopyPixels(new Int32Rect(bitmap.PixelWidth / 2, bitmap.PixelHeight / 2, 1, 1), px, 4, 0);
            return new SolidColorBrush(Color.FromArgb(px[3], px[2], px[1], px[0]));
        }
    }
}
