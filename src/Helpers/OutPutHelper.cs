using System;
using ApkHelper.Control;

/// <summary>Hands the output of a build to the error reader, which logs it, repairs and rebuilds.</summary>
public static class OutPutHelper
{
    public static void ProcessErrorData(string output, string projectDir, LogPanel log, Func<bool> repackage)
    {
        Common.ReadPackageError(output, projectDir, log.AppendText, repackage);
    }
}
