// Stand-in for an Android phone behind adb: the phone is a folder (env var ADB_STUB_DEVICE, default a
// "device" folder beside the program) whose root is the phone's "/".
//   system/build.prop            the properties getprop prints (key=value); ro.serialno is the serial
//   data/app/<package>/base.apk  the installed (third-party) apps; system/app/<package>/*.apk system apps
//   sdcard/, data/local/tmp/     where the shell user may write (push, rm, mv, screencap)
//   .adb/                        the stand-in's own state: connected (adb connect), forward, processes
//                                (the apps am start started, with their pids), logcat (the
//                                device log), screen.png (the screen, if given), off (powered off by
//                                "shell reboot -p"; delete it to switch the phone on again)
using System.IO.Compression;
using System.Text;

namespace AdbDevice
{
    public static class Device
    {
        public static readonly string Root = Path.GetFullPath(Environment.GetEnvironmentVariable("ADB_STUB_DEVICE") is string s && s != ""
            ? s : Path.Combine(AppContext.BaseDirectory, "device"));
        public static string State => Path.Combine(Root, ".adb");

        /// <summary>Creates a fresh phone when the folder does not exist yet.</summary>
        public static void Ensure()
        {
            if (Directory.Exists(Root)) return;
            foreach (string d in new[] { "sdcard/Download", "sdcard/DCIM/Camera", "sdcard/Pictures", "data/app", "data/local/tmp", "system/app" })
                Directory.CreateDirectory(Path.Combine(Root, d));
            File.WriteAllText(Path.Combine(Root, "system/build.prop"), "ro.serialno=emulator-5554\nro.product.brand=Android\n"
                + "ro.product.model=Stand-in Phone\nro.product.manufacturer=Stand-in\nro.product.device=standin\nro.product.name=standin\n"
                + "ro.build.version.release=11\nro.build.version.sdk=30\nro.product.cpu.abi=arm64-v8a\npersist.sys.locale=zh-CN\n");
            Log('I', "SystemServer", "boot completed");
        }

        public static SortedDictionary<string, string> Props()
        {
            SortedDictionary<string, string> props = new SortedDictionary<string, string>(StringComparer.Ordinal);
            string file = Path.Combine(Root, "system/build.prop");
            if (File.Exists(file))
                foreach (string line in File.ReadAllLines(file))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0 && !line.TrimStart().StartsWith("#")) props[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            if (!props.ContainsKey("ro.serialno")) props["ro.serialno"] = "emulator-5554";
            return props;
        }

        public static string Serial => Props()["ro.serialno"];
        public static bool IsOff => File.Exists(Path.Combine(State, "off"));

        /// <summary>Lines of a state file (empty when it does not exist).</summary>
        public static List<string> ReadState(string name)
        {
            string file = Path.Combine(State, name);
            return File.Exists(file) ? File.ReadAllLines(file).Where(l => l != "").ToList() : new List<string>();
        }

        public static void WriteState(string name, IEnumerable<string> lines)
        {
            Directory.CreateDirectory(State);
            File.WriteAllLines(Path.Combine(State, name), lines);
        }

        /// <summary>Appends a line to the device log in logcat's threadtime form.</summary>
        public static void Log(char priority, string tag, string message)
        {
            Directory.CreateDirectory(State);
            File.AppendAllText(Path.Combine(State, "logcat"), DateTime.Now.ToString("MM-dd HH:mm:ss.fff") + "  "
                + Environment.ProcessId.ToString().PadLeft(5) + "  " + Environment.ProcessId.ToString().PadLeft(5) + " " + priority + " " + tag + ": " + message + "\n");
        }

        /// <summary>The absolute phone path of a path given on the phone ("/" is the working folder).</summary>
        public static string Normalize(string path)
        {
            List<string> parts = new List<string>();
            foreach (string p in path.Replace('\\', '/').Split('/'))
            {
                if (p == "" || p == ".") continue;
                if (p == "..") { if (parts.Count > 0) parts.RemoveAt(parts.Count - 1); }
                else parts.Add(p);
            }
            string abs = "/" + string.Join("/", parts);
            foreach (string alias in new[] { "/storage/emulated/0", "/storage/self/primary", "/mnt/sdcard" })
                if (abs == alias || abs.StartsWith(alias + "/")) abs = "/sdcard" + abs.Substring(alias.Length);
            return abs;
        }

        /// <summary>The local file or folder that holds a phone path.</summary>
        public static string Local(string phonePath)
        {
            string abs = Normalize(phonePath);
            return abs == "/" ? Root : Path.Combine(Root, abs.Substring(1));
        }

        /// <summary>Whether the shell user may change a phone path (shared storage and /data/local/tmp only).</summary>
        public static bool Writable(string phonePath)
        {
            string abs = Normalize(phonePath);
            return abs.StartsWith("/sdcard/") || abs.StartsWith("/data/local/tmp/");
        }

