/*
 * Exercises the model-side settings through the shared Session host. Each test opens the sample
 * model with the shared parameters bound, then does one of three things: checks the parameter
 * bindings, runs a ribbon command by button name while scripted Steps answer its dialogs, or
 * round-trips the static Application setting fields through AddOverride and GetNBSO. Session keeps
 * the open document, environment variables and static fields between calls, so each test sets
 * every value it later reads.
 */
using System;
using System.IO;
using System.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DraveRio.RevitTools;
using Xunit;

namespace DraveRioRevitTools.Tests
{
    /// <summary>Shared parameters, the settings kept in the model, About and Project Link.</summary>
    public class ProjectSettingsTests
    {
        /// <summary>
        /// Element ids in the sample model: the project information element, a wall type, a door
        /// type, one wall and one door. They are turned into ElementId to look the elements up.
        /// </summary>
        private const long ProjectInfo = 1000, WallType = 2000, Wall = 3000, DoorType = 2100, Door = 3100;

        [Fact]
        public void AddSharedParametersWritesTheFileAndBindsTheParameters()
        {
            // Opening the sample with parameters has to come first. It writes the shared parameter
            // file into Session.Folder and binds the parameters the assertions below look for.
            Session.SampleWithParameters();

            Assert.Contains("QUAVOVEX Nordic Parameters", File.ReadAllText(Path.Combine(Session.Folder, "Resources", "DraveRioSharedParameters.txt")));
            // On a fresh model the Project Id parameter is bound but empty. The ?? maps a null
            // value to empty, so either result counts as unset.
            Assert.Equal("", Session.Value(ProjectInfo, "QUAVOVEX Project Id") ?? "");
            Assert.NotNull(Session.Host.Document.ProjectInformation.LookupParameter("QUAVOVEX Override"));
            // Type elements carry only the type id parameter and instances only the instance id
            // parameter. The binding therefore tells types and instances apart.
            foreach (long type in new[] { WallType, DoorType })
            {
                Assert.NotNull(Session.Host.Document.GetElement(new ElementId(type)).LookupParameter("QUAVOVEX Component Type Id"));
                Assert.Null(Session.Host.Document.GetElement(new ElementId(type)).LookupParameter("QUAVOVEX Component Instance Id"));
            }
            foreach (long instance in new[] { Wall, Door })
            {
                Assert.NotNull(Session.Host.Document.GetElement(new ElementId(instance)).LookupParameter("QUAVOVEX Component Instance Id"));
            }
        }

        [Fact]
        public void AboutShowsTheModelsProjectId()
        {
            Document doc = Session.SampleWithParameters();
            Session.SetProjectId(doc, "101");
            string shown = null;

            // Run presses the ribbon button and hands the window named AboutDisplay to the step.
            // The step reads the label, then closes the dialog with OK; without that click the
            // dialog would stay open.
            Run run = Session.Run("ButtonNameAbout", new Step("AboutDisplay", f =>
            {
                shown = Session.Find<System.Windows.Forms.Label>(f, "LB_ProjectId").Text;
                Session.Click(f, "OK");
            }));

            Assert.Equal(Result.Succeeded, run.Result);
            Assert.Contains("101", shown);
        }

