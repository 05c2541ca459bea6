// Stand-in for the Revit API (RevitAPI.dll): the application services, the shared-parameter text
// file (read and written by OpenSharedParameterFile and Definitions.Create), extensible storage,
// exceptions and command attributes. Not the host's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        public string VersionNumber { get; set; } = "2024";
        public string VersionName => "Autodesk Revit " + VersionNumber;
        public string Username { get; set; } = Environment.UserName;
        public string SharedParametersFilename { get; set; } = string.Empty;
        public Autodesk.Revit.Creation.Application Create { get; } = new Autodesk.Revit.Creation.Application();

        /// <summary>Reads the shared-parameter file named by SharedParametersFilename; null when there is none.</summary>
        public DefinitionFile OpenSharedParameterFile()
        {
            if (string.IsNullOrEmpty(SharedParametersFilename) || !File.Exists(SharedParametersFilename)) return null;
            return DefinitionFile.Read(SharedParametersFilename);
        }
    }

    public class ControlledApplication
    {
        public ControlledApplication(AddInId activeAddInId, string versionNumber) { ActiveAddInId = activeAddInId; VersionNumber = versionNumber; }
        public AddInId ActiveAddInId { get; internal set; }
        public string VersionNumber { get; }
    }
}

namespace Autodesk.Revit.Creation
{
    public class Application
    {
        public CategorySet NewCategorySet() => new CategorySet();
        public InstanceBinding NewInstanceBinding(CategorySet categories) => new InstanceBinding(categories);
        public TypeBinding NewTypeBinding(CategorySet categories) => new TypeBinding(categories);
    }
}

namespace Autodesk.Revit.DB
{
    public class ExternalDefinitionCreationOptions
    {
        public ExternalDefinitionCreationOptions(string name, ForgeTypeId type) { Name = name; Type = type; }
        public string Name { get; }
        public ForgeTypeId Type { get; }
        public Guid GUID { get; set; } = Guid.Empty;
        public bool Visible { get; set; } = true;
        public bool UserModifiable { get; set; } = true;
        public string Description { get; set; } = string.Empty;
    }

    public class ExternalDefinition : Definition
    {
        public Guid GUID { get; internal set; }
        public bool Visible { get; internal set; }
        public bool UserModifiable { get; internal set; }
        public string Description { get; internal set; }
        public DefinitionGroup OwnerGroup { get; internal set; }
    }

    /// <summary>
    /// The shared-parameter text file: tab-separated *META/*GROUP/*PARAM sections.
    /// </summary>
    public class DefinitionFile
    {
        private static readonly Dictionary<string, ForgeTypeId> types = new Dictionary<string, ForgeTypeId>
        {
            { "TEXT", SpecTypeId.String.Text }, { "URL", SpecTypeId.String.Url }, { "MULTILINETEXT", SpecTypeId.String.MultilineText },
            { "LENGTH", SpecTypeId.Length }, { "AREA", SpecTypeId.Area }, { "VOLUME", SpecTypeId.Volume },
        };

        public string Filename { get; private set; }
        public DefinitionGroups Groups { get; }
        internal DefinitionFile() { Groups = new DefinitionGroups(this); }

        internal static DefinitionFile Read(string path)
        {
            var file = new DefinitionFile { Filename = path };
            var byId = new Dictionary<string, DefinitionGroup>();
            foreach (var line in File.ReadAllLines(path))
            {
                var f = line.Split('\t');
                if (f[0] == "GROUP" && f.Length >= 3)
                {
                    byId[f[1]] = new DefinitionGroup(file, f[2]);
                    file.Groups.items.Add(byId[f[1]]);
                }
                else if (f[0] == "PARAM" && f.Length >= 9 && byId.TryGetValue(f[5], out var g))
                {
                    g.Definitions.items.Add(new ExternalDefinition
                    {
                        GUID = new Guid(f[1]), Name = f[2], dataType = types.TryGetValue(f[3], out var t) ? t : SpecTypeId.String.Text,
                        Visible = f[6] == "1", Description = f[7], UserModifiable = f[8] == "1", OwnerGroup = g,
                    });
                }
            }
            return file;
        }

        internal void Write()
        {
            var lines = new List<string>
            {
                "# This is a Revit shared parameter file.", "# Do not edit manually.",
                "*META\tVERSION\tMINVERSION", "META\t2\t1", "*GROUP\tID\tNAME",
            };
            for (int i = 0; i < Groups.items.Count; i++) lines.Add($"GROUP\t{i + 1}\t{Groups.items[i].Name}");
            lines.Add("*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE\tDESCRIPTION\tUSERMODIFIABLE\tHIDEWHENNOVALUE");
            for (int i = 0; i < Groups.items.Count; i++)
            {
                foreach (ExternalDefinition d in Groups.items[i].Definitions.items)
                {
                    string type = types.First(t => t.Value == d.GetDataType()).Key;
                    lines.Add($"PARAM\t{d.GUID}\t{d.Name}\t{type}\t\t{i + 1}\t{(d.Visible ? 1 : 0)}\t{d.Description}\t{(d.UserModifiable ? 1 : 0)}\t0");
                }
            }
            File.WriteAllLines(Filename, lines);
        }
    }

