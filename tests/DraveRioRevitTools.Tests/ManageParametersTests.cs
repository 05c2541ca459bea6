/*
 * Exercises the Manage Parameters dialog: adding and removing the QUAVOVEX shared parameters,
 * linking extra fields to Revit parameters through the service, rebinding an instance parameter,
 * and rolling back on Cancel. Row, Enabled, Click and ClickHeader reach into the grids by
 * reflection, so cells can be clicked and button states read without a mouse. Linked reads a
 * field's linked parameter back from the service. Most tests take the document before the server
 * starts and assert on it after the run, so the checks see what Save committed or Cancel undid.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;
using RestService.Data;
using Xunit;

namespace DraveRioRevitTools.Tests
{
    /// <summary>Manage Parameters: the QUAVOVEX type and instance parameters and the project's extra fields.</summary>
    public class ManageParametersTests
    {
        private const long ProjectInfo = 1000, WallType = 2000, DoorType = 2100, Wall = 3000, Door = 3100;
        private const string Types = "dataGridView_Types", Instances = "dataGridView_Instance", Extra = "dataGridView_Extra";
        /// <summary>
        /// Add and Remove are button columns in the type and instance grids, and Unlink is the
        /// unlink column of the extra-fields grid.
        /// </summary>
        private const string Add = "QUAVOVEXButtonsBSAdd", Remove = "QUAVOVEXButtonsBSRemove", Unlink = "QUAVOVEXButtonsBSBSRemoveExtra";

        /// <summary>
        /// A row matches when any cell equals name; Single throws when no row or several rows
        /// match, so each name must appear exactly once in its grid.
        /// </summary>
        private static DataGridViewRow Row(Form form, string grid, string name) =>
            Session.Find<DataGridView>(form, grid).Rows.Cast<DataGridViewRow>().Single(r => r.Cells.Cast<DataGridViewCell>().Any(c => c.Value as string == name));

        /// <summary>
        /// Enabled is read by reflection from the cell's runtime type; if that type has no such
        /// property, GetProperty returns null and the call throws.
        /// </summary>
        private static bool Enabled(DataGridViewRow row, string column) =>
            (bool)row.Cells[column].GetType().GetProperty("Enabled").GetValue(row.Cells[column]);

        /// <summary>Clicks a cell: the grid raises CellClick as for a mouse click.</summary>
        private static void Click(Form form, string grid, string name, string column)
        {
            DataGridViewRow row = Row(form, grid, name);
            // OnCellClick is protected, so it is invoked by reflection with the column index and
            // row index, and the form's CellClick handlers run as they would for a mouse click.
            typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(row.DataGridView, new object[] { new DataGridViewCellEventArgs(row.DataGridView.Columns[column].Index, row.Index) });
        }

        /// <summary>Clicks a column's header: CellClick with row -1, as the grid raises it on Windows (Mono's grid raises none).</summary>
        private static void ClickHeader(Form form, string grid, string column)
        {
            DataGridView view = Session.Find<DataGridView>(form, grid);
            form.GetType().GetMethod("DataGridView_CellClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form, new object[] { view, new DataGridViewCellEventArgs(view.Columns[column].Index, -1) });
        }

        /// <summary>
        /// Asks the service, using the demo key and the base URL from the environment, for project
        /// 101's extra fields; Single throws if no field has that id.
        /// </summary>
        private static string Linked(string fieldId) =>
            new RestCall(Session.DemoKey, Environment.GetEnvironmentVariable("QUAVOVEX_BASE_URL")).GetExtrafields("101").Single(f => f.Id == fieldId).Revit_parameter;

        [Fact]
        public void AddingParametersBindsThemAndMarksTheSyncDateDirty()
        {
            Document doc = Session.Project();
            bool[] buttons = null;
            using (Session.StartServer())
            {
                Run run = Session.Run("ButtonNameSettingsManageParameters", new Step("ParameterDisplay", f =>
                {
                    Click(f, Types, "QUAVOVEX Tender", Add);
                    Click(f, Types, "QUAVOVEX GWP", Add);
                    Click(f, Instances, "QUAVOVEX Instance Tag", Add);
                    // A header click on the Remove column must remove nothing: Tender is still
                    // bound after Save.
                    ClickHeader(f, Types, Remove);
                    DataGridViewRow tender = Row(f, Types, "QUAVOVEX Tender"), tag = Row(f, Types, "QUAVOVEX Tag");
                    // The states are captured inside the step, before Save closes the form. Tender
                    // is added, so Add is off and Remove is on; Tag is not added, so Add is on and
                    // Remove is off.
                    buttons = new[] { Enabled(tender, Add), Enabled(tender, Remove), Enabled(tag, Add), Enabled(tag, Remove) };
                    Session.Click(f, "Save");
                }));
                Assert.Equal(Result.Succeeded, run.Result);
                Assert.Empty(run.Unexpected);
            }

            Assert.Equal(new[] { false, true, true, false }, buttons);
            foreach (long type in new[] { WallType, DoorType })
            {
                Assert.NotNull(doc.GetElement(new ElementId(type)).LookupParameter("QUAVOVEX Tender"));
                Assert.NotNull(doc.GetElement(new ElementId(type)).LookupParameter("QUAVOVEX GWP"));
                // The type parameters reach both wall and door types, while the instance parameter
                // stays off the types.
                Assert.Null(doc.GetElement(new ElementId(type)).LookupParameter("QUAVOVEX Instance Tag"));
            }
            Assert.NotNull(doc.GetElement(new ElementId(Wall)).LookupParameter("QUAVOVEX Instance Tag"));
            Assert.NotNull(doc.GetElement(new ElementId(Door)).LookupParameter("QUAVOVEX Instance Tag"));
            // Saving marks nbssyncmodeldate as dirty in the override JSON.
            Assert.Equal("dirty", (string)JObject.Parse(Session.Value(ProjectInfo, "QUAVOVEX Override"))["nbssyncmodeldate"]);
        }

        [Fact]
        public void RemovingParametersDeletesThemAndKeepsTheProjectSettings()
        {
            Document doc = Session.Project();
            string message = null;
            // Every QUAVOVEX parameter is bound first, so the dialog has parameters to remove.
            DraveRio.RevitTools.CommandApplicationAddSharedParameter.AddSharedParameters(ref message, doc.Application, doc, "all");
            Assert.NotNull(doc.GetElement(new ElementId(WallType)).LookupParameter("QUAVOVEX Tender"));
            // The settings chosen in Settings stay as they were
            using (var transaction = new Transaction(doc, "settings"))
            {
                transaction.Start();
                // These values are written before the run, and the removal must keep them, adding
                // only the dirty date.
                doc.ProjectInformation.LookupParameter("QUAVOVEX Override").Set("{\"nbsoverwrite\":\"5\",\"nbslinktype\":\"2\"}");
                transaction.Commit();
            }
            bool[] buttons = null;
            using (Session.StartServer())
            {
                Run run = Session.Run("ButtonNameSettingsManageParameters", new Step("ParameterDisplay", f =>
                {
                    DataGridViewRow tender = Row(f, Types, "QUAVOVEX Tender");
                    buttons = new[] { Enabled(tender, Add), Enabled(tender, Remove) };
                    Click(f, Types, "QUAVOVEX Tender", Remove);
                    Click(f, Instances, "QUAVOVEX Instance Tag", Remove);
                    Session.Click(f, "Save");
                }));
                Assert.Equal(Result.Succeeded, run.Result);
            }

            Assert.Equal(new[] { false, true }, buttons);
            Assert.Null(doc.GetElement(new ElementId(WallType)).LookupParameter("QUAVOVEX Tender"));
            Assert.Null(doc.GetElement(new ElementId(Wall)).LookupParameter("QUAVOVEX Instance Tag"));
            // Removing "QUAVOVEX Tender" leaves "QUAVOVEX Instance Tender" bound, because names
            // are matched whole.
            Assert.NotNull(doc.GetElement(new ElementId(Wall)).LookupParameter("QUAVOVEX Instance Tender"));
            // The shared parameter elements are deleted as well as the bindings.
            Assert.DoesNotContain(new FilteredElementCollector(doc).OfClass(typeof(SharedParameterElement)).ToElements(), e => e.Name == "QUAVOVEX Tender" || e.Name == "QUAVOVEX Instance Tag");
            JObject settings = JObject.Parse(Session.Value(ProjectInfo, "QUAVOVEX Override"));
            Assert.Equal(new[] { "dirty", "5", "2" }, new[] { (string)settings["nbssyncmodeldate"], (string)settings["nbsoverwrite"], (string)settings["nbslinktype"] });
        }

        [Fact]
        public void LinkingExtraFieldsSendsThemToTheServiceAndUnlinkingClearsThem()
        {
            Session.Project();
            // Starts true and is and-ed with OK's state each time only a field is chosen, so it
            // ends false if OK was disabled at least once at that point.
            bool okWithOne = true;
            // Opens the add dialog with button1 in a nested step, picks the field and parameter by
            // exact text, and confirms with OK.
            void Link(Form f, string field, string parameter) => Session.Nested(() => Session.Find<Button>(f, "button1").PerformClick(), "AddParameterDisplay", add =>
            {
                ComboBox fields = Session.Find<ComboBox>(add, "CB_extrafields"), parameters = Session.Find<ComboBox>(add, "CB_parameters");
                fields.SelectedIndex = fields.FindStringExact(field);
                okWithOne &= Session.Find<Button>(add, "BT_OK").Enabled;
                parameters.SelectedIndex = parameters.FindStringExact(parameter);
                Session.Click(add, "OK");
            });
            using (Session.StartServer())
            {
                Run linking = Session.Run("ButtonNameSettingsManageParameters", new Step("ParameterDisplay", f =>
                {
                    Link(f, "Sound insulation", "Description");
                    Link(f, "Surface", "Keynote");
                    Session.Click(f, "Save");
                }));
                Assert.Equal(Result.Succeeded, linking.Result);
                Assert.False(okWithOne);
                // Field 11 was already linked to Fire Rating in the served data, and 12 and 13 now
                // hold the parameters chosen above, as read back from the service.
                Assert.Equal(new[] { "Fire Rating", "Description", "Keynote" }, new[] { Linked("11"), Linked("12"), Linked("13") });

                string[] rows = null;
                Run unlinking = Session.Run("ButtonNameSettingsManageParameters", new Step("ParameterDisplay", f =>
                {
                    // Answering No keeps Fire rating linked; the two Yes answers unlink their
                    // fields, which then leave the grid, so only the Fire rating row remains.
                    Session.Nested(() => Click(f, Extra, "Fire rating", Unlink), "remove Fire Rating?", m => Session.Click(m, "No"));
                    Session.Nested(() => Click(f, Extra, "Sound insulation", Unlink), "remove Description?", m => Session.Click(m, "Yes"));
                    Session.Nested(() => Click(f, Extra, "Surface", Unlink), "remove Keynote?", m => Session.Click(m, "Yes"));
                    rows = Session.Find<DataGridView>(f, Extra).Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["Field name"].Value).ToArray();
                    Session.Click(f, "Save");
                }));
                Assert.Equal(Result.Succeeded, unlinking.Result);
                Assert.Equal(new[] { "Fire rating" }, rows);
                // Unlinked fields come back from the service with an empty parameter.
                Assert.Equal(new[] { "Fire Rating", "", "" }, new[] { Linked("11"), Linked("12"), Linked("13") });
            }
        }

        [Fact]
        public void AnInstanceParameterBoundToTypesIsBoundToInstancesAgainWhenTheParametersAreAddedAnew()
        {
            Document doc = Session.Project();
            const string instanceId = "QUAVOVEX Component Instance Id";
            DefinitionBindingMapIterator iterator = doc.ParameterBindings.ForwardIterator();
            // Stops with the instanceId binding current, so Key and Current refer to it in the
            // rebinding below.
            while (iterator.MoveNext() && iterator.Key.Name != instanceId) { }
            // With Project Id removed, Save has a parameter to add again.
            DraveRio.RevitTools.CommandApplicationAddParameter.RemoveParameterByName(doc, "QUAVOVEX Project Id");
            using (var transaction = new Transaction(doc, "bound to types"))
            {
                transaction.Start();
                // ReInsert swaps the instance binding for a type binding on the same categories,
                // so wall types carry the instance id.
                doc.ParameterBindings.ReInsert(iterator.Key, doc.Application.Create.NewTypeBinding(((ElementBinding)iterator.Current).Categories));
                transaction.Commit();
            }
            Assert.NotNull(doc.GetElement(new ElementId(WallType)).LookupParameter(instanceId));

            using (Session.StartServer())
            {
                // A Save with no clicks in the dialog restores the instance binding.
                Assert.Equal(Result.Succeeded, Session.Run("ButtonNameSettingsManageParameters", new Step("ParameterDisplay", f => Session.Click(f, "Save"))).Result);
            }
            Assert.Null(doc.GetElement(new ElementId(WallType)).LookupParameter(instanceId));
            Assert.NotNull(doc.GetElement(new ElementId(Wall)).LookupParameter(instanceId));
        }

        [Fact]
        public void CancelRollsTheGroupBack()
        {
            Document doc = Session.Project();
            string before = Session.Value(ProjectInfo, "QUAVOVEX Override");
            bool shown = false;
            using (Session.StartServer())
            {
                Run run = Session.Run("ButtonNameSettingsManageParameters", new Step("ParameterDisplay", f =>
                {
                    Click(f, Types, "QUAVOVEX Tender", Add);
                    Click(f, Instances, "QUAVOVEX Instance Tag", Add);
                    PictureBox additional = Session.Find<PictureBox>(f, "pB_SettingsAdditional");
                    // Control.OnClick is protected, so the picture box's click is raised by
                    // reflection; the nested step records that the additional settings dialog
                    // opened, then closes it with OK.
                    Session.Nested(() => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(additional, new object[] { EventArgs.Empty }),
                        "SettingsAdditionalDisplay", s => { shown = true; Session.Click(s, "OK"); });
                    Session.Click(f, "Cancel");
                }));
                Assert.Equal(Result.Cancelled, run.Result);
                Assert.True(shown);
            }

            // Cancel undoes both added parameters and leaves the override text unchanged, even
            // after OK was pressed in the nested dialog.
            Assert.Null(doc.GetElement(new ElementId(WallType)).LookupParameter("QUAVOVEX Tender"));
            Assert.Null(doc.GetElement(new ElementId(Wall)).LookupParameter("QUAVOVEX Instance Tag"));
            Assert.Equal(before, Session.Value(ProjectInfo, "QUAVOVEX Override"));
        }
    }
}