        [Fact]
        public void ProjectLinkOpensTheProjectsAddressOrSaysThereIsNoId()
        {
            // The log file name includes a new Guid, so a log left by another test can't satisfy
            // the wait below. The opener writes the address it received to the file named in
            // XDG_OPEN_LOG.
            string log = Path.Combine(Path.GetTempPath(), "xdg-open-" + Guid.NewGuid() + ".log");
            Environment.SetEnvironmentVariable("XDG_OPEN_LOG", log);
            // The base address is only used to build the link. The expected link is this base
            // followed by project/101, read back from the log.
            Environment.SetEnvironmentVariable("QUAVOVEX_BASE_URL", "http://127.0.0.1:1/");
            Document doc = Session.SampleWithParameters();

            // Without a Project Id, the command shows the no-id message (answered by the step) and
            // returns Failed. An empty Missed proves the message really appeared.
            Run none = Session.Run("ButtonNameProjectLink", Step.Answer("No QUAVOVEX Nordic Project Id found", "OK"));
            Assert.Equal(Result.Failed, none.Result);
            Assert.Empty(none.Missed);

            Session.SetProjectId(doc, "101");
            Assert.Equal(Result.Succeeded, Session.Run("ButtonNameProjectLink").Result);
            // The opener may finish after the command returns, so the log is polled up to 50 times
            // at 100 ms, about five seconds, before it is read.
            for (int i = 0; i < 50 && !File.Exists(log); i++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal("http://127.0.0.1:1/project/101", File.ReadAllText(log).Trim());
        }

        [Fact]
        public void GetNBSOReadsBackEverySettingAddOverrideWrote()
        {
            Document doc = Session.SampleWithParameters();
            // Every static setting gets a distinct, non-default value. A field mixed up on write
            // or read would then show in the comparison.
            Application.m_revit_nbsoverwrite = "5";
            Application.m_revit_nbssyncschedules = "1";
            Application.m_revit_nbssyncschedulesdate = "2024:01:02-03:04:05";
            Application.m_revit_nbssyncrooms = "1";
            Application.m_revit_nbssyncareas = "0";
            Application.m_revit_nbsdesignoptions = "1";
            Application.m_revit_quavovex3dview = "1100";
            Application.m_revit_nbsrename = "1";
            // The rename pattern contains brackets, a comma and quotes, checking that such
            // characters survive being stored in the model.
            Application.m_revit_nbsrenamefinalname = "[QUAVOVEX Classificationcode] [Type Mark], \"x\"";
            Application.m_revit_nbsifc = "1";
            Application.m_revit_nbslinktype = "2";
            Application.m_revit_nbssyncmodeldate = "dirty";
            CommandApplicationAddParameter.AddOverride(doc);

            // Blanking every field before GetNBSO proves the asserted values come back from the
            // model, not from the assignments above.
            Application.m_revit_nbsoverwrite = Application.m_revit_nbssyncschedules = Application.m_revit_nbssyncschedulesdate = "";
            Application.m_revit_nbssyncrooms = Application.m_revit_nbssyncareas = Application.m_revit_nbsdesignoptions = "";
            Application.m_revit_quavovex3dview = Application.m_revit_nbsrename = Application.m_revit_nbsrenamefinalname = "";
            Application.m_revit_nbsifc = Application.m_revit_nbslinktype = Application.m_revit_nbssyncmodeldate = "";
            CommandApplicationAddParameter.GetNBSO(doc);

            Assert.Equal(new[] { "5", "1", "2024:01:02-03:04:05", "1", "0", "1", "1100", "1", "[QUAVOVEX Classificationcode] [Type Mark], \"x\"", "1", "2", "dirty" },
                new[] { Application.m_revit_nbsoverwrite, Application.m_revit_nbssyncschedules, Application.m_revit_nbssyncschedulesdate,
                    Application.m_revit_nbssyncrooms, Application.m_revit_nbssyncareas, Application.m_revit_nbsdesignoptions,
                    Application.m_revit_quavovex3dview, Application.m_revit_nbsrename, Application.m_revit_nbsrenamefinalname,
                    Application.m_revit_nbsifc, Application.m_revit_nbslinktype, Application.m_revit_nbssyncmodeldate });
            // 5: keynotes from the service and the bim7aa classification
            Assert.True(Application.m_revit_nbsoverwriteobj.Keynote && Application.m_revit_nbsoverwriteobj.BIM7AA);
            // For code 5, the remaining override flags must stay off, so the flags are not simply
            // all set together.
            Assert.False(Application.m_revit_nbsoverwriteobj.CCS || Application.m_revit_nbsoverwriteobj.CCI || Application.m_revit_nbsoverwriteobj.BIMTypeCode);
        }
    }
}
