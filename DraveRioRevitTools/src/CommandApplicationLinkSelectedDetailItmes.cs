/*
 * Implements a Revit command that links the current selection after checking the conditions that
 * linking needs. It reads a saved API key and a project id, then uses a RestService client to
 * confirm that the remote project exists and is active and that it has components. It also
 * confirms that the model has been saved. Results and identifiers are kept in static fields on
 * Application and on the rest client. Once every check passes, the selected elements are passed to
 * CommandApplicationLinkSelectedElement.Execute. A helper finds an element parameter by its
 * definition name.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;
using Autodesk.Windows;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestService;
using System;
using System.Drawing;
using System.IO;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using static DraveRio.RevitTools.CommandApplicationAddParameter;

namespace DraveRio.RevitTools
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class CommandApplicationLinkSelectedDetailItmes : IExternalCommand
    {
        /// <summary>
        /// Read from saved settings on each Execute; an empty value means no key is stored, and the
        /// command stops before any remote call.
        /// </summary>
        String apiKey = String.Empty;
        public enum BindSharedParamResult
        {
            eAlreadyBound = 0,
            eSuccessfullyBound = 1,
            eWrongParamType = 2,
            eWrongBindingType = 3,
            eFailed = 4
        }
        /// <summary>
        /// Created anew in each Execute once the key check passes; GetProject and GetComponents
        /// store their results in its project and components_v2 fields.
        /// </summary>
        private RestService.Rest rest;
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Stores the UI application and project identifiers in static Application fields,
            // which persist beyond this call.
            Application.m_UIApp = commandData.Application;
            UIApplication uiApp = commandData.Application;
            UIDocument uidoc = uiApp.ActiveUIDocument;
            Autodesk.Revit.DB.Document doc = uidoc.Document;
            Autodesk.Revit.ApplicationServices.Application app = commandData.Application.Application;
            Autodesk.Revit.DB.ProjectInfo pi = doc.ProjectInformation;
            Application.m_revit_pid = pi.Id.Value.ToString();
            // The file name without folder or extension, so "C:\Models\Tower.rvt" gives "Tower";
            // an unsaved document has an empty PathName and yields an empty string.
            Application.m_revit_puniqueId = Path.GetFileNameWithoutExtension(doc.PathName);
            apiKey = Utilities.GetSavedApiKey();

            if (apiKey.Length == 0)
            {
                System.Windows.MessageBox.Show("No API-key found. Check API-key (see settings)", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return Result.Failed;
            }
            else
            {
                rest = new RestService.Rest(apiKey, Application.BaseUrlDefault);
            }
            // These calls fill the shared project id and overwrite values; the id is read on the
            // next line.
            GetNBSPID(doc);
            GetNBSO(doc);
            string quavovexId = Application.m_revit_nbspid;
            // A null id and an empty id both fail with the same message, so only an id with
            // positive length reaches the remote checks.
            if (quavovexId == null)
            {
                System.Windows.MessageBox.Show("No QUAVOVEX Nordic Project Id found. Check QUAVOVEX Nordic ID (see settings).", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return Result.Failed;
            }
            if (quavovexId?.Length == 0)
            {
                System.Windows.MessageBox.Show("No QUAVOVEX Nordic Project Id found. Check QUAVOVEX Nordic ID (see settings).", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return Result.Failed;
            }
            if (quavovexId?.Length > 0) {
                // Clearing project before the lookup means a null value afterwards reflects only
                // this GetProject call.
                rest.project = null;
                rest.GetProject(quavovexId);
                try
                {
                    if(rest.project != null)
                    {
                        // Active must equal "1", ignoring case; any other value, including null,
                        // counts as inactive.
                        if (!string.Equals(rest.project?.Active, "1", StringComparison.OrdinalIgnoreCase))
                        {
                            System.Windows.MessageBox.Show("The following project is inactive:\n" + rest.project.Project_name + ".\nPlease go to your project in QUAVOVEX Nordic if you want to change status.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                            return Result.Failed;
                        }
                    }
                    if (rest.project == null) {
                        System.Windows.MessageBox.Show("The current project id do not match the ones available for the current user.\nCheck for right API-key (see settings)", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        return Result.Failed;
                    }
                }
                catch (Exception ex)
                {
                }
                // check if model is saved
                string fileName = Path.GetFileNameWithoutExtension(doc.PathName);
                if (doc.IsWorkshared)
                {
                    // For a workshared model the name comes from the central model path, so a
                    // local copy opened from central "Tower.rvt" still yields "Tower".
                    fileName = Path.GetFileNameWithoutExtension(ModelPathUtils.ConvertModelPathToUserVisiblePath(doc.GetWorksharingCentralModelPath()));

                }
                // An empty name means the model has never been saved, so there is nowhere to tie
                // the links.
                if (fileName.Length == 0)
                {
                    System.Windows.MessageBox.Show("Please save model before synchronizing", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return Result.Failed;
                }
            }

            try {
                
                // Fills components_v2 for the same project id; a count of zero stops the command
                // because there is nothing to link to.
                rest.GetComponents(quavovexId);
                if (rest.components_v2.Components.Count == 0) {
                    System.Windows.MessageBox.Show("No components found on QUAVOVEX Nordic therefore nothing to link to.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return Result.Failed;
                }
            }
            catch(Exception ex) {
            }
            // Empties the shared static list so elements from an earlier run are not mixed with
            // this selection.
            CommandApplicationLinkSelectedElement.selectedElements.Clear();
            // get selection
            ElementSet sel = new ElementSet();
            try
            {

                // Each selected id is resolved to its Element and added to a new ElementSet, which
                // takes the place of the incoming elements argument.
                foreach (ElementId selectedId in uidoc.Selection.GetElementIds())
                {
                    sel.Insert(commandData.Application.ActiveUIDocument.Document.GetElement(selectedId));
                }

                // An empty selection returns Cancelled rather than Failed, since the user can
                // simply select something and retry.
                if (sel.Size < 1)

                {
                    System.Windows.MessageBox.Show("No object selected. Please select an object.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return Autodesk.Revit.UI.Result.Cancelled;
                }
            }
            catch (Exception e)
            {

                // The exception text goes back through the ref message parameter, where Revit can
                // show it to the user.
                message = e.Message;
                return Autodesk.Revit.UI.Result.Failed;
            }
            // The selection is linked the way Link Selected Element links it
            return new CommandApplicationLinkSelectedElement().Execute(commandData, ref message, sel);
        }

        /// <summary>
        /// Delegates with matchCase false, so "Mark" also finds a parameter named "MARK".
        /// </summary>
        public static Autodesk.Revit.DB.Parameter GetElemParam(Autodesk.Revit.DB.Element elem, string name)
        {
            return GetElemParam(elem, name, false);
        }

        /// <summary>
        /// Scans elem.Parameters in order and returns the first parameter whose definition name
        /// matches under a current-culture comparison, or null when none matches.
        /// </summary>
        public static Autodesk.Revit.DB.Parameter GetElemParam(Autodesk.Revit.DB.Element elem, string name, bool matchCase)
        {

            StringComparison comp = StringComparison.CurrentCultureIgnoreCase;
            // Case-sensitive matching is used only when the caller asks for it; the default
            // ignores case.
            if (matchCase) comp = StringComparison.CurrentCulture;

            foreach (Autodesk.Revit.DB.Parameter p in elem.Parameters)
            {
                if (p.Definition.Name.Equals(name, comp)) return p;
            }
            return null;
        }
    }
}
