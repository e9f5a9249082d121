using System.Windows;
using System.Windows.Controls;
using ApkHelper.Control;

namespace ApkHelper.Library
{
    /// <summary>An editor tab: the file name (with " *" while modified) and a close button.</summary>
    public class UCTabItemWithClose : TabItem
    {
        private readonly TextBlock titleBlock = new TextBlock();
        private string title;

        public UCTabItemWithClose(string title, string toolTip)
        {
            this.title = title;
            titleBlock.Text = title;
            Button close = new Button { Content = "×", Margin = new Thickness(6, 0, 0, 0), Padding = new Thickness(3, 0, 3, 0) };
            close.Click += delegate
            {
                // A modified editor asks to save, then raises SelectedItemChanged, which closes the tab.
                if (!(Content is Editor editor && editor.CheckNeedSave()))
                {
                    CloseTab();
                }
            };
            StackPanel header = new StackPanel { Orientation = Orientation.Horizontal };
            header.Children.Add(titleBlock);
            header.Children.Add(close);
            Header = header;
            ToolTip = toolTip;
        }

        public bool IsModified { get; private set; }

        public void SetModified(bool modified)
        {
            IsModified = modified;
            titleBlock.Text = modified ? title + " *" : title;
        }

        public void CloseTab()
        {
            (Parent as ItemsControl)?.Items.Remove(this);
        }
    }
}
