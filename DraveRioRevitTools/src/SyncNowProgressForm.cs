/*
 * Shows a fixed-size progress dialog for a multi-step sync run from Revit, driven by calls from
 * the code doing the work. A counted phase starts with InitializeOrReset and is advanced with
 * Increment. SetLabelText and ChangeImage update one step's text and icon, selected by an exact,
 * case-sensitive string key, while SetButtonText and SetButtonState adjust the footer buttons.
 * Cancelling only raises the static AbortFlag, which the work reads through GetAbortFlag. The
 * auto-close choice is saved when BtUpdate closes the form and read back by GetAutoCloseState.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace DraveRio.RevitTools
{
    /// <summary>
    /// Progress dialog displayed during the Sync Now process.
    /// Shows step-by-step progress for each operation (export schedules,
    /// filter components, upload to server, update parameters, reload keynotes).
    /// </summary>
    public class SyncNowProgressForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Public, so callers can write these step labels directly as well as through SetLabelText;
        /// each pairs with the pB picture box of the same step.
        /// </summary>
        public System.Windows.Forms.Label ScheduleExportLB;
        public System.Windows.Forms.Label FilterComponentsLB;
        public System.Windows.Forms.Label ComponentExportLB;
        public System.Windows.Forms.Label JobstatusLB;
        public System.Windows.Forms.Label UpdateParametersLB;
        public System.Windows.Forms.Label UpdateKeynoteLB;
        private PictureBox pBComponentExports;
        private PictureBox pBFilterComponents;
        private PictureBox pBScheduleExport;
        private PictureBox pBJobstatus;
        private PictureBox pBUpdateParameters;
        private PictureBox pBUpdateKeynote;
        private Button BtUpdate;
        private Button BtCancel;
        /// <summary>
        /// SetLabelText builds its default texts from the Value and Maximum of whatever bar is
        /// passed to it, so passing this field reports the form's own progress.
        /// </summary>
        public ProgressBar progressBar;
        private TableLayoutPanel tableLayoutPanel1;
        private PictureBox QUAVOVEXLogo;
        /// <summary>
        /// Read only in the second constructor, where it becomes the keynote label's first text.
        /// </summary>
        private readonly string _format;
        /// <summary>
        /// Shared by every instance; only BtCancel_Click sets it here.
        /// </summary>
        public static bool AbortFlag;
        public System.Windows.Forms.Label Steps;
        public System.Windows.Forms.Label RenameLB;
        private PictureBox pBRename;
        /// <summary>
        /// Saved under the SyncNowDialogAutoclose setting whenever BtUpdate is clicked, and
        /// restored from that setting by GetAutoCloseState.
        /// </summary>
        private System.Windows.Forms.CheckBox cB_Autoclose;

        //For disabling close button
        private const int CP_DISABLE_CLOSE_BUTTON = 0x200;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Unlike the other constructor this one does not call Show, so the caller chooses between
        /// Show and ShowDialog.
        /// </summary>
        public SyncNowProgressForm(UIApplication uiApp)
        {
            InitializeComponent();

            // For a model that is not workshared, the local file name is used, e.g. a PathName
            // ending in Tower.rvt gives "Tower".
            string saveAsFileName = Path.GetFileNameWithoutExtension(uiApp.ActiveUIDocument.Document.PathName);

            if (uiApp.ActiveUIDocument.Document.IsWorkshared)
            {
                // A workshared model is named after its central file rather than the local copy,
                // so every user of one central model gets the same Tag.
                saveAsFileName = Path.GetFileNameWithoutExtension(ModelPathUtils.ConvertModelPathToUserVisiblePath(uiApp.ActiveUIDocument.Document.GetWorksharingCentralModelPath()));
            }

            // The form itself never reads Tag; it carries the model name for other code that holds
            // the form.
            Tag = saveAsFileName;

            // A fixed 0 to 100 range until InitializeOrReset gives the bar a phase-specific
            // Maximum.
            progressBar.Minimum = 0;
            progressBar.Maximum = 100;
            progressBar.Value = 0;

            // DoEvents stands in for a message loop, because the sync runs on the UI thread and
            // the form would not repaint between steps without it. Every setter below ends with it
            // for the same reason.
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Shows itself modelessly before returning, so the caller gets a visible form and must
        /// close it.
        /// </summary>
        public SyncNowProgressForm(UIApplication uiApp, string step,  string caption, string format, int max)
        {
            InitializeComponent();

            // Only "UpdateKeynote" sets up the bar; any other step leaves it at its designer
            // defaults and leaves _format null.
            if (step == "UpdateKeynote")
            {
                _format = format;

                this.Text = caption;
                // With a format the label starts at item 0, e.g. "Keynote {0}" gives "Keynote 0".
                UpdateKeynoteLB.Text = _format == null ? caption : string.Format(_format, 0);
                progressBar.Minimum = 0;
                // Increment can then be called max times before Value reaches Maximum.
                progressBar.Maximum = max;
                progressBar.Value = 0;
            }

            Show();
            System.Windows.Forms.Application.DoEvents();
        }
        internal static bool GetAbortFlag()
        {
            return AbortFlag;
        }

        public void Increment()
        {
            // Throws ArgumentOutOfRangeException once Value would pass Maximum, so callers must
            // keep the number of Increment calls at or under the max given to InitializeOrReset or
            // the constructor.
            progressBar.Value += 1;
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// An unknown key changes no icon and only pumps messages; a null image clears the icon.
        /// </summary>
        public void ChangeImage(string step, Image image)
        {
            if (step == "ScheduleExport")
            {
                pBScheduleExport.Image = image;
            }
            else if (step == "FilterComponents")
            {
                pBFilterComponents.Image = image;
                // Only this step's icon is made visible as well as set.
                pBFilterComponents.Visible = true;
            }
            else if (step == "ComponentExport")
            {
                pBComponentExports.Image = image;
            }
            else if (step == "Jobstatus")
            {
                pBJobstatus.Image = image;
            }
            else if (step == "UpdateParameters")
            {
                pBUpdateParameters.Image = image;
            }
            else if (step == "UpdateKeynote")
            {
                pBUpdateKeynote.Image = image;
            }
            else if (step == "Rename")
            {
                pBRename.Image = image;
            }

            System.Windows.Forms.Application.DoEvents();
        }

        private void BtUpdate_Click(object sender, EventArgs e)
        {
            // Reads the checkbox through the button's parent, so this handler works only while the
            // button sits directly on the form.
            bool cB_Autoclose_state = ((SyncNowProgressForm)((Button)sender).Parent).cB_Autoclose.Checked;
            // Saved before the caption check, so the choice persists even when the form closes
            // without an OK result.
            Utilities.SaveDialogSettings("SyncNowDialogAutoclose", cB_Autoclose_state.ToString());

            // Only the "Close" caption sets OK; "&Update" or any other text closes with the
            // default result.
            if (((Button)sender).Text == "Close")
            {
                DialogResult = DialogResult.OK;
            }

            // On a form shown with ShowDialog this ends the dialog and returns DialogResult; on
            // one shown with Show it closes and disposes the form.
            Close();
        }

        /// <summary>
        /// An empty format builds the default text from pb; a null format throws on Length. An
        /// unknown step changes nothing.
        /// </summary>
        internal void SetLabelText(ProgressBar pb, string step, string format)
        {
            if (step == "Steps")
            {
                if (format.Length > 0)
                {
                    Steps.Text = format;
                }
                else
                {
                    // E.g. Value 3 and Maximum 7 give "Steps: 3 of 7 steps processed...".
                    Steps.Text = $"Steps: {pb.Value} of {pb.Maximum} steps processed...";
                }
            }
            else if (step == "FilterComponents")
            {
                if (format.Length > 0)
                {
                    FilterComponentsLB.Text = format;
                }
                else
                {
                    FilterComponentsLB.Text = $"Retrieving elements from model: {pb.Value} of {pb.Maximum} elements processed...";
                }
            }
            else if (step == "ComponentExport")
            {
                if (format.Length > 0)
                {
                    ComponentExportLB.Text = format;
                }
                else
                {
                    ComponentExportLB.Text = $"Exporting elements to server: {pb.Value} of {pb.Maximum} steps processed...";
                }
            }
            else if (step == "Jobstatus")
            {
                if (format.Length > 0)
                {
                    JobstatusLB.Text = format;
                }
                else
                {
                    // This default and those of UpdateKeynote and Rename are fixed texts that
                    // never read pb.
                    JobstatusLB.Text = "Receving elements from server: Awaiting...";
                }
            }
            else if (step == "UpdateParameters")
            {
                if (format.Length > 0)
                {
                    UpdateParametersLB.Text = format;
                }
                else
                {
                    UpdateParametersLB.Text = $"Updating parameters on elements: {pb.Value} of {pb.Maximum} elements processed...";
                }                    
            }
            else if (step == "UpdateKeynote")
            {
                if (format.Length > 0)
                {
                    UpdateKeynoteLB.Text = format;
                }
                else
                {
                    UpdateKeynoteLB.Text = "Reloading keynote file: Reloading keynote file...";
                }
            }
            else if (step == "ScheduleExport")
            {
                if (format.Length > 0)
                {
                    ScheduleExportLB.Text = format;
                }
                else
                {
                    ScheduleExportLB.Text = $"Exporting schedules: {pb.Value} of {pb.Maximum} schedules processed...";
                }
            }
            else if (step == "Rename")
            {
                if (format.Length > 0)
                {
                    RenameLB.Text = format;
                }
                else
                {
                    RenameLB.Text = "Rename: Renaming...";
                }
            }

            System.Windows.Forms.Application.DoEvents();
        }
        /// <summary>
        /// Call before each counted phase so Value starts at 0 against the new Maximum.
        /// </summary>
        internal void InitializeOrReset(string caption, int max)
        {
            this.Text = caption;
            progressBar.Minimum = 0;
            // A max of 0 leaves no room, so the first Increment after it throws.
            progressBar.Maximum = max;
            progressBar.Value = 0;
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Setting BtUpdate's text to exactly "Close" is what makes BtUpdate_Click close with
        /// DialogResult.OK, so relabelling the button also changes the result. The keys are
        /// distinct, so at most one branch runs.
        /// </summary>
        internal void SetButtonText(string button, string format)
        {
            if (button == "BtCancel")
            {
                BtCancel.Text = format;
            }

            if (button == "BtUpdate")
            {
                BtUpdate.Text = format;
            }

            // For the checkbox the text argument is ignored and the box is always cleared.
            if (button == "cB_Autoclose")
            {
                cB_Autoclose.Checked = false;
            }

            System.Windows.Forms.Application.DoEvents();
        }
        /// <summary>
        /// BtUpdate starts disabled in InitializeComponent and cannot be clicked until a caller
        /// enables it here.
        /// </summary>
        internal void SetButtonState(string button, bool enabled)
        {
            if (button == "BtCancel")
            {
                BtCancel.Enabled = enabled;
            }

            if (button == "BtUpdate")
            {
                BtUpdate.Enabled = enabled;
            }

            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// BtCancel has DialogResult.Cancel and is also the form's CancelButton, so a click or
        /// Escape sets that result on the form whether the user answers Yes or No here.
        /// </summary>
        private void BtCancel_Click(object sender, EventArgs e)
        {
            // This is the WPF MessageBox, aliased in the using directives, not the WinForms one.
            if (MessageBox.Show("Do you want to cancel the Sync Now process?", "QUAVOVEX Nordic - Sync Now Aborting...", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                Steps.Text = "Stopping process...";
                // Only raises the flag; the running sync has to poll GetAbortFlag and stop on its
                // own. The flag is static, so it stays set for every later instance until some
                // caller resets it.
                AbortFlag = true;
            }
        }

        private void SyncNowProgressForm_Load(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// The saved value is compared without regard to case; anything other than "true" or
        /// "false" leaves the checkbox as it is and returns its current state.
        /// </summary>
        internal bool GetAutoCloseState()
        {
            // If the stored setting comes back null, ToLower throws NullReferenceException.
            var _value_LCase = Utilities.GetSavedDialogSettings("SyncNowDialogAutoclose").ToLower();

            if (_value_LCase == "true")
            {
                // Besides returning the saved value, this moves the checkbox to match it.
                cB_Autoclose.Checked = true;
                return true;
            }

            if (_value_LCase == "false")
            {
                cB_Autoclose.Checked = false;
                return false;
            }

            return cB_Autoclose.Checked;
        }

        internal bool GetAutoCloseButtonState()
        {
            // Reads the live checkbox without consulting saved settings, so it reflects any click
            // made since GetAutoCloseState ran.
            return cB_Autoclose.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so only base.Dispose releases the
            // child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams baseParams = base.CreateParams;
                // CS_NOCLOSE (0x200) on the window class greys out the title-bar close box, so the
                // dialog can only be left through BtUpdate or BtCancel while a step is still
                // running.
                baseParams.ClassStyle |= CP_DISABLE_CLOSE_BUTTON;
                return baseParams;
            }
        }
        /// <summary>
        /// Builds a four-column table. Column 1 holds each step's icon and column 2 its label, one
        /// step per 28-pixel row: Rename at row 1 down to ScheduleExport at row 7. The Steps text
        /// sits at row 9, the bar at row 11 and the checkbox at row 13. BtCancel and BtUpdate dock
        /// below the table, with BtUpdate lowest. Equal MinimumSize and MaximumSize stop resizing,
        /// TopMost keeps the form above non-topmost windows, and CancelButton maps Escape to
        /// BtCancel.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SyncNowProgressForm));
            ScheduleExportLB = new System.Windows.Forms.Label();
            FilterComponentsLB = new System.Windows.Forms.Label();
            ComponentExportLB = new System.Windows.Forms.Label();
            JobstatusLB = new System.Windows.Forms.Label();
            UpdateParametersLB = new System.Windows.Forms.Label();
            UpdateKeynoteLB = new System.Windows.Forms.Label();
            pBComponentExports = new PictureBox();
            pBFilterComponents = new PictureBox();
            pBScheduleExport = new PictureBox();
            pBJobstatus = new PictureBox();
            pBUpdateParameters = new PictureBox();
            pBUpdateKeynote = new PictureBox();
            BtUpdate = new Button();
            BtCancel = new Button();
            progressBar = new System.Windows.Forms.ProgressBar();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            QUAVOVEXLogo = new PictureBox();
            Steps = new System.Windows.Forms.Label();
            RenameLB = new System.Windows.Forms.Label();
            pBRename = new PictureBox();
            cB_Autoclose = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)pBComponentExports).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pBFilterComponents).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pBScheduleExport).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pBJobstatus).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pBUpdateParameters).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pBUpdateKeynote).BeginInit();
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)QUAVOVEXLogo).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pBRename).BeginInit();
            SuspendLayout();
            // 
            // ScheduleExportLB
            // 
            ScheduleExportLB.AutoSize = true;
            ScheduleExportLB.BackColor = System.Drawing.Color.Transparent;
            ScheduleExportLB.Dock = System.Windows.Forms.DockStyle.Fill;
            ScheduleExportLB.Location = new System.Drawing.Point(66, 264);
            ScheduleExportLB.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            ScheduleExportLB.Name = "ScheduleExportLB";
            ScheduleExportLB.Size = new System.Drawing.Size(502, 28);
            ScheduleExportLB.TabIndex = 1;
            ScheduleExportLB.Text = "Exporting schedules: Awaiting...";
            ScheduleExportLB.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // FilterComponentsLB
            // 
            FilterComponentsLB.AutoSize = true;
            FilterComponentsLB.BackColor = System.Drawing.Color.Transparent;
            FilterComponentsLB.Dock = System.Windows.Forms.DockStyle.Fill;
            FilterComponentsLB.Location = new System.Drawing.Point(66, 124);
            FilterComponentsLB.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            FilterComponentsLB.Name = "FilterComponentsLB";
            FilterComponentsLB.Size = new System.Drawing.Size(502, 28);
            FilterComponentsLB.TabIndex = 1;
            FilterComponentsLB.Text = "Retrieving elements from model: Awaiting...";
            FilterComponentsLB.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // ComponentExportLB
            // 
            ComponentExportLB.AutoSize = true;
            ComponentExportLB.BackColor = System.Drawing.Color.Transparent;
            ComponentExportLB.Dock = System.Windows.Forms.DockStyle.Fill;
            ComponentExportLB.Location = new System.Drawing.Point(66, 152);
            ComponentExportLB.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            ComponentExportLB.Name = "ComponentExportLB";
            ComponentExportLB.Size = new System.Drawing.Size(502, 28);
            ComponentExportLB.TabIndex = 3;
            ComponentExportLB.Text = "Exporting elements to server: Awaiting...";
            ComponentExportLB.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // JobstatusLB
            // 
            JobstatusLB.AutoSize = true;
            JobstatusLB.BackColor = System.Drawing.Color.Transparent;
            JobstatusLB.Dock = System.Windows.Forms.DockStyle.Fill;
            JobstatusLB.Location = new System.Drawing.Point(66, 180);
            JobstatusLB.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            JobstatusLB.Name = "JobstatusLB";
            JobstatusLB.Size = new System.Drawing.Size(502, 28);
            JobstatusLB.TabIndex = 5;
            JobstatusLB.Text = "Receving elements from server: Awaiting...";
            JobstatusLB.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // UpdateParametersLB
            // 
            UpdateParametersLB.AutoSize = true;
            UpdateParametersLB.BackColor = System.Drawing.Color.Transparent;
            UpdateParametersLB.Dock = System.Windows.Forms.DockStyle.Fill;
            UpdateParametersLB.Location = new System.Drawing.Point(66, 208);
            UpdateParametersLB.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            UpdateParametersLB.Name = "UpdateParametersLB";
            UpdateParametersLB.Size = new System.Drawing.Size(502, 28);
            UpdateParametersLB.TabIndex = 7;
            UpdateParametersLB.Text = "Updating parameters on elements: Awaiting...";
            UpdateParametersLB.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // UpdateKeynoteLB
            // 
            UpdateKeynoteLB.AutoSize = true;
            UpdateKeynoteLB.BackColor = System.Drawing.Color.Transparent;
            UpdateKeynoteLB.Dock = System.Windows.Forms.DockStyle.Fill;
            UpdateKeynoteLB.Location = new System.Drawing.Point(66, 236);
            UpdateKeynoteLB.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            UpdateKeynoteLB.Name = "UpdateKeynoteLB";
            UpdateKeynoteLB.Size = new System.Drawing.Size(502, 28);
            UpdateKeynoteLB.TabIndex = 14;
            UpdateKeynoteLB.Text = "Reloading keynote file: Awaiting...";
            UpdateKeynoteLB.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // pBComponentExports
            // 
            pBComponentExports.Dock = System.Windows.Forms.DockStyle.Fill;
            pBComponentExports.ErrorImage = null;
            pBComponentExports.InitialImage = null;
            pBComponentExports.Location = new System.Drawing.Point(35, 156);
            pBComponentExports.Margin = new System.Windows.Forms.Padding(4);
            pBComponentExports.Name = "pBComponentExports";
            pBComponentExports.Size = new System.Drawing.Size(23, 20);
            pBComponentExports.SizeMode = PictureBoxSizeMode.CenterImage;
            pBComponentExports.TabIndex = 31;
            pBComponentExports.TabStop = false;
            // 
            // pBFilterComponents
            // 
            pBFilterComponents.Dock = System.Windows.Forms.DockStyle.Fill;
            pBFilterComponents.ErrorImage = null;
            pBFilterComponents.InitialImage = null;
            pBFilterComponents.Location = new System.Drawing.Point(35, 128);
            pBFilterComponents.Margin = new System.Windows.Forms.Padding(4);
            pBFilterComponents.Name = "pBFilterComponents";
            pBFilterComponents.Size = new System.Drawing.Size(23, 20);
            pBFilterComponents.SizeMode = PictureBoxSizeMode.CenterImage;
            pBFilterComponents.TabIndex = 31;
            pBFilterComponents.TabStop = false;
            // 
            // pBScheduleExport
            // 
            pBScheduleExport.Dock = System.Windows.Forms.DockStyle.Fill;
            pBScheduleExport.ErrorImage = null;
            pBScheduleExport.InitialImage = null;
            pBScheduleExport.Location = new System.Drawing.Point(35, 268);
            pBScheduleExport.Margin = new System.Windows.Forms.Padding(4);
            pBScheduleExport.Name = "pBScheduleExport";
            pBScheduleExport.Size = new System.Drawing.Size(23, 20);
            pBScheduleExport.SizeMode = PictureBoxSizeMode.CenterImage;
            pBScheduleExport.TabIndex = 31;
            pBScheduleExport.TabStop = false;
            // 
            // pBJobstatus
            // 
            pBJobstatus.Dock = System.Windows.Forms.DockStyle.Fill;
            pBJobstatus.ErrorImage = null;
            pBJobstatus.InitialImage = null;
            pBJobstatus.Location = new System.Drawing.Point(35, 184);
            pBJobstatus.Margin = new System.Windows.Forms.Padding(4);
            pBJobstatus.Name = "pBJobstatus";
            pBJobstatus.Size = new System.Drawing.Size(23, 20);
            pBJobstatus.SizeMode = PictureBoxSizeMode.CenterImage;
            pBJobstatus.TabIndex = 31;
            pBJobstatus.TabStop = false;
            // 
            // pBUpdateParameters
            // 
            pBUpdateParameters.Dock = System.Windows.Forms.DockStyle.Fill;
            pBUpdateParameters.ErrorImage = null;
            pBUpdateParameters.InitialImage = null;
            pBUpdateParameters.Location = new System.Drawing.Point(35, 212);
            pBUpdateParameters.Margin = new System.Windows.Forms.Padding(4);
            pBUpdateParameters.Name = "pBUpdateParameters";
            pBUpdateParameters.Size = new System.Drawing.Size(23, 20);
            pBUpdateParameters.SizeMode = PictureBoxSizeMode.CenterImage;
            pBUpdateParameters.TabIndex = 31;
            pBUpdateParameters.TabStop = false;
            // 
            // pBUpdateKeynote
            // 
            pBUpdateKeynote.Dock = System.Windows.Forms.DockStyle.Fill;
            pBUpdateKeynote.ErrorImage = null;
            pBUpdateKeynote.InitialImage = null;
            pBUpdateKeynote.Location = new System.Drawing.Point(35, 240);
            pBUpdateKeynote.Margin = new System.Windows.Forms.Padding(4);
            pBUpdateKeynote.Name = "pBUpdateKeynote";
            pBUpdateKeynote.Size = new System.Drawing.Size(23, 20);
            pBUpdateKeynote.SizeMode = PictureBoxSizeMode.CenterImage;
            pBUpdateKeynote.TabIndex = 31;
            pBUpdateKeynote.TabStop = false;
            // 
            // BtUpdate
            // 
            BtUpdate.Dock = System.Windows.Forms.DockStyle.Bottom;
            BtUpdate.Enabled = false;
            BtUpdate.Location = new System.Drawing.Point(0, 456);
            BtUpdate.Margin = new System.Windows.Forms.Padding(4);
            BtUpdate.Name = "BtUpdate";
            BtUpdate.Size = new System.Drawing.Size(603, 28);
            BtUpdate.TabIndex = 32;
            BtUpdate.Text = "&Update";
            BtUpdate.UseVisualStyleBackColor = true;
            BtUpdate.Click += BtUpdate_Click;
            // 
            // BtCancel
            // 
            BtCancel.DialogResult = DialogResult.Cancel;
            BtCancel.Dock = System.Windows.Forms.DockStyle.Bottom;
            BtCancel.Location = new System.Drawing.Point(0, 428);
            BtCancel.Margin = new System.Windows.Forms.Padding(4);
            BtCancel.Name = "BtCancel";
            BtCancel.Size = new System.Drawing.Size(603, 28);
            BtCancel.TabIndex = 32;
            BtCancel.Text = "&Cancel";
            BtCancel.UseVisualStyleBackColor = true;
            BtCancel.Click += BtCancel_Click;
            // 
            // progressBar
            // 
            progressBar.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tableLayoutPanel1.SetColumnSpan(progressBar, 2);
            progressBar.Location = new System.Drawing.Point(31, 348);
            progressBar.Margin = new System.Windows.Forms.Padding(0);
            progressBar.Name = "progressBar";
            progressBar.Size = new System.Drawing.Size(541, 25);
            progressBar.TabIndex = 13;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 4;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 31F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 31F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 31F));
            tableLayoutPanel1.Controls.Add(QUAVOVEXLogo, 0, 0);
            tableLayoutPanel1.Controls.Add(progressBar, 1, 11);
            tableLayoutPanel1.Controls.Add(Steps, 2, 9);
            tableLayoutPanel1.Controls.Add(ScheduleExportLB, 2, 7);
            tableLayoutPanel1.Controls.Add(pBScheduleExport, 1, 7);
            tableLayoutPanel1.Controls.Add(UpdateKeynoteLB, 2, 6);
            tableLayoutPanel1.Controls.Add(pBUpdateKeynote, 1, 6);
            tableLayoutPanel1.Controls.Add(UpdateParametersLB, 2, 5);
            tableLayoutPanel1.Controls.Add(pBUpdateParameters, 1, 5);
            tableLayoutPanel1.Controls.Add(JobstatusLB, 2, 4);
            tableLayoutPanel1.Controls.Add(pBJobstatus, 1, 4);
            tableLayoutPanel1.Controls.Add(ComponentExportLB, 2, 3);
            tableLayoutPanel1.Controls.Add(pBComponentExports, 1, 3);
            tableLayoutPanel1.Controls.Add(FilterComponentsLB, 2, 2);
            tableLayoutPanel1.Controls.Add(pBFilterComponents, 1, 2);
            tableLayoutPanel1.Controls.Add(RenameLB, 2, 1);
            tableLayoutPanel1.Controls.Add(pBRename, 1, 1);
            tableLayoutPanel1.Controls.Add(cB_Autoclose, 2, 13);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(4);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 15;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            tableLayoutPanel1.Size = new System.Drawing.Size(603, 428);
            tableLayoutPanel1.TabIndex = 33;
            // 
            // QUAVOVEXLogo
            // 
            QUAVOVEXLogo.BackColor = System.Drawing.Color.Transparent;
            tableLayoutPanel1.SetColumnSpan(QUAVOVEXLogo, 4);
            QUAVOVEXLogo.Dock = System.Windows.Forms.DockStyle.Fill;
            QUAVOVEXLogo.Image = Properties.Resources.DraveRio_logo_300x90;
            QUAVOVEXLogo.Location = new System.Drawing.Point(3, 3);
            QUAVOVEXLogo.Name = "QUAVOVEXLogo";
            QUAVOVEXLogo.Size = new System.Drawing.Size(597, 90);
            QUAVOVEXLogo.SizeMode = PictureBoxSizeMode.CenterImage;
            QUAVOVEXLogo.TabIndex = 32;
            QUAVOVEXLogo.TabStop = false;
            // 
            // Steps
            // 
            Steps.AutoSize = true;
            Steps.BackColor = System.Drawing.Color.Transparent;
            tableLayoutPanel1.SetColumnSpan(Steps, 2);
            Steps.Dock = System.Windows.Forms.DockStyle.Fill;
            Steps.Location = new System.Drawing.Point(66, 320);
            Steps.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            Steps.Name = "Steps";
            Steps.Size = new System.Drawing.Size(533, 28);
            Steps.TabIndex = 33;
            Steps.Text = "Awaiting...";
            Steps.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // RenameLB
            // 
            RenameLB.AutoSize = true;
            RenameLB.BackColor = System.Drawing.Color.Transparent;
            RenameLB.Dock = System.Windows.Forms.DockStyle.Fill;
            RenameLB.Location = new System.Drawing.Point(66, 96);
            RenameLB.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            RenameLB.Name = "RenameLB";
            RenameLB.Size = new System.Drawing.Size(502, 28);
            RenameLB.TabIndex = 34;
            RenameLB.Text = "Rename: Awaiting...";
            RenameLB.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // pBRename
            // 
            pBRename.Dock = System.Windows.Forms.DockStyle.Fill;
            pBRename.ErrorImage = null;
            pBRename.InitialImage = null;
            pBRename.Location = new System.Drawing.Point(35, 100);
            pBRename.Margin = new System.Windows.Forms.Padding(4);
            pBRename.Name = "pBRename";
            pBRename.Size = new System.Drawing.Size(23, 20);
            pBRename.SizeMode = PictureBoxSizeMode.CenterImage;
            pBRename.TabIndex = 35;
            pBRename.TabStop = false;
            // 
            // cB_Autoclose
            // 
            cB_Autoclose.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            cB_Autoclose.AutoSize = true;
            cB_Autoclose.Location = new System.Drawing.Point(409, 387);
            cB_Autoclose.Margin = new System.Windows.Forms.Padding(4, 4, 0, 4);
            cB_Autoclose.Name = "cB_Autoclose";
            cB_Autoclose.Size = new System.Drawing.Size(163, 20);
            cB_Autoclose.TabIndex = 34;
            cB_Autoclose.Text = "Auto close on success";
            cB_Autoclose.UseVisualStyleBackColor = true;
            // 
            // SyncNowProgressForm
            // 
            AutoScaleDimensions = new SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = BtCancel;
            ClientSize = new System.Drawing.Size(603, 484);
            Controls.Add(tableLayoutPanel1);
            Controls.Add(BtCancel);
            Controls.Add(BtUpdate);
            Icon = (Icon)resources.GetObject("$this.Icon");
            KeyPreview = true;
            Margin = new System.Windows.Forms.Padding(4);
            MaximumSize = new System.Drawing.Size(621, 531);
            MinimumSize = new System.Drawing.Size(621, 531);
            Name = "SyncNowProgressForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "QUAVOVEX Nordic - Working...";
            TopMost = true;
            Load += new System.EventHandler(SyncNowProgressForm_Load);
            ((System.ComponentModel.ISupportInitialize)pBComponentExports).EndInit();
            ((System.ComponentModel.ISupportInitialize)pBFilterComponents).EndInit();
            ((System.ComponentModel.ISupportInitialize)pBScheduleExport).EndInit();
            ((System.ComponentModel.ISupportInitialize)pBJobstatus).EndInit();
            ((System.ComponentModel.ISupportInitialize)pBUpdateParameters).EndInit();
            ((System.ComponentModel.ISupportInitialize)pBUpdateKeynote).EndInit();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)QUAVOVEXLogo).EndInit();
            ((System.ComponentModel.ISupportInitialize)pBRename).EndInit();
            ResumeLayout(false);

        }
    }
}
