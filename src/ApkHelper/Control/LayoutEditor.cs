using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Xml.Linq;

namespace ApkHelper.Control
{
    /// <summary>
    /// Layout preview beside the editor: the views of the layout XML as a tree, the current one
    /// (attribute CurrentID, else the one on the caret's line) selected, its attributes editable.
    /// "完成" raises OnEndEditFile with the new XML as sender (ending "[isModified]" when changed).
    /// </summary>
    public class LayoutEditor : UserControl
    {
        public event EventHandler OnEndEditFile;

        private readonly TreeView viewTree = new TreeView { MinWidth = 200 };

        private readonly TextBox attributeBox = new TextBox { AcceptsReturn = true, Height = 140, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };

        private XDocument doc;

        private string shownXml;

        private bool isModified;

        public LayoutEditor()
        {
            Button endButton = new Button { Content = "完成", Margin = new Thickness(2) };
            endButton.Click += EndButton_Click;
            viewTree.SelectedItemChanged += (s, e) => attributeBox.Text = SelectedElement == null ? "" : AttributesText(SelectedElement);
            DockPanel dock = new DockPanel();
            DockPanel.SetDock(endButton, Dock.Bottom);
            DockPanel.SetDock(attributeBox, Dock.Bottom);
            dock.Children.Add(endButton);
            dock.Children.Add(attributeBox);
            dock.Children.Add(viewTree);
            Content = dock;
        }

        private XElement SelectedElement
        {
            get { return viewTree.SelectedItem == null ? null : (XElement)((TreeViewItem)viewTree.SelectedItem).Tag; }
        }

        public void ShowCurrentID(string xml, int currentId, bool isModified, int line)
        {
            if (isModified || xml != shownXml)
            {
                try
                {
                    doc = XDocument.Parse(xml, LoadOptions.PreserveWhitespace | LoadOptions.SetLineInfo);
                }
                catch (XmlException)
                {
                    return; // half-typed XML: keep the last tree
                }
                shownXml = xml;
                this.isModified = this.isModified || isModified;
                viewTree.Items.Clear();
                viewTree.Items.Add(CreateItem(doc.Root));
            }
            XElement current = doc.Root.DescendantsAndSelf().FirstOrDefault(x => x.Attributes().Any(a => a.Name.LocalName == "CurrentID" && a.Value == currentId.ToString()))
                ?? doc.Root.DescendantsAndSelf().LastOrDefault(x => ((IXmlLineInfo)x).LineNumber <= line);
            Select((TreeViewItem)viewTree.Items[0], current);
        }

        private TreeViewItem CreateItem(XElement element)
        {
            XAttribute id = element.Attributes().FirstOrDefault(a => a.Name.LocalName == "id");
            TreeViewItem item = new TreeViewItem { Header = element.Name.LocalName + (id == null ? "" : "  " + id.Value), Tag = element, IsExpanded = true };
            foreach (XElement child in element.Elements())
            {
                item.Items.Add(CreateItem(child));
            }
            return item;
        }

        private bool Select(TreeViewItem item, XElement element)
        {
            if (item.Tag == element)
            {
                item.IsSelected = true;
                item.BringIntoView();
                return true;
            }
            return item.Items.Cast<TreeViewItem>().Any(child => Select(child, element));
        }

        private static string AttributesText(XElement element)
        {
            StringBuilder text = new StringBuilder();
            foreach (XAttribute a in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                string prefix = element.GetPrefixOfNamespace(a.Name.Namespace);
                text.Append(string.IsNullOrEmpty(prefix) ? "" : prefix + ":").Append(a.Name.LocalName).Append('=').Append(a.Value).Append("\r\n");
            }
            return text.ToString();
        }

        /// <summary>Writes the edited attributes (name=value lines) back to the selected view and hands the XML on.</summary>
        private void EndButton_Click(object sender, RoutedEventArgs e)
        {
            if (doc == null)
            {
                return;
            }
            XElement element = SelectedElement;
            if (element != null && attributeBox.Text != AttributesText(element))
            {
                element.Attributes().Where(a => !a.IsNamespaceDeclaration).Remove();
                foreach (string line in attributeBox.Text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = line.IndexOf('=');
                    if (eq <= 0)
                    {
                        continue;
                    }
                    string name = line.Substring(0, eq).Trim();
                    int colon = name.IndexOf(':');
                    XNamespace ns = colon < 0 ? XNamespace.None : element.GetNamespaceOfPrefix(name.Substring(0, colon)) ?? XNamespace.None;
                    element.SetAttributeValue(ns + name.Substring(colon + 1), line.Substring(eq + 1).Trim());
                }
                isModified = true;
            }
            shownXml = (doc.Declaration == null ? "" : doc.Declaration + "\r\n") + doc.ToString(SaveOptions.DisableFormatting);
            if (OnEndEditFile != null)
            {
                OnEndEditFile(shownXml + (isModified ? "[isModified]" : ""), EventArgs.Empty);
            }
            isModified = false;
        }
    }
}
