namespace ApkHelper.Control
{
    /// <summary>A file or folder on the phone, one entry of the file explorer's list.</summary>
    public class AppInfo2
    {
        public string Name { get; set; }

        public bool IsFile { get; set; }

        public override string ToString()
        {
            return IsFile ? Name : Name + "/";
        }
    }
}
