using System;

/// <summary>Random text for package names and authority suffixes.</summary>
public static class RandomHelper
{
    private static readonly Random random = new Random();

    /// <summary>Lower-case letters only, so the text is valid inside a package name.</summary>
    public static string getRandomString(int length)
    {
        char[] chars = new char[length];
        lock (random)
        {
            for (int i = 0; i < length; i++)
                chars[i] = (char)('a' + random.Next(26));
        }
        return new string(chars);
    }
}
