/*
 * Tells folders from files; Folder is 0, so it is this enum's default value.
 */
namespace welneTia
{
    public enum FileSystemObjectType
    {
        Folder,
        File
    }
}
