// Placeholder for the "editor" area's ReversalJavaDecompile; deleted when that code lands.
namespace ApkHelper.Library
{
    public static class ReversalJavaDecompile
    {
        public static void Open(string apkPath)
        {
            throw new System.NotImplementedException();
        }
    }
}
