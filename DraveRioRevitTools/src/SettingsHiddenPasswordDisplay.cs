/*
 * Checks a typed password against the environment variable named in the constructor: the base
 * class reads QUAVOVEX_SERVER_PASSWORD and the subclass passes QUAVOVEX_BETA_PASSWORD. OK carries
 * no DialogResult of its own, so BT_OK_Click decides the result, and setting it closes the modal
 * dialog either way.
 */
using System;
using System.Windows.Forms;

namespace DraveRio.RevitTools
{
    /// <summary>
    /// Asks for the password of the hidden server settings (Ctrl+Shift+F12). The password is a
    /// setting of this machine, QUAVOVEX_SERVER_PASSWORD; with none set every password is refused.
    /// </summary>
    public class SettingsHiddenPasswordDisplay : System.Windows.Forms.Form
    {
        private readonly string passwordSetting;
        private System.Windows.Forms.Label LB_Password;
        private TextBox TB_Password;
        private Button BT_OK;
        private Button BT_Cancel;

        public SettingsHiddenPasswordDisplay() : this("QUAVOVEX_SERVER_PASSWORD")
        {
        }

        protected SettingsHiddenPasswordDisplay(string passwordSetting)
        {
            this.passwordSetting = passwordSetting;
            InitializeComponent();
        }

        private void BT_OK_Click(object sender, EventArgs e)
        {
            string password = Environment.GetEnvironmentVariable(passwordSetting);
            // A null or empty variable refuses every entry, an empty one included; otherwise the
            // match is exact and case-sensitive.
            if (string.IsNullOrEmpty(password) || TB_Password.Text != password)
            {
                System.Windows.MessageBox.Show("The password was not accepted.", "QUAVOVEX Nordic", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                // A wrong password closes the dialog as Cancel instead of letting the user try
                // again.
                DialogResult = DialogResult.Cancel;
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            LB_Password = new System.Windows.Forms.Label();
            TB_Password = new TextBox();
            BT_OK = new Button();
            BT_Cancel = new Button();
            SuspendLayout();

            LB_Password.Text = "Password";
            LB_Password.Location = new System.Drawing.Point(12, 15);
            LB_Password.Size = new System.Drawing.Size(70, 20);
            LB_Password.Name = "LB_Password";

            TB_Password.UseSystemPasswordChar = true;
            TB_Password.Location = new System.Drawing.Point(88, 12);
            TB_Password.Size = new System.Drawing.Size(224, 20);
            TB_Password.Name = "TB_Password";

            BT_OK.Text = "OK";
            BT_OK.Location = new System.Drawing.Point(156, 44);
            BT_OK.Name = "BT_OK";
            BT_OK.Click += BT_OK_Click;

            BT_Cancel.Text = "Cancel";
            BT_Cancel.DialogResult = DialogResult.Cancel;
            BT_Cancel.Location = new System.Drawing.Point(237, 44);
            BT_Cancel.Name = "BT_Cancel";

            AcceptButton = BT_OK;
            CancelButton = BT_Cancel;
            ClientSize = new System.Drawing.Size(324, 80);
            Controls.Add(LB_Password);
            Controls.Add(TB_Password);
            Controls.Add(BT_OK);
            Controls.Add(BT_Cancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SettingsHiddenPasswordDisplay";
            StartPosition = FormStartPosition.CenterParent;
            Text = "QUAVOVEX Nordic - Password";
            ResumeLayout(false);
        }
    }

    /// <summary>
    /// Asks for the password of the hidden beta settings (Ctrl+Shift+F8), the machine's setting
    /// QUAVOVEX_BETA_PASSWORD.
    /// </summary>
    public class SettingsHiddenExtraBetaPasswordDisplay : SettingsHiddenPasswordDisplay
    {
        public SettingsHiddenExtraBetaPasswordDisplay() : base("QUAVOVEX_BETA_PASSWORD")
        {
            // Only the form's Name changes; the caption stays the one InitializeComponent sets.
            Name = "SettingsHiddenExtraBetaPasswordDisplay";
        }
    }
}
