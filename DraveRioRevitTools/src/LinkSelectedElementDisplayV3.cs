/*
 * Every choice, from the tree or from either grid, goes through SelectComponent. It stores the id
 * in chosenId and marks that component's row in both grids, so switching tabs keeps the choice.
 * ShowChosen reapplies the choice when the form is first shown and on every tab change. Rows and
 * tree come from static state of CommandApplicationLinkSelectedElement and
 * CommandApplicationTreenode, which must be ready before construction.
 */
using System.Windows.Forms;
using DraveRio.RevitTools.Objects;

namespace DraveRio.RevitTools
{
    /// <summary>
    /// Picks the component that CommandApplicationLinkSelectedElement links to its selection: the
    /// project's classification tree with its search, and the project's components in a grid per
    /// tab (Instance: the selected elements, Type: their types). Link closes with OK, Reset with
    /// Retry; the command reads the selected tab, its grid's selected row and tabControl1's Tag.
    /// </summary>
    public class LinkSelectedElementDisplayV3 : System.Windows.Forms.Form
    {
        private System.Windows.Forms.TextBox textBoxSearch;
        private Button BT_Search;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.TabControl tabControl1;
        private TabPage tabInstance;
        private TabPage tabType;
        private System.Windows.Forms.DataGridView dataGridViewInstance;
        private System.Windows.Forms.DataGridView dataGridViewTypes;
        private Button BT_Link;
        private Button BT_Reset;
        private Button BT_Cancel;
        /// <summary>
        /// Id of the last component chosen, kept so a choice survives tab switches and the grids'
        /// own first-row selection; it is null until the first choice.
        /// </summary>
        private string chosenId;

        public LinkSelectedElementDisplayV3()
        {
            // The tree is fetched from the service for the model's project
            CommandApplicationTreenode.GenerateTreenode();
            // This must follow GenerateTreenode, because InitializeComponent takes
            // CommandApplicationTreenode.QUAVOVEXTempTreeView as treeView1 and uses an empty tree
            // only when that is null.
            InitializeComponent();

            RestService.Components_v2 components_v2 = CommandApplicationLinkSelectedElement.rest.components_v2;
            // Only these two metadata fields are copied into the Tag.
            tabControl1.Tag = new QUAVOVEXMeta
            {
                Server_timestamp = components_v2.Meta.Server_timestamp,
                Classification_system_name = components_v2.Meta.Classification_system_name
            };
            foreach (RestService.Component component in components_v2.Components)
            {
                // For example, code "21", separator "." and serial "3" display as "21.3".
                string code = component.Classificationcode + component.Classificationcode_separator + component.Classificationserial;
                // Column 4 holds the component itself
                dataGridViewInstance.Rows.Add(code, component.Name, component.Measure_name, component.Tender_title, component);
                // Both grids get identical rows in the same order, so a component sits at the same
                // row index in either grid.
                dataGridViewTypes.Rows.Add(code, component.Name, component.Measure_name, component.Tender_title, component);
            }
            tabInstance.Text = "Instance (" + CommandApplicationLinkSelectedElement.selectedElements.Count + " selected)";
            tabType.Text = "Type (" + CommandApplicationLinkSelectedElement.selectedTypeElements.Count + " selected)";
        }

        /// <summary>
        /// Selects the component's row in both grids, so either tab links it.
        /// </summary>
        private void SelectComponent(string id)
        {
            chosenId = id;
            foreach (System.Windows.Forms.DataGridView grid in new[] { dataGridViewInstance, dataGridViewTypes })
            {
                foreach (DataGridViewRow row in grid.Rows)
                {
                    // Cells[4] is the hidden column that holds the Component added in the
                    // constructor.
                    if (((RestService.Component)row.Cells[4].Value).Id == id)
                    {
                        grid.CurrentCell = row.Cells[0];
                        row.Selected = true;
                    }
                }
            }
            // A choice from the tree or a grid is what makes Link and Reset available.
            BT_Link.Enabled = true;
            BT_Reset.Enabled = true;
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Components are the nodes with image 2; their Tag is the component id
            if (e.Node.ImageIndex == 2)
            {
                SelectComponent(e.Node.Tag as string);
            }
        }

        private void dataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex is -1 when the header row is clicked.
            if (e.RowIndex >= 0)
            {
                SelectComponent(((RestService.Component)((System.Windows.Forms.DataGridView)sender).Rows[e.RowIndex].Cells[4].Value).Id);
            }
        }

        /// <summary>
        /// A grid selects its first row when it is first shown: the chosen component (or none) is
        /// selected again.
        /// </summary>
        private void ShowChosen(object sender, System.EventArgs e)
        {
            // Both grids are cleared first, so with nothing chosen no grid shows a row as
            // selected.
            dataGridViewInstance.ClearSelection();
            dataGridViewTypes.ClearSelection();
            if (chosenId != null)
            {
                SelectComponent(chosenId);
            }
        }

