/// <summary>The messages of the packaging screen.</summary>
public static class MsgPanel
{
    public static void Error(string msg)
    {
        Common.ShowMsg(msg);
    }

    public static void NoAdb()
    {
        Error("没有检测到手机，请用USB连接手机并打开USB调试后重试");
    }
}
