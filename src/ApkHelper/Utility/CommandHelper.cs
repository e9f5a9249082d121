namespace ApkHelper.Utility
{
    public static class CommandHelper
    {
        /// <summary>Stops the outside commands still running (apktool, adb ...).</summary>
        public static void Cancle()
        {
            CmdHelper.CancelAll();
        }
    }
}