        /// <summary>Installed packages: name -> phone path of its APK. thirdParty/system pick the kinds listed.</summary>
        public static SortedDictionary<string, string> Packages(bool thirdParty = true, bool system = true)
        {
            SortedDictionary<string, string> result = new SortedDictionary<string, string>(StringComparer.Ordinal);
            foreach (string kind in new[] { "data/app", "system/app" })
            {
                if (kind == "data/app" ? !thirdParty : !system) continue;
                string dir = Path.Combine(Root, kind);
                if (!Directory.Exists(dir)) continue;
                foreach (string pkgDir in Directory.GetDirectories(dir))
                {
                    string apk = File.Exists(Path.Combine(pkgDir, "base.apk")) ? Path.Combine(pkgDir, "base.apk")
                        : Directory.GetFiles(pkgDir, "*.apk").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
                    if (apk != null) result[Path.GetFileName(pkgDir)] = "/" + kind + "/" + Path.GetFileName(pkgDir) + "/" + Path.GetFileName(apk);
                }
            }
            return result;
        }

        /// <summary>
        /// The package name of an APK file: the package attribute of its AndroidManifest.xml (binary or
        /// text); when the file has none (not a real APK), its file name if that looks like a package name.
        /// </summary>
        public static string PackageOf(string apkPath)
        {
            try
            {
                using ZipArchive zip = ZipFile.OpenRead(apkPath);
                ZipArchiveEntry entry = zip.GetEntry("AndroidManifest.xml");
                if (entry != null)
                {
                    using MemoryStream ms = new MemoryStream();
                    using (Stream st = entry.Open()) st.CopyTo(ms);
                    byte[] b = ms.ToArray();
                    string pkg = b.Length > 8 && b[0] == 3 && b[1] == 0 ? BinaryManifestPackage(b)
                        : System.Text.RegularExpressions.Regex.Match(Encoding.UTF8.GetString(b), "package\\s*=\\s*\"([^\"]+)\"").Groups[1].Value;
                    if (!string.IsNullOrEmpty(pkg)) return pkg;
                }
            }
            catch (InvalidDataException) { }
            string name = Path.GetFileNameWithoutExtension(apkPath);
            return System.Text.RegularExpressions.Regex.IsMatch(name, @"^[A-Za-z][\w]*(\.[A-Za-z][\w]*)+$") ? name : null;
        }

        /// <summary>The package attribute of the manifest element of a compiled (binary XML) manifest.</summary>
        private static string BinaryManifestPackage(byte[] b)
        {
            List<string> strings = new List<string>();
            int pos = BitConverter.ToUInt16(b, 2);
            while (pos + 8 <= b.Length)
            {
                int type = BitConverter.ToUInt16(b, pos), headerSize = BitConverter.ToUInt16(b, pos + 2), size = BitConverter.ToInt32(b, pos + 4);
                if (size <= 0) break;
                if (type == 0x0001) // string pool
                {
                    int count = BitConverter.ToInt32(b, pos + 8), start = pos + BitConverter.ToInt32(b, pos + 20);
                    bool utf8 = (BitConverter.ToInt32(b, pos + 16) & 0x100) != 0;
                    for (int i = 0; i < count; i++)
                    {
                        int p = start + BitConverter.ToInt32(b, pos + headerSize + i * 4);
                        if (utf8)
                        {
                            p += (b[p] & 0x80) != 0 ? 2 : 1;
                            int len = (b[p] & 0x80) != 0 ? ((b[p] & 0x7f) << 8) | b[p + 1] : b[p];
                            p += (b[p] & 0x80) != 0 ? 2 : 1;
                            strings.Add(Encoding.UTF8.GetString(b, p, len));
                        }
                        else
                        {
                            int len = BitConverter.ToUInt16(b, p);
                            if ((len & 0x8000) != 0) { len = ((len & 0x7fff) << 16) | BitConverter.ToUInt16(b, p + 2); p += 2; }
                            strings.Add(Encoding.Unicode.GetString(b, p + 2, len * 2));
                        }
                    }
                }
                else if (type == 0x0102) // start element
                {
                    int name = BitConverter.ToInt32(b, pos + 20), attrStart = pos + headerSize + BitConverter.ToUInt16(b, pos + 24);
                    int attrSize = BitConverter.ToUInt16(b, pos + 26), attrCount = BitConverter.ToUInt16(b, pos + 28);
                    if (name >= 0 && name < strings.Count && strings[name] == "manifest")
                    {
                        for (int i = 0; i < attrCount; i++)
                        {
                            int a = attrStart + i * attrSize, attrName = BitConverter.ToInt32(b, a + 4), raw = BitConverter.ToInt32(b, a + 8);
                            if (attrName >= 0 && attrName < strings.Count && strings[attrName] == "package")
                                return raw >= 0 && raw < strings.Count ? strings[raw] : null;
                        }
                        return null;
                    }
                }
                pos += size;
            }
            return null;
        }
    }
}
