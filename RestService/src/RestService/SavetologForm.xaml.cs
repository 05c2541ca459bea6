/*
 * Dialog offering to open the current Windows user's log file. Openlog opens the log through the
 * shell, or its folder when the file is missing, then closes with DialogResult false. Ok closes
 * with DialogResult true.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;

namespace RestService
{
    /// <summary>
    /// Interaction logic for SavetologForm.xaml
    /// </summary>
    public partial class SavetologForm : Window
    {
        public SavetologForm()
        {
            InitializeComponent();
        }
        private void Openlog_Click(object sender, RoutedEventArgs e)
        {
            string UserName = Environment.UserName;

            string asm_location = Assembly.GetExecutingAssembly().Location; 

            string logFolder = $@"{Path.GetDirectoryName(asm_location)}\{"Resources\\"}";
            string filename = $@"{UserName}{".log"}";

            string path = $@"{logFolder}{filename}";

            // UseShellExecute lets the shell open the .log in its associated program, or open the
            // folder itself when the file does not exist.
            var startInfo = new ProcessStartInfo
            {
                FileName = File.Exists(path) ? path : logFolder,
                UseShellExecute = true
            };

            //Launching it

            Process.Start(startInfo);

            DialogResult = false;
            this.Close();
            
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
           this.Close();
        }
    }
}
