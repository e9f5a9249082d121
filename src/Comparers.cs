using System;
using System.IO;

/// <summary>Sort orders used by the file lists.</summary>
public class Comparers
{
    public static readonly Comparers Instance = new Comparers();

    /// <summary>Folders by name, ignoring case, as a file manager lists them.</summary>
    public int CompareDirectories(DirectoryInfo a, DirectoryInfo b)
    {
        return string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase);
    }
}
