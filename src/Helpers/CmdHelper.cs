using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Text;

/// <summary>Runs the outside programs (java, aapt, zipalign, apksigner, adb ...).</summary>
public static class CmdHelper
{
    private static readonly List<Process> running = new List<Process>();

    /// <summary>
    /// Runs the program and waits for it; each output line (stdout and stderr) goes to onData
    /// (may be null). Returns all output without its last line break (so a one-line answer such
    /// as "package:/data/app/x.apk" can be passed on as is), or the start error.
    /// </summary>
    public static string Run(string program, string args, DataReceivedEventHandler onData)
    {
        StringBuilder output = new StringBuilder();
        Process p = new Process();
        p.StartInfo = new ProcessStartInfo(program, args)
        {
            UseShellExecute = false,
            CreateNoWindow = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            StandardOutputEncoding = Encoding.UTF8,
            StandardErrorEncoding = Encoding.UTF8
        };
        DataReceivedEventHandler collect = (s, e) =>
        {
            if (e.Data == null)
            {
                return;
            }
            lock (output)
            {
                output.AppendLine(e.Data);
            }
            onData?.Invoke(s, e);
        };
        p.OutputDataReceived += collect;
        p.ErrorDataReceived += collect;
        try
        {
            p.Start();
        }
        catch (Win32Exception ex)
        {
            string error = "error: " + program + ": " + ex.Message;
            // DataReceivedEventArgs has only an internal constructor.
            onData?.Invoke(p, (DataReceivedEventArgs)Activator.CreateInstance(typeof(DataReceivedEventArgs), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { error }, null));
            return error;
        }
        lock (running)
        {
            running.Add(p);
        }
        p.BeginOutputReadLine();
        p.BeginErrorReadLine();
        p.WaitForExit();
        lock (running)
        {
            running.Remove(p);
        }
        p.Dispose();
        lock (output)
        {
            return output.ToString().TrimEnd('\r', '\n');
        }
    }

    /// <summary>Kills every program started through Run that is still running.</summary>
    public static void CancelAll()
    {
        lock (running)
        {
            foreach (Process p in running)
            {
                try
                {
                    p.Kill();
                }
                catch (System.InvalidOperationException)
                {
                }
            }
        }
    }

    public static string Execute(string adbArgs)
    {
        return AdbHelper.AdbCmd(adbArgs);
    }

    /// <summary>Runs a command line through the system shell.</summary>
    public static void ExecuteCmd(string cmd, DataReceivedEventHandler onData)
    {
        Run("cmd.exe", "/c " + cmd, onData);
    }
}
