// Placeholder (packaging): ReversalJavaDecompile is owned by "editor"; deleted when theirs lands.
using System;

namespace ApkHelper.Library
{
    public static class ReversalJavaDecompile
    {
        public static void Open(string apkPath) { throw new NotImplementedException(); }
    }
}
