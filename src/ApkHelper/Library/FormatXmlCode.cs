using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace ApkHelper.Library
{
    public static class FormatXmlCode
    {
        /// <summary>
        /// Formats the editor's text for display: xml is indented by four spaces (declaration kept);
        /// any other text (smali) gets its lines without trailing blanks, joined by CRLF.
        /// </summary>
        public static string RestoreOriginalSmaliCodeFromOldDisplay(string text)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.LoadXml(text);
            }
            catch (XmlException)
            {
                return string.Join("\r\n", text.Replace("\r\n", "\n").Split('\n').Select(l => l.TrimEnd()));
            }
            XmlWriterSettings settings = new XmlWriterSettings
            {
                Indent = true,
                IndentChars = "    ",
                NewLineChars = "\r\n",
                Encoding = new UTF8Encoding(false),
                OmitXmlDeclaration = !(doc.FirstChild is XmlDeclaration)
            };
            using (MemoryStream stream = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(stream, settings))
                {
                    doc.Save(writer);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }
}