        /// <summary>
        /// Builds a read-only grid that selects one row at a time. Column 4 is hidden, and
        /// SelectComponent and dataGridView_CellClick read it by that index, so the column order
        /// must match the constructor's Rows.Add calls.
        /// </summary>
        private static System.Windows.Forms.DataGridView Grid(string name)
        {
            System.Windows.Forms.DataGridView grid = new System.Windows.Forms.DataGridView();
            grid.Name = name;
            grid.Dock = DockStyle.Fill;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.ReadOnly = true;
            grid.RowHeadersVisible = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.MultiSelect = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.Columns.Add("Code", "Code");
            grid.Columns.Add("Name", "Name");
            grid.Columns.Add("Measurement", "Measurement");
            grid.Columns.Add("Tender", "Tender");
            grid.Columns.Add("Component", "Component");
            // Name gets twice the default fill weight of 100.
            grid.Columns[1].FillWeight = 200;
            grid.Columns[4].Visible = false;
            return grid;
        }

        /// <summary>
        /// treeView1 is the tree that GenerateTreenode built, not a new control; Search hands it,
        /// the text box and BT_Link to FindInTreeView.
        /// </summary>
        private void InitializeComponent()
        {
            textBoxSearch = new System.Windows.Forms.TextBox();
            BT_Search = new Button();
            treeView1 = CommandApplicationTreenode.QUAVOVEXTempTreeView ?? new System.Windows.Forms.TreeView();
            tabControl1 = new System.Windows.Forms.TabControl();
            tabInstance = new TabPage();
            tabType = new TabPage();
            dataGridViewInstance = Grid("dataGridViewInstance");
            dataGridViewTypes = Grid("dataGridViewTypes");
            BT_Link = new Button();
            BT_Reset = new Button();
            BT_Cancel = new Button();
            SuspendLayout();

            textBoxSearch.Location = new System.Drawing.Point(12, 12);
            textBoxSearch.Size = new System.Drawing.Size(250, 20);
            textBoxSearch.Name = "textBoxSearch";

            BT_Search.Text = "Search";
            BT_Search.Location = new System.Drawing.Point(268, 10);
            BT_Search.Name = "BT_Search";
            BT_Search.Click += (s, e) => CommandApplicationTreenode.FindInTreeView(treeView1, textBoxSearch, BT_Link);

            treeView1.Location = new System.Drawing.Point(12, 40);
            treeView1.Size = new System.Drawing.Size(331, 400);
            treeView1.Name = "treeView1";
            treeView1.HideSelection = false;
            treeView1.AfterSelect += treeView1_AfterSelect;

            tabInstance.Name = "tabInstance";
            tabInstance.Controls.Add(dataGridViewInstance);
            tabType.Name = "tabType";
            tabType.Controls.Add(dataGridViewTypes);
            dataGridViewInstance.CellClick += dataGridView_CellClick;
            dataGridViewTypes.CellClick += dataGridView_CellClick;

            tabControl1.Location = new System.Drawing.Point(355, 12);
            tabControl1.Size = new System.Drawing.Size(520, 428);
            tabControl1.Name = "tabControl1";
            tabControl1.Controls.Add(tabInstance);
            tabControl1.Controls.Add(tabType);
            tabControl1.SelectedIndexChanged += ShowChosen;

            BT_Link.Text = "Link";
            BT_Link.DialogResult = DialogResult.OK;
            BT_Link.Enabled = false;
            BT_Link.Location = new System.Drawing.Point(638, 452);
            BT_Link.Name = "BT_Link";

            BT_Reset.Text = "Reset";
            BT_Reset.DialogResult = DialogResult.Retry;
            BT_Reset.Enabled = false;
            BT_Reset.Location = new System.Drawing.Point(719, 452);
            BT_Reset.Name = "BT_Reset";

            BT_Cancel.Text = "Cancel";
            BT_Cancel.DialogResult = DialogResult.Cancel;
            BT_Cancel.Location = new System.Drawing.Point(800, 452);
            BT_Cancel.Name = "BT_Cancel";

            CancelButton = BT_Cancel;
            ClientSize = new System.Drawing.Size(887, 487);
            Controls.Add(textBoxSearch);
            Controls.Add(BT_Search);
            Controls.Add(treeView1);
            Controls.Add(tabControl1);
            Controls.Add(BT_Link);
            Controls.Add(BT_Reset);
            Controls.Add(BT_Cancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "LinkSelectedElementDisplayV3";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "QUAVOVEX Nordic - Link Selected Element";
            Shown += ShowChosen;
            ResumeLayout(false);
        }
    }
}
