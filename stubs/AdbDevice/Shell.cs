// Stand-in for the phone's shell behind "adb shell" (part of the adb stand-in). The words after
// "shell" are joined and split again the way sh does ('...', "...", \), and the command (its name
// without a folder, e.g. /system/bin/screencap) is one of: ls [-l -a -d -F -p], rm [-r -f], mv,
// mkdir [-p], cat, echo, getprop [key], screencap [-p] [file], pm list packages [-3 -s -f] | path |
// uninstall, monkey -p <pkg> ... <count>, am start [-D -W -S] -n <pkg>/<activity> | force-stop,
// pidof <pkg>... (the apps that am start started), reboot [-p] [target], logcat. Anything else:
// "inaccessible or not found", exit 127.
using System.Text;
using static AdbDevice.Program;

namespace AdbDevice
{
    public static class Shell
    {
        public static int Run(string commandLine)
        {
            List<string> w = Split(commandLine);
            if (w.Count == 0) { Err("adb: the stand-in has no interactive shell; give a command"); return 1; }
            List<string> a = w.Skip(1).ToList();
            switch (w[0].Substring(w[0].LastIndexOf('/') + 1))
            {
                case "ls": return Ls(a);
                case "rm": return Rm(a);
                case "mv": return Mv(a);
                case "mkdir": return Mkdir(a);
                case "cat": return Cat(a);
                case "echo": Out(string.Join(" ", a)); return 0;
                case "getprop":
                    SortedDictionary<string, string> props = Device.Props();
                    if (a.Count > 0) Out(props.GetValueOrDefault(a[0], ""));
                    else foreach (var p in props) Out("[" + p.Key + "]: [" + p.Value + "]");
                    return 0;
                case "screencap": return Screencap(a);
                case "pm": return Pm(a);
                case "monkey": return Monkey(a);
                case "am": return Am(a);
                case "pidof":
                    List<string> pids = Device.ReadState("processes").Where(r => a.Contains(r.Split(' ')[0])).Select(r => r.Split(' ')[1]).ToList();
                    if (pids.Count > 0) Out(string.Join(" ", pids));
                    return pids.Count > 0 ? 0 : 1;
                case "reboot":
                    if (!a.Contains("-p")) return Reboot(a.FirstOrDefault() ?? "");
                    Device.Log('I', "ShutdownThread", "Shutting down (power off)");
                    Device.WriteState("off", new[] { DateTime.Now.ToString("s") });
                    return 0;
                case "logcat": return Logcat(a);
            }
            Err("/system/bin/sh: " + w[0] + ": inaccessible or not found");
            return 127;
        }

        /// <summary>Splits a command line into words as sh does for quotes and backslashes.</summary>
        public static List<string> Split(string s)
        {
            List<string> words = new List<string>();
            StringBuilder cur = null;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { if (cur != null) words.Add(cur.ToString()); cur = null; continue; }
                cur ??= new StringBuilder();
                if (c == '\'') { int end = s.IndexOf('\'', i + 1); if (end < 0) end = s.Length; cur.Append(s, i + 1, end - i - 1); i = end; }
                else if (c == '"')
                {
                    for (i++; i < s.Length && s[i] != '"'; i++)
                    {
                        if (s[i] == '\\' && i + 1 < s.Length && "\"\\$`".IndexOf(s[i + 1]) >= 0) i++;
                        cur.Append(s[i]);
                    }
                }
                else if (c == '\\' && i + 1 < s.Length) cur.Append(s[++i]);
                else cur.Append(c);
            }
            if (cur != null) words.Add(cur.ToString());
            return words;
        }

        private static (string flags, List<string> args) Options(List<string> a) =>
            (string.Concat(a.Where(x => x.StartsWith("-") && x.Length > 1).Select(x => x.Substring(1))), a.Where(x => !(x.StartsWith("-") && x.Length > 1)).ToList());

        private static bool Exists(string local) => File.Exists(local) || Directory.Exists(local);

