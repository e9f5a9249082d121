// PENDING: throwaway declarations of what the "plugins" area (issue 8) writes; deleted when it lands.
using System;

namespace ApkHelper
{
    public partial class MainWindow
    {
        public void SetLoading(bool loading) { throw new NotImplementedException(); }
        public void ShowAdornerDecorator(bool show) { throw new NotImplementedException(); }
    }
}
