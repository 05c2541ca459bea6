/*
 * Runs the add-in's settings dialog inside Revit. It loads stored settings from the static
 * Application fields into the controls, lets the user log in with an API key and pick a project,
 * and writes changed settings back when Save is clicked. Load first disables every setting
 * control, then reads the saved key. When that key has 32 characters, Load builds a Rest client
 * and fills the project list, and matching the stored project id or choosing a project enables the
 * controls. Each Set* loader copies one stored value into its control and records that state in a
 * matching *Initialize field, and OkButton_Click writes back only the settings whose control
 * differs from that snapshot, persisting each through CommandApplicationAddParameter.AddOverride
 * on the active document. Two expander headers collapse or show their panels and resize the form,
 * and hidden Ctrl+Shift key combinations open extra server and beta dialogs.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Windows;
using RestService;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Document = Autodesk.Revit.DB.Document;

namespace DraveRio.RevitTools
{
    public partial class SettingsDisplay : System.Windows.Forms.Form
    {
        /// <summary>
        /// REST client built from a 32-character API key in SettingsDisplay_Load or
        /// ValidateAndSaveApikey. It stays null until then, and ShowProjects, CreateExtrafields and
        /// OkButton_Click read its projects and components lists.
        /// </summary>
        private Rest rest;
        /// <summary>
        /// Key taken from storage or from TB_API; only a value of exactly 32 characters is ever
        /// passed to Rest.
        /// </summary>
        string apiKey = string.Empty;
        /// <summary>
        /// Index in CB_Projects of the project matched in ShowProjects. Because the None entry sits
        /// at index 0, the loop counter that sets it equals the entry's position in the combo box.
        /// </summary>
        int SelectedProjectIndex = 0;
        /// <summary>
        /// Tag of the project chosen in CB_Projects, read at the start of OkButton_Click; the None
        /// entry gives "0" and an empty selection gives null.
        /// </summary>
        string ProjectID = string.Empty;
        /// <summary>
        /// Classification system of the selected project, set when a project is chosen or during
        /// save. OkButton_Click searches it case-insensitively for known system names to pick the
        /// override code.
        /// </summary>
        string Classification_system_name = string.Empty;
        /// <summary>
        /// Copy of the stored project id that ShowProjects compares against each combo entry's tag.
        /// </summary>
        string NBSPID;
        /// <summary>
        /// Override code from "0" to "9" computed in OkButton_Click from the keynote and
        /// classification boxes. ShowOverride declares a local of the same name, so only the save
        /// path writes this field.
        /// </summary>
        string QUAVOVEXOverride = string.Empty;
        /// <summary>
        /// These string fields receive the "0"/"1" flags, the view id and the link-type index that
        /// OkButton_Click writes back. The loader methods declare locals with the same names, which
        /// hide these fields while those methods run.
        /// </summary>
        string QUAVOVEXSyncSch = string.Empty;
        string QUAVOVEXSyncRooms = string.Empty;
        string QUAVOVEXSyncAreas = string.Empty;
        string QUAVOVEXRename = string.Empty;
        string QUAVOVEXSyncDesignOptions = string.Empty;
        string QUAVOVEX3DView = string.Empty;
        string NBSIFC = string.Empty;
        string QUAVOVEXLinkType = string.Empty;

        /// <summary>
        /// Nullable so it holds no value until OkButton_Click sees the prompt box changed. Its
        /// ToString then gives "True" or "False" for SaveDialogSettings.
        /// </summary>
        bool? QUAVOVEXPromptOnDuplicate = null;

        /// <summary>
        /// Project id matched at load. OkButton_Click stores a new project id and refreshes the
        /// ribbon only when the current selection differs from it.
        /// </summary>
        string CB_ProjectsInitialize = string.Empty;
        /// <summary>
        /// Stored override code captured at load, before ShowOverride sets the boxes. The save path
        /// compares the newly computed code to it to decide whether to write the code and mark the
        /// sync date dirty.
        /// </summary>
        string CB_OverrideInitialize = string.Empty;
        /// <summary>
        /// Check states recorded by the loaders at load time. Each save block compares its box
        /// against the matching flag and skips the write when nothing changed.
        /// </summary>
        bool cB_SyncSchedulesInitialize;
        bool cB_SyncRoomsInitialize;
        bool cB_SyncAreasInitialize;
        bool cB_RenameInitialize;
        bool cB_SyncDesignOptionsInitialize;
        bool cB_3dviewInitialize;
        /// <summary>
        /// Rename pattern shown at load. Different text in TB_rename at save triggers validation
        /// and a rewrite of the stored pattern.
        /// </summary>
        string TB_RenameInitialize;
        /// <summary>
        /// Bracketed field names allowed in the rename pattern, rebuilt by CreateExtrafields.
        /// BtAddRename_Click lists them in the picker, and OkButton_Click reports pattern fields
        /// that are not in this list.
        /// </summary>
        List<string> myextrafields;
        bool cB_SetIFCInitialize;
        /// <summary>
        /// Link type as the index string "0", "1" or "2", compared at save with
        /// cB_LinkType.SelectedIndex.ToString().
        /// </summary>
        string cB_SetLinkTypeInitialize;
        /// <summary>
        /// Saved prompt setting in lower case, so it can be compared directly with
        /// Checked.ToString().ToLower(), which gives "true" or "false".
        /// </summary>
        string cB_PromptOnDuplicateInitialize;


        /// <summary>
        /// Custom Windows Form for Settings of QUAVOVEX Nordic
        /// </summary>
        public SettingsDisplay()
        {
            // InitializeComponent must run first because InitializeExpanders reads the panels and
            // radio buttons it creates.
            InitializeComponent();
            // Collapses both settings panels and shrinks the form by their heights before the form
            // is shown.
            InitializeExpanders();
            // Help requests such as F1 go to OnHelpRequested, which swallows them.
            HelpRequested += new System.Windows.Forms.HelpEventHandler(OnHelpRequested);
        }
        /// <summary>
        /// No need to add helpbutton for further information
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void OnHelpRequested(object sender, HelpEventArgs e)
        {
            // Marking the event handled stops it from being passed on to parent controls, so the
            // help request has no further effect.
            e.Handled = true;
        }

        private void SettingsDisplay_Load(object sender, EventArgs e)
        {
            // Masking applies only when the box holds something other than the designer's
            // placeholder text. A saved key put in further down also turns masking on through
            // TB_API_TextChanged.
            TB_API.UseSystemPasswordChar = (TB_API.Text != "Enter API key here");
            // Every settings control starts disabled. ShowProjects or
            // CB_Projects_SelectedIndexChanged enable them once a real project is matched or
            // chosen.
            CB_Projects.Enabled = false;
            cB_keynoteserver.Enabled = false;
            LB_keynoteserver.Enabled = false;
            cB_OverrideClassification.Enabled = false;
            cB_SyncSchedules.Enabled = false;
            cB_SyncRooms.Enabled = false;
            cB_SyncAreas.Enabled = false;
            cB_Rename.Enabled = false;
            TB_rename.Enabled = false;
            btAddRename.Enabled = false;
            cB_SyncDesignOptions.Enabled = false;
            cB_3dview.Enabled = false;
            CB_3dviewlist.Enabled = false;
            cB_SetIFC.Enabled = false;
            cB_LinkType.Enabled = false;
            cB_PromtOnDuplicate.Enabled = false;            
            // Any failure in this block is swallowed and leaves the sync date box empty, for
            // example a null ActiveUIDocument when no model is open.
            try
            {
                // Both calls take the active document and run before the override value is copied,
                // so the snapshot below reads the field after them.
                CommandApplicationAddParameter.GetNBSPID(Application.m_UIApp.ActiveUIDocument.Document);
                CommandApplicationAddParameter.GetNBSO(Application.m_UIApp.ActiveUIDocument.Document);
                // Snapshot of the stored override code, taken before ShowOverride sets the two
                // boxes from it.
                CB_OverrideInitialize = Application.m_revit_nbsoverwrite;
                // Only a value longer than two characters is shown. "dirty" is the marker
                // SetBSDirty writes after an override change, so it is replaced by a prompt to run
                // a full sync.
                if (Application.m_revit_nbssyncmodeldate.Length > 2)
                {
                    if (Application.m_revit_nbssyncmodeldate == "dirty")
                    {
                       tBLatestsync.Text = "Please run full sync";
                    } else
                    {
                        tBLatestsync.Text = Application.m_revit_nbssyncmodeldate;
                    }
                    
                }
            }
            catch (Exception)
            {
                // Ignore
            }

            try
            {
                // A missing key or any storage failure is caught below and leaves the project list
                // empty and disabled.
                apiKey = Utilities.GetSavedApiKey();

                // The null-conditional length check accepts only keys of exactly 32 characters,
                // the same rule ValidateAndSaveApikey applies; a null key compares as false.
                if (apiKey?.Length == 32)
                {
                    TB_API.Text = apiKey;

                    try
                    {
                        // The client uses Application.BaseUrlDefault, which the hidden server
                        // dialog can change before Load runs again.
                        this.rest = new Rest(apiKey, Application.BaseUrlDefault);
                        // Fills CB_Projects and selects the stored project, which also enables the
                        // settings controls when that project is found.
                        ShowProjects();
                    }
                    catch (Exception)
                    {
                        // Ignore
                    }
                }
            }
            catch (Exception)
            {
                // Ignore
            }

            // ShowProjects runs earlier in this method, so by this point CB_Projects already holds
            // its selection. CreateExtrafields, which is called from SetQUAVOVEXRename, reads that
            // selection.
            ShowOverride();
            // Registers the parameter updater when it is not yet registered; it changes no
            // control.
            ShowReset();
            // Each of these loaders reads one stored value, sets its control and records the
            // snapshot used at save. In most of them an empty stored value is written back as "0"
            // and pushed to the document through AddOverride.
            SetQUAVOVEXSyncSch();
            SetQUAVOVEXSyncRooms();
            SetQUAVOVEXSyncAreas();
            SetQUAVOVEXRename();
            SetQUAVOVEXDesignOptions();
            SetQUAVOVEX3DView();
            SetNBSIFC();
            SetQUAVOVEXLinkType();
            // The prompt setting is read from the dialog settings store rather than from the
            // shared Application fields.
            SetQUAVOVEXPromptOnDuplicate();
        }

        private void SetQUAVOVEXPromptOnDuplicate()
        {
            // The stored value is lowered, so "False", as OkButton_Click saves it, matches "false"
            // below.
            string prompt = Utilities.GetSavedDialogSettings("PromtOnDuplicate").ToLower();
            cB_PromptOnDuplicateInitialize = prompt;

            // Only "false" unchecks the box. An empty or any other stored value leaves it checked,
            // so checked is the default.
            if (prompt == false.ToString().ToLower())
            {
                cB_PromtOnDuplicate.Checked = false;
            }
            else
            {
                cB_PromtOnDuplicate.Checked = true;
            }
        }

        private void SetNBSIFC()
        {
            // Stored IFC flag: "1" checks the box, "0" clears it, and an empty value is treated as
            // a first run.
            string NBSIFC = Application.m_revit_nbsifc;
            if (string.IsNullOrEmpty(NBSIFC))
            {
                // On a first run the flag is stored as "0" and pushed to the document, so the next
                // load takes the "0" branch.
                cB_SetIFC.Checked = false;
                cB_SetIFCInitialize = false;
                SetNBSIFC("0");
                cB_SetIFC.Checked = false;
                cB_SetIFCInitialize = false;
                try
                {
                    // A NullReferenceException, as with no active document, is ignored, and the
                    // value stays only in the shared field.
                    CommandApplicationAddParameter.AddOverride(Application.m_UIApp.ActiveUIDocument.Document);
                }
                catch (NullReferenceException)
                {
                    //ignore
                }
            }
            else if (NBSIFC == "0")
            {
                cB_SetIFC.Checked = false;
                cB_SetIFCInitialize = false;
            }
            else if (NBSIFC == "1")
            {
                cB_SetIFC.Checked = true;
                cB_SetIFCInitialize = true;
            }
        }

        private void SetQUAVOVEXLinkType()
        {
            // Stored link type index: "0", "1" and "2" select the matching entry of Type and
            // Instance, Type Only and Instance Only.
            string QUAVOVEXLinkType = Application.m_revit_nbslinktype;
            if (string.IsNullOrEmpty(QUAVOVEXLinkType))
            {
                // Empty stored value: index 0 is selected, and "0" is stored and written to the
                // document.
                cB_LinkType.SelectedIndex = 0;
                cB_SetLinkTypeInitialize = "0";
                SetQUAVOVEXLinkType("0");
                cB_LinkType.SelectedIndex = 0;
                cB_SetLinkTypeInitialize = "0";
                try
                {
                    CommandApplicationAddParameter.AddOverride(Application.m_UIApp.ActiveUIDocument.Document);
                }
                catch (NullReferenceException)
                {
                    //ignore
                }
            }
            else if (QUAVOVEXLinkType == "0")
            {
                cB_LinkType.SelectedIndex = 0;
                cB_SetLinkTypeInitialize = "0";
            }
            else if (QUAVOVEXLinkType == "1")
            {
                cB_LinkType.SelectedIndex = 1;
                cB_SetLinkTypeInitialize = "1";
            }
            else if (QUAVOVEXLinkType == "2")
            {
                cB_LinkType.SelectedIndex = 2;
                cB_SetLinkTypeInitialize = "2";
            } else
            {
                // Any other stored value is reset to "0" in the shared field only; no AddOverride
                // call is made on this path.
                cB_LinkType.SelectedIndex = 0;
                cB_SetLinkTypeInitialize = "0";
                SetQUAVOVEXLinkType("0");
            }
        }

        
        private void SetQUAVOVEX3DView()
        {
            // "0" means no specific view. A value longer than two characters is taken as a 3D view
            // element id.
            string QUAVOVEX3DView = Application.m_revit_quavovex3dview;
            if (string.IsNullOrEmpty(QUAVOVEX3DView))
            {
                cB_3dview.Checked = false;
                cB_3dviewInitialize = false;
                // First run: "0" is stored, and the view list is kept disabled.
                SetBS3DView("0");
                cB_3dview.Checked = false;
                cB_3dviewInitialize = false;
                CB_3dviewlist.Enabled = false;
                try
                {
                    CommandApplicationAddParameter.AddOverride(Application.m_UIApp.ActiveUIDocument.Document);
                }
                catch (NullReferenceException)
                {
                    //ignore
                }
            }
            else if (QUAVOVEX3DView == "0")
            {
                cB_3dview.Checked = false;
                cB_3dviewInitialize = false;
                CB_3dviewlist.Enabled = false;
            }
            else if (QUAVOVEX3DView?.Length>2)
            {
                cB_3dview.Checked = true;
                cB_3dviewInitialize = true;
                // Loads the 3D views and selects the one whose id matches the stored value.
                Show3DViewList(Application.m_UIApp.ActiveUIDocument.Document); 
                CB_3dviewlist.Enabled = true;
            }
        }

        private void SetQUAVOVEXDesignOptions()
        {            
            // An empty stored value is stored as "0" and written to the document. Because the
            // local stays empty, the two checks below then match nothing and the box stays
            // cleared.
            string QUAVOVEXSyncDesignOptions = Application.m_revit_nbsdesignoptions;
            if (string.IsNullOrEmpty(QUAVOVEXSyncDesignOptions))
            {
                cB_SyncDesignOptions.Checked = false;
                cB_SyncDesignOptionsInitialize= false;
                SetBSDesignOptions("0");
                try
                {
                    CommandApplicationAddParameter.AddOverride(Application.m_UIApp.ActiveUIDocument.Document);
                }
                catch (NullReferenceException)
                {
                    //ignore
                }
            }
            if (QUAVOVEXSyncDesignOptions == "0")
            {
                cB_SyncDesignOptions.Checked = false;
                cB_SyncDesignOptionsInitialize = false;
            }
            if (QUAVOVEXSyncDesignOptions == "1")
            {
                cB_SyncDesignOptions.Checked = true;
                cB_SyncDesignOptionsInitialize = true;
            }
        }


        private void ShowProjects()
        {
            // Only NullReferenceException is caught here. Other exceptions reach the caller, and
            // both callers wrap this call in a catch of their own.
            try
            {
                // Asks the service for the current user's projects; the result is read afterwards
                // from rest.projects.
                rest.GetProjects();
                // The list is rebuilt from scratch each time, for instance after a new key is
                // accepted.
                CB_Projects.Items.Clear();

                if (rest?.projects?.Count != 0)
                {
                    CB_Projects.Enabled = true;
                    CB_Projects.Text = "Select a project";
                    // A None entry with tag "0" is placed at index 0. Selecting index 0 raises
                    // SelectedIndexChanged, whose handler ignores index 0.
                    CB_Projects.Items.Insert(0, new Utilities.ComboBoxItem("None", "0"));
                    CB_Projects.SelectedIndex = 0;
                    Classification_system_name = "";
                }
                else
                {
                    // With no projects only the None entry is shown, and the user is told to check
                    // online.
                    CB_Projects.Items.Clear();
                    CB_Projects.Text = "No projects available for current user";
                    CB_Projects.Items.Add(new Utilities.ComboBoxItem("None", "0"));
                    CB_Projects.SelectedIndex = 0;
                    Classification_system_name = "";
                    System.Windows.MessageBox.Show("No project(s) found please check online", "No project(s) ");
                }

                // Projects are listed by name, and only those whose Active flag is "1" are added.
                // A stored project that is inactive is reported and left out.
                foreach (Project_v2 item in rest.projects.OrderBy(p => p.Project_name))
                {
                    if (!string.Equals(item?.Active, "1", StringComparison.OrdinalIgnoreCase))
                    {
                        if (item.Id == Application.m_revit_nbspid)
                        {
                            System.Windows.MessageBox.Show("The selected project is no longer active \nin QUAVOVEX Nordic.", "Information", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                        }
                        continue;
                    }
                    CB_Projects.Items.Add(new Utilities.ComboBoxItem(item.Project_name, item.Id));
                }
                NBSPID = Application.m_revit_nbspid;

                var counted = 0;
                var i = 0;

                // The lookup runs only when a project id is stored. With none stored, the None
                // entry stays selected and the controls stay disabled.
                if (NBSPID?.Length >= 1)
                {
                    // i counts entries from the None entry, so it ends as the selected index.
                    // Example: entries None, A (12) and B (40) with stored id "40" give i = 2 and
                    // select B.
                    foreach (Utilities.ComboBoxItem item in CB_Projects.Items)
                    {
                        if (item.tag == NBSPID)
                        {
                            counted++;
                            CB_ProjectsInitialize = item.tag;
                            // Changing the selection raises CB_Projects_SelectedIndexChanged. That
                            // handler sets Classification_system_name from the project and enables
                            // the controls, including the design options box that the block below
                            // leaves out.
                            CB_Projects.SelectedItem = item;
                            SelectedProjectIndex = i;
                            break;
                        }
                        i++;
                    }

                    // Did not find a match in backend DB
                    if (counted == 0)
                    {
                        // No entry matched the stored id, so the combo box is locked and the user
                        // is informed.
                        CB_Projects.Text = "The current project id did not match the ones available for the current user";
                        CB_Projects.Enabled = false;
                        System.Windows.MessageBox.Show("The current project id do not match\nthe ones available in QUAVOVEX Nordic.", "Information", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                    }
                }
                if (counted > 0)
                {
                    // Enables the settings once the stored project was found in the list.
                    groupBox2.Enabled = true;
                    cB_keynoteserver.Enabled = true;
                    LB_keynoteserver.Enabled = true;
                    cB_OverrideClassification.Enabled = true;
                    cB_SyncSchedules.Enabled = true;
                    cB_SyncRooms.Enabled = true;
                    cB_SyncAreas.Enabled = true;
                    cB_Rename.Enabled = true;
                    cB_3dview.Enabled = true;
                    cB_SetIFC.Enabled = true;
                    cB_LinkType.Enabled = true;
                    cB_PromtOnDuplicate.Enabled = true;
                }
            }
            catch (NullReferenceException)
            {
                // Ignore
            }
        }

        private void Show3DViewList( Document doc)
        {
            // Becomes true when the stored view id is found among the listed views.
            var hasCurrentViewID = false;
            try
            {
                // Collects the document's non-template 3D views that support temporary visibility
                // modes, sorted by name.
                var viewFilteredList = new FilteredElementCollector(doc)
                    .WhereElementIsNotElementType()
                    .OfClass(typeof(Autodesk.Revit.DB.View))
                    .Cast<Autodesk.Revit.DB.View>()
                    .Where(v1 => !v1.IsTemplate && v1.CanUseTemporaryVisibilityModes() && v1.ViewType == ViewType.ThreeD)
                    .OrderBy(v => v.Name)
                    .ToList();

                CB_3dviewlist.Items.Clear();
                // With no views the list shows only a None entry.
                if (!viewFilteredList.Any())
                {
                    CB_3dviewlist.Items.Clear();
                    CB_3dviewlist.Text = "No 3d views found";
                    CB_3dviewlist.Items.Add(new Utilities.ComboBoxItem("None", "0"));
                    CB_3dviewlist.SelectedIndex = 0;
                }
                else
                {
                    CB_3dviewlist.Text = "Select a 3d view";
                    // Otherwise a None entry with tag "0" goes at index 0, which is why a match
                    // below selects i + 1.
                    CB_3dviewlist.Items.Insert(0, new Utilities.ComboBoxItem("None", "0"));
                    CB_3dviewlist.SelectedIndex = 0;
                }

                for (var i = 0; i < viewFilteredList.Count(); i++)
                {
                    // Each entry's tag is the view's element id value as a string, the same form
                    // stored in m_revit_quavovex3dview. Example: if the stored id matches the
                    // second view in the sorted list (i = 1), index 2 is selected.
                    CB_3dviewlist.Items.Add(new Utilities.ComboBoxItem(viewFilteredList.ElementAt(i).Name, viewFilteredList.ElementAt(i).Id.Value.ToString()));
                    if (Application.m_revit_quavovex3dview?.Length > 2 && viewFilteredList.ElementAt(i).Id.Value.ToString() == Application.m_revit_quavovex3dview)
                    {
                        hasCurrentViewID = true;
                        CB_3dviewlist.SelectedIndex = i + 1; // We added 1 in the start
                    }
                }

                // A stored id that no listed view has is reset to "0" in the shared field, and the
                // user is asked to choose again.
                if (!hasCurrentViewID && Application.m_revit_quavovex3dview?.Length > 2)
                {
                    this.SetBS3DView("0");
                    System.Windows.MessageBox.Show("The selected 3d view was not found.\nPlease select a new one.", "Information", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                }
            }
            catch (NullReferenceException)
            {
                // Ignore
            }
        }


        private void ShowOverride()
        {
            // Override codes map to the two boxes: "0" is neither, "1" is keynote only, "2", "4",
            // "6" and "8" are classification only, and "3", "5", "7" and "9" are both. The code
            // also carries the classification system picked at save.
            string QUAVOVEXOverride = Application.m_revit_nbsoverwrite;
            if (string.IsNullOrEmpty(QUAVOVEXOverride) || QUAVOVEXOverride.Length == 0)
            {
                // An empty code clears both boxes; a code outside 0–9 leaves them unchanged.
                cB_keynoteserver.Checked = false;
                cB_OverrideClassification.Checked = false;
            }
            else if (!string.IsNullOrEmpty(QUAVOVEXOverride))
            {
                if (QUAVOVEXOverride == "0")
                {
                    cB_keynoteserver.Checked = false;
                    cB_OverrideClassification.Checked = false;
                }

                if (QUAVOVEXOverride == "1")
                {
                    cB_keynoteserver.Checked = true;
                    cB_OverrideClassification.Checked = false;
                }

                if (QUAVOVEXOverride == "2")
                {
                    cB_keynoteserver.Checked = false;
                    cB_OverrideClassification.Checked = true;
                }

                if (QUAVOVEXOverride == "3")
                {
                    cB_keynoteserver.Checked = true;
                    cB_OverrideClassification.Checked = true;
                }

                if (QUAVOVEXOverride == "4")
                {
                    cB_keynoteserver.Checked = false;
                    cB_OverrideClassification.Checked = true;
                }

                if (QUAVOVEXOverride == "5")
                {
                    cB_keynoteserver.Checked = true;
                    cB_OverrideClassification.Checked = true;
                }

                if (QUAVOVEXOverride == "6")
                {
                    cB_keynoteserver.Checked = false;
                    cB_OverrideClassification.Checked = true;
                }

                if (QUAVOVEXOverride == "7")
                {
                    cB_keynoteserver.Checked = true;
                    cB_OverrideClassification.Checked = true;
                }

                if (QUAVOVEXOverride == "8")
                {
                    cB_keynoteserver.Checked = false;
                    cB_OverrideClassification.Checked = true;
                }

                if (QUAVOVEXOverride == "9")
                {
                    cB_keynoteserver.Checked = true;
                    cB_OverrideClassification.Checked = true;
                }
            }
        }

        private void ShowReset()
        {
            try
            {
                CommandApplicationClearParameter.IsUpdaterRegistered();
                // dont add a trigger if it is added to QUAVOVEX Nordic (QUAVOVEX_Parameter_Resetter == true)
                // If we do not check for "QUAVOVEX_Parameter_Resetter" we will get a warning that it is not possible to add a modify for the element created by another application
                if (!Application.m_revit_nbsreset_IsUpdaterRegistered)
                {
                    // Registration comes before the trigger is added, and both run only when the
                    // flag shows that no updater is registered.
                    CommandApplicationClearParameter.RegisterUpdater();
                    CommandApplicationClearParameter.Addtrigger();
                }
            }
            catch (NullReferenceException)
            {
                // A NullReferenceException is reported to the user; any other exception is
                // swallowed.
                System.Windows.MessageBox.Show("Can't save QUAVOVEX Nordic duplicate settings.", "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
            catch (Exception)
            {
                // We want to catch any error
            }
        }

        private void SetQUAVOVEXSyncSch()
        {
            // Same pattern as the other loaders: an empty stored value is stored as "0" and
            // written to the document, "0" clears the box, and "1" checks it.
            string QUAVOVEXSyncSch = Application.m_revit_nbssyncschedules;
            if (string.IsNullOrEmpty(QUAVOVEXSyncSch))
            {
                cB_SyncSchedules.Checked = false;
                cB_SyncSchedulesInitialize = false;
                SetBSSyncSch("0");

                try
                {
                    CommandApplicationAddParameter.AddOverride(Application.m_UIApp.ActiveUIDocument.Document);
                }
                catch (NullReferenceException)
                {

                    //ignore
                }
            }

            if (QUAVOVEXSyncSch == "0")
            {
                cB_SyncSchedules.Checked = false;
                cB_SyncSchedulesInitialize = false;
            }
            if (QUAVOVEXSyncSch == "1")
            {
                cB_SyncSchedules.Checked = true;
                cB_SyncSchedulesInitialize = true;
            }

        }


        private void SetQUAVOVEXSyncRooms()
        {
            // Stored flag for exporting rooms, spaces, zones, areas and masses; "1" checks the
            // box, while "0" or an empty value clears it.
            string QUAVOVEXSyncRooms = Application.m_revit_nbssyncrooms;
            if (string.IsNullOrEmpty(QUAVOVEXSyncRooms))
            {
                cB_SyncRooms.Checked = false;
                cB_SyncRoomsInitialize = false;
                // A first run writes "0" so that later loads find a stored value.
                SetBSSyncRooms("0");

                try
                {
                    CommandApplicationAddParameter.AddOverride(Application.m_UIApp.ActiveUIDocument.Document);
                }
                catch (NullReferenceException)
                {

                    //ignore
                }
            }

            if (QUAVOVEXSyncRooms == "0")
            {
                cB_SyncRooms.Checked = false;
                cB_SyncRoomsInitialize = false;
            }
            if (QUAVOVEXSyncRooms == "1")
            {
                cB_SyncRooms.Checked = true;
                cB_SyncRoomsInitialize = true;
            }
        }

        private void SetQUAVOVEXSyncAreas()
        {
            // Setting Checked while loading does not show the gross area message, because that
            // handler is attached only in SettingsDisplay_Shown.
            string QUAVOVEXSyncAreas = Application.m_revit_nbssyncareas;
            if (string.IsNullOrEmpty(QUAVOVEXSyncAreas))
            {
                cB_SyncAreas.Checked = false;
                cB_SyncAreasInitialize = false;
                SetBSSyncAreas("0");

                try
                {
                    CommandApplicationAddParameter.AddOverride(Application.m_UIApp.ActiveUIDocument.Document);
                }
                catch (NullReferenceException)
                {

                    //ignore
                }
            }

            if (QUAVOVEXSyncAreas == "0")
            {
                cB_SyncAreas.Checked = false;
                cB_SyncAreasInitialize = false;
            }
            if (QUAVOVEXSyncAreas == "1")
            {
                cB_SyncAreas.Checked = true;
                cB_SyncAreasInitialize = true;
            }
        }


        private void SetQUAVOVEXRename()
        {
            // Stored rename flag; the pattern text is read separately below.
            string QUAVOVEXRename = Application.m_revit_nbsrename;
            CreateExtrafields();

            if (string.IsNullOrEmpty(QUAVOVEXRename))
            {
                cB_Rename.Checked = false;
                cB_RenameInitialize = false;
                SetBSRename("0");

                try
                {
                    CommandApplicationAddParameter.AddOverride(Application.m_UIApp.ActiveUIDocument.Document);
                }
                catch (NullReferenceException)
                {

                    //ignore
                }
            }

            if (QUAVOVEXRename == "0")
            {
                cB_Rename.Checked = false;
                cB_RenameInitialize = false;
            }
            if (QUAVOVEXRename == "1")
            {
                cB_Rename.Checked = true;
                cB_RenameInitialize = true;
            }

            // An empty stored pattern falls back to the default pattern: classification code and
            // component name separated by a space.
            string QUAVOVEXRenameFinalName = Application.m_revit_nbsrenamefinalname;
            if (QUAVOVEXRenameFinalName?.Length < 1)
            {
                TB_rename.Text = "[QUAVOVEX Classificationcode] [QUAVOVEX Component Name]";
                TB_RenameInitialize = "[QUAVOVEX Classificationcode] [QUAVOVEX Component Name]";
            }
            else
            {
                TB_rename.Text = Application.m_revit_nbsrenamefinalname;
                TB_RenameInitialize = Application.m_revit_nbsrenamefinalname;
            }
        }

        private void CreateExtrafields()
        {
            // Rebuilt on every call so that fields from a previously selected project do not
            // remain.
            myextrafields = new List<string>();
            myextrafields.Clear();

            // Fixed parameter names that are always accepted in the rename pattern. Each is stored
            // wrapped in square brackets to match the pattern syntax.
            List<string> defaultrevitproperties = new List<string>()
            {
            "QUAVOVEX Measurement",
            "QUAVOVEX Tag",
            "QUAVOVEX Contract",
            "QUAVOVEX Discipline",
            "QUAVOVEX Tender",
            "QUAVOVEX GWP",
            "QUAVOVEX Project Id",
            "QUAVOVEX Component Type Id",
            "QUAVOVEX Project Date",
            "QUAVOVEX Classificationcode",
            "QUAVOVEX Doc Name",
            "QUAVOVEX Doc Link",
            "QUAVOVEX Component Name",
            "QUAVOVEX Date",
            "QUAVOVEX Structure",
            "QUAVOVEX Structure Multi"
            };
            foreach (var item in defaultrevitproperties)
            {
                myextrafields.Add($"[{item}]");
            }
            // Keys of the default parameter set from Utilities are added in the same bracketed
            // form.
            foreach (var item in Utilities.GetQUAVOVEXDefaultParameters())
            {
                myextrafields.Add($"[{item.Key}]");
            }

            var projectid = ((Utilities.ComboBoxItem)CB_Projects.SelectedItem)?.tag ;
            // Project-specific fields are added only for a real project; "0" is the None entry.
            if  (projectid?.Length > 0 && projectid != "0")
            {
                // Loads the project's components. Their extra fields that apply to every
                // classification code and name a Revit parameter are added, skipping names already
                // present.
                rest?.GetComponents(projectid);
                if (rest?.components_v2?.Components?.Count > 0)
                {
                    foreach (var item in rest.components_v2.Components)
                    {
                        foreach (var fields in item.Extra_fields)
                        {
                            if (fields.Applies_to_all_classificationcodes == 1 && fields != null && fields.Revit_parameter?.Length > 0 && !myextrafields.Contains($"[{fields?.Revit_parameter}]"))
                            {  
                                myextrafields.Add($"[{fields?.Revit_parameter}]");
                            }
                        }
                    }
                }
                // Parameters of the document's Project Information are added too, except a fixed
                // set of built-in names. Example: a parameter named Client Name becomes "[Client
                // Name]".
                if (Application.m_UIApp.ActiveUIDocument.Document.ProjectInformation?.Parameters?.Size > 0)
                {
                    List<string> ProjectInfoRvtDefaultCheck = new List<string>() { $"[{"Category"}]", $"[{"Design Option"}]", $"[{"Energy Settings"}]", $"[{"Family Name"}]", $"[{"Route Analysis Settings"}]", $"[{"Type Name"}]" };

                    foreach (Autodesk.Revit.DB.Parameter item in Application.m_UIApp.ActiveUIDocument.Document.ProjectInformation?.Parameters)
                    {
                        // The definition is cast to InternalDefinition to read its name, and the
                        // same bracketed form is used for the duplicate check.
                        string parameterName = $"[{(item.Definition as InternalDefinition).Name}]";

                        if (!myextrafields.Contains(parameterName) && !ProjectInfoRvtDefaultCheck.Contains(parameterName))
                        {
                            myextrafields.Add(parameterName);
                        }
                    }
                }
            }
        }

        private void LinkLabel_ForgotPassword_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Marks the link as visited so it is drawn in the visited colour.
            linkLabel_ForgotPassword.LinkVisited = true;

            // Navigate to a URL.
            System.Diagnostics.ProcessStartInfo sInfo = new System.Diagnostics.ProcessStartInfo("https://portal.example/users/api")
            {
                UseShellExecute = true
            };

            // UseShellExecute makes the shell open the address with its default handler instead of
            // trying to run it as a program.
            System.Diagnostics.Process.Start(sInfo);
        }

        private void TB_API_Click(object sender, EventArgs e)
        {
            // Clears the placeholder text so the user types into an empty box.
            if (TB_API.Text == "Enter API key here")
            {
                TB_API.Text = string.Empty;
            }

        }

        private void SetBSProjectId(string ProjectID)
        {
            // These setters only assign the shared static Application fields. Writing the values
            // into the document is a separate AddOverride or AddNBSpid call made by the callers.
            Application.m_revit_nbspid = ProjectID;
        }
        private void SetBSOverride(string QUAVOVEXOverride)
        {
            Application.m_revit_nbsoverwrite = QUAVOVEXOverride;
        }

        private void SetBSSyncSch( string QUAVOVEXSyncSch)
        {
            Application.m_revit_nbssyncschedules = QUAVOVEXSyncSch;
        }

        private void SetBSSyncRooms(string QUAVOVEXSyncRooms)
        {
            Application.m_revit_nbssyncrooms = QUAVOVEXSyncRooms;
        }

        private void SetBSRename(string QUAVOVEXRename)
        {
            Application.m_revit_nbsrename = QUAVOVEXRename;
        }

        private void SetBSDirty()
        {
            // "dirty" is the marker that SettingsDisplay_Load turns into a prompt to run a full
            // sync.
            Application.m_revit_nbssyncmodeldate = "dirty";
        }

        private void SetBSRenameFinalName(string QUAVOVEXRenameFinalName)
        {
            Application.m_revit_nbsrenamefinalname = QUAVOVEXRenameFinalName;
        }

        private void SetBSSyncAreas(string QUAVOVEXSyncAreas)
        {
            Application.m_revit_nbssyncareas = QUAVOVEXSyncAreas;
        }

        private void SetBSDesignOptions(string QUAVOVEXSyncDesignOptions)
        {
            Application.m_revit_nbsdesignoptions = QUAVOVEXSyncDesignOptions;
        }

        private void SetBS3DView(string QUAVOVEX3DView)
        {
            Application.m_revit_quavovex3dview = QUAVOVEX3DView;
        }

        private void SetNBSIFC(string NBSIFC)
        {
            Application.m_revit_nbsifc = NBSIFC;
        }
        
        private void SetQUAVOVEXLinkType(string QUAVOVEXLinkType)
        {
            Application.m_revit_nbslinktype = QUAVOVEXLinkType;
        }
        
        private void CloseButton_Click(object sender, EventArgs e)
        {
            // Returns Cancel to the caller of ShowDialog; no setting is written.
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        private static void RemoveUpdater()
        {
            // dont remove the trigger if it is added to QUAVOVEX Nordic
            try
            {
                if (!Application.m_revit_nbsreset_IsUpdaterRegistered)
                {
                    if (Application.m_revit_nbsreset_IsUpdaterRegistered)
                    {
                    }
                }
            }
            catch (Exception)
            {
                // We want to catch any error
            }
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // sb gathers errors and decides between the error box and the success box at the end.
            // sb_message and sb_messageclassification gather notices that are shown in separate
            // help-linked boxes.
            StringBuilder sb = new StringBuilder();
            StringBuilder sb_messageProjectStandards = new StringBuilder();
            StringBuilder sb_message = new StringBuilder();
            StringBuilder sb_messageclassification = new StringBuilder();
            StringBuilder sb_info = new StringBuilder();

            try
            {
                // Tag of the chosen entry: null when nothing is selected, "0" for None.
                ProjectID = ((Utilities.ComboBoxItem)CB_Projects.SelectedItem)?.tag;
            }
            catch (Exception)
            {
            }

            if (!(string.IsNullOrEmpty(ProjectID) && string.IsNullOrEmpty(ProjectID)) || ProjectID != "0")
            {
                try
                {
                    // The project id is written only when the selection differs from the one
                    // matched at load.
                    if (CB_ProjectsInitialize != ProjectID)
                    {
                        SetBSProjectId(ProjectID);
                        try
                        {
                            // Writes the project id into the active document. A
                            // NullReferenceException, as with no active document, becomes an error
                            // message.
                            CommandApplicationAddParameter.AddNBSpid(Application.m_UIApp.ActiveUIDocument.Document);
                        }
                        catch (NullReferenceException)
                        {
                            sb.AppendLine("Can't save QUAVOVEX Nordic project id.");
                            //ignore
                        }
                        if (!string.IsNullOrEmpty(Application.m_revit_nbspid))
                        {
                            sb_info.AppendLine("Your QUAVOVEX Nordic project id was saved.");

                            // The ribbon is reached through the AdWindows ComponentManager, and
                            // panels and items are looked up by their ids.
                            RibbonControl ribbon = ComponentManager.Ribbon;

                            List<string> controlsStartsWith = new List<string>() {
                                "CustomCtrl_%QUAVOVEX Nordic%Sync",
                                "CustomCtrl_%QUAVOVEX Nordic%Connect Elements",
                                "CustomCtrl_%QUAVOVEX Nordic%Import/Export",
                                "CustomCtrl_%QUAVOVEX Nordic%Add Filters",
                                "CustomCtrl_%QUAVOVEX Nordic%Connect ElementsModify"};
                            foreach (var control in controlsStartsWith)
                            {
                                Autodesk.Windows.RibbonPanel panel = ribbon.FindPanel(control, false);
                                // Panels are enabled only when the stored id converts to a
                                // positive number; a non-numeric id makes Convert.ToInt32 throw,
                                // and the outer catch then skips the remaining project steps.
                                // Example: choosing None stores "0", so every listed panel is
                                // disabled.
                                if (Convert.ToInt32(Application.m_revit_nbspid) > 0)
                                {
                                        panel.IsEnabled = ProjectID?.Length > 0;
                                }
                                else
                                {
                                    panel.IsEnabled = false;
                                }
                            }


                            List<string> controlsFindItem = new List<string>() {
                                "CustomCtrl_%CustomCtrl_%QUAVOVEX Nordic%More%ButtonNameProjectLink",
                                "CustomCtrl_%CustomCtrl_%QUAVOVEX Nordic%More%SecondarySettings",
                                "CustomCtrl_%CustomCtrl_%CustomCtrl_%QUAVOVEX Nordic%More%SecondarySettings%ButtonNameSettings",
                                "CustomCtrl_%CustomCtrl_%CustomCtrl_%QUAVOVEX Nordic%More%SecondarySettings%ButtonNameSettingsManageParameters"
                                }; 

                            foreach (var control in controlsFindItem)
                            {
                                // Items are found by id, nested items included. All four are
                                // enabled for any non-empty id, while the two secondary settings
                                // entries are also hidden when the id is "0".
                                Autodesk.Windows.RibbonItem item = ribbon.FindItem(control, false, true);
                                if (Convert.ToInt32(Application.m_revit_nbspid) >= 0)
                                {
                                        if (control.Contains("CustomCtrl_%CustomCtrl_%CustomCtrl_%QUAVOVEX Nordic%More%SecondarySettings%ButtonNameSettings")  || 
                                            control.Contains("CustomCtrl_%CustomCtrl_%QUAVOVEX Nordic%More%SecondarySettings"))
                                        {
                                            item.IsVisible = ProjectID?.Length > 0;
                                            if (ProjectID == "0")
                                            {
                                                item.IsVisible = false;
                                            }
                                        }
                                        item.IsEnabled = ProjectID?.Length > 0;
                                }
                                else
                                {
                                    item.IsEnabled = false;
                                }

                            }


                            List<string> loadMainSettings = new List<string>() {
                                "CustomCtrl_%CustomCtrl_%QUAVOVEX Nordic%More%ButtonNameMainSettings" };

                            // The main settings entry works the other way round: it is hidden and
                            // disabled for a real project, and shown and enabled when none is
                            // chosen.
                            foreach (var control in loadMainSettings)
                            {
                                Autodesk.Windows.RibbonItem item = ribbon.FindItem(control, false, true);
                                if (item != null)
                                {
                                    if (ProjectID?.Length > 0 && Convert.ToInt32(ProjectID) > 0)
                                    {
                                        item.IsVisible = false;
                                        item.IsEnabled = false;
                                    }
                                    else
                                    {
                                        item.IsVisible = true;
                                        item.IsEnabled = true;
                                    }
                                }
                            }
                        }
                        
                    }

                    // The keynote reload button is updated when the stored override code differs
                    // from QUAVOVEXOverride as it stands here, before the new code is computed
                    // further down.
                    if (CB_OverrideInitialize != QUAVOVEXOverride)
                    {
                        List<string> controlsFindItem = new List<string>() {
                            "CustomCtrl_%CustomCtrl_%QUAVOVEX Nordic%Import/Export%ButtonNameReloadKeynote"
                        };

                        RibbonControl ribbon = ComponentManager.Ribbon;
                        foreach (var control in controlsFindItem)
                        {
                            Autodesk.Windows.RibbonItem item = ribbon.FindItem(control, false, true);
                            if (item != null)
                            {
                                // For a real project the button is enabled only while the keynote
                                // box is checked; in every case it stays visible.
                                if (ProjectID?.Length > 0 && Convert.ToInt32(ProjectID) > 0)
                                {
                                    if (this.cB_keynoteserver.Checked)
                                    {
                                        item.IsVisible = true;
                                        item.IsEnabled = true;
                                    }
                                    else
                                    {
                                        item.IsVisible = true;
                                        item.IsEnabled = false;
                                    }
                                }
                                else
                                {
                                    item.IsVisible = true;
                                    item.IsEnabled = false;
                                }
                            }
                        }
                    }

                    if (this.rest?.projects?.Count > 0)
                    {
                        try
                        {
                            // First throws when no project has the chosen id. The outer catch then
                            // ignores it, and Classification_system_name keeps its earlier value.
                            Project_v2 project = rest.projects.First(item => item.Id == ProjectID);
                            Classification_system_name = project.Classification_system_name;
                        }
                        catch (NullReferenceException)
                        {
                            sb.AppendLine("Can't save QUAVOVEX Nordic Classification_system_name");
                            //ignore
                        }
                    }

                }
                catch (Exception)
                {
                    //ignore
                }
            }

            // Sync schedules
            if (!(cB_SyncSchedulesInitialize == cB_SyncSchedules.Checked))
            {
                // Each sync block writes only when the box differs from its load snapshot: "1" for
                // checked and "0" otherwise, after which AddOverride stores the value in the
                // document.
                if (cB_SyncSchedules.Checked)
                {
                    QUAVOVEXSyncSch = "1";
                }
                else
                {
                    QUAVOVEXSyncSch = "0";
                }

                SetBSSyncSch(QUAVOVEXSyncSch);
                try
                {
                    CommandApplicationAddParameter.AddOverride(Application.m_UIApp.ActiveUIDocument.Document);
                }
                catch (NullReferenceException)
                {
                    // A failed document write is collected in sb and reported in the error box at
                    // the end.
                    sb.AppendLine("Can't save QUAVOVEX Nordic schedule settings.");
                    //ignore
                }
                if (!string.IsNullOrEmpty(Application.m_revit_nbssyncschedules)) sb_info.AppendLine("Your QUAVOVEX Nordic schedule settings were saved.");
            }

            // Sync Rooms
            if (!(cB_SyncRoomsInitialize == cB_SyncRooms.Checked))
            {
                if (this.cB_SyncRooms.Checked)
                {
                    QUAVOVEXSyncRooms = "1";
                }
                else
                {
                    QUAVOVEXSyncRooms = "0";
                }

                // The shared field is updated before AddOverride is called, the same order every
                // save block keeps.
                SetBSSyncRooms(QUAVOVEXSyncRooms);
                try
                {
                    CommandApplicationAddParameter.AddOverride(Application.m_UIApp.ActiveUIDocument.Document);
                }
                catch (NullReferenceException)
                {
                    sb.AppendLine("Can't save QUAVOVEX Nordic quantities (rooms) settings.");
                    //ignore
                }
                if (!string.IsNullOrEmpty(Application.m_revit_nbssyncrooms)) sb_info.AppendLine("Your QUAVOVEX Nordic quantities (rooms) settings were saved.");
            }

            // Sync Areas
            if (!(cB_SyncAreasInitialize == cB_SyncAreas.Checked))
            {
                if (this.cB_SyncAreas.Checked)
                {
                    QUAVOVEXSyncAreas = "1";
                }
                else
                {
                    QUAVOVEXSyncAreas = "0";
                }

                SetBSSyncAreas(QUAVOVEXSyncAreas);
               
                try
                {
                    CommandApplicationAddParameter.AddOverride(Application.m_UIApp.ActiveUIDocument.Document);
                }
                catch (NullReferenceException)
                {

                    sb.AppendLine("Can't save QUAVOVEX Nordic sync. areas settings.");
                    //ignore
                }
                if (!string.IsNullOrEmpty(Application.m_revit_nbssyncareas)) sb_info.AppendLine("Your QUAVOVEX Nordic quantities (area) settings were saved.");
            }

            // Sync Design Options
            if (!(cB_SyncDesignOptionsInitialize == cB_SyncDesignOptions.Checked))
            {
                // Same rule as the blocks above, written as a conditional expression.
                QUAVOVEXSyncDesignOptions = cB_SyncDesignOptions.Checked ? "1" : "0";
                SetBSDesignOptions(QUAVOVEXSyncDesignOptions);

                try
                {
                    CommandApplicationAddParameter.AddOverride(Application.m_UIApp.ActiveUIDocument.Document);
                }
                catch (NullReferenceException)
                {
                    sb.AppendLine("Can't save QUAVOVEX Nordic sync. design options settings.");
                    //ignore
                }
                if (!string.IsNullOrEmpty(Application.m_revit_nbsdesignoptions)) sb_info.AppendLine("Your QUAVOVEX Nordic quantities design options settings were saved.");
            }
            
            // SetIFCExportAs
            if (!(cB_SetIFCInitialize == cB_SetIFC.Checked))
            {
                // The IFC flag uses the same "1"/"0" encoding as the sync flags.
                if (this.cB_SetIFC.Checked)
                {
                    NBSIFC = "1";
                }
                else
                {
                    NBSIFC = "0";
                }

                SetNBSIFC(NBSIFC);

                try
                {
                    CommandApplicationAddParameter.AddOverride(Application.m_UIApp.ActiveUIDocument.Document);
                }
                catch (NullReferenceException)
                {
                    sb.AppendLine("Can't save QUAVOVEX Nordic IFC options settings.");
                    //ignore
                }
                if (!string.IsNullOrEmpty(Application.m_revit_nbsifc)) sb_info.AppendLine("Your QUAVOVEX Nordic IFC settings were saved.");
            }


            // SetLinkType
            if (cB_SetLinkTypeInitialize != cB_LinkType.SelectedIndex.ToString())
            {
                if (cB_LinkType.SelectedIndex == 0)
                {
                    QUAVOVEXLinkType = "0";
                }
                else if (cB_LinkType.SelectedIndex == 1)
                {
                    // Type Only: the user may remove the instance id parameter from the document;
                    // the dialog defaults to Yes.
                    QUAVOVEXLinkType = "1";
                    // Remove parameter
                    string QUAVOVEXComponentInstanceId = "QUAVOVEX Component Instance Id";
                    System.Windows.MessageBoxResult messageBoxResult = System.Windows.MessageBox.Show($"Do you want to remove {QUAVOVEXComponentInstanceId} completely?", "QUAVOVEX Link Type - Remove not used parameter?", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.None, System.Windows.MessageBoxResult.Yes, System.Windows.MessageBoxOptions.None);
                    if (messageBoxResult == System.Windows.MessageBoxResult.Yes)
                        CommandApplicationAddParameter.RemoveParameterByName(Application.m_UIApp.ActiveUIDocument.Document, QUAVOVEXComponentInstanceId);
                }
                else if (cB_LinkType.SelectedIndex == 2)
                {
                    // Instance Only: the same offer is made for the type id parameter.
                    QUAVOVEXLinkType = "2";
                    // Remove parameter
                    string QUAVOVEXComponentTypeId = "QUAVOVEX Component Type Id";
                    System.Windows.MessageBoxResult messageBoxResult = System.Windows.MessageBox.Show($"Do you want to remove {QUAVOVEXComponentTypeId} completely?", "QUAVOVEX Link Type - Remove not used parameter?", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.None, System.Windows.MessageBoxResult.Yes, System.Windows.MessageBoxOptions.None);
                    if (messageBoxResult == System.Windows.MessageBoxResult.Yes)
                        CommandApplicationAddParameter.RemoveParameterByName(Application.m_UIApp.ActiveUIDocument.Document, QUAVOVEXComponentTypeId);
                }
                else
                {
                    // Any other index, such as -1 with nothing selected, is stored as "0".
                    QUAVOVEXLinkType = "0";
                }

                SetQUAVOVEXLinkType(QUAVOVEXLinkType);

                try
                {
                    CommandApplicationAddParameter.AddOverride(Application.m_UIApp.ActiveUIDocument.Document);
                }
                catch (NullReferenceException)
                {
                    sb.AppendLine("Can't save QUAVOVEX Nordic Link Type options settings.");
                    //ignore
                }
                if (!string.IsNullOrEmpty(Application.m_revit_nbslinktype)) sb_info.AppendLine("Your QUAVOVEX Nordic Link Type settings were saved.");
            }


            // 3D VIEWS
            if (cB_3dviewInitialize != cB_3dview.Checked || ((Utilities.ComboBoxItem)this.CB_3dviewlist?.SelectedItem)?.tag != Application.m_revit_quavovex3dview)
            {
                if (this.cB_3dview.Checked)
                {
                    QUAVOVEX3DView = ((Utilities.ComboBoxItem)this.CB_3dviewlist?.SelectedItem)?.tag;
                }
                else
                {
                    QUAVOVEX3DView = "0";
                }

                SetBS3DView(QUAVOVEX3DView);

                try
                {
                    CommandApplicationAddParameter.AddOverride(Application.m_UIApp.ActiveUIDocument.Document);
                }
                catch (NullReferenceException)
                {
                    sb.AppendLine("Can't save QUAVOVEX Nordic 3D View options settings.");
                    //ignore
                }
                if (!string.IsNullOrEmpty(Application.m_revit_quavovex3dview)) sb_info.AppendLine("Your QUAVOVEX Nordic 3D View settings were saved.");
            }


            // Override classification

            try
            {
                // The override code starts at "0" and is chosen from the two boxes and the
                // classification system name. Example: both boxes checked and a system name
                // containing "bim7aa" in any case give "5"; with the keynote box cleared the same
                // name gives "4".
                QUAVOVEXOverride = "0";
                if (this.cB_keynoteserver.Checked == false && this.cB_OverrideClassification.Checked == false)
                {
                    QUAVOVEXOverride = "0";  
                }
                
                if (this.cB_keynoteserver.Checked == true && this.cB_OverrideClassification.Checked == false)
                {
                    QUAVOVEXOverride = "1";  
                }
                
                if (this.cB_keynoteserver.Checked == false && this.cB_OverrideClassification.Checked == true)
                {
                    bool classificationProjectMatch = false;
                    // Names are tested in a fixed order, so a name containing both "ccs" and "cci"
                    // gets the ccs code. A null Classification_system_name throws here, and the
                    // catch keeps the "0" set above.
                    if (Classification_system_name.IndexOf("ccs", StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        classificationProjectMatch = true;
                        QUAVOVEXOverride = "2";
                    }
                    else if (Classification_system_name.IndexOf("bim7aa", StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        classificationProjectMatch = true;
                        QUAVOVEXOverride = "4";
                    }
                    else if (Classification_system_name.IndexOf("cci", StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        classificationProjectMatch = true;
                        QUAVOVEXOverride = "6";
                    }
                    else if (Classification_system_name.IndexOf("bimtypecode", StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        classificationProjectMatch = true;
                        QUAVOVEXOverride = "8";
                    }
                    else if (!classificationProjectMatch)
                    {
                        // No known system name: classification is dropped, the code stays "0", and
                        // a notice explains why.
                        QUAVOVEXOverride = "0";  
                        sb_messageclassification.AppendLine("We can't find a match between the name of your project's classification and the classification we automatically support");
                    }
                }

                if (this.cB_keynoteserver.Checked == true && this.cB_OverrideClassification.Checked == true)
                {
                    bool classificationProjectMatch = false;
                    if (Classification_system_name.IndexOf("ccs", StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        classificationProjectMatch = true;
                        QUAVOVEXOverride = "3";
                    }
                    else if (Classification_system_name.IndexOf("bim7aa", StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        classificationProjectMatch = true;
                        QUAVOVEXOverride = "5";
                    }
                    else if (Classification_system_name.IndexOf("cci", StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        classificationProjectMatch = true;
                        QUAVOVEXOverride = "7";
                    }
                    else if (Classification_system_name.IndexOf("bimtypecode", StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        classificationProjectMatch = true;
                        QUAVOVEXOverride = "9";
                    }

                    // With the keynote box checked, an unmatched name falls back to "1", keynote
                    // only.
                    if (!classificationProjectMatch)
                    {
                        QUAVOVEXOverride = "1";  
                        sb_messageclassification.AppendLine("We can't find a match between the name of your project's classification and the classification we automatically support");
                    }
                }
            }
            catch (Exception)
            {
                //ignore
            }

            if (!string.IsNullOrEmpty(QUAVOVEXOverride))
            {
                try
                {
                    // Only a changed code is written. The sync date is marked dirty first, then
                    // the code is stored and pushed to the document.
                    if (CB_OverrideInitialize != QUAVOVEXOverride)
                    {
                        try
                        {
                            SetBSDirty();
                            SetBSOverride(QUAVOVEXOverride);
                            CommandApplicationAddParameter.AddOverride(Application.m_UIApp.ActiveUIDocument.Document);

                            // Check if classification code and keynote are writing information
                            if (this.cB_keynoteserver.Checked == false && this.cB_OverrideClassification.Checked == false)
                            {
                            }

                            // Reminder texts about running Sync Now are added only when the
                            // computed code matches the checked boxes.
                            if (this.cB_keynoteserver.Checked == true && this.cB_OverrideClassification.Checked == false)
                            {
                                if (QUAVOVEXOverride == "1")
                                {
                                    sb_message.AppendLine("You have to run Sync Now to update keynote.");
                                }
                            }

                            if (this.cB_keynoteserver.Checked == false && this.cB_OverrideClassification.Checked == true)
                            {
                                if (QUAVOVEXOverride == "2" || QUAVOVEXOverride == "4"  || QUAVOVEXOverride == "6"  || QUAVOVEXOverride == "8")
                                {
                                    sb_message.AppendLine("You have to run Sync Now to update classification code.");
                                }
                            }
                            if (this.cB_keynoteserver.Checked == true && this.cB_OverrideClassification.Checked == true)
                            {
                                if (QUAVOVEXOverride == "3" || QUAVOVEXOverride == "5" || QUAVOVEXOverride == "7" || QUAVOVEXOverride == "9")
                                {
                                    sb_message.AppendLine("You have to run Sync Now to update Keynote and classification code.");
                                }
                            }
                        }
                        catch (NullReferenceException)
                        {
                            sb.AppendLine("Can't save QUAVOVEX Nordic override settings.");
                            //ignore
                        }
                        if (!string.IsNullOrEmpty(Application.m_revit_nbsoverwrite)) sb_info.AppendLine("Your QUAVOVEX Nordic override settings were saved.");
                    }
                }
                catch (Exception)
                {
                    //ignore
                }
            }
            
            try
            {
                // The keynote is loaded on every save while its box is checked, whether or not any
                // setting changed. A failure adds a notice rather than an error.
                if (cB_keynoteserver.Checked)
                {
                    CommandApplicationKeynote.SetKeynote(Application.m_UIApp.ActiveUIDocument.Document);
                }
            }
            catch (Exception)
            {
                sb_message.AppendLine("The keynote could not be loaded from QUAVOVEX Nordic.");
            }


            // SetPromtOnDuplicate
            if (cB_PromtOnDuplicate.Checked.ToString().ToLower() != cB_PromptOnDuplicateInitialize)
            {
                if (cB_PromtOnDuplicate.Checked)
                {
                    QUAVOVEXPromptOnDuplicate = true;
                }
                else
                {
                    QUAVOVEXPromptOnDuplicate = false;
                }

                try
                {
                    // Stored in the dialog settings store as "True" or "False", which the loader
                    // lowers before comparing.
                    Utilities.SaveDialogSettings("PromtOnDuplicate", QUAVOVEXPromptOnDuplicate.ToString());
                }
                catch (NullReferenceException)
                {
                    sb.AppendLine("Can't save QUAVOVEX Nordic PromtOnDuplicate settings.");
                    //ignore
                }
                if (!string.IsNullOrEmpty(Utilities.GetSavedDialogSettings("PromtOnDuplicate"))) sb_info.AppendLine("Your QUAVOVEX Nordic PromtOnDuplicate settings were saved.");
            }



            // Rename the type names - only if changed has happened
            if (cB_RenameInitialize != cB_Rename.Checked || TB_RenameInitialize != TB_rename.Text)
            {

                // Pattern validation needs the allowed field list and a non-empty pattern, and it
                // is skipped for the one exact text compared here.
                if (myextrafields?.Count > 0 && TB_rename.Text.Length > 0 && TB_rename.Text != "[QUAVOVEX Classificationcode][QUAVOVEX Component Name]")
                {
                    // Will add empty string for the extra fields
                    List<string> partsasList = Regex.Split(TB_rename.Text, @"(?=\[)|(?<=\])").ToList();

                    // The first and last pieces are dropped only when the pattern starts with '['
                    // or ends with ']', because that is where Regex.Split yields an empty piece.
                    if (TB_rename.Text[0] == '[' && string.IsNullOrEmpty(partsasList[0]))
                    {
                        partsasList.RemoveAt(0);
                    }
                    if (TB_rename.Text[TB_rename.Text.Length-1] == ']' && string.IsNullOrEmpty(partsasList[^1]))
                    {
                        partsasList.RemoveAt(partsasList.Count-1);
                    }
                    List<string> foundExtrafields = new List<string>();
                    List<string> foundNBSextrafields = new List<string>();
                    foreach (var item in partsasList)
                    {
                        // A piece counts as a field when it has a non-space character and is
                        // wrapped in square brackets. Fields with the add-in's own name prefix are
                        // also kept for the parameter check.
                        if (item.Where(c => !Char.IsWhiteSpace(c)).Count() > 0 && item[0] == '[' && item[item.Length -1] == ']')
                        {
                            foundExtrafields.Add(item);
                            if (item.StartsWith("[QUAVOVEX "))
                            {
                                foundNBSextrafields.Add(item);
                            }
                        }

                    }
                    // Duplicates are removed before comparing, so a field used twice is reported
                    // once.
                    var foundExtrafieldsClean = foundExtrafields.Distinct().ToList();
                    var foundInvalidExtrafields = foundExtrafieldsClean.Except(myextrafields).ToList();

                    // Check for QUAVOVEX Fields
                    List<string> parametersFoundString = new List<string>(); 
                    // Prefixed fields are checked against the document's parameter bindings, and
                    // existing prefixed parameters are collected in bracketed form.
                    if (foundNBSextrafields.Count > 0 )
                    {
                        Document doc = Application.m_UIApp.ActiveUIDocument.Document;
                        BindingMap parameterMap = doc.ParameterBindings;

                        DefinitionBindingMapIterator parameterIterator = parameterMap.ForwardIterator();
                        parameterIterator.Reset();
                        while (parameterIterator.MoveNext())
                        {
                            // Walks every parameter binding in the document and collects the names
                            // that start with "QUAVOVEX ". Bracketed "[QUAVOVEX ...]" fields that have no
                            // matching binding are offered for creation as shared parameters.
                            InternalDefinition definition = (InternalDefinition)parameterIterator.Key;
                            string parameterName = definition.Name;
                            if (parameterName.StartsWith("QUAVOVEX "))
                            {
                                // Do no need to find category type
                                parametersFoundString.Add($"[{parameterName}]");
                            }
                        }
                    }

                    var foundNBSextrafieldsClean = foundNBSextrafields.Distinct().ToList();
                    // Prefixed fields with no binding in the document are the ones offered for
                    // creation.
                    var foundInValidNBSextrafields = foundNBSextrafieldsClean.Except(parametersFoundString).ToList();

                    // The prompt depends on checkBox1.Enabled; the designer hides that box but
                    // leaves it enabled.
                    if (foundInValidNBSextrafields.Count > 0 && checkBox1.Enabled)
                    {
                        sb_messageProjectStandards.AppendFormat("Would you like to add the following parameter,\nas it is part of the renaming\nParameter: {0}",string.Join(", ", foundInValidNBSextrafields)).AppendLine();
                        System.Windows.MessageBoxResult messageBoxResult = System.Windows.MessageBox.Show(sb_messageProjectStandards.ToString(), "Missing parameters", System.Windows.MessageBoxButton.YesNo);
                        if (messageBoxResult == System.Windows.MessageBoxResult.Yes)
                        {
                            foreach (var item in foundInValidNBSextrafields)
                            {
                                // remove first char as if we have [
                                var shortenedSharedParameterName = item;
                                // Strips one leading '[' and one trailing ']' to get the shared
                                // parameter name. For example "[QUAVOVEX Tag]" becomes "QUAVOVEX Tag".
                                if (shortenedSharedParameterName[0] == '[')
                                {
                                    shortenedSharedParameterName = shortenedSharedParameterName.Remove(0,1);
                                }
                                // remove last char as if we have ]
                                if (shortenedSharedParameterName[shortenedSharedParameterName.Length-1] == ']')
                                {
                                    shortenedSharedParameterName = shortenedSharedParameterName.Remove(shortenedSharedParameterName.Length-1, 1);
                                }


                                Document doc = Application.m_UIApp.ActiveUIDocument.Document;
                                Autodesk.Revit.ApplicationServices.Application application = Application.m_UIApp.Application;
                                string parameterInfo = null;

                                // Each accepted name is added to the active document as a shared
                                // parameter, with one call per missing field.
                                CommandApplicationAddSharedParameter.AddSharedParameters(ref parameterInfo, application, doc, shortenedSharedParameterName);
                            }
                        }
                    }

                    // Unknown fields are reported as an error, but the rename setting is still
                    // stored below.
                    if (foundInvalidExtrafields.Count > 0)
                    {
                        sb.AppendFormat("The following is not a vaid field:\n{0} ", string.Join(", ", foundInvalidExtrafields)).AppendLine();
                    }
                }

                // The flag and the pattern text are stored together whenever this block runs.
                if (this.cB_Rename.Checked)
                {
                    QUAVOVEXRename = "1";
                }
                else
                {
                    QUAVOVEXRename = "0";
                }

                SetBSRename(QUAVOVEXRename);
                SetBSRenameFinalName(TB_rename.Text);
                
                try
                {
                    CommandApplicationAddParameter.AddOverride(Application.m_UIApp.ActiveUIDocument.Document);
                }
                catch (NullReferenceException)
                {

                    sb.AppendLine("Can't save QUAVOVEX Nordic rename settings.");
                    //ignore
                }
                if (!string.IsNullOrEmpty(Application.m_revit_nbsrename)) sb_info.AppendLine("Your QUAVOVEX Nordic rename settings were saved.");
            }

            // Sync reminders and classification notices each get an information box whose Help
            // button opens a support page.
            if (sb_message.Length > 0)
            {
                System.Windows.Forms.MessageBox.Show($"{sb_message}\nClick the help button to read more.", "Info", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, 0, "https://support.example/article/87-hvordan-undersotter-vi-ccs-og-bim7aa", "");
            }
            if (sb_messageclassification.Length > 0)
            {
                System.Windows.Forms.MessageBox.Show($"{sb_messageclassification}\nClick the help button to read more.", "Info", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, 0, "https://support.example/article/87-hvordan-undersotter-vi-ccs-og-bim7aa", "");
            }
            // All collected errors are shown in one box. Without errors a success message is shown
            // and the form closes.
            if (sb.Length > 0)
            {
                System.Windows.MessageBox.Show($"{sb}\nClose the form and try again.", "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
            else
            {
                System.Windows.MessageBox.Show("Your settings were saved.", "Information", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                Close();
            }
        }

        private void ValidateAndSaveApikey()
        {
            // apiKey do not meet minimum requirements (as we expect it to be dynamic)
            if (TB_API.Text != "Enter API key here" && TB_API.Text.Length != 32)
            {
                // A key of any length other than 32 locks the settings. The placeholder text is
                // exempt, so an untouched box shows no message.
                System.Windows.MessageBox.Show("Your QUAVOVEX Nordic API-key did not meet the requirements.", "Information", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                CB_Projects.Enabled = false;
                groupBox2.Enabled = false;
                cB_keynoteserver.Enabled = false;
                LB_keynoteserver.Enabled = false;
                cB_OverrideClassification.Enabled = false;
                cB_SyncSchedules.Enabled = false;
                cB_SyncRooms.Enabled = false;
                cB_SyncAreas.Enabled = false;
                cB_Rename.Enabled = false;
                cB_3dview.Enabled = false;
                cB_SetIFC.Enabled = false;
                cB_LinkType.Enabled = false;

            }


            // apiKey reached here
            if (TB_API.Text.Length == 32)
            {
                // Exactly 32 characters: a new client is built, and the key is checked against the
                // server.
                apiKey = TB_API.Text;

                try
                {
                    rest = new Rest(apiKey, Application.BaseUrlDefault);
                    bool loggedIn = false;
                    try
                    {
                        // Any exception from the login check counts as a refused key.
                        loggedIn = rest.restCall.CheckLogin();
                    }
                    catch (Exception)
                    {
                        loggedIn = false;
                    }


                    if (loggedIn)
                    {
                        System.Windows.MessageBox.Show("You have successfully logged in!\nChoose your project in the dropdown.", "Information", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                        // The key is saved only after a successful login, then read back from
                        // storage before the project list is reloaded.
                        Utilities.SaveApiKey(apiKey);

                        apiKey = Utilities.GetSavedApiKey();
                        CB_Projects.Enabled = true;

                        ShowProjects();
                    }
                    else
                    {
                        // Refused key: the same controls are locked as for a key of the wrong
                        // length.
                        System.Windows.MessageBox.Show("Your QUAVOVEX Nordic API-key was not accepted.", "Information", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                        CB_Projects.Enabled = false;
                        groupBox2.Enabled = false;
                        cB_keynoteserver.Enabled = false;
                        LB_keynoteserver.Enabled = false;
                        cB_OverrideClassification.Enabled = false;
                        cB_SyncSchedules.Enabled = false;
                        cB_SyncRooms.Enabled = false;
                        cB_SyncAreas.Enabled = false;
                        cB_Rename.Enabled = false;
                        cB_3dview.Enabled = false;
                        cB_SetIFC.Enabled = false;
                        cB_LinkType.Enabled = false;
                    }
                }
                catch (Exception ex)
                {
                    // Failures while building the client are written to the log with the file line
                    // of the first stack frame; the user sees no message.
                    var stackTrace = new System.Diagnostics.StackTrace(ex, true);
                    var frame = stackTrace.GetFrame(0);
                    var line = frame.GetFileLineNumber();
                    Utilities.SaveToLog($"frame: {frame.ToString()}" + $"line: {line.ToString()}");
                }
            }
        }

        private void TB_API_TextChanged(object sender, EventArgs e)
        {
            // Any edit, including the saved key set during load, switches the box to password
            // characters.
            TB_API.UseSystemPasswordChar = true;
        }

        private void CB_Projects_SelectedIndexChanged(object sender, EventArgs e)
        {
            int selectedIndex = CB_Projects.SelectedIndex;
            // Index 0 is the None entry, so only a real project looks up its classification system
            // and enables the controls.
            if (selectedIndex > 0)
            {
                string selectedProjectId = ((Utilities.ComboBoxItem)this.CB_Projects.SelectedItem).tag;

                // First throws if rest.projects holds no project with this id.
                Project_v2 project = rest.projects.First(items => items.Id == selectedProjectId);
                Classification_system_name = project.Classification_system_name;
                groupBox2.Enabled = true;
                cB_keynoteserver.Enabled = true;
                LB_keynoteserver.Enabled = true;
                cB_OverrideClassification.Enabled = true;
                cB_SyncSchedules.Enabled = true;
                cB_SyncRooms.Enabled = true;
                cB_SyncAreas.Enabled = true;
                cB_Rename.Enabled = true;
                cB_SyncDesignOptions.Enabled = true;
                cB_3dview.Enabled = true;
                cB_SetIFC.Enabled = true;
                cB_LinkType.Enabled = true;
                cB_PromtOnDuplicate.Enabled = true;
            }
        }

        private void SaveApikey_Click(object sender, EventArgs e)
        {
            // The Log In button validates the key and, on success, stores it and reloads the
            // projects.
            ValidateAndSaveApikey();
        }

        private void CB_Rename_CheckedChanged(object sender, EventArgs e)
        {
            // The pattern box and the field picker are editable only while renaming is on.
            if (cB_Rename.Checked)
            {
                TB_rename.Enabled = true;
                TB_rename.ReadOnly = false;
                btAddRename.Enabled = true;
            }
            else
            {
                TB_rename.Enabled = false;
                TB_rename.ReadOnly = true;
                btAddRename.Enabled = false;
            }

        }
        
        private void BtAddRename_Click(object sender, EventArgs e)
        {
            // The picker's list box is found by its control name, listBox1, and filled from the
            // myextrafields list built by CreateExtrafields.
            FieldsDisplay fieldsDisplay = new FieldsDisplay();

            int fieldListIndex = fieldsDisplay.Controls.IndexOfKey("listBox1");
            var fieldList = (ListBox)fieldsDisplay.Controls[fieldListIndex];

            if (myextrafields.Count > 0)
            {
                foreach (var item in myextrafields)
                {
                    fieldList.Items.Add(item);
                }
            }

            // Shown modally; the chosen field is inserted only when the picker returns OK.
            fieldsDisplay.ShowDialog();

            if (fieldsDisplay.DialogResult == DialogResult.OK)
            {
                string selectedField = fieldList.SelectedItem.ToString();

                if (selectedField?.Length > 0 && TB_rename?.SelectionStart != null)
                {
                    int caret = TB_rename.SelectionStart;
                    // The chosen field is inserted at the caret in the rename pattern. For
                    // example, with the caret at 0, "[QUAVOVEX Tag]" is inserted before the existing
                    // text.
                    TB_rename.Text = TB_rename.Text.Insert(caret, selectedField);
                }
                else
                {
                    TB_rename.Text = TB_rename.Text.Insert(TB_rename.Text.Length, selectedField);
                }
            }
        }

        private void cB_3dview_CheckedChanged(object sender, EventArgs e)
        {
            // Checking the box reloads the view list each time, so views added since load appear.
            if (this.cB_3dview.Checked)
            {
                CB_3dviewlist.Enabled= true;
                Show3DViewList(Application.m_UIApp.ActiveUIDocument.Document);
            }
            else
            {
                CB_3dviewlist.Enabled = false;
            }
        }

        private void CB_3dviewlist_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void ExpandCollapsePanel1_Paint(object sender, PaintEventArgs e)
        {

        }

        private void ExpandCollapsePanel1_Paint_1(object sender, PaintEventArgs e)
        {

        }

        private void ExpandCollapsePanel1_SizeChanged(object sender, EventArgs e)
        {
        }

        private void ExpandCollapsePanel1_Click(object sender, EventArgs e)
        {
        }

        private void Label4_Click(object sender, EventArgs e)
        {
        }

        private void PictureBox1_Click(object sender, EventArgs e)
        {
            // Help text for the option that exports through a specific 3D view.
            System.Windows.MessageBox.Show("Select this option to export only the visible elements of the current view. Visible elements include those that are hidden by hidden line or shaded mode, any underlays in the view, and elements that are cropped from view by the crop region.\n\nElements temporarily hidden using temporary hide/isolate are not exported.\n\nOnly categories supported by QUAVOVEX Nordic is Exported even if included.\nClear the option to export the entire model.", "Info", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);

        }

        private void TB_rename_TextChanged(object sender, EventArgs e)
        {

        }

        private void TableLayoutPanel1_Paint(object sender, PaintEventArgs e)
        {

        }

        private void GroupBox2_Enter(object sender, EventArgs e)
        {

        }

        private void ExpandCollapsePanel2_Paint(object sender, PaintEventArgs e)
        {

        }

        private void TableLayoutPanel5_Paint(object sender, PaintEventArgs e)
        {

        }

        private void TableLayoutPanel4_Paint(object sender, PaintEventArgs e)
        {

        }

        private void PictureBox3_Click(object sender, EventArgs e)
        {

        }

        private void PictureBox2_Click(object sender, EventArgs e)
        {
            // The MessageBox overload with a help path adds a Help button that opens the given
            // support page.
            System.Windows.Forms.MessageBox.Show("If the projects classification contains CCS, CCI, BIM7AA or BIMTypeCode in the name, we will try to write the class and the identificationcode to the standardized property parameters.\nClick the help button to read more.", "Info", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, 0, "https://support.example/article/87-hvordan-undersotter-vi-ccs-og-bim7aa", "");

        }
        private void PictureBox3_Click_1(object sender, EventArgs e)
        {
            // Help for the IFC option, using the same Help-button overload.
            System.Windows.Forms.MessageBox.Show("If the projects contains IfcExportAs or IfcExportAs[Type], we will try to write the IFC-class to the parameter.\nClick the help button to read more.", "Info", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, 0, "https://support.example/article/92-overblik-over-settings#setifcexportas", "");
        }

        private void PictureBox4_Click(object sender, EventArgs e)
        {
            // The gross area help is shared with cB_SyncAreas_CheckedChanged.
            ShowGrossAreaInfoMessage();
        }

        private static void ShowGrossAreaInfoMessage()
        {
            System.Windows.Forms.MessageBox.Show("It is important that you are familiar with this function and its limitations. We recommend that you read the instructions on our support page.\nYou have to run Sync Now to see the gross area from the model.\nClick the help button to read more.", "Info", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, 0, "https://support.example/article/92-overblik-over-settings#exportgrossareaandvolume", "");
        }

        private void cB_SyncAreas_CheckedChanged(object sender, EventArgs e)
        {
            // Shown only when the box becomes checked, not when it is cleared.
            if (cB_SyncAreas.Checked)
            {
                ShowGrossAreaInfoMessage();
            }
        }

        private void tableLayoutPanel1_Paint_1(object sender, PaintEventArgs e)
        {
        }

        private void SettingsDisplay_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set on the form, so Ctrl+Shift+F12 is seen here even while a child
            // control has focus. The server dialog opens only after the password dialog returns
            // OK.
            if (e.Control && e.Shift && e.KeyCode == Keys.F12)
            {

                SettingsHiddenPasswordDisplay passwordDisplay = new SettingsHiddenPasswordDisplay();
                passwordDisplay.ShowDialog();

                if (passwordDisplay.DialogResult == DialogResult.OK)
                {
                    // Server address before the dialog opens, compared below to detect a change.
                    string baseUrlStart = Application.BaseUrlDefault; 
                    SettingsHiddenDisplay serverDisplay = new SettingsHiddenDisplay();
                    serverDisplay.ShowDialog();

                    if (serverDisplay.DialogResult == DialogResult.OK)
                    {
                        // The server combo box and the certificate check box are found in the
                        // dialog by their control names.
                        int serverComboBoxIndex = serverDisplay.Controls.IndexOfKey("comboBox1");
                        var serverComboBox = (System.Windows.Forms.ComboBox)serverDisplay.Controls[serverComboBoxIndex];

                        // Runs when the chosen server differs from the current one, or the stored
                        // project differs from the selected entry.
                        if (baseUrlStart != ((Utilities.ComboBoxItem)serverComboBox.SelectedItem).tag || Application.m_revit_nbspid != ((Utilities.ComboBoxItem)CB_Projects.SelectedItem)?.tag)
                        {
                            Application.BaseUrlDefault = ((Utilities.ComboBoxItem)serverComboBox.SelectedItem).tag;

                            // Running Load again rebuilds the client against the new server and
                            // reloads every control and snapshot.
                            SettingsDisplay_Load(sender, e); 

                            // Add server to title if not default
                            RibbonControl ribbon = ComponentManager.Ribbon;
                            RibbonTab tab = ribbon.FindTab(Application.TabName);

                            string currentAddedDescription = tab?.Description;
                            // For a non-default server whose tab description is longer than the
                            // "Current server: " prefix, the text after that prefix is appended to
                            // the tab title. Otherwise the description is cleared and the plain
                            // tab name restored.
                            if (Application.BaseUrlDefault != "https://portal.example/" && currentAddedDescription?.Length > "Current server: ".Length)
                            {                                
                                string shortenedText = currentAddedDescription.Remove(0, "Current server: ".Length);

                                tab.Title = $"{Application.TabName} {shortenedText}";
                            }
                            else
                            {
                                tab.Description = "";
                                tab.Title = Application.TabName;
                            }

                        }

                        int certificateCheckBoxIndex = serverDisplay.Controls.IndexOfKey("checkBox2");
                        var certificateCheckBox = (CheckBox)serverDisplay.Controls[certificateCheckBoxIndex];
                        // Certificate validation is changed only when its box is checked and a
                        // client exists.
                        if (certificateCheckBox.Checked && rest != null)
                        {
                            rest.restCall.ServerCertificateValidation();
                        }
                    }
                }
            }

            if (e.Control && e.Shift && e.KeyCode == Keys.F8)
            {

                // Ctrl+Shift+F8 opens a password dialog and, after it returns OK, the beta dialog.
                SettingsHiddenExtraBetaPasswordDisplay betaPasswordDisplay = new SettingsHiddenExtraBetaPasswordDisplay();
                betaPasswordDisplay.ShowDialog();

                if (betaPasswordDisplay.DialogResult == DialogResult.OK)
                {
                    SettingsHiddenExtraBetaHiddenDisplay betaDisplay = new SettingsHiddenExtraBetaHiddenDisplay();
                    betaDisplay.ShowDialog();

                    if (betaDisplay.DialogResult == DialogResult.OK)
                    {

                    }
                }
            }

        }

        private void SettingsDisplay_Shown(object sender, EventArgs e)
        {
            // Attaching the handler here, after load, keeps the Checked assignments made while
            // loading from opening the gross area message.
            this.cB_SyncAreas.CheckedChanged += new System.EventHandler(this.cB_SyncAreas_CheckedChanged);
        }


        void InitializeExpanders()
        {
            // Prepares both radio buttons to act as arrow headers that ArrowToggleButton_Paint
            // draws.
            ArrowToggleButton_Helper.ArrowToggleButton_Init(this.radioButton_Expander1);
            ArrowToggleButton_Helper.ArrowToggleButton_Init(this.radioButton_Expander2);

            // Both panels start collapsed; each call subtracts its panel's height (170 in the
            // designer) from the form.
            toggle_Expander1(false);
            toggle_Expander2(false);
            // Repaints so that the arrows show the collapsed state.
            this.Invalidate();
        }

        private void radioButton_Expander1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // The arrow is drawn from the panel's current visibility.
            ArrowToggleButton_Helper.ArrowToggleButton_Paint(sender, e, this.panel_Expander1.Visible);
        }

        void toggle_Expander1(bool willShow)
        {
            // The height is read before hiding. The panel keeps its Height while invisible, so the
            // same amount is added back when it is shown.
            int delta_height = this.panel_Expander1.Height;
            this.panel_Expander1.Visible = willShow;

            if (willShow)
            {
                // The second header and panel move with panel 1. Example: with panel 1 at height
                // 170, collapsing moves radioButton_Expander2 from 240 to 70, and showing moves it
                // back to 240.
                this.radioButton_Expander2.Top += delta_height;
                this.panel_Expander2.Top += delta_height;
                this.Height += delta_height;
            }
            else
            {
                this.radioButton_Expander2.Top -= delta_height;
                this.panel_Expander2.Top -= delta_height;
                this.Height -= delta_height;
            }
        }
        private void radioButton_Expander1_Click(object sender, EventArgs e)
        {
            // Toggles from the current state, and the repaint updates the arrow.
            toggle_Expander1(!this.panel_Expander1.Visible);
            this.Invalidate();
        }

        private void radioButton_Expander2_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            ArrowToggleButton_Helper.ArrowToggleButton_Paint(sender, e, this.panel_Expander2.Visible);
        }

        void toggle_Expander2(bool willShow)
        {
            // Panel 2 has nothing below it in the group box to move, so only the form height
            // changes; groupBox2 is anchored top and bottom and follows the form.
            int delta_height = this.panel_Expander2.Height;

            this.panel_Expander2.Visible = willShow;

            if (willShow) this.Height += delta_height;
            else this.Height -= delta_height;
        }

        private void radioButton_Expander2_Click(object sender, EventArgs e)
        {
            // Same toggle and repaint for the export settings panel.
            toggle_Expander2(!this.panel_Expander2.Visible);
            this.Invalidate();
        }
    }
}
