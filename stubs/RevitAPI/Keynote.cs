// Stand-in for the Revit API (RevitAPI.dll): the model's keynote table, loaded from a keynote file
// (tab-separated lines: key, text, parent key) given as an external resource. The loaded text is
// kept on the table element, so RollBack and Save treat it like any other value. Not the host's code.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum PathType { Relative, Absolute }

    public class FilePath : ModelPath
    {
        public FilePath(string path) : base(path) { }
    }

    public class ExternalResourceType
    {
        internal ExternalResourceType(string name) { Name = name; }
        public string Name { get; }
    }

    public static class ExternalResourceTypes
    {
        public static class BuiltInExternalResourceTypes
        {
            public static ExternalResourceType KeynoteTable { get; } = new ExternalResourceType("KeynoteTable");
        }
    }

    public class ExternalResourceReference
    {
        internal string path;
        public static ExternalResourceReference CreateLocalResource(Document doc, ExternalResourceType resourceType, ModelPath path, PathType pathType) =>
            new ExternalResourceReference { path = path.path };
    }

    public class KeyBasedTreeEntriesLoadResults { }

    public class KeyBasedTreeEntry
    {
        public string Key { get; internal set; }
        public string ParentKey { get; internal set; }
    }

    public class KeynoteEntry : KeyBasedTreeEntry
    {
        public string KeynoteText { get; internal set; }
    }

    public class KeynoteTable : Element
    {
        private const string File = "Keynote File";

        /// <summary>The model's keynote table; a model has one from its start.</summary>
        public static KeynoteTable GetKeynoteTable(Document doc) =>
            doc.AllElements.OfType<KeynoteTable>().FirstOrDefault() ?? (KeynoteTable)doc.AddElement(new KeynoteTable(), "Keynote Table", null);

        public bool LoadFrom(ExternalResourceReference reference, KeyBasedTreeEntriesLoadResults results)
        {
            Document.CheckModifiable();
            values[File] = System.IO.File.ReadAllText(reference.path);
            return true;
        }

        public IList<KeyBasedTreeEntry> GetKeyBasedTreeEntries() =>
            ((values.TryGetValue(File, out object text) ? (string)text : "").Split('\n'))
                .Select(line => line.TrimEnd('\r').Split('\t')).Where(f => f[0].Length > 0)
                .Select(f => (KeyBasedTreeEntry)new KeynoteEntry { Key = f[0], KeynoteText = f.ElementAtOrDefault(1), ParentKey = f.ElementAtOrDefault(2) })
                .ToList();
    }
}
