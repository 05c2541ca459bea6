/*
 * Runs the settings command. It takes the Revit application and document either from the command
 * data or, in automatic mode, from the first passed element, and stores the project information id
 * and the file name in shared Application fields. It then opens a transaction group and, if the
 * project lacks them, adds the minimal shared parameters and the default override settings. After
 * that it shows the settings dialog and keeps the group's changes only when the dialog returns OK,
 * otherwise rolling them back.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.IO;
using System.Windows.Forms;

namespace DraveRio.RevitTools
{
    /// <summary>
    /// Manual mode leaves all transaction handling to the command, which is why every change below
    /// is gathered in one transaction group.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    [Regeneration(RegenerationOption.Manual)]
    public class CommandApplicationSettings : IExternalCommand
    {
        /// <summary>
        /// True only when the run came through the autorun branch below. It is set on every run and
        /// is not read anywhere in this class.
        /// </summary>
        public bool Automode { get; private set; }

        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Autodesk.Revit.UI.UIApplication _uiapp = null;
            Document Doc = null;
            Autodesk.Revit.ApplicationServices.Application app = null;
            ProjectInfo projectInfo = null;

            // Three steps are declared, but the form is incremented only twice before it closes.
            ProgressForm progressForm = new ProgressForm(Application.m_UIApp, "QUAVOVEX Nordic - Settings", "Getting data ready...", 3);

            // Automatic mode needs all three conditions: the autorun text as the message, no
            // command data and at least one element. Any other call takes the else branch, which
            // reads commandData and so needs it to be non-null.
            if (message == Application.m_revit_autoruntext && commandData == null && elements.Size > 0)
            {
                //Revit autostart keyword is passed
                foreach (Autodesk.Revit.DB.Element elem in elements)
                {
                    // The break ends the loop, so only the first element is used. A new
                    // UIApplication is built from its document's application because there is no
                    // command data to supply one.
                    Automode = true;
                    Doc = elem.Document;
                    app = Doc.Application;
                    _uiapp = new UIApplication(app);
                    Application.m_UIApp = _uiapp;
                    break;
                }
            }
            else
            {
                //first identify which view is active
                Automode = false;
                _uiapp = commandData.Application;
                Application.m_UIApp = _uiapp;
                app = _uiapp.Application;
                Doc = _uiapp.ActiveUIDocument.Document;
            }
            //global store of identifier
            progressForm.Increment();
            progressForm.Refresh();

            projectInfo = Doc.ProjectInformation;
            // Stores the element id of the project information element as a string. The line after
            // it turns a model path ending in Tower.rvt into Tower.
            Application.m_revit_pid = projectInfo.Id.Value.ToString();
            Application.m_revit_puniqueId = Path.GetFileNameWithoutExtension(Doc.PathName);



            progressForm.Increment();
            progressForm.Refresh();
            progressForm.Close();


            // The group gathers every change made until the dialog closes, including any shared
            // parameters added below. Assimilate then turns them into one undo step, and RollBack
            // discards all of them.
            var transactionGroup = new TransactionGroup(Doc, "QUAVOVEX Nordic manage settings");
            _ = transactionGroup.Start();

            CommandApplicationAddParameter.GetNBSPID(Doc);

            try
            {
                // check project parameter for SharedParameter
                Autodesk.Revit.DB.Element ProjInfo = Doc.ProjectInformation;
                // A missing "QUAVOVEX Project Id" is taken to mean the shared parameters were never
                // added, so the minimal set is added and bound.
                Parameter projectIdParameter = ProjInfo.LookupParameter("QUAVOVEX Project Id");

                //if not exist set defalt
                if (projectIdParameter == null)
                {
                    //check the revit version for adding
                    CommandApplicationAddSharedParameter.AddSharedParameters(ref message, app, Doc, "min");
                    Utilities.CheckBindings(Doc, app);

                    try
                    {
                        // Defaults are written only when the override parameter is also missing.
                        // Every setting becomes "0", and both sync dates become DateTime.MinValue
                        // in the given pattern, before AddOverride runs.
                        var overrideParameter = ProjInfo.LookupParameter("QUAVOVEX Override");
                        if (overrideParameter == null)
                        {
                            Application.m_revit_nbsoverwrite = "0";
                            Application.m_revit_nbssyncschedules = "0";
                            Application.m_selected_classification = "0";
                            Application.m_revit_nbssyncrooms = "0";
                            Application.m_revit_nbssyncschedulesdate = DateTime.MinValue.ToString("yyyy:MM:dd-HH:mm:ss");
                            Application.m_revit_nbssyncmodeldate = DateTime.MinValue.ToString("yyyy:MM:dd-HH:mm:ss");
                            Application.m_revit_nbssyncareas = "0";
                            Application.m_revit_nbsdesignoptions = "0";
                            Application.m_revit_quavovex3dview = "0";
                            Application.m_revit_nbsrename = "0";
                            Application.m_revit_nbsrenamefinalname = "0";
                            Application.m_revit_nbsifc = "0";

                            //add the default settings
                            CommandApplicationAddParameter.AddOverride(Doc);
                        }
                    }
                    catch (NullReferenceException) { }
                }
            }
            catch (Exception)
            {
                // If any step of the setup throws, the group is rolled back here. After that it no
                // longer counts as started, so the dialog still opens but the later checks neither
                // roll back nor assimilate.
                if (transactionGroup.HasStarted())
                {
                    _ = transactionGroup.RollBack();
                }
            }

            // The dialog is modal, so execution waits here. Its DialogResult is read after Dispose
            // to decide the outcome.
            var settingsDisplay = new SettingsDisplay();
            settingsDisplay.ShowDialog();
            settingsDisplay.Dispose();

            if (settingsDisplay.DialogResult != DialogResult.OK)
            {
                if (transactionGroup.HasStarted())
                {
                    _ = transactionGroup.RollBack();
                }
                // Cancelled tells Revit that the command made no change, which matches the
                // rolled-back group.
                return Autodesk.Revit.UI.Result.Cancelled;
            }
            else
            {
                if (transactionGroup.HasStarted())
                {
                    // Assimilate merges the group's inner transactions into a single undo entry
                    // that carries the group's name.
                    _ = transactionGroup.Assimilate();
                }
                return Autodesk.Revit.UI.Result.Succeeded;
            }

        }

    }
}
