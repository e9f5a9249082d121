// Stand-in for the adb program (Android Debug Bridge) with one phone behind it; no phone is attached
// to these machines. The phone is a folder (see Device.cs). Answers in the shape of real adb:
//   adb [-s <serial>] devices [-l] | connect <host[:port]> | disconnect [<host:port>] | forward ...
//   | pull <remote>... <local> | push <local>... <remote> | install [-r] <apk> | uninstall <pkg>
//   | reboot [bootloader|recovery] | logcat [-d] [-c] [<tag>:<priority>...] | shell <command> (Shell.cs)
//   | get-state | get-serialno | version | start-server | kill-server | wait-for-device
// Errors go to stderr; the exit code is 0 on success and 1 on failure (a shell command's own code).
using System.Diagnostics;
using System.Text;

namespace AdbDevice
{
    public static class Program
    {
        public static void Out(string line) => Console.Out.Write(line + "\n");
        public static void Err(string line) => Console.Error.Write(line + "\n");

        public static int Main(string[] argv)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            List<string> args = argv.Select(a => a.Trim()).Where(a => a != "").ToList();
            string serial = null;
            while (args.Count > 0)
            {
                if (args[0] == "-s" && args.Count > 1) { serial = args[1]; args.RemoveRange(0, 2); }
                else if ((args[0] == "-H" || args[0] == "-P") && args.Count > 1) args.RemoveRange(0, 2);
                else if (args[0] == "-d" || args[0] == "-e") args.RemoveAt(0);
                else break;
            }
            if (args.Count == 0)
            {
                Err("usage: adb [-s SERIAL] devices|connect|disconnect|forward|pull|push|install|uninstall|reboot|logcat|shell ...");
                return 1;
            }
            Device.Ensure();
            string cmd = args[0];
            List<string> rest = args.Skip(1).ToList();
            switch (cmd)
            {
                case "devices": return Devices(rest.Contains("-l"));
                case "connect": return Connect(rest);
                case "disconnect": return Disconnect(rest);
                case "version": Out("Android Debug Bridge version 1.0.41\nVersion 35.0.2-stand-in\nInstalled as " + Environment.ProcessPath); return 0;
                case "start-server": case "kill-server": return 0;
            }
            if (Device.IsOff) { Err("adb: no devices/emulators found"); return 1; }
            if (serial != null && serial != Device.Serial && !Device.ReadState("connected").Contains(serial))
            {
                Err("adb: device '" + serial + "' not found");
                return 1;
            }
            switch (cmd)
            {
                case "shell": case "exec-out": return Shell.Run(string.Join(" ", rest.SkipWhile(a => a == "-t" || a == "-T" || a == "-x")));
                case "pull": return Pull(rest);
                case "push": return Push(rest);
                case "install": return Install(rest);
                case "uninstall": return Uninstall(rest.Where(a => !a.StartsWith("-")).LastOrDefault());
                case "reboot": return Reboot(rest.FirstOrDefault() ?? "");
                case "logcat": return Logcat(rest);
                case "forward": return Forward(rest);
                case "get-state": Out("device"); return 0;
                case "get-serialno": Out(Device.Serial); return 0;
                case "wait-for-device": return 0;
            }
            Err("adb: unknown command " + cmd);
            return 1;
        }

        private static int Devices(bool longForm)
        {
            Out("List of devices attached");
            if (!Device.IsOff)
            {
                SortedDictionary<string, string> p = Device.Props();
                string more = longForm ? " product:" + p.GetValueOrDefault("ro.product.name", "") + " model:" + p.GetValueOrDefault("ro.product.model", "").Replace(' ', '_')
                    + " device:" + p.GetValueOrDefault("ro.product.device", "") + " transport_id:1" : "";
                Out(Device.Serial + "\tdevice" + more);
                foreach (string addr in Device.ReadState("connected")) Out(addr + "\tdevice" + more);
            }
            Out("");
            return 0;
        }

        private static int Connect(List<string> a)
        {
            if (a.Count == 0) { Err("adb: usage: adb connect HOST[:PORT]"); return 1; }
            string addr = a[0].Contains(':') ? a[0] : a[0] + ":5555";
            if (Device.IsOff) { Out("failed to connect to " + addr); return 1; }
            List<string> connected = Device.ReadState("connected");
            if (connected.Contains(addr)) { Out("already connected to " + addr); return 0; }
            connected.Add(addr);
            Device.WriteState("connected", connected);
            Out("connected to " + addr);
            return 0;
        }

        private static int Disconnect(List<string> a)
        {
            List<string> connected = Device.ReadState("connected");
            if (a.Count == 0) { Device.WriteState("connected", new string[0]); Out("disconnected everything"); return 0; }
            string addr = a[0].Contains(':') ? a[0] : a[0] + ":5555";
            if (!connected.Remove(addr)) { Err("error: no such device '" + addr + "'"); return 1; }
            Device.WriteState("connected", connected);
            Out("disconnected " + addr);
            return 0;
        }

