// Placeholder (packaging): Aapt is owned by "common"; deleted when theirs lands.
using System;

public static class Aapt
{
    public static string getProp(string apkPath, string prop) { throw new NotImplementedException(); }
}