        /// <summary>
        /// ls: one name per line; with -l toybox's long form, after a "total N" line:
        /// "drwxrwx--x 2 root sdcard_rw 4096 2026-12-13 18:00 Download" (type+mode, links, owner, group,
        /// size, date, time, name; the name is the rest of the line and may hold spaces).
        /// </summary>
        private static int Ls(List<string> arg)
        {
            var (flags, paths) = Options(arg);
            if (paths.Count == 0) paths.Add("/");
            int rc = 0;
            for (int n = 0; n < paths.Count; n++)
            {
                string p = paths[n], local = Device.Local(p);
                if (!Exists(local)) { Err("ls: " + p + ": No such file or directory"); rc = 1; continue; }
                List<(string name, FileSystemInfo info)> entries = new List<(string, FileSystemInfo)>();
                if (File.Exists(local) || flags.Contains('d')) entries.Add((p, File.Exists(local) ? new FileInfo(local) : new DirectoryInfo(local)));
                else
                {
                    DirectoryInfo dir = new DirectoryInfo(local);
                    if (paths.Count > 1) Out((n > 0 ? "\n" : "") + p + ":");
                    if (flags.Contains('a')) { entries.Add((".", dir)); entries.Add(("..", dir.Parent ?? dir)); }
                    entries.AddRange(dir.GetFileSystemInfos().Where(e => e.FullName != Device.State && (flags.Contains('a') || !e.Name.StartsWith(".")))
                        .OrderBy(e => e.Name, StringComparer.Ordinal).Select(e => (e.Name, e)));
                }
                bool sdcard = Device.Normalize(p).StartsWith("/sdcard");
                string Mark(FileSystemInfo e) => e is DirectoryInfo && (flags.Contains('F') || flags.Contains('p')) ? "/" : "";
                if (!flags.Contains('l')) { entries.ForEach(e => Out(e.name + Mark(e.info))); continue; }
                long Size(FileSystemInfo e) => e is FileInfo f ? f.Length : 4096;
                int width = entries.Select(e => Size(e.info).ToString().Length).DefaultIfEmpty(1).Max();
                if (!File.Exists(local)) Out("total " + entries.Sum(e => (Size(e.info) + 4095) / 4096 * 4));
                foreach (var (name, info) in entries)
                    Out((info is DirectoryInfo ? "drwxrwx--x 2 " : "-rw-rw---- 1 ") + (sdcard ? "root sdcard_rw " : "root root      ")
                        + Size(info).ToString().PadLeft(width) + " " + info.LastWriteTime.ToString("yyyy-MM-dd HH:mm") + " " + name + Mark(info));
            }
            return rc;
        }

        private static int Rm(List<string> arg)
        {
            var (flags, paths) = Options(arg);
            int rc = 0;
            foreach (string p in paths)
            {
                string local = Device.Local(p);
                string error = !Exists(local) ? (flags.Contains('f') ? null : "No such file or directory")
                    : !Device.Writable(p) ? (Device.Normalize(p).StartsWith("/system") ? "Read-only file system" : "Permission denied")
                    : Directory.Exists(local) && !flags.Contains('r') && !flags.Contains('R') ? "Is a directory" : null;
                if (error != null) { Err("rm: " + p + ": " + error); rc = 1; continue; }
                if (Directory.Exists(local)) Directory.Delete(local, true);
                else if (File.Exists(local)) File.Delete(local);
            }
            return rc;
        }

        private static int Mv(List<string> arg)
        {
            var (_, paths) = Options(arg);
            if (paths.Count < 2) { Err("mv: Need 2 arguments"); return 1; }
            string dst = paths[paths.Count - 1];
            int rc = 0;
            foreach (string src in paths.Take(paths.Count - 1))
            {
                string from = Device.Local(src);
                string target = Directory.Exists(Device.Local(dst)) ? Device.Normalize(dst) + "/" + Path.GetFileName(Device.Normalize(src)) : dst;
                if (!Exists(from)) { Err("mv: bad '" + src + "': No such file or directory"); rc = 1; continue; }
                if (!Device.Writable(src) || !Device.Writable(target)) { Err("mv: " + target + ": Permission denied"); rc = 1; continue; }
                string to = Device.Local(target);
                if (Directory.Exists(from)) Directory.Move(from, to);
                else File.Move(from, to, true);
            }
            return rc;
        }

        private static int Mkdir(List<string> arg)
        {
            var (flags, paths) = Options(arg);
            int rc = 0;
            foreach (string p in paths)
            {
                string local = Device.Local(p);
                string error = !Device.Writable(p) ? "Permission denied" : Exists(local) && !flags.Contains('p') ? "File exists"
                    : !flags.Contains('p') && !Directory.Exists(Path.GetDirectoryName(local)) ? "No such file or directory" : null;
                if (error != null) { Err("mkdir: '" + p + "': " + error); rc = 1; continue; }
                Directory.CreateDirectory(local);
            }
            return rc;
        }

        private static int Cat(List<string> paths)
        {
            int rc = 0;
            using Stream stdout = Console.OpenStandardOutput();
            foreach (string p in paths)
            {
                string local = Device.Local(p);
                if (!File.Exists(local)) { Err("cat: " + p + ": " + (Directory.Exists(local) ? "Is a directory" : "No such file or directory")); rc = 1; continue; }
                stdout.Write(File.ReadAllBytes(local));
            }
            return rc;
        }

        /// <summary>screencap [-p] [file]: the screen as PNG into the phone file, or to stdout without one.</summary>
        private static int Screencap(List<string> arg)
        {
            var (_, paths) = Options(arg);
            byte[] png = Png.Screen();
            if (paths.Count == 0)
            {
                using Stream stdout = Console.OpenStandardOutput();
                stdout.Write(png);
                return 0;
            }
            if (!Device.Writable(paths[0])) { Err("Error opening file: " + paths[0] + " (Permission denied)"); return 1; }
            string local = Device.Local(paths[0]);
            Directory.CreateDirectory(Path.GetDirectoryName(local));
            File.WriteAllBytes(local, png);
            Device.Log('I', "screencap", "wrote " + Device.Normalize(paths[0]));
            return 0;
        }

