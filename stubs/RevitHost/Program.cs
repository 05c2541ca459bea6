// Stand-in for the host program (Revit): starts the add-ins listed beside it, opens the model file
// given on the command line, shows the window, and shuts the add-ins down when it closes.
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace RevitHost
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: RevitHost.exe <model.json>");
                return 2;
            }
            Application.EnableVisualStyles();
            var host = new Host();
            host.LoadAddIns(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            host.OpenModel(args[0]);
            Application.Run(new MainForm(host));
            if (!host.Shutdown())
            {
                Console.Error.WriteLine("OnShutdown failed");
                return 1;
            }
            return 0;
        }
    }
}
