/*
 * Lets the user pick one entry from a list. OK stays disabled until the list has a selection, and
 * each button closes the dialog through its own DialogResult.
 */
using System.Windows.Forms;

namespace DraveRio.RevitTools
{
    /// <summary>
    /// Chooser of a rename field: the settings dialog fills listBox1 with the fields and inserts
    /// the one selected when OK closes it.
    /// </summary>
    public class FieldsDisplay : System.Windows.Forms.Form
    {
        private ListBox listBox1;
        private Button BT_OK;
        private Button BT_Cancel;

        public FieldsDisplay()
        {
            InitializeComponent();
        }

        private void ListBox1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // OK needs a chosen field
            BT_OK.Enabled = listBox1.SelectedIndex >= 0;
        }

        /// <summary>
        /// OK starts disabled, which matches the handler's rule while the list is still empty.
        /// </summary>
        private void InitializeComponent()
        {
            listBox1 = new ListBox();
            BT_OK = new Button();
            BT_Cancel = new Button();
            SuspendLayout();

            listBox1.Location = new System.Drawing.Point(12, 12);
            listBox1.Size = new System.Drawing.Size(300, 260);
            listBox1.Name = "listBox1";
            listBox1.SelectedIndexChanged += ListBox1_SelectedIndexChanged;

            BT_OK.Text = "OK";
            BT_OK.DialogResult = DialogResult.OK;
            BT_OK.Enabled = false;
            BT_OK.Location = new System.Drawing.Point(156, 282);
            BT_OK.Name = "BT_OK";

            BT_Cancel.Text = "Cancel";
            BT_Cancel.DialogResult = DialogResult.Cancel;
            BT_Cancel.Location = new System.Drawing.Point(237, 282);
            BT_Cancel.Name = "BT_Cancel";

            AcceptButton = BT_OK;
            CancelButton = BT_Cancel;
            ClientSize = new System.Drawing.Size(324, 318);
            Controls.Add(listBox1);
            Controls.Add(BT_OK);
            Controls.Add(BT_Cancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FieldsDisplay";
            StartPosition = FormStartPosition.CenterParent;
            Text = "QUAVOVEX Nordic - Fields";
            ResumeLayout(false);
        }
    }
}
