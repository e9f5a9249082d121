using System;
using System.Diagnostics;
using System.IO;

/// <summary>The error log: exceptions appended to error.log in the config folder.</summary>
public static class uiLog
{
    public static void Logger(Exception ex)
    {
        Trace.WriteLine(ex.ToString());
        try
        {
            string log = Common.GetConfigPath("error.log");
            Directory.CreateDirectory(Path.GetDirectoryName(log));
            File.AppendAllText(log, DateTime.Now + " " + ex + Environment.NewLine);
        }
        catch (IOException)
        {
        }
    }
}