        private static int Pm(List<string> a)
        {
            var (flags, args) = Options(a.Skip(1).ToList());
            switch (a.FirstOrDefault())
            {
                case "list" when args.FirstOrDefault() == "packages":
                    string filter = args.Count > 1 ? args[1] : "";
                    foreach (var p in Device.Packages(!flags.Contains('s'), !flags.Contains('3')).Where(p => p.Key.Contains(filter)))
                        Out("package:" + (flags.Contains('f') ? p.Value + "=" : "") + p.Key);
                    return 0;
                case "path":
                    if (args.Count == 0 || !Device.Packages().TryGetValue(args[0], out string apk)) return 1;
                    Out("package:" + apk);
                    return 0;
                case "uninstall": return Uninstall(args.FirstOrDefault());
            }
            Err("Error: unknown command '" + string.Join(" ", a) + "'");
            return 1;
        }

        /// <summary>monkey -p <pkg> [-v...] [--throttle ms] [-s seed] [count]: starts the app, injects count events.</summary>
        private static int Monkey(List<string> a)
        {
            List<string> pkgs = new List<string>();
            int count = 1;
            for (int i = 0; i < a.Count; i++)
            {
                if ((a[i] == "-p" || a[i] == "--throttle" || a[i] == "-s" || a[i] == "--pct-touch") && i + 1 < a.Count) { if (a[i] == "-p") pkgs.Add(a[i + 1]); i++; }
                else if (int.TryParse(a[i], out int c)) count = c;
            }
            SortedDictionary<string, string> installed = Device.Packages();
            if (pkgs.Count == 0 || !pkgs.Any(installed.ContainsKey)) {
                Device.Log('E', "Monkey", "No activities found to run for " + string.Join(",", pkgs));
                Err("** No activities found to run, monkey aborted.");
                return 1;
            }
            Out(":Monkey: seed=" + Environment.TickCount64 % 100000 + " count=" + count);
            pkgs.ForEach(p => Out(":AllowPackage: " + p));
            Out(":IncludeCategory: android.intent.category.LAUNCHER\n:IncludeCategory: android.intent.category.MONKEY");
            foreach (string p in pkgs.Where(installed.ContainsKey))
            {
                Out(":Switch: #Intent;action=android.intent.action.MAIN;category=android.intent.category.LAUNCHER;package=" + p + ";end");
                Device.Log('I', "ActivityManager", "Start proc " + p + " for activity (monkey)");
            }
            Out("Events injected: " + count + "\n// Monkey finished");
            return 0;
        }

        /// <summary>am start [-D] [-W] [-S] -n <pkg>/<activity> (or -a action), am force-stop <pkg>.</summary>
        private static int Am(List<string> a)
        {
            List<string> processes = Device.ReadState("processes");
            if (a.FirstOrDefault() == "force-stop")
            {
                Device.Log('I', "ActivityManager", "Force stopping " + a.ElementAtOrDefault(1));
                processes.RemoveAll(r => r.Split(' ')[0] == a.ElementAtOrDefault(1));
                Device.WriteState("processes", processes);
                return 0;
            }
            if (a.FirstOrDefault() != "start") { Err("Error: unknown command '" + a.FirstOrDefault() + "'"); return 1; }
            string component = null, action = null;
            for (int i = 1; i < a.Count; i++)
            {
                if (a[i] == "-n" && i + 1 < a.Count) component = a[++i];
                else if (a[i] == "-a" && i + 1 < a.Count) action = a[++i];
                else if ((a[i] == "-d" || a[i] == "-t" || a[i] == "-c" || a[i] == "--user") && i + 1 < a.Count) i++;
                else if (a[i].Contains('/') && !a[i].StartsWith("-")) component = a[i];
            }
            if (component == null && action == null) { Err("Error: no intent given"); return 1; }
            Out("Starting: Intent { " + (action != null ? "act=" + action + " " : "") + (component != null ? "cmp=" + component + " " : "") + "}");
            if (component != null)
            {
                string pkg = component.Split('/')[0];
                if (!Device.Packages().ContainsKey(pkg))
                {
                    Device.Log('E', "ActivityManager", "Activity class {" + component + "} does not exist");
                    Err("Error type 3\nError: Activity class {" + component + "} does not exist.");
                    return 1;
                }
                Device.Log('I', "ActivityManager", "START u0 {cmp=" + component + "}" + (a.Contains("-D") ? " (waiting for debugger)" : ""));
                // The started app keeps its pid (in .adb/processes) until it is force-stopped.
                if (!processes.Any(r => r.Split(' ')[0] == pkg))
                {
                    processes.Add(pkg + " " + (processes.Select(r => int.Parse(r.Split(' ')[1])).DefaultIfEmpty(9999).Max() + 1));
                    Device.WriteState("processes", processes);
                }
            }
            return 0;
        }
    }
}
