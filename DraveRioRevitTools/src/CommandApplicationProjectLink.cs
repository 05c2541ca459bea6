/*
 * Opens a project's web page from Revit. The command stores the UI application in a shared static
 * and reads the id from Application.m_revit_nbspid after calling GetNBSPID on the active document.
 * A null or empty id fails the command with an error box; otherwise the command opens
 * BaseUrlDefault + "project/" + id through the shell.
 */
using System.Diagnostics;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DraveRio.RevitTools;

namespace DraveRio.RevitTools;

[Transaction(TransactionMode.Manual)]
public class CommandApplicationProjectLink : IExternalCommand
{
  public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
  {
    Application.m_UIApp = commandData.Application;
    UIApplication uiapp = commandData.Application;
    UIDocument uidoc = uiapp.ActiveUIDocument;
    Document doc = uidoc.Document;
    // Application.m_revit_nbspid is read right after this call, so these two lines keep their
    // order.
    CommandApplicationAddParameter.GetNBSPID(doc);
    string idString = Application.m_revit_nbspid;
    if (idString == null)
    {
      System.Windows.MessageBox.Show("No QUAVOVEX Nordic Project Id found. Check QUAVOVEX Nordic ID (see settings).", "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
      return Result.Failed;
    }

    if (idString.Length == 0)
    {
      System.Windows.MessageBox.Show("No QUAVOVEX Nordic Project Id found. Check QUAVOVEX Nordic ID (see settings).", "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
      return Result.Failed;
    }

    // With shell execution the OS opens the address with its default handler. For example, id
    // "123" gives BaseUrlDefault + "project/123".
    ProcessStartInfo psi = new ProcessStartInfo
    {
      FileName = Application.BaseUrlDefault + "project/" + idString,
      UseShellExecute = true
    };
    // Process.Start may return null when no new process is started. The command doesn't wait on
    // the process, so its handle is disposed at once.
    Process.Start(psi)?.Dispose();

    return Result.Succeeded;
  }
}
