/*
 * Gives typed, synchronous access to the service's routes. Each public method builds its request
 * through NewRequest, which puts the key in a bearer Authorization header. It then adds any query
 * parameters or body and runs the request on the one RestClient made in the constructor. The
 * reading methods all go through Get, so they share one failure rule. PutExtrafield and CheckLogin
 * read the raw response themselves and do not follow that rule. The key and the client never
 * change after construction and are shared by every call.
 */
using Newtonsoft.Json;
using RestSharp;
using System.Collections.Generic;
using System.Net;

namespace RestService.Data
{
    /// <summary>
    /// Calls the QUAVOVEX Nordic web service, one route per method under the base address (which
    /// ends with "/"). Every request carries the key as a bearer token. A Get method returns null
    /// when the service refuses the key, has no such item, or cannot be reached.
    /// </summary>
    public class RestCall
    {
        /// <summary>
        /// Each method passes only a relative path such as "api/v1/projects", which RestSharp
        /// resolves against this client's base address.
        /// </summary>
        private readonly RestClient client;
        /// <summary>
        /// Read only by NewRequest, which copies it into every request's header; it is sent no
        /// other way.
        /// </summary>
        private readonly string secretKey;

        public RestCall(string secretKey, string baseUrl)
        {
            this.secretKey = secretKey;
            client = new RestClient(baseUrl);
        }

        //------------------------------------------------------------------------------

        public ModelRevitJobStatus GetJobStatus(string ProjectID, string JobID)
        {
            // Sends no updated_after parameter at all, unlike the overload below.
            return Get<ModelRevitJobStatus>(NewRequest($"api/v1/projects/{ProjectID}/jobs/{JobID}", Method.GET));
        }

        public ModelRevitJobStatus GetJobStatus(string ProjectID, string JobID, string updated_after)
        {
            RestRequest request = NewRequest($"api/v1/projects/{ProjectID}/jobs/{JobID}", Method.GET);
            // The value is passed as given, with no format check; RestSharp encodes it into the
            // query string.
            request.AddQueryParameter("updated_after", updated_after);
            return Get<ModelRevitJobStatus>(request);
        }

        public ModelRevitJobStatusCheck GetJobStatusCheck(string ProjectID, string revit_unique_id)
        {
            // Looks the status up by the Revit model's unique id rather than by a job id.
            return Get<ModelRevitJobStatusCheck>(NewRequest($"api/v1/projects/{ProjectID}/models/{revit_unique_id}/status", Method.GET));
        }

        public ModelRevitJobStatusCheck GetJobStatusCheck(string ProjectID, string revit_unique_id, string updated_after)
        {
            RestRequest request = NewRequest($"api/v1/projects/{ProjectID}/models/{revit_unique_id}/status", Method.GET);
            request.AddQueryParameter("updated_after", updated_after);
            return Get<ModelRevitJobStatusCheck>(request);
        }

        //------------------------------------------------------------------------------

        public Keynote GetKeynote(string ProjectID)
        {
            return Get<Keynote>(NewRequest($"api/v1/projects/{ProjectID}/keynote", Method.GET));
        }

        public Versioninfo GetVersioninfo(string app)
        {
            return Get<Versioninfo>(NewRequest($"api/v1/versioninfo/{app}", Method.GET));
        }

        public List<Extra_Fields> GetExtrafields(string ProjectID)
        {
            return Get<List<Extra_Fields>>(NewRequest($"api/v1/projects/{ProjectID}/extrafields", Method.GET));
        }

        /// <summary>
        /// Links the project's extra field to a Revit parameter name; an empty name unlinks it.
        /// Returns the service's answer as text.
        /// </summary>
        public string PutExtrafield(string ProjectID, string ExtraFieldID, string RevitParameter)
        {
            RestRequest request = NewRequest($"api/v1/projects/{ProjectID}/extrafields/{ExtraFieldID}", Method.PUT);
            // The anonymous type's member name becomes the JSON key, so the body is
            // {"revit_parameter": value}, and the name must stay in this lower-case form.
            request.AddJsonBody(new { revit_parameter = RevitParameter });
            // Success is not checked here, so an error response's content is returned just like a
            // normal answer.
            return client.Execute(request).Content;
        }

        //------------------------------------------------------------------------------

