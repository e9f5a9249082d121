/*
 * Names mouse positions by side and corner, and extended mouse actions; each enum has None as 0,
 * its default.
 */
namespace ApkHelper
{
    public enum MouseLocationEnum
    {
        None = 0,
        Left = 1,
        Up = 2,
        Right = 3,
        Down = 4,
        LeftUp = 5,
        LeftDown = 6,
        RightUp = 7,
        RightDown = 8
    }

    public enum MouseActionEx
    {
        None = 0,
        Drag = 1,
        DragMove = 2
    }

}
