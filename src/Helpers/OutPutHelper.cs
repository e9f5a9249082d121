using System;
using ApkHelper.Control;

/// <summary>Reads the output of a build into the log and hands it to the error reader, which repairs and rebuilds.</summary>
public static class OutPutHelper
{
    public static void ProcessErrorData(string output, string projectDir, LogPanel log, Func<bool> repackage)
    {
        if (output != "CheckError")
        {
            log.AppendText(output);
        }
        Common.ReadPackageError(output, projectDir, log.AppendText, repackage);
    }
}