        public List<Project_v2> GetProjects()
        {
            return Get<List<Project_v2>>(NewRequest("api/v1/projects", Method.GET));
        }

        public Project_v2 GetProjects(string ProjectID)
        {
            return Get<Project_v2>(NewRequest($"api/v1/projects/{ProjectID}", Method.GET));
        }

        public Components_v2 GetComponents_v2(string ProjectID)
        {
            return Get<Components_v2>(NewRequest($"api/v1/projects/{ProjectID}/components", Method.GET));
        }

        /// <summary>
        /// Classification is a classification code prefix; empty or "0" means every component.
        /// </summary>
        public Components_v2 GetComponents_v2(string ProjectID, string Classification, List<string> Columns)
        {
            RestRequest request = NewRequest($"api/v1/projects/{ProjectID}/components", Method.GET);
            // For example, "21" adds ?classification=21, while both "" and "0" leave the parameter
            // out and ask for every component.
            if (!string.IsNullOrEmpty(Classification) && Classification != "0")
            {
                request.AddQueryParameter("classification", Classification);
            }
            // Columns are added after the classification, so one request can carry both filters.
            AddColumns(request, Columns);
            return Get<Components_v2>(request);
        }

        public List<ComponentsHierarchical> GetComponentsHierarchical(string DocID)
        {
            // This route is document-scoped and returns a bare list, whereas the _v2 form below is
            // project-scoped and returns one wrapping object.
            return Get<List<ComponentsHierarchical>>(NewRequest($"api/v1/documents/{DocID}/components/hierarchical", Method.GET));
        }

        public ComponentsHierarchical_v2 GetComponentsHierarchical_v2(string ProjectID, List<string> Columns)
        {
            RestRequest request = NewRequest($"api/v1/projects/{ProjectID}/components/hierarchical", Method.GET);
            AddColumns(request, Columns);
            return Get<ComponentsHierarchical_v2>(request);
        }

        //------------------------------------------------------------------------------

        public List<Document> GetDocuments()
        {
            return Get<List<Document>>(NewRequest("api/v1/documents", Method.GET));
        }

        public List<Document> GetDocuments(string ProjectID)
        {
            return Get<List<Document>>(NewRequest($"api/v1/projects/{ProjectID}/documents", Method.GET));
        }

        public List<Paragraph> GetParagraphs(string DocID)
        {
            return Get<List<Paragraph>>(NewRequest($"api/v1/documents/{DocID}/paragraphs", Method.GET));
        }

        //------------------------------------------------------------------------------

        public bool CheckLogin()
        {
            // Only status 200 counts as logged in. Another 2xx, a 401 or a failure to connect
            // (status 0) all give false.
            return client.Execute(NewRequest("api/v1/login", Method.GET)).StatusCode == HttpStatusCode.OK;
        }

        /// <summary>
        /// Accepts whatever certificate the server shows, for test servers.
        /// </summary>
        public void ServerCertificateValidation()
        {
            client.RemoteCertificateValidationCallback = (sender, certificate, chain, errors) => true;
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;
        }

        //------------------------------------------------------------------------------

        private RestRequest NewRequest(string resource, Method method)
        {
            RestRequest request = new RestRequest(resource, method);
            // Every route is built here, so this is the one place the key is attached.
            request.AddHeader("Authorization", "Bearer " + secretKey);
            return request;
        }

        private static void AddColumns(RestRequest request, List<string> Columns)
        {
            // A null list makes Columns?.Count null, and null > 0 is false, so null and empty both
            // send nothing. The list ["a","b"] becomes columns=a,b.
            if (Columns?.Count > 0)
            {
                request.AddQueryParameter("columns", string.Join(",", Columns));
            }
        }

        private T Get<T>(RestRequest request) where T : class
        {
            IRestResponse response = client.Execute(request);
            // IsSuccessful requires a completed transfer with a 2xx status. A 401, a 404, a 500
            // and an unreachable server therefore all become the same null, and callers cannot
            // tell them apart.
            if (!response.IsSuccessful)
            {
                return null;
            }
            // Malformed JSON in a successful response is not caught here, so Newtonsoft's
            // exception reaches the caller.
            return JsonConvert.DeserializeObject<T>(response.Content);
        }
    }
}
