/*
 * Lists three toast kinds, Basic, Image and Inlines, valued 0 to 2 in declaration order.
 */
namespace DemoApplication
{
    public enum ToastType
    {
        Basic,
        Image,
        Inlines
    }
}
