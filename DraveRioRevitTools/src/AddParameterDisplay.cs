/*
 * Pairs a project extra field with a model parameter through two drop-down lists in a group box
 * inside a padded panel, with OK and Cancel docked below. Both lists share one selection handler,
 * which keeps OK disabled until each list holds a real choice.
 */
using System;
using System.Windows.Forms;

namespace DraveRio.RevitTools
{
    /// <summary>
    /// Links an extra field of the project to a model parameter. The caller fills both lists, with
    /// "None" first, and finds them as Controls[0].Controls[0]; OK is on only when both are chosen.
    /// </summary>
    public class AddParameterDisplay : System.Windows.Forms.Form
    {
        private Panel panel1;
        private GroupBox groupBox1;
        private System.Windows.Forms.Label LB_extrafields;
        private System.Windows.Forms.Label LB_parameters;
        private ComboBox CB_extrafields;
        private ComboBox CB_parameters;
        private Button BT_OK;
        private Button BT_Cancel;

        public AddParameterDisplay()
        {
            InitializeComponent();
        }

        private void CB_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is the "None" entry and -1 means nothing is chosen, so > 0 on both lists is
            // the whole rule.
            BT_OK.Enabled = CB_extrafields.SelectedIndex > 0 && CB_parameters.SelectedIndex > 0;
        }

        private void InitializeComponent()
        {
            panel1 = new Panel();
            groupBox1 = new GroupBox();
            LB_extrafields = new System.Windows.Forms.Label();
            LB_parameters = new System.Windows.Forms.Label();
            CB_extrafields = new ComboBox();
            CB_parameters = new ComboBox();
            BT_OK = new Button();
            BT_Cancel = new Button();
            SuspendLayout();

            LB_extrafields.Text = "Extra field";
            LB_extrafields.Location = new System.Drawing.Point(12, 24);
            LB_extrafields.Size = new System.Drawing.Size(100, 20);
            LB_extrafields.Name = "LB_extrafields";

            CB_extrafields.DropDownStyle = ComboBoxStyle.DropDownList;
            CB_extrafields.Location = new System.Drawing.Point(120, 21);
            CB_extrafields.Size = new System.Drawing.Size(220, 21);
            CB_extrafields.Name = "CB_extrafields";
            CB_extrafields.SelectedIndexChanged += CB_SelectedIndexChanged;

            LB_parameters.Text = "Parameter";
            LB_parameters.Location = new System.Drawing.Point(12, 54);
            LB_parameters.Size = new System.Drawing.Size(100, 20);
            LB_parameters.Name = "LB_parameters";

            CB_parameters.DropDownStyle = ComboBoxStyle.DropDownList;
            CB_parameters.Location = new System.Drawing.Point(120, 51);
            CB_parameters.Size = new System.Drawing.Size(220, 21);
            CB_parameters.Name = "CB_parameters";
            CB_parameters.SelectedIndexChanged += CB_SelectedIndexChanged;

            groupBox1.Text = "Link extra field to parameter";
            groupBox1.Dock = DockStyle.Fill;
            groupBox1.Name = "groupBox1";
            groupBox1.Controls.Add(CB_parameters);
            groupBox1.Controls.Add(CB_extrafields);
            groupBox1.Controls.Add(LB_parameters);
            groupBox1.Controls.Add(LB_extrafields);

            panel1.Dock = DockStyle.Fill;
            panel1.Padding = new Padding(10);
            panel1.Name = "panel1";
            panel1.Controls.Add(groupBox1);

            BT_OK.Text = "OK";
            BT_OK.DialogResult = DialogResult.OK;
            BT_OK.Enabled = false;
            BT_OK.Dock = DockStyle.Bottom;
            BT_OK.Name = "BT_OK";

            BT_Cancel.Text = "Cancel";
            BT_Cancel.DialogResult = DialogResult.Cancel;
            BT_Cancel.Dock = DockStyle.Bottom;
            BT_Cancel.Name = "BT_Cancel";

            AcceptButton = BT_OK;
            CancelButton = BT_Cancel;
            ClientSize = new System.Drawing.Size(384, 160);
            // The panel first: the caller reaches the lists through Controls[0]
            Controls.Add(panel1);
            Controls.Add(BT_Cancel);
            Controls.Add(BT_OK);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AddParameterDisplay";
            StartPosition = FormStartPosition.CenterParent;
            Text = "QUAVOVEX Nordic - Link extra field";
            ResumeLayout(false);
        }
    }
}
