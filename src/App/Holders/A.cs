/*
 * Measures how wide a label's text would be when drawn in the label's own font settings, and
 * defines a holder that pairs an encoding with byte and char buffers.
 */
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Management;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

using ApkHelper;
using ApkHelper.Control;
using WPF.DazzleUI2.Controls;
using Newtonsoft.Json;
namespace App.Holders
{
    internal static partial class TextWidthHelper
    {
        public static double GetTextDisplayWidth(Label label)
        {
            // Content is turned into a string, so a null Content throws here, and a non-text
            // Content is measured by its ToString form.
            return MeasureTextWidth(label.Content.ToString(), label.FontFamily, label.FontStyle, label.FontWeight, label.FontStretch, label.FontSize);
        }
    }
    internal class EncodingBuffer
    {
        private int bufferSize;
        private byte[] byteBuffer;
        private char[] charBuffer;
        private Encoding encoding;
        private int charPosition;
        private int charLength;
        /// <summary>
        /// Only the char buffer is allocated, with size chars. The byte buffer stays null, and the
        /// position and length start at zero.
        /// </summary>
        internal EncodingBuffer(int size, Encoding textEncoding)
        {
            bufferSize = size;
            encoding = textEncoding;
            charBuffer = new char[size];
        }
    }
}
