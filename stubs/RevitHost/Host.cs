// Stand-in for the host program (Revit), its part and no more: reads the .addin manifest beside
// it and starts each listed application, opens a model file as the active document, runs ribbon
// commands the way the host does, copies and saves elements, and shuts the applications down.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitHost
{
    public class Host
    {
        private readonly List<IExternalApplication> applications = new List<IExternalApplication>();
        private readonly List<UIControlledApplication> controlled = new List<UIControlledApplication>();

        public Autodesk.Revit.ApplicationServices.Application Application { get; } = new Autodesk.Revit.ApplicationServices.Application();
        public UIApplication UIApplication { get; }
        public Document Document => UIApplication.ActiveUIDocument?.Document;

        public Host()
        {
            UIApplication = new UIApplication(Application);
        }

        /// <summary>Starts every application that the .addin manifests in the folder list.</summary>
        public void LoadAddIns(string folder)
        {
            foreach (string manifest in Directory.GetFiles(folder, "*.addin"))
            {
                foreach (XElement addIn in XDocument.Load(manifest).Root.Elements("AddIn").Where(a => (string)a.Attribute("Type") == "Application"))
                {
                    var addInId = new AddInId(new Guid((string)addIn.Element("AddInId")));
                    Assembly assembly = Assembly.LoadFrom(Path.Combine(folder, (string)addIn.Element("Assembly")));
                    var application = (IExternalApplication)Activator.CreateInstance(assembly.GetType((string)addIn.Element("FullClassName"), true));
                    var uiControlled = new UIControlledApplication(new Autodesk.Revit.ApplicationServices.ControlledApplication(addInId, Application.VersionNumber));
                    UIApplication.ActiveAddInId = addInId;
                    Result result = application.OnStartup(uiControlled);
                    if (result != Result.Succeeded)
                    {
                        throw new InvalidOperationException((string)addIn.Element("FullClassName") + ".OnStartup returned " + result);
                    }
                    applications.Add(application);
                    controlled.Add(uiControlled);
                }
            }
        }

        public Document OpenModel(string path)
        {
            UIApplication.ActiveUIDocument = new UIDocument(Application.OpenDocumentFile(path));
            return Document;
        }

        /// <summary>Runs the command of a ribbon button: its class from the button's assembly, Execute with the command data.</summary>
        public Result RunCommand(PushButton button, out string message)
        {
            message = string.Empty;
            Assembly assembly = Assembly.LoadFrom(button.AssemblyName);
            var command = (IExternalCommand)Activator.CreateInstance(assembly.GetType(button.ClassName, true));
            var data = new ExternalCommandData { Application = UIApplication };
            try
            {
                return command.Execute(data, ref message, new ElementSet());
            }
            catch (Exception ex)
            {
                message = (ex.InnerException ?? ex).Message;
                return Result.Failed;
            }
        }

        /// <summary>The button of that name on the add-in's ribbon, in a panel or a pulldown.</summary>
        public PushButton FindButton(string name)
        {
            var items = Autodesk.Windows.ComponentManager.Ribbon.Tabs.SelectMany(t => t.Panels).SelectMany(p => p.Source.Items).ToList();
            items.AddRange(items.OfType<Autodesk.Windows.RibbonListButton>().SelectMany(l => l.Items).ToList());
            return items.Select(i => i.Tag).OfType<PushButton>().FirstOrDefault(b => b.Name == name);
        }

        /// <summary>Copies an element in a transaction of its own, which fires the updaters.</summary>
        public ElementId Copy(ElementId id)
        {
            using (var transaction = new Transaction(Document, "Copy"))
            {
                transaction.Start();
                ElementId copy = ElementTransformUtils.CopyElement(Document, id, XYZ.Zero).First();
                transaction.Commit();
                return copy;
            }
        }

        /// <summary>Calls each application's OnShutdown; false when one of them did not succeed.</summary>
        public bool Shutdown()
        {
            bool succeeded = true;
            for (int i = 0; i < applications.Count; i++)
            {
                succeeded &= applications[i].OnShutdown(controlled[i]) == Result.Succeeded;
            }
            applications.Clear();
            return succeeded;
        }
    }
}
