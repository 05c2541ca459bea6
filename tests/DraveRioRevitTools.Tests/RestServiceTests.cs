/*
 * Drives the Rest client and its RestCall against a server started in-process by Server.Start with
 * the data.json file beside the tests. Each Get method fills one public field of Rest with the
 * parsed reply. When the key is refused or the id belongs to another key, the field is left null,
 * so tests call a Get and then inspect that field. xUnit creates a new instance per test: the
 * constructor starts a fresh server and Dispose stops it, so PutExtrafield writes last only within
 * one test.
 */
using QuavovexServer;
using RestService;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace DraveRioRevitTools.Tests
{
    /// <summary>
    /// Rest and RestCall against the web-service stand-in, started afresh for each test on a free
    /// loopback port with the data file stubs/QuavovexServer/data.json.
    /// </summary>
    public class RestServiceTests : IDisposable
    {
        /// <summary>
        /// API keys found in the data: DemoKey owns projects 101, 102 and 103, and OtherKey owns
        /// project 201. ModelUid names a model of project 101 used by the job status check.
        /// </summary>
        private const string DemoKey = "demo-key-00000000000000000000001";
        private const string OtherKey = "other-key-0000000000000000000002";
        private const string ModelUid = "6f2b1d3e-0c4a-4e59-9d51-2a7c8e1f0b11";

        private readonly Server server;
        private readonly string baseUrl;

        public RestServiceTests()
        {
            // Binding to port 0 lets the system pick a free loopback port. The port is read back
            // and the probe released so the server can bind to it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = Server.Start(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json"));
            baseUrl = $"http://127.0.0.1:{port}/";
        }

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public void EachGetFillsItsFieldFromTheService()
        {
            // CheckLogin confirms the key first; a refused key would leave every field below null.
            Rest rest = new Rest(DemoKey, baseUrl);
            Assert.True(rest.restCall.CheckLogin());

            rest.GetProjects();
            Assert.Equal(new[] { "101", "102", "103" }, rest.projects.Select(p => p.Id));
            rest.GetProject("103");
            Assert.Equal("Old Warehouse", rest.project.Project_name);
            Assert.Equal("0", rest.project.Active);

            rest.GetComponents("101");
            Assert.Equal(4, rest.components_v2.Components.Count);
            Assert.Equal("101", rest.components_v2.Project.Id);
            Assert.Equal("CCS", rest.components_v2.Meta.Classification_system_name);
            Assert.False(string.IsNullOrEmpty(rest.components_v2.Meta.Server_timestamp));
            Component wall = rest.components_v2.Components[0];
            // The full classification is the concatenation of code, separator and serial.
            Assert.Equal("[L]ADA-01", wall.Classificationcode + wall.Classificationcode_separator + wall.Classificationserial);
            Assert.Equal("Main contract", wall.Contract.Name);
            Assert.Equal("Architecture", wall.Subject.Name);
            Assert.Equal(new[] { 501 }, wall.document_ids);
            Assert.Equal("REI 120", wall.Extra_fields.Single(f => f.Field_id == "11").Content);

            // A classification prefix narrows the list to components under it, three of the four
            // here. A filter of "0" returns all four, so it acts as no filter.
            rest.GetComponents("101", "[L]AD", new List<string>());
            Assert.Equal(new[] { "1001", "1002", "1003" }, rest.components_v2.Components.Select(c => c.Id));
            rest.GetComponents("101", "0", new List<string>());
            Assert.Equal(4, rest.components_v2.Components.Count);

            // The hierarchical reply nests components under classification levels. The single root
            // is [L], and the first child of its first child holds components 1001 and 1002.
            rest.GetComponentsHierarchical("101", new List<string> { "id", "name" });
            RootComponentHierarchical_v2 root = rest.componentshierarchical_v2.Components.Single();
            Assert.Equal("[L]", root.Classificationcode);
            Assert.Equal(new[] { "1001", "1002" }, root.Childs[0].Childs[0].Components.Select(c => c.Id));
            Assert.Equal("101", rest.componentshierarchical_v2.Project.Id);

            // Only the components of document 502.
            rest.GetComponentsHierarchical("502");
            // This one-string overload asks by document id. The tree keeps its branches but
            // empties those with no component of document 502, as the first grandchild shows.
            ComponentChild walls = rest.componentshierarchical.Single().Childs[0];
            Assert.Empty(walls.Childs[0].Components);
            Assert.Equal("1003", walls.Childs[1].Components.Single().Id);

            rest.GetDocuments();
            Assert.Equal(new[] { "501", "502" }, rest.documents.Select(d => d.Document_id));
            // A project with no documents yields an empty list, not null. Null only follows a
            // refused request, as the other tests show.
            rest.GetDocuments("102");
            Assert.Empty(rest.documents);
            rest.GetDocuments("101");
            Assert.Equal("#fire,#acoustics", rest.documents[0].Tag_paragraphs);

            rest.GetParagraphs("501");
            Assert.Equal(new[] { "1", "2", "3" }, rest.paragraphs.Select(p => p.Pivot.Order));

            rest.GetKeynote("101");
            Assert.Contains("[L]ADA-01\tConcrete exterior wall 200 mm\t[L]ADA", rest.keynote.Content);

            rest.GetExtrafields("101");
            Assert.Equal("Fire Rating", rest.extrafields.Single(f => f.Id == "11").Revit_parameter);

            // The optional third argument passes a time to the status request; with it, the status
            // reads finished.
            rest.GetJobStatus("101", "42");
            Assert.Equal(42, rest.modelrevitjobstatus.Job_data.Job_id);
            rest.GetJobStatus("101", "42", "2024-01-01 00:00:00");
            Assert.Equal("finished", rest.modelrevitjobstatus.Status);

            rest.GetJobStatusCheck("101", ModelUid);
            Assert.Equal(7, rest.modelrevitjobstatuscheck.Model.Id);
            // With the later time passed, the check reports Data_is_updated as false.
            rest.GetJobStatusCheck("101", ModelUid, "2030-01-01 00:00:00");
            Assert.False(rest.modelrevitjobstatuscheck.Data_is_updated);

            // Version info is fetched with a key other than DemoKey. The reply gives the current
            // version and the minimum host version.
            Rest versionCheck = new Rest("<STAGING_API_KEY>", baseUrl);
            versionCheck.GetVersioninfo("Revit");
            Assert.Equal("1.0.0.0", versionCheck.versioninfo.versioninfo.Version);
            Assert.Equal("2023", versionCheck.versioninfo.versioninfo.VersionMin);
        }

        [Fact]
        public void UnknownKeyIsRefused()
        {
            // An unknown key fails the login check, and every Get leaves its field null instead of
            // throwing.
            Rest rest = new Rest("unknown-key-00000000000000000000", baseUrl);
            Assert.False(rest.restCall.CheckLogin());

            rest.GetProjects();
            rest.GetComponents("101");
            rest.GetVersioninfo("Revit");
            Assert.Null(rest.projects);
            Assert.Null(rest.components_v2);
            Assert.Null(rest.versioninfo);
        }

        [Fact]
        public void ProjectOfAnotherKeyIsNotFound()
        {
            Rest rest = new Rest(DemoKey, baseUrl);
            // Each id here lies outside DemoKey's data, so every Get leaves its field null. The
            // last lines show that project 201 does exist for its own key.
            rest.GetProject("201");
            rest.GetComponents("201");
            rest.GetDocuments("201");
            rest.GetParagraphs("601");
            rest.GetExtrafields("999");
            Assert.Null(rest.project);
            Assert.Null(rest.components_v2);
            Assert.Null(rest.documents);
            Assert.Null(rest.paragraphs);
            Assert.Null(rest.extrafields);

            Rest other = new Rest(OtherKey, baseUrl);
            other.GetProjects();
            Assert.Equal("201", other.projects.Single().Id);
        }

        [Fact]
        public void PutExtrafieldIsSeenByTheNextGet()
        {
            Rest rest = new Rest(DemoKey, baseUrl);
            // This sets the Revit parameter of field 12 and clears field 11 with an empty string.
            // Both writes go to the running server and are seen by later reads in this test.
            rest.restCall.PutExtrafield("101", "12", "Sound Rating");
            rest.restCall.PutExtrafield("101", "11", "");

            rest.GetExtrafields("101");
            Assert.Equal("Sound Rating", rest.extrafields.Single(f => f.Id == "12").Revit_parameter);
            Assert.Equal("", rest.extrafields.Single(f => f.Id == "11").Revit_parameter);

            // Components repeat each field's Revit_parameter, so the put also changes the extra
            // fields inside the components.
            rest.GetComponents("101");
            List<Extra_Fields> fields = rest.components_v2.Components[0].Extra_fields;
            Assert.Equal("Sound Rating", fields.Single(f => f.Field_id == "12").Revit_parameter);
            Assert.Equal("", fields.Single(f => f.Field_id == "11").Revit_parameter);
        }

        [Fact]
        public void ResetDataDropsTheClient()
        {
            Rest rest = new Rest(DemoKey, baseUrl);
            rest.GetProjects();
            rest.GetParagraphs("501");

            // ResetData drops the client and the project list but keeps the paragraphs. Any Get
            // afterwards then throws NullReferenceException.
            rest.ResetData();

            Assert.Null(rest.restCall);
            Assert.Null(rest.projects);
            Assert.NotNull(rest.paragraphs);
            Assert.Throws<NullReferenceException>(() => rest.GetProjects());
        }
    }
}
