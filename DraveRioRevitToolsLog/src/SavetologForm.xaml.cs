using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace DraveRio.RevitTools
{
    public partial class SavetologForm : Window
    {
        public SavetologForm()
        {
            InitializeComponent();
        }

        private void Openlog_Click(object sender, RoutedEventArgs e)
        {
            // Get the current username
            string username = Environment.UserName;

            // Get the directory of the current assembly
            string assemblyLocation = Assembly.GetExecutingAssembly().Location;
            // The trailing backslash lets the file name be appended directly.
            string baseDirectory = Path.GetDirectoryName(assemblyLocation) + "\\Resources\\";

            // Construct the filename using the username
            string logFileName = username + ".log";
            string filepath = baseDirectory + logFileName;

            // Open the log file if it exists, otherwise the directory
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                FileName = File.Exists(filepath) ? filepath : baseDirectory, // If the file doesn't exist, use the directory
                UseShellExecute = true // Use shell execute to open with default application
            };

            // Shell execute must stay on: .NET 8 defaults it to false, and a log file or folder
            // cannot then be started.
            Process.Start(startInfo);

            // Opening the log counts as not confirming, so ShowDialog returns false.
            this.DialogResult = false;
            this.Close();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
