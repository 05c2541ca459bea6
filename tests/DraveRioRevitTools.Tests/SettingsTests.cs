/*
 * Tests the settings dialog and related commands. Ribbon commands run through Session, their
 * Windows Forms dialogs are scripted by Steps matched on window name, and Step.Answer replies to
 * message boxes by their text. Several tests start a local server with Session.StartServer and
 * save or clear the API key first, because the dialog's controls depend on whether a key is
 * stored. Results are checked in the model through GetNBSO and parameter lookups, on the ribbon
 * through ComponentManager, and through private static Utilities methods reached by reflection.
 * Empty Run.Missed and Run.Unexpected mean every expected prompt appeared and no other did.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Windows;
using DraveRio.RevitTools;
using Xunit;
using Application = DraveRio.RevitTools.Application;

namespace DraveRioRevitTools.Tests
{
    /// <summary>The settings dialog, its hidden server switch, the keynote reload and the duplicate resetter.</summary>
    public class SettingsTests
    {
        /// <summary>
        /// Element ids in the sample: the project information element, a wall type and a wall
        /// instance.
        /// </summary>
        private const long ProjectInfo = 1000, WallType = 2000, Wall = 3000;
        /// <summary>
        /// A key of the required form that the server doesn't know, unlike the malformed "short"
        /// key tried beside it.
        /// </summary>
        private const string WrongKey = "wrong-key-0000000000000000000009";

        /// <summary>
        /// Wraps an action on the window named SettingsDisplay, the first window the settings
        /// commands open.
        /// </summary>
        private static Step Dialog(Action<Form> act) => new Step("SettingsDisplay", act);

        // The items are the command's own copy of Utilities.ComboBoxItem: chosen by their text
        private static void Choose(ComboBox box, string text) =>
            box.SelectedItem = box.Items.Cast<object>().First(i => i.ToString() == text);

        /// <summary>
        /// OnKeyDown is protected on Control, so reflection calls it on the form to simulate a key
        /// chord without a keyboard. The form's handler receives the same KeyEventArgs a real key
        /// press would give.
        /// </summary>
        private static void Press(Form form, Keys keys) =>
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { new KeyEventArgs(keys) });

        [Fact]
        public void LoggingInWithAGoodKeySavesItAndListsTheActiveProjects()
        {
            // The server runs only for this using block and stops when it is disposed.
            using (Session.StartServer())
            {
                Session.SampleWithParameters();
                // Clearing the saved key makes the dialog start without a login, so the login
                // inside the step is the one under test.
                Session.SaveApiKey("");
                string[] projects = null;

                Run run = Session.Run("ButtonNameSettings", Dialog(f =>
                {
                    Session.Find<TextBox>(f, "TB_API").Text = Session.DemoKey;
                    // Pressing SaveApikey logs in with the typed key and shows the success message
                    // answered below. It also refills the project list before the step reads it.
                    Session.Find<Button>(f, "SaveApikey").PerformClick();
                    projects = Session.Find<ComboBox>(f, "CB_Projects").Items.Cast<object>().Select(i => i.ToString()).ToArray();
                    Session.Click(f, "Cancel");
                }), Step.Answer("You have successfully logged in", "OK"));

                Assert.Empty(run.Missed.Concat(run.Unexpected));
                // None comes first, followed by the names of the active projects.
                Assert.Equal(new[] { "None", "Harbour Office", "Riverside School" }, projects);
                // GetSavedApiKey is private, so it is reached by reflection to prove the accepted
                // key was stored.
                Assert.Equal(Session.DemoKey, typeof(Utilities).GetMethod("GetSavedApiKey", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));
            }
        }

        [Fact]
        public void AWrongOrMalformedKeyIsRefusedAndTheControlsStayOff()
        {
            using (Session.StartServer())
            {
                Session.SampleWithParameters();
                Session.SaveApiKey("");
                bool[] enabled = null;

                Run run = Session.Run("ButtonNameSettings", Dialog(f =>
                {
                    // The keys are tried in turn. The wrong key reaches the server and is refused;
                    // the short one fails the format check. Each gives its own message, answered
                    // in that order below.
                    foreach (string key in new[] { WrongKey, "short" })
                    {
                        Session.Find<TextBox>(f, "TB_API").Text = key;
                        Session.Find<Button>(f, "SaveApikey").PerformClick();
                    }
                    // With no accepted key, the project list and the sync options must stay
                    // disabled.
                    enabled = new[] { "CB_Projects", "cB_OverrideClassification", "cB_SyncRooms" }.Select(n => Session.Find<Control>(f, n).Enabled).ToArray();
                    Session.Click(f, "Cancel");
                }), Step.Answer("API-key was not accepted", "OK"), Step.Answer("did not meet the requirements", "OK"));

                Assert.Empty(run.Missed.Concat(run.Unexpected));
                Assert.Equal(new[] { false, false, false }, enabled);
                // Neither refused key is saved, so the stored key stays empty.
                Assert.Equal("", typeof(Utilities).GetMethod("GetSavedApiKey", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));
            }
        }

        [Fact]
        public void ChoosingAProjectAndARenamePatternAndSavingKeepsThemInTheModelAndEnablesTheRibbon()
        {
            using (Session.StartServer())
            {
                Document doc = Session.SampleWithParameters();
                Session.SaveApiKey(Session.DemoKey);

                // ButtonNameMainSettings opens the same SettingsDisplay window as
                // ButtonNameSettings.
                Run run = Session.Run("ButtonNameMainSettings", Dialog(f =>
                {
                    Choose(Session.Find<ComboBox>(f, "CB_Projects"), "Harbour Office");
                    // Selecting radioButton_Expander1 and checking cB_Rename make the rename
                    // pattern editable. The caret is set to 0, so the field picked next is
                    // inserted at the front of TB_rename.
                    Session.Find<RadioButton>(f, "radioButton_Expander1").PerformClick();
                    Session.Find<CheckBox>(f, "cB_Rename").Checked = true;
                    Session.Find<TextBox>(f, "TB_rename").SelectionStart = 0;
                    // btAddRename opens FieldsDisplay, where the next step picks the Tag field.
                    Session.Find<Button>(f, "btAddRename").PerformClick();
                    // Saving asks whether to create the parameters the pattern uses, Tag and
                    // Component Name. That prompt is answered Yes, and then the save is confirmed.
                    Session.Click(f, "Save");
                }), new Step("FieldsDisplay", f =>
                {
                    Session.Find<ListBox>(f, "listBox1").SelectedItem = "[QUAVOVEX Tag]";
                    Session.Click(f, "OK");
                }), Step.Answer("Parameter: [QUAVOVEX Tag], [QUAVOVEX Component Name]", "Yes"), Step.Answer("Your settings were saved", "OK"));

                Assert.Equal(Result.Succeeded, run.Result);
                Assert.Empty(run.Missed.Concat(run.Unexpected));
                // The Yes answer created the Tag parameter on the wall type.
                Assert.NotNull(doc.GetElement(new ElementId(WallType)).LookupParameter("QUAVOVEX Tag"));
                // Choosing Harbour Office stored its id, 101, in the project information.
                Assert.Equal("101", Session.Value(ProjectInfo, "QUAVOVEX Project Id"));
                CommandApplicationAddParameter.GetNBSO(doc);
                Assert.Equal("1", Application.m_revit_nbsrename);
                // The Tag field sits in front of the classification code and component name with
                // no separator, because the caret was at 0.
                Assert.Equal("[QUAVOVEX Tag][QUAVOVEX Classificationcode] [QUAVOVEX Component Name]", Application.m_revit_nbsrenamefinalname);
                RibbonControl ribbon = ComponentManager.Ribbon;
                // A saved project enables the Sync panel and swaps the settings buttons:
                // ButtonNameSettings under SecondarySettings becomes visible and
                // ButtonNameMainSettings is hidden.
                Assert.True(ribbon.FindPanel("CustomCtrl_%QUAVOVEX Nordic%Sync", false).IsEnabled);
                Assert.True(ribbon.FindItem("CustomCtrl_%CustomCtrl_%CustomCtrl_%QUAVOVEX Nordic%More%SecondarySettings%ButtonNameSettings", false, true).IsVisible);
                Assert.False(ribbon.FindItem("CustomCtrl_%CustomCtrl_%QUAVOVEX Nordic%More%ButtonNameMainSettings", false, true).IsVisible);
            }
        }

        [Fact]
        public void CancelRollsBackTheParametersTheCommandAddedAndSaveKeepsThem()
        {
            // Nothing listens on port 1, so the dialog runs without a connection and nothing
            // depends on service data.
            Environment.SetEnvironmentVariable("QUAVOVEX_BASE_URL", "http://127.0.0.1:1/");
            Session.SaveApiKey("");

            // Unlike SampleWithParameters, OpenSample opens the model without the parameters, so
            // the command has to add them.
            Document doc = Session.OpenSample();
            // Cancel returns Cancelled and undoes the parameters the command added, so Project Id
            // is absent again.
            Assert.Equal(Result.Cancelled, Session.Run("ButtonNameSettings", Dialog(f => Session.Click(f, "Cancel"))).Result);
            Assert.Null(doc.ProjectInformation.LookupParameter("QUAVOVEX Project Id"));

            Assert.Equal(Result.Succeeded, Session.Run("ButtonNameSettings", Dialog(f => Session.Click(f, "Save")), Step.Answer("Your settings were saved", "OK")).Result);
            Assert.NotNull(doc.ProjectInformation.LookupParameter("QUAVOVEX Project Id"));
            CommandApplicationAddParameter.GetNBSO(doc);
            // The first save writes 0 for the IFC setting, the link type and schedule sync.
            Assert.Equal(new[] { "0", "0", "0" }, new[] { Application.m_revit_nbsifc, Application.m_revit_nbslinktype, Application.m_revit_nbssyncschedules });
        }

        [Fact]
        public void AnUnsetLinkTypeIsSavedAsTheFirstOneAndLeavesTheIfcSettingAlone()
        {
            Environment.SetEnvironmentVariable("QUAVOVEX_BASE_URL", "http://127.0.0.1:1/");
            Document doc = Session.SampleWithParameters();
            // The model is given IFC set to 1 and an empty link type before the dialog opens.
            Application.m_revit_nbsifc = "1";
            Application.m_revit_nbslinktype = "";
            CommandApplicationAddParameter.AddOverride(doc);

            Session.Run("ButtonNameSettings", Dialog(f => Session.Click(f, "Save")), Step.Answer("Your settings were saved", "OK"));

            CommandApplicationAddParameter.GetNBSO(doc);
            // The save stores the empty link type as 0, the first choice, and keeps IFC at 1.
            Assert.Equal(new[] { "1", "0" }, new[] { Application.m_revit_nbsifc, Application.m_revit_nbslinktype });
        }

        [Fact]
        public void ChangingTheOverrideMarksTheSyncDirtyAndLoadsTheKeynote()
        {
            using (Session.StartServer())
            {
                Document doc = Session.SampleWithParameters();
                Session.SetProjectId(doc, "101");
                Session.SaveApiKey(Session.DemoKey);
                string latestSync = null;

                Run run = Session.Run("ButtonNameSettings", Dialog(f =>
                {
                    // Turning on the classification override and the server keynote raises a
                    // prompt to run Sync Now, then the save message. They are answered in that
                    // order.
                    Session.Find<CheckBox>(f, "cB_OverrideClassification").Checked = true;
                    Session.Find<CheckBox>(f, "cB_keynoteserver").Checked = true;
                    Session.Click(f, "Save");
                }), Step.Answer("You have to run Sync Now to update Keynote and classification code", "OK"), Step.Answer("Your settings were saved", "OK"));
                // The second run only reads the latest-sync box, which now shows the full-sync
                // request, and then cancels.
                Session.Run("ButtonNameSettings", Dialog(f =>
                {
                    latestSync = Session.Find<TextBox>(f, "tBLatestsync").Text;
                    Session.Click(f, "Cancel");
                }));

                Assert.Empty(run.Missed.Concat(run.Unexpected));
                CommandApplicationAddParameter.GetNBSO(doc);
                // The two checked boxes give overwrite code 3, and the model sync date is marked
                // dirty.
                Assert.Equal("3", Application.m_revit_nbsoverwrite);
                Assert.Equal("dirty", Application.m_revit_nbssyncmodeldate);
                Assert.Equal("Please run full sync", latestSync);
                // The save loaded project 101's keynote. The entry's key, text and parent match
                // the tab-separated keynote row.
                Assert.Contains(KeynoteTable.GetKeynoteTable(doc).GetKeyBasedTreeEntries().Cast<KeynoteEntry>(), k => k.Key == "[L]ADA-01" && k.KeynoteText == "Concrete exterior wall 200 mm" && k.ParentKey == "[L]ADA");
            }
        }

        [Fact]
        public void ReloadKeynoteLoadsTheProjectsKeynoteOrFailsWithoutAProject()
        {
            using (Session.StartServer())
            {
                Document doc = Session.SampleWithParameters();
                Session.SaveApiKey(Session.DemoKey);
                // Without a Project Id, the reload fails with its message.
                Run none = Session.Run("ButtonNameReloadKeynote", Step.Answer("The keynote could not be loaded", "OK"));
                Assert.Equal(Result.Failed, none.Result);
                Assert.Empty(none.Missed.Concat(none.Unexpected));

                Session.SetProjectId(doc, "102");
                Assert.Equal(Result.Succeeded, Session.Run("ButtonNameReloadKeynote").Result);
                // Project 102's keynote is loaded, giving these keys in the table's order.
                Assert.Equal(new[] { "2", "21", "21.1", "23", "23.1" }, KeynoteTable.GetKeynoteTable(doc).GetKeyBasedTreeEntries().Select(k => k.Key));
            }
        }

        [Fact]
        public void TheHiddenServerSwitchNeedsTheMachinesPasswordAndShowsTheServerInTheTabsTitle()
        {
            Session.SampleWithParameters();
            // The tab is fetched before the server starts, so the finally block can restore its
            // title and description whatever fails.
            RibbonTab tab = ComponentManager.Ribbon.FindTab("QUAVOVEX Nordic");
            using (Session.StartServer())
            {
                Session.SaveApiKey("");
                // The address's Authority is host and port, the part shown in the tab title.
                string server = new Uri(Environment.GetEnvironmentVariable("QUAVOVEX_BASE_URL")).Authority;
                // Local helpers build the steps for a password window (the server one by default,
                // or another named window) and for the server choice window.
                Step Password(string password, string window = "SettingsHiddenPasswordDisplay") => new Step(window, f =>
                {
                    Session.Find<TextBox>(f, "TB_Password").Text = password;
                    Session.Click(f, "OK");
                });
                Step Server(string name) => new Step("SettingsHiddenDisplay", f =>
                {
                    Choose(Session.Find<ComboBox>(f, "comboBox1"), name);
                    Session.Click(f, "OK");
                });

                try
                {
                    // With no machine password set, both chords open their password windows and
                    // refuse even an empty password. Ctrl+Shift+F12 opens the server password
                    // window and Ctrl+Shift+F8 the extra beta one.
                    Environment.SetEnvironmentVariable("QUAVOVEX_SERVER_PASSWORD", null);
                    Run unset = Session.Run("ButtonNameSettings", Dialog(f =>
                    {
                        Press(f, Keys.Control | Keys.Shift | Keys.F12);
                        Press(f, Keys.Control | Keys.Shift | Keys.F8);
                        Session.Click(f, "Cancel");
                    }), Password(""), Step.Answer("The password was not accepted", "OK"),
                        Password("", "SettingsHiddenExtraBetaPasswordDisplay"), Step.Answer("The password was not accepted", "OK"));
                    Assert.Empty(unset.Missed.Concat(unset.Unexpected));

                    // With a password set, a wrong guess is still refused.
                    Environment.SetEnvironmentVariable("QUAVOVEX_SERVER_PASSWORD", "machine-secret");
                    Run wrong = Session.Run("ButtonNameSettings", Dialog(f => { Press(f, Keys.Control | Keys.Shift | Keys.F12); Session.Click(f, "Cancel"); }),
                        Password("guess"), Step.Answer("The password was not accepted", "OK"));
                    Assert.Empty(wrong.Missed.Concat(wrong.Unexpected));

                    // The chord is pressed twice with the right password: the first pass picks
                    // another server and the second picks the test server back. The tab title ends
                    // up showing its authority.
                    Run run = Session.Run("ButtonNameSettings", Dialog(f =>
                    {
                        Press(f, Keys.Control | Keys.Shift | Keys.F12);
                        Press(f, Keys.Control | Keys.Shift | Keys.F12);
                        Session.Click(f, "Cancel");
                    }), Password("machine-secret"), Server("portal.example"), Password("machine-secret"), Server(server));

                    Assert.Empty(run.Missed.Concat(run.Unexpected));
                    Assert.Equal("QUAVOVEX Nordic " + server, tab.Title);
                }
                finally
                {
                    // Clearing the password and restoring the title and description keeps the
                    // shared host as later tests expect.
                    Environment.SetEnvironmentVariable("QUAVOVEX_SERVER_PASSWORD", null);
                    tab.Title = "QUAVOVEX Nordic";
                    tab.Description = null;
                }
            }
        }

        [Fact]
        public void ACopiedLinkedElementLosesItsIdsUnlessTheDuplicatePromptIsDeclined()
        {
            Document doc = Session.SampleWithParameters();
            // The wall is given instance id 1001 inside a transaction, since model changes need
            // one, so the copies have an id to keep or lose.
            using (var transaction = new Transaction(doc, "link"))
            {
                transaction.Start();
                doc.GetElement(new ElementId(Wall)).LookupParameter("QUAVOVEX Component Instance Id").Set("1001");
                transaction.Commit();
            }
            Session.Select(Wall);
            // SaveDialogSettings is private and stores a named dialog setting. Stored under
            // PromtOnDuplicate, that setting decides whether a copy asks about the ids.
            MethodInfo promptOnDuplicate = typeof(Utilities).GetMethod("SaveDialogSettings", BindingFlags.NonPublic | BindingFlags.Static);
            var copies = new long[2];

            // The host window supplies the copy button. With the prompt on, a copy asks whether to
            // clear the ids, and the answer No keeps them.
            using (var window = new RevitHost.MainForm(Session.Host))
            {
                window.Show();
                // Saving one dialog setting keeps the other
                promptOnDuplicate.Invoke(null, new object[] { "SyncNowDialogAutoclose", "True" });
                promptOnDuplicate.Invoke(null, new object[] { "PromtOnDuplicate", "True" });
                Assert.Equal("True", typeof(Utilities).GetMethod("GetSavedDialogSettings", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { "SyncNowDialogAutoclose" }));
                Run declined = Session.Watch(r => Session.Find<Button>(window, "copy").PerformClick(), Step.Answer("Do you want to clear its QUAVOVEX ids?", "No"));
                // The copy is taken to be the element with the highest id, the one just created.
                copies[0] = doc.AllElements.Max(e => e.Id.Value);
                // With the prompt off, a copy clears its ids without any message.
                promptOnDuplicate.Invoke(null, new object[] { "PromtOnDuplicate", "False" });
                Run silent = Session.Watch(r => Session.Find<Button>(window, "copy").PerformClick());
                copies[1] = doc.AllElements.Max(e => e.Id.Value);
                Assert.Empty(declined.Missed.Concat(declined.Unexpected));
                Assert.Empty(silent.Messages);
            }

            Assert.Equal("1001", Session.Value(copies[0], "QUAVOVEX Component Instance Id"));
            Assert.Equal("", Session.Value(copies[1], "QUAVOVEX Component Instance Id"));
            // The original wall keeps its id in both cases.
            Assert.Equal("1001", Session.Value(Wall, "QUAVOVEX Component Instance Id"));
        }
    }
}
