// Stand-in for the Revit API (RevitAPIUI.dll and AdWindows.dll): commands, applications, the
// active document and its selection, and the ribbon. Ribbon icons are System.Drawing images here
// (the real API takes WPF image sources, which Mono lacks). Ribbon ids follow the host's scheme:
// "CustomCtrl_%" + parent id + "%" + name, with the tab's id being its name. Not the host's code.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public class ExternalCommandData
    {
        public UIApplication Application { get; set; }
        public IDictionary<string, string> JournalData { get; } = new Dictionary<string, string>();
        public View View => Application?.ActiveUIDocument?.Document.ActiveView;
    }

    public class UIApplication
    {
        public UIApplication(ApplicationServices.Application application) { Application = application; }
        public ApplicationServices.Application Application { get; }
        public UIDocument ActiveUIDocument { get; set; }
        public IntPtr MainWindowHandle { get; set; } = IntPtr.Zero;
        public AddInId ActiveAddInId { get; set; }
    }

    public class UIDocument
    {
        public UIDocument(Document document) { Document = document; }
        public Document Document { get; }
        public Selection.Selection Selection { get; } = new Selection.Selection();
        /// <summary>
        /// ShowElements and RefreshActiveView have empty bodies here, so nothing scrolls, zooms or
        /// redraws. In Revit, ShowElements brings the given elements into view and
        /// RefreshActiveView redraws the active view.
        /// </summary>
        public void ShowElements(ICollection<ElementId> ids) { }
        public void ShowElements(ElementId id) { }
        public void RefreshActiveView() { }
    }

    public class UIControlledApplication
    {
        public UIControlledApplication(ApplicationServices.ControlledApplication controlledApplication) { ControlledApplication = controlledApplication; }
        public ApplicationServices.ControlledApplication ControlledApplication { get; }
        public AddInId ActiveAddInId => ControlledApplication.ActiveAddInId;
        public IntPtr MainWindowHandle { get; set; } = IntPtr.Zero;

        public void CreateRibbonTab(string tabName)
        {
            var ribbon = Autodesk.Windows.ComponentManager.Ribbon;
            if (ribbon.FindTab(tabName) != null) throw new Exceptions.ArgumentException("A tab with this name already exists.");
            ribbon.Tabs.Add(new Autodesk.Windows.RibbonTab { Id = tabName, Name = tabName, Title = tabName });
        }

        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            var tab = Autodesk.Windows.ComponentManager.Ribbon.FindTab(tabName) ?? throw new Exceptions.ArgumentException("No tab named " + tabName);
            // There is no check for a panel of the same name already on the tab, so a second call
            // adds a second panel with the same Source.Id. Revit throws an ArgumentException in
            // that case.
            var panel = new Autodesk.Windows.RibbonPanel();
            panel.Source.Id = "CustomCtrl_%" + tabName + "%" + panelName;
            panel.Source.Title = panelName;
            tab.Panels.Add(panel);
            return new RibbonPanel(panel, panelName);
        }

        public List<RibbonPanel> GetRibbonPanels(string tabName) =>
            Autodesk.Windows.ComponentManager.Ribbon.FindTab(tabName)?.Panels.Select(p => new RibbonPanel(p, p.Source.Title)).ToList() ?? new List<RibbonPanel>();
    }

    public class RibbonPanel
    {
        private readonly Autodesk.Windows.RibbonPanel panel;
        internal RibbonPanel(Autodesk.Windows.RibbonPanel panel, string name) { this.panel = panel; Name = name; }
        public string Name { get; }
        public string Title { get => panel.Source.Title; set => panel.Source.Title = value; }
        public bool Enabled { get => panel.IsEnabled; set => panel.IsEnabled = value; }
        public bool Visible { get => panel.IsVisible; set => panel.IsVisible = value; }

        /// <summary>
        /// Item names inside the panel are not checked, so two items may share a name and therefore
        /// an id. Revit rejects a name already used in the panel with an ArgumentException.
        /// </summary>
        public RibbonItem AddItem(RibbonItemData data) => RibbonItem.Create(data, panel.Source.Id, panel.Source.Items);
        public void AddSeparator() { panel.Source.Items.Add(new Autodesk.Windows.RibbonSeparator()); }
        public IList<RibbonItem> GetItems() => panel.Source.Items.Select(i => i.Tag).OfType<RibbonItem>().ToList();
    }

    public abstract class RibbonItemData
    {
        protected RibbonItemData(string name, string text) { Name = name; Text = text; }
        public string Name { get; }
        public string Text { get; set; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
        public System.Drawing.Image LargeImage { get; set; }
        public System.Drawing.Image Image { get; set; }
    }

    public class PushButtonData : RibbonItemData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
        {
            AssemblyName = assemblyName; ClassName = className;
        }
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string AvailabilityClassName { get; set; }
    }

    public class PulldownButtonData : RibbonItemData
    {
        public PulldownButtonData(string name, string text) : base(name, text) { }
    }

    public class RibbonItem
    {
        internal Autodesk.Windows.RibbonItem item;
        public string Name => item.Name;
        public string ItemText { get => item.Text; set => item.Text = value; }
        public bool Enabled { get => item.IsEnabled; set => item.IsEnabled = value; }
        public bool Visible { get => item.IsVisible; set => item.IsVisible = value; }
        public string ToolTip { get => item.ToolTip; set => item.ToolTip = value; }

        internal static RibbonItem Create(RibbonItemData data, string parentId, List<Autodesk.Windows.RibbonItem> siblings)
        {
            RibbonItem result;
            Autodesk.Windows.RibbonItem ad;
            if (data is PushButtonData p)
            {
                result = new PushButton { AssemblyName = p.AssemblyName, ClassName = p.ClassName };
                ad = new Autodesk.Windows.RibbonButton();
            }
            else
            {
                result = new PulldownButton();
                ad = new Autodesk.Windows.RibbonListButton();
            }
            ad.Id = "CustomCtrl_%" + parentId + "%" + data.Name;
            ad.Name = data.Name;
            ad.Text = data.Text;
            ad.ToolTip = data.ToolTip;
            ad.LargeImage = data.LargeImage;
            ad.Image = data.Image;
            ad.Tag = result;
            result.item = ad;
            siblings.Add(ad);
            return result;
        }
    }

    public class PushButton : RibbonItem
    {
        public string AssemblyName { get; internal set; }
        public string ClassName { get; internal set; }
    }

    public class PulldownButton : RibbonItem
    {
        public PushButton AddPushButton(PushButtonData data) =>
            (PushButton)Create(data, item.Id, ((Autodesk.Windows.RibbonListButton)item).Items);
        public void AddSeparator() { ((Autodesk.Windows.RibbonListButton)item).Items.Add(new Autodesk.Windows.RibbonSeparator()); }
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public class Selection
    {
        private List<ElementId> ids = new List<ElementId>();
        public ICollection<ElementId> GetElementIds() => ids.ToList();
        public void SetElementIds(ICollection<ElementId> elementIds) { ids = elementIds.ToList(); Changed?.Invoke(this, EventArgs.Empty); }
        /// <summary>Raised when the add-in changes the selection, so the host can show it.</summary>
        public event EventHandler Changed;
    }
}

