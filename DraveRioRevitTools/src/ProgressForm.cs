using System;
using System.Windows.Forms;
using Autodesk.Revit.UI;

namespace DraveRio.RevitTools
{
    /// <summary>
    /// Small progress window shown while a command gathers its data. It shows itself when created;
    /// the command closes it.
    /// </summary>
    public class ProgressForm : System.Windows.Forms.Form
    {
        public System.Windows.Forms.Label label1;
        private ProgressBar progressBar;

        public ProgressForm(UIApplication uiApp, string caption, string text, int steps)
        {
            InitializeComponent();

            Text = caption;
            label1.Text = text;
            progressBar.Maximum = steps;

            // Owned by the host window when there is one, so it stays on top of it
            if (uiApp != null && uiApp.MainWindowHandle != IntPtr.Zero)
            {
                Show(new WindowHandle(uiApp.MainWindowHandle));
            }
            else
            {
                Show();
            }
            System.Windows.Forms.Application.DoEvents();
        }

        public void Increment()
        {
            // Steps past the maximum keep the bar full
            progressBar.Value = Math.Min(progressBar.Value + 1, progressBar.Maximum);
            System.Windows.Forms.Application.DoEvents();
        }

        public void Increment(string text)
        {
            label1.Text = text;
            Increment();
        }

        private void InitializeComponent()
        {
            label1 = new System.Windows.Forms.Label();
            progressBar = new ProgressBar();
            SuspendLayout();

            label1.Location = new System.Drawing.Point(12, 12);
            label1.Size = new System.Drawing.Size(360, 20);

            progressBar.Location = new System.Drawing.Point(12, 40);
            progressBar.Size = new System.Drawing.Size(360, 20);
            progressBar.Minimum = 0;

            ClientSize = new System.Drawing.Size(384, 74);
            Controls.Add(label1);
            Controls.Add(progressBar);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            Name = "ProgressForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            ResumeLayout(false);
        }
    }
}
