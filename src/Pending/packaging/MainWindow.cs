// Placeholder (packaging): MainWindow members owned by "plugins" (SetLoading) and "phone" (snapshot).
using System;

namespace ApkHelper
{
    public partial class MainWindow
    {
        public void SetLoading(bool loading) { throw new NotImplementedException(); }
        public void snapshot(string flag) { throw new NotImplementedException(); }
    }
}
