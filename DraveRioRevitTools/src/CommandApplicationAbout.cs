/*
 * Handles a Revit command that stores the running UI application in the shared static
 * Application.m_UIApp and passes the active document to CommandApplicationAddParameter.GetNBSPID.
 * It then shows the about dialog modally and reports success.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;

namespace DraveRio.RevitTools
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class CommandApplicationAbout : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            {
                // The UI application is saved in the static field before anything else runs, so
                // later reads of Application.m_UIApp see this session.
                Application.m_UIApp = commandData.Application;

                Autodesk.Revit.UI.UIApplication rvtApp = commandData.Application;
                Autodesk.Revit.UI.UIDocument rvtUIDoc = rvtApp.ActiveUIDocument;
                Autodesk.Revit.DB.Document rvtDoc = rvtUIDoc.Document;

                CommandApplicationAddParameter.GetNBSPID(rvtDoc);

                AboutDisplay aboutDisplay = new AboutDisplay();
                // ShowDialog blocks until the user closes the dialog, so the command returns only
                // after that.
                aboutDisplay.ShowDialog();

                return Result.Succeeded;
            }
        }
    }
}
