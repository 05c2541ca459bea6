// Stand-in for the Revit API (RevitAPI.dll, Autodesk.Revit.DB): an in-memory model of elements,
// types, categories and parameters with only the members the add-in calls. Not the host's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum StorageType { None, Integer, Double, String, ElementId }
    public enum CategoryType { Invalid, Model, Annotation, Internal, AnalyticalModel }
    public enum TransactionStatus { Uninitialized, Started, RolledBack, Committed, Pending, Error, Proceed }
    public enum FailureProcessingResult { Continue, ProceedWithCommit, WaitForUserInput, ProceedWithRollBack }
    public enum FailureSeverity { None, Warning, Error, DocumentCorruption }

    public enum BuiltInCategory : long
    {
        INVALID = -1,
        OST_Walls = -2000011,
        OST_Doors = -2000023,
        OST_Windows = -2000014,
        OST_Floors = -2000032,
        OST_Roofs = -2000035,
        OST_GenericModel = -2000151,
        OST_Furniture = -2000080,
        OST_Rooms = -2000160,
        OST_Areas = -2003200,
        OST_Mass = -2003400,
        OST_DetailComponents = -2002000,
        OST_ProjectInformation = -2003101,
        OST_Views = -2000279,
        OST_Materials = -2000700,
        OST_Sheets = -2003100,
        OST_RoofSoffit = -2001393,
        OST_EdgeSlab = -2001392,
        OST_Gutter = -2001391,
        OST_Fascia = -2001390,
        OST_Cornices = -2000181,
        OST_BuildingPad = -2001263,
    }

    public class ElementId : IComparable<ElementId>
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1L);
        public ElementId(long id) { Value = id; }
        public ElementId(BuiltInCategory id) { Value = (long)id; }
        public long Value { get; }
        public int CompareTo(ElementId other) => Value.CompareTo(other.Value);
        public override bool Equals(object obj) => obj is ElementId o && o.Value == Value;
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => Value.ToString();
        public static bool operator ==(ElementId a, ElementId b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    public class ForgeTypeId
    {
        public ForgeTypeId(string typeId) { TypeId = typeId; }
        public string TypeId { get; }
        public override bool Equals(object obj) => obj is ForgeTypeId o && o.TypeId == TypeId;
        public override int GetHashCode() => TypeId.GetHashCode();
        public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);
    }

    public static class GroupTypeId
    {
        public static ForgeTypeId IdentityData { get; } = new ForgeTypeId("autodesk.parameter.group:identityData");
        public static ForgeTypeId Data { get; } = new ForgeTypeId("autodesk.parameter.group:data");
    }

    public static class SpecTypeId
    {
        public static ForgeTypeId Length { get; } = new ForgeTypeId("autodesk.spec.aec:length");
        public static ForgeTypeId Area { get; } = new ForgeTypeId("autodesk.spec.aec:area");
        public static ForgeTypeId Volume { get; } = new ForgeTypeId("autodesk.spec.aec:volume");
        public static class String
        {
            public static ForgeTypeId Text { get; } = new ForgeTypeId("autodesk.spec:spec.string");
            public static ForgeTypeId Url { get; } = new ForgeTypeId("autodesk.spec.string:url");
            public static ForgeTypeId MultilineText { get; } = new ForgeTypeId("autodesk.spec.string:multilineText");
        }
    }

    public class Category
    {
        internal Category(BuiltInCategory bic, string name, CategoryType type, bool allowsBound)
        {
            BuiltInCategory = bic; Id = new ElementId(bic); Name = name; CategoryType = type; AllowsBoundParameters = allowsBound;
        }
        public ElementId Id { get; }
        public string Name { get; }
        public BuiltInCategory BuiltInCategory { get; }
        public CategoryType CategoryType { get; }
        public bool AllowsBoundParameters { get; }
        public static Category GetCategory(Document doc, BuiltInCategory bic) => doc.Settings.Categories.get_Item(bic);
        public override bool Equals(object obj) => obj is Category c && c.Id == Id;
        public override int GetHashCode() => Id.GetHashCode();
    }

    public class Categories : IEnumerable
    {
        internal static readonly List<Category> All = new List<Category>
        {
            new Category(BuiltInCategory.OST_Walls, "Walls", CategoryType.Model, true),
            new Category(BuiltInCategory.OST_Doors, "Doors", CategoryType.Model, true),
            new Category(BuiltInCategory.OST_Windows, "Windows", CategoryType.Model, true),
            new Category(BuiltInCategory.OST_Floors, "Floors", CategoryType.Model, true),
            new Category(BuiltInCategory.OST_Roofs, "Roofs", CategoryType.Model, true),
            new Category(BuiltInCategory.OST_GenericModel, "Generic Models", CategoryType.Model, true),
            new Category(BuiltInCategory.OST_Furniture, "Furniture", CategoryType.Model, true),
            new Category(BuiltInCategory.OST_Rooms, "Rooms", CategoryType.Model, true),
            new Category(BuiltInCategory.OST_Areas, "Areas", CategoryType.Model, true),
            new Category(BuiltInCategory.OST_Mass, "Mass", CategoryType.Model, true),
            new Category(BuiltInCategory.OST_DetailComponents, "Detail Items", CategoryType.Model, true),
            new Category(BuiltInCategory.OST_ProjectInformation, "Project Information", CategoryType.Model, true),
            new Category(BuiltInCategory.OST_Materials, "Materials", CategoryType.Model, true),
            new Category(BuiltInCategory.OST_Sheets, "Sheets", CategoryType.Model, true),
            new Category(BuiltInCategory.OST_Views, "Views", CategoryType.Annotation, false),
        };
        /// <summary>
        /// Lookup covers only the fixed list above. A category the list lacks, such as OST_Gutter
        /// or OST_RoofSoffit, therefore gives null in this stub, unlike Revit, where a project
        /// document has those categories.
        /// </summary>
        public Category get_Item(BuiltInCategory bic) => All.FirstOrDefault(c => c.BuiltInCategory == bic);
        public Category get_Item(string name) => All.FirstOrDefault(c => c.Name == name);
        public int Size => All.Count;
        public IEnumerator GetEnumerator() => All.GetEnumerator();
    }

    public class Settings
    {
        public Categories Categories { get; } = new Categories();
    }

    public class CategorySet : IEnumerable
    {
        internal readonly List<Category> items = new List<Category>();
        public bool Insert(Category c) { if (Contains(c)) return false; items.Add(c); return true; }
        public bool Contains(Category c) => c != null && items.Any(i => i.Id == c.Id);
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public CategorySetIterator ForwardIterator() => new CategorySetIterator(items);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class CategorySetIterator
    {
        private readonly List<Category> items; private int i = -1;
        internal CategorySetIterator(List<Category> items) { this.items = items; }
        public bool MoveNext() => ++i < items.Count;
        public void Reset() { i = -1; }
        public object Current => items[i];
    }

    public class ElementSet : IEnumerable
    {
        private readonly List<Element> items = new List<Element>();
        public void Insert(Element e) { items.Add(e); }
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    // ---- Parameters and definitions ----

    public abstract class Definition
    {
        public string Name { get; internal set; }
        internal ForgeTypeId dataType = SpecTypeId.String.Text;
        internal ForgeTypeId groupType = GroupTypeId.Data;
        public ForgeTypeId GetDataType() => dataType;
        public ForgeTypeId GetGroupTypeId() => groupType;
    }

    public class InternalDefinition : Definition
    {
        internal Document doc;
        internal Guid guid;
        public ElementId Id { get; internal set; }
        public bool VariesAcrossGroups { get; internal set; }
        public void SetAllowVaryBetweenGroups(Document document, bool allowVary)
        {
            document.CheckModifiable();
            VariesAcrossGroups = allowVary;
        }
        /// <summary>
        /// Always true in this stub, unlike Revit, where a parameter defined as hidden reports
        /// false.
        /// </summary>
        public bool Visible => true;
    }

    public class Parameter
    {
        internal readonly Element element;
        internal Parameter(Element element, Definition definition, bool readOnly, Guid guid)
        {
            this.element = element; Definition = definition; IsReadOnly = readOnly; GUID = guid;
        }
        public Definition Definition { get; }
        public Element Element => element;
        public bool IsReadOnly { get; }
        public bool IsShared => GUID != Guid.Empty;
        public Guid GUID { get; }
        public ElementId Id => (Definition as InternalDefinition)?.Id ?? ElementId.InvalidElementId;
        public StorageType StorageType
        {
            get
            {
                var t = Definition.GetDataType();
                // Only Length, Area and Volume give Double, and every other data type gives
                // String. Integer and ElementId are never reported, unlike Revit, where many
                // parameters store integers or element ids.
                return t == SpecTypeId.Length || t == SpecTypeId.Area || t == SpecTypeId.Volume ? StorageType.Double : StorageType.String;
            }
        }
        private object Raw => element.values.TryGetValue(Definition.Name, out var v) ? v : null;
        public bool HasValue => Raw != null;
        public string AsString() => StorageType == StorageType.String ? Raw as string : null;
        /// <summary>
        /// Returns the raw stored value's ToString in this stub, unlike Revit, which formats the
        /// value in the document's display units. For example, a length is stored internally in
        /// feet.
        /// </summary>
        public string AsValueString() => Raw?.ToString();
        public double AsDouble() => Raw is double d ? d : Convert.ToDouble(Raw ?? 0.0);
        public int AsInteger() => Raw is int i ? i : 0;
        public ElementId AsElementId() => Raw as ElementId ?? ElementId.InvalidElementId;
        /// <summary>
        /// Any value is stored whatever the parameter's storage type, and true is always returned.
        /// In Revit, a value of the wrong storage type is not set.
        /// </summary>
        public bool Set(string value) { return SetRaw(value); }
        public bool Set(double value) { return SetRaw(value); }
        public bool Set(int value) { return SetRaw(value); }
        private bool SetRaw(object value)
        {
            if (IsReadOnly) throw new Exceptions.InvalidOperationException("The parameter is read-only.");
            element.Document.CheckModifiable();
            element.values[Definition.Name] = value;
            return true;
        }
    }

    public class ParameterSet : IEnumerable
    {
        private readonly List<Parameter> items;
        internal ParameterSet(List<Parameter> items) { this.items = items; }
        public int Size => items.Count;
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class Binding { }
    public class ElementBinding : Binding
    {
        internal ElementBinding(CategorySet categories) { Categories = categories; }
        public CategorySet Categories { get; set; }
    }
    public class InstanceBinding : ElementBinding { public InstanceBinding(CategorySet c) : base(c) { } }
    public class TypeBinding : ElementBinding { public TypeBinding(CategorySet c) : base(c) { } }

    /// <summary>The model's parameter bindings: definition by name, with its binding and group.</summary>
    public class BindingMap
    {
        private readonly Document doc;
        internal readonly List<KeyValuePair<InternalDefinition, ElementBinding>> entries = new List<KeyValuePair<InternalDefinition, ElementBinding>>();
        internal BindingMap(Document doc) { this.doc = doc; }
        public int Size => entries.Count;
        public bool IsEmpty => entries.Count == 0;

        private int IndexOf(Definition d) => entries.FindIndex(e => e.Key.Name == d.Name);
        public bool Contains(Definition d) => IndexOf(d) >= 0;
        public Binding get_Item(Definition d) { int i = IndexOf(d); return i < 0 ? null : entries[i].Value; }

        public bool Insert(Definition d, Binding b) => Insert(d, b, GroupTypeId.Data);
        public bool Insert(Definition d, Binding b, ForgeTypeId group)
        {
            doc.CheckModifiable();
            if (IndexOf(d) >= 0) return false;
            entries.Add(new KeyValuePair<InternalDefinition, ElementBinding>(doc.InternalDefinitionFor(d, group), (ElementBinding)b));
            return true;
        }
        public bool ReInsert(Definition d, Binding b) => ReInsert(d, b, d.GetGroupTypeId());
        public bool ReInsert(Definition d, Binding b, ForgeTypeId group)
        {
            doc.CheckModifiable();
            int i = IndexOf(d);
            if (i < 0) return Insert(d, b, group);
            var def = entries[i].Key;
            def.groupType = group;
            entries[i] = new KeyValuePair<InternalDefinition, ElementBinding>(def, (ElementBinding)b);
            return true;
        }
        public bool Remove(Definition d)
        {
            doc.CheckModifiable();
            int i = IndexOf(d);
            if (i < 0) return false;
            entries.RemoveAt(i);
            return true;
        }
        public DefinitionBindingMapIterator ForwardIterator() => new DefinitionBindingMapIterator(entries.ToList());
        public DefinitionBindingMapIterator ReverseIterator() { var l = entries.ToList(); l.Reverse(); return new DefinitionBindingMapIterator(l); }
    }

    public class DefinitionBindingMapIterator
    {
        private readonly List<KeyValuePair<InternalDefinition, ElementBinding>> items; private int i = -1;
        internal DefinitionBindingMapIterator(List<KeyValuePair<InternalDefinition, ElementBinding>> items) { this.items = items; }
        public bool MoveNext() => ++i < items.Count;
        public void Reset() { i = -1; }
        public Definition Key => items[i].Key;
        public object Current => items[i].Value;
    }

    // ---- Elements ----

    public class Element
    {
        internal Document doc;
        internal ElementId typeId = ElementId.InvalidElementId;
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal readonly Dictionary<Guid, ExtensibleStorage.Entity> entities = new Dictionary<Guid, ExtensibleStorage.Entity>();
        public Document Document => doc;
        public ElementId Id { get; internal set; }
        public string UniqueId { get; internal set; }
        public virtual string Name { get; set; }
        public Category Category { get; internal set; }
        public bool IsValidObject => doc != null && doc.elements.ContainsKey(Id.Value);
        public ElementId GetTypeId() => typeId;
        public static ChangeType GetChangeTypeElementAddition() => new ChangeType { kind = ChangeTypeKind.Addition };
        public ElementId ChangeTypeId(ElementId id) { doc.CheckModifiable(); typeId = id; return id; }
        /// <summary>The types this element may change to: those of its category.</summary>
        public ICollection<ElementId> GetValidTypes() =>
            doc.elements.Values.Where(e => e is ElementType && e.Category != null && e.Category.Equals(Category)).Select(e => e.Id).ToList();

        /// <summary>Built-in parameters by name, then the shared parameters bound to this element's category.</summary>
        internal List<Parameter> AllParameters()
        {
            var list = new List<Parameter>();
            // Built-in parameters here are always writable, unshared and share the id -1. In
            // Revit, many built-in parameters are read-only and each has its own negative id.
            foreach (var name in BuiltInNames()) list.Add(new Parameter(this, new InternalDefinition { Name = name, doc = doc, Id = new ElementId(-1L) }, false, Guid.Empty));
            if (doc != null && Category != null)
            {
                foreach (var e in doc.ParameterBindings.entries)
                {
                    bool isType = this is ElementType;
                    if (e.Value.Categories.Contains(Category) && (e.Value is TypeBinding) == isType)
                        list.Add(new Parameter(this, e.Key, false, e.Key.guid));
                }
            }
            return list;
        }
        internal virtual IEnumerable<string> BuiltInNames() => values.Keys.Where(k => doc == null || !doc.IsSharedName(k)).ToList();

        public Parameter LookupParameter(string name) => AllParameters().FirstOrDefault(p => p.Definition.Name == name);
        public IList<Parameter> GetParameters(string name) => AllParameters().Where(p => p.Definition.Name == name).ToList();
        public IList<Parameter> GetOrderedParameters() => AllParameters();
        public ParameterSet Parameters => new ParameterSet(AllParameters());

        public ExtensibleStorage.Entity GetEntity(ExtensibleStorage.Schema schema) =>
            schema != null && entities.TryGetValue(schema.GUID, out var e) ? e : new ExtensibleStorage.Entity();
        public void SetEntity(ExtensibleStorage.Entity entity) { doc.CheckModifiable(); entities[entity.Schema.GUID] = entity; }
    }

    public class ElementType : Element
    {
        public string FamilyName { get; internal set; }
    }
    public class FamilySymbol : ElementType { }
    public class HostObjAttributes : ElementType { }
    public class WallType : HostObjAttributes { }
    public class FloorType : HostObjAttributes { }
    public class ViewFamilyType : ElementType { }
    public class Instance : Element { }
    public class FamilyInstance : Instance
    {
        public FamilySymbol Symbol => doc.GetElement(typeId) as FamilySymbol;
    }
    public class HostObject : Element { }
    public class Wall : HostObject { public WallType WallType => doc.GetElement(typeId) as WallType; }
    public class Floor : HostObject { }
    public class ProjectInfo : Element { }
    public enum ViewType { Undefined, FloorPlan, Elevation, ThreeD, Schedule, DrawingSheet }
    public class View : Element
    {
        public bool IsTemplate { get; internal set; }
        public virtual ViewType ViewType => ViewType.Undefined;
        /// <summary>
        /// Depends only on IsTemplate in this stub, unlike Revit, where kinds of view such as
        /// schedules and sheets also return false.
        /// </summary>
        public bool CanUseTemporaryVisibilityModes() => !IsTemplate;
    }
    public class View3D : View { public override ViewType ViewType => ViewType.ThreeD; }
    public class ViewSchedule : View
    {
        public override ViewType ViewType => ViewType.Schedule;
        public ScheduleDefinition Definition { get; } = new ScheduleDefinition();
        public TableData GetTableData() => new TableData(Definition.fields.Count);
        /// <summary>
        /// Always returns an empty string in this stub, unlike Revit, which returns the text shown
        /// in that cell.
        /// </summary>
        public string GetCellText(SectionType section, int row, int column) => string.Empty;
    }
    public enum SectionType { None = -1, Header = 0, Body = 1, Summary = 2, Footer = 3 }
    /// <summary>A schedule's table; the stand-in's schedules have no rows.</summary>
    public class TableData
    {
        private readonly int columns;
        internal TableData(int columns) { this.columns = columns; }
        public TableSectionData GetSectionData(SectionType section) => new TableSectionData { NumberOfColumns = columns, LastColumnNumber = columns - 1 };
    }
    public class TableSectionData
    {
        public int NumberOfRows { get; internal set; }
        public int NumberOfColumns { get; internal set; }
        public int FirstRowNumber { get; internal set; }
        public int LastRowNumber { get; internal set; } = -1;
        public int FirstColumnNumber { get; internal set; }
        public int LastColumnNumber { get; internal set; }
    }
    public class DataStorage : Element
    {
        public static DataStorage Create(Document doc) => (DataStorage)doc.AddElement(new DataStorage(), null, null);
    }
    public class ParameterElement : Element
    {
        internal InternalDefinition definition;
        public InternalDefinition GetDefinition() => definition;
    }
    public class SharedParameterElement : ParameterElement
    {
        public Guid GuidValue => definition.guid;
        public static SharedParameterElement Lookup(Document doc, Guid guid) =>
            doc.elements.Values.OfType<SharedParameterElement>().FirstOrDefault(s => s.definition.guid == guid);
    }
    public class Group : Element { }
    public class MEPCurve : Element { }
    public class SpatialElement : Element { }

    public class XYZ
    {
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; } public double Y { get; } public double Z { get; }
        public static XYZ Zero { get; } = new XYZ(0, 0, 0);
    }

    public static class ElementTransformUtils
    {
        /// <summary>Copies an element: a new id and unique id, the same type, category and parameter values.</summary>
        public static ICollection<ElementId> CopyElement(Document doc, ElementId id, XYZ translation)
        {
            doc.CheckModifiable();
            var source = doc.GetElement(id);
            // The translation argument is ignored in this stub, so the copy is not moved. Revit
            // moves the copy by that vector.
            var copy = (Element)Activator.CreateInstance(source.GetType(), true);
            copy.typeId = source.typeId;
            foreach (var v in source.values) copy.values[v.Key] = v.Value;
            doc.AddElement(copy, source.Name, source.Category);
            return new List<ElementId> { copy.Id };
        }
    }
}

namespace Autodesk.Revit.DB.Events
{
    public class DocumentChangedEventArgs : EventArgs { }
}

namespace Autodesk.Revit.UI.Events
{
    public class IdlingEventArgs : EventArgs { }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType { NonStructural, Beam, Brace, Column, Footing, UnknownFraming }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public class Pipe : MEPCurve { }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class Room : SpatialElement { }
}

namespace Autodesk.Revit.DB
{
    public class ScheduleFieldId
    {
        internal ScheduleFieldId(int index) { IntegerValue = index; }
        public int IntegerValue { get; }
    }

    public class ScheduleField
    {
        public string ColumnHeading { get; set; }
        public bool IsHidden { get; set; }
        public string GetName() => ColumnHeading;
    }

    public class ScheduleDefinition
    {
        internal readonly List<ScheduleField> fields = new List<ScheduleField>();
        public IList<ScheduleFieldId> GetFieldOrder() => fields.Select((f, i) => new ScheduleFieldId(i)).ToList();
        public ScheduleField GetField(ScheduleFieldId id) => fields[id.IntegerValue];
        public int GetFieldCount() => fields.Count;
        public bool ShowHeaders { get; set; } = true;
    }
}
