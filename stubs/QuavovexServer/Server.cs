// Stand-in for the QUAVOVEX Nordic web service: answers RestCall's routes on 127.0.0.1 from a data
// file (keys, projects, components, documents, paragraphs, extra fields, keynotes, version info).
// Not the service's code.
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace QuavovexServer
{
    /// <summary>
    /// Checks the bearer key of every request (401 for an unknown key) and answers only with the
    /// key's projects (404 for any other id). Links set by PUT on an extra field are kept in
    /// memory, in the project's field and in the components' fields with the same Field_id.
    /// Requests are answered one at a time.
    /// </summary>
    public class Server : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly JObject data;

        private Server(int port, string dataFile)
        {
            data = JObject.Parse(File.ReadAllText(dataFile));
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Thread thread = new Thread(Listen);
            thread.IsBackground = true;
            thread.Start();
        }

        public static Server Start(int port, string dataFile)
        {
            return new Server(port, dataFile);
        }

        public void Dispose()
        {
            listener.Close();
        }

        /// <summary>
        /// --port N (default 8765) --data FILE (default data.json beside the program).
        /// </summary>
        public static void Main(string[] args)
        {
            int port = 8765;
            string dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json");
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[i + 1]);
                }
                if (args[i] == "--data")
                {
                    dataFile = args[i + 1];
                }
            }
            Start(port, dataFile);
            Console.WriteLine($"listening on http://127.0.0.1:{port}/");
            Thread.Sleep(Timeout.Infinite);
        }

        //------------------------------------------------------------------------------

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    // The listener was closed.
                    return;
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            int status = 200;
            JToken body;
            try
            {
                body = Route(context.Request, ref status);
            }
            catch (Exception e)
            {
                status = 500;
                body = new JObject { ["message"] = e.Message };
            }
            if (body == null)
            {
                status = 404;
                body = new JObject { ["message"] = "Not found" };
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body.ToString());
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// Returns the answer, or null for 404.
        /// </summary>
        private JToken Route(HttpListenerRequest request, ref int status)
        {
            string key = (request.Headers["Authorization"] ?? "").Replace("Bearer ", "");
            JArray keyProjects = data["keys"][key] as JArray;
            if (keyProjects == null)
            {
                status = 401;
                return new JObject { ["message"] = "Unknown API key" };
            }
            List<JObject> projects = data["projects"].Cast<JObject>()
                .Where(e => keyProjects.Any(id => (string)id == (string)e["project"]["Id"])).ToList();

            string call = request.HttpMethod + " " + request.Url.AbsolutePath.Replace("/api/v1/", "").TrimEnd('/');
            string classification = request.QueryString["classification"];
            string updatedAfter = request.QueryString["updated_after"];
            string[] v;

            if (Match(call, "GET login") != null)
            {
                return new JObject { ["message"] = "ok" };
            }
            if ((v = Match(call, "GET versioninfo/{}")) != null)
            {
                JToken info = data["versioninfo"][v[0]];
                return info == null ? null : new JObject { ["versioninfo"] = info };
            }
            if (Match(call, "GET projects") != null)
            {
                return new JArray(projects.Select(e => e["project"]));
            }
            if (Match(call, "GET documents") != null)
            {
                return new JArray(projects.SelectMany(e => e["documents"]));
            }

            if ((v = Match(call, "GET documents/{}/paragraphs")) != null)
            {
                JObject entry = DocumentProject(projects, v[0]);
                return entry == null ? null : new JArray(entry["paragraphs"].Where(p => (string)p["Pivot"]["Document_id"] == v[0]));
            }
            if ((v = Match(call, "GET documents/{}/components/hierarchical")) != null)
            {
                JObject entry = DocumentProject(projects, v[0]);
                return entry == null ? null : Tree(entry, entry["components"].Where(c => c["document_ids"].Any(id => (string)id == v[0])), null);
            }

            v = Match(call, "[A-Z]+ projects/{}(/.*)?");
            JObject project = v == null ? null : projects.FirstOrDefault(e => (string)e["project"]["Id"] == v[0]);
            if (project == null)
            {
                return null;
            }
            if (Match(call, "GET projects/{}") != null)
            {
                return project["project"];
            }
            if (Match(call, "GET projects/{}/components") != null)
            {
                return new JObject
                {
                    ["Components"] = new JArray(project["components"].Where(c => classification == null || ((string)c["Classificationcode"]).StartsWith(classification))),
                    ["Project"] = project["project"],
                    ["Meta"] = Meta(project)
                };
            }
            if (Match(call, "GET projects/{}/components/hierarchical") != null)
            {
                return new JObject { ["Components"] = Tree(project, project["components"], null), ["Project"] = project["project"] };
            }
            if (Match(call, "GET projects/{}/documents") != null)
            {
                return project["documents"];
            }
            if (Match(call, "GET projects/{}/keynote") != null)
            {
                return new JObject { ["Content"] = project["keynote"] };
            }
            if (Match(call, "GET projects/{}/extrafields") != null)
            {
                return project["extrafields"];
            }
            if ((v = Match(call, "PUT projects/{}/extrafields/{}")) != null)
            {
                JObject field = project["extrafields"].Cast<JObject>().FirstOrDefault(f => (string)f["Id"] == v[1]);
                if (field == null)
                {
                    return null;
                }
                string revitParameter = (string)JObject.Parse(new StreamReader(request.InputStream).ReadToEnd())["revit_parameter"] ?? "";
                field["Revit_parameter"] = revitParameter;
                foreach (JObject same in project["components"].SelectMany(c => c["Extra_fields"]).Where(f => (string)f["Field_id"] == (string)field["Field_id"]))
                {
                    same["Revit_parameter"] = revitParameter;
                }
                return field;
            }
            if ((v = Match(call, "GET projects/{}/jobs/{}")) != null)
            {
                JToken job = project["jobs"].FirstOrDefault(j => (string)j["Job_data"]["Job_id"] == v[1]);
                if (job == null)
                {
                    return null;
                }
                JObject answer = (JObject)job.DeepClone();
                answer["Meta"] = Meta(project);
                return answer;
            }
            if ((v = Match(call, "GET projects/{}/models/{}/status")) != null)
            {
                JToken model = project["models"].FirstOrDefault(m => (string)m["Vendor_id"] == v[1]);
                if (model == null)
                {
                    return null;
                }
                // Without updated_after everything counts as new.
                bool updated = updatedAfter == null || project["components"].Any(c => string.CompareOrdinal((string)c["Updated_at"], updatedAfter) > 0);
                return new JObject { ["Model"] = model, ["Data_is_updated"] = updated, ["Meta"] = Meta(project) };
            }
            return null;
        }

        //------------------------------------------------------------------------------

        /// <summary>
        /// "{}" in the pattern stands for one path segment; returns the segments, or null.
        /// </summary>
        private static string[] Match(string call, string pattern)
        {
            Match match = Regex.Match(call, "^" + pattern.Replace("{}", "([^/]+)") + "$");
            if (!match.Success)
            {
                return null;
            }
            return match.Groups.Cast<Group>().Skip(1).Select(g => Uri.UnescapeDataString(g.Value)).ToArray();
        }

        private static JObject DocumentProject(List<JObject> projects, string documentId)
        {
            return projects.FirstOrDefault(e => e["documents"].Any(d => (string)d["Document_id"] == documentId));
        }

        private static JObject Meta(JObject project)
        {
            return new JObject
            {
                ["Server_timestamp"] = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"),
                ["Classification_system_name"] = project["project"]["Classification_system_name"]
            };
        }

        /// <summary>
        /// The project's classifications under parent (null for the top), each holding the given
        /// components of its own code.
        /// </summary>
        private static JArray Tree(JObject project, IEnumerable<JToken> components, string parent)
        {
            JArray nodes = new JArray();
            foreach (JToken classification in project["classifications"].Where(c => (string)c["Parent"] == parent))
            {
                string code = (string)classification["Classificationcode"];
                nodes.Add(new JObject
                {
                    ["Headline"] = classification["Headline"],
                    ["Classificationcode"] = code,
                    ["Components"] = new JArray(components.Where(c => (string)c["Classificationcode"] == code)),
                    ["Childs"] = Tree(project, components, code)
                });
            }
            return nodes;
        }
    }
}
