// Placeholder: Common.isDirty is owned by "packaging"; deleted when its code lands.
public partial class Common
{
    public static bool isDirty;
}
