using System.Windows;

namespace ApkHelper.Domain
{
    public static class FocusUtil
    {
        public static void Focus(UIElement e)
        {
            e.Focus();
        }
    }
}