        private static int Forward(List<string> a)
        {
            List<string> rules = Device.ReadState("forward");
            if (a.Count > 0 && a[0] == "--list") { rules.ForEach(Out); return 0; }
            if (a.Count > 0 && a[0] == "--remove-all") rules.Clear();
            else if (a.Count > 1 && a[0] == "--remove")
            {
                if (rules.RemoveAll(r => r.Split(' ')[1] == a[1]) == 0) { Err("adb: error: listener '" + a[1] + "' not found"); return 1; }
            }
            else if (a.Count == 2 || (a.Count == 3 && a[0] == "--no-rebind"))
            {
                string local = a[a.Count - 2], remote = a[a.Count - 1];
                // As adb: a jdwp forward needs a running app's pid.
                if (remote.StartsWith("jdwp:") && !Device.ReadState("processes").Any(r => "jdwp:" + r.Split(' ')[1] == remote))
                {
                    Err("adb: error: cannot forward to " + remote + ": no such debuggable process");
                    return 1;
                }
                rules.RemoveAll(r => r.Split(' ')[1] == local);
                rules.Add(Device.Serial + " " + local + " " + remote);
            }
            else { Err("adb: usage: adb forward LOCAL REMOTE"); return 1; }
            Device.WriteState("forward", rules);
            return 0;
        }

        /// <summary>A path on this computer as given (a Windows-style path from the program is read with '/').</summary>
        private static string LocalPath(string p) => Unquote(Path.DirectorySeparatorChar == '/' ? p.Replace('\\', '/') : p);

        private static string Unquote(string p) => p.Length > 1 && (p[0] == '\'' || p[0] == '"') && p[p.Length - 1] == p[0] ? p.Substring(1, p.Length - 2) : p;

