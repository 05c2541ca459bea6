/*
 * Runs a Revit external command that checks the saved API key and project id, fetches the
 * project's components from a REST service once, and writes their fields onto parameters of model
 * instances and types. Execute takes the document either from the command data or, in an automatic
 * run, from the first passed element. It then calls FilterComponents to collect the elements and
 * add missing shared parameters, and UpdateParameters to do all writes inside one transaction
 * through SetInstanceParameters and SetTypeParameters. State is shared through static fields on
 * Application, which hold the UI application and the settings read from the document, and through
 * this class's static collector, filter list and name list. The rest field must be created by
 * Execute before UpdateParameters runs, and the transaction outcome is stored back as either the
 * server timestamp or the text dirty, while GenerateTypeName and the rename methods build type
 * names from a bracketed template.
 */
#region Namespaces

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using DraveRio.RevitTools.Objects;
using RestService;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Forms;
using Document = Autodesk.Revit.DB.Document;
using Font = System.Drawing.Font;
using FontFamily = System.Drawing.FontFamily;
using FontStyle = System.Drawing.FontStyle;
using Size = System.Drawing.Size;
using Utilities = DraveRio.RevitTools.Utilities;

#endregion

namespace DraveRio.RevitTools
{
    /// <summary>
    /// Revit external command that pulls a project's component data from the QUAVOVEX Nordic service and
    /// writes it onto model types and instances inside one transaction. Manual transaction mode
    /// means every model change must happen inside a Transaction this class starts itself.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    internal class CommandApplicationnUpdateElements : IExternalCommand
    {

        /// <summary>
        /// Filled from Utilities.GetSavedApiKey at the start of Execute; an empty key ends the
        /// command with Result.Failed before any REST client is built.
        /// </summary>
        private string apiKey = string.Empty;
        /// <summary>
        /// Holds the stored last-sync date, or an empty string when the stored value is the dirty
        /// marker that UpdateParameters writes after a rollback.
        /// </summary>
        private string QUAVOVEXSyncModelDate = string.Empty;
        public static char[] separators = new char[] { '\t' };
        /// <summary>
        /// Static, so its contents outlive one command run and are shared by every instance of the
        /// class; Execute, UpdateParameters and RenameElements clear it. NewRenameMethod uses it to
        /// record full names already handed out, so that a repeat gets a number suffix.
        /// </summary>
        public static List<string> tempnames = new List<string>();
        /// <summary>
        /// Static copy of the link type setting, set in Execute and passed to both setters. An
        /// empty value or 0 lets both id parameters be written back, 1 only the type id and 2 only
        /// the instance id.
        /// </summary>
        public static string QUAVOVEXLinkType = string.Empty;
        public static List<Element> InstanceElements = new List<Element>();
        public static List<Element> R = new List<Element>();
        private static readonly List<Element> FamFromIns = new List<Element>();
        /// <summary>
        /// Quoted wraps a value in this constant on both sides.
        /// </summary>
        public const string quote = "\"";
        public const string objectStart = "{";
        public const string objectEnd = "}";
        public const string objectSeparator = ",";
        public const string indent1 = "  ";
        public const string indent2 = "    ";
        /// <summary>
        /// Created in Execute from the API key and Application.BaseUrlDefault. GetProject and
        /// GetComponents leave their results in its project and components_v2 members, which
        /// UpdateParameters and the setters read, so Execute must run first.
        /// </summary>
        private Rest rest;
        /// <summary>
        /// Set to true in Execute so that the filter and update stage inside its loop runs.
        /// </summary>
        public bool Runmodelupdate { get; private set; }
        /// <summary>
        /// Pfclosed and Anotherprocess have private setters; while both keep their default false,
        /// Execute shows the progress form.
        /// </summary>
        public bool Pfclosed { get; private set; }
        public bool Anotherprocess { get; private set; }
        /// <summary>
        /// True when Execute was started with the autorun message and no command data; the progress
        /// form is then closed a second time at the end, inside a try that logs failures.
        /// </summary>
        public bool Automode { get; private set; }
        private readonly System.Drawing.Image ImageAwaiting = Properties.Resources.Settings16x16;
        private readonly System.Drawing.Image ImageProcessing = Properties.Resources.Loading_icon_16x16;
        private readonly System.Drawing.Image ImageError = Properties.Resources.Error;
        private readonly System.Drawing.Image ImageDone = Properties.Resources.Done_16x16;
        private readonly System.Drawing.Image ImageNA = Properties.Resources.na16x16;
        /// <summary>
        /// Passed to ProgressForm as its number of steps. A run that gets through the type pass
        /// calls Increment seven times: four in Execute and three in UpdateParameters.
        /// </summary>
        private int stepstotal = 8;
        /// <summary>
        /// Incremented once each by FilterComponents, UpdateParameters and RenameElements.
        /// </summary>
        private int stepCurrent;
        /// <summary>
        /// The components reply taken from rest.components_v2 in UpdateParameters. The setters scan
        /// its Components list and use its Meta.Server_timestamp, and the unmatched-instance path
        /// also looks components up in it by id.
        /// </summary>
        private Components_v2 ResetComponents;

        /// <summary>
        /// Validates the settings, then runs the filter and update stages under a progress form.
        /// Every validation failure shows a message box and returns Result.Failed before the
        /// progress form is created. Otherwise the result is Result.Succeeded, even when the update
        /// transaction was rolled back, because a rollback is recorded only in the stored sync
        /// date.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            UIApplication _uiApp = null;
            UIDocument uidoc = null;
            Document doc = null;
            Autodesk.Revit.ApplicationServices.Application app = null;

            // An automatic run is recognised by three conditions together: the message equals
            // Application.m_revit_autoruntext, there is no command data, and the element set is
            // not empty. Any other call takes the interactive branch and reads everything from
            // commandData.
            if (message == Application.m_revit_autoruntext && commandData == null && elements.Size > 0)
            {
                // The break stops after the first element, so the document, UI document and
                // application all come from that one element.
                foreach (Element e in elements)
                {
                    Automode = true;
                    doc = e.Document;
                    // Without command data there is no active UI document to ask, so a UIDocument
                    // and a UIApplication are built around the element's document and its
                    // application.
                    uidoc = new UIDocument(doc);
                    app = doc.Application;
                    _uiApp = new UIApplication(app);
                    // The shared UI application is set before anything else runs, because
                    // GetElementType, SetInstanceParameters and SetTypeParameters all read the
                    // active document through it.
                    Application.m_UIApp = _uiApp;
                    break;
                }
            }
            else
            {
                // Interactive run: the active document of the running Revit session is the one
                // that gets updated.
                Automode = false;
                _uiApp = commandData.Application;
                Application.m_UIApp = _uiApp;
                app = _uiApp.Application;
                doc = _uiApp.ActiveUIDocument.Document;
                uidoc = _uiApp.ActiveUIDocument;
            }

            Runmodelupdate = true;
            // Replaced below by the stored sync date check, which leaves it true only when the
            // stored value is the dirty marker.
            bool dirty = true;
            apiKey = Utilities.GetSavedApiKey();

            // An empty key stops the command before the REST client is built.
            if (apiKey.Length == 0)
            {
                System.Windows.MessageBox.Show("No API-key found. Check API-key (see settings)", "QUAVOVEX Nordic - Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return Result.Failed;
            }
            else
            {
                rest = new Rest(apiKey, Application.BaseUrlDefault);
                // Application.m_revit_nbspid is read right after GetNBSPID for this document, so
                // these calls must stay before the reads that follow.
                CommandApplicationAddParameter.GetNBSPID(doc);
                CommandApplicationAddParameter.GetNBSO(doc);
                string NBSPID = Application.m_revit_nbspid;
                // tempnames is static, so names from a previous run would otherwise still be
                // present.
                tempnames.Clear();

                // Stored as text; FilterComponents parses it into an element id and falls back to
                // the whole model when that fails.
                string QUAVOVEX3DView = Application.m_revit_quavovex3dview;

                QUAVOVEXLinkType = Application.m_revit_nbslinktype;

                // The stored value is lowered before the comparison, so Dirty or DIRTY also count
                // as the marker. UpdateParameters writes the marker after a rollback, and here it
                // becomes an empty date with dirty set to true.
                if (Application.m_revit_nbssyncmodeldate.ToLower() == "dirty")
                {
                    QUAVOVEXSyncModelDate = "";
                    dirty = true;
                }
                else
                {
                    QUAVOVEXSyncModelDate = Application.m_revit_nbssyncmodeldate;
                    dirty = false;
                }

                // A null id and an empty id give the same message; only an id of one or more
                // characters reaches the project lookup.
                if (NBSPID == null)
                {
                    System.Windows.MessageBox.Show("No QUAVOVEX Nordic Project Id found. Check QUAVOVEX Nordic ID (see settings).", "QUAVOVEX Nordic - Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return Result.Failed;
                }
                else if (NBSPID?.Length == 0)
                {
                    System.Windows.MessageBox.Show("No QUAVOVEX Nordic Project Id found. Check QUAVOVEX Nordic ID (see settings).", "QUAVOVEX Nordic - Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return Result.Failed;
                }
                else
                {
                    if (NBSPID?.Length > 0)
                    {
                        // Clearing project first means that a null after GetProject comes from
                        // this lookup and not from an earlier call on the same client.
                        rest.project = null;
                        rest.GetProject(NBSPID);

                        // A return inside this try still leaves the method. An exception thrown by
                        // the checks is swallowed, and execution goes on to the file name check.
                        try
                        {
                            if (rest.project != null)
                            {
                                // Only an Active value equal to 1, ignoring case, passes; a null
                                // Active fails the comparison and counts as inactive.
                                if (!string.Equals(rest.project?.Active, "1", StringComparison.OrdinalIgnoreCase))
                                {
                                    System.Windows.MessageBox.Show($"The following project is inactive:\n" +
                                        $"{rest.project.Project_name}.\n" +
                                        $"Please go to your project in QUAVOVEX Nordic if you want to change status.",
                                        "QUAVOVEX Nordic - Error", MessageBoxButton.OK, MessageBoxImage.Error);
                                    return Result.Failed;
                                }
                            }
                            // No project for this id under this key: the id does not belong to
                            // the user of that key.
                            if (rest.project == null)
                            {
                                System.Windows.MessageBox.Show("The current project id do not match the ones available for the current user.\n" +
                                    "Check for right API-key (see settings)",
                                    "QUAVOVEX Nordic - Error", MessageBoxButton.OK, MessageBoxImage.Error);
                                return Result.Failed;
                            }
                        }
                        catch (Exception)
                        {
                        }

                        // A saved local file gives its own name, while a workshared model uses the
                        // name of its central model. An empty result means the document has no
                        // path, that is, it was never saved.
                        string projname = Path.GetFileNameWithoutExtension(doc.PathName);

                        if (doc.IsWorkshared)
                        {
                            projname = Path.GetFileNameWithoutExtension(ModelPathUtils.ConvertModelPathToUserVisiblePath(doc.GetWorksharingCentralModelPath()));
                        }

                        if (projname.Length == 0)
                        {
                            if (Application.IsDebugMode)
                            {
                                // Debug fallback: the document title with a trailing _detached
                                // removed, so Tower_detached gives Tower.
                                projname = doc.Title;
                                var detachedSuffix = "_detached";
                                // Computed before the EndsWith check. For a title shorter than the
                                // suffix it is negative, but it is then not used, because Remove
                                // only runs when the title ends with the suffix.
                                var suffixStart = projname.Length - detachedSuffix.Length;

                                if (projname.EndsWith(detachedSuffix))
                                {
                                    projname = projname.Remove(suffixStart);
                                }
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("Please save model before synchronizing", "QUAVOVEX Nordic - Error", MessageBoxButton.OK, MessageBoxImage.Error);
                                return Result.Failed;
                            }
                        }
                    }

                    // The form takes Application.m_UIApp, which both entry branches set above, and
                    // stepstotal as its step count.
                    var pf = new ProgressForm(Application.m_UIApp, "QUAVOVEX Nordic - Update elements", "Getting data ready...", stepstotal);

                    CommandApplicationAddParameter.GetNBSO(doc);

                    // The loop body runs once, with i equal to 0.
                    for (int i = 0; i < 1; i++)
                    {
                        if (!Anotherprocess && !Pfclosed)
                        {
                            pf.Show();
                        }

                        if (Runmodelupdate)
                        {
                            // The Increment calls around each stage advance the form, in the same
                            // order as the stages run.
                            pf.Increment("Filter Components: Started");

                            IList<Element> AllQUAVOVEXTypes;
                            IList<Element> inselementList;

                            // FilterComponents gets a copy of message and its returned text is not
                            // kept, so nothing it writes there reaches Execute's caller. It fills
                            // the type and instance lists that UpdateParameters consumes.
                            FilterComponents(pf, message, doc, app, QUAVOVEX3DView, out AllQUAVOVEXTypes, out inselementList);
                            pf.Increment("Filter Components: Done");

                            // UpdateParameters receives dirty by value, so this false is what the
                            // check below sees, and the form is closed after the update.
                            dirty = false;

                            pf.Increment("Update Parameters: Started");
                            UpdateParameters(pf, doc, out var docomupdate, AllQUAVOVEXTypes, inselementList, out int Component_found, out int Component_foundupdated, out int Component_notfound, NBSPID, dirty);
                            pf.Increment("Update Parameters: Done");
                        }
                        if (!dirty)
                        {
                            pf.Text = $"QUAVOVEX Nordic - Update Elements Done";
                            pf.Refresh();
                            pf.Close();
                        }
                        // In an automatic run Close is called again; an exception from that second
                        // call is logged, not thrown.
                        if (Automode)
                        {
                            try
                            {
                                pf.Close();
                            }
                            catch (Exception e)
                            {
                                Utilities.SaveToLog(e.Message);
                            }
                        }
                    }

                    return Result.Succeeded;
                }
            }
        }

        /// <summary>
        /// Static, and filled through out parameters by Utilities.SetAllowedQUAVOVEXCategories;
        /// FilterComponents and RenameElements each refill them before use. Revit collector filter
        /// methods add to the collector they are called on, so reusing collector without a refill
        /// would stack the filters of earlier queries.
        /// </summary>
        private static List<ElementFilter> categoryFilters;
        private static FilteredElementCollector collector;

        /// <summary>
        /// Returns the collection it is given unchanged; pf and Runmodelupdate are not read.
        /// </summary>
        private System.Windows.Forms.Control.ControlCollection CheckForUpdates(ProgressForm pf, System.Windows.Forms.Control.ControlCollection controls, bool Runmodelupdate)
        {
            return controls;
        }

        /// <summary>
        /// Collects the instances and types to sync, and adds the QUAVOVEX shared parameters when they
        /// are missing. Returns the message text, which AddSharedParameters may change.
        /// </summary>
        private string FilterComponents(ProgressForm pf, string message, Document doc, Autodesk.Revit.ApplicationServices.Application app, string QUAVOVEX3DView, out IList<Element> AllQUAVOVEXTypes, out IList<Element> inselementList)
        {
            // The category filters are combined with LogicalOrFilter, so an element passes when it
            // belongs to any one of the allowed categories.
            Utilities.SetAllowedQUAVOVEXCategories(doc, app, out collector, out categoryFilters);
            ElementFilter categoryFilter = new LogicalOrFilter(categoryFilters);
            Element exportView = null;
            // Only a view setting longer than two characters is looked up. Null, empty and short
            // values such as 12 go straight to the whole-model path without a message.
            if (QUAVOVEX3DView?.Length > 2)
            {
                try
                {
                    // Convert.ToInt32 throws on text that is not a number or is too large for an
                    // int, such as abc. The catch logs the id and continues without a view.
                    int QUAVOVEX3Dint = Convert.ToInt32(QUAVOVEX3DView);
                    ElementId QUAVOVEX3DId = new ElementId((long)QUAVOVEX3Dint);
                    exportView = doc.GetElement(QUAVOVEX3DId);
                }
                catch (Exception)
                {
                    Utilities.SaveToLog($"The 3d view set for export was not fund. Id {QUAVOVEX3DView}");
                    exportView = null;
                }

                // Covers both a failed parse and a valid id that GetElement does not find; in
                // either case the whole model is used afterwards.
                if (exportView == null)
                {
                    System.Windows.MessageBox.Show($@"The selected 3d view was not found.
Please select a new one.
Default settings will be used.
", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }

            if (exportView != null)
            {
                // Passing the view id limits the collector to elements visible in that view;
                // WhereElementIsNotElementType keeps instances only.
                inselementList = new FilteredElementCollector(doc, exportView.Id).WhereElementIsNotElementType().WherePasses(categoryFilter).ToElements();
            }
            else
            {
                inselementList = new FilteredElementCollector(doc).WhereElementIsNotElementType().WherePasses(categoryFilter).ToElements();
            }

            if (exportView != null)
            {
                // This type list is built but only the types of the collected instances are kept
                // in AllQUAVOVEXTypes below.
                collector.WhereElementIsElementType().WherePasses(categoryFilter).ToElements();

                // With a view, the types come from the collected instances and are deduplicated by
                // their id value as text, so three visible walls of one type yield one entry.
                List<string> _foundtypes = new List<string>();
                _foundtypes.Clear();

                List<Element> _foundelements = new List<Element>();
                _foundelements.Clear();

                if (inselementList.Count > 0)
                {
                    foreach (Element e in inselementList)
                    {
                        ElementType etype = GetElementType(e);
                        // GetElementType returns null for invalid elements and for elements
                        // without a type, and those are skipped.
                        if (etype != null && !_foundtypes.Contains(etype.Id.Value.ToString()) && etype.IsValidObject)
                        {
                            _foundtypes.Add(etype.Id.Value.ToString());
                            _foundelements.Add(etype);
                        }
                    }
                }

                AllQUAVOVEXTypes = _foundelements;
            }
            else
            {
                // Without a view, the utility returns the types from the category-filtered
                // collector for the whole model.
                AllQUAVOVEXTypes = Utilities.FindAllQUAVOVEXTypes(collector, categoryFilter);
            }

            // This local copy of the link type setting hides the static field of the same name
            // inside this method.
            string QUAVOVEXLinkType = Application.m_revit_nbslinktype;
            bool AddInstDirty = false;
            // Only the first type and the first instance are probed for the id parameters, and the
            // result is taken to hold for every other element in the lists. A missing type id
            // counts only for link types empty, 0 or 1, and a missing instance id only for empty,
            // 0 or 2.
            if (AllQUAVOVEXTypes.Count > 0)
            {
                Element element = AllQUAVOVEXTypes[0];
                if (element.LookupParameter("QUAVOVEX Component Type Id") == null && (QUAVOVEXLinkType == "" || QUAVOVEXLinkType == "0" || QUAVOVEXLinkType == "1"))
                {
                    AddInstDirty = true;
                }
            }
            if (inselementList.Count > 0)
            {
                Element element = inselementList[0];
                if (element.LookupParameter("QUAVOVEX Component Instance Id") == null && (QUAVOVEXLinkType == "" || QUAVOVEXLinkType == "0" || QUAVOVEXLinkType == "2"))
                {
                    AddInstDirty = true;
                }
            }

            if (AddInstDirty)
            {
                // The profile passed to AddSharedParameters follows the link type: min for empty
                // or 0, mintype for 1, and minins for 2.
                if (QUAVOVEXLinkType == "" || QUAVOVEXLinkType == "0")
                {
                    CommandApplicationAddSharedParameter.AddSharedParameters(ref message, app, doc, "min");
                }
                if (QUAVOVEXLinkType == "1")
                {
                    CommandApplicationAddSharedParameter.AddSharedParameters(ref message, app, doc, "mintype");
                }
                if (QUAVOVEXLinkType == "2")
                {
                    CommandApplicationAddSharedParameter.AddSharedParameters(ref message, app, doc, "minins");
                }
            }

            stepCurrent++;

            return message;
        }

        /// <summary>
        /// Fetches all components once and writes them onto every collected instance and type in
        /// one transaction, named "Set QUAVOVEX Component Parameters". A commit stores the server
        /// timestamp as the last sync date; a rollback stores "dirty" so the next run knows the
        /// last sync did not complete.
        /// </summary>
        private void UpdateParameters(ProgressForm pf, Document doc, out bool docomupdate, IList<Element> allBSTypes, IList<Element> inselementList, out int Component_found, out int Component_foundupdated, out int Component_notfound, string NBSPID, bool dirty)
        {
            // Every out parameter is assigned before anything can throw, because C# requires them
            // to be set on all paths, including the rollback path.
            docomupdate = false;
            Component_found = 0;
            Component_foundupdated = 0;
            Component_notfound = 0;
            int processedCount = 0;
            DateTime start = DateTime.Now;
            DateTime startintype = DateTime.Now;

            // The failures preprocessor is attached before Start, so failures posted while this
            // transaction commits go through UpdateParametersWarningSwallower.
            Transaction t = new Transaction(doc);
            FailureHandlingOptions failOpt = t.GetFailureHandlingOptions();
            failOpt.SetFailuresPreprocessor(new UpdateParametersWarningSwallower(pf));
            t.SetFailureHandlingOptions(failOpt);

            using (t)
            {
                // Start is outside the try, so every exception in the body reaches the catch below
                // while the transaction is open, and the transaction can be rolled back.
                t.Start("Set QUAVOVEX Component Parameters");

                try
                {
                    List<string> QUAVOVEXUrls = new List<string>();
                    string AllBSUrls = string.Empty;
                    int iins = 0;
                    int i = 0;

                    pf.Increment("Update Parameters: Getting components data");

                    List<string> selclassification = new List<string>();
                    // The result is not returned but left in rest.components_v2 and then copied
                    // into ResetComponents. If the reply leaves it null, reading Meta throws and
                    // the outer catch rolls the whole transaction back.
                    rest.GetComponents(NBSPID, Application.m_selected_classification, selclassification);
                    ResetComponents = null;
                    ResetComponents = rest.components_v2;

                    Meta meta = ResetComponents.Meta;
                    // Taken from the project fetched in Execute; the setters test it for
                    // substrings to pick which classification writers run.
                    string Classification_system_name = rest.project.Classification_system_name;

                    int inscompcount = 0;

                    if (inselementList != null && inselementList.Count > 0)
                    {
                        // The null-conditional chain turns a missing parameter or a null value
                        // into null, and a null length fails the comparison, so only elements with
                        // a non-empty instance id are counted.
                        inscompcount = inselementList.Where(e => e.LookupParameter("QUAVOVEX Component Instance Id")?.AsString()?.Length > 0).Count();
                    }

                    int typescompcount = 0;

                    if (allBSTypes.Count > 0)
                    {
                        typescompcount = allBSTypes.Where(e => e.LookupParameter("QUAVOVEX Component Type Id")?.AsString()?.Length > 0).Count();
                    }

                    if (inscompcount + typescompcount > 0)
                    {
                        ResetComponents = null;
                        ResetComponents = rest.components_v2;
                    }

                    // Combined count of both passes. For example, 120 instances and 15 types give
                    // 135, which processedCount reaches after the last type.
                    int total = inselementList.Count + allBSTypes.Count;

                    stepCurrent++;

                    FamFromIns.Clear();

                    // The setters take the link type; each setter reloads the overwrite mode itself.
                    pf.Increment("Update Parameters: Update instance parameters");

                    // Instances are processed before types. processedCount counts both passes so it
                    // can be compared with the combined total.
                    foreach (Element nbsins in inselementList)
                    {
                        processedCount++;

                        try
                        {
                            string ins_bs_component_id = string.Empty;
                            string nbsinsdate = string.Empty;
                            string bsmodeldate = string.Empty;
                            // Taken from the same reply on every iteration; the setter scans it in
                            // full for each element.
                            List<RestService.Component> components_v2 = ResetComponents.Components;

                            if (nbsins != null)
                            {
                                // Counted for every non-null element, whether or not its id
                                // matches a component.
                                Component_found += 1;
                                bsmodeldate = ResetComponents.Meta.Server_timestamp;
                                // A missing parameter gives null here, and null compares equal
                                // only to a component id that is also null, so such an instance
                                // normally takes the clearing path in SetInstanceParameters.
                                ins_bs_component_id = nbsins.LookupParameter("QUAVOVEX Component Instance Id")?.AsString();
                                nbsinsdate = nbsins.LookupParameter("QUAVOVEX Instance Date")?.AsString();

                                if (nbsinsdate?.Length < 1)
                                {
                                    nbsinsdate = nbsins.LookupParameter("QUAVOVEX Instance Date")?.AsString();
                                }

                                // Text that is empty, null or not a date becomes the default
                                // DateTime value instead of throwing.
                                DateTime nbsinsdate2 = ConvertStringToDate(nbsinsdate);
                                DateTime bsmodeldate2 = ConvertStringToDate(bsmodeldate);

                                QUAVOVEXUrls.Clear();
                                try
                                {
                                    try
                                    {
                                        // Incremented before the setter runs, so the count
                                        // includes elements whose setter throws.
                                        Component_foundupdated += 1;

                                        DateTime end = DateTime.Now;
                                        double Tcheck = (end - start).TotalSeconds;
                                        // The timer restarts only once at least two seconds have
                                        // passed since the last restart.
                                        if (processedCount <= total && Tcheck >= 2)
                                        {
                                            start = DateTime.Now;
                                        }

                                        // The catches here swallow exceptions from the setter. A
                                        // failing element keeps whatever fields were already
                                        // written to it, and the loop goes on to the next element.
                                        SetInstanceParameters(ref docomupdate, ref ins_bs_component_id, QUAVOVEXUrls, ref AllBSUrls, ref iins, nbsins, components_v2, meta, Classification_system_name, nbsins, QUAVOVEXLinkType);
                                    }
                                    catch (Exception e)
                                    {
                                    }
                                }
                                catch (Exception e)
                                {
                                }
                            }
                            else
                            {
                                Utilities.SaveToLog("Could not find instance with vendor_id " + nbsins.Id?.ToString());
                            }
                        }
                        catch (Exception e)
                        {
                            // Only exceptions raised outside the inner try, such as one from
                            // reading ResetComponents, reach this counter.
                            Component_notfound += 1;
                        }
                    }

                    // The name list is emptied between the instance pass and the type pass.
                    tempnames.Clear();

                    pf.Increment("Update Parameters: Update type parameters");

                    foreach (Element quavovexElement in allBSTypes)
                    {
                        processedCount++;

                        DateTime endintype = DateTime.Now;
                        // A separate timer from the instance pass, restarted on the same
                        // two-second rule.
                        double Tchecktype = (endintype - startintype).TotalSeconds;

                        if (processedCount <= total && Tchecktype >= 2)
                        {
                            startintype = DateTime.Now;
                        }

                        try
                        {
                            string component_id_value = string.Empty;
                            string nbselementdate = string.Empty;
                            string bselementmodeldate = string.Empty;
                            List<RestService.Component> components_v2 = ResetComponents.Components;

                            if (quavovexElement != null)
                            {
                                Component_found += 1;
                                bselementmodeldate = ResetComponents.Meta.Server_timestamp;
                                // Types use the type-level parameter names, Component Type Id and
                                // Date, in place of the instance names.
                                component_id_value = quavovexElement.LookupParameter("QUAVOVEX Component Type Id")?.AsString();
                                nbselementdate = quavovexElement.LookupParameter("QUAVOVEX Date")?.AsString();

                                if (nbselementdate?.Length < 1)
                                {
                                    nbselementdate = quavovexElement.LookupParameter("QUAVOVEX Date")?.AsString();
                                }

                                DateTime nbselementdate2 = ConvertStringToDate(nbselementdate);
                                DateTime bselementmodeldate2 = ConvertStringToDate(bselementmodeldate);

                                QUAVOVEXUrls.Clear();

                                try
                                {
                                    try
                                    {
                                        Component_foundupdated += 1;

                                        // The type element is passed both as el and as nbscat, in
                                        // the same way the instance pass passes the instance
                                        // twice.
                                        SetTypeParameters(ref docomupdate, ref component_id_value, QUAVOVEXUrls, ref AllBSUrls, ref i, quavovexElement, components_v2, Classification_system_name, meta, quavovexElement, QUAVOVEXLinkType);
                                    }
                                    catch (Exception e)
                                    {
                                    }
                                }
                                catch (Exception e)
                                {
                                }
                            }
                            else
                            {
                                Utilities.SaveToLog("Could not find type with vendor_id " + quavovexElement.Id?.ToString());
                            }
                        }
                        catch (Exception e)
                        {
                            Component_notfound += 1;
                        }
                    }
                }
                catch (Exception e)
                {
                    // An error outside the per-element catches (no components reply, say) rolls
                    // the whole update back, so no sync date is stored for it.
                    Utilities.SaveToLog(e.Message);
                    // After RollBack the status is no longer Started, so the Commit below is
                    // skipped and the rolled-back branch runs.
                    t.RollBack();
                }
                // Commit runs only when nothing has rolled the transaction back. If the commit
                // itself ends in a rollback during failure handling, the status checks after it
                // handle that case.
                if (t.GetStatus() == TransactionStatus.Started)
                {
                    t.Commit();
                }
                if (t.GetStatus() == TransactionStatus.Committed)
                {
                    dirty = false;
                    // The stored sync date becomes the server timestamp of this reply, and
                    // AddOverride is called once the transaction has ended.
                    Application.m_revit_nbssyncmodeldate = rest.components_v2.Meta.Server_timestamp;

                    CommandApplicationAddParameter.AddOverride(doc);
                }
                if (t.GetStatus() == TransactionStatus.RolledBack)
                {
                    dirty = true;
                    // Execute reads this value back on its next run and turns it into an empty
                    // date with dirty set to true.
                    Application.m_revit_nbssyncmodeldate = "dirty";
                    CommandApplicationAddParameter.AddOverride(doc);
                }
            }
        }

        /// <summary>
        /// Failures preprocessor that hands every posted failure message to DeleteWarning and then
        /// lets processing continue.
        /// </summary>
        public class WallWarningSwallower : IFailuresPreprocessor
        {
            public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
            {
                foreach (FailureMessageAccessor fme in failuresAccessor.GetFailureMessages())
                {
                    failuresAccessor.DeleteWarning(fme);
                }

                return FailureProcessingResult.Continue;
            }
        }

        /// <summary>
        /// Failures preprocessor for the update transaction that leaves every failure in place and
        /// returns Continue. For each failure it scans the open Windows Forms forms, and on a match
        /// it clears the progress form's TopMost flag and sends that form behind other windows.
        /// </summary>
        public class UpdateParametersWarningSwallower : IFailuresPreprocessor
        {
            private readonly ProgressForm pf;

            public UpdateParametersWarningSwallower(ProgressForm pf)
            {
                this.pf = pf;
            }

            public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
            {
                foreach (FailureMessageAccessor fme in failuresAccessor.GetFailureMessages())
                {
                    // OpenForms lists the forms open in this process; when there are none, nothing
                    // changes for this failure.
                    if (System.Windows.Forms.Application.OpenForms.Count >= 1)
                    {
                        FormCollection fc = System.Windows.Forms.Application.OpenForms;

                        for (int i = 0; i < fc.Count; i++)
                        {
                            Form form = fc[i];

                            string name = form?.Name;
                            IntPtr hwnd1 = form.Handle;
                            IntPtr hwnd2 = pf.Handle;
                            string pn = form.ProductName;

                            // A match needs both the product name and the form name. The form that
                            // is moved is pf from the constructor, not the matched form.
                            if (pn == "FennoNo" && name == "ProgressForm")
                            {
                                pf.TopMost = false;
                                pf.SendToBack();
                            }
                        }
                    }
                }
                // Continue lets Revit go on with its usual handling of the failures that were left
                // in place.
                return FailureProcessingResult.Continue;
            }
        }

        /// <summary>
        /// Renames every QUAVOVEX type from the naming template inside its own transaction, which
        /// commits even when there is nothing to rename.
        /// </summary>
        public void RenameElements(ProgressForm pf, Autodesk.Revit.ApplicationServices.Application app, Document doc)
        {
            // The collector and filters are refilled here before the whole-model type search,
            // replacing whatever FilterComponents left in them.
            Utilities.SetAllowedQUAVOVEXCategories(doc, app, out collector, out categoryFilters);
            ElementFilter categoryFilter = new LogicalOrFilter(categoryFilters);

            IList<Element> allTypes = Utilities.FindAllQUAVOVEXTypes(collector, categoryFilter);

            stepCurrent++;

            // Setting ElementType.Name changes the model, so the renames need this open
            // transaction.
            using (var t = new Transaction(doc))
            {
                t.Start("QUAVOVEX Nordic rename");

                if (allTypes.Count > 0)
                {
                    // Clearing the static name list starts this rename run with no names recorded.
                    tempnames.Clear();
                    RenameTypes(pf, allTypes);
                }

                t.Commit();
            }

            pf.Refresh();
        }

        /// <summary>
        /// Renames only types that have an QUAVOVEX Component Type Id and whose built name is not empty
        /// and differs from the current name. A rename that fails, for example because the name is
        /// already taken, is skipped without stopping the loop.
        /// </summary>
        private static void RenameTypes(ProgressForm pf, IList<Element> famelementList)
        {
            int renamedCount = 0;

            Stopwatch StopwatchRenameTypes = new Stopwatch();
            StopwatchRenameTypes.Start();

            // Elements that were deleted or have become invalid are filtered out before the loop.
            foreach (Element et in famelementList.Where(e => e.IsValidObject))
            {
                string FilenameParameters = string.Empty;
                try
                {
                    if (et.LookupParameter("QUAVOVEX Component Type Id")?.AsString()?.Length > 0)
                    {
                        // The name is built from the template in
                        // Application.m_revit_nbsrenamefinalname, using project information and
                        // this type's parameters.
                        FilenameParameters = GenerateTypeName(et, et.Document);

                        ElementType etype = et as ElementType;

                        try
                        {
                            // The comparison uses the text from before
                            // ReplaceIllegalCharactersFromName, while the name that gets assigned
                            // is the cleaned text.
                            if ((FilenameParameters?.Length > 0) && FilenameParameters != etype.Name)
                            {
                                etype.Name = Utilities.ReplaceIllegalCharactersFromName(FilenameParameters);
                                renamedCount++;

                                TimeSpan ts = StopwatchRenameTypes.Elapsed;
                                TimeSpan tms = TimeSpan.FromSeconds(2);

                                // The form is redrawn every two seconds, or when the rename count
                                // equals the number of valid elements, for example at the 40th
                                // rename of 40 valid types. When some types are skipped, the count
                                // never reaches that number and only the timer triggers redraws.
                                // The valid count is worked out again with a full scan on each
                                // rename.
                                if (ts >= tms || famelementList.Where(e => e.IsValidObject).Count() == renamedCount)
                                {
                                    pf.Refresh();

                                    StopwatchRenameTypes.Restart();
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }
            }
            StopwatchRenameTypes.Stop();
        }

        /// <summary>
        /// Sets a type name from name and records the family-prefixed name in tempnames, adding a
        /// number suffix when that prefixed name was already recorded. With FamilyNameElement Door
        /// and name D1, a free DoorD1 gives the name D1. If DoorD1 and DoorD1 1 are both taken,
        /// DoorD1 2 is recorded and the type is named D1 2. It returns renamedCount plus one and
        /// redraws on the same rule as RenameTypes, with max_step as the interval in seconds.
        /// </summary>
        private static int NewRenameMethod(ProgressForm pf, IList<Element> famelementList, int renamedCount, int max_step, int total, Stopwatch StopwatchRenameTypes, string name, ElementType etype, string FamilyNameElement)
        {
            string newtypename = Utilities.ReplaceIllegalCharactersFromName($"{name}");
            string etypenamenew = $"{FamilyNameElement}{newtypename}";
            string FamilyTypeName = etypenamenew;
            if (tempnames.Contains(FamilyTypeName))
            {
                int n = 0;

                // The first probe repeats the check above; each later probe tries the next number
                // until a free prefixed name is found.
                while (tempnames.Contains(etypenamenew))
                {
                    n++;
                    etypenamenew = $"{FamilyNameElement}{newtypename} {n}";
                }
                // The tempnames keys carry the family prefix while the assigned name does not, so
                // the same name in two families does not count as a clash.
                etype.Name = $"{newtypename} {n}";
                tempnames.Add(etypenamenew);
                renamedCount++;
            }
            else
            {
                etype.Name = $"{newtypename}";
                tempnames.Add(etypenamenew);
                renamedCount++;
            }

            TimeSpan ts = StopwatchRenameTypes.Elapsed;
            TimeSpan tms = TimeSpan.FromSeconds(max_step);

            if (ts >= tms || famelementList.Where(e => e.IsValidObject).Count() == renamedCount)
            {
                pf.Refresh();

                StopwatchRenameTypes.Restart();
            }

            return renamedCount;
        }

        /// <summary>
        /// Builds a type name from the template in Application.m_revit_nbsrenamefinalname: each
        /// bracketed token is replaced by a value, and other text is copied as it is. Tokens are
        /// looked up among the project information parameters first and then among the element's
        /// own parameters. Every parameter whose name matches and whose value is not empty is
        /// appended.
        /// </summary>
        public static string GenerateTypeName(Element etype, Document doc)
        {
            // The split cuts before each [ and after each ], so each token keeps its brackets. For
            // example, [Part 1]-[Code]x splits into an empty string, [Part 1], -, [Code] and x.
            string[] _splitText = Regex.Split(Application.m_revit_nbsrenamefinalname, @"(?=\[)|(?<=\])");

            List<string> split = _splitText.ToList();

            // A template that starts with [ gives an empty first piece from Regex.Split, which is
            // removed here; the check below does the same for an empty last piece after a closing
            // ].
            if (Application.m_revit_nbsrenamefinalname[0] == '[' && string.IsNullOrEmpty(split[0]))
            {
                split.RemoveAt(0);
            }
            if (Application.m_revit_nbsrenamefinalname[Application.m_revit_nbsrenamefinalname.Length - 1] == ']' && string.IsNullOrEmpty(split[split.Count - 1]))
            {
                split.RemoveAt(split.Count - 1);
            }

            string typeName = string.Empty;//[Part 1][QUAVOVEX Component Id]-[Part 2]-Test
            ProjectInfo projectInfo = doc.ProjectInformation;

            // Project information parameters come first. When both sources have a parameter of the
            // same name with non-empty values, the project value is appended before the element's,
            // so A from the project and B from the type give AB.
            List<Parameter> Parameters = new List<Parameter>();

            foreach (Parameter p in projectInfo.Parameters)
            {
                Parameters.Add(p);
            }

            foreach (Parameter p in etype.Parameters)
            {
                Parameters.Add(p);
            }

            for (int i = 0; i < split.Count; i++)
            {
                string token = split[i];
                // Only pieces that start with [ and end with ] are treated as tokens. Anything
                // else, such as the - in the example above, is appended unchanged.
                if (token[0] == '[' && token[token.Length - 1] == ']')
                {
                    token = token.Remove(0, 1); //Removes "["
                    token = token.Remove(token.Length - 1, 1); //Removes "]"

                    var defaultparams = Utilities.GetQUAVOVEXDefaultParameters();
                    // These two token names are handled before any parameter lookup and must match
                    // exactly: one appends the category name, the other the element id value.
                    if (token == "ElementType.Catagory" || token == "ElementType.TypeId")
                    {
                        string value_string = string.Empty;
                        if (token == "ElementType.Catagory")
                        {
                            value_string = etype.Category.Name;
                        }
                        if (token == "ElementType.TypeId")
                        {
                            value_string = etype.Id.Value.ToString();
                        }
                        typeName += value_string;
                    }
                    else
                    {
                        // Each parameter's value is read before the name test, once per parameter
                        // for each token.
                        foreach (Parameter p in Parameters)
                        {
                            string get_param_name = string.Empty;
                            string param_value = string.Empty;
                            param_value = Utilities.GetParameterValue(p);

                            // When the token is a key of the default parameter map, it is replaced
                            // by the mapped name and nothing is appended on that iteration. From
                            // the next parameter on, the mapped name is compared with parameter
                            // names, so the first parameter in the list is never matched against a
                            // mapped token.
                            if (defaultparams.ContainsKey(token))
                            {
                                if (defaultparams.TryGetValue(token, out object newparamname))
                                {
                                    token = newparamname.ToString();
                                }
                            }
                            else
                            {
                                get_param_name = p.Definition.Name;
                            }

                            // Empty values are skipped. A token whose matching parameters are all
                            // empty adds nothing, and the literal text around it stays joined.
                            if (param_value != "" && token == get_param_name)
                            {
                                typeName += param_value;
                            }
                        }
                    }
                }
                else
                {
                    typeName += token;
                }
            }

            return typeName;
        }

        /// <summary>
        /// Parses text with DateTime.Parse under the current culture. Null, empty or unparseable
        /// text returns default(DateTime), which equals DateTime.MinValue, instead of throwing.
        /// </summary>
        private static DateTime ConvertStringToDate(string StringDate)
        {
            if (string.IsNullOrEmpty(StringDate))
            {
                return default;
            }
            try
            {
                return DateTime.Parse(StringDate);
            }
            catch (Exception)
            {
                return default;
            }
        }

        /// <summary>
        /// Writes a matching component's data onto one instance. When no component has the
        /// instance's id, it clears the QUAVOVEX fields and stamps the server date instead. Only the
        /// first matching component is used.
        /// </summary>
        private void SetInstanceParameters(ref bool docomupdate, ref string ins_bs_component_id, List<string> QUAVOVEXUrls, ref string AllBSUrls, ref int iins, Element ins, List<RestService.Component> components_v2, Meta meta, string Classification_system_name, Element nbsins, string QUAVOVEXLinkType)
        {
            // Both settings stay null when Application.m_revit_nbsoverwrite is null after GetNBSO,
            // and then no overwrite-mode or IFC writes happen for this element.
            string overwriteMode = null;
            string NBSIFC = null;
            // The overwrite settings are reloaded from the element's document for each element.
            CommandApplicationAddParameter.GetNBSO(ins.Document);

            if (Application.m_revit_nbsoverwrite != null)
            {
                overwriteMode = Application.m_revit_nbsoverwrite;

                NBSIFC = Application.m_revit_nbsifc;
            }

            if (ins != null)
            {
                bool componentMatched = false;

                // A linear scan for each element: 500 instances against 200 components means up to
                // 100000 id comparisons in the pass.
                foreach (RestService.Component bsins in components_v2)
                {
                    // String equality here is ordinal and case-sensitive, so ids must match
                    // exactly.
                    if (ins_bs_component_id == bsins.Id)
                    {
                        componentMatched = true;

                        docomupdate = true;

                        // The instance id is written back only for link types empty, 0 or 2; the
                        // other fields are written for every link type.
                        if (QUAVOVEXLinkType == "" || QUAVOVEXLinkType == "0" || QUAVOVEXLinkType == "2")
                        {
                            Utilities.WriteOnParam("QUAVOVEX Component Instance Id", ins, bsins.Id);
                        }
                        // The code is built by plain concatenation of code, separator and serial,
                        // so 21, a dot and 3 give 21.3. A null part adds nothing.
                        Utilities.WriteOnParam("QUAVOVEX Instance Classificationcode", ins, bsins.Classificationcode + bsins.Classificationcode_separator + bsins.Classificationserial);
                        Utilities.WriteOnParam("QUAVOVEX Instance Measurement", ins, bsins.Measure_name);
                        Utilities.WriteOnParam("QUAVOVEX Instance Tender", ins, bsins.Tender_title);
                        Utilities.WriteOnParam("QUAVOVEX Instance Component Name", ins, bsins.Name);
                        Utilities.WriteOnParam("QUAVOVEX Instance Date", ins, meta.Server_timestamp);

                        // The single-line field removes CRLF, CR and LF without putting in a
                        // space, so two lines become one unbroken run of text. Regex.Replace
                        // throws on a null Structure, and the caller's catch then leaves the rest
                        // of this element's fields unwritten.
                        Utilities.WriteOnParam("QUAVOVEX Instance Structure", ins, Regex.Replace(bsins.Structure, @"\r\n?|\n", ""));
                        Utilities.WriteOnParam("QUAVOVEX Instance Structure Multi", ins, bsins.Structure);

                        Utilities.WriteOnParam("QUAVOVEX Instance GWP", ins, bsins.GWP);
                        // The IFC export field is written only when the IFC setting is 1.
                        if (NBSIFC == "1")
                        {
                            Utilities.WriteOnParam("IfcExportAs", ins, bsins.Revit_IFC);
                        }
                        string discipline = "";
                        // A missing subject leaves the discipline empty; the contract name below
                        // follows the same rule.
                        if (bsins.Subject?.Name.Length >= 1)
                        {
                            discipline = bsins.Subject.Name;
                        }
                        Utilities.WriteOnParam("QUAVOVEX Instance Discipline", ins, discipline);
                        string cont = "";
                        if (bsins.Contract?.Name.Length >= 1)
                        {
                            cont = bsins.Contract.Name;
                        }
                        Utilities.WriteOnParam("QUAVOVEX Instance Contract", ins, cont);
                        List<string> QUAVOVEXUrls2 = new List<string>();
                        string AllBSUrls2 = String.Empty;
                        // Each document id becomes BaseUrlDefault plus documents/, the id and
                        // /primary, and the links are joined with a comma and a space, so ids 5
                        // and 9 give two such links. A null or empty list writes an empty string.
                        if (bsins.document_ids != null)
                        {
                            if (bsins.document_ids.Count >= 1)
                            {
                                QUAVOVEXUrls2.Clear();
                                foreach (int i in bsins.document_ids.ToArray())
                                {
                                    QUAVOVEXUrls2.Add(string.Format("{0}{1}{2}{3}", Application.BaseUrlDefault, "documents/", i.ToString(), "/primary"));
                                }
                                AllBSUrls2 = string.Join(", ", QUAVOVEXUrls2.ToArray());
                                Utilities.WriteOnParam("QUAVOVEX Instance Doc Link", ins, AllBSUrls2);
                            }
                            else
                            {
                                Utilities.WriteOnParam("QUAVOVEX Instance Doc Link", ins, "");
                            }
                        }
                        else
                        {
                            Utilities.WriteOnParam("QUAVOVEX Instance Doc Link", ins, "");
                        }
                        List<string> QUAVOVEXDocNames = new List<string>();
                        string QUAVOVEXDocNamesString = string.Empty;
                        // Document names are joined the same way, with a comma and a space, and an
                        // empty string is written for a null or empty list.
                        if (bsins.document_names_list != null)
                        {
                            if (bsins.document_names_list.Count >= 1)
                            {
                                QUAVOVEXDocNames.Clear();
                                foreach (string s in bsins.document_names_list.ToArray())
                                {
                                    QUAVOVEXDocNames.Add(s);
                                }
                                QUAVOVEXDocNamesString = string.Join(", ", QUAVOVEXDocNames.ToArray());
                                Utilities.WriteOnParam("QUAVOVEX Instance Doc Name", ins, QUAVOVEXDocNamesString);
                            }
                            else
                            {
                                Utilities.WriteOnParam("QUAVOVEX Instance Doc Name", ins, "");
                            }
                        }
                        else
                        {
                            Utilities.WriteOnParam("QUAVOVEX Instance Doc Name", ins, "");
                        }

                        // Each extra field writes its Content into the parameter named by its
                        // Revit_parameter, inside its own try, so a name that does not exist on
                        // the element skips only that field.
                        if (!string.IsNullOrEmpty(bsins.Extra_fields.ToString()) && bsins.Extra_fields.Count > 0)
                        {
                            foreach (var extrafields in bsins.Extra_fields)
                            {
                                try
                                {
                                    Utilities.WriteOnParam(extrafields.Revit_parameter, ins, extrafields.Content);
                                }
                                catch (Exception e)
                                {
                                }
                            }
                        }
                        // Mode 2 or 3 runs the CCS instance writer and mode 6 or 7 the CCI one.
                        // Unlike the clearing path, this path does not look at the classification
                        // system name. Other modes, as well as null, empty and 0, write nothing
                        // extra.
                        if (!string.IsNullOrEmpty(overwriteMode) && overwriteMode != "0")
                        {
                            if (overwriteMode == "2" || overwriteMode == "3")
                            {
                                Utilities.SetCCSInstance(ins, bsins);
                            }
                            if (overwriteMode == "6" || overwriteMode == "7")
                            {
                                Utilities.SetCCIInstance(ins, bsins);
                            }
                        }

                        // iins is the caller's counter, passed by ref, and it goes up by one per
                        // element on either path.
                        iins++;
                        break;
                    }
                }

                if (!componentMatched)
                {
                    // bsins2 is filled only when nbsins.Id is null and a reply exists. Otherwise
                    // it stays null, and the extra-field clearing below is skipped.
                    RestService.Component bsins2 = null;

                    if (nbsins.Id == null && ResetComponents != null)
                    {
                        string insnbsid = ins.LookupParameter("QUAVOVEX Component Instance Id")?.AsString();
                        if (insnbsid?.Length > 0)
                        {
                            bsins2 = ResetComponents.Components.Where(e => e.Id == insnbsid).First();
                        }
                    }

                    // The fields are blanked, but the date field still gets the server timestamp,
                    // so an unlinked instance also carries the time of this sync.
                    docomupdate = true;

                    Utilities.WriteOnParam("QUAVOVEX Component Instance Id", ins, "");
                    Utilities.WriteOnParam("QUAVOVEX Instance Classificationcode", ins, "");
                    Utilities.WriteOnParam("QUAVOVEX Instance Measurement", ins, "");
                    Utilities.WriteOnParam("QUAVOVEX Instance Tender", ins, "");
                    Utilities.WriteOnParam("QUAVOVEX Instance Component Name", ins, "");
                    Utilities.WriteOnParam("QUAVOVEX Instance Date", ins, meta.Server_timestamp);
                    Utilities.WriteOnParam("QUAVOVEX Instance Structure", ins, "");
                    Utilities.WriteOnParam("QUAVOVEX Instance Structure Multi", ins, "");
                    Utilities.WriteOnParam("QUAVOVEX Instance Discipline", ins, "");
                    Utilities.WriteOnParam("QUAVOVEX Instance Contract", ins, "");
                    Utilities.WriteOnParam("QUAVOVEX Instance Doc Link", ins, "");
                    Utilities.WriteOnParam("QUAVOVEX Instance Doc Name", ins, "");
                    Utilities.WriteOnParam("QUAVOVEX Instance GWP", ins, "");
                    if (NBSIFC == "1")
                    {
                        Utilities.WriteOnParam("IfcExportAs", ins, "");
                    }

                    // Clearing covers modes 2 through 9. Unlike the write path, it picks the CCS
                    // and CCI clear methods by case-insensitive substrings of the classification
                    // system name, so a name such as Project CCS matches the first.
                    if (!string.IsNullOrEmpty(overwriteMode) && overwriteMode != "0")
                    {
                        if (overwriteMode == "2" || overwriteMode == "3" || overwriteMode == "4" || overwriteMode == "5" || overwriteMode == "6" || overwriteMode == "7" || overwriteMode == "8" || overwriteMode == "9")
                        {
                            if (Classification_system_name.IndexOf("ccs", StringComparison.CurrentCultureIgnoreCase) >= 0)
                            {
                                Utilities.SetCCSInstanceClear(ins);
                            }
                            if (Classification_system_name.IndexOf("cci", StringComparison.CurrentCultureIgnoreCase) >= 0)
                            {
                                Utilities.SetCCIInstanceClear(ins);
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(bsins2?.Extra_fields.ToString()) && bsins2?.Extra_fields.Count > 0)
                    {
                        foreach (var extrafields in bsins2.Extra_fields)
                        {
                            try
                            {
                                Utilities.WriteOnParam(extrafields.Revit_parameter, ins, "");
                            }
                            catch (Exception e)
                            {
                            }
                        }
                    }

                    iins++;
                }
            }
        }

        /// <summary>
        /// Type-level counterpart of SetInstanceParameters: it writes the first component whose id
        /// equals quavovex_component_id onto the type's parameters, or, when none matches, blanks
        /// them and stamps the server date. It can also write Keynote, runs up to four
        /// classification writers chosen by the system name, and renames the type from the template
        /// when the rename setting is 1. i is the caller's counter and goes up by one per type on
        /// either path.
        /// </summary>
        private void SetTypeParameters(ref bool docomupdate, ref string quavovex_component_id, List<string> QUAVOVEXUrls, ref string AllBSUrls, ref int i, Element el, List<RestService.Component> components_v2, string Classification_system_name, Meta meta, Element nbscat, string QUAVOVEXLinkType)
        {
            string overwriteMode = null;
            string NBSIFC = null;
            // The overwrite and IFC settings are reloaded from this type's document on every call.
            CommandApplicationAddParameter.GetNBSO(el.Document);
            if (Application.m_revit_nbsoverwrite != null)
            {
                overwriteMode = Application.m_revit_nbsoverwrite;

                NBSIFC = Application.m_revit_nbsifc;
            }
            bool componentMatched = false;

            foreach (RestService.Component bsel in components_v2)
            {
                if (quavovex_component_id == bsel.Id)
                {
                    componentMatched = true;

                    docomupdate = true;

                    // The type id is written back only for link types empty, 0 or 1.
                    if (QUAVOVEXLinkType == "" || QUAVOVEXLinkType == "0" || QUAVOVEXLinkType == "1")
                    {
                        Utilities.WriteOnParam("QUAVOVEX Component Type Id", el, bsel.Id);
                    }
                    Utilities.WriteOnParam("QUAVOVEX Classificationcode", el, bsel.Classificationcode + bsel.Classificationcode_separator + bsel.Classificationserial);
                    Utilities.WriteOnParam("QUAVOVEX Measurement", el, bsel.Measure_name);
                    Utilities.WriteOnParam("QUAVOVEX Tender", el, bsel.Tender_title);
                    Utilities.WriteOnParam("QUAVOVEX Component Name", el, bsel.Name);
                    Utilities.WriteOnParam("QUAVOVEX Date", el, meta.Server_timestamp);

                    // Line breaks are removed the same way as on instances; a null Structure
                    // throws, and the caller's catch then ends this type's writes.
                    Utilities.WriteOnParam("QUAVOVEX Structure", el, Regex.Replace(bsel.Structure, @"\r\n?|\n", ""));
                    Utilities.WriteOnParam("QUAVOVEX Structure Multi", el, bsel.Structure);

                    Utilities.WriteOnParam("QUAVOVEX GWP", el, bsel.GWP);
                    if (NBSIFC == "1")
                    {
                        // Types use the IfcExportAs[Type] parameter name in place of IfcExportAs.
                        Utilities.WriteOnParam("IfcExportAs[Type]", el, bsel.Revit_IFC);
                    }
                    string discipline = "";
                    if (bsel.Subject?.Name.Length >= 1)
                    {
                        discipline = bsel.Subject.Name;
                    }
                    Utilities.WriteOnParam("QUAVOVEX Discipline", el, discipline);
                    string cont = "";
                    if (bsel.Contract?.Name.Length >= 1)
                    {
                        cont = bsel.Contract.Name;
                    }
                    Utilities.WriteOnParam("QUAVOVEX Contract", el, cont);
                    // The caller's QUAVOVEXUrls list is replaced with a new local list; AllBSUrls is
                    // passed by ref, so its reset does reach the caller.
                    QUAVOVEXUrls = new List<string>();
                    AllBSUrls = String.Empty;
                    if (bsel.document_ids != null)
                    {
                        if (bsel.document_ids.Count >= 1)
                        {
                            QUAVOVEXUrls.Clear();
                            foreach (int i2 in bsel.document_ids.ToArray())
                            {
                                QUAVOVEXUrls.Add(string.Format("{0}{1}{2}{3}", Application.BaseUrlDefault, "documents/", i2.ToString(), "/primary"));
                            }
                            AllBSUrls = string.Join(", ", QUAVOVEXUrls.ToArray());
                            Utilities.WriteOnParam("QUAVOVEX Doc Link", el, AllBSUrls);
                        }
                        else
                        {
                            Utilities.WriteOnParam("QUAVOVEX Doc Link", el, "");
                        }
                    }
                    else
                    {
                        Utilities.WriteOnParam("QUAVOVEX Doc Link", el, "");
                    }

                    List<string> QUAVOVEXDocNames = new List<string>();
                    string QUAVOVEXDocNamesString = string.Empty;
                    if (bsel.document_names_list != null)
                    {
                        if (bsel.document_names_list.Count >= 1)
                        {
                            QUAVOVEXDocNames.Clear();
                            foreach (string s in bsel.document_names_list.ToArray())
                            {
                                QUAVOVEXDocNames.Add(s);
                            }
                            QUAVOVEXDocNamesString = string.Join(", ", QUAVOVEXDocNames.ToArray());
                            Utilities.WriteOnParam("QUAVOVEX Doc Name", el, QUAVOVEXDocNamesString);
                        }
                        else
                        {
                            Utilities.WriteOnParam("QUAVOVEX Doc Name", el, "");
                        }
                    }
                    else
                    {
                        Utilities.WriteOnParam("QUAVOVEX Doc Name", el, "");
                    }

                    if (!string.IsNullOrEmpty(bsel.Extra_fields.ToString()) && bsel.Extra_fields.Count > 0)
                    {
                        foreach (var extrafields in bsel.Extra_fields)
                        {
                            try
                            {
                                Utilities.WriteOnParam(extrafields.Revit_parameter, el, extrafields.Content);
                            }
                            catch (Exception e)
                            {
                            }
                        }
                    }

                    // Keynote receives the classification code only in the odd modes 1, 3, 5, 7
                    // and 9.
                    if (overwriteMode == "1" || overwriteMode == "3" || overwriteMode == "5" || overwriteMode == "7" || overwriteMode == "9")
                    {
                        Utilities.WriteOnParam("Keynote", el, bsel.Classificationcode + bsel.Classificationcode_separator + bsel.Classificationserial);
                    }

                    // Modes 2 through 9 run each writer whose substring appears in the system
                    // name, ignoring case, so a name that contains both ccs and cci runs both
                    // writers.
                    if (overwriteMode == "2" || overwriteMode == "3" || overwriteMode == "4" || overwriteMode == "5" || overwriteMode == "6" || overwriteMode == "7" || overwriteMode == "8" || overwriteMode == "9")
                    {
                        if (Classification_system_name.IndexOf("ccs", StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            Utilities.SetCCSType(el, bsel);
                        }
                        if (Classification_system_name.IndexOf("bim7aa", StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            Utilities.SetBIM7AAType(el, bsel);
                        }
                        if (Classification_system_name.IndexOf("cci", StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            Utilities.SetCCIType(el, bsel);
                        }
                        if (Classification_system_name.IndexOf("bimtypecode", StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            Utilities.SetBIMTypeCode(el, bsel);
                        }
                    }

                    // The inline rename runs after the fields above are written in the same
                    // transaction, so template tokens read the values from this sync. It records
                    // nothing in tempnames; any exception from the assignment is caught, and the
                    // type keeps its old name.
                    if (Application.m_revit_nbsrename == "1")
                    {
                        string FilenameParameters = string.Empty;
                        try
                        {
                            if (el.LookupParameter("QUAVOVEX Component Type Id")?.AsString()?.Length > 0)
                            {
                                FilenameParameters = GenerateTypeName(el, el.Document);

                                ElementType etype = el as ElementType;

                                try
                                {
                                    // The same comparison as in RenameTypes, raw built name
                                    // against the current name, decides whether to assign the
                                    // cleaned name.
                                    if ((FilenameParameters?.Length > 0) && FilenameParameters != etype.Name)
                                    {
                                        string newtypename = Utilities.ReplaceIllegalCharactersFromName($"{FilenameParameters}");
                                        etype.Name = newtypename;
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    i++;
                    break;
                }
            }

            if (!componentMatched)
            {
                RestService.Component bsin = null;
                if (nbscat.Id == null && bsin != null)
                {
                    if (el != null)
                    {
                        var elementType = GetElementType(el);
                        if (elementType != null)
                        {
                            string nbstypetypeid = elementType.LookupParameter("QUAVOVEX Component Type Id").AsString();

                            if (nbstypetypeid?.Length > 0)
                            {
                                bsin = ResetComponents.Components.Where(e => e.Id == nbstypetypeid).First();
                            }
                        }
                    }
                }

                // As on instances, the fields are blanked, but Date gets the server timestamp.
                docomupdate = true;

                Utilities.WriteOnParam("QUAVOVEX Component Type Id", el, "");
                Utilities.WriteOnParam("QUAVOVEX Classificationcode", el, "");
                Utilities.WriteOnParam("QUAVOVEX Measurement", el, "");
                Utilities.WriteOnParam("QUAVOVEX Tender", el, "");
                Utilities.WriteOnParam("QUAVOVEX Component Name", el, "");
                Utilities.WriteOnParam("QUAVOVEX Date", el, meta.Server_timestamp);
                Utilities.WriteOnParam("QUAVOVEX Structure", el, "");
                Utilities.WriteOnParam("QUAVOVEX Structure Multi", el, "");
                Utilities.WriteOnParam("QUAVOVEX Discipline", el, "");
                Utilities.WriteOnParam("QUAVOVEX Contract", el, "");
                Utilities.WriteOnParam("QUAVOVEX Doc Link", el, "");
                Utilities.WriteOnParam("QUAVOVEX Doc Name", el, "");
                Utilities.WriteOnParam("QUAVOVEX GWP", el, "");

                if (NBSIFC == "1")
                {
                    Utilities.WriteOnParam("IfcExportAs[Type]", el, "");
                }

                // Keynote is blanked only for odd modes, and classification values are cleared for
                // modes 2 through 9 by the same substring tests as the write path.
                if (!string.IsNullOrEmpty(overwriteMode) && overwriteMode != "0")
                {
                    if (overwriteMode == "1" || overwriteMode == "3" || overwriteMode == "5" || overwriteMode == "7" || overwriteMode == "9")
                    {
                        Utilities.WriteOnParam("Keynote", el, "");
                    }

                    if (overwriteMode == "2" || overwriteMode == "3" || overwriteMode == "4" || overwriteMode == "5" || overwriteMode == "6" || overwriteMode == "7" || overwriteMode == "8" || overwriteMode == "9")
                    {
                        if (Classification_system_name.IndexOf("ccs", StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            Utilities.SetCCSTypeClear(el);
                        }
                        if (Classification_system_name.IndexOf("bim7aa", StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            Utilities.SetBIM7AATypeClear(el);
                        }
                        if (Classification_system_name.IndexOf("cci", StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            Utilities.SetCCITypeClear(el);
                        }
                        if (Classification_system_name.IndexOf("bimtypecode", StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            Utilities.SetBIMTypeCodeClear(el);
                        }
                    }
                }

                if (!string.IsNullOrEmpty(bsin?.Extra_fields.ToString()) && bsin?.Extra_fields.Count > 0)
                {
                    foreach (var extrafields in bsin.Extra_fields)
                    {
                        try
                        {
                            Utilities.WriteOnParam(extrafields.Revit_parameter, el, "");
                        }
                        catch (Exception e)
                        {
                        }
                    }
                }
                i++;
            }
        }

        /// <summary>
        /// Matches items whose name starts with "DraveRio", "QUAVOVEX Nordic" or "QUAVOVEX ".
        /// </summary>
        private static IEnumerable<Element> GetQUAVOVEXSchquery(FilteredElementCollector QUAVOVEXSchcollection)
        {
            // StartsWith here compares with the current culture and is case-sensitive. The third
            // prefix ends with a space, so a name in which that word runs straight into other
            // letters does not match. The query runs each time its result is enumerated.
            return from vs in QUAVOVEXSchcollection where vs.Name.StartsWith("DraveRio") || vs.Name.StartsWith("QUAVOVEX Nordic") || vs.Name.StartsWith("QUAVOVEX ") select vs;
        }

        /// <summary>
        /// Returns the element's type looked up in the element's own document, or null when the
        /// element is invalid or has no type.
        /// </summary>
        public static ElementType GetElementType(Element el)
        {
            ElementType elementType = null;

            if (!el.IsValidObject)
            {
                return elementType;
            }
            // The is test rejects a non-type element returned for the id; an invalid type id makes
            // GetElement return null, which also fails the test.
            if (el.Document.GetElement(el.GetTypeId()) is ElementType)
            {
                elementType = el.Document.GetElement(el.GetTypeId()) as ElementType;
            }

            return elementType;
        }

        /// <summary>
        /// Wraps value in double quotes without escaping, so a"b becomes "a"b", and a null value
        /// gives two quote characters.
        /// </summary>
        public static string Quoted(string value)
        {
            return quote + value + quote;
        }
    }
}
