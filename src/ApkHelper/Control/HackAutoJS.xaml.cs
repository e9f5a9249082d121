/*
 * WPF user control that hands its code editor to Sentinel29.LoadEditor whenever the control goes
 * from hidden to shown.
 */
using App.Holders;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ApkHelper.Control
{
    public partial class HackAutoJS : UserControl
    {
        public HackAutoJS()
        {
            InitializeComponent();
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Acts only on the hidden-to-visible change, so hiding does nothing and each reshow
            // loads again.
            if ((bool)e.NewValue && !(bool)e.OldValue)
            {
                LoadValue();
            }
        }

        void LoadValue()
        {
            // CodeEditor comes from the XAML markup and exists once InitializeComponent has run.
            Sentinel29.LoadEditor(CodeEditor);
        }

        private void btnBegin_Click(object sender, RoutedEventArgs e)
        {
        }

        private void UserControl_Initialized(object sender, System.EventArgs e)
        {
        }
    }
}
