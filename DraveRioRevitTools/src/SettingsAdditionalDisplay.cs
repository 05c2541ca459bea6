/*
 * Shows one line of text with OK and Cancel. The public constructor passes the default text and
 * caption to the protected one, which a subclass can call with its own.
 */
using System.Windows.Forms;

namespace DraveRio.RevitTools
{
    /// <summary>
    /// Additional settings of the parameter dialog. This version holds none; OK and Cancel close it.
    /// </summary>
    public class SettingsAdditionalDisplay : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label LB_None;
        private Button BT_OK;
        private Button BT_Cancel;

        public SettingsAdditionalDisplay() : this("No additional settings.", "QUAVOVEX Nordic - Additional settings")
        {
        }

        protected SettingsAdditionalDisplay(string text, string caption)
        {
            InitializeComponent();
            // Both are set after InitializeComponent, which creates LB_None and sets no caption.
            LB_None.Text = text;
            Text = caption;
        }

        private void InitializeComponent()
        {
            LB_None = new System.Windows.Forms.Label();
            BT_OK = new Button();
            BT_Cancel = new Button();
            SuspendLayout();

            LB_None.Location = new System.Drawing.Point(12, 12);
            LB_None.Size = new System.Drawing.Size(300, 20);
            LB_None.Name = "LB_None";

            BT_OK.Text = "OK";
            BT_OK.DialogResult = DialogResult.OK;
            BT_OK.Location = new System.Drawing.Point(156, 44);
            BT_OK.Name = "BT_OK";

            BT_Cancel.Text = "Cancel";
            BT_Cancel.DialogResult = DialogResult.Cancel;
            BT_Cancel.Location = new System.Drawing.Point(237, 44);
            BT_Cancel.Name = "BT_Cancel";

            AcceptButton = BT_OK;
            CancelButton = BT_Cancel;
            ClientSize = new System.Drawing.Size(324, 80);
            Controls.Add(LB_None);
            Controls.Add(BT_OK);
            Controls.Add(BT_Cancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SettingsAdditionalDisplay";
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
        }
    }
}
