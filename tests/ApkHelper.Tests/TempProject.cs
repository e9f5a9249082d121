using System;
using System.IO;

namespace ApkHelper.Tests
{
    /// <summary>A small project folder under the temp folder; Dir ends with a separator.</summary>
    internal sealed class TempProject : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "apkh" + Guid.NewGuid().ToString("N")) + "/";

        public TempProject() => Directory.CreateDirectory(Dir);

        public TempProject Write(string relative, string content)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Dir + relative));
            File.WriteAllText(Dir + relative, content);
            return this;
        }

        public string Read(string relative) => File.ReadAllText(Dir + relative);

        public bool Exists(string relative) => File.Exists(Dir + relative) || Directory.Exists(Dir + relative);

        public void Dispose() => Directory.Delete(Dir, true);
    }
}
