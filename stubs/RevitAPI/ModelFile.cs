// Stand-in for the Revit API (RevitAPI.dll): a model file is JSON here. OpenDocumentFile reads its
// elements, shared parameters and bindings; Document.Save writes them back. Not the host's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        public DB.Document OpenDocumentFile(string path) => DB.ModelFile.Read(this, path);
    }
}

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        /// <summary>
        /// Save writes the JSON to PathName straight away, with no check for an open transaction;
        /// Revit refuses to save a document while a transaction is open.
        /// </summary>
        public void Save() { ModelFile.Write(this, PathName); }
    }

    internal static class ModelFile
    {
        internal static Document Read(ApplicationServices.Application app, string path)
        {
            JObject model = JObject.Parse(File.ReadAllText(path));
            var doc = new Document(app, (string)model["Title"] ?? Path.GetFileNameWithoutExtension(path), Path.GetFullPath(path));
            foreach (JObject p in (JArray)model["SharedParameters"] ?? new JArray())
            {
                var sp = new SharedParameterElement();
                doc.AddElement(sp, (string)p["Name"], null, (long)p["Id"]);
                sp.definition = new InternalDefinition
                {
                    Name = sp.Name, doc = doc, guid = new Guid((string)p["Guid"]), Id = sp.Id,
                    dataType = new ForgeTypeId((string)p["DataType"]), groupType = new ForgeTypeId((string)p["Group"]),
                    VariesAcrossGroups = (bool?)p["VariesAcrossGroups"] ?? false,
                };
                if (p["Binding"] is JObject b)
                {
                    var categories = new CategorySet();
                    foreach (string c in b["Categories"]) categories.Insert(doc.Settings.Categories.get_Item((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), c)));
                    ElementBinding binding = (string)b["Kind"] == "Type" ? new TypeBinding(categories) : (ElementBinding)new InstanceBinding(categories);
                    doc.ParameterBindings.entries.Add(new KeyValuePair<InternalDefinition, ElementBinding>(sp.definition, binding));
                }
            }
            foreach (JObject e in (JArray)model["Elements"])
            {
                var type = typeof(Element).Assembly.GetType("Autodesk.Revit.DB." + (string)e["Class"], true);
                var element = (Element)Activator.CreateInstance(type, true);
                if (e["UniqueId"] != null) element.UniqueId = (string)e["UniqueId"];
                string category = (string)e["Category"];
                doc.AddElement(element, (string)e["Name"], category == null ? null : doc.Settings.Categories.get_Item((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), category)), (long)e["Id"]);
                if (e["Type"] != null) element.typeId = new ElementId((long)e["Type"]);
                if (element is ElementType et) et.FamilyName = (string)e["FamilyName"];
                foreach (var v in (JObject)e["Parameters"] ?? new JObject())
                    element.values[v.Key] = v.Value.Type == JTokenType.Float || v.Value.Type == JTokenType.Integer ? (object)(double)v.Value : (string)v.Value;
            }
            return doc;
        }

        internal static void Write(Document doc, string path)
        {
            var shared = new JArray();
            foreach (var sp in doc.elements.Values.OfType<SharedParameterElement>())
            {
                var d = sp.definition;
                var p = new JObject
                {
                    ["Id"] = sp.Id.Value, ["Name"] = sp.Name, ["Guid"] = d.guid.ToString(), ["DataType"] = d.dataType.TypeId,
                    ["Group"] = d.groupType.TypeId, ["VariesAcrossGroups"] = d.VariesAcrossGroups,
                };
                var binding = doc.ParameterBindings.entries.FirstOrDefault(b => b.Key == d).Value;
                if (binding != null)
                    p["Binding"] = new JObject
                    {
                        ["Kind"] = binding is TypeBinding ? "Type" : "Instance",
                        ["Categories"] = new JArray(binding.Categories.items.Select(c => c.BuiltInCategory.ToString())),
                    };
                shared.Add(p);
            }
            var elements = new JArray();
            foreach (var e in doc.elements.Values.Where(x => !(x is SharedParameterElement)))
            {
                var o = new JObject { ["Id"] = e.Id.Value, ["UniqueId"] = e.UniqueId, ["Class"] = e.GetType().Name, ["Name"] = e.Name };
                if (e.Category != null) o["Category"] = e.Category.BuiltInCategory.ToString();
                if (e.typeId != ElementId.InvalidElementId) o["Type"] = e.typeId.Value;
                if (e is ElementType et && et.FamilyName != null) o["FamilyName"] = et.FamilyName;
                o["Parameters"] = JObject.FromObject(e.values);
                elements.Add(o);
            }
            var model = new JObject { ["Title"] = doc.Title, ["SharedParameters"] = shared, ["Elements"] = elements };
            File.WriteAllText(path, model.ToString(Formatting.Indented));
        }
    }
}
