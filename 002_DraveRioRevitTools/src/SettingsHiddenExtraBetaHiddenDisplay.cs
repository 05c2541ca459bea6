using System.Windows.Forms;

namespace DraveRio.RevitTools
{
    /// <summary>
    /// The hidden beta settings (Ctrl+Shift+F8). This version has no beta feature to switch, so
    /// it only says so.
    /// </summary>
    public class SettingsHiddenExtraBetaHiddenDisplay : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label label1;
        private Button BT_OK;
        private Button BT_Cancel;

        public SettingsHiddenExtraBetaHiddenDisplay()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            label1 = new System.Windows.Forms.Label();
            BT_OK = new Button();
            BT_Cancel = new Button();
            SuspendLayout();

            label1.Text = "No beta features in this version.";
            label1.Location = new System.Drawing.Point(12, 15);
            label1.Size = new System.Drawing.Size(300, 20);
            label1.Name = "label1";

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
            Controls.Add(label1);
            Controls.Add(BT_OK);
            Controls.Add(BT_Cancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SettingsHiddenExtraBetaHiddenDisplay";
            StartPosition = FormStartPosition.CenterParent;
            Text = "QUAVOVEX Nordic - Beta";
            ResumeLayout(false);
        }
    }
}
