/*
 * Lets the user pick a server base address and, on OK, writes the chosen server's authority into
 * the add-in ribbon tab's Description. The list holds a fixed default address and the
 * QUAVOVEX_BASE_URL environment variable, and the entry equal to Application.BaseUrlDefault is
 * preselected.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Windows;

namespace DraveRio.RevitTools
{
    /// <summary>
    /// The hidden server settings: the server to work against (comboBox1, each item's tag its base
    /// address) and whether to accept its certificate unchecked (checkBox2). OK names the chosen
    /// server in the ribbon tab's Description, from which the settings dialog makes the tab's title.
    /// </summary>
    public class SettingsHiddenDisplay : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label label1;
        private ComboBox comboBox1;
        private CheckBox checkBox2;
        private Button BT_OK;
        private Button BT_Cancel;

        public SettingsHiddenDisplay()
        {
            InitializeComponent();

            // The default server and the one of this machine's base-address setting
            string[] servers = { "https://portal.example/", Environment.GetEnvironmentVariable("QUAVOVEX_BASE_URL") };
            // An unset variable gives null and is skipped. Distinct compares exact strings, so the
            // same address with and without a trailing slash shows twice under one label.
            foreach (string server in servers.Where(s => !string.IsNullOrEmpty(s)).Distinct())
            {
                // A value that is not an absolute URI makes new Uri throw, so the constructor
                // fails.
                comboBox1.Items.Add(new Utilities.ComboBoxItem(new Uri(server).Authority, server));
            }
            // The default address is always listed, so index 0 exists and an item stays selected
            // when nothing matches BaseUrlDefault.
            comboBox1.SelectedIndex = 0;
            foreach (Utilities.ComboBoxItem item in comboBox1.Items)
            {
                if (item.tag == Application.BaseUrlDefault)
                {
                    comboBox1.SelectedItem = item;
                }
            }
        }

        private void BT_OK_Click(object sender, EventArgs e)
        {
            // With no tab of that name nothing changes, yet OK's DialogResult still closes the
            // dialog.
            RibbonTab tab = ComponentManager.Ribbon.FindTab(Application.TabName);
            if (tab != null)
            {
                tab.Description = "Current server: " + ((Utilities.ComboBoxItem)comboBox1.SelectedItem).text;
            }
        }

        private void InitializeComponent()
        {
            label1 = new System.Windows.Forms.Label();
            comboBox1 = new ComboBox();
            checkBox2 = new CheckBox();
            BT_OK = new Button();
            BT_Cancel = new Button();
            SuspendLayout();

            label1.Text = "Server";
            label1.Location = new System.Drawing.Point(12, 15);
            label1.Size = new System.Drawing.Size(70, 20);
            label1.Name = "label1";

            comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox1.Location = new System.Drawing.Point(88, 12);
            comboBox1.Size = new System.Drawing.Size(224, 21);
            comboBox1.Name = "comboBox1";

            checkBox2.Text = "Accept the server's certificate without validation";
            checkBox2.Location = new System.Drawing.Point(12, 42);
            checkBox2.Size = new System.Drawing.Size(300, 20);
            checkBox2.Name = "checkBox2";

            BT_OK.Text = "OK";
            BT_OK.DialogResult = DialogResult.OK;
            BT_OK.Location = new System.Drawing.Point(156, 72);
            BT_OK.Name = "BT_OK";
            BT_OK.Click += BT_OK_Click;

            BT_Cancel.Text = "Cancel";
            BT_Cancel.DialogResult = DialogResult.Cancel;
            BT_Cancel.Location = new System.Drawing.Point(237, 72);
            BT_Cancel.Name = "BT_Cancel";

            AcceptButton = BT_OK;
            CancelButton = BT_Cancel;
            ClientSize = new System.Drawing.Size(324, 108);
            Controls.Add(label1);
            Controls.Add(comboBox1);
            Controls.Add(checkBox2);
            Controls.Add(BT_OK);
            Controls.Add(BT_Cancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SettingsHiddenDisplay";
            StartPosition = FormStartPosition.CenterParent;
            Text = "QUAVOVEX Nordic - Server";
            ResumeLayout(false);
        }
    }
}
