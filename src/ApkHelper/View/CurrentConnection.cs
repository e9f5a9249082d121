namespace ApkHelper.View
{
    /// <summary>
    /// The device chosen in the main window. Reads as its serial; ConnectionChanged (old serial, new serial)
    /// when the serial changes, CurParamChanged (this, serial) on every change.
    /// </summary>
    public class CurrentConnection
    {
        public string Ip = "";
        public string Display = "";
        public bool DeviceType;

        public event ChangedHandler ConnectionChanged;
        public event ChangedHandler CurParamChanged;

        public void Set(string display, string ip, bool deviceType)
        {
            string old = Ip;
            bool changed = old != ip || Display != display || DeviceType != deviceType;
            Ip = ip ?? "";
            Display = display ?? "";
            DeviceType = deviceType;
            if (old != Ip && ConnectionChanged != null) ConnectionChanged(old, Ip);
            if (changed && CurParamChanged != null) CurParamChanged(this, Ip);
        }

        public static implicit operator string(CurrentConnection c)
        {
            return c == null ? "" : c.Ip;
        }

        public override string ToString()
        {
            return Ip;
        }
    }
}
