/*
 * Shows a fixed dialog with the add-in's logo, its name, the executing assembly's version and the
 * model's project id, or "none" when Application.m_revit_nbspid is null or empty.
 * InitializeComponent lays out the controls, and the constructor then fills the two labels whose
 * text comes from runtime state.
 */
using System.Reflection;
using System.Windows.Forms;

namespace DraveRio.RevitTools
{
    /// <summary>
    /// About box: the add-in's name, version and logo, and the project id of the model.
    /// </summary>
    public class AboutDisplay : System.Windows.Forms.Form
    {
        private PictureBox pB_Logo;
        private System.Windows.Forms.Label LB_Name;
        private System.Windows.Forms.Label LB_Version;
        private System.Windows.Forms.Label LB_ProjectId;
        private Button BT_OK;

        public AboutDisplay()
        {
            // This must come first because it creates the labels, so setting their text before it
            // would throw a NullReferenceException.
            InitializeComponent();

            LB_Version.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version;
            // The command reads the id from the model just before it opens this dialog
            LB_ProjectId.Text = "QUAVOVEX Nordic Project Id: " + (string.IsNullOrEmpty(Application.m_revit_nbspid) ? "none" : Application.m_revit_nbspid);
        }

        private void InitializeComponent()
        {
            pB_Logo = new PictureBox();
            LB_Name = new System.Windows.Forms.Label();
            LB_Version = new System.Windows.Forms.Label();
            LB_ProjectId = new System.Windows.Forms.Label();
            BT_OK = new Button();
            SuspendLayout();

            pB_Logo.Image = Properties.Resources.DraveRio_logo_300x90;
            pB_Logo.Location = new System.Drawing.Point(12, 12);
            pB_Logo.Size = new System.Drawing.Size(300, 90);
            pB_Logo.Name = "pB_Logo";

            LB_Name.Text = "QUAVOVEX Nordic Revit Add-in";
            LB_Name.Location = new System.Drawing.Point(12, 110);
            LB_Name.Size = new System.Drawing.Size(300, 20);
            LB_Name.Name = "LB_Name";

            LB_Version.Location = new System.Drawing.Point(12, 132);
            LB_Version.Size = new System.Drawing.Size(300, 20);
            LB_Version.Name = "LB_Version";

            LB_ProjectId.Location = new System.Drawing.Point(12, 154);
            LB_ProjectId.Size = new System.Drawing.Size(300, 20);
            LB_ProjectId.Name = "LB_ProjectId";

            BT_OK.Text = "OK";
            BT_OK.DialogResult = DialogResult.OK;
            BT_OK.Location = new System.Drawing.Point(237, 184);
            BT_OK.Name = "BT_OK";

            AcceptButton = BT_OK;
            ClientSize = new System.Drawing.Size(324, 220);
            Controls.Add(pB_Logo);
            Controls.Add(LB_Name);
            Controls.Add(LB_Version);
            Controls.Add(LB_ProjectId);
            Controls.Add(BT_OK);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AboutDisplay";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "About QUAVOVEX Nordic";
            ResumeLayout(false);
        }
    }
}
