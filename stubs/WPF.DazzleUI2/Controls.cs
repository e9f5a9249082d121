// Stand-in for the outside WPF.DazzleUI2 library (not served by any registry): the three controls
// the program names, each the plain WPF control it is drawn over. No Dazzle-specific member is used.
using System.Windows;
using System.Windows.Controls;

namespace WPF.DazzleUI2.Controls
{
    public class DazzleWindow : Window
    {
    }

    public class DazzleButton : Button
    {
    }

    public class DazzleTabControl : TabControl
    {
    }
}
