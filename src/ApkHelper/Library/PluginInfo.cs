using System;
using System.IO;
using System.Text;

namespace ApkHelper.Library
{
    /// <summary>
    /// One plugin of the plugin folder (Common.pluginDir): a text file whose leading "# key: value"
    /// lines describe it (title, abstract, kind Plugin/Code, target smali or a project xml file,
    /// code_positon) and whose other lines are the code to insert ($var: the register of the
    /// invoke line at the insert point). A folder of the same name beside it holds the files a
    /// "Plugin" copies into the project.
    /// </summary>
    public class PluginInfo
    {
        public string FilePath { get; private set; }

        public string Title { get; private set; }

        public string Abstract { get; private set; }

        public string Kind { get; private set; }

        public string Target { get; private set; }

        /// <summary>The element of the target xml file the code goes into ("" = at the caret).</summary>
        public string CodePosition { get; private set; }

        public string Code { get; private set; }

        public PluginInfo(string filePath)
        {
            FilePath = filePath;
            Title = Path.GetFileNameWithoutExtension(filePath);
            Abstract = Kind = Target = CodePosition = "";
            StringBuilder code = new StringBuilder();
            bool header = true;
            foreach (string line in File.ReadAllLines(filePath, Encoding.UTF8))
            {
                int colon = line.IndexOf(':');
                if (header && line.StartsWith("#") && colon > 0)
                {
                    string value = line.Substring(colon + 1).Trim();
                    switch (line.Substring(1, colon - 1).Trim())
                    {
                        case "title": Title = value; break;
                        case "abstract": Abstract = value; break;
                        case "kind": Kind = value; break;
                        case "target": Target = value; break;
                        case "code_positon": CodePosition = value; break;
                    }
                    continue;
                }
                header = false;
                code.Append(line).Append("\r\n");
            }
            Code = code.ToString().Trim('\r', '\n');
        }
    }
}
