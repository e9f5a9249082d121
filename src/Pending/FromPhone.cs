// PENDING: throwaway declarations of what the "phone" area (issue 10) writes; deleted when it lands.
using System;

public partial class Common
{
    public static bool IsConnected() { throw new NotImplementedException(); }
}
namespace ApkHelper
{
    public partial class MainWindow
    {
        public void snapshot(string flag) { throw new NotImplementedException(); }
    }
}
