/*
 * Drives the component-link dialog through scripted UI steps against a served model and checks the
 * QUAVOVEX parameters the commands write. Project sets the override settings, Link selects
 * elements by id, runs a command with the Pick step and checks that it succeeded, and Pick
 * searches the component tree, opens a tab and presses a button. Tests chain several links on one
 * model, so later assertions depend on what earlier links wrote.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

namespace DraveRioRevitTools.Tests
{
    /// <summary>Link Selected Element, its component dialog, Link Detail Items and Reset Component.</summary>
    public class LinkSelectedElementTests
    {
        /// <summary>
        /// Element ids in the served model: Wall and Wall2 are instances of WallType, and OtherWall
        /// is an instance of OtherWallType, as the type-tab links below show.
        /// </summary>
        private const long WallType = 2000, OtherWallType = 2001, Wall = 3000, Wall2 = 3001, OtherWall = 3002, Door = 3100, DetailItem = 3200;
        private const string InstanceId = "QUAVOVEX Component Instance Id", TypeId = "QUAVOVEX Component Type Id";

        /// <summary>The model as Settings leaves it: the key saved, project 101 chosen, the override codes saved.</summary>
        private static Document Project(string linkType = "0", string projectId = "101", string overwrite = "0")
        {
            Document doc = Session.Project(projectId);
            // Revit refuses document changes outside a started transaction, so the settings write
            // is committed before any command runs.
            using (var transaction = new Transaction(doc, "test"))
            {
                transaction.Start();
                // nbsrename is always "0" here, and the two arguments pass straight into
                // nbslinktype and nbsoverwrite, so Project("1") sets link type 1.
                doc.ProjectInformation.LookupParameter("QUAVOVEX Override").Set("{\"nbsoverwrite\":\"" + overwrite + "\",\"nbsrename\":\"0\",\"nbslinktype\":\"" + linkType + "\"}");
                transaction.Commit();
            }
            return doc;
        }

        /// <summary>Finds the component with the tree's search, then presses the button on that tab.</summary>
        private static Step Pick(string search, string tab, string button) => new Step("LinkSelectedElementDisplayV3", f =>
        {
            Session.Find<TextBox>(f, "textBoxSearch").Text = search;
            Session.Click(f, "Search");
            TabControl tabs = Session.Find<TabControl>(f, "tabControl1");
            // The page is found by control name, so tab "Instance" selects the page named
            // tabInstance.
            tabs.SelectedTab = (TabPage)tabs.Controls["tab" + tab];
            Session.Click(f, button);
        });

        private static void Link(string button, string search, string tab, string action, params long[] selection)
        {
            Session.Select(selection);
            Run run = Session.Run(button, Pick(search, tab, action));
            // The run's message becomes the failure text, so a refused link shows why; Unexpected
            // and Missed must also be empty.
            Assert.True(run.Result == Result.Succeeded, run.Message);
            Assert.Empty(run.Unexpected);
            Assert.Empty(run.Missed);
        }

        [Fact]
        public void LinkingOnTheInstanceTabFillsTheSelectedElements()
        {
            using (Session.StartServer())
            {
                Project();
                Link("ButtonNameLinkSelectedElement", "Timber exterior", "Instance", "Link", Wall, Wall2);

                foreach (long id in new[] { Wall, Wall2 })
                {
                    Assert.Equal("1002", Session.Value(id, InstanceId));
                    Assert.Equal("[L]ADA-02", Session.Value(id, "QUAVOVEX Instance Classificationcode"));
                    // The expected link is built from the same QUAVOVEX_BASE_URL environment
                    // variable plus the component's document path.
                    Assert.Equal(Environment.GetEnvironmentVariable("QUAVOVEX_BASE_URL") + "documents/501/primary", Session.Value(id, "QUAVOVEX Instance Doc Link"));
                    Assert.NotEmpty(Session.Value(id, "QUAVOVEX Instance Date"));
                }
                // The Instance tab writes only to selected instances: the unselected wall and the
                // type stay null.
                Assert.Null(Session.Value(OtherWall, InstanceId));
                Assert.Null(Session.Value(WallType, TypeId));
            }
        }

        [Fact]
        public void LinkingOnTheTypeTabFillsTheTypeAndTheInstancesTheLinkTypeNames()
        {
            using (Session.StartServer())
            {
                Project();
                Link("ButtonNameLinkSelectedElement", "Concrete exterior", "Type", "Link", Wall);
                // With link type 0, a type link on Wall fills WallType and every instance of it,
                // including the unselected Wall2, while OtherWall, of another type, stays null.
                Assert.Equal(new[] { "1001", "[L]ADA-01", "1001", "1001", null },
                    new[] { Session.Value(WallType, TypeId), Session.Value(WallType, "QUAVOVEX Classificationcode"), Session.Value(Wall, InstanceId), Session.Value(Wall2, InstanceId), Session.Value(OtherWall, InstanceId) });

                // An instance of another type linked to the type's component follows the type's next link
                Link("ButtonNameLinkSelectedElement", "Concrete exterior", "Instance", "Link", OtherWall);
                Link("ButtonNameLinkSelectedElement", "Timber exterior", "Type", "Link", Wall);
                // Before this link WallType, Wall, Wall2 and OtherWall all hold 1001, and after it
                // they all hold 1002.
                Assert.Equal(new[] { "1002", "1002", "1002", "1002" },
                    new[] { Session.Value(WallType, TypeId), Session.Value(Wall, InstanceId), Session.Value(Wall2, InstanceId), Session.Value(OtherWall, InstanceId) });

                // Link type 1 links the type alone
                Project("1");
                Link("ButtonNameLinkSelectedElement", "Concrete exterior", "Type", "Link", Wall);
                Assert.Equal("1001", Session.Value(WallType, TypeId));
                Assert.Null(Session.Value(Wall, InstanceId));
            }
        }

        [Fact]
        public void ResetOnEitherTabClearsWhatTheLinkWrote()
        {
            using (Session.StartServer())
            {
                Project();
                Link("ButtonNameLinkSelectedElement", "Plasterboard", "Instance", "Link", OtherWall);
                Link("ButtonNameLinkSelectedElement", "Concrete exterior", "Type", "Link", Wall);

                // A type reset clears the type and the instances that followed it, but OtherWall
                // keeps 1003 from its own instance link.
                Link("ButtonNameLinkSelectedElement", "Concrete exterior", "Type", "Reset", Wall);
                // A reset writes empty strings, while a parameter that was never written reads as
                // null.
                Assert.Equal(new[] { "", "", "", "", "1003" },
                    new[] { Session.Value(WallType, TypeId), Session.Value(WallType, "QUAVOVEX Classificationcode"), Session.Value(Wall, InstanceId), Session.Value(Wall2, InstanceId), Session.Value(OtherWall, InstanceId) });
                Assert.NotEmpty(Session.Value(WallType, "QUAVOVEX Date"));

                Link("ButtonNameLinkSelectedElement", "Plasterboard", "Instance", "Reset", OtherWall);
                Assert.Equal("", Session.Value(OtherWall, InstanceId));
                Assert.Equal("", Session.Value(OtherWall, "QUAVOVEX Instance Classificationcode"));
            }
        }

        [Fact]
        public void NothingIsLinkedWithoutASupportedSelectionAnActiveProjectOrAChoice()
        {
            using (Session.StartServer())
            {
                Project();
                Session.Select();
                // Step.Answer presses OK on the message box with this text, and an empty selection
                // ends as Cancelled.
                Run none = Session.Run("ButtonNameLinkSelectedElement", Step.Answer("No object selected", "OK"));
                Assert.Equal(Result.Cancelled, none.Result);

                // Detail items get no QUAVOVEX parameters, so they are refused by both buttons
                foreach (string button in new[] { "ButtonNameLinkSelectedElement", "ButtonNameLinkSelectedDetailItems" })
                {
                    // A single detail item refuses the whole selection, even with a wall in it.
                    Session.Select(Wall, DetailItem);
                    Run refused = Session.Run(button, Step.Answer("Selection contains unsupported category", "OK"));
                    Assert.Equal(Result.Cancelled, refused.Result);
                    Assert.Empty(refused.Missed);
                }

                Session.Select(Wall);
                Run cancelled = Session.Run("ButtonNameLinkSelectedElement", new Step("LinkSelectedElementDisplayV3", f => Session.Click(f, "Cancel")));
                Assert.Equal(Result.Cancelled, cancelled.Result);
                Assert.Null(Session.Value(Wall, InstanceId));

                // Unlike the other refusals, the inactive project 103 ends as Failed.
                Project(projectId: "103");
                Session.Select(Wall);
                Run inactive = Session.Run("ButtonNameLinkSelectedElement", Step.Answer("The following project is inactive", "OK"));
                Assert.Equal(Result.Failed, inactive.Result);
                Assert.Empty(inactive.Missed);
            }
        }

        [Fact]
        public void AClassificationTreeTheServiceCannotGiveIsLogged()
        {
            // Serve edits the served data first, replacing the first project's first
            // classification with the number 5.
            using (UpdateElementsTests.Serve(data => data["projects"][0]["classifications"][0] = 5))
            {
                Project();
                // The line count taken first lets the check read only what this run appended; the
                // log must already exist, since File.ReadAllLines throws otherwise.
                string log = Path.Combine(Session.Folder, "Resources", Environment.UserName + ".log");
                int before = File.ReadAllLines(log).Length;
                Session.Select(Wall);
                Run cancelled = Session.Run("ButtonNameLinkSelectedElement", new Step("LinkSelectedElementDisplayV3", f => Session.Click(f, "Cancel")));
                // The bad tree doesn't stop the dialog: it still opens, and cancelling it gives
                // Cancelled.
                Assert.Equal(Result.Cancelled, cancelled.Result);
                Assert.Contains("Line: ", string.Join("\n", File.ReadAllLines(log).Skip(before)));
            }
        }

        [Fact]
        public void LinkDetailItemsLinksTheSelectionThroughTheSameDialog()
        {
            using (Session.StartServer())
            {
                Project();
                // A door linked through the detail-items button on the Instance tab gets Timber
                // exterior's 1002.
                Link("ButtonNameLinkSelectedDetailItems", "Timber exterior", "Instance", "Link", Door);
                Assert.Equal("1002", Session.Value(Door, InstanceId));
            }
        }

        [Fact]
        public void ResetComponentResetsTheLinksOfTheSelection()
        {
            // The fire rating extra field is linked to the elements' Comments
            using (UpdateElementsTests.Serve(data => data["projects"][0]["components"][0]["Extra_fields"][0]["Revit_parameter"] = "Comments"))
            {
                // Override 1: linking writes the classification code into the type's Keynote
                Project(overwrite: "1");
                Link("ButtonNameLinkSelectedElement", "Concrete exterior", "Instance", "Link", Wall);
                // With link type 0, this type link also fills OtherWall's instance id.
                Link("ButtonNameLinkSelectedElement", "Plasterboard", "Type", "Link", OtherWall);
                Link("ButtonNameLinkSelectedElement", "Timber exterior", "Instance", "Link", Door);
                Assert.NotEmpty(Session.Value(OtherWallType, "Keynote"));
                Assert.Equal("REI 120", Session.Value(Wall, "Comments"));

                Session.Select(Wall, OtherWall);
                // Reset Component shows no dialog, so it runs with no steps and acts on the
                // selection alone.
                Assert.Equal(Result.Succeeded, Session.Run("ButtonNameResetComponent").Result);

                // Door was not selected and keeps 1002.
                Assert.Equal(new[] { "", "", "", "1002" },
                    new[] { Session.Value(Wall, InstanceId), Session.Value(OtherWallType, TypeId), Session.Value(OtherWall, InstanceId), Session.Value(Door, InstanceId) });
                Assert.Equal("", Session.Value(Wall, "QUAVOVEX Instance Classificationcode"));
                Assert.Equal("", Session.Value(Wall, "Comments"));
                // The reset clears the Keynote the override wrote, but it leaves Type Mark, which
                // no link wrote.
                Assert.Equal(new[] { "", "W2" }, new[] { Session.Value(OtherWallType, "Keynote"), Session.Value(OtherWallType, "Type Mark") });
            }
        }
    }
}
