// Stand-in for the host program (Revit): one window with the ribbon as the add-in built it
// (hidden and disabled items shown so), the model's elements with multi-selection, the
// parameters of the selected element, copy and save, and a status line for command results.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Ribbon = Autodesk.Windows;

namespace RevitHost
{
    public class MainForm : Form
    {
        private readonly Host host;
        private readonly TabControl ribbon = new TabControl { Dock = DockStyle.Top, Height = 150, Name = "ribbon" };
        private readonly ListView elements = new ListView { Dock = DockStyle.Fill, View = System.Windows.Forms.View.Details, FullRowSelect = true, MultiSelect = true, HideSelection = false, Name = "elements" };
        private readonly ListView parameters = new ListView { Dock = DockStyle.Right, Width = 420, View = System.Windows.Forms.View.Details, FullRowSelect = true, Name = "parameters" };
        private readonly ToolStripStatusLabel status = new ToolStripStatusLabel { Name = "status" };
        // Set while the window itself changes the selection, so its events are not taken as the user's
        private bool showingSelection;

        public MainForm(Host host)
        {
            this.host = host;
            Text = "Revit stand-in - " + host.Document?.Title;
            Size = new Size(1100, 700);
            elements.Columns.Add("Id", 70);
            elements.Columns.Add("Class", 110);
            elements.Columns.Add("Category", 120);
            elements.Columns.Add("Name", 200);
            elements.Columns.Add("Type", 70);
            parameters.Columns.Add("Parameter", 220);
            parameters.Columns.Add("Value", 190);
            elements.SelectedIndexChanged += (s, e) => SelectionChanged();
            ribbon.Selected += (s, e) => { if (!showingSelection && ribbon.SelectedTab?.Tag is Ribbon.RibbonTab tab) tab.IsActive = true; };

            var tools = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34 };
            var copy = new Button { Text = "Copy", Name = "copy" };
            copy.Click += (s, e) => CopySelected();
            var save = new Button { Text = "Save", Name = "save" };
            save.Click += (s, e) => { host.Document.Save(); status.Text = "Saved " + host.Document.PathName; };
            tools.Controls.Add(copy);
            tools.Controls.Add(save);
            var statusStrip = new StatusStrip();
            statusStrip.Items.Add(status);

            Controls.Add(elements);
            Controls.Add(parameters);
            Controls.Add(tools);
            Controls.Add(ribbon);
            Controls.Add(statusStrip);
            host.UIApplication.ActiveUIDocument.Selection.Changed += (s, e) => ShowSelection();
            Load += (s, e) => { host.UIApplication.MainWindowHandle = Handle; Reload(); };
            // A closed window owns no dialogs any more
            Disposed += (s, e) => host.UIApplication.MainWindowHandle = IntPtr.Zero;
        }

        public string Status => status.Text;

        /// <summary>Runs a button's command and shows its result and message in the status line.</summary>
        public Result Run(PushButton button)
        {
            Result result = host.RunCommand(button, out string message);
            Reload();
            status.Text = button.ItemText.Replace("\n", " ") + ": " + result + (string.IsNullOrEmpty(message) ? "" : " - " + message);
            return result;
        }

        private void CopySelected()
        {
            var selected = host.UIApplication.ActiveUIDocument.Selection.GetElementIds();
            foreach (ElementId id in selected)
            {
                host.Copy(id);
            }
            Reload();
            status.Text = "Copied " + selected.Count + " element(s)";
        }

