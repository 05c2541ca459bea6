/*
 * Runs the parameter management command. It takes the Revit application and document from the
 * command data or, in automatic mode, from the first passed element, and stores the project
 * identifiers in shared Application fields. Inside a transaction group it adds the minimal shared
 * parameters and the default overrides when the project lacks them. It then shows the parameter
 * dialog and keeps the group's changes only when the dialog returns OK.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.IO;
using System.Windows.Forms;

namespace DraveRio.RevitTools {

	[Transaction(TransactionMode.Manual)]
	[Journaling(JournalingMode.UsingCommandData)]
	[Regeneration(RegenerationOption.Manual)]
	public class CommandApplicationSettingsManageParameters : IExternalCommand {
		public bool Automode { get; private set; }

		public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) {
			Autodesk.Revit.UI.UIApplication _uiapp = null;
			Document Doc = null;
			Autodesk.Revit.ApplicationServices.Application app = null;
			ProjectInfo projectInfo = null;

			ProgressForm progressForm = new ProgressForm(Application.m_UIApp, "QUAVOVEX Nordic - Settings", "Getting data ready...", 3);

			// The autorun branch needs the autorun message, null command data and at least one
			// element. Only the first element's document is used, and a new UIApplication is built
			// from it.
			if (message == Application.m_revit_autoruntext && commandData == null && elements.Size > 0) {
				//Revit autostart keyword is passed
				foreach (Autodesk.Revit.DB.Element elem in elements) {
					Automode = true;
					Doc = elem.Document;
					app = Doc.Application;
					_uiapp = new UIApplication(app);
					Application.m_UIApp = _uiapp;
					break;
				}
			} else {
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
			Application.m_revit_pid = projectInfo.Id.Value.ToString();
			Application.m_revit_puniqueId = Path.GetFileNameWithoutExtension(Doc.PathName);



			progressForm.Increment();
			progressForm.Refresh();
			progressForm.Close();

			// Everything done until the dialog closes is part of this group. OK assimilates it
			// into one undo step, and any other result rolls all of it back.
			var transactionGroup = new TransactionGroup(Doc, "QUAVOVEX Nordic manage parameters");
			_ = transactionGroup.Start();

			CommandApplicationAddParameter.GetNBSPID(Doc);
			// The dialog writes every setting back with the sync date, so they are read first
			CommandApplicationAddParameter.GetNBSO(Doc);

			try {
				// check project parameter for SharedParameter
				Autodesk.Revit.DB.Element ProjInfo = Doc.ProjectInformation;
				// A missing "QUAVOVEX Project Id" triggers adding the minimal shared parameter set and
				// its bindings.
				Parameter projectIdParameter = ProjInfo.LookupParameter("QUAVOVEX Project Id");

				//if not exist set defalt
				if (projectIdParameter == null) {
					//check the revit version for adding
					CommandApplicationAddSharedParameter.AddSharedParameters(ref message, app, Doc, "min");
					Utilities.CheckBindings(Doc, app);

					try {
						// Defaults are set only when the override parameter is missing as well.
						// They are written into the shared Application fields first, and then
						// AddOverride is called.
						var overrideParameter = ProjInfo.LookupParameter("QUAVOVEX Override");
						if (overrideParameter == null) {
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
					} catch (NullReferenceException) { }
				}
			} catch (Exception) {
				// A failed setup rolls the group back here. The dialog is still shown, but the
				// later HasStarted checks then skip both the rollback and the assimilate.
				if (transactionGroup.HasStarted()) {
					_ = transactionGroup.RollBack();
				}
			}

			var parameterDisplay = new ParameterDisplay();
			parameterDisplay.ShowDialog();
			parameterDisplay.Dispose();

			// Only OK keeps the changes, and the returned result tells Revit whether the command
			// did anything.
			if (parameterDisplay.DialogResult != DialogResult.OK) {
				if (transactionGroup.HasStarted()) {
					_ = transactionGroup.RollBack();
				}
				return Autodesk.Revit.UI.Result.Cancelled;
			} else {
				if (transactionGroup.HasStarted()) {
					_ = transactionGroup.Assimilate();
				}
				return Autodesk.Revit.UI.Result.Succeeded;
			}

		}

	}
}
