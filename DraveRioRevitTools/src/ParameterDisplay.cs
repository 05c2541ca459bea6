/*
 * Shows a Revit dialog that lists QUAVOVEX type parameters, QUAVOVEX instance parameters and
 * server-side extra fields in three collapsible grids. It lets the user add or delete shared
 * parameters in the active document and link or unlink extra fields held by a REST service. On
 * Load the saved API key builds a Rest client. Three builders then turn model parameters and
 * server fields into DataTables bound to the grids, and append image button columns whose per-row
 * enabled state follows each row's "found" text. A single CellClick handler picks its action from
 * the clicked column's name. The static extraFieldsById and QUAVOVEXExtraParametersAll are
 * refilled while the extra table is built and are read later by the Add dialog, so Load must
 * finish before any Add click. The radio buttons act as expanders that hide or show a panel and
 * shift everything below it by that panel's height.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Forms;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using RestService;
using Document = Autodesk.Revit.DB.Document;
using Type = System.Type;
using BorderStyle = System.Windows.Forms.BorderStyle;
using Control = System.Windows.Forms.Control;
using Size = System.Drawing.Size;
using FontStyle = System.Drawing.FontStyle;

namespace DraveRio.RevitTools
{
    /// <summary>
    /// A modal WinForms form whose grid actions change the Revit document and the server as soon as
    /// they are clicked, not when the dialog closes.
    /// </summary>
    public class ParameterDisplay : System.Windows.Forms.Form
    {
        /// <summary>
        /// Keyed by extra-field Id and static, so every dialog instance sees the same contents. It
        /// is cleared and refilled on each build of the extra table, and BtAddExtra_Click rewrites
        /// an entry's Revit_parameter after linking it.
        /// </summary>
        public static Dictionary<string, Extra_Fields> extraFieldsById = new();
        /// <summary>
        /// Holds the ParameterElement of each visible, text-typed, non-QUAVOVEX parameter bound in
        /// the document. It feeds both the matching in CreateDataTableExtra and the parameter list
        /// of the Add dialog.
        /// </summary>
        public static List<Element> QUAVOVEXExtraParametersAll = new();

        /// <summary>
        /// Created in ParameterDisplay_Load and null before it, so every server call in this class
        /// has to run after Load.
        /// </summary>
        Rest rest;

        /// <summary>
        /// Designer sets DialogResult.Cancel on this button, so clicking it ends the modal dialog
        /// with Cancel.
        /// </summary>
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btAddExtra;
        /// <summary>
        /// Settings icon placed at the top-right corner of groupBox2; a click opens
        /// SettingsAdditionalDisplay.
        /// </summary>
        private System.Windows.Forms.PictureBox pB_SettingsAdditional;
        /// <summary>
        /// Acts as the expander header for panel_Expander1, which holds the type grid; the arrow it
        /// shows is drawn from that panel's visibility.
        /// </summary>
        private System.Windows.Forms.RadioButton radioButton_Expander1;
        private System.Windows.Forms.Panel panel_Expander1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.Panel panel_Expander2;
        private System.Windows.Forms.RadioButton radioButton_Expander2;
        /// <summary>
        /// Lists type parameters; it is bound to the table from CreateDataTableTypes and gets Add
        /// and Remove button columns.
        /// </summary>
        private System.Windows.Forms.DataGridView dataGridView_Types;
        /// <summary>
        /// Lists instance parameters; it is built like the type grid but from
        /// CreateDataTableInstance.
        /// </summary>
        private System.Windows.Forms.DataGridView dataGridView_Instance;
        private System.Windows.Forms.DataGridView dataGridView3;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Panel panel_Expander3;
        /// <summary>
        /// Lists extra fields linked to Revit parameters; it has only a Remove button column, and
        /// new links are added through the Add dialog.
        /// </summary>
        private System.Windows.Forms.DataGridView dataGridView_Extra;
        private System.Windows.Forms.RadioButton radioButton_Expander3;
        
        // Opret NBSPID
        string apiKey = "";
        /// <summary>
        /// Read once when the form is constructed and passed with every extra-field call to the
        /// server, both for fetching and for updating links.
        /// </summary>
        readonly string NBSPID = Application.m_revit_nbspid;

        private System.ComponentModel.IContainer components = null;
        
        /// <summary>
        /// The designer builds the controls first, then the three expander buttons are set up. The
        /// settings picture box is raised last so it draws above the groupBox2 children it
        /// overlaps.
        /// </summary>
        public ParameterDisplay()
        {
            InitializeComponent();
            InitializeExpanders();
            pB_SettingsAdditional.BringToFront();
        }

        /// <summary>
        /// The order matters: the Rest client must exist before CreateDataGridViewExtraAndAddData,
        /// because that method fetches extra fields through it.
        /// </summary>
        private void ParameterDisplay_Load(object sender, EventArgs e)
        {
            apiKey = Utilities.GetSavedApiKey();
            // Combines the saved key with Application.BaseUrlDefault; every later call to rest or
            // rest.restCall goes through this instance.
            rest = new Rest(apiKey, Application.BaseUrlDefault);

            // Activating the event for the GridView cells dirty check
            dataGridView_Types.CellValueChanged += DataGridViewTypes_CellValueChanged;
            // Each builder below also attaches DataGridView_CurrentCellDirtyStateChanged, so the
            // type and instance grids end up with two dirty-state handlers.
            dataGridView_Types.CurrentCellDirtyStateChanged += DataGridViewTypes_CurrentCellDirtyStateChanged;
        
            dataGridView_Instance.CellValueChanged += DataGridViewInstance_CellValueChanged;
            dataGridView_Instance.CurrentCellDirtyStateChanged += DataGridViewInstance_CurrentCellDirtyStateChanged;
        
            // Fill the data gridview with the data
            CreateDataGridViewTypesAndAddData(); //create typedata grid and add rows
            CreateDataGridViewInstanceAndAddData(); //create instancedata grid and add rows
            CreateDataGridViewExtraAndAddData();
        }

        private void DataGridViewTypes_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
        }
        /// <summary>
        /// Committing as soon as a cell turns dirty makes CellValueChanged fire right away, instead
        /// of waiting until focus leaves the cell.
        /// </summary>
        private void DataGridViewTypes_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Check if the current cell is dirty
            if (this.dataGridView_Types.IsCurrentCellDirty)
            {
                // Commit the value change so that it is processed
                this.dataGridView_Types.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }
        private void DataGridViewInstance_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
        }
        private void DataGridViewInstance_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Check if the current cell is dirty
            if (this.dataGridView_Instance.IsCurrentCellDirty)
            {
                // Commit the value change so that it is processed
                this.dataGridView_Instance.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }
        /// <summary>
        /// Binds the type table, hides its bookkeeping columns and sorts the rows by Name. It then
        /// appends an Add and a Remove button column and sets them per row: Add is disabled where
        /// found is true and Remove where it is false. As a result each row starts with exactly one
        /// of the two buttons enabled.
        /// </summary>
        private void CreateDataGridViewTypesAndAddData()
        {
            // Fill the datagridview with data
            dataGridView_Types.DataSource = CreateDataTableTypes();
        
            // Some settings for the datagridview
            this.dataGridView_Types.RowHeadersVisible = false;
            this.dataGridView_Types.ShowCellToolTips = true;
            // With the grid read-only, users change nothing by typing; every action goes through
            // the button cells and DataGridView_CellClick.
            this.dataGridView_Types.ReadOnly = true;
            this.dataGridView_Types.CellBorderStyle = DataGridViewCellBorderStyle.None;
            this.dataGridView_Types.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        
            // The grid's columns take the table's names; Mono looks columns up by name with
            // regard to case, so the names here are spelled as in the table.
            this.dataGridView_Types.Columns["id"].Visible = false;
            this.dataGridView_Types.Columns["found"].Visible = false;
            dataGridView_Types.Columns["cid"].Visible = false;
            dataGridView_Types.Columns["newcid"].Visible = false;
            this.dataGridView_Types.Columns["id"].ReadOnly = true;
            dataGridView_Types.Columns["cid"].ReadOnly = true;
            dataGridView_Types.Columns["newcid"].ReadOnly = true;
            this.dataGridView_Types.Columns["Name"].ReadOnly = true;
            this.dataGridView_Types.Columns["found"].ReadOnly = true;

            // The sort comes before the button columns are filled, so the enable loops below walk
            // the rows in their sorted order.
            this.dataGridView_Types.Sort(this.dataGridView_Types.Columns["Name"], ListSortDirection.Ascending);
        
            int ButtonWidths = 0;
            // A custom image column whose cells carry an Enabled flag. Its Tag text is measured by
            // ButtonWidth and drawn next to the image by DataGridView_CellPainting.
            QUAVOVEXDataGridView.DataGridViewDisableImageColumn buttonCell = new QUAVOVEXDataGridView.DataGridViewDisableImageColumn();
            buttonCell.Name = "QUAVOVEXButtonsBSAdd";
            buttonCell.Tag = "Add";
            buttonCell.HeaderText = String.Empty;
            buttonCell.Image = Properties.Resources.Item_Add_2;
            buttonCell.ToolTipText = "Add parameter";
            buttonCell.Description = "Add parameter";
            buttonCell.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            // The column width is the Tag text width plus the image width, capped at 150 pixels.
            ButtonWidths = ButtonWidth(buttonCell);
            buttonCell.Width = ButtonWidths;
            buttonCell.MinimumWidth = ButtonWidths;
            buttonCell.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            // Inserting at ColumnCount appends the column after all the columns that came from the
            // DataTable.
            this.dataGridView_Types.Columns.Insert(this.dataGridView_Types.ColumnCount, buttonCell);
            for (int i = 0; i < dataGridView_Types.RowCount; i++)
            {
                // The bool passed to Rows.Add is stored as text because the found column is a
                // string column, so the test is a case-insensitive comparison with "true". A null
                // found value would throw at ToString.
                if (string.Equals(this.dataGridView_Types.Rows[i].Cells["found"].Value.ToString().ToLower(), "true", StringComparison.CurrentCultureIgnoreCase))
                {
                    // The cast relies on this column producing DataGridViewDisableImageCell cells;
                    // any other cell type makes it throw InvalidCastException.
                    var cell = (QUAVOVEXDataGridView.DataGridViewDisableImageCell)dataGridView_Types.Rows[i].Cells["QUAVOVEXButtonsBSAdd"];
                    if (cell.Enabled)
                    {
                        cell.Enabled = false;
                    }
                }
            }

            // Remove column with Tag "Remove". CellClick looks it up by its Name,
            // QUAVOVEXButtonsBSRemove, so the Name has to stay in step with the handler.
            QUAVOVEXDataGridView.DataGridViewDisableImageColumn buttonCell1 = new QUAVOVEXDataGridView.DataGridViewDisableImageColumn();
            buttonCell1.Name = "QUAVOVEXButtonsBSRemove";
            buttonCell1.Tag = "Remove";
            buttonCell1.HeaderText = String.Empty;
            buttonCell1.Image = Properties.Resources.Item_Add_2;
            buttonCell1.ToolTipText = "Remove parameter";
            buttonCell1.Description = "Remove parameter";
            buttonCell1.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            ButtonWidths = ButtonWidth(buttonCell1);
            buttonCell1.Width = ButtonWidths;
            buttonCell1.MinimumWidth = ButtonWidths;
            buttonCell1.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;

            this.dataGridView_Types.Columns.Insert(this.dataGridView_Types.ColumnCount, buttonCell1);
            for (int i = 0; i < dataGridView_Types.RowCount; i++)
            {
                // A row whose parameter is missing from the model has nothing to delete, so its
                // Remove button starts disabled.
                if (string.Equals(this.dataGridView_Types.Rows[i].Cells["found"].Value.ToString().ToLower(), "false", StringComparison.CurrentCultureIgnoreCase))
                {
                    var cell = (QUAVOVEXDataGridView.DataGridViewDisableImageCell)dataGridView_Types.Rows[i].Cells["QUAVOVEXButtonsBSRemove"];
                    if (cell.Enabled)
                    {
                        cell.Enabled = false;
                    }
                }
            }

            // Activate events
            dataGridView_Types.CurrentCellDirtyStateChanged += DataGridView_CurrentCellDirtyStateChanged;
        }

        /// <summary>
        /// Follows the same steps as CreateDataGridViewTypesAndAddData, using the instance table;
        /// the column and button names are identical, so the shared click and paint handlers serve
        /// both grids.
        /// </summary>
        private void CreateDataGridViewInstanceAndAddData()
        {          
            // Fill the datagridview with data
            dataGridView_Instance.DataSource = CreateDataTableInstance();
        
            // Some settings for the datagridview
            this.dataGridView_Instance.RowHeadersVisible = false;
            this.dataGridView_Instance.ShowCellToolTips = true;
            this.dataGridView_Instance.ReadOnly = true;
            this.dataGridView_Instance.CellBorderStyle = DataGridViewCellBorderStyle.None;
            this.dataGridView_Instance.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

            this.dataGridView_Instance.Columns["id"].Visible = false;
            this.dataGridView_Instance.Columns["found"].Visible = false;
            dataGridView_Instance.Columns["cid"].Visible = false;
            dataGridView_Instance.Columns["newcid"].Visible = false;
            this.dataGridView_Instance.Columns["id"].ReadOnly = true;
            dataGridView_Instance.Columns["cid"].ReadOnly = true;
            dataGridView_Instance.Columns["newcid"].ReadOnly = true;
            this.dataGridView_Instance.Columns["Name"].ReadOnly = true;
            this.dataGridView_Instance.Columns["found"].ReadOnly = true;

            this.dataGridView_Instance.Sort(this.dataGridView_Instance.Columns["Name"], ListSortDirection.Ascending);

            //Creation of Add Button in GridView
            int ButtonWidths = 0;
            QUAVOVEXDataGridView.DataGridViewDisableImageColumn buttonCell = new QUAVOVEXDataGridView.DataGridViewDisableImageColumn();
            buttonCell.Name = "QUAVOVEXButtonsBSAdd";
            buttonCell.Tag = "Add";
            buttonCell.HeaderText = String.Empty;
            buttonCell.Image = Properties.Resources.Item_Add_2;
            buttonCell.ToolTipText = "Add parameter";
            buttonCell.Description = "Add parameter";
            buttonCell.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            ButtonWidths = ButtonWidth(buttonCell);
            buttonCell.Width = ButtonWidths;
            buttonCell.MinimumWidth = ButtonWidths;
            buttonCell.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            this.dataGridView_Instance.Columns.Insert(this.dataGridView_Instance.ColumnCount, buttonCell);
            // Rows whose parameter already exists in the model get a disabled Add button.
            for (int i = 0; i < dataGridView_Instance.RowCount; i++)
            {
                if (string.Equals(this.dataGridView_Instance.Rows[i].Cells["found"].Value.ToString().ToLower(), "true", StringComparison.CurrentCultureIgnoreCase))
                {
                    var cell = (QUAVOVEXDataGridView.DataGridViewDisableImageCell)dataGridView_Instance.Rows[i].Cells["QUAVOVEXButtonsBSAdd"];
                    if (cell.Enabled)
                    {
                        cell.Enabled = false;
                    }
                }
            }

            //Creation of remove Button in GridView
            QUAVOVEXDataGridView.DataGridViewDisableImageColumn buttonCell1 = new QUAVOVEXDataGridView.DataGridViewDisableImageColumn();
            buttonCell1.Name = "QUAVOVEXButtonsBSRemove";
            buttonCell1.Tag = "Remove";
            buttonCell1.HeaderText = String.Empty;
            buttonCell1.Image = Properties.Resources.Item_Add_2;
            buttonCell1.ToolTipText = "Remove parameter";
            buttonCell1.Description = "Remove parameter";
            buttonCell1.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            ButtonWidths = ButtonWidth(buttonCell1);
            buttonCell1.Width = ButtonWidths;
            buttonCell1.MinimumWidth = ButtonWidths;
            buttonCell1.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;

            this.dataGridView_Instance.Columns.Insert(this.dataGridView_Instance.ColumnCount, buttonCell1);
            // Rows whose parameter is missing from the model get a disabled Remove button.
            for (int i = 0; i < dataGridView_Instance.RowCount; i++)
            {
                if (string.Equals(this.dataGridView_Instance.Rows[i].Cells["found"].Value.ToString().ToLower(), "false", StringComparison.CurrentCultureIgnoreCase))
                {
                    var cell = (QUAVOVEXDataGridView.DataGridViewDisableImageCell)dataGridView_Instance.Rows[i].Cells["QUAVOVEXButtonsBSRemove"];
                    if (cell.Enabled)
                    {
                        cell.Enabled = false;
                    }
                }
            }

            // Activating gridview events
            dataGridView_Instance.CurrentCellDirtyStateChanged += DataGridView_CurrentCellDirtyStateChanged;
        }

        /// <summary>
        /// Binds the extra-field table, hides its bookkeeping columns and sorts the rows by Field
        /// name. It appends only a Remove column. Every row that CreateDataTableExtra builds has
        /// found set to true, so each Remove button starts enabled.
        /// </summary>
        private void CreateDataGridViewExtraAndAddData()
        {          
            // Fill the datagridview with data
            dataGridView_Extra.DataSource = CreateDataTableExtra();
        
            // Some settings for the datagridview
            this.dataGridView_Extra.RowHeadersVisible = false;
            this.dataGridView_Extra.ShowCellToolTips = true;
            this.dataGridView_Extra.ReadOnly = true;
            this.dataGridView_Extra.CellBorderStyle = DataGridViewCellBorderStyle.None;
            this.dataGridView_Extra.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        
            this.dataGridView_Extra.Columns["id"].Visible = false;
            this.dataGridView_Extra.Columns["found"].Visible = false;
            dataGridView_Extra.Columns["cid"].Visible = false;
            dataGridView_Extra.Columns["newcid"].Visible = false;
            this.dataGridView_Extra.Columns["id"].ReadOnly = true;
            // Field name and Revit parameter stay visible but cannot be edited; a link changes
            // only through the Add dialog or the Remove button.
            this.dataGridView_Extra.Columns["Field name"].ReadOnly = true;
            this.dataGridView_Extra.Columns["Revit parameter"].ReadOnly = true;
            this.dataGridView_Extra.Columns["found"].ReadOnly = true;

            this.dataGridView_Extra.Sort(this.dataGridView_Extra.Columns["Field name"], ListSortDirection.Ascending);

            //Creation of remove Button in GridView
            int ButtonWidths = 0;
            QUAVOVEXDataGridView.DataGridViewDisableImageColumn buttonCell1 = new QUAVOVEXDataGridView.DataGridViewDisableImageColumn();
            // This Name is matched as a literal string in both CellPainting and CellClick, so
            // renaming it means changing all three places.
            buttonCell1.Name = "QUAVOVEXButtonsBSBSRemoveExtra";
            buttonCell1.Tag = "Remove";
            buttonCell1.HeaderText = String.Empty;
            buttonCell1.Image = Properties.Resources.Item_Add_2;
            buttonCell1.ToolTipText = "Remove parameter";
            buttonCell1.Description = "Remove parameter";
            buttonCell1.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            ButtonWidths = ButtonWidth(buttonCell1);
            buttonCell1.Width = ButtonWidths;
            buttonCell1.MinimumWidth = ButtonWidths;
            buttonCell1.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;

            this.dataGridView_Extra.Columns.Insert(this.dataGridView_Extra.ColumnCount, buttonCell1);
            for (int i = 0; i < dataGridView_Extra.RowCount; i++)
            {
                if (string.Equals(this.dataGridView_Extra.Rows[i].Cells["found"].Value.ToString().ToLower(), "false", StringComparison.CurrentCultureIgnoreCase))
                {
                    var cell = (QUAVOVEXDataGridView.DataGridViewDisableImageCell)dataGridView_Extra.Rows[i].Cells["QUAVOVEXButtonsBSBSRemoveExtra"];
                    if (cell.Enabled)
                    {
                        cell.Enabled = false;
                    }
                }
            }

            // Activating gridview events
            dataGridView_Extra.CurrentCellDirtyStateChanged += DataGridView_CurrentCellDirtyStateChanged;
        }
        
        /// <summary>
        /// Builds the table for the extra-fields grid: one row per online extra field whose Revit
        /// parameter name is set, matched against visible text parameters in the model that are not
        /// QUAVOVEX parameters. Also fills the static extraFieldsById and
        /// QUAVOVEXExtraParametersAll collections that the Add dialog reads later.
        /// </summary>
        private DataTable CreateDataTableExtra()
        {
            // Column meanings: id is the extra-field Id, cid is the matched parameter element id
            // (empty when there is no match), newcid stays empty, and found is stored as text.
            DataTable dataTable = new DataTable();
            dataTable.Columns.Add("id", typeof(string));
            dataTable.Columns.Add("cid", typeof(string));
            dataTable.Columns.Add("newcid", typeof(string));
            dataTable.Columns.Add("Field name", typeof(string));
            dataTable.Columns.Add("Revit parameter", typeof(string));
            dataTable.Columns.Add("found", typeof(string));
            // Must run before extraFieldsById is rebuilt, because the loop below reads
            // rest.extrafields, which this call fills.
            rest.GetExtrafields(NBSPID);
            dataTable.Clear();
            // extraFieldsById and QUAVOVEXExtraParametersAll are static and shared by every
            // instance of the dialog, so they are cleared before refilling. Add throws if two
            // fields share an Id.
            extraFieldsById.Clear();
            QUAVOVEXExtraParametersAll.Clear();
            
            // If extrafields is null, the comparison yields null, which is not greater than 0, so
            // the table stays empty and both Add buttons remain disabled.
            if (rest.extrafields?.Count > 0)
            {
                foreach (Extra_Fields extraField in rest.extrafields)
                {
                    extraFieldsById.Add(extraField.Id, extraField);
                }
            
                // Requires an open active document; the binding map lists parameters bound to
                // categories in that document.
                Document doc = Application.m_UIApp.ActiveUIDocument.Document;
                BindingMap bindingMap = doc.ParameterBindings;
                DefinitionBindingMapIterator forwarditerator = bindingMap.ForwardIterator();

                // Places the iterator before the first binding, so the first MoveNext reaches the
                // first entry.
                forwarditerator.Reset();

                while (forwarditerator.MoveNext())
                {
                    // The key is cast to InternalDefinition because its Id and Visible are needed
                    // below.
                    Autodesk.Revit.DB.InternalDefinition definition = forwarditerator.Key as InternalDefinition;
                    string parameterName = definition.Name;
                    // Only for these version strings is QUAVOVEXExtraParametersAll filled. Under
                    // any other version the list stays empty, and every field with a parameter
                    // name falls through to the unmatched branch below.
                    if (Application.m_RevitVersion == "2023" || Application.m_RevitVersion == "2024" || Application.m_RevitVersion == "2025" || Application.m_RevitVersion == "2026" || Application.m_RevitVersion == "2027")
                    {
                        ForgeTypeId type = definition.GetDataType();
                        // Keeps visible text parameters whose names do not start with QUAVOVEX;
                        // StartsWith here is case-sensitive.
                        if (!parameterName.StartsWith("QUAVOVEX") 
                            && type == SpecTypeId.String.Text 
                            && definition.Visible)
                        {
                            // GetElement on the definition's Id returns the parameter's element,
                            // which the match loop later casts to ParameterElement.
                            QUAVOVEXExtraParametersAll.Add(doc.GetElement(definition.Id));
                        }
                    }
                }

                // Stops two fields from claiming the same Revit parameter. Fields are checked in
                // dictionary order and the first one wins. Example: if fields A and B both name
                // "Note", A gets the row with its element id; B then finds "Note" already in this
                // list in both the match loop and the fallback test, so B gets no row.
                List<string> existingParameters = new List<string>();
                bool found = false;
                foreach (KeyValuePair<string,Extra_Fields> ef in extraFieldsById)
                {
                    found = false;
                    // Non-breaking spaces become ordinary spaces on both sides, so a name typed
                    // with one still matches the model's name.
                    string findParam = Regex.Replace(ef.Value.Revit_parameter, @"\u00A0", " ");
                    foreach (Element e in QUAVOVEXExtraParametersAll)
                    {
                        ParameterElement param = e as ParameterElement;
                        Autodesk.Revit.DB.InternalDefinition definition1 = param.GetDefinition();
                        string paramName = Regex.Replace(definition1.Name, @"\u00A0", " ");
                        // Names are compared with culture rules and case ignored, but the
                        // duplicate check uses List.Contains, which is ordinal and case-sensitive.
                        if (findParam.Equals(paramName, StringComparison.CurrentCultureIgnoreCase) 
                            && !existingParameters.Contains(paramName))
                        {
                            found = true;
                            // The row stores the model's spelling of the name and the parameter's
                            // ElementId as text in cid; found is true.
                            dataTable.Rows.Add(ef.Key, definition1.Id, "", ef.Value.Field_name, paramName, found);
                            existingParameters.Add(paramName);
                            break;
                        }
                    }
                    // A field whose parameter name matches none of the collected parameters is
                    // still listed with an empty cid, so the link stays visible and can be
                    // removed. A field with an empty Revit_parameter is not linked and gets no
                    // row.
                    if (!found && !existingParameters.Contains(findParam) && ef.Value.Revit_parameter != "")
                    {
                        found = true;
                        dataTable.Rows.Add(ef.Key, "", "", ef.Value.Field_name, ef.Value.Revit_parameter, found);
                        existingParameters.Add(ef.Value.Revit_parameter);
                    }
                }
            }

            // The designer starts both Add buttons disabled; they are enabled only when the server
            // returned at least one field.
            if (extraFieldsById.Count > 0)
            {
                btAddExtra.Enabled = true;
                button1.Enabled = true;
            }
            
            return dataTable;
        }

        /// <summary>
        /// Builds the instance-parameter table. Each name from
        /// Utilities.GetQUAVOVEXParametersInstance becomes a row: found = true with the element id
        /// if a matching QUAVOVEX shared parameter exists in the model, otherwise "null" as the id
        /// and found = false.
        /// </summary>
        private DataTable CreateDataTableInstance()
        {
            // These names are added to usedParameters before the loop. That makes both the match
            // branch and the fallback branch skip them, so they never get a row. Example: if the
            // source list contains "QUAVOVEX Instance Date", it shows up in neither grid. A case
            // variant of a name would still pass, because Contains is case-sensitive.
            List<string> quavovexMandatoryParametersInstance = new List<string>
            {
                "QUAVOVEX Instance Doc Link",
                "QUAVOVEX Component Instance Id",
                "QUAVOVEX Instance Date",
                "QUAVOVEX Instance Classificationcode"
            };
            DataTable dataTable = new DataTable();
            dataTable.Columns.Add("id", typeof(string));
            dataTable.Columns.Add("cid", typeof(string));
            dataTable.Columns.Add("newcid", typeof(string));
            dataTable.Columns.Add("Name", typeof(string));
            dataTable.Columns.Add("found", typeof(string));
            dataTable.Clear();

            Document doc = Application.m_UIApp.ActiveUIDocument.Document;

            //Find all parameters in document that are shared parameters
            FilteredElementCollector elementCollector = new FilteredElementCollector(doc).WhereElementIsNotElementType();
            elementCollector.OfClass(typeof(SharedParameterElement));
            List<Element> existingQUAVOVEXParameters = new List<Element>();
            foreach (SharedParameterElement param in elementCollector)
            {
                Autodesk.Revit.DB.InternalDefinition paramDefinition = param.GetDefinition();
                string paramName = paramDefinition.Name;
                if (paramName.StartsWith("QUAVOVEX"))
                {
                    existingQUAVOVEXParameters.Add(param);
                }
            }

            // Supplies the candidate names. Their order only sets the table order before the grid
            // sorts by Name.
            List<string> parameterNames = Utilities.GetQUAVOVEXParametersInstance();

            // Create a list that can hold the "used" parameters
            List<string> usedParameters = new List<string>();
            usedParameters.AddRange(quavovexMandatoryParametersInstance);

            bool found = false; ;
            for (int k = 0; k < parameterNames.Count; k++)
            {
                found = false;
                var parameterTempText = Regex.Replace(parameterNames[k], @"\u00A0", " ");
                
                foreach (Element e in existingQUAVOVEXParameters)
                {
                    SharedParameterElement param = e as SharedParameterElement;
                    Autodesk.Revit.DB.InternalDefinition definition1 = param.GetDefinition();
                    var paramName = Regex.Replace(definition1.Name, @"\u00A0", " ");
                    // A match needs equal names after non-breaking spaces are replaced, compared
                    // ignoring case, and a name not used yet; a name that appears twice in the
                    // source list therefore matches only once.
                    if (definition1.Name.StartsWith("QUAVOVEX") && parameterTempText.Equals(paramName, StringComparison.CurrentCultureIgnoreCase) && !usedParameters.Contains(paramName))
                    {
                        found = true;
                        // The ElementId goes into both id and cid as text. The Remove handler
                        // later parses the id cell back into a number.
                        dataTable.Rows.Add(definition1.Id, definition1.Id, "", paramName, found);  //Id, cid, newcid, name, found
                        usedParameters.Add(paramName);
                        break;
                    }
                }

                if (!found && !usedParameters.Contains(parameterTempText))
                {
                    // A parameter missing from the model gets the literal text "null" as its id
                    // and found false. This branch does not add to usedParameters, so an unmatched
                    // name listed twice produces two rows.
                    dataTable.Rows.Add("null", "", "", parameterTempText, found);
                }

            }
            
            return dataTable;
        }

        /// <summary>
        /// Same construction as CreateDataTableInstance, but for type parameters, with their own
        /// mandatory list and source list.
        /// </summary>
        private DataTable CreateDataTableTypes()
        {
            // Type-side counterpart of the instance mandatory list; these names are excluded from
            // the type grid in the same way.
            List<string> quavovexMandatoryParametersType = new List<string>
            {
                "QUAVOVEX Doc Link",
                "QUAVOVEX Component Type Id",
                "QUAVOVEX Date",
                "QUAVOVEX Classificationcode"
            };
            
            DataTable dataTable = new DataTable();
            dataTable.Columns.Add("id", typeof(string));
            dataTable.Columns.Add("cid", typeof(string));
            dataTable.Columns.Add("newcid", typeof(string));
            dataTable.Columns.Add("Name", typeof(string));
            dataTable.Columns.Add("found", typeof(string));
            dataTable.Clear();
            
            Document doc = Application.m_UIApp.ActiveUIDocument.Document;
            
            //Find all parameters in document that are shared parameters
            FilteredElementCollector elementCollector = new FilteredElementCollector(doc).WhereElementIsNotElementType();
            elementCollector.OfClass(typeof(SharedParameterElement));
            List<Element> existingQUAVOVEXParameters = new List<Element>();
            foreach (SharedParameterElement param in elementCollector)
            {
                Autodesk.Revit.DB.InternalDefinition paramDefinition = param.GetDefinition();
                string paramName = paramDefinition.Name;
                if (paramName.StartsWith("QUAVOVEX"))
                {
                    existingQUAVOVEXParameters.Add(param);
                }
            }

            // Candidate type parameter names. They go through the same non-breaking-space, case
            // and used-name rules as the instance builder.
            List<string> parameterNames = Utilities.GetQUAVOVEXParametersType();

            // Create a list that can hold the "used" parameters
            List<string> usedParameters = new List<string>();
            usedParameters.AddRange(quavovexMandatoryParametersType);

            bool found = false;
            for (int k = 0; k < parameterNames.Count; k++)
            {
                found = false;
                var parameterTempText = Regex.Replace(parameterNames[k], @"\u00A0", " ");
                
                foreach (Element e in existingQUAVOVEXParameters)
                {
                    SharedParameterElement param = e as SharedParameterElement;
                    Autodesk.Revit.DB.InternalDefinition definition1 = param.GetDefinition();
                    var paramName = Regex.Replace(definition1.Name, @"\u00A0", " ");
                    if (definition1.Name.StartsWith("QUAVOVEX") && parameterTempText.Equals(paramName, StringComparison.CurrentCultureIgnoreCase) && !usedParameters.Contains(paramName))
                    {
                        found = true;
                        dataTable.Rows.Add(definition1.Id, definition1.Id, "", paramName, found);  //Id, cid, newcid, name, found
                        usedParameters.Add(paramName);
                        break;
                    }
                }

                if (!found && !usedParameters.Contains(parameterTempText))
                {
                    dataTable.Rows.Add("null", "", "", parameterTempText, found);
                }

            }

            return dataTable;
        }
        
        /// <summary>
        /// Scans the document's shared parameter elements and returns the Id of the first one whose
        /// name equals parmname exactly. Unlike the table builders, it neither replaces
        /// non-breaking spaces nor ignores case. With no match it returns the text "null", the same
        /// placeholder the tables use for a missing parameter.
        /// </summary>
        string FindParamId( string parmname)
        {
            Document doc = Application.m_UIApp.ActiveUIDocument.Document;
            
            //Find all parameters in document that are shared parameters
            FilteredElementCollector elementCollector = new FilteredElementCollector(doc).WhereElementIsNotElementType();
            elementCollector.OfClass(typeof(SharedParameterElement));
            foreach (SharedParameterElement param in elementCollector)
            {
                Autodesk.Revit.DB.InternalDefinition paramDefinition = param.GetDefinition();
                string paramName = paramDefinition.Name;
                if (parmname == paramName)
                {
                    // Value is the 64-bit integer form of the ElementId, written as decimal text.
                    return paramDefinition.Id.Value.ToString();
                }
            }

            return ("null");
        }
        
        /// <summary>
        /// Returns the Tag text's preferred label width plus the image width, capped at 150.
        /// Example: a Tag measuring 40 pixels with a 16-pixel image gives 56; text measuring 140
        /// pixels with the same image gives 156, which is cut to 150.
        /// </summary>
        private int ButtonWidth(DataGridViewImageColumn column)
        {
            
            int width = 150;
            int measuredWidth=0;
            
            // A temporary Label measures the text with its default font and is disposed once the
            // width is taken.
            Label tempLabel = new Label();
            tempLabel.Text = column.Tag.ToString();
            measuredWidth = tempLabel.PreferredWidth + column.Image.Width;
            if (measuredWidth < width ) width  = measuredWidth; //Min width
        
            tempLabel.Dispose();
            return width;
            
        }
        
        // Ensure the QUAVOVEX columns are repainted correctly
        private void DataGridView_CellPainting(object? sender, DataGridViewCellPaintingEventArgs e)
        {
            // Header cells have RowIndex -1 and are left to default painting; only data cells in
            // the named button columns are drawn here.
            int r = e.RowIndex;
            int c = e.ColumnIndex;
            DataGridView dataGrid = sender as DataGridView;
            string columnName = dataGrid.Columns[c].Name;
            if (r > -1)
            {
                if (columnName == "QUAVOVEXButtonsBSAdd" ||
                    columnName == "QUAVOVEXButtonsBSRemove" ||
                    columnName == "QUAVOVEXButtonsBSBSAddExtra" ||
                    columnName == "QUAVOVEXButtonsBSBSRemoveExtra")
                {
                    
                    // The Tag text is drawn to the right of the image and centred vertically using
                    // the grid font. Example: with a cell height of 22 and a font height of 13,
                    // the text starts 11 - 6 = 5 pixels below the cell top.
                    int cellHeight = dataGrid.Rows[r].Cells[c].Size.Height;
                    // FormattedValue of an image cell is its Image, so the cast gives the width of
                    // the icon already drawn.
                    int imageWidth = ((System.Drawing.Image)dataGrid.Rows[r].Cells[c].FormattedValue).Size.Width;
                    int fontHeight = dataGrid.Font.Height; 
                    int halfCellHeight = cellHeight/2;
                    int halfFontHeight = fontHeight/2;
                    int cellBoundsY = (e.CellBounds.Y+(halfCellHeight-halfFontHeight));
                    int cellBoundsX = (e.CellBounds.X + imageWidth);
                    string tag = dataGrid.Columns[c].Tag.ToString();
                    // Background and image are painted first, then the Tag label on top of them;
                    // Handled stops the grid from painting the cell again over it.
                    e.PaintBackground(e.ClipBounds, true);
                    e.PaintContent(e.ClipBounds);
                    using var font = new System.Drawing.Font(dataGrid.Font, FontStyle.Regular);
                    e.Graphics.DrawString(tag, font, Brushes.Black, cellBoundsX, cellBoundsY);
                    e.Handled = true;
                    // Each of the four names checked above starts with this prefix, so disabled
                    // cells always get the second pass.
                    if (columnName.StartsWith("QUAVOVEXButtons"))
                    {
                        var cell = (QUAVOVEXDataGridView.DataGridViewDisableImageCell)dataGrid.Rows[r].Cells[columnName];
                            if (cell.Enabled == false)
                            {
                                // A disabled cell is repainted and its label drawn in light gray,
                                // so it looks inactive over the black text.
                                e.PaintBackground(e.ClipBounds, true);
                                e.PaintContent(e.ClipBounds);
                                e.Graphics.DrawString(tag,
                                    font, Brushes.LightGray,
                                    cellBoundsX, cellBoundsY);
                                e.Handled = true;
                            }
                        
                    }
                
                }
            }

        }
        /// <summary>
        /// Attached to all three grids by the builders; it commits a dirty edit right away so value
        /// changes are processed without leaving the cell.
        /// </summary>
        private void DataGridView_CurrentCellDirtyStateChanged(object? sender, EventArgs e)
        {
            DataGridView dataGrid = sender as DataGridView;
            
            // Check if the current cell is dirty
            if (dataGrid.IsCurrentCellDirty == true)
            {
                // Commit the value change so that it is processed
                dataGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Shared click handler for all three grids. The column name decides the action. Clicks on
        /// the header row give RowIndex -1 and are left alone.
        /// </summary>
        private void DataGridView_CellClick(object? sender, DataGridViewCellEventArgs e)
        {
            DataGridView dataGrid = (sender as DataGridView);
            int r = e.RowIndex;
            if (r < 0)
            {
                return;
            }
            #region paramflag
            // Add creates the named shared parameter in the document through
            // CommandApplicationAddSharedParameter and marks the model sync date "dirty". It then
            // looks up the new element's id by exact name and writes it into the id cell, so a
            // later Remove on the same row can delete it. The Add cell is disabled and Remove
            // enabled.
            if (dataGrid.Columns[e.ColumnIndex].Name == "QUAVOVEXButtonsBSAdd")
            {
                var cell = (QUAVOVEXDataGridView.DataGridViewDisableImageCell)dataGrid.Rows[e.RowIndex].Cells["QUAVOVEXButtonsBSAdd"];
                if (cell.Enabled)
                {
                    var newParameter = dataGrid.Rows[r].Cells["name"].Value.ToString();
                    // The cell is disabled before the Revit calls, so a second click on it does
                    // nothing while the first is in progress.
                    cell.Enabled = false;


                    Document doc = Application.m_UIApp.ActiveUIDocument.Document;
                    Autodesk.Revit.ApplicationServices.Application app = Application.m_UIApp.Application;
                    string message = null;
                    CommandApplicationAddSharedParameter.AddSharedParameters(ref message, app, doc, newParameter);
                    Application.m_revit_nbssyncmodeldate = "dirty";
                    CommandApplicationAddParameter.AddOverride(doc);
                    
                    // FindParamId returns the text "null" if no parameter with exactly this name
                    // is found after the add.
                    dataGrid.Rows[r].Cells["id"].Value = FindParamId(newParameter);
                    var cell1 = (QUAVOVEXDataGridView.DataGridViewDisableImageCell)dataGrid.Rows[r].Cells["QUAVOVEXButtonsBSRemove"];
                    if (cell1.Enabled == false)
                    {
                        cell1.Enabled = true;
                    }
                    string column = dataGrid.SortedColumn.Name;
                    SortOrder so = dataGrid.SortOrder;
                    Dictionary<string, string> newCidById = new Dictionary<string, string>();
                    SaveNewcid(dataGrid, newCidById);
                    dataGrid.Refresh();
                }
            }

            // Remove reads the row's element id, deletes that element inside a transaction, resets
            // the id to "null" and re-enables Add, which puts the row back in its not-found state.
            if (dataGrid.Columns[e.ColumnIndex].Name == "QUAVOVEXButtonsBSRemove")
            {
                var cell = (QUAVOVEXDataGridView.DataGridViewDisableImageCell)dataGrid.Rows[e.RowIndex].Cells["QUAVOVEXButtonsBSRemove"];
                if (cell.Enabled)
                {
                    var removeParameter = dataGrid.Rows[r].Cells["name"].Value.ToString();
                    cell.Enabled = false;


                    Document doc = Application.m_UIApp.ActiveUIDocument.Document;
                    string ParameterIDtext = dataGrid.Rows[r].Cells["id"].Value.ToString();
                    // The id text is parsed as a 32-bit value and widened for the long ElementId
                    // constructor; text such as "123456" becomes 123456. Ids beyond the Int32
                    // range make Convert.ToInt32 throw OverflowException.
                    int paramId = Convert.ToInt32(ParameterIDtext);
                    ElementId elementId = new ElementId((long)paramId);
                         // Revit allows changes to the document only inside a transaction; if
                         // Commit is not reached, disposing the transaction rolls it back.
                         using (Transaction removeSharedParameter = new Transaction(doc))
                         {
                             removeSharedParameter.Start("Remove parameter " + removeParameter);
                             doc.Delete(elementId);
                             removeSharedParameter.Commit();
                         }

                         Application.m_revit_nbssyncmodeldate = "dirty";
                         CommandApplicationAddParameter.AddOverride(doc);
                    
                         dataGrid.Rows[r].Cells["id"].Value = "null";
                         var cell1 = (QUAVOVEXDataGridView.DataGridViewDisableImageCell)dataGrid.Rows[r].Cells["QUAVOVEXButtonsBSAdd"];
                         if (cell1.Enabled == false)
                         {
                             cell1.Enabled = true;
                         }
                         dataGrid.Refresh();
                }
            }

            if (dataGrid.Columns[e.ColumnIndex].Name == "QUAVOVEXButtonsBSBSAddExtra")
            {
                Document doc = Application.m_UIApp.ActiveUIDocument.Document;
                Application.m_revit_nbssyncmodeldate = "dirty";
                CommandApplicationAddParameter.AddOverride(doc);
            }

            // Removing an extra field asks for confirmation, tells the server to store an empty
            // parameter name for the field, and deletes the row from the bound table. The Revit
            // parameter itself stays in the model.
            if (dataGrid.Columns[e.ColumnIndex].Name == "QUAVOVEXButtonsBSBSRemoveExtra")
            {
                var cell = (QUAVOVEXDataGridView.DataGridViewDisableImageCell)dataGrid.Rows[e.RowIndex].Cells["QUAVOVEXButtonsBSBSRemoveExtra"];
                if (cell.Enabled)
                {
                    var parameterName = dataGrid.Rows[r].Cells["Revit parameter"].Value.ToString();
                    // Uses the WPF MessageBox from System.Windows; answering No leaves the row and
                    // the server untouched.
                    MessageBoxResult result = System.Windows.MessageBox.Show(
                                    $"Are you sure you want to remove {parameterName}?",
                                    "Remove parameter",
                                    MessageBoxButton.YesNo);
                                if (result == MessageBoxResult.Yes)
                                {
                                    cell.Enabled = false;

                                    Document doc = Application.m_UIApp.ActiveUIDocument.Document;
                                    // For rows built by CreateDataTableExtra or added after the
                                    // Add dialog, the id cell holds the extra-field Id.
                                    string extraFieldId = dataGrid.Rows[r].Cells["id"].Value.ToString();
                
                                    {
                                        // With the row gone, the field's old parameter name is no
                                        // longer in the grid, so the next Add dialog offers the
                                        // field again.
                                        rest.restCall.PutExtrafield(NBSPID, extraFieldId, "");
                                        // The row is deleted from the bound table: under Mono, Rows.Remove on a
                                        // bound grid takes off another row and leaves the table as it was.
                                        ((DataRowView)dataGrid.Rows[r].DataBoundItem).Delete();
                                        dataGrid.Refresh();
                                    }
                                } else if (result == MessageBoxResult.No)
                                {
                                    //Nothing to do
                                }
                }
            }
            #endregion
        }
        
        /// <summary>
        /// Clears the dictionary, then maps id to newcid for each row whose newcid is non-empty and
        /// differs from cid. Dictionary.Add throws if two such rows share an id.
        /// </summary>
        private void SaveNewcid(DataGridView dataGridView, Dictionary<string, string> newCidById)
        {
            newCidById.Clear();
            foreach (DataGridViewRow r in dataGridView.Rows)
            {
                string id = r.Cells["id"].Value.ToString();
                string cid = r.Cells["cid"].Value.ToString();
                string newcid = r.Cells["newcid"].Value.ToString();
                if (newcid.Length > 0 && cid != newcid)
                {
                    newCidById.Add(id, newcid);
                }
            }
        }
        

        /// <summary>
        /// Fills the Add dialog's two combo boxes, shows it modally, and on OK links the chosen
        /// field to the chosen parameter on the server and adds the row to the extra grid.
        /// </summary>
        private void BtAddExtra_Click(object sender, EventArgs e)
        {
            AddParameterDisplay addParameterDisplay = new AddParameterDisplay();
            // Finds the combos by key two container levels down in the dialog. IndexOfKey returns
            // -1 when the key is missing, and the indexer then throws.
            int parametersComboIndex = addParameterDisplay.Controls[0].Controls[0].Controls.IndexOfKey("CB_parameters");
            System.Windows.Forms.ComboBox parametersComboBox = addParameterDisplay.Controls[0].Controls[0].Controls[parametersComboIndex] as System.Windows.Forms.ComboBox;
            int extraFieldsComboIndex = addParameterDisplay.Controls[0].Controls[0].Controls.IndexOfKey("CB_extrafields");
            System.Windows.Forms.ComboBox extraFieldsComboBox = addParameterDisplay.Controls[0].Controls[0].Controls[extraFieldsComboIndex] as System.Windows.Forms.ComboBox;
          
            
            // Get all loaded parameters
            // Only add the one who doesn't exist beforehand
            List<string> linkedParameterNames = new List<string>();

            // Names already linked in the grid; they are left out of both lists so nothing can be
            // linked twice.
            foreach (DataGridViewRow r in dataGridView_Extra.Rows)
            {
                string linkedName = r.Cells["Revit parameter"].Value.ToString();
                linkedParameterNames.Add(linkedName);
            }

            // Loop all the loaded shared parameters
            List<string> existingParameters = new List<string>();

            // Only parameters not yet linked in the grid are offered, and each name appears once,
            // even if two parameters share a name.
            foreach (Element p in QUAVOVEXExtraParametersAll.OrderBy(p => p.Name))
            {
                if (!existingParameters.Contains(p.Name) && !linkedParameterNames.Contains(p.Name))
                {
                    // Each item shows the parameter name and carries its element id as text, which
                    // becomes the row's cid after OK.
                    parametersComboBox.Items.Add(new Utilities.ComboBoxItem(p.Name, p.Id.Value.ToString()));
                    existingParameters.Add(p.Name);
                }
            }
            
            // These four names are appended unconditionally after the sorted model parameters,
            // each with an empty tag because no element id is looked up for them.
            List<string> includedParameters = new List<string>(new string[] { "Type Comments", "Description", "Keynote", "Type Mark" });
            for (int i = 0; i < includedParameters.Count; i++)
            {
                string builtInName = includedParameters[i];
                parametersComboBox.Items.Add(new Utilities.ComboBoxItem(builtInName, ""));
                existingParameters.Add(builtInName);
            }
            
            // Set the default string
            if (parametersComboBox.Items.Count == 0)
            {
                parametersComboBox.Items.Clear();
                parametersComboBox.Text = "No shared parameters found";
                parametersComboBox.Items.Add(new Utilities.ComboBoxItem("None", "0"));
                parametersComboBox.SelectedIndex = 0;
            }
            else
            {
                parametersComboBox.Text = "Select shared parameter";
                // "None" is placed first and selected, so the dialog opens with nothing chosen.
                parametersComboBox.Items.Insert(0, new Utilities.ComboBoxItem("None", "0"));
                parametersComboBox.SelectedIndex = 0;
            }
            existingParameters.Clear();
            
            // Fields are sorted by their current Revit_parameter, not by field name. Those whose
            // parameter is already in the grid are skipped, and each item shows Field_name with
            // the field Id as its tag.
            foreach (KeyValuePair<string, Extra_Fields> ef in extraFieldsById.OrderBy(ef => ef.Value.Revit_parameter))
            {
                if (!linkedParameterNames.Contains(ef.Value.Revit_parameter))
                {
                    extraFieldsComboBox.Items.Add(new Utilities.ComboBoxItem(ef.Value.Field_name, ef.Value.Id));
                }
            }
            
            // Set the default string
            if (extraFieldsComboBox.Items.Count == 0)
            {
                extraFieldsComboBox.Items.Clear();
                extraFieldsComboBox.Text = "No extra fields found";
                extraFieldsComboBox.Items.Add(new Utilities.ComboBoxItem("None", "0"));
                extraFieldsComboBox.SelectedIndex = 0;
            }
            else
            {
                extraFieldsComboBox.Text = "Select extra field";
                // As for the parameter list, "None" is inserted first and selected by default.
                extraFieldsComboBox.Items.Insert(0, new Utilities.ComboBoxItem("None", "0"));
                extraFieldsComboBox.SelectedIndex = 0;
            }
            
            // Modal; the combos are read after it returns and before the dialog is disposed.
            addParameterDisplay.ShowDialog();

            if (addParameterDisplay.DialogResult == DialogResult.OK)
            {
                // OK is on only when both a field and a parameter other than "None" are chosen.
                Utilities.ComboBoxItem selectedField = (Utilities.ComboBoxItem)extraFieldsComboBox?.SelectedItem;
                var newField = selectedField?.text;
                var fieldId = selectedField?.tag;
                Utilities.ComboBoxItem selectedParameter = (Utilities.ComboBoxItem)parametersComboBox?.SelectedItem;
                var newParameter = selectedParameter?.text;
                var parameterId = selectedParameter?.tag;
                // Stores the link on the server; fieldId is the selected field's Id and
                // newParameter the selected parameter's name.
                rest.restCall.PutExtrafield(NBSPID, fieldId, newParameter); 
                // The field is linked now, so the next Add does not offer it again
                extraFieldsById[fieldId].Revit_parameter = newParameter;
                // The row is added to the DataTable bound to the grid rather than to the grid
                // directly, so the binding shows it.
                DataTable dt = (DataTable)dataGridView_Extra.DataSource;
                // cid gets the parameter's element id text, or an empty string for the four fixed
                // names; found is true like every other row in this table.
                dt.Rows.Add(fieldId, parameterId, "", newField, newParameter, true);
                dataGridView_Extra.Refresh();
                
            }
            // Disposed only after the selections have been read from its combo boxes.
            addParameterDisplay.Dispose();
        }
        

        #region Events
        /// <summary>
        /// The grid actions have already changed the document and the server by this point; closing
        /// with Cancel does not undo them.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
        }

        /// <summary>
        /// Only sets the result and closes; every add, remove and link happened when its button was
        /// clicked.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        {
                this.DialogResult = DialogResult.OK;
                this.Close();
        }

        /// <summary>
        /// The grids sit inside groupBox2, whose font is bold, so every cell is given a regular
        /// font. Selected cells also keep their normal colours, which hides the selection
        /// highlight.
        /// </summary>
        private void DataGridView_CellFormatting(object? sender, DataGridViewCellFormattingEventArgs e)
        { 
            DataGridView dataGrid = sender as DataGridView;
            if ((e.ColumnIndex >= 0 && e.RowIndex >= 0) && dataGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Selected == true)
            {
                e.CellStyle.Font = new System.Drawing.Font(e.CellStyle.Font, FontStyle.Regular);
                e.CellStyle.SelectionForeColor = e.CellStyle.ForeColor;
                e.CellStyle.SelectionBackColor = e.CellStyle.BackColor;
            }
            else
            {
                e.CellStyle.Font = new System.Drawing.Font(e.CellStyle.Font, FontStyle.Regular);
            }
        }

        /// <summary>
        /// Opens the additional settings dialog modally; nothing here reacts to its result.
        /// </summary>
        private void pB_SettingsAdditional_Click(object sender, EventArgs e)
        {
            SettingsAdditionalDisplay additionalSettings = new SettingsAdditionalDisplay();
            additionalSettings.ShowDialog();
            if (additionalSettings.DialogResult == DialogResult.OK)
            {
            }
        }
        

        /// <summary>
        /// All three panels start visible and all headers start checked, so the arrows first show
        /// the expanded state.
        /// </summary>
        private void InitializeExpanders()
        {
            ArrowToggleButton_Helper.ArrowToggleButton_Init(this.radioButton_Expander1);
            ArrowToggleButton_Helper.ArrowToggleButton_Init(this.radioButton_Expander2);
            ArrowToggleButton_Helper.ArrowToggleButton_Init(this.radioButton_Expander3);
        }

        /// <summary>
        /// Shows or hides panel 1 and moves the headers and panels below it by the panel's height,
        /// changing the form height by the same amount. Example: with height 170, hiding moves
        /// radioButton_Expander2 from 251 to 81 and panel_Expander2 from 274 to 104, and the form
        /// shrinks by 170.
        /// </summary>
        private void toggle_Expander1(Boolean willShow)
        {

            // The height is read before Visible changes, so the same amount is added on show and
            // taken away on hide.
            int h = this.panel_Expander1.Height;  // The height of the content panel.

            this.panel_Expander1.Visible = willShow;
            
            if (willShow)
            {
                this.radioButton_Expander2.Top += h;
                this.panel_Expander2.Top += h;
                this.radioButton_Expander3.Top += h;
                this.panel_Expander3.Top += h;

                this.Height += h;
            }
            else
            {
                this.radioButton_Expander2.Top -= h;
                this.panel_Expander2.Top -= h;

                this.radioButton_Expander3.Top -= h;
                this.panel_Expander3.Top -= h;

                this.Height -= h;
            }

        }

        /// <summary>
        /// Same as toggle_Expander1, but only the third header and panel lie below panel 2.
        /// </summary>
        private void toggle_Expander2(Boolean willShow)
        {

            int h = this.panel_Expander2.Height;  // The height of the content panel.

            this.panel_Expander2.Visible = willShow;

            if (willShow)
            {
                this.radioButton_Expander3.Top += h;
                this.panel_Expander3.Top += h;

                this.Height += h;
            }
            else
            {
                this.radioButton_Expander3.Top -= h;
                this.panel_Expander3.Top -= h;

                this.Height -= h;
            }

        }
        
        /// <summary>
        /// Nothing lies below panel 3, so only the form height changes.
        /// </summary>
        private void toggle_Expander3(Boolean willShow)
        {

            int h = this.panel_Expander3.Height;  // The height of the content panel.

            this.panel_Expander3.Visible = willShow;

            if (willShow)
            {
                this.Height += h;
            }
            else
            {
                this.Height -= h;
            }

        }


        private void radioButton_Expander1_Click(object sender, EventArgs e)
        {
            // Flips the panel from its current visibility, so each click toggles it whatever the
            // radio button's checked state.
            toggle_Expander1(!this.panel_Expander1.Visible);
            Invalidate();
        }

        private void radioButton_Expander2_Click(object sender, EventArgs e)
        {
            toggle_Expander2(!this.panel_Expander2.Visible);
            Invalidate();
        }
        
        private void radioButton_Expander3_Click(object sender, EventArgs e)
        {
            toggle_Expander3(!this.panel_Expander3.Visible);
            Invalidate();
        }

        private void radioButton_Expander1_Paint(object sender, PaintEventArgs e)
        {
            // Draws the header's arrow from panel 1's visibility, so it shows whether the panel is
            // expanded.
            ArrowToggleButton_Helper.ArrowToggleButton_Paint(sender, e, this.panel_Expander1.Visible);
        }
        
        private void radioButton_Expander2_Paint(object sender, PaintEventArgs e)
        {
            ArrowToggleButton_Helper.ArrowToggleButton_Paint(sender, e, this.panel_Expander2.Visible);
        }
        private void radioButton_Expander3_Paint(object sender, PaintEventArgs e)
        {
            ArrowToggleButton_Helper.ArrowToggleButton_Paint(sender, e, this.panel_Expander3.Visible);
        }
        
#endregion

        /// <summary>
        /// Disposes designer-owned components before the base form releases its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout. All three grids share the CellClick, CellFormatting and
        /// CellPainting handlers, button1 in panel 3 runs BtAddExtra_Click, and Load is wired to
        /// ParameterDisplay_Load.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParameterDisplay));
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.panel_Expander3 = new System.Windows.Forms.Panel();
            this.dataGridView_Extra = new System.Windows.Forms.DataGridView();
            this.button1 = new System.Windows.Forms.Button();
            this.radioButton_Expander3 = new System.Windows.Forms.RadioButton();
            this.panel_Expander2 = new System.Windows.Forms.Panel();
            this.dataGridView_Instance = new System.Windows.Forms.DataGridView();
            this.radioButton_Expander2 = new System.Windows.Forms.RadioButton();
            this.panel_Expander1 = new System.Windows.Forms.Panel();
            this.dataGridView_Types = new System.Windows.Forms.DataGridView();
            this.radioButton_Expander1 = new System.Windows.Forms.RadioButton();
            this.pB_SettingsAdditional = new System.Windows.Forms.PictureBox();
            this.btAddExtra = new System.Windows.Forms.Button();
            this.dataGridView3 = new System.Windows.Forms.DataGridView();
            this.groupBox2.SuspendLayout();
            this.panel_Expander3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Extra)).BeginInit();
            this.panel_Expander2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Instance)).BeginInit();
            this.panel_Expander1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Types)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pB_SettingsAdditional)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView3)).BeginInit();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.cancelButton.Location = new System.Drawing.Point(10, 716);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(712, 25);
            this.cancelButton.TabIndex = 24;
            this.cancelButton.Text = "&Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // okButton
            // 
            this.okButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.okButton.Location = new System.Drawing.Point(10, 741);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(712, 25);
            this.okButton.TabIndex = 23;
            this.okButton.Text = "&Save";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.Color.Transparent;
            this.groupBox2.Controls.Add(this.panel_Expander3);
            this.groupBox2.Controls.Add(this.radioButton_Expander3);
            this.groupBox2.Controls.Add(this.panel_Expander2);
            this.groupBox2.Controls.Add(this.radioButton_Expander2);
            this.groupBox2.Controls.Add(this.panel_Expander1);
            this.groupBox2.Controls.Add(this.radioButton_Expander1);
            this.groupBox2.Controls.Add(this.pB_SettingsAdditional);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.groupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox2.Location = new System.Drawing.Point(10, 10);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(3, 25, 3, 3);
            this.groupBox2.Size = new System.Drawing.Size(712, 706);
            this.groupBox2.TabIndex = 27;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "QUAVOVEX Nordic parameters";
            // 
            // panel_Expander3
            // 
            this.panel_Expander3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_Expander3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel_Expander3.Controls.Add(this.dataGridView_Extra);
            this.panel_Expander3.Controls.Add(this.button1);
            this.panel_Expander3.Location = new System.Drawing.Point(18, 473);
            this.panel_Expander3.Name = "panel_Expander3";
            this.panel_Expander3.Padding = new System.Windows.Forms.Padding(3);
            this.panel_Expander3.Size = new System.Drawing.Size(678, 219);
            this.panel_Expander3.TabIndex = 30;
            // 
            // dataGridView_Extra
            // 
            this.dataGridView_Extra.AllowUserToAddRows = false;
            this.dataGridView_Extra.AllowUserToDeleteRows = false;
            this.dataGridView_Extra.AllowUserToResizeRows = false;
            this.dataGridView_Extra.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView_Extra.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView_Extra.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView_Extra.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridView_Extra.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_Extra.Location = new System.Drawing.Point(5, 11);
            this.dataGridView_Extra.MultiSelect = false;
            this.dataGridView_Extra.Name = "dataGridView_Extra";
            this.dataGridView_Extra.ReadOnly = true;
            this.dataGridView_Extra.RowHeadersWidth = 51;
            this.dataGridView_Extra.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView_Extra.ShowCellToolTips = false;
            this.dataGridView_Extra.Size = new System.Drawing.Size(669, 148);
            this.dataGridView_Extra.TabIndex = 21;
            this.dataGridView_Extra.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellClick);
            this.dataGridView_Extra.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.DataGridView_CellFormatting);
            this.dataGridView_Extra.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.DataGridView_CellPainting);
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Enabled = false;
            this.button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.button1.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.button1.Location = new System.Drawing.Point(603, 165);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 28;
            this.button1.Text = "Add...";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.BtAddExtra_Click);
            // 
            // radioButton_Expander3
            // 
            this.radioButton_Expander3.AutoSize = true;
            this.radioButton_Expander3.Checked = true;
            this.radioButton_Expander3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButton_Expander3.Location = new System.Drawing.Point(18, 450);
            this.radioButton_Expander3.Name = "radioButton_Expander3";
            this.radioButton_Expander3.Padding = new System.Windows.Forms.Padding(0, 0, 30, 0);
            this.radioButton_Expander3.Size = new System.Drawing.Size(134, 17);
            this.radioButton_Expander3.TabIndex = 29;
            this.radioButton_Expander3.TabStop = true;
            this.radioButton_Expander3.Text = "Extra parameters";
            this.radioButton_Expander3.UseVisualStyleBackColor = true;
            this.radioButton_Expander3.Click += new System.EventHandler(this.radioButton_Expander3_Click);
            this.radioButton_Expander3.Paint += new System.Windows.Forms.PaintEventHandler(this.radioButton_Expander3_Paint);
            // 
            // panel_Expander2
            // 
            this.panel_Expander2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_Expander2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel_Expander2.Controls.Add(this.dataGridView_Instance);
            this.panel_Expander2.Location = new System.Drawing.Point(18, 274);
            this.panel_Expander2.Name = "panel_Expander2";
            this.panel_Expander2.Padding = new System.Windows.Forms.Padding(3);
            this.panel_Expander2.Size = new System.Drawing.Size(678, 170);
            this.panel_Expander2.TabIndex = 25;
            // 
            // dataGridView_Instance
            // 
            this.dataGridView_Instance.AllowUserToAddRows = false;
            this.dataGridView_Instance.AllowUserToDeleteRows = false;
            this.dataGridView_Instance.AllowUserToResizeRows = false;
            this.dataGridView_Instance.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView_Instance.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView_Instance.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView_Instance.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridView_Instance.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_Instance.Location = new System.Drawing.Point(5, 11);
            this.dataGridView_Instance.MultiSelect = false;
            this.dataGridView_Instance.Name = "dataGridView_Instance";
            this.dataGridView_Instance.ReadOnly = true;
            this.dataGridView_Instance.RowHeadersWidth = 51;
            this.dataGridView_Instance.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView_Instance.ShowCellToolTips = false;
            this.dataGridView_Instance.Size = new System.Drawing.Size(669, 148);
            this.dataGridView_Instance.TabIndex = 20;
            this.dataGridView_Instance.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellClick);
            this.dataGridView_Instance.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.DataGridView_CellFormatting);
            this.dataGridView_Instance.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.DataGridView_CellPainting);
            // 
            // radioButton_Expander2
            // 
            this.radioButton_Expander2.AutoSize = true;
            this.radioButton_Expander2.Checked = true;
            this.radioButton_Expander2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButton_Expander2.Location = new System.Drawing.Point(18, 251);
            this.radioButton_Expander2.Name = "radioButton_Expander2";
            this.radioButton_Expander2.Padding = new System.Windows.Forms.Padding(0, 0, 30, 0);
            this.radioButton_Expander2.Size = new System.Drawing.Size(151, 17);
            this.radioButton_Expander2.TabIndex = 24;
            this.radioButton_Expander2.TabStop = true;
            this.radioButton_Expander2.Text = "Instance parameters";
            this.radioButton_Expander2.UseVisualStyleBackColor = true;
            this.radioButton_Expander2.Click += new System.EventHandler(this.radioButton_Expander2_Click);
            this.radioButton_Expander2.Paint += new System.Windows.Forms.PaintEventHandler(this.radioButton_Expander2_Paint);
            // 
            // panel_Expander1
            // 
            this.panel_Expander1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_Expander1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel_Expander1.Controls.Add(this.dataGridView_Types);
            this.panel_Expander1.Location = new System.Drawing.Point(18, 75);
            this.panel_Expander1.Name = "panel_Expander1";
            this.panel_Expander1.Padding = new System.Windows.Forms.Padding(3);
            this.panel_Expander1.Size = new System.Drawing.Size(678, 170);
            this.panel_Expander1.TabIndex = 23;
            // 
            // dataGridView_Types
            // 
            this.dataGridView_Types.AllowUserToAddRows = false;
            this.dataGridView_Types.AllowUserToDeleteRows = false;
            this.dataGridView_Types.AllowUserToResizeRows = false;
            this.dataGridView_Types.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView_Types.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView_Types.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView_Types.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridView_Types.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_Types.Location = new System.Drawing.Point(5, 11);
            this.dataGridView_Types.MultiSelect = false;
            this.dataGridView_Types.Name = "dataGridView_Types";
            this.dataGridView_Types.ReadOnly = true;
            this.dataGridView_Types.RowHeadersWidth = 51;
            this.dataGridView_Types.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView_Types.ShowCellToolTips = false;
            this.dataGridView_Types.Size = new System.Drawing.Size(669, 148);
            this.dataGridView_Types.TabIndex = 19;
            this.dataGridView_Types.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellClick);
            this.dataGridView_Types.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.DataGridView_CellFormatting);
            this.dataGridView_Types.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.DataGridView_CellPainting);
            // 
            // radioButton_Expander1
            // 
            this.radioButton_Expander1.AutoSize = true;
            this.radioButton_Expander1.Checked = true;
            this.radioButton_Expander1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButton_Expander1.Location = new System.Drawing.Point(18, 52);
            this.radioButton_Expander1.Name = "radioButton_Expander1";
            this.radioButton_Expander1.Padding = new System.Windows.Forms.Padding(0, 0, 30, 0);
            this.radioButton_Expander1.Size = new System.Drawing.Size(134, 17);
            this.radioButton_Expander1.TabIndex = 22;
            this.radioButton_Expander1.TabStop = true;
            this.radioButton_Expander1.Text = "Type parameters";
            this.radioButton_Expander1.UseVisualStyleBackColor = true;
            this.radioButton_Expander1.Click += new System.EventHandler(this.radioButton_Expander1_Click);
            this.radioButton_Expander1.Paint += new System.Windows.Forms.PaintEventHandler(this.radioButton_Expander1_Paint);
            // 
            // pB_SettingsAdditional
            // 
            this.pB_SettingsAdditional.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pB_SettingsAdditional.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pB_SettingsAdditional.Image = Properties.Resources.Settings32x32;
            this.pB_SettingsAdditional.Location = new System.Drawing.Point(672, 3);
            this.pB_SettingsAdditional.Name = "pB_SettingsAdditional";
            this.pB_SettingsAdditional.Padding = new System.Windows.Forms.Padding(0, 5, 5, 0);
            this.pB_SettingsAdditional.Size = new System.Drawing.Size(37, 37);
            this.pB_SettingsAdditional.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pB_SettingsAdditional.TabIndex = 21;
            this.pB_SettingsAdditional.TabStop = false;
            this.pB_SettingsAdditional.Click += new System.EventHandler(this.pB_SettingsAdditional_Click);
            // 
            // btAddExtra
            // 
            this.btAddExtra.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btAddExtra.Enabled = false;
            this.btAddExtra.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.btAddExtra.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.btAddExtra.Location = new System.Drawing.Point(622, 206);
            this.btAddExtra.Name = "btAddExtra";
            this.btAddExtra.Size = new System.Drawing.Size(75, 23);
            this.btAddExtra.TabIndex = 20;
            this.btAddExtra.Text = "Add...";
            this.btAddExtra.UseVisualStyleBackColor = true;
            this.btAddExtra.Click += new System.EventHandler(this.BtAddExtra_Click);
            // 
            // dataGridView3
            // 
            this.dataGridView3.AllowUserToAddRows = false;
            this.dataGridView3.AllowUserToDeleteRows = false;
            this.dataGridView3.AllowUserToResizeRows = false;
            this.dataGridView3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView3.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView3.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView3.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridView3.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView3.Location = new System.Drawing.Point(5, 11);
            this.dataGridView3.MultiSelect = false;
            this.dataGridView3.Name = "dataGridView3";
            this.dataGridView3.ReadOnly = true;
            this.dataGridView3.RowHeadersWidth = 51;
            this.dataGridView3.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView3.ShowCellToolTips = false;
            this.dataGridView3.Size = new System.Drawing.Size(669, 148);
            this.dataGridView3.TabIndex = 20;
            // 
            // ParameterDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(732, 776);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(200, 200);
            this.Name = "ParameterDisplay";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "QUAVOVEX Nordic - Manage parameters";
            this.Load += new System.EventHandler(this.ParameterDisplay_Load);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.panel_Expander3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Extra)).EndInit();
            this.panel_Expander2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Instance)).EndInit();
            this.panel_Expander1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Types)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pB_SettingsAdditional)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView3)).EndInit();
            this.ResumeLayout(false);
        }
    }

}
