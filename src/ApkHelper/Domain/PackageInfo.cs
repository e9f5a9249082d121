using System.IO;
using System.Text.RegularExpressions;

namespace ApkHelper.Domain
{
    /// <summary>What apktool.yml of a decompiled project says of the app.</summary>
    public class PackageInfo
    {
        private readonly string projectDir;
        private readonly int type;

        public PackageInfo(string projectDir, int type)
        {
            this.projectDir = projectDir;
            this.type = type;
        }

        /// <summary>versionName of versionInfo in apktool.yml, "" when absent.</summary>
        public string getAPKVersionName()
        {
            string yml = Path.Combine(projectDir, "apktool.yml");
            if (!File.Exists(yml))
            {
                return "";
            }
            Match m = Regex.Match(File.ReadAllText(yml), "^\\s*versionName:\\s*'?\"?([^'\"\\r\\n]*)", RegexOptions.Multiline);
            return m.Success ? m.Groups[1].Value.Trim() : "";
        }
    }
}
