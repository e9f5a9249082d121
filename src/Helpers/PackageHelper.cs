using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

/// <summary>Builds, aligns and signs a decompiled project with the outside tools (through CmdHelper.Run).</summary>
public static class PackageHelper
{
    /// <summary>
    /// The lock a build holds on its project (the id of the building process), so two program
    /// windows never build the same project at once. "" when the project is not locked.
    /// </summary>
    public static string GetProjectLock(string projectDir)
    {
        string lockFile = LockFile(projectDir);
        return File.Exists(lockFile) ? File.ReadAllText(lockFile).Trim() : "";
    }

    /// <summary>Locked while the process named by the lock runs and is not this one; a stale lock does not lock.</summary>
    public static bool IsLocked(string projectLock, string apkPath)
    {
        int pid;
        if (!int.TryParse(projectLock, out pid) || pid == Process.GetCurrentProcess().Id)
        {
            return false;
        }
        try
        {
            return !Process.GetProcessById(pid).HasExited;
        }
        catch (ArgumentException)
        {
            return false;
        }
    }

    private static string LockFile(string projectDir)
    {
        return projectDir + "build.lock";
    }

    /// <summary>apktool b of the project into its dist folder, with the given jar under toolsDir.</summary>
    public static void BuildApk(SignInfo sign, string projectDir, SynchronizationContext ctx, SendOrPostCallback status, DataReceivedEventHandler onData, string apktoolJar)
    {
        ctx.Post(status, "编译引擎：" + apktoolJar);
        File.WriteAllText(LockFile(projectDir), Process.GetCurrentProcess().Id.ToString());
        try
        {
            RunTool(Common.toolsDir + apktoolJar, "b \"" + projectDir.TrimEnd('\\', '/') + "\"", onData);
        }
        finally
        {
            File.Delete(LockFile(projectDir));
        }
    }

    /// <summary>apktool d of the APK into outDir (emptied first).</summary>
    public static void DecodeApk(string apkPath, string outDir, DataReceivedEventHandler onData)
    {
        RunTool(Common.toolsDir + Common.ApkTool, "d -f \"" + apkPath + "\" -o \"" + outDir.TrimEnd('\\', '/') + "\"", onData);
    }

    /// <summary>
    /// Drops the dex files apktool cached from the last build, so every smali folder is assembled
    /// again from the edited sources.
    /// </summary>
    public static void PrepareDex(string projectDir)
    {
        string cache = Path.Combine(projectDir, "build", "apk");
        if (Directory.Exists(cache))
        {
            foreach (string dex in Directory.GetFiles(cache, "classes*.dex"))
            {
                File.Delete(dex);
            }
        }
    }

    /// <summary>zipalign with the given arguments ("-v 4 in out"); an existing output is overwritten.</summary>
    public static void RunAlign(string args, DataReceivedEventHandler onData = null)
    {
        CmdHelper.Run(Common.Zipalign, "-f " + args, onData);
    }

    /// <summary>Signs inApk into outApk: apksigner when V2 is wanted (V1 as chosen), else jarsigner (V1 only).</summary>
    public static void SignApk(SignInfo sign, string outApk, string inApk, SynchronizationContext ctx, SendOrPostCallback status, DataReceivedEventHandler onData)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(outApk));
        if (File.Exists(outApk))
        {
            File.Delete(outApk);
        }
        if (sign.UseV2Sign)
        {
            ctx.Post(status, "apksigner 签名（V1：" + sign.UseV1Sign + "，V2：True）");
            RunTool(Common.Apksigner, $"sign --ks \"{sign.KeyStore}\" --ks-pass \"pass:{sign.StorePass}\" --ks-key-alias \"{sign.Alias}\" --key-pass \"pass:{sign.KeyPass}\" --v1-signing-enabled {sign.UseV1Sign.ToString().ToLower()} --v2-signing-enabled true --out \"{outApk}\" \"{inApk}\"", onData);
        }
        else
        {
            ctx.Post(status, "jarsigner 签名（V1）");
            RunTool(Common.Jarsigner, $"-sigalg SHA1withRSA -digestalg SHA1 -keystore \"{sign.KeyStore}\" -storepass \"{sign.StorePass}\" -keypass \"{sign.KeyPass}\" -signedjar \"{outApk}\" \"{inApk}\" \"{sign.Alias}\"", onData);
        }
    }

    /// <summary>Runs a tool: a .jar with java -jar, anything else directly.</summary>
    public static string RunTool(string tool, string args, DataReceivedEventHandler onData)
    {
        return tool.EndsWith(".jar", StringComparison.OrdinalIgnoreCase)
            ? CmdHelper.Run(Common.Java, "-jar \"" + tool + "\" " + args, onData)
            : CmdHelper.Run(tool, args, onData);
    }
}
