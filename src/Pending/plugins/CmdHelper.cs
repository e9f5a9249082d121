// Placeholder: CmdHelper is owned by "common"; deleted when its code lands.
public static class CmdHelper
{
    public static void CancelAll() { throw new System.NotImplementedException(); }
}
