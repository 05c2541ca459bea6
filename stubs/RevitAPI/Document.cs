// Stand-in for the Revit API (RevitAPI.dll): the document, its transactions and transaction groups
// (RollBack restores the model as it was at Start), collectors and filters, updaters fired when
// elements are added. Not the host's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        internal readonly SortedDictionary<long, Element> elements = new SortedDictionary<long, Element>();
        internal long nextId = 100000;
        internal Transaction openTransaction;
        internal readonly List<TransactionGroup> openGroups = new List<TransactionGroup>();

        public Document(ApplicationServices.Application application, string title, string pathName)
        {
            Application = application; Title = title; PathName = pathName;
            ParameterBindings = new BindingMap(this);
        }

        public ApplicationServices.Application Application { get; }
        public string Title { get; }
        public string PathName { get; internal set; }
        public BindingMap ParameterBindings { get; }
        public Settings Settings { get; } = new Settings();
        public bool IsModifiable => openTransaction != null;
        /// <summary>
        /// These three are fixed at false in this stub, unlike Revit, which reports whether the
        /// document is actually read-only, a family document or workshared.
        /// </summary>
        public bool IsReadOnly => false;
        public bool IsFamilyDocument => false;
        public bool IsWorkshared => false;
        public ModelPath GetWorksharingCentralModelPath() => new ModelPath(PathName);
        public ProjectInfo ProjectInformation => elements.Values.OfType<ProjectInfo>().FirstOrDefault();
        /// <summary>
        /// This stub returns the first View in the model, unlike Revit, which returns the view that
        /// is active in the user interface.
        /// </summary>
        public View ActiveView => elements.Values.OfType<View>().FirstOrDefault();

        public Element GetElement(ElementId id) => id != null && elements.TryGetValue(id.Value, out var e) ? e : null;
        public Element GetElement(string uniqueId) => elements.Values.FirstOrDefault(e => e.UniqueId == uniqueId);

        public ICollection<ElementId> Delete(ElementId id)
        {
            CheckModifiable();
            var deleted = new List<ElementId>();
            if (!elements.TryGetValue(id.Value, out var e)) return deleted;
            elements.Remove(id.Value);
            deleted.Add(id);
            if (e is SharedParameterElement sp)
            {
                ParameterBindings.entries.RemoveAll(b => b.Key == sp.definition);
                foreach (var el in elements.Values) el.values.Remove(sp.Name);
            }
            foreach (var dependent in elements.Values.Where(x => x.typeId == id).ToList()) deleted.AddRange(Delete(dependent.Id));
            return deleted;
        }

        public ICollection<ElementId> Delete(ICollection<ElementId> ids)
        {
            var deleted = new List<ElementId>();
            foreach (var id in ids.ToList()) deleted.AddRange(Delete(id));
            return deleted;
        }

        /// <summary>Adds an element to the model (used by the host's model loader and by creation calls).</summary>
        public Element AddElement(Element e, string name, Category category, long id = 0)
        {
            e.doc = this;
            e.Id = new ElementId(id > 0 ? id : nextId++);
            if (id >= nextId) nextId = id + 1;
            if (e.UniqueId == null) e.UniqueId = Guid.NewGuid().ToString() + "-" + e.Id.Value.ToString("x8");
            if (name != null) e.Name = name;
            e.Category = category;
            elements[e.Id.Value] = e;
            if (openTransaction != null) openTransaction.added.Add(e.Id);
            return e;
        }

        public IEnumerable<Element> AllElements => elements.Values;

        internal void CheckModifiable()
        {
            if (openTransaction == null)
                throw new Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
        }

        internal bool IsSharedName(string name) => elements.Values.OfType<SharedParameterElement>().Any(s => s.Name == name);

        /// <summary>The document's own definition for a shared definition: its SharedParameterElement, made on first use.</summary>
        internal InternalDefinition InternalDefinitionFor(Definition d, ForgeTypeId group)
        {
            if (d is InternalDefinition internalDefinition) { internalDefinition.groupType = group; return internalDefinition; }
            var ext = (ExternalDefinition)d;
            var sp = SharedParameterElement.Lookup(this, ext.GUID);
            if (sp == null)
            {
                sp = new SharedParameterElement();
                AddElement(sp, ext.Name, null);
                sp.definition = new InternalDefinition { Name = ext.Name, doc = this, guid = ext.GUID, Id = sp.Id, dataType = ext.GetDataType() };
            }
            sp.definition.groupType = group;
            return sp.definition;
        }

        // ---- snapshots for RollBack ----

        internal class Snapshot
        {
            internal List<Element> elements;
            internal Dictionary<Element, (string name, ElementId type, Dictionary<string, object> values, Dictionary<Guid, ExtensibleStorage.Entity> entities)> state;
            internal List<KeyValuePair<InternalDefinition, ElementBinding>> bindings;
            internal Dictionary<InternalDefinition, (ForgeTypeId group, bool varies, CategorySet categories)> definitions;
        }

        internal Snapshot TakeSnapshot()
        {
            var s = new Snapshot
            {
                elements = elements.Values.ToList(),
                state = elements.Values.ToDictionary(e => e, e => (e.Name, e.typeId, new Dictionary<string, object>(e.values), new Dictionary<Guid, ExtensibleStorage.Entity>(e.entities))),
                bindings = ParameterBindings.entries.ToList(),
                definitions = new Dictionary<InternalDefinition, (ForgeTypeId, bool, CategorySet)>(),
            };
            foreach (var b in ParameterBindings.entries)
            {
                var cats = new CategorySet();
                foreach (Category c in b.Value.Categories) cats.Insert(c);
                s.definitions[b.Key] = (b.Key.groupType, b.Key.VariesAcrossGroups, cats);
            }
            return s;
        }

        internal void Restore(Snapshot s)
        {
            elements.Clear();
            foreach (var e in s.elements)
            {
                var st = s.state[e];
                e.Name = st.name; e.typeId = st.type;
                e.values.Clear(); foreach (var v in st.values) e.values[v.Key] = v.Value;
                e.entities.Clear(); foreach (var v in st.entities) e.entities[v.Key] = v.Value;
                elements[e.Id.Value] = e;
            }
            ParameterBindings.entries.Clear();
            ParameterBindings.entries.AddRange(s.bindings);
            foreach (var d in s.definitions)
            {
                d.Key.groupType = d.Value.group; d.Key.VariesAcrossGroups = d.Value.varies;
                var binding = s.bindings.First(b => b.Key == d.Key).Value;
                binding.Categories = d.Value.categories;
            }
        }
    }

    public class FailureHandlingOptions
    {
        internal IFailuresPreprocessor preprocessor;
        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor p) { preprocessor = p; return this; }
        /// <summary>
        /// This setter and SetForcedModalHandling ignore their arguments and store nothing in this
        /// stub, unlike Revit, which keeps both settings on the options.
        /// </summary>
        public FailureHandlingOptions SetClearAfterRollback(bool clear) { return this; }
        public FailureHandlingOptions SetForcedModalHandling(bool modal) { return this; }
    }

    public interface IFailuresPreprocessor
    {
        FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
    }

    public class FailuresAccessor
    {
        /// <summary>
        /// This stub always reports no failure messages, and DeleteWarning and ResolveFailure do
        /// nothing, unlike Revit, which lists the warnings and errors raised by the transaction and
        /// acts on them.
        /// </summary>
        public IList<FailureMessageAccessor> GetFailureMessages() => new List<FailureMessageAccessor>();
        public void DeleteWarning(FailureMessageAccessor failure) { }
        public void ResolveFailure(FailureMessageAccessor failure) { }
    }

    public class FailureDefinitionId
    {
        public Guid Guid { get; } = Guid.Empty;
    }

    public class FailureMessageAccessor
    {
        public FailureDefinitionId GetFailureDefinitionId() => new FailureDefinitionId();
        public FailureSeverity GetSeverity() => FailureSeverity.Warning;
        public string GetDescriptionText() => string.Empty;
    }

    public class Transaction : IDisposable
    {
        private readonly Document doc;
        private Document.Snapshot snapshot;
        private TransactionStatus status = TransactionStatus.Uninitialized;
        private FailureHandlingOptions options = new FailureHandlingOptions();
        internal readonly List<ElementId> added = new List<ElementId>();

        public Transaction(Document document) { doc = document; }
        public Transaction(Document document, string name) { doc = document; Name = name; }
        public string Name { get; private set; }

        public TransactionStatus Start() => Start(Name);
        public TransactionStatus Start(string name)
        {
            if (doc.openTransaction != null)
                throw new Exceptions.InvalidOperationException("Another transaction is already open in the document.");
            Name = name;
            snapshot = doc.TakeSnapshot();
            added.Clear();
            doc.openTransaction = this;
            status = TransactionStatus.Started;
            return status;
        }

        public TransactionStatus Commit()
        {
            if (status != TransactionStatus.Started) throw new Exceptions.InvalidOperationException("The transaction has not been started.");
            // Commit in this stub never calls the failures preprocessor set in the options and
            // fires updaters only for added elements, unlike Revit, which runs failure processing
            // and also fires updaters for modified and deleted elements.
            UpdaterRegistry.FireAdded(doc, added);
            doc.openTransaction = null;
            status = TransactionStatus.Committed;
            return status;
        }

        public TransactionStatus RollBack()
        {
            if (status != TransactionStatus.Started) throw new Exceptions.InvalidOperationException("The transaction has not been started.");
            doc.Restore(snapshot);
            doc.openTransaction = null;
            status = TransactionStatus.RolledBack;
            return status;
        }

        public bool HasStarted() => status == TransactionStatus.Started;
        public bool HasEnded() => status == TransactionStatus.Committed || status == TransactionStatus.RolledBack;
        public TransactionStatus GetStatus() => status;
        public FailureHandlingOptions GetFailureHandlingOptions() => options;
        public void SetFailureHandlingOptions(FailureHandlingOptions o) { options = o; }

        public void Dispose()
        {
            if (status == TransactionStatus.Started) RollBack();
        }
    }

    public class SubTransaction : IDisposable
    {
        private readonly Document doc;
        private Document.Snapshot snapshot;
        private bool started;
        public SubTransaction(Document document) { doc = document; }
        public TransactionStatus Start() { doc.CheckModifiable(); snapshot = doc.TakeSnapshot(); started = true; return TransactionStatus.Started; }
        public TransactionStatus Commit() { started = false; return TransactionStatus.Committed; }
        public TransactionStatus RollBack() { doc.Restore(snapshot); started = false; return TransactionStatus.RolledBack; }
        public void Dispose() { if (started) RollBack(); }
    }

    public class TransactionGroup : IDisposable
    {
        private readonly Document doc;
        private Document.Snapshot snapshot;
        private TransactionStatus status = TransactionStatus.Uninitialized;

        public TransactionGroup(Document document) { doc = document; }
        public TransactionGroup(Document document, string name) { doc = document; Name = name; }
        public string Name { get; private set; }

        public TransactionStatus Start() => Start(Name);
        public TransactionStatus Start(string name)
        {
            if (doc.openTransaction != null)
                throw new Exceptions.InvalidOperationException("A transaction group cannot start while a transaction is open.");
            Name = name;
            snapshot = doc.TakeSnapshot();
            doc.openGroups.Add(this);
            status = TransactionStatus.Started;
            return status;
        }

        private TransactionStatus End(TransactionStatus result)
        {
            if (status != TransactionStatus.Started) throw new Exceptions.InvalidOperationException("The transaction group has not been started.");
            if (doc.openTransaction != null) throw new Exceptions.InvalidOperationException("A transaction inside the group is still open.");
            doc.openGroups.Remove(this);
            status = result;
            return status;
        }

        public TransactionStatus Commit() => End(TransactionStatus.Committed);
        public TransactionStatus Assimilate() => End(TransactionStatus.Committed);
        public TransactionStatus RollBack()
        {
            End(TransactionStatus.RolledBack);
            doc.Restore(snapshot);
            return status;
        }
        public bool HasStarted() => status == TransactionStatus.Started;
        public bool HasEnded() => status == TransactionStatus.Committed || status == TransactionStatus.RolledBack;
        public TransactionStatus GetStatus() => status;
        public void Dispose() { if (status == TransactionStatus.Started && doc.openTransaction == null) RollBack(); }
    }

    // ---- collectors and filters ----

    public abstract class ElementFilter
    {
        internal abstract bool Passes(Element e);
    }

    public class ElementCategoryFilter : ElementFilter
    {
        private readonly ElementId category;
        public ElementCategoryFilter(ElementId categoryId) { category = categoryId; }
        public ElementCategoryFilter(BuiltInCategory category) { this.category = new ElementId(category); }
        internal override bool Passes(Element e) => e.Category != null && e.Category.Id == category;
    }

    public class ElementClassFilter : ElementFilter
    {
        private readonly System.Type type;
        public ElementClassFilter(System.Type type) { this.type = type; }
        internal override bool Passes(Element e) => type.IsInstanceOfType(e);
    }

    public class ElementIsElementTypeFilter : ElementFilter
    {
        private readonly bool inverted;
        public ElementIsElementTypeFilter() { }
        public ElementIsElementTypeFilter(bool inverted) { this.inverted = inverted; }
        internal override bool Passes(Element e) => (e is ElementType) != inverted;
    }

    public class LogicalOrFilter : ElementFilter
    {
        private readonly IList<ElementFilter> filters;
        public LogicalOrFilter(IList<ElementFilter> filters) { this.filters = filters; }
        public LogicalOrFilter(ElementFilter a, ElementFilter b) { filters = new List<ElementFilter> { a, b }; }
        internal override bool Passes(Element e) => filters.Any(f => f.Passes(e));
    }

    public class LogicalAndFilter : ElementFilter
    {
        private readonly IList<ElementFilter> filters;
        public LogicalAndFilter(IList<ElementFilter> filters) { this.filters = filters; }
        public LogicalAndFilter(ElementFilter a, ElementFilter b) { filters = new List<ElementFilter> { a, b }; }
        internal override bool Passes(Element e) => filters.All(f => f.Passes(e));
    }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        private IEnumerable<Element> items;

        public FilteredElementCollector(Document document) { items = document.elements.Values.ToList(); }
        public FilteredElementCollector(Document document, ICollection<ElementId> ids)
        {
            items = ids.Select(document.GetElement).Where(e => e != null).ToList();
        }
        /// <summary>
        /// The view id is ignored here, so the collector holds every element in the document,
        /// unlike Revit, which limits it to the elements visible in that view.
        /// </summary>
        public FilteredElementCollector(Document document, ElementId viewId) : this(document) { }

        private FilteredElementCollector Where(Func<Element, bool> f) { items = items.Where(f).ToList(); return this; }
        public FilteredElementCollector WherePasses(ElementFilter filter) => Where(filter.Passes);
        public FilteredElementCollector OfClass(System.Type type) => Where(type.IsInstanceOfType);
        public FilteredElementCollector OfCategory(BuiltInCategory c) => Where(new ElementCategoryFilter(c).Passes);
        public FilteredElementCollector OfCategoryId(ElementId c) => Where(new ElementCategoryFilter(c).Passes);
        public FilteredElementCollector WhereElementIsElementType() => Where(e => e is ElementType);
        public FilteredElementCollector WhereElementIsNotElementType() => Where(e => !(e is ElementType));
        public IList<Element> ToElements() => items.ToList();
        public ICollection<ElementId> ToElementIds() => items.Select(e => e.Id).ToList();
        public Element FirstElement() => items.FirstOrDefault();
        public ElementId FirstElementId() => items.FirstOrDefault()?.Id ?? ElementId.InvalidElementId;
        public int GetElementCount() => items.Count();
        public IEnumerator<Element> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    // ---- updaters ----

    public enum ChangeTypeKind { Addition, Deletion, Any }

    public class ChangeType
    {
        internal ChangeTypeKind kind;
        /// <summary>
        /// Both arguments are ignored in this stub and the result always has the Any kind, unlike
        /// Revit, which combines the two change types it is given.
        /// </summary>
        public static ChangeType ConcatenateChangeTypes(ChangeType a, ChangeType b) => new ChangeType { kind = ChangeTypeKind.Any };
    }

    public class AddInId
    {
        public AddInId(Guid val) { Value = val; }
        public Guid Value { get; }
        public Guid GetGUID() => Value;
    }

    public class UpdaterId
    {
        public UpdaterId(AddInId addInId, Guid guid) { AddInId = addInId; Guid = guid; }
        public AddInId AddInId { get; }
        public Guid Guid { get; }
        public Guid GetGUID() => Guid;
        public AddInId GetAddInId() => AddInId;
        internal bool Same(UpdaterId o) => o != null && o.Guid == Guid && o.AddInId.Value == AddInId.Value;
    }

    public enum ChangePriority { Annotations, DetailComponents, FloorsRoofsStructuralWalls, MEPAccessoriesFittingsSegmentsWires, MEPCalculations, MEPFixtures, MEPSystems, Views, InteriorFinishes, Structure, Rebar, GridsLevelsReferencePlanes, RoomsSpacesZones, Connections, DoorsOpeningsWindows }

    public interface IUpdater
    {
        void Execute(UpdaterData data);
        UpdaterId GetUpdaterId();
        ChangePriority GetChangePriority();
        string GetUpdaterName();
        string GetAdditionalInformation();
    }

    public class UpdaterData
    {
        private readonly Document doc;
        private readonly ICollection<ElementId> addedIds;
        internal UpdaterData(Document doc, ICollection<ElementId> added) { this.doc = doc; addedIds = added; }
        public Document GetDocument() => doc;
        public ICollection<ElementId> GetAddedElementIds() => addedIds;
        /// <summary>
        /// This method and GetDeletedElementIds always return empty lists in this stub, unlike
        /// Revit, which reports the elements changed or removed in the transaction.
        /// </summary>
        public ICollection<ElementId> GetModifiedElementIds() => new List<ElementId>();
        public ICollection<ElementId> GetDeletedElementIds() => new List<ElementId>();
        /// <summary>
        /// The change type is ignored here, so any added id counts as triggered, unlike Revit,
        /// which checks the change against the given type.
        /// </summary>
        public bool IsChangeTriggered(ElementId id, ChangeType type) => addedIds.Contains(id);
    }

    public static class UpdaterRegistry
    {
        private class Registration { internal IUpdater updater; internal readonly List<ElementFilter> triggers = new List<ElementFilter>(); }
        private static readonly List<Registration> registered = new List<Registration>();

        private static Registration Find(UpdaterId id) => registered.FirstOrDefault(r => r.updater.GetUpdaterId().Same(id));
        public static void RegisterUpdater(IUpdater updater) => RegisterUpdater(updater, false);
        public static void RegisterUpdater(IUpdater updater, bool isOptional)
        {
            if (Find(updater.GetUpdaterId()) != null) throw new Exceptions.ArgumentException("The updater is already registered.");
            registered.Add(new Registration { updater = updater });
        }
        /// <summary>
        /// The document and isOptional arguments are ignored, so registration is global, unlike
        /// Revit, which can limit an updater to one document.
        /// </summary>
        public static void RegisterUpdater(IUpdater updater, Document doc, bool isOptional) => RegisterUpdater(updater, isOptional);
        public static bool IsUpdaterRegistered(UpdaterId id) => Find(id) != null;
        public static bool IsUpdaterRegistered(UpdaterId id, Document doc) => Find(id) != null;
        public static void UnregisterUpdater(UpdaterId id) { registered.Remove(Find(id)); }
        public static void RemoveAllTriggers(UpdaterId id) { Find(id)?.triggers.Clear(); }
        /// <summary>
        /// The change type is ignored, and FireAdded only ever runs on additions, unlike Revit,
        /// which fires a trigger only for the change type given.
        /// </summary>
        public static void AddTrigger(UpdaterId id, ElementFilter filter, ChangeType change) { Find(id).triggers.Add(filter); }
        public static void AddTrigger(UpdaterId id, Document doc, ElementFilter filter, ChangeType change) => AddTrigger(id, filter, change);

        /// <summary>Calls each updater whose trigger passes an element added in the committing transaction.</summary>
        internal static void FireAdded(Document doc, List<ElementId> added)
        {
            foreach (var r in registered.ToList())
            {
                var ids = added.Where(id => doc.GetElement(id) is Element e && r.triggers.Any(t => t.Passes(e))).ToList();
                if (ids.Count > 0) r.updater.Execute(new UpdaterData(doc, ids));
            }
        }
    }
}
