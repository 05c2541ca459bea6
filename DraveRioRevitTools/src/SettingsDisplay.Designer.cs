namespace DraveRio.RevitTools
{
    partial class SettingsDisplay
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsDisplay));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cB_PromtOnDuplicate = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cB_LinkType = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tBLatestsync = new System.Windows.Forms.TextBox();
            this.linkLabel_ForgotPassword = new System.Windows.Forms.LinkLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.CB_Projects = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.SaveApikey = new System.Windows.Forms.Button();
            this.TB_API = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.panel_Expander2 = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.CB_3dviewlist = new System.Windows.Forms.ComboBox();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.cB_SyncRooms = new System.Windows.Forms.CheckBox();
            this.cB_SyncSchedules = new System.Windows.Forms.CheckBox();
            this.cB_SyncAreas = new System.Windows.Forms.CheckBox();
            this.cB_SyncDesignOptions = new System.Windows.Forms.CheckBox();
            this.cB_3dview = new System.Windows.Forms.CheckBox();
            this.radioButton_Expander2 = new System.Windows.Forms.RadioButton();
            this.radioButton_Expander1 = new System.Windows.Forms.RadioButton();
            this.panel_Expander1 = new System.Windows.Forms.Panel();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.cB_SetIFC = new System.Windows.Forms.CheckBox();
            this.TB_rename = new System.Windows.Forms.TextBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.btAddRename = new System.Windows.Forms.Button();
            this.cB_Rename = new System.Windows.Forms.CheckBox();
            this.cB_OverrideClassification = new System.Windows.Forms.CheckBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.LB_keynoteserver = new System.Windows.Forms.Label();
            this.cB_keynoteserver = new System.Windows.Forms.CheckBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.panel_Expander2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            this.panel_Expander1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.cB_PromtOnDuplicate);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.cB_LinkType);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.tBLatestsync);
            this.groupBox1.Controls.Add(this.linkLabel_ForgotPassword);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.CB_Projects);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.SaveApikey);
            this.groupBox1.Controls.Add(this.TB_API);
            this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(550, 188);
            this.groupBox1.TabIndex = 27;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Connect to QUAVOVEX Nordic";
            // 
            // cB_PromtOnDuplicate
            // 
            this.cB_PromtOnDuplicate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cB_PromtOnDuplicate.AutoSize = true;
            this.cB_PromtOnDuplicate.BackColor = System.Drawing.Color.Transparent;
            this.cB_PromtOnDuplicate.Enabled = false;
            this.cB_PromtOnDuplicate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cB_PromtOnDuplicate.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.cB_PromtOnDuplicate.Location = new System.Drawing.Point(480, 122);
            this.cB_PromtOnDuplicate.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.cB_PromtOnDuplicate.Name = "cB_PromtOnDuplicate";
            this.cB_PromtOnDuplicate.Size = new System.Drawing.Size(15, 14);
            this.cB_PromtOnDuplicate.TabIndex = 26;
            this.cB_PromtOnDuplicate.UseVisualStyleBackColor = false;
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(372, 122);
            this.label5.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(102, 13);
            this.label5.TabIndex = 27;
            this.label5.Text = "Promt On Duplicate:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(6, 127);
            this.label2.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(60, 13);
            this.label2.TabIndex = 24;
            this.label2.Text = "Link Type: ";
            // 
            // cB_LinkType
            // 
            this.cB_LinkType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cB_LinkType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cB_LinkType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cB_LinkType.FormattingEnabled = true;
            this.cB_LinkType.Items.AddRange(new object[] {
            "Type and Instance",
            "Type Only",
            "Instance Only"});
            this.cB_LinkType.Location = new System.Drawing.Point(81, 119);
            this.cB_LinkType.Name = "cB_LinkType";
            this.cB_LinkType.Size = new System.Drawing.Size(257, 21);
            this.cB_LinkType.TabIndex = 25;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(6, 95);
            this.label4.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(69, 13);
            this.label4.TabIndex = 17;
            this.label4.Text = "Last Synced:";
            // 
            // tBLatestsync
            // 
            this.tBLatestsync.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tBLatestsync.BackColor = System.Drawing.SystemColors.Window;
            this.tBLatestsync.Enabled = false;
            this.tBLatestsync.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tBLatestsync.Location = new System.Drawing.Point(81, 92);
            this.tBLatestsync.Name = "tBLatestsync";
            this.tBLatestsync.ReadOnly = true;
            this.tBLatestsync.Size = new System.Drawing.Size(257, 20);
            this.tBLatestsync.TabIndex = 18;
            // 
            // linkLabel_ForgotPassword
            // 
            this.linkLabel_ForgotPassword.AutoSize = true;
            this.linkLabel_ForgotPassword.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabel_ForgotPassword.Location = new System.Drawing.Point(79, 72);
            this.linkLabel_ForgotPassword.Name = "linkLabel_ForgotPassword";
            this.linkLabel_ForgotPassword.Size = new System.Drawing.Size(142, 13);
            this.linkLabel_ForgotPassword.TabIndex = 16;
            this.linkLabel_ForgotPassword.TabStop = true;
            this.linkLabel_ForgotPassword.Text = "Where do I find my API-key?";
            this.linkLabel_ForgotPassword.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabel_ForgotPassword_LinkClicked);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(7, 51);
            this.label1.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(46, 13);
            this.label1.TabIndex = 14;
            this.label1.Text = "Project: ";
            // 
            // CB_Projects
            // 
            this.CB_Projects.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CB_Projects.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_Projects.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CB_Projects.FormattingEnabled = true;
            this.CB_Projects.Location = new System.Drawing.Point(81, 48);
            this.CB_Projects.MaxDropDownItems = 100;
            this.CB_Projects.Name = "CB_Projects";
            this.CB_Projects.Size = new System.Drawing.Size(390, 21);
            this.CB_Projects.TabIndex = 15;
            this.CB_Projects.SelectedIndexChanged += new System.EventHandler(this.CB_Projects_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(6, 25);
            this.label3.Margin = new System.Windows.Forms.Padding(3, 9, 3, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(47, 13);
            this.label3.TabIndex = 11;
            this.label3.Text = "API-key:";
            // 
            // SaveApikey
            // 
            this.SaveApikey.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SaveApikey.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SaveApikey.Location = new System.Drawing.Point(480, 17);
            this.SaveApikey.Name = "SaveApikey";
            this.SaveApikey.Size = new System.Drawing.Size(61, 29);
            this.SaveApikey.TabIndex = 13;
            this.SaveApikey.Text = "Log In";
            this.SaveApikey.UseVisualStyleBackColor = true;
            this.SaveApikey.Click += new System.EventHandler(this.SaveApikey_Click);
            // 
            // TB_API
            // 
            this.TB_API.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TB_API.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TB_API.Location = new System.Drawing.Point(81, 22);
            this.TB_API.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.TB_API.Name = "TB_API";
            this.TB_API.Size = new System.Drawing.Size(390, 20);
            this.TB_API.TabIndex = 12;
            this.TB_API.Text = "Enter API key here";
            this.TB_API.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.TB_API.TextChanged += new System.EventHandler(this.TB_API_TextChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupBox2.Controls.Add(this.panel_Expander2);
            this.groupBox2.Controls.Add(this.radioButton_Expander2);
            this.groupBox2.Controls.Add(this.radioButton_Expander1);
            this.groupBox2.Controls.Add(this.panel_Expander1);
            this.groupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.groupBox2.Location = new System.Drawing.Point(12, 203);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.groupBox2.Size = new System.Drawing.Size(550, 470);
            this.groupBox2.TabIndex = 28;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Settings";
            // 
            // panel_Expander2
            // 
            this.panel_Expander2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_Expander2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel_Expander2.Controls.Add(this.pictureBox1);
            this.panel_Expander2.Controls.Add(this.CB_3dviewlist);
            this.panel_Expander2.Controls.Add(this.checkBox2);
            this.panel_Expander2.Controls.Add(this.pictureBox4);
            this.panel_Expander2.Controls.Add(this.cB_SyncRooms);
            this.panel_Expander2.Controls.Add(this.cB_SyncSchedules);
            this.panel_Expander2.Controls.Add(this.cB_SyncAreas);
            this.panel_Expander2.Controls.Add(this.cB_SyncDesignOptions);
            this.panel_Expander2.Controls.Add(this.cB_3dview);
            this.panel_Expander2.Location = new System.Drawing.Point(3, 260);
            this.panel_Expander2.Name = "panel_Expander2";
            this.panel_Expander2.Padding = new System.Windows.Forms.Padding(3);
            this.panel_Expander2.Size = new System.Drawing.Size(544, 170);
            this.panel_Expander2.TabIndex = 3;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.pictureBox1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.pictureBox1.Image = global::DraveRio.RevitTools.Properties.Resources.help16x16;
            this.pictureBox1.Location = new System.Drawing.Point(518, 125);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 25;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.PictureBox1_Click);
            // 
            // CB_3dviewlist
            // 
            this.CB_3dviewlist.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CB_3dviewlist.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.CB_3dviewlist.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_3dviewlist.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CB_3dviewlist.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.CB_3dviewlist.FormattingEnabled = true;
            this.CB_3dviewlist.Location = new System.Drawing.Point(25, 125);
            this.CB_3dviewlist.Name = "CB_3dviewlist";
            this.CB_3dviewlist.Size = new System.Drawing.Size(482, 21);
            this.CB_3dviewlist.TabIndex = 24;
            // 
            // checkBox2
            // 
            this.checkBox2.AutoSize = true;
            this.checkBox2.Location = new System.Drawing.Point(4, 129);
            this.checkBox2.Margin = new System.Windows.Forms.Padding(3, 9, 3, 9);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(15, 14);
            this.checkBox2.TabIndex = 23;
            this.checkBox2.UseVisualStyleBackColor = true;
            this.checkBox2.Visible = false;
            // 
            // pictureBox4
            // 
            this.pictureBox4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.pictureBox4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.pictureBox4.Image = global::DraveRio.RevitTools.Properties.Resources.help16x16;
            this.pictureBox4.Location = new System.Drawing.Point(518, 56);
            this.pictureBox4.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(16, 16);
            this.pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox4.TabIndex = 22;
            this.pictureBox4.TabStop = false;
            this.pictureBox4.Click += new System.EventHandler(this.PictureBox4_Click);
            // 
            // cB_SyncRooms
            // 
            this.cB_SyncRooms.AutoSize = true;
            this.cB_SyncRooms.BackColor = System.Drawing.Color.Transparent;
            this.cB_SyncRooms.Enabled = false;
            this.cB_SyncRooms.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cB_SyncRooms.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.cB_SyncRooms.Location = new System.Drawing.Point(5, 11);
            this.cB_SyncRooms.Margin = new System.Windows.Forms.Padding(3, 30, 3, 3);
            this.cB_SyncRooms.Name = "cB_SyncRooms";
            this.cB_SyncRooms.Size = new System.Drawing.Size(290, 17);
            this.cB_SyncRooms.TabIndex = 17;
            this.cB_SyncRooms.Text = "Export Rooms, Spaces, HVAC Zones, Areas and Mass?";
            this.cB_SyncRooms.UseVisualStyleBackColor = false;
            // 
            // cB_SyncSchedules
            // 
            this.cB_SyncSchedules.AutoSize = true;
            this.cB_SyncSchedules.BackColor = System.Drawing.Color.Transparent;
            this.cB_SyncSchedules.Enabled = false;
            this.cB_SyncSchedules.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cB_SyncSchedules.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.cB_SyncSchedules.Location = new System.Drawing.Point(5, 34);
            this.cB_SyncSchedules.Name = "cB_SyncSchedules";
            this.cB_SyncSchedules.Size = new System.Drawing.Size(238, 17);
            this.cB_SyncSchedules.TabIndex = 18;
            this.cB_SyncSchedules.Text = "Export Schedules? (Starting with DraveRio)";
            this.cB_SyncSchedules.UseVisualStyleBackColor = false;
            // 
            // cB_SyncAreas
            // 
            this.cB_SyncAreas.AutoSize = true;
            this.cB_SyncAreas.BackColor = System.Drawing.Color.Transparent;
            this.cB_SyncAreas.Enabled = false;
            this.cB_SyncAreas.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cB_SyncAreas.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.cB_SyncAreas.Location = new System.Drawing.Point(5, 57);
            this.cB_SyncAreas.Name = "cB_SyncAreas";
            this.cB_SyncAreas.Size = new System.Drawing.Size(288, 17);
            this.cB_SyncAreas.TabIndex = 19;
            this.cB_SyncAreas.Text = "Export gross area and volume (May increase sync. time)";
            this.cB_SyncAreas.UseVisualStyleBackColor = false;
            // 
            // cB_SyncDesignOptions
            // 
            this.cB_SyncDesignOptions.AutoSize = true;
            this.cB_SyncDesignOptions.BackColor = System.Drawing.Color.Transparent;
            this.cB_SyncDesignOptions.Enabled = false;
            this.cB_SyncDesignOptions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cB_SyncDesignOptions.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.cB_SyncDesignOptions.Location = new System.Drawing.Point(4, 80);
            this.cB_SyncDesignOptions.Name = "cB_SyncDesignOptions";
            this.cB_SyncDesignOptions.Size = new System.Drawing.Size(345, 17);
            this.cB_SyncDesignOptions.TabIndex = 20;
            this.cB_SyncDesignOptions.Text = "Export only elements from Main Model and all primary design options";
            this.cB_SyncDesignOptions.UseVisualStyleBackColor = false;
            // 
            // cB_3dview
            // 
            this.cB_3dview.AutoSize = true;
            this.cB_3dview.BackColor = System.Drawing.Color.Transparent;
            this.cB_3dview.Enabled = false;
            this.cB_3dview.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cB_3dview.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.cB_3dview.Location = new System.Drawing.Point(4, 103);
            this.cB_3dview.Name = "cB_3dview";
            this.cB_3dview.Size = new System.Drawing.Size(218, 17);
            this.cB_3dview.TabIndex = 21;
            this.cB_3dview.Text = "Use specific 3d view for Syncnow export";
            this.cB_3dview.UseVisualStyleBackColor = false;
            this.cB_3dview.CheckedChanged += new System.EventHandler(this.cB_3dview_CheckedChanged);
            // 
            // radioButton_Expander2
            // 
            this.radioButton_Expander2.AutoSize = true;
            this.radioButton_Expander2.Checked = true;
            this.radioButton_Expander2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButton_Expander2.Location = new System.Drawing.Point(3, 240);
            this.radioButton_Expander2.Name = "radioButton_Expander2";
            this.radioButton_Expander2.Padding = new System.Windows.Forms.Padding(0, 0, 30, 0);
            this.radioButton_Expander2.Size = new System.Drawing.Size(139, 17);
            this.radioButton_Expander2.TabIndex = 2;
            this.radioButton_Expander2.TabStop = true;
            this.radioButton_Expander2.Text = "Export settings";
            this.radioButton_Expander2.UseVisualStyleBackColor = true;
            this.radioButton_Expander2.Click += new System.EventHandler(this.radioButton_Expander2_Click);
            this.radioButton_Expander2.Paint += new System.Windows.Forms.PaintEventHandler(this.radioButton_Expander2_Paint);
            // 
            // radioButton_Expander1
            // 
            this.radioButton_Expander1.AutoSize = true;
            this.radioButton_Expander1.Checked = true;
            this.radioButton_Expander1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButton_Expander1.Location = new System.Drawing.Point(3, 25);
            this.radioButton_Expander1.Name = "radioButton_Expander1";
            this.radioButton_Expander1.Padding = new System.Windows.Forms.Padding(0, 0, 30, 0);
            this.radioButton_Expander1.Size = new System.Drawing.Size(195, 17);
            this.radioButton_Expander1.TabIndex = 1;
            this.radioButton_Expander1.TabStop = true;
            this.radioButton_Expander1.Text = "Additional sync. features";
            this.radioButton_Expander1.UseVisualStyleBackColor = true;
            this.radioButton_Expander1.Click += new System.EventHandler(this.radioButton_Expander1_Click);
            this.radioButton_Expander1.Paint += new System.Windows.Forms.PaintEventHandler(this.radioButton_Expander1_Paint);
            // 
            // panel_Expander1
            // 
            this.panel_Expander1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_Expander1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel_Expander1.Controls.Add(this.pictureBox3);
            this.panel_Expander1.Controls.Add(this.cB_SetIFC);
            this.panel_Expander1.Controls.Add(this.TB_rename);
            this.panel_Expander1.Controls.Add(this.checkBox1);
            this.panel_Expander1.Controls.Add(this.btAddRename);
            this.panel_Expander1.Controls.Add(this.cB_Rename);
            this.panel_Expander1.Controls.Add(this.cB_OverrideClassification);
            this.panel_Expander1.Controls.Add(this.pictureBox2);
            this.panel_Expander1.Controls.Add(this.LB_keynoteserver);
            this.panel_Expander1.Controls.Add(this.cB_keynoteserver);
            this.panel_Expander1.Location = new System.Drawing.Point(3, 48);
            this.panel_Expander1.Name = "panel_Expander1";
            this.panel_Expander1.Padding = new System.Windows.Forms.Padding(3);
            this.panel_Expander1.Size = new System.Drawing.Size(545, 170);
            this.panel_Expander1.TabIndex = 0;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.pictureBox3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.pictureBox3.Image = global::DraveRio.RevitTools.Properties.Resources.help16x16;
            this.pictureBox3.Location = new System.Drawing.Point(519, 135);
            this.pictureBox3.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(16, 16);
            this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox3.TabIndex = 27;
            this.pictureBox3.TabStop = false;
            this.pictureBox3.Click += new System.EventHandler(this.PictureBox3_Click_1);
            // 
            // cB_SetIFC
            // 
            this.cB_SetIFC.AutoSize = true;
            this.cB_SetIFC.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.cB_SetIFC.Location = new System.Drawing.Point(10, 135);
            this.cB_SetIFC.Name = "cB_SetIFC";
            this.cB_SetIFC.Size = new System.Drawing.Size(317, 17);
            this.cB_SetIFC.TabIndex = 26;
            this.cB_SetIFC.Text = "Set IfcExportAs[Type] and IfcExportAs based on classification";
            this.cB_SetIFC.UseVisualStyleBackColor = true;
            // 
            // TB_rename
            // 
            this.TB_rename.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TB_rename.AutoCompleteCustomSource.AddRange(new string[] {
            "[QUAVOVEX Classificationcode]",
            "[QUAVOVEX Component Name]"});
            this.TB_rename.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.TB_rename.Enabled = false;
            this.TB_rename.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TB_rename.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.TB_rename.Location = new System.Drawing.Point(28, 106);
            this.TB_rename.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.TB_rename.Name = "TB_rename";
            this.TB_rename.ReadOnly = true;
            this.TB_rename.Size = new System.Drawing.Size(481, 20);
            this.TB_rename.TabIndex = 24;
            this.TB_rename.Text = "[QUAVOVEX Classificationcode] [QUAVOVEX Component Name]";
            this.TB_rename.TextChanged += new System.EventHandler(this.TB_rename_TextChanged);
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(10, 110);
            this.checkBox1.Margin = new System.Windows.Forms.Padding(3, 9, 3, 9);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(15, 14);
            this.checkBox1.TabIndex = 25;
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.Visible = false;
            // 
            // btAddRename
            // 
            this.btAddRename.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btAddRename.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.btAddRename.Enabled = false;
            this.btAddRename.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btAddRename.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.btAddRename.Location = new System.Drawing.Point(515, 104);
            this.btAddRename.Name = "btAddRename";
            this.btAddRename.Size = new System.Drawing.Size(23, 23);
            this.btAddRename.TabIndex = 23;
            this.btAddRename.Text = "...";
            this.btAddRename.UseVisualStyleBackColor = false;
            this.btAddRename.Click += new System.EventHandler(this.BtAddRename_Click);
            // 
            // cB_Rename
            // 
            this.cB_Rename.AutoSize = true;
            this.cB_Rename.BackColor = System.Drawing.Color.Transparent;
            this.cB_Rename.Enabled = false;
            this.cB_Rename.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cB_Rename.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.cB_Rename.Location = new System.Drawing.Point(10, 87);
            this.cB_Rename.Name = "cB_Rename";
            this.cB_Rename.Size = new System.Drawing.Size(257, 17);
            this.cB_Rename.TabIndex = 22;
            this.cB_Rename.Text = "Updating type names with the following structure:";
            this.cB_Rename.UseVisualStyleBackColor = false;
            this.cB_Rename.CheckedChanged += new System.EventHandler(this.CB_Rename_CheckedChanged);
            // 
            // cB_OverrideClassification
            // 
            this.cB_OverrideClassification.AutoSize = true;
            this.cB_OverrideClassification.BackColor = System.Drawing.Color.Transparent;
            this.cB_OverrideClassification.Enabled = false;
            this.cB_OverrideClassification.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cB_OverrideClassification.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.cB_OverrideClassification.Location = new System.Drawing.Point(10, 64);
            this.cB_OverrideClassification.Name = "cB_OverrideClassification";
            this.cB_OverrideClassification.Size = new System.Drawing.Size(277, 17);
            this.cB_OverrideClassification.TabIndex = 20;
            this.cB_OverrideClassification.Text = "Save classification code to standardized parameters?";
            this.cB_OverrideClassification.UseVisualStyleBackColor = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.pictureBox2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.pictureBox2.Image = global::DraveRio.RevitTools.Properties.Resources.help16x16;
            this.pictureBox2.Location = new System.Drawing.Point(519, 61);
            this.pictureBox2.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(16, 16);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox2.TabIndex = 21;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Click += new System.EventHandler(this.PictureBox2_Click);
            // 
            // LB_keynoteserver
            // 
            this.LB_keynoteserver.AutoSize = true;
            this.LB_keynoteserver.BackColor = System.Drawing.Color.Transparent;
            this.LB_keynoteserver.Enabled = false;
            this.LB_keynoteserver.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LB_keynoteserver.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.LB_keynoteserver.Location = new System.Drawing.Point(25, 34);
            this.LB_keynoteserver.Name = "LB_keynoteserver";
            this.LB_keynoteserver.Size = new System.Drawing.Size(294, 13);
            this.LB_keynoteserver.TabIndex = 16;
            this.LB_keynoteserver.Text = "- Classification will also be saved in the \"Keynote\" parameter.";
            // 
            // cB_keynoteserver
            // 
            this.cB_keynoteserver.AutoSize = true;
            this.cB_keynoteserver.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.cB_keynoteserver.Location = new System.Drawing.Point(9, 14);
            this.cB_keynoteserver.Name = "cB_keynoteserver";
            this.cB_keynoteserver.Size = new System.Drawing.Size(212, 17);
            this.cB_keynoteserver.TabIndex = 14;
            this.cB_keynoteserver.Text = "Load/reload Keynote file automatically?";
            this.cB_keynoteserver.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.cancelButton.Location = new System.Drawing.Point(0, 684);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(574, 25);
            this.cancelButton.TabIndex = 30;
            this.cancelButton.Text = "&Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.okButton.Location = new System.Drawing.Point(0, 709);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(574, 25);
            this.okButton.TabIndex = 29;
            this.okButton.Text = "&Save";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // SettingsDisplay
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(574, 734);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(590, 400);
            this.Name = "SettingsDisplay";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "QUAVOVEX Nordic - Settings";
            this.Load += new System.EventHandler(this.SettingsDisplay_Load);
            this.Shown += new System.EventHandler(this.SettingsDisplay_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SettingsDisplay_KeyDown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.panel_Expander2.ResumeLayout(false);
            this.panel_Expander2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            this.panel_Expander1.ResumeLayout(false);
            this.panel_Expander1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox tBLatestsync;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.LinkLabel linkLabel_ForgotPassword;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox CB_Projects;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button SaveApikey;
        private System.Windows.Forms.TextBox TB_API;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox cB_keynoteserver;
        private System.Windows.Forms.Label LB_keynoteserver;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.CheckBox cB_OverrideClassification;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.CheckBox cB_Rename;
        private System.Windows.Forms.Button btAddRename;
        private System.Windows.Forms.TextBox TB_rename;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cB_LinkType;
        private System.Windows.Forms.CheckBox cB_SetIFC;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.Panel panel_Expander1;
        private System.Windows.Forms.RadioButton radioButton_Expander1;
        private System.Windows.Forms.RadioButton radioButton_Expander2;
        private System.Windows.Forms.Panel panel_Expander2;
        private System.Windows.Forms.CheckBox cB_SyncRooms;
        private System.Windows.Forms.CheckBox cB_SyncSchedules;
        private System.Windows.Forms.CheckBox cB_SyncAreas;
        private System.Windows.Forms.CheckBox cB_SyncDesignOptions;
        private System.Windows.Forms.CheckBox cB_3dview;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.ComboBox CB_3dviewlist;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox cB_PromtOnDuplicate;
    }
}