        /// <summary>Copies a file or a folder (without the stand-in's .adb state), creating parents; returns the files copied.</summary>
        private static int Copy(string src, string dst, ref long bytes)
        {
            if (File.Exists(src))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(dst)));
                File.Copy(src, dst, true);
                bytes += new FileInfo(src).Length;
                return 1;
            }
            Directory.CreateDirectory(dst);
            int n = 0;
            foreach (string e in Directory.GetFileSystemEntries(src))
                if (Path.GetFullPath(e) != Device.State) n += Copy(e, Path.Combine(dst, Path.GetFileName(e)), ref bytes);
            return n;
        }

        private static string Summary(string what, int n, string verb, long bytes, Stopwatch sw) =>
            what + ": " + n + " file" + (n == 1 ? "" : "s") + " " + verb + ", 0 skipped. " + (bytes / Math.Max(sw.Elapsed.TotalSeconds, 0.001) / 1e6).ToString("0.0")
            + " MB/s (" + bytes + " bytes in " + sw.Elapsed.TotalSeconds.ToString("0.000") + "s)";

        private static int Pull(List<string> a)
        {
            a = a.Where(x => x != "-a" && x != "-z" && x != "-Z").ToList();
            if (a.Count == 0) { Err("adb: pull requires an argument"); return 1; }
            string local = a.Count > 1 ? LocalPath(a[a.Count - 1]) : ".";
            // As real adb: a local path that does not exist yet needs its folder to exist.
            if (!Directory.Exists(local) && !Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(local))))
            {
                Err("adb: error: cannot create file/directory '" + local + "': No such file or directory");
                return 1;
            }
            int rc = 0;
            foreach (string r in a.Count > 1 ? a.Take(a.Count - 1) : a)
            {
                string remote = Unquote(r), src = Device.Local(remote);
                if (!File.Exists(src) && !Directory.Exists(src))
                {
                    Err("adb: error: failed to stat remote object '" + remote + "': No such file or directory");
                    rc = 1;
                    continue;
                }
                string name = Path.GetFileName(Device.Normalize(remote));
                string dst = Directory.Exists(local) ? Path.Combine(local, name == "" ? "root" : name) : local;
                long bytes = 0;
                Stopwatch sw = Stopwatch.StartNew();
                int n = Copy(src, dst, ref bytes);
                Out(Summary(remote, n, "pulled", bytes, sw));
            }
            return rc;
        }

        private static int Push(List<string> a)
        {
            a = a.Where(x => x != "--sync" && x != "-z" && x != "-Z").ToList();
            if (a.Count < 2) { Err("adb: push requires an argument"); return 1; }
            string remote = Unquote(a[a.Count - 1]);
            int rc = 0;
            foreach (string l in a.Take(a.Count - 1))
            {
                string src = LocalPath(l);
                if (!File.Exists(src) && !Directory.Exists(src))
                {
                    Err("adb: error: cannot stat '" + l + "': No such file or directory");
                    rc = 1;
                    continue;
                }
                string target = Device.Normalize(remote);
                if (remote.EndsWith("/") || Directory.Exists(Device.Local(remote)))
                    target = Device.Normalize(target + "/" + Path.GetFileName(Path.TrimEndingDirectorySeparator(src)));
                if (!Device.Writable(target))
                {
                    Err("adb: error: failed to copy '" + l + "' to '" + target + "': remote couldn't create file: "
                        + (target == "/" || target.StartsWith("/system") ? "Read-only file system" : "Permission denied"));
                    rc = 1;
                    continue;
                }
                long bytes = 0;
                Stopwatch sw = Stopwatch.StartNew();
                int n = Copy(src, Device.Local(target), ref bytes);
                Out(Summary(l, n, "pushed", bytes, sw));
            }
            return rc;
        }

        private static int Install(List<string> a)
        {
            string apk = a.Where(x => !x.StartsWith("-")).LastOrDefault();
            if (apk == null) { Err("adb: install requires an apk argument"); return 1; }
            string path = LocalPath(apk);
            if (!File.Exists(path)) { Err("adb: failed to stat " + apk + ": No such file or directory"); return 1; }
            Out("Performing Streamed Install");
            string pkg = Device.PackageOf(path);
            if (pkg == null)
            {
                Device.Log('E', "PackageManager", "Failed to parse " + Path.GetFileName(path));
                Err("adb: failed to install " + apk + ": Failure [INSTALL_PARSE_FAILED_NOT_APK: Failed to parse " + apk + "]");
                return 1;
            }
            if (Device.Packages(true, false).ContainsKey(pkg) && !a.Contains("-r"))
            {
                Err("adb: failed to install " + apk + ": Failure [INSTALL_FAILED_ALREADY_EXISTS: Attempt to re-install " + pkg + " without first uninstalling.]");
                return 1;
            }
            string dir = Path.Combine(Device.Root, "data", "app", pkg);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            File.Copy(path, Path.Combine(dir, "base.apk"));
            Device.Log('I', "PackageManager", "Package " + pkg + " installed from " + Path.GetFileName(path));
            Out("Success");
            return 0;
        }

        public static int Uninstall(string pkg)
        {
            if (pkg == null || !Device.Packages(true, false).ContainsKey(pkg))
            {
                Out("Failure [DELETE_FAILED_INTERNAL_ERROR]");
                return 1;
            }
            Directory.Delete(Path.Combine(Device.Root, "data", "app", pkg), true);
            Device.Log('I', "PackageManager", "Package " + pkg + " removed");
            Out("Success");
            return 0;
        }

        public static int Reboot(string target)
        {
            if (target != "" && target != "bootloader" && target != "recovery" && target != "fastboot" && target != "sideload")
            {
                Err("adb: reboot: unknown target '" + target + "'");
                return 1;
            }
            Device.Log('I', "ShutdownThread", "Rebooting, reason: " + (target == "" ? "reboot" : target));
            return 0;
        }

        /// <summary>The device log (.adb/logcat), filtered by tag:priority specs; without -d/-t it keeps following the log.</summary>
        public static int Logcat(List<string> a)
        {
            const string levels = "VDIWEFS";
            string file = Path.Combine(Device.State, "logcat");
            if (a.Contains("-c")) { if (File.Exists(file)) File.Delete(file); return 0; }
            Dictionary<string, int> specs = new Dictionary<string, int>();
            int tail = -1;
            for (int i = 0; i < a.Count; i++)
            {
                if ((a[i] == "-v" || a[i] == "-b" || a[i] == "-t" || a[i] == "-T") && i + 1 < a.Count) { if (a[i].ToLower() == "-t") int.TryParse(a[i + 1], out tail); i++; }
                else if (a[i] == "-s") specs["*"] = levels.IndexOf('S');
                else if (a[i].Contains(':') && !a[i].StartsWith("-")) specs[a[i].Substring(0, a[i].LastIndexOf(':'))] = Math.Max(0, levels.IndexOf(char.ToUpper(a[i][a[i].Length - 1])));
            }
            bool Pass(string line)
            {
                string[] f = line.Split(' ', 6, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length < 6) return true;
                string tag = f[5].Split(':')[0];
                int min = specs.TryGetValue(tag, out int t) ? t : specs.GetValueOrDefault("*", 0);
                return levels.IndexOf(f[4][0]) >= min;
            }
            string[] lines = File.Exists(file) ? File.ReadAllLines(file) : new string[0];
            Out("--------- beginning of main");
            foreach (string l in tail >= 0 ? lines.Skip(Math.Max(0, lines.Length - tail)) : lines) if (Pass(l)) Out(l);
            if (a.Contains("-d") || tail >= 0) return 0;
            for (int seen = lines.Length; ; Thread.Sleep(500))
            {
                Console.Out.Flush();
                lines = File.Exists(file) ? File.ReadAllLines(file) : new string[0];
                foreach (string l in lines.Skip(seen)) if (Pass(l)) Out(l);
                seen = lines.Length;
            }
        }
    }
}
