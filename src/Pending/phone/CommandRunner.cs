// Placeholder for the "packaging" area's CommandRunner (async adb); deleted when that code lands.
using System;

public class CommandRunner
{
    public event EventHandler CmdFinished;

    public CommandRunner(string adbArgs)
    {
        throw new NotImplementedException();
    }
}
