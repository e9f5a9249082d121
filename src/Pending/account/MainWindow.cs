// Placeholder: written by "packaging"; the integrator deletes this file when theirs lands.
using System;

namespace ApkHelper
{
    public partial class MainWindow
    {
        public void Home_OnclickButtonEvent(object sender, EventArgs e) { throw new NotImplementedException(); }
    }
}
