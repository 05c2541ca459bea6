/*
 * Runs a Revit command that checks for a saved API key and a project id, confirms through the REST
 * client that the project exists and is active, and collects the current selection and its
 * distinct element types into public static lists. It then makes sure the manual doc-link and tag
 * shared parameters exist, fetches the project's documents, and, when any exist, opens a dialog
 * for linking them. Each early check returns Failed or Cancelled before later steps run.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using RestService;
using Document = Autodesk.Revit.DB.Document;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DraveRio.RevitTools
{
    [Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class CommandApplicationLinkToDocuments : IExternalCommand
    {
        private string apiKey = string.Empty;
        /// <summary>
        /// Holds at most one entry per distinct type id among the selected elements, filled
        /// alongside selectedElements on each run.
        /// </summary>
        public static List<Element> selectedTypeElements = new List<Element>();
        public static List<Element> selectedElements = new List<Element>();

        private RestService.Rest rest;

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Stores the UI application in a static field on Application before anything else
            // runs.
            Application.m_UIApp = commandData.Application;
            UIDocument uidoc = commandData.Application.ActiveUIDocument;
            Document doc = uidoc.Document;
            Autodesk.Revit.ApplicationServices.Application app = commandData.Application.Application;

            apiKey = Utilities.GetSavedApiKey();
            // An empty key ends the command before any REST client is created.
            if (apiKey.Length == 0)
            {
                System.Windows.MessageBox.Show("No API-key found. Check API-key (see settings)", "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return Result.Failed;
            }

            rest = new RestService.Rest(apiKey, Application.BaseUrlDefault);

            CommandApplicationAddParameter.GetNBSPID(doc);
            string nbspid = Application.m_revit_nbspid;
            // With a null id, neither this comparison nor the next one is true, so the project
            // check below is skipped.
            if (nbspid?.Length == 0)
            {
                System.Windows.MessageBox.Show("No QUAVOVEX Nordic Project Id found. Check QUAVOVEX Nordic ID (see settings).", "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return Result.Failed;
            }
            if (nbspid?.Length > 0)
            {
                // Cleared before the lookup, so afterwards null means no project matched this id
                // for the key.
                rest.project = null;
                rest.GetProject(nbspid);
                try
                {
                    // Active is compared case-insensitively with "1". Any other value, including
                    // null, counts as inactive.
                    if (rest.project != null &&
                        !string.Equals(rest.project?.Active, "1", StringComparison.OrdinalIgnoreCase))
                    {
                        System.Windows.MessageBox.Show(
                            "The following project is inactive:\n" + rest.project.Project_name + ".\nPlease go to your project in QUAVOVEX Nordic if you want to change status.",
                            "Error",
                            System.Windows.MessageBoxButton.OK,
                            System.Windows.MessageBoxImage.Error)
                            ;
                        return Result.Failed;
                    }
                    if (rest.project == null)
                    {
                        System.Windows.MessageBox.Show("The current project id do not match the ones available for the current user.\nCheck for right API-key (see settings)", "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                        return Result.Failed;
                    }
                }
                catch (Exception)
                {
                }
            }

            // The static lists keep their contents between runs, so they are emptied before the
            // new selection is read.
            selectedElements.Clear();
            selectedTypeElements.Clear();
            // Type ids are kept as strings to skip duplicates. For example, three selected walls
            // of one type add one type entry.
            List<string> myListTypeIds = new List<string>();
            var ids = uidoc.Selection.GetElementIds();
            foreach (ElementId id in ids)
            {
                Element selectedElement = doc.GetElement(id);
                if (selectedElement != null)
                {
                    selectedElements.Add(selectedElement);
                    try
                    {
                        // For an element without a type, or whose type is not an ElementType,
                        // elementtype is null. The resulting exception is caught, so the element
                        // stays selected but adds no type.
                        ElementType elementtype = doc.GetElement(selectedElement.GetTypeId()) as ElementType;

                        if (!myListTypeIds.Contains(elementtype.Id.Value.ToString()))
                        {
                            selectedTypeElements.Add(elementtype);
                            myListTypeIds.Add(elementtype.Id.Value.ToString());
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // Returns Cancelled, not Failed, when nothing usable is selected.
            if (selectedElements.Count < 1)
            {
                System.Windows.MessageBox.Show("No object selected. Please select an object.", "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return Result.Cancelled;
            }

            // Only the first type and the first element are checked. If no type was collected,
            // FirstOrDefault gives null, the condition is true, and the "manual" shared parameters
            // are added.
            if (selectedTypeElements.FirstOrDefault()?.LookupParameter("QUAVOVEX Manual Doc Link") == null ||
                    selectedTypeElements.FirstOrDefault()?.LookupParameter("QUAVOVEX Manual Tag") == null ||
                    selectedElements[0]?.LookupParameter("QUAVOVEX Instance Manual Doc Link") == null ||
                    selectedElements[0]?.LookupParameter("QUAVOVEX Instance Manual Tag") == null)
            {
                CommandApplicationAddSharedParameter.AddSharedParameters(ref message, app, doc, "manual");
            }
            rest.GetDocuments(nbspid);
            // If no document list comes back, the dialog is skipped and the command still returns
            // Succeeded.
            if (rest.documents != null)
            {
                if (rest.documents.Count < 1)
                {
                    System.Windows.MessageBox.Show("No documents found in current project", "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    return Result.Failed;
                }

                LinkToDocumentDisplay linkToDocumentDisplay = new LinkToDocumentDisplay();
                
                linkToDocumentDisplay.ShowDialog();

                // Only Cancel maps to Cancelled. Any other dialog result falls through to
                // Succeeded.
                if (linkToDocumentDisplay.DialogResult == System.Windows.Forms.DialogResult.Cancel)
                {
                    return Result.Cancelled;
                }
            }

            return Result.Succeeded;
        }
    }
}