        /// <summary>Rebuilds the ribbon, the element list and the parameters from the model.</summary>
        public void Reload()
        {
            // The add-in's active tab, else the one shown before
            Ribbon.RibbonTab activeTab = Ribbon.ComponentManager.Ribbon.ActiveTab ?? ribbon.SelectedTab?.Tag as Ribbon.RibbonTab;
            showingSelection = true;
            ribbon.TabPages.Clear();
            foreach (Ribbon.RibbonTab tab in Ribbon.ComponentManager.Ribbon.Tabs)
            {
                var page = new TabPage(tab.Title) { Tag = tab };
                var panels = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false, AutoScroll = true };
                foreach (Ribbon.RibbonPanel panel in tab.Panels)
                {
                    var box = new GroupBox { Text = panel.Source.Title + (panel.IsEnabled ? "" : " (disabled)"), AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Enabled = panel.IsEnabled };
                    var items = new FlowLayoutPanel { Location = new Point(3, 16), WrapContents = false, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, MinimumSize = new Size(90, 70) };
                    foreach (Ribbon.RibbonItem item in panel.Source.Items.Where(i => !(i is Ribbon.RibbonSeparator)))
                    {
                        items.Controls.Add(ItemButton(item));
                    }
                    box.Controls.Add(items);
                    panels.Controls.Add(box);
                }
                page.Controls.Add(panels);
                ribbon.TabPages.Add(page);
                if (tab == activeTab)
                {
                    ribbon.SelectedTab = page;
                }
            }
            showingSelection = false;

            elements.Items.Clear();
            foreach (Element element in host.Document.AllElements.Where(x => !(x is SharedParameterElement)))
            {
                var row = new ListViewItem(new[] { element.Id.ToString(), element.GetType().Name, element.Category?.Name ?? "", element.Name ?? "", element.GetTypeId() == ElementId.InvalidElementId ? "" : element.GetTypeId().ToString() }) { Tag = element };
                elements.Items.Add(row);
            }
            ShowSelection();
        }

        private Button ItemButton(Ribbon.RibbonItem item)
        {
            var button = new Button
            {
                Text = item.Text + (item.IsVisible ? "" : " (hidden)"),
                Name = item.Name,
                Image = item.LargeImage,
                ImageAlign = ContentAlignment.TopCenter,
                TextAlign = ContentAlignment.BottomCenter,
                Size = new Size(96, 64),
                Enabled = item.IsEnabled && item.IsVisible
            };
            new ToolTip().SetToolTip(button, item.ToolTip);
            if (item.Tag is PushButton push)
            {
                button.Click += (s, e) => Run(push);
            }
            else if (item is Ribbon.RibbonListButton list)
            {
                var menu = new ContextMenuStrip();
                foreach (Ribbon.RibbonItem sub in list.Items.Where(i => i.Tag is PushButton))
                {
                    var entry = new ToolStripMenuItem(sub.Text + (sub.IsVisible ? "" : " (hidden)")) { Name = sub.Name, Enabled = sub.IsEnabled && sub.IsVisible };
                    entry.Click += (s, e) => Run((PushButton)sub.Tag);
                    menu.Items.Add(entry);
                }
                button.Click += (s, e) => menu.Show(button, 0, button.Height);
            }
            return button;
        }

        /// <summary>The list follows the add-in's selection.</summary>
        private void ShowSelection()
        {
            showingSelection = true;
            var ids = host.UIApplication.ActiveUIDocument.Selection.GetElementIds();
            foreach (ListViewItem row in elements.Items)
            {
                row.Selected = ids.Contains(((Element)row.Tag).Id);
            }
            showingSelection = false;
            ShowParameters();
        }

        private void SelectionChanged()
        {
            if (showingSelection)
            {
                return;
            }
            showingSelection = true;
            host.UIApplication.ActiveUIDocument.Selection.SetElementIds(elements.SelectedItems.Cast<ListViewItem>().Select(r => ((Element)r.Tag).Id).ToList());
            showingSelection = false;
            ShowParameters();
        }

        private void ShowParameters()
        {
            parameters.Items.Clear();
            if (elements.SelectedItems.Count == 0)
            {
                return;
            }
            var element = (Element)elements.SelectedItems[0].Tag;
            foreach (Parameter parameter in element.GetOrderedParameters().OrderBy(p => p.Definition.Name))
            {
                parameters.Items.Add(new ListViewItem(new[] { parameter.Definition.Name, parameter.AsValueString() ?? "" }));
            }
        }
    }
}
