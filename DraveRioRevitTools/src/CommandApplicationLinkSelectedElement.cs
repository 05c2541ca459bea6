/*
 * Links the Revit elements the user has selected to a component from a QUAVOVEX Nordic project, or
 * clears such a link, by writing text parameters on instances and types. Execute first collects
 * the selection into two static lists, the selected instances and their distinct types. It then
 * checks the saved API key and the project settings held on Application, and fetches the project's
 * components through the static RestService client. After a progress form,
 * LinkSelectedElementDisplayV3 is shown modally, and its DialogResult chooses the path: OK writes
 * the chosen component's values, Retry writes empty values, and Cancel ends the run. The selected
 * tab decides whether the selected instances are written directly, or their types are written
 * together with the instances that CommandApplicationQuantityTakeoff reports for each type. All
 * writes of one run happen in a single Revit transaction that is either committed at the end or
 * rolled back as a whole.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using DraveRio.RevitTools.Objects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;
using RestService;
using Document = Autodesk.Revit.DB.Document;
using Form = System.Windows.Forms.Form;
using Control = System.Windows.Forms.Control;
using DataGridView = System.Windows.Forms.DataGridView;
using TabControl = System.Windows.Forms.TabControl;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using Autodesk.Revit.DB.Structure;
using System.Text.RegularExpressions;

namespace DraveRio.RevitTools
{
    /// <summary>
    /// With manual transaction mode Revit does not open a transaction around the command, so the
    /// parameter writes below are only allowed inside the Transaction blocks this method starts
    /// itself. Reading the selection and fetching data need no transaction.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class CommandApplicationLinkSelectedElement : IExternalCommand
    {
        /// <summary>
        /// Holds the distinct ElementType objects of the selected instances. Execute fills it and
        /// both type-tab loops walk it. As a public static list it keeps its content after Execute
        /// returns, until the next run clears it.
        /// </summary>
        public static List<Autodesk.Revit.DB.Element> selectedTypeElements = new List<Autodesk.Revit.DB.Element>();
        /// <summary>
        /// Holds the selected instances that resolved to elements and passed the category check, in
        /// the order the selection returned their ids. The instance-tab loops of both the link and
        /// the clear path walk this list.
        /// </summary>
        public static List<Autodesk.Revit.DB.Element> selectedElements = new List<Autodesk.Revit.DB.Element>();
        /// <summary>
        /// Filled from the saved key on each run and passed to the REST client. A run that finds it
        /// empty stops before the client is created.
        /// </summary>
        string apiKey = "";

        /// <summary>
        /// A new client replaces this one on every run that gets past the key check. Its project
        /// and components_v2 fields carry the results of the latest fetch and are set to null just
        /// before each fetch.
        /// </summary>
        public static RestService.Rest rest;

        /// <summary>
        /// Runs the whole command in order: gather the selection, check the key and project, fetch
        /// components, show the dialog, then write or clear. It returns Cancelled when nothing is
        /// selected, when a category is unsupported or when the dialog is cancelled. It returns
        /// Failed when the key, project id, project status or component list check stops it.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            #region Init
            // Application.m_UIApp is set before anything else because the progress form created
            // further down receives it.
            Application.m_UIApp = commandData.Application;
            UIApplication uiapp = commandData.Application;
            UIDocument uidoc = uiapp.ActiveUIDocument;
            Document doc = uidoc.Document;
            // app is kept for the category helpers, which take both the document and the
            // application.
            Autodesk.Revit.ApplicationServices.Application app = commandData.Application.Application;

            ProjectInfo projectInfo = doc.ProjectInformation;
            // The project information element's id is stored on Application as text. For example,
            // an id of 4521 becomes "4521".
            Application.m_revit_pid = projectInfo.Id.Value.ToString();
            // Only the model's file name is kept, without folder or extension. For example, a
            // model saved as House.rvt gives "House".
            Application.m_revit_puniqueId = Path.GetFileNameWithoutExtension(doc.PathName);
            
            

            // Nothing is selected, so the command cancels before any network call or progress
            // form.
            if (uiapp.ActiveUIDocument.Selection.GetElementIds().Count < 1)
            {
                MessageBox.Show("No object selected. Please select an object.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                // Nothing needs closing here, since the progress form has not been created yet.
                return Result.Cancelled;
            }
                        
            // These lists are static and survive between runs of the command. Clearing them here
            // stops elements from an earlier selection being linked again.
            selectedElements.Clear();
            selectedTypeElements.Clear();

            // The category set serves as the list of supported categories. Every resolved selected
            // element is tested against it before it is added.
            CategorySet currentcategoryset = Utilities.GetQUAVOVEXCategorySet(doc, app);

            // Holds type ids as text and is used only to detect duplicates while the static type
            // list is filled. It is not kept after Execute.
            List<string> selectedTypeIds = new List<string>();
            foreach (Autodesk.Revit.DB.ElementId id in uiapp.ActiveUIDocument.Selection.GetElementIds())
            {
                // GetElement returns null for an id that no longer refers to an element in this
                // document, and the null check below relies on that.
                Autodesk.Revit.DB.Element element = doc.GetElement(id);
                // Ids that no longer resolve to an element are skipped without a message.
                if (element != null)
                {
                    // One unsupported category cancels the whole command before anything is
                    // written, even if other selected elements are valid.
                    if (!currentcategoryset.Contains(element.Category))
                    {
                        // Elements added before the unsupported one stay in the static lists until
                        // the next run clears them, but nothing is written because no transaction
                        // has started.
                        MessageBox.Show("Selection contains unsupported category.\nPlease select a supported category.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        return Result.Cancelled;
                    }

                    // The instance is added before its type is looked up. If the type lookup
                    // throws and the empty catch swallows it, the instance is still in the list
                    // for the instance tab.
                    selectedElements.Add(element);
                    try
                    {
                        // Elements without a type give an invalid type id, and GetElement then
                        // returns null. The as cast also yields null for anything that is not an
                        // ElementType. For example, three selected doors of one door type add
                        // three entries to selectedElements but only one to selectedTypeElements.
                        ElementType type = doc.GetElement(element.GetTypeId()) as ElementType;
                        // Types are collected once by id, so several selected instances of one
                        // type still give a single type entry. Elements with no type are skipped.
                        if (!selectedTypeIds.Contains(type?.Id.Value.ToString()) && type != null)
                        {
                            selectedTypeElements.Add(type);
                            // The id is stored as text in the same form the Contains test above
                            // compares.
                            selectedTypeIds.Add(type.Id.Value.ToString());
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            #endregion
            #region api key check
            // The form is sized for five steps: two here, then after the key, after the project
            // checks, and before the dialog.
            ProgressForm progForm = new ProgressForm(Application.m_UIApp, "QUAVOVEX Nordic - Link Selected Element", "Getting data ready...", 5);
            progForm.Increment();
            progForm.Increment();
            // The key is read through Utilities on every run instead of reusing the value left in
            // the field by an earlier run.
            apiKey = Utilities.GetSavedApiKey();
            // Each stop from here on closes the progress form before returning, so it does not
            // stay open after the command ends.
            if (apiKey?.Length == 0)
            {
                MessageBox.Show("No API-key found. Check API-key (see settings)", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                progForm.Close();

                return Result.Failed;
            }
            // Third of the five progress steps, reached once the key check has passed.
            progForm.Increment();
            // The client is held statically so other parts of the add-in reach the same
            // authenticated instance.
            rest = new RestService.Rest(apiKey, Application.BaseUrlDefault);
            #endregion

            #region set rest
            // Each getter stores its project setting on Application. The local copies are taken
            // right after each call.
            CommandApplicationAddParameter.GetNBSPID(doc);
            CommandApplicationAddParameter.GetNBSO(doc);
            // The id and overwrite setting are copied from Application right after their getters
            // run. quavovexOverwrite holds the numeric mode code that the many Convert.ToInt32
            // tests below compare.
            string quavovexId = Application.m_revit_nbspid;
            string quavovexOverwrite = Application.m_revit_nbsoverwrite;
            CommandApplicationAddParameter.GetNBSIFC(doc);
            // A value of exactly "1" turns on the IfcExportAs writes and clears in both paths.
            string quavovexIFCExportAs = Application.m_revit_nbsifc;
            CommandApplicationAddParameter.GetQUAVOVEXLinkType(doc);
            // The link type decides which id parameters are written. It is read again after the
            // dialog closes.
            string quavovexLinkType = Application.m_revit_nbslinktype;
            CommandApplicationAddParameter.GetQUAVOVEX3DView(doc);
            CommandApplicationAddParameter.GetQUAVOVEXAutoRename(doc);
            // The rename setting decides automatic type renaming in the link path. It is converted
            // with Convert.ToInt32, so a null value counts as off.
            string nbsrename = Application.m_revit_nbsrename;
            CommandApplicationAddParameter.GetQUAVOVEXRenameFinalName(doc);
            // A missing id and an empty id both stop the command with the same message.
            if (quavovexId == null)
            {
                MessageBox.Show("No QUAVOVEX Nordic Project Id found. Check QUAVOVEX Nordic ID (see settings).", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                progForm.Close();
                return Result.Failed;
            }
            if (quavovexId?.Length == 0)
            {
                MessageBox.Show("No QUAVOVEX Nordic Project Id found. Check QUAVOVEX Nordic ID (see settings).", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                progForm.Close();
                return Result.Failed;
            }

            if (quavovexId?.Length > 0)
            {
                // The previous results are cleared first, so the checks below see only what this
                // fetch returns.
                rest.project = null;
                rest.components_v2 = null;
                // The checks below read only rest.components_v2. If the fetch leaves it null, the
                // missing-project check stops the command.
                rest.GetComponents(quavovexId);
                // An exception raised by these checks is caught and ignored, and the run continues
                // to the component count check.
                try
                {
                    // When the project is absent, the status test is skipped and the next check
                    // stops the command instead.
                    if (rest.components_v2?.Project != null)
                    {
                        // Only the exact text "1" (case-insensitive) counts as active. Any other
                        // value, including an empty one, stops the command.
                        if (!string.Equals(rest?.components_v2.Project?.Active, "1", StringComparison.OrdinalIgnoreCase))
                        {
                            // The message includes the project name taken from the fetched
                            // response.
                            MessageBox.Show("The following project is inactive:\n" + rest.components_v2.Project.Project_name + ".\nPlease go to your project in QUAVOVEX Nordic if you want to change status.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            progForm.Close();
                            return Result.Failed;
                        }
                    }
                    // A missing project in the response is treated as the id not belonging to this
                    // key's user.
                    if (rest?.components_v2?.Project == null)
                    {
                        MessageBox.Show("The current project id do not match the ones available for the current user.\nCheck for right API-key (see settings)", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        progForm.Close();
                        return Result.Failed;
                    }
                }
                catch (Exception)
                {
                }
            }
            #endregion
            // Fourth progress step, taken after the project checks.
            progForm.Increment();
            #region no components found
            // As with the project checks, an exception here is caught and ignored, and the dialog
            // is still shown.
            try
            {
                // An empty component list stops the command, since there is nothing to pick in the
                // dialog.
                if (rest.components_v2.Components.Count == 0)
                {
                    MessageBox.Show("No components found on QUAVOVEX Nordic therefore nothing to link to.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    progForm.Close();
                    return Result.Failed;
                }
            }
            catch (Exception)
            {
            }
            #endregion
            
            
            
            
            // Fifth and last progress step, taken just before the dialog is built.
            progForm.Increment();

            // The dialog is constructed without arguments. The tab control inside it carries the
            // metadata and grids that are read after it closes.
            LinkSelectedElementDisplayV3 form = new LinkSelectedElementDisplayV3();
            // The progress form is closed before the modal dialog opens, so the two windows are
            // not shown together.
            progForm.Close();
            // ShowDialog blocks until the user closes the dialog. Only Cancel, OK and Retry are
            // handled below. Any other result changes nothing, and the command returns Succeeded.
            form.ShowDialog();

            // Closing or cancelling the dialog ends the command without opening a transaction.
            if (form.DialogResult == System.Windows.Forms.DialogResult.Cancel)
            {
                // Cancel returns before any transaction, so the static lists keep this run's
                // selection until the next run clears them.
                return Result.Cancelled;
            }

            // OK runs the link path. Its layout matches the Retry path further down, which writes
            // empty strings where this one writes component values.
            if (form.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                // Read again after the dialog, so a link type changed while it was open is the one
                // applied.
                quavovexLinkType = Application.m_revit_nbslinktype;
                // The dialog must contain a top-level control keyed "tabControl1" whose Tag holds
                // a QUAVOVEXMeta. These lookups and casts run before the transaction's try block.
                TabControl tabControl1 = (TabControl)form.Controls[form.Controls.IndexOfKey("tabControl1")];
                // The tab's Name, not its caption, picks the branch. A name other than
                // "tabInstance" or "tabType" runs neither branch, and the transaction is committed
                // with no changes.
                string selectedTabName = tabControl1.SelectedTab.Name;
                // The dialog stores its metadata in the tab control's Tag. It supplies the
                // classification system name and the server timestamp.
                Objects.QUAVOVEXMeta meta = (Objects.QUAVOVEXMeta)tabControl1.Tag;
                // The system name is used only in the type branch, where substring tests pick the
                // classification setters.
                string ClassificationSystem = meta.Classification_system_name;

                // Declared outside the tab branches so that either branch can fill it from its own
                // grid.
                RestService.Component component = null;
                // All parameter writes for every selected element share one transaction. Any
                // exception rolls back the whole link, not only the element that failed.
                using (Transaction Trans = new Transaction(doc))
                {
                    try
                    {
                        // Revit shows this change in its undo list under the name "Quicklink".
                        Trans.Start("Quicklink");
                        if (selectedTabName == "tabInstance")
                        {
                            // The grid is looked up by name inside the selected tab only, so the
                            // other tab's grid is not read.
                            Control instanceGrid = tabControl1.SelectedTab.Controls[tabControl1.SelectedTab.Controls.IndexOfKey("dataGridViewInstance")];
                            // Column 4 of the selected row holds the component object itself, not
                            // its text. Exactly one row must be selected or indexing fails and the
                            // transaction rolls back.
                            component = ((DataGridView)instanceGrid).SelectedRows[0].Cells[4].Value as RestService.Component;

                            // Every selected instance receives the same component, and the loop
                            // body repeats for each element in the order the list was filled.
                            foreach (Autodesk.Revit.DB.Element el in CommandApplicationLinkSelectedElement.selectedElements)
                            {
                                // An empty value or "0" links both types and instances, and "2"
                                // links instances only. In either case the instance id is written.
                                // Setting "1" leaves this id alone but still writes the
                                // descriptive fields.
                                if (quavovexLinkType == "" || quavovexLinkType == "0" || quavovexLinkType == "2")
                                {
                                    Utilities.WriteOnParam("QUAVOVEX Component Instance Id", el, component.Id);
                                }

                                // The code joins classification code, separator and serial. For
                                // example, "21", "." and "04" give "21.04".
                                Utilities.WriteOnParam("QUAVOVEX Instance Classificationcode", el, component.Classificationcode + component.Classificationcode_separator + component.Classificationserial);
                                // Instance-level parameter names are used here. The type branch
                                // writes the same values under the names without "Instance".
                                Utilities.WriteOnParam("QUAVOVEX Instance Measurement", el, component.Measure_name);
                                Utilities.WriteOnParam("QUAVOVEX Instance Tender", el, component.Tender_title);
                                Utilities.WriteOnParam("QUAVOVEX Instance Component Name", el, component.Name);
                                // Every element written in this run gets the same Server_timestamp
                                // from the dialog's metadata, not the local clock.
                                Utilities.WriteOnParam("QUAVOVEX Instance Date", el, meta.Server_timestamp);
                                // All CR, LF and CRLF breaks are removed for the single-line
                                // parameter, so "A\r\nB" becomes "AB". The Multi parameter keeps
                                // the original breaks.
                                Utilities.WriteOnParam("QUAVOVEX Instance Structure", el, Regex.Replace(component.Structure, @"\r\n?|\n", ""));
                                Utilities.WriteOnParam("QUAVOVEX Instance Structure Multi", el, component.Structure);
                                Utilities.WriteOnParam("QUAVOVEX Instance GWP", el, component.GWP);

                                // The IFC export class is written only when the project setting is
                                // exactly "1".
                                if (quavovexIFCExportAs == "1")
                                { 
                                    // "IfcExportAs" is the instance parameter name. The type
                                    // branch writes "IfcExportAs[Type]" instead.
                                    Utilities.WriteOnParam("IfcExportAs", el, component.Revit_IFC);
                                }
                                
                                // An empty string is written when there is no subject, so a relink
                                // clears an earlier discipline value.
                                string Subject = "";
                                // A null Subject turns the comparison into null >= 1, which is
                                // false. Subject then stays empty instead of the access throwing.
                                if (component.Subject?.Name.Length >= 1)
                                {
                                    Subject = component.Subject.Name;
                                }
                                
                                Utilities.WriteOnParam("QUAVOVEX Instance Discipline", el, Subject);

                                string Contract = "";
                                // Contract follows the same rule: no contract, or a contract with
                                // an empty name, writes an empty string.
                                if (component.Contract?.Name.Length >= 1)
                                {
                                    Contract = component.Contract.Name;
                                }
                                Utilities.WriteOnParam("QUAVOVEX Instance Contract", el, Contract);

                                // Each name is copied as an interpolated string before joining.
                                // For example, the names "Spec" and "Plan" give the parameter
                                // "Spec, Plan".
                                List<string> docNames = new List<string>();
                                string JoinedDocNames = string.Empty;
                                // A null or empty name list writes an empty string, so names from
                                // a previously linked component do not remain.
                                if (component.document_names_list != null)
                                {
                                    if (!(component.document_names_list.Count < 1))
                                    {
                                        foreach (string docName in component.document_names_list.ToArray())
                                        {
                                            docNames.Add($"{docName}");
                                        }
                                        JoinedDocNames = String.Join(", ", docNames.ToArray());
                                        Utilities.WriteOnParam("QUAVOVEX Instance Doc Name", el, JoinedDocNames);
                                    }
                                    else
                                    {
                                        Utilities.WriteOnParam("QUAVOVEX Instance Doc Name", el, "");
                                    }
                                }
                                else
                                {
                                    Utilities.WriteOnParam("QUAVOVEX Instance Doc Name", el, "");
                                }

                                List<string> docLinks = new List<string>();
                                string JoinedDocLinks = string.Empty;
                                // Document links follow the same three cases as names: a null list
                                // and an empty list both write an empty string, and otherwise the
                                // joined links are written.
                                if (component.document_ids != null)
                                {
                                    if (!(component.document_ids.Count < 1))
                                    {
                                        foreach (int docId in component.document_ids.ToArray())
                                        {
                                            // Each document id becomes a link under the base URL.
                                            // For example, ids 12 and 40 give
                                            // "…documents/12/primary, …documents/40/primary".
                                            docLinks.Add($"{Application.BaseUrlDefault}{"documents/"}{docId.ToString()}{"/primary"}");
                                        }
                                        JoinedDocLinks = String.Join(", ", docLinks.ToArray());
                                        Utilities.WriteOnParam("QUAVOVEX Instance Doc Link", el, JoinedDocLinks);
                                    }
                                    else
                                    {
                                        Utilities.WriteOnParam("QUAVOVEX Instance Doc Link", el, "");
                                    }
                                }
                                else
                                {
                                    Utilities.WriteOnParam("QUAVOVEX Instance Doc Link", el, "");
                                }

                                // The parameters written from extra fields are named by each
                                // field's Revit_parameter, not by this code.
                                if (!string.IsNullOrEmpty(component.Extra_fields.ToString()))
                                {
                                    if (component.Extra_fields.Count > 0)
                                    {
                                        // Each extra field is written on its own, so one failing
                                        // parameter does not stop the rest or the transaction.
                                        // Fields with no parameter name are skipped.
                                        foreach (RestService.Extra_Fields extraField in component.Extra_fields)
                                        {
                                            try
                                            {
                                                if (extraField.Revit_parameter?.Length > 0)
                                                {
                                                    Utilities.WriteOnParam(extraField.Revit_parameter, el, extraField.Content);
                                                }
                                            }
                                            catch (Exception) { }
                                        }
                                    }
                                }

                                // Local bounds for the CCS range. The CCI bounds follow below.
                                int CCSStarter = 2;
                                int CCSStop = 3;


                                // quavovexOverwrite is a numeric mode code. Codes 2 and 3 write CCS
                                // instance values, and codes 6 and 7 write CCI instance values. A
                                // null setting converts to 0, which matches neither range. Text
                                // that is not a number throws, and the catch below rolls back the
                                // whole transaction.
                                if (Convert.ToInt32(quavovexOverwrite) >= (CCSStarter) && Convert.ToInt32(quavovexOverwrite) <= (CCSStop))
                                {
                                    Utilities.SetCCSInstance(el, component);
                                }
                                int CCIStarter = 6;
                                int CCIStop = 7;
                                // A code of "6" fails the 2–3 test and passes the 6–7 test, so
                                // only SetCCIInstance runs. A code of "3" runs only
                                // SetCCSInstance, and "4" runs neither.
                                if (Convert.ToInt32(quavovexOverwrite) >= (CCIStarter) && Convert.ToInt32(quavovexOverwrite) <= (CCIStop))
                                {
                                    Utilities.SetCCIInstance(el, component);
                                }
                            }
                        }

                        // This is a separate test, not an else branch, but one tab name cannot
                        // match both, so at most one branch runs.
                        if (selectedTabName == "tabType")
                        {
                            // The type grid is "dataGridViewTypes". As on the instance tab, column
                            // 4 of the single selected row holds the component.
                            Control typeGrid = tabControl1.SelectedTab.Controls[tabControl1.SelectedTab.Controls.IndexOfKey("dataGridViewTypes")];
                            component = ((DataGridView)typeGrid).SelectedRows[0].Cells[4].Value as RestService.Component;

                            // Only the distinct types collected at selection time are processed
                            // here, not the selected instances.
                            foreach (Autodesk.Revit.DB.Element ele in CommandApplicationLinkSelectedElement.selectedTypeElements)
                            {
                                // Every entry of selectedTypeElements came from a non-null as
                                // ElementType cast when it was collected, so this cast yields the
                                // same object.
                                Autodesk.Revit.DB.ElementType elementType = ele as Autodesk.Revit.DB.ElementType;

                                // Stays empty when the type has no stored id text.
                                string storedTypeId = "";
                                // The type's element id is passed with the stored type id so
                                // instances can be matched either way.
                                string typeElementId = elementType.Id.Value.ToString();


                                if (ele.LookupParameter("QUAVOVEX Component Type Id")?.AsString()?.Length > 0)
                                {
                                    // The existing type id is read before the link below
                                    // overwrites it, so the instance search finds instances tied
                                    // to the previous link as well as those matching the type's
                                    // element id. Moving this read after the write would search by
                                    // the new id only.
                                    storedTypeId = ele.LookupParameter("QUAVOVEX Component Type Id")?.AsString();
                                }

                                // The category filter is rebuilt for each type, and
                                // FindAllQUAVOVEXInstances refreshes the candidate instances before
                                // GetInstanceQuantities narrows them to this type.
                                Utilities.SetAllowedQUAVOVEXCategories(doc, app, out _, out List<ElementFilter> categoryFilters);
                                // The LogicalOrFilter accepts an element that passes any one of
                                // the category filters.
                                ElementFilter categoryFilter = new LogicalOrFilter(categoryFilters);
                                Utilities.FindAllQUAVOVEXInstances(doc, categoryFilter);

                                // The instances written for this type further down come from
                                // CommandApplicationQuantityTakeoff.InstanceElements, which is
                                // read only after this call.
                                CommandApplicationQuantityTakeoff.GetInstanceQuantities(storedTypeId, typeElementId);

                                // The type id is written for an empty setting, "0" or "1". Setting
                                // "2" skips it, but the other type fields below are still filled.
                                if (quavovexLinkType == "" || quavovexLinkType == "0" || quavovexLinkType == "1")
                                {
                                    Utilities.WriteOnParam("QUAVOVEX Component Type Id", ele, component.Id);
                                }
                                // The same joined classification code is used again for the
                                // Keynote when the overwrite code asks for it.
                                Utilities.WriteOnParam("QUAVOVEX Classificationcode", ele, component.Classificationcode + component.Classificationcode_separator + component.Classificationserial);
                                Utilities.WriteOnParam("QUAVOVEX Measurement", ele, component.Measure_name);
                                Utilities.WriteOnParam("QUAVOVEX Tender", ele, component.Tender_title);
                                Utilities.WriteOnParam("QUAVOVEX Component Name", ele, component.Name);
                                // The type-level date uses the same Server_timestamp as the
                                // instances in this run.
                                Utilities.WriteOnParam("QUAVOVEX Date", ele, meta.Server_timestamp);
                                Utilities.WriteOnParam("QUAVOVEX Structure", ele, Regex.Replace(component.Structure, @"\r\n?|\n", ""));
                                Utilities.WriteOnParam("QUAVOVEX Structure Multi", ele, component.Structure);
                                Utilities.WriteOnParam("QUAVOVEX GWP", ele, component.GWP);
                                if (quavovexIFCExportAs == "1")
                                {
                                    // Type-level IFC export uses the separate "[Type]" parameter
                                    // name.
                                    Utilities.WriteOnParam("IfcExportAs[Type]", ele, component.Revit_IFC);
                                }

                                // Subject and Contract are worked out per type as on the instance
                                // tab. Contract is reused for this type's instances further down,
                                // while the subject is computed again there.
                                string Subject = "";
                                if (component.Subject?.Name.Length >= 1)
                                {
                                    Subject = component.Subject.Name;
                                }

                                Utilities.WriteOnParam("QUAVOVEX Discipline", ele, Subject);

                                string Contract = "";
                                if (component.Contract?.Name.Length >= 1)
                                {
                                    Contract = component.Contract.Name;
                                }
                                Utilities.WriteOnParam("QUAVOVEX Contract", ele, Contract);

                                List<string> docNames = new List<string>();
                                string JoinedDocNames = string.Empty;
                                if (component.document_names_list != null)
                                {
                                    if (!(component.document_names_list.Count < 1))
                                    {
                                        foreach (string docName in component.document_names_list.ToArray())
                                        {
                                            docNames.Add($"{docName}");
                                        }
                                        JoinedDocNames = String.Join(", ", docNames.ToArray());
                                        Utilities.WriteOnParam("QUAVOVEX Doc Name", ele, JoinedDocNames);
                                    }
                                    else
                                    {
                                        Utilities.WriteOnParam("QUAVOVEX Doc Name", ele, "");
                                    }
                                }
                                else
                                {
                                    Utilities.WriteOnParam("QUAVOVEX Doc Name", ele, "");
                                }

                                List<string> docLinks = new List<string>();
                                string JoinedDocLinks = string.Empty;
                                if (component.document_ids != null)
                                {
                                    if (!(component.document_ids.Count < 1))
                                    {
                                        foreach (int docId in component.document_ids.ToArray())
                                        {
                                            docLinks.Add($"{Application.BaseUrlDefault}{"documents/"}{docId.ToString()}{"/primary"}");
                                        }
                                        JoinedDocLinks = String.Join(", ", docLinks.ToArray());
                                        Utilities.WriteOnParam("QUAVOVEX Doc Link", ele, JoinedDocLinks);
                                    }
                                    else
                                    {
                                        Utilities.WriteOnParam("QUAVOVEX Doc Link", ele, "");
                                    }
                                }
                                else
                                {
                                    Utilities.WriteOnParam("QUAVOVEX Doc Link", ele, "");
                                }

                                // Type parameters named by extra fields are written under the same
                                // per-field catch as on the instance tab.
                                if (!string.IsNullOrEmpty(component.Extra_fields.ToString()))
                                {
                                    if (component.Extra_fields.Count > 0)
                                    {
                                        foreach (RestService.Extra_Fields extraField in component.Extra_fields)
                                        {
                                            try
                                            {
                                                if (extraField.Revit_parameter?.Length > 0)
                                                {
                                                    Utilities.WriteOnParam(extraField.Revit_parameter, ele, extraField.Content);
                                                }
                                            }
                                            catch (Exception) { }
                                        }
                                    }
                                }

                                // Code 9 is named extraFieldLogic here, but in this method it only
                                // takes part in the Keynote and classification tests.
                                const int extraFieldLogic = 9;
                                int KeyNoteStarter = 1;
                                int KeyNoteStoper = 3;

                                // The Keynote is written only for codes 1, 3, 5, 7 and 9. For
                                // example, code 3 writes the Keynote and also runs the
                                // classification setters below, while code 2 runs only the
                                // setters.
                                if (Convert.ToInt32(quavovexOverwrite) == KeyNoteStarter || Convert.ToInt32(quavovexOverwrite) == KeyNoteStoper || Convert.ToInt32(quavovexOverwrite) == 5 || Convert.ToInt32(quavovexOverwrite) == 7 || Convert.ToInt32(quavovexOverwrite) == extraFieldLogic)
                                {
                                    // The Keynote receives the joined code. For example,
                                    // classification code "21", separator "." and serial "04" give
                                    // "21.04".
                                    Utilities.WriteOnParam("Keynote", ele, (component.Classificationcode + component.Classificationcode_separator + component.Classificationserial));
                                }

                                int CCSStarter = 2;
                                int CCSStop = 3;
                                int KeyValue = 4;
                                int KeyValue2 = 5;
                                const int BIMTypeCode = 8;
                                int CCIStarter = 6;
                                int CCIStop = 7;


                                // The type classification setters run for every code from 2 to 9.
                                // Codes 0 and 1 skip them.
                                if (Convert.ToInt32(quavovexOverwrite) == CCSStarter || Convert.ToInt32(quavovexOverwrite) == CCSStop || Convert.ToInt32(quavovexOverwrite) == KeyValue || Convert.ToInt32(quavovexOverwrite) == KeyValue2 || Convert.ToInt32(quavovexOverwrite) == CCIStarter || Convert.ToInt32(quavovexOverwrite) == CCIStop || Convert.ToInt32(quavovexOverwrite) == BIMTypeCode || Convert.ToInt32(quavovexOverwrite) == extraFieldLogic)
                                {
                                    // Matching is by case-insensitive substring, so one system
                                    // name can trigger more than one setter. A name containing
                                    // both "ccs" and "cci" would run both.
                                    if (ClassificationSystem.IndexOf("ccs", StringComparison.CurrentCultureIgnoreCase) >= 0)
                                    {
                                        // For a system name such as "CCS", only SetCCSType runs. A
                                        // name such as "BIM7AA" runs only SetBIM7AAType.
                                        Utilities.SetCCSType(ele, component);
                                    }
                                    if (ClassificationSystem.IndexOf("bim7aa", StringComparison.CurrentCultureIgnoreCase) >= 0)
                                    {
                                        Utilities.SetBIM7AAType(ele, component);
                                    }
                                    if (ClassificationSystem.IndexOf("cci", StringComparison.CurrentCultureIgnoreCase) >= 0)
                                    {
                                        Utilities.SetCCIType(ele, component);
                                    }
                                    if (ClassificationSystem.IndexOf("bimtypecode", StringComparison.CurrentCultureIgnoreCase) >= 0)
                                    {
                                        Utilities.SetBIMTypeCode(ele, component);
                                    }
                                }

                                // Automatic renaming runs only when the rename setting converts to
                                // 1.
                                int AutoTypeRenameOn = 1;
                                // Convert.ToInt32 turns a null setting into 0, so renaming stays
                                // off. Text that is not a number throws and rolls back the whole
                                // transaction.
                                if (Convert.ToInt32(nbsrename) == AutoTypeRenameOn)
                                {
                                    // The new type name is generated from the type's parameters
                                    // after the values above are written, so it reflects the new
                                    // link.
                                    string generatedTypeName = CommandApplicationnUpdateElements.GenerateTypeName(ele, ele.Document);
                                    // The element is cast to ElementType again to reach its Name
                                    // property.
                                    ElementType type = ele as ElementType;
                                        // Renaming fails when another type in the family already
                                        // has the new name. That failure is caught here so the
                                        // other written values stay in the transaction.
                                        try
                                        {
                                            // The rename is applied only when the generated name
                                            // is non-empty and differs from the current name, so a
                                            // rerun with unchanged parameters does not touch the
                                            // type.
                                            if (generatedTypeName?.Length > 0 && generatedTypeName != type.Name)
                                            {
                                                // Assigning Name renames the type inside the open
                                                // transaction, so a later rollback also undoes the
                                                // rename.
                                                type.Name = Utilities.ReplaceIllegalCharactersFromName(generatedTypeName);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        
                                }

                                if (elementType != null)
                                {
                                    // This step only writes to instances when the quantity lookup
                                    // found some for this type.
                                    if (CommandApplicationQuantityTakeoff.InstanceElements.Count > 0)
                                    {
                                        // Instances inherit the type link only when the link type
                                        // setting is empty or "0". Setting "1" links the type
                                        // alone, and setting "2" leaves the instances untouched
                                        // from this tab.
                                        if (quavovexLinkType == "" || quavovexLinkType == "0")
                                        {
                                            // Each instance that the quantity lookup reports for
                                            // this type is written with the instance-level names,
                                            // whether or not it was part of the selection.
                                            foreach (Autodesk.Revit.DB.Element elinstance in CommandApplicationQuantityTakeoff.InstanceElements)
                                            {
                                                if (quavovexLinkType == "" || quavovexLinkType == "0" || quavovexLinkType == "2")
                                                { 
                                                    Utilities.WriteOnParam("QUAVOVEX Component Instance Id", elinstance, component.Id);
                                                }


                                                // Instances get the same values as the type, using
                                                // the instance-level parameter names.
                                                Utilities.WriteOnParam("QUAVOVEX Instance Classificationcode", elinstance, component.Classificationcode + component.Classificationcode_separator + component.Classificationserial);
                                                Utilities.WriteOnParam("QUAVOVEX Instance Measurement", elinstance, component.Measure_name);
                                                Utilities.WriteOnParam("QUAVOVEX Instance Tender", elinstance, component.Tender_title);
                                                Utilities.WriteOnParam("QUAVOVEX Instance Component Name", elinstance, component.Name);
                                                // Instances share the run's Server_timestamp with
                                                // their type.
                                                Utilities.WriteOnParam("QUAVOVEX Instance Date", elinstance, meta.Server_timestamp);
                                                Utilities.WriteOnParam("QUAVOVEX Instance Structure", elinstance, Regex.Replace(component.Structure, @"\r\n?|\n", ""));
                                                Utilities.WriteOnParam("QUAVOVEX Instance Structure Multi", elinstance, component.Structure);
                                                Utilities.WriteOnParam("QUAVOVEX Instance GWP", elinstance, component.GWP);

                                                if (quavovexIFCExportAs == "1")
                                                {
                                                    // Instances of a linked type also get the instance
                                                    // "IfcExportAs" parameter when the IFC setting is
                                                    // "1".
                                                    Utilities.WriteOnParam("IfcExportAs", elinstance, component.Revit_IFC);
                                                }


                                                // InstSubject repeats the subject rule: a null
                                                // subject or an empty name writes an empty string.
                                                string InstSubject = "";
                                                if (component.Subject?.Name.Length >= 1)
                                                {
                                                    InstSubject = component.Subject.Name;
                                                }

                                                Utilities.WriteOnParam("QUAVOVEX Instance Discipline", elinstance, InstSubject);

                                                // This is the Contract value computed for the type
                                                // above, so the type and all its instances get the
                                                // same text.
                                                Utilities.WriteOnParam("QUAVOVEX Instance Contract", elinstance, Contract);

                                                // Names and links are rebuilt for each instance,
                                                // with the same null and empty cases as on the
                                                // instance tab.
                                                List<string> instDocNames = new List<string>();
                                                string InstJoinedDocNames = string.Empty;
                                                if (component.document_names_list != null)
                                                {
                                                    if (!(component.document_names_list.Count < 1))
                                                    {
                                                        foreach (string docName in component.document_names_list.ToArray())
                                                        {
                                                            instDocNames.Add($"{docName}");
                                                        }
                                                        InstJoinedDocNames = String.Join(", ", instDocNames.ToArray());
                                                        Utilities.WriteOnParam("QUAVOVEX Instance Doc Name", elinstance, InstJoinedDocNames);
                                                    }
                                                    else
                                                    {
                                                        Utilities.WriteOnParam("QUAVOVEX Instance Doc Name", elinstance, "");
                                                    }
                                                }
                                                else
                                                {
                                                    Utilities.WriteOnParam("QUAVOVEX Instance Doc Name", elinstance, "");
                                                }

                                                List<string> instDocLinks = new List<string>();
                                                string InstJoinedDocLinks = string.Empty;
                                                if (component.document_ids != null)
                                                {
                                                    if (!(component.document_ids.Count < 1))
                                                    {
                                                        foreach (int docId in component.document_ids.ToArray())
                                                        {
                                                            instDocLinks.Add($"{Application.BaseUrlDefault}{"documents/"}{docId.ToString()}{"/primary"}");
                                                        }
                                                        InstJoinedDocLinks = String.Join(", ", instDocLinks.ToArray());
                                                        Utilities.WriteOnParam("QUAVOVEX Instance Doc Link", elinstance, InstJoinedDocLinks);
                                                    }
                                                    else
                                                    {
                                                        Utilities.WriteOnParam("QUAVOVEX Instance Doc Link", elinstance, "");
                                                    }
                                                }
                                                else
                                                {
                                                    Utilities.WriteOnParam("QUAVOVEX Instance Doc Link", elinstance, "");
                                                }

                                                // Extra fields are written per instance, each under
                                                // its own catch, as on the other paths.
                                                if (!string.IsNullOrEmpty(component.Extra_fields.ToString()))
                                                {
                                                    if (component.Extra_fields.Count > 0)
                                                    {
                                                        foreach (RestService.Extra_Fields extraField in component.Extra_fields)
                                                        {
                                                            try
                                                            {
                                                                if (extraField.Revit_parameter?.Length > 0)
                                                                {
                                                                    Utilities.WriteOnParam(extraField.Revit_parameter, elinstance, extraField.Content);
                                                                }
                                                            }
                                                            catch (Exception)
                                                            {
                                                            }
                                                        }
                                                    }
                                                }

                                                // The same overwrite ranges as the instance tab
                                                // apply, with 2–3 for CCS and 6–7 for CCI.
                                                if (Convert.ToInt32(quavovexOverwrite) >= (CCSStarter) && Convert.ToInt32(quavovexOverwrite) <= (CCSStop))
                                                {
                                                    // The CCS and CCI bounds declared for the type above
                                                    // are reused here for the instance setters.
                                                    Utilities.SetCCSInstance(elinstance, component);
                                                }
                                                if (Convert.ToInt32(quavovexOverwrite) >= CCIStarter && Convert.ToInt32(quavovexOverwrite) <= (CCIStop))
                                                {
                                                    Utilities.SetCCIInstance(elinstance, component);
                                                }
                                            }
                                            
                                        }
                                    }
                                }
                            }
                        }
                        // Commit is reached only if nothing outside the per-field and rename
                        // catches threw. Until then, none of this run's writes are kept.
                        Trans.Commit();
                    }
                    catch (Exception)
                    {
                        // Start itself may be the call that threw, so rollback is attempted only
                        // on a transaction that actually began.
                        if (Trans.HasStarted())
                        {
                            Trans.RollBack();
                        }
                        // The user sees one general message, and the element or parameter that
                        // failed is not reported.
                        MessageBox.Show("Something went wrong setting the parameters.\nPlease try again", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }

            }
            // Retry runs the clear path. As a separate test from OK, it runs only when the dialog
            // returned Retry.
            if (form.DialogResult == System.Windows.Forms.DialogResult.Retry)
            {
                // The link type is read again after the dialog here as well, so the clear covers
                // the id parameters that the current setting would link.
                quavovexLinkType = Application.m_revit_nbslinktype;
                TabControl tabControl1 = (TabControl)form.Controls[form.Controls.IndexOfKey("tabControl1")];
                string selectedTabName = tabControl1.SelectedTab.Name;
                // The metadata is still needed on clear, for the timestamp written into the date
                // parameters and for the system name that picks the clear setters.
                Objects.QUAVOVEXMeta meta = (Objects.QUAVOVEXMeta)tabControl1.Tag;
                string ClassificationSystem = meta.Classification_system_name;

                // Filled from the selected row exactly as in the link path.
                RestService.Component component = null;
                // Same layout as the link path, but it clears the values. The Retry result from
                // the dialog means "clear" here.
                using (Transaction Trans = new Transaction(doc))
                {
                    try
                    {
                        // Revit's undo list shows this change under the name "QuicklinkReset",
                        // separate from a link run.
                        Trans.Start("QuicklinkReset");
                        if (selectedTabName == "tabInstance")
                        {
                            Control instanceGrid = tabControl1.SelectedTab.Controls[tabControl1.SelectedTab.Controls.IndexOfKey("dataGridViewInstance")];
                            // A selected row is still required on reset, because the names of the
                            // extra-field parameters to clear come from that row's component.
                            component = ((DataGridView)instanceGrid).SelectedRows[0].Cells[4].Value as RestService.Component;

                            foreach (Autodesk.Revit.DB.Element el in CommandApplicationLinkSelectedElement.selectedElements)
                            {
                                // The instance id is cleared under the same link type settings
                                // that write it, so with setting "1" an existing instance id stays
                                // in place.
                                if (quavovexLinkType == "" || quavovexLinkType == "0" || quavovexLinkType == "2")
                                {
                                    Utilities.WriteOnParam("QUAVOVEX Component Instance Id", el, "");
                                }

                                // Clearing writes empty strings into the parameters rather than
                                // removing them.
                                Utilities.WriteOnParam("QUAVOVEX Instance Classificationcode", el, "");
                                Utilities.WriteOnParam("QUAVOVEX Instance Measurement", el, "");
                                Utilities.WriteOnParam("QUAVOVEX Instance Tender", el, "");
                                Utilities.WriteOnParam("QUAVOVEX Instance Component Name", el, "");
                                // The date is still stamped on reset, so the parameter records
                                // when the link was cleared instead of being emptied.
                                Utilities.WriteOnParam("QUAVOVEX Instance Date", el, meta.Server_timestamp);
                                Utilities.WriteOnParam("QUAVOVEX Instance Structure", el, "");
                                Utilities.WriteOnParam("QUAVOVEX Instance Structure Multi", el, "");
                                Utilities.WriteOnParam("QUAVOVEX Instance GWP", el, "");

                                // When the IFC setting is anything other than "1", an IfcExportAs
                                // value from an earlier link stays as it is.
                                if (quavovexIFCExportAs == "1")
                                {
                                    Utilities.WriteOnParam("IfcExportAs", el, "");
                                }

                                Utilities.WriteOnParam("QUAVOVEX Instance Discipline", el, "");

                                Utilities.WriteOnParam("QUAVOVEX Instance Contract", el, "");

                                // Unlike the link path, names and links are cleared without
                                // checking the component's lists.
                                Utilities.WriteOnParam("QUAVOVEX Instance Doc Name", el, "");
                                Utilities.WriteOnParam("QUAVOVEX Instance Doc Link", el, "");

                                // Only parameters named by this component's extra fields are
                                // cleared. Fields set by a different component are left as they
                                // are.
                                if (!string.IsNullOrEmpty(component.Extra_fields.ToString()))
                                {
                                    if (component.Extra_fields.Count > 0)
                                    {
                                        foreach (RestService.Extra_Fields extraField in component.Extra_fields)
                                        {
                                            try
                                            {
                                                if (extraField.Revit_parameter?.Length > 0)
                                                {
                                                    Utilities.WriteOnParam(extraField.Revit_parameter, el, "");
                                                }
                                            }
                                            catch (Exception) { }
                                        }
                                    }
                                }

                                // These are the same CCS bounds as in the link path.
                                int CCSStarter = 2;
                                int CCSStop = 3;
                                if (Convert.ToInt32(quavovexOverwrite) >= (CCSStarter) && Convert.ToInt32(quavovexOverwrite) <= (CCSStop))
                                {
                                    // The instance classification is cleared only under the same
                                    // code ranges that set it.
                                    Utilities.SetCCSInstanceClear(el);
                                }

                                int CCIStarter = 6;
                                int CCIStop = 7;
                                if (Convert.ToInt32(quavovexOverwrite) >= (CCIStarter) && Convert.ToInt32(quavovexOverwrite) <= (CCIStop))
                                {
                                    // SetCCIInstanceClear takes only the element, so no component
                                    // values are needed to clear.
                                    Utilities.SetCCIInstanceClear(el);
                                }
                            }
                        }

                        // The type tab of the clear path clears each collected type. When the link
                        // type setting is empty or "0", it also clears the instances reported for
                        // that type.
                        if (selectedTabName == "tabType")
                        {
                            Control typeGrid = tabControl1.SelectedTab.Controls[tabControl1.SelectedTab.Controls.IndexOfKey("dataGridViewTypes")];
                            component = ((DataGridView)typeGrid).SelectedRows[0].Cells[4].Value as RestService.Component;

                            foreach (Autodesk.Revit.DB.Element ele in CommandApplicationLinkSelectedElement.selectedTypeElements)
                            {
                                Autodesk.Revit.DB.ElementType elementType = ele as Autodesk.Revit.DB.ElementType;

                                // The stored id is read before the type id is cleared further
                                // down, so the lookup receives the value the type still carries
                                // from its last link.
                                string storedTypeId = "";
                                string typeElementId = elementType.Id.Value.ToString();


                                if (ele.LookupParameter("QUAVOVEX Component Type Id")?.AsString()?.Length > 0)
                                {
                                    storedTypeId = ele.LookupParameter("QUAVOVEX Component Type Id")?.AsString();
                                }

                                Utilities.SetAllowedQUAVOVEXCategories(doc, app, out _, out List<ElementFilter> categoryFilters);
                                ElementFilter categoryFilter = new LogicalOrFilter(categoryFilters);
                                // Instance lookup runs again for each type, so every type gets its
                                // own InstanceElements result before it is used.
                                Utilities.FindAllQUAVOVEXInstances(doc, categoryFilter);

                                CommandApplicationQuantityTakeoff.GetInstanceQuantities(storedTypeId, typeElementId);

                                if (quavovexLinkType == "" || quavovexLinkType == "0" || quavovexLinkType == "1")
                                {
                                    // Setting "2" leaves the type id in place, matching the link
                                    // path, where "2" does not write it.
                                    Utilities.WriteOnParam("QUAVOVEX Component Type Id", ele, "");
                                }

                                Utilities.WriteOnParam("QUAVOVEX Classificationcode", ele, "");
                                Utilities.WriteOnParam("QUAVOVEX Measurement", ele, "");
                                Utilities.WriteOnParam("QUAVOVEX Tender", ele, "");
                                Utilities.WriteOnParam("QUAVOVEX Component Name", ele, "");
                                // As for instances, the type's date parameter is stamped with the
                                // run's timestamp instead of being emptied.
                                Utilities.WriteOnParam("QUAVOVEX Date", ele, meta.Server_timestamp);
                                Utilities.WriteOnParam("QUAVOVEX Structure", ele, "");
                                Utilities.WriteOnParam("QUAVOVEX Structure Multi", ele, "");
                                Utilities.WriteOnParam("QUAVOVEX GWP", ele, "");

                                if (quavovexIFCExportAs == "1")
                                {
                                    Utilities.WriteOnParam("IfcExportAs[Type]", ele, "");
                                }

                                Utilities.WriteOnParam("QUAVOVEX Discipline", ele, "");

                                Utilities.WriteOnParam("QUAVOVEX Contract", ele, "");

                                Utilities.WriteOnParam("QUAVOVEX Doc Name", ele, "");
                                Utilities.WriteOnParam("QUAVOVEX Doc Link", ele, "");

                                // As for instances, the extra-field names to clear come from the
                                // component in the selected row.
                                if (!string.IsNullOrEmpty(component.Extra_fields.ToString()))
                                {
                                    if (component.Extra_fields.Count > 0)
                                    {
                                        foreach (RestService.Extra_Fields extraField in component.Extra_fields)
                                        {
                                            try
                                            {
                                                if (extraField.Revit_parameter?.Length > 0)
                                                {
                                                    Utilities.WriteOnParam(extraField.Revit_parameter, ele, "");
                                                }
                                            }
                                            catch (Exception) { }
                                        }
                                    }
                                }

                                // The code constants repeat those of the link path, so the clear
                                // follows the same code tests.
                                const int extraFieldLogic = 9;
                                int KeyNoteStarter = 1;
                                int KeyNoteStoper = 3;

                                // The Keynote is cleared under the same codes (1, 3, 5, 7, 9) that
                                // write it when linking.
                                if (Convert.ToInt32(quavovexOverwrite) == KeyNoteStarter || Convert.ToInt32(quavovexOverwrite) == KeyNoteStoper || Convert.ToInt32(quavovexOverwrite) == 5 || Convert.ToInt32(quavovexOverwrite) == 7 || Convert.ToInt32(quavovexOverwrite) == extraFieldLogic)
                                {
                                    // The Keynote is emptied, not restored to an earlier value.
                                    Utilities.WriteOnParam("Keynote", ele, "");
                                }

                                int CCSStarter = 2;
                                int CCSStop = 3;
                                int KeyValue = 4;
                                int KeyValue2 = 5;
                                const int BIMTypeCode = 8;
                                int CCIStarter = 6;
                                int CCIStop = 7;


                                // The type classification is cleared under the same codes (2–9)
                                // and the same substring matching as the link path.
                                if (Convert.ToInt32(quavovexOverwrite) == CCSStarter || Convert.ToInt32(quavovexOverwrite) == CCSStop || Convert.ToInt32(quavovexOverwrite) == KeyValue || Convert.ToInt32(quavovexOverwrite) == KeyValue2 || Convert.ToInt32(quavovexOverwrite) == CCIStarter || Convert.ToInt32(quavovexOverwrite) == CCIStop || Convert.ToInt32(quavovexOverwrite) == BIMTypeCode || Convert.ToInt32(quavovexOverwrite) == extraFieldLogic)
                                {
                                    // The four tests are independent, so one system name can clear
                                    // more than one classification.
                                    if (ClassificationSystem.IndexOf("ccs", StringComparison.CurrentCultureIgnoreCase) >= 0)
                                    {
                                        Utilities.SetCCSTypeClear(ele);
                                    }
                                    if (ClassificationSystem.IndexOf("bim7aa", StringComparison.CurrentCultureIgnoreCase) >= 0)
                                    {
                                        Utilities.SetBIM7AATypeClear(ele);
                                    }
                                    if (ClassificationSystem.IndexOf("cci", StringComparison.CurrentCultureIgnoreCase) >= 0)
                                    {
                                        Utilities.SetCCITypeClear(ele);
                                    }
                                    if (ClassificationSystem.IndexOf("bimtypecode", StringComparison.CurrentCultureIgnoreCase) >= 0)
                                    {
                                        Utilities.SetBIMTypeCodeClear(ele);
                                    }
                                }

                                // The clear path does not rename types, so a name set by automatic
                                // renaming stays after the clear.
                                if (elementType != null)
                                {
                                    if (CommandApplicationQuantityTakeoff.InstanceElements.Count > 0)
                                    {
                                        // Linked instances are cleared only for the same link type
                                        // settings that propagate the link to them.
                                        if (quavovexLinkType == "" || quavovexLinkType == "0")
                                        {
                                            // Each instance from the lookup for this type is
                                            // cleared, whether it was selected or not.
                                            foreach (Autodesk.Revit.DB.Element elinstance in CommandApplicationQuantityTakeoff.InstanceElements)
                                            {
                                                if (quavovexLinkType == "" || quavovexLinkType == "0" || quavovexLinkType == "2")
                                                {
                                                    Utilities.WriteOnParam("QUAVOVEX Component Instance Id", elinstance, "");
                                                }


                                                Utilities.WriteOnParam("QUAVOVEX Instance Classificationcode", elinstance, "");
                                                Utilities.WriteOnParam("QUAVOVEX Instance Measurement", elinstance, "");
                                                Utilities.WriteOnParam("QUAVOVEX Instance Tender", elinstance, "");
                                                Utilities.WriteOnParam("QUAVOVEX Instance Component Name", elinstance, "");
                                                // Instances also get the run's timestamp on clear.
                                                Utilities.WriteOnParam("QUAVOVEX Instance Date", elinstance, meta.Server_timestamp);
                                                Utilities.WriteOnParam("QUAVOVEX Instance Structure", elinstance, "");
                                                Utilities.WriteOnParam("QUAVOVEX Instance Structure Multi", elinstance, "");
                                                Utilities.WriteOnParam("QUAVOVEX Instance GWP", elinstance, "");
                                                if (quavovexIFCExportAs == "1")
                                                {
                                                    Utilities.WriteOnParam("IfcExportAs", elinstance, "");
                                                }
                                                Utilities.WriteOnParam("QUAVOVEX Instance Discipline", elinstance, "");
                                                Utilities.WriteOnParam("QUAVOVEX Instance Contract", elinstance, "");
                                                Utilities.WriteOnParam("QUAVOVEX Instance Doc Name", elinstance, "");
                                                Utilities.WriteOnParam("QUAVOVEX Instance Doc Link", elinstance, "");
                                    

                                                // Instance extra fields are cleared one by one, and
                                                // a failure on one field is ignored.
                                                if (!string.IsNullOrEmpty(component.Extra_fields.ToString()))
                                                {
                                                    if (component.Extra_fields.Count > 0)
                                                    {
                                                        foreach (RestService.Extra_Fields extraField in component.Extra_fields)
                                                        {
                                                            try
                                                            {
                                                                if (extraField.Revit_parameter?.Length > 0)
                                                                {
                                                                    Utilities.WriteOnParam(extraField.Revit_parameter, elinstance, "");
                                                                }
                                                            }
                                                            catch (Exception) { }
                                                        }
                                                    }
                                                }

                                                // The same ranges are used as when setting, so a
                                                // clear undoes exactly what the link wrote.
                                                if (Convert.ToInt32(quavovexOverwrite) >= (CCSStarter) && Convert.ToInt32(quavovexOverwrite) <= (CCSStop))
                                                {
                                                    Utilities.SetCCSInstanceClear(elinstance);
                                                }
                                                if (Convert.ToInt32(quavovexOverwrite) >= CCIStarter && Convert.ToInt32(quavovexOverwrite) <= (CCIStop))
                                                {
                                                    Utilities.SetCCIInstanceClear(elinstance);
                                                }
                                            }

                                        }
                                    }
                                }
                            }
                        }
                        
                        // As in the link path, none of the clear is kept unless this commit is
                        // reached.
                        Trans.Commit();
                    }
                    catch (Exception)
                    {
                        if (Trans.HasStarted())
                        {
                            Trans.RollBack();
                        }
                        // After a rollback, every value the clear wrote in this run is undone, so
                        // the elements keep the values they had before the run.
                        MessageBox.Show("Something went wrong resetting the parameters.\nPlease try again", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
            // This is reported as success even after a caught write failure, since the user has
            // already seen the error message.
            return Result.Succeeded;
        }
    }
}
