/*
 * Runs the link-to-documents dialog on a served project and checks the manual document link and
 * tag parameters it writes. Each test selects elements by id, drives the dialog's tabs, lists and
 * search boxes inside one step, and then reads the values back. The type tab writes to the types
 * of the selected elements, and the instance tab writes to the elements themselves.
 */
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

namespace DraveRioRevitTools.Tests
{
    /// <summary>Link to Documents: the selection's types or elements linked to paragraphs or tags of a document.</summary>
    public class LinkToDocumentsTests
    {
        /// <summary>
        /// Every expected link starts with this value, followed by paragraph ids or a tag part.
        /// </summary>
        private const string WallSpecification = "https://portal.example/view/7f3a9c";

        [Fact]
        public void TypeTabLinksTheSelectedTypesToChosenParagraphs()
        {
            using (Session.StartServer())
            {
                Session.Project();
                // These elements have types 2000 and 2001, which are checked below.
                Session.Select(3000, 3002);

                Run run = Session.Run("ButtonNameLinkToDocuments", new Step("LinkToDocumentDisplay", f =>
                {
                    ListBox paragraphs = Session.Find<ListBox>(f, "LB_Type_paragraphs");
                    // With the first two paragraphs chosen, the link joins their ids with "+" and
                    // the tag joins their titles with ", ".
                    paragraphs.SetSelected(0, true);
                    paragraphs.SetSelected(1, true);
                    Session.Click(f, "Add Link");
                }));

                Assert.Equal(Result.Succeeded, run.Result);
                Assert.Empty(run.Unexpected);
                foreach (long type in new long[] { 2000, 2001 })
                {
                    Assert.Equal(WallSpecification + "/7001+7002", Session.Value(type, "QUAVOVEX Manual Doc Link"));
                    Assert.Equal("1. General, 2. Fire protection", Session.Value(type, "QUAVOVEX Manual Tag"));
                }
                // ?? "" treats a missing parameter as empty: the type tab writes nothing to
                // instances.
                Assert.Equal("", Session.Value(3000, "QUAVOVEX Instance Manual Doc Link") ?? "");
            }
        }

        [Fact]
        public void InstanceTabFindsATagAndLinksTheSelectedElements()
        {
            using (Session.StartServer())
            {
                Session.Project();
                Session.Select(3000, 3100);
                string found = null;

                Run run = Session.Run("ButtonNameLinkToDocuments", new Step("LinkToDocumentDisplay", f =>
                {
                    // Index 1 picks the instance tab and, inside it, the tag search; the count
                    // label is read before Add Link closes the form.
                    Session.Find<TabControl>(f, "tabControl").SelectedIndex = 1;
                    Session.Find<TabControl>(f, "tabControlInstance").SelectedIndex = 1;
                    Session.Find<TextBox>(f, "tbxSearchInstanceTag").Text = "FIRE";
                    Session.Find<Button>(f, "BT_instance_ByTag").PerformClick();
                    found = Session.Find<Label>(f, "label14").Text;
                    Session.Click(f, "Add Link");
                }));

                Assert.Equal(Result.Succeeded, run.Result);
                Assert.Equal("1 items found", found);
                foreach (long element in new long[] { 3000, 3100 })
                {
                    // The search was FIRE but both values hold "fire", so the written tag is the
                    // found tag, not the typed text.
                    Assert.Equal(WallSpecification + "/tag/fire", Session.Value(element, "QUAVOVEX Instance Manual Doc Link"));
                    Assert.Equal("fire", Session.Value(element, "QUAVOVEX Instance Manual Tag"));
                }
            }
        }

        [Fact]
        public void InstanceTabFindsParagraphsAndCountsThem()
        {
            using (Session.StartServer())
            {
                Session.Project();
                Session.Select(3000);
                string found = null;

                Run run = Session.Run("ButtonNameLinkToDocuments", new Step("LinkToDocumentDisplay", f =>
                {
                    Session.Find<TabControl>(f, "tabControl").SelectedIndex = 1;
                    Session.Find<TextBox>(f, "tbxSearchInstanceId").Text = "a";
                    Session.Find<Button>(f, "BT_instance_ById").PerformClick();
                    found = Session.Find<Label>(f, "label12").Text;
                    // The dialog is cancelled after the search, so the count is checked but
                    // nothing is written.
                    Session.Click(f, "Cancel");
                }));

                Assert.Equal(Result.Cancelled, run.Result);
                // "1. General", "3. Acoustics"; "2. Fire protection" has no "a"
                Assert.Equal("2 items found", found);
                Assert.Equal("", Session.Value(3000, "QUAVOVEX Instance Manual Doc Link") ?? "");
            }
        }

        [Fact]
        public void NoSelectionOrNoDocumentsStopsTheCommand()
        {
            using (Session.StartServer())
            {
                Document doc = Session.Project();
                Session.Select();
                Run none = Session.Run("ButtonNameLinkToDocuments", Step.Answer("No object selected. Please select an object.", "OK"));
                Assert.Equal(Result.Cancelled, none.Result);
                Assert.Empty(none.Missed);

                // The same document moves to project 102, which has no documents, so this refusal
                // ends as Failed, while the empty selection ended as Cancelled.
                Session.SetProjectId(doc, "102");
                Session.Select(3000);
                Run empty = Session.Run("ButtonNameLinkToDocuments", Step.Answer("No documents found in current project", "OK"));
                Assert.Equal(Result.Failed, empty.Result);
                Assert.Empty(empty.Missed);
            }
        }

        [Fact]
        public void AddLinkWithNoTypeSelectedSaysSoOnTheTypeTabAndLinksOnTheInstanceTab()
        {
            using (Session.StartServer())
            {
                Session.Project();
                // A 3D view has no type
                Session.Select(1100);
                bool open = false;

                Run run = Session.Run("ButtonNameLinkToDocuments",
                    new Step("LinkToDocumentDisplay", f =>
                    {
                        Session.Click(f, "Add Link");
                        // The type-tab click has to leave the form visible with no result, because
                        // a view has no type to link.
                        open = f.Visible && f.DialogResult == DialogResult.None;
                        Session.Find<TabControl>(f, "tabControl").SelectedIndex = 1;
                        Session.Click(f, "Add Link");
                        // Cancel runs only if the instance-tab Add Link left the form open; the
                        // Succeeded result shows that it closed the form.
                        if (f.Visible)
                        {
                            Session.Click(f, "Cancel");
                        }
                    }),
                    Step.Answer("No object selected. Please select an object.", "OK"));

                Assert.Equal(Result.Succeeded, run.Result);
                Assert.Empty(run.Missed);
                // Exactly one message box appears during the whole run, and the second step
                // answers it.
                Assert.Single(run.Messages);
                Assert.True(open);
            }
        }
    }
}
