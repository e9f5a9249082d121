using System;
using System.IO;
using System.IO.Compression;

public static class CompressionHelper
{
    /// <summary>
    /// Extracts the entries under entryDir ("lib", "assets"; "" for all) of the zip into outDir,
    /// keeping their paths. callback, when an Action&lt;string&gt;, gets each entry name.
    /// </summary>
    public static void ExtractZIP(string zipFile, string entryDir, string outDir, object callback)
    {
        string prefix = entryDir == "" ? "" : entryDir.Trim('/', '\\') + "/";
        using (ZipArchive zip = ZipFile.OpenRead(zipFile))
        {
            foreach (ZipArchiveEntry entry in zip.Entries)
            {
                if (!entry.FullName.StartsWith(prefix) || entry.Name == "")
                {
                    continue;
                }
                string target = Path.Combine(outDir, entry.FullName);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                entry.ExtractToFile(target, true);
                (callback as Action<string>)?.Invoke(entry.FullName);
            }
        }
    }
}
