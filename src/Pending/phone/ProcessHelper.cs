// Placeholder for the "editor" area's ProcessHelper (RunAdb hands on to AdbHelper.AdbCmd); deleted when that code lands.
public static class ProcessHelper
{
    public static string RunAdb(string args)
    {
        throw new System.NotImplementedException();
    }
}
