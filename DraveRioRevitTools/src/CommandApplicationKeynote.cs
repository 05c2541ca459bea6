using System;
using System.IO;
using System.Text;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RestService;
using Document = Autodesk.Revit.DB.Document;

namespace DraveRio.RevitTools
{
    /// <summary>
    /// Reload Keynote: the project's keynote from QUAVOVEX Nordic, loaded as the model's keynote table.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class CommandApplicationKeynote : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Application.m_UIApp = commandData.Application;
            Document doc = commandData.Application.ActiveUIDocument.Document;

            try
            {
                SetKeynote(doc);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("The keynote could not be loaded from QUAVOVEX Nordic.\nCheck the project in the settings.", "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                Utilities.SaveToLog("Reload keynote: " + ex.Message);
                return Result.Failed;
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Writes the keynote of the model's project to a keynote file in the user's folder and
        /// loads that file as the model's keynote table, in its own transaction.
        /// </summary>
        public static void SetKeynote(Document doc)
        {
            CommandApplicationAddParameter.GetNBSPID(doc);
            Rest rest = new Rest(Utilities.GetSavedApiKey(), Application.BaseUrlDefault);
            rest.GetKeynote(Application.m_revit_nbspid);

            string folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\DraveRio\\FennoNo\\Resources\\";
            string keynoteFile = folder + "QUAVOVEX Keynote " + Application.m_revit_nbspid + ".txt";
            if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
            // With no project, or one this key may not see, the service sends no keynote: the
            // null keynote throws here and the callers' catch takes it
            File.WriteAllText(keynoteFile, rest.keynote.Content, Encoding.Unicode);

            using (Transaction transaction = new Transaction(doc, "QUAVOVEX Nordic keynote"))
            {
                transaction.Start();
                ExternalResourceReference reference = ExternalResourceReference.CreateLocalResource(doc, ExternalResourceTypes.BuiltInExternalResourceTypes.KeynoteTable, new FilePath(keynoteFile), PathType.Absolute);
                KeynoteTable.GetKeynoteTable(doc).LoadFrom(reference, new KeyBasedTreeEntriesLoadResults());
                transaction.Commit();
            }
        }
    }
}