    public class DefinitionGroups : IEnumerable<DefinitionGroup>
    {
        private readonly DefinitionFile file;
        internal readonly List<DefinitionGroup> items = new List<DefinitionGroup>();
        internal DefinitionGroups(DefinitionFile file) { this.file = file; }
        public int Size => items.Count;
        public DefinitionGroup get_Item(string name) => items.FirstOrDefault(g => g.Name == name);
        public DefinitionGroup Create(string name)
        {
            if (get_Item(name) != null) throw new Exceptions.ArgumentException("The group already exists.");
            var g = new DefinitionGroup(file, name);
            items.Add(g);
            file.Write();
            return g;
        }
        public IEnumerator<DefinitionGroup> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class DefinitionGroup
    {
        internal DefinitionGroup(DefinitionFile file, string name) { Name = name; Definitions = new Definitions(file, this); }
        public string Name { get; }
        public Definitions Definitions { get; }
    }

    public class Definitions : IEnumerable<Definition>
    {
        private readonly DefinitionFile file;
        private readonly DefinitionGroup group;
        internal readonly List<Definition> items = new List<Definition>();
        internal Definitions(DefinitionFile file, DefinitionGroup group) { this.file = file; this.group = group; }
        public int Size => items.Count;
        public Definition get_Item(string name) => items.FirstOrDefault(d => d.Name == name);
        public Definition Create(ExternalDefinitionCreationOptions options)
        {
            if (file.Groups.SelectMany(g => g.Definitions).Any(d => d.Name == options.Name))
                throw new Exceptions.ArgumentException("A definition with this name already exists.");
            var d = new ExternalDefinition
            {
                Name = options.Name, dataType = options.Type, GUID = options.GUID == Guid.Empty ? Guid.NewGuid() : options.GUID,
                Visible = options.Visible, UserModifiable = options.UserModifiable, Description = options.Description, OwnerGroup = group,
            };
            items.Add(d);
            file.Write();
            return d;
        }
        public IEnumerator<Definition> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class ModelPathUtils
    {
        public static string ConvertModelPathToUserVisiblePath(ModelPath path) => path.path;
    }

    public class ModelPath
    {
        internal string path;
        internal ModelPath(string path) { this.path = path; }
    }
}

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public class Schema
    {
        private static readonly List<Schema> schemas = new List<Schema>();
        internal readonly Dictionary<string, System.Type> fields = new Dictionary<string, System.Type>();
        internal Schema(Guid guid, string name) { GUID = guid; SchemaName = name; }
        public Guid GUID { get; }
        public string SchemaName { get; internal set; }
        public static Schema Lookup(Guid guid) => schemas.FirstOrDefault(s => s.GUID == guid);
        internal static Schema Add(Schema s) { schemas.Add(s); return s; }
    }

    public class SchemaBuilder
    {
        private readonly Schema schema;
        public SchemaBuilder(Guid guid) { schema = new Schema(guid, null); }
        public void SetSchemaName(string name) { schema.SchemaName = name; }
        public void AddSimpleField(string name, System.Type type) { schema.fields[name] = type; }
        public Schema Finish() => Schema.Add(schema);
    }

    public class Entity
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Entity() { }
        public Entity(Schema schema) { Schema = schema; }
        public Schema Schema { get; }
        public bool IsValid() => Schema != null;
        public void Set<T>(string field, T value) { values[field] = value; }
        public T Get<T>(string field) => values.TryGetValue(field, out var v) ? (T)v : default(T);
    }

    public class ExtensibleStorageFilter : ElementFilter
    {
        private readonly Guid guid;
        public ExtensibleStorageFilter(Guid schemaGuid) { guid = schemaGuid; }
        internal override bool Passes(Element e) => e.entities.ContainsKey(guid);
    }
}

namespace Autodesk.Revit.Exceptions
{
    public class ApplicationException : System.ApplicationException { public ApplicationException(string m) : base(m) { } }
    public class InvalidOperationException : ApplicationException { public InvalidOperationException(string m) : base(m) { } }
    public class ModificationOutsideTransactionException : InvalidOperationException { public ModificationOutsideTransactionException(string m) : base(m) { } }
    public class ArgumentException : ApplicationException { public ArgumentException(string m) : base(m) { } }
}

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Manual, ReadOnly }
    public enum RegenerationOption { Manual }
    public enum JournalingMode { UsingCommandData, NoCommandData }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute { public TransactionAttribute(TransactionMode mode) { Mode = mode; } public TransactionMode Mode { get; } }
    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute { public RegenerationAttribute(RegenerationOption option) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public class JournalingAttribute : Attribute { public JournalingAttribute(JournalingMode mode) { } }
}
