/*
 * Exercises the element update command end to end and the version check at add-in start. Each
 * update test prepares a model, writes the key, project id, override settings and element links
 * through Link, then runs the command while Serve keeps a server running on an edited copy of
 * data.json. The server lives only inside the using block that wraps the run. Afterwards the test
 * reads element parameters and the sync date from the project's override JSON. The last test
 * instead reloads the add-ins with the ribbon tab set aside and checks the version lines appended
 * to the user log.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Windows;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DraveRioRevitTools.Tests
{
    /// <summary>Update Elements (the sync with the service) and the update check at start.</summary>
    public class UpdateElementsTests
    {
        /// <summary>
        /// Element ids in the sample model used as link targets; OtherWallType is used only by the
        /// test that clears links.
        /// </summary>
        private const long WallType = 2000, OtherWallType = 2001, Wall = 3000;

        [Fact]
        public void UpdateElementsFillsTheLinkedElementsAndWritesAChangedComponentOnTheNextSync()
        {
            Document doc = Session.SampleWithParameters();
            // Links the wall type and the wall instance to components with empty override
            // settings.
            Link(doc, "101", "", (WallType, "QUAVOVEX Component Type Id", "1001"), (Wall, "QUAVOVEX Component Instance Id", "1003"));

            using (Serve(data => { }))
            {
                Run run = Session.Run("ButtonNameUpdateElements");
                Assert.Equal(Result.Succeeded, run.Result);
                Assert.Empty(run.Unexpected);
            }
            Assert.Equal("[L]ADA-01", Session.Value(WallType, "QUAVOVEX Classificationcode"));
            Assert.Equal("[L]ADB-01", Session.Value(Wall, "QUAVOVEX Instance Classificationcode"));
            // The document link holds two URLs joined by a comma and a space; the first is checked
            // only by its ending, the second against the base URL from the environment.
            Assert.EndsWith("/documents/501/primary, " + Environment.GetEnvironmentVariable("QUAVOVEX_BASE_URL") + "documents/502/primary", Session.Value(Wall, "QUAVOVEX Instance Doc Link"));
            // The sync date stored in the override JSON must also appear as the wall's instance
            // date.
            string synced = SyncDate(doc);
            Assert.NotEmpty(synced);
            Assert.Equal(synced, Session.Value(Wall, "QUAVOVEX Instance Date"));

            // A second sync, with the first component's serial changed to 05, shows the type
            // classification is rewritten with the new serial as its suffix (01 becomes 05).
            using (Serve(data => data["projects"][0]["components"][0]["Classificationserial"] = "05"))
            {
                Assert.Equal(Result.Succeeded, Session.Run("ButtonNameUpdateElements").Result);
            }
            Assert.Equal("[L]ADA-05", Session.Value(WallType, "QUAVOVEX Classificationcode"));
        }

        [Fact]
        public void AnElementWhoseComponentIsGoneIsClearedWithItsClassification()
        {
            // The wall holds the CCS values of an earlier sync; the project is CCS and override 3 writes CCS values
            JObject model = JObject.Parse(File.ReadAllText(Path.Combine(Session.Folder, "sample-model.json")));
            // Gives the wall a CCSTypeID in a temp copy of the model JSON, so the run has a
            // classification to clear and the shared sample file stays unchanged.
            model["Elements"].First(e => (long)e["Id"] == Wall)["Parameters"]["CCSTypeID"] = "[L]ADB-01";
            string path = Path.Combine(Path.GetTempPath(), "model-" + Guid.NewGuid() + ".json");
            File.WriteAllText(path, model.ToString());
            Document doc = Session.Host.OpenModel(path);
            // Every QUAVOVEX parameter, as Manage Parameters adds them
            string message = null;
            // The message is passed by ref to receive any error text; this test does not check it.
            DraveRio.RevitTools.CommandApplicationAddSharedParameter.AddSharedParameters(ref message, doc.Application, doc, "all");
            // Both links point to component 9999, and the contract gets a value so the test can
            // see it cleared.
            Link(doc, "101", "{\"nbsoverwrite\":\"3\"}", (OtherWallType, "QUAVOVEX Component Type Id", "9999"), (Wall, "QUAVOVEX Component Instance Id", "9999"), (Wall, "QUAVOVEX Instance Contract", "Old contract"));

            using (Serve(data => { }))
            {
                Assert.Equal(Result.Succeeded, Session.Run("ButtonNameUpdateElements").Result);
            }
            // Cleared values read back as empty strings, not null, while the wall still receives
            // the sync date.
            Assert.Equal("", Session.Value(OtherWallType, "QUAVOVEX Component Type Id"));
            Assert.Equal("", Session.Value(Wall, "QUAVOVEX Component Instance Id"));
            Assert.Equal("", Session.Value(Wall, "CCSTypeID"));
            Assert.Equal("", Session.Value(Wall, "QUAVOVEX Instance Contract"));
            Assert.Equal(SyncDate(doc), Session.Value(Wall, "QUAVOVEX Instance Date"));
        }

        [Theory]
        [InlineData("103", "The following project is inactive:\nOld Warehouse")]
        [InlineData("201", "The current project id do not match")]
        public void AnInactiveProjectOrOneNotOfTheKeyStopsWithItsMessage(string project, string message)
        {
            Document doc = Session.SampleWithParameters();
            // Project 103 leads to the inactive-project message and project 201 to the mismatch
            // message.
            Link(doc, project, "", (Wall, "QUAVOVEX Component Instance Id", "1201"));

            Run run;
            using (Serve(data => { }))
            {
                // Step.Answer is given the expected message and the OK reply for the dialog shown
                // during the run.
                run = Session.Run("ButtonNameUpdateElements", Step.Answer(message, "OK"));
            }
            Assert.Equal(Result.Failed, run.Result);
            Assert.Contains(message, run.Messages.Single());
            // A stopped run leaves the wall's instance date null, so no element was updated.
            Assert.Null(Session.Value(Wall, "QUAVOVEX Instance Date"));
        }

        [Fact]
        public void AComponentsReplyThatCannotBeReadRollsTheUpdateBackAndMarksTheSyncDirty()
        {
            Document doc = Session.SampleWithParameters();
            Link(doc, "101", "{}", (Wall, "QUAVOVEX Component Instance Id", "1003"));

            // Replacing Extra_fields with a plain string makes the components reply unreadable.
            using (Serve(data => data["projects"][0]["components"][0]["Extra_fields"] = "unreadable"))
            {
                Session.Run("ButtonNameUpdateElements");
            }
            // After the failure, the sync date holds the literal "dirty" and the wall's date stays
            // null.
            Assert.Equal("dirty", SyncDate(doc));
            Assert.Null(Session.Value(Wall, "QUAVOVEX Instance Date"));
        }

        [Fact]
        public void TheUpdateCheckAtStartAsksTheServiceAndFindsNoNewerVersion()
        {
            Session.OpenSample();
            // Counts the existing log lines, so only the lines written by this start are
            // inspected.
            string log = Path.Combine(Session.Folder, "Resources", Environment.UserName + ".log");
            int before = File.ReadAllLines(log).Length;
            // The host starts once more; its start builds the tab anew, and the session's tab comes back after
            RibbonControl ribbon = ComponentManager.Ribbon;
            RibbonTab tab = ribbon.FindTab("QUAVOVEX Nordic");
            int index = ribbon.Tabs.IndexOf(tab);
            // LoadAddIns builds a fresh tab with the same id. The finally block removes every tab
            // with that id and puts the original back at its old index, even if loading throws.
            ribbon.Tabs.Remove(tab);
            try
            {
                using (Session.StartServer())
                {
                    new RevitHost.Host().LoadAddIns(Session.Folder);
                }
            }
            finally
            {
                ribbon.Tabs.RemoveAll(t => t.Id == tab.Id);
                ribbon.Tabs.Insert(index, tab);
            }

            string written = string.Join("\n", File.ReadAllLines(log).Skip(before));
            Assert.Contains("Online version; 1.0.0.0", written);
            Assert.Contains("Onlineversion > buildversion; 1.0.0.0 > 1.0.0.0 (False)", written);
        }

        /// <summary>The key, the project and the settings as Settings leaves them, and the links as the link dialog writes them.</summary>
        private static void Link(Document doc, string project, string settings, params (long id, string parameter, string value)[] links)
        {
            // Saves the key and project id first, then writes the override and each link in one
            // committed transaction.
            Session.SaveApiKey(Session.DemoKey);
            Session.SetProjectId(doc, project);
            using (var transaction = new Transaction(doc, "link"))
            {
                transaction.Start();
                doc.ProjectInformation.LookupParameter("QUAVOVEX Override").Set(settings);
                foreach (var link in links)
                {
                    doc.GetElement(new ElementId(link.id)).LookupParameter(link.parameter).Set(link.value);
                }
                transaction.Commit();
            }
        }

        /// <summary>The web-service stand-in on a changed copy of its data.</summary>
        internal static QuavovexServer.Server Serve(Action<JObject> change)
        {
            // Reads data.json anew on each call, so one test's change never carries into another.
            // The changed copy goes to a new temp file, and the caller must dispose the returned
            // server.
            JObject data = JObject.Parse(File.ReadAllText(Path.Combine(Session.Folder, "data.json")));
            change(data);
            string file = Path.GetTempFileName();
            File.WriteAllText(file, data.ToString());
            return Session.StartServer(file);
        }

        /// <summary>
        /// Parsing throws if the override is not JSON, and the method returns null when the
        /// nbssyncmodeldate key is absent.
        /// </summary>
        private static string SyncDate(Document doc) =>
            (string)JObject.Parse(doc.ProjectInformation.LookupParameter("QUAVOVEX Override").AsString())["nbssyncmodeldate"];
    }
}
