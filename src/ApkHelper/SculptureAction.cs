/*
 * Lists three action kinds, Nomal, Video and Image, valued 0 to 2 in declaration order.
 */
namespace ApkHelper
{
    using System.Windows;
    using System.Windows.Media.Animation;

    public enum SculptureAction
    {
        Nomal,
        Video,
        Image
    }
}
