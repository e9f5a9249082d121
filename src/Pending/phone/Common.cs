// Placeholder for the "common" area's settings store (Common.GetConfig/SetConfig); deleted when that code lands.
public partial class Common
{
    public static string GetConfig(string key, string def)
    {
        throw new System.NotImplementedException();
    }

    public static void SetConfig(string key, string value)
    {
        throw new System.NotImplementedException();
    }
}
