// Placeholder (packaging): CmdHelper is owned by "common"; deleted when theirs lands.
using System;
using System.Diagnostics;

public static class CmdHelper
{
    public static string Run(string program, string args, DataReceivedEventHandler onData) { throw new NotImplementedException(); }
}