namespace Autodesk.Windows
{
    public static class ComponentManager
    {
        public static RibbonControl Ribbon { get; } = new RibbonControl();
    }

    public class RibbonControl
    {
        public List<RibbonTab> Tabs { get; } = new List<RibbonTab>();
        public RibbonTab ActiveTab => Tabs.FirstOrDefault(t => t.IsActive);

        public RibbonTab FindTab(string id) => Tabs.FirstOrDefault(t => t.Id == id);

        public RibbonPanel FindPanel(string id, bool searchActiveTabOnly) =>
            Tabs.Where(t => !searchActiveTabOnly || t.IsActive).SelectMany(t => t.Panels).FirstOrDefault(p => p.Source.Id == id);

        public RibbonItem FindItem(string id, bool searchActiveTabOnly, bool searchSubItems)
        {
            var items = Tabs.Where(t => !searchActiveTabOnly || t.IsActive).SelectMany(t => t.Panels).SelectMany(p => p.Source.Items);
            foreach (var item in items)
            {
                if (item.Id == id) return item;
                if (searchSubItems && item is RibbonListButton list && list.Items.FirstOrDefault(i => i.Id == id) is RibbonItem sub) return sub;
            }
            return null;
        }
    }

    public class RibbonTab
    {
        private bool isActive;
        public string Id { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public bool IsVisible { get; set; } = true;
        public bool IsEnabled { get; set; } = true;
        public List<RibbonPanel> Panels { get; } = new List<RibbonPanel>();
        public bool IsActive
        {
            get => isActive;
            set
            {
                if (value) foreach (var t in ComponentManager.Ribbon.Tabs) t.isActive = false;
                isActive = value;
            }
        }
    }

    public class RibbonPanelSource
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public List<RibbonItem> Items { get; } = new List<RibbonItem>();
    }

    public class RibbonPanel
    {
        public RibbonPanelSource Source { get; } = new RibbonPanelSource();
        public bool IsEnabled { get; set; } = true;
        public bool IsVisible { get; set; } = true;
    }

    public class RibbonItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
        public string ToolTip { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        public System.Drawing.Image LargeImage { get; set; }
        public System.Drawing.Image Image { get; set; }
        public object Tag { get; set; }
    }

    public class RibbonSeparator : RibbonItem { }
    public class RibbonButton : RibbonItem { }
    public class RibbonListButton : RibbonButton
    {
        public List<RibbonItem> Items { get; } = new List<RibbonItem>();
    }
}
