/*
 * Opens the support web page from Revit by handing a fixed address to the operating system.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using System.Diagnostics;

namespace DraveRio.RevitTools
{
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    [Regeneration(RegenerationOption.Manual)]
    public class CommandApplicationSupport : IExternalCommand
    {
        //_____________________________

        //The web link
        public const string website = "https://support.example/";

        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            //the process call to the web browser 
            var ps = new ProcessStartInfo(website)
            {
                UseShellExecute = true
            };
            // UseShellExecute makes the shell open the address with its default handler, instead
            // of trying to run it as a program. Succeeded is returned without checking the started
            // process.
            _ = Process.Start(ps);
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }
}
