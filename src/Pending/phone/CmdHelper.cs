// Placeholder for the "common" area's CmdHelper; deleted when that code lands.
public static class CmdHelper
{
    public static string Execute(string adbArgs)
    {
        throw new System.NotImplementedException();
    }
}
