using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitHost;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DraveRioRevitTools.Tests
{
    /// <summary>
    /// The host stand-in with the add-in loaded once for the whole run, as the host loads it: its
    /// ribbon and updaters live as long as the process. Each test opens a fresh copy of the sample
    /// model and runs ribbon buttons; windows that open meanwhile are handled by the given steps.
    /// </summary>
    public static class Session
    {
        public const string DemoKey = "demo-key-00000000000000000000001";
        public static readonly string Folder = Path.GetDirectoryName(typeof(Session).Assembly.Location);
        private static Host host;

        public static Host Host => host ?? (host = Start());

        private static Host Start()
        {
            var started = new Host();
            started.LoadAddIns(Folder);
            return started;
        }

        public static Document OpenSample()
        {
            string path = Path.Combine(Path.GetTempPath(), "model-" + Guid.NewGuid() + ".json");
            File.Copy(Path.Combine(Folder, "sample-model.json"), path);
            return Host.OpenModel(path);
        }

        /// <summary>The sample model with the QUAVOVEX parameters added, as the ribbon button adds them.</summary>
        public static Document SampleWithParameters()
        {
            Document doc = OpenSample();
            if (Run("ButtonNameAddSharedParameters").Result != Result.Succeeded)
            {
                throw new InvalidOperationException("Add Shared Parameters failed");
            }
            return doc;
        }

        /// <summary>The sample with its parameters, logged in and the project chosen, as Settings leaves it.</summary>
        public static Document Project(string id = "101")
        {
            Document doc = SampleWithParameters();
            SaveApiKey(DemoKey);
            SetProjectId(doc, id);
            return doc;
        }

        public static void SetProjectId(Document doc, string id)
        {
            using (var transaction = new Transaction(doc, "test"))
            {
                transaction.Start();
                doc.ProjectInformation.LookupParameter("QUAVOVEX Project Id").Set(id);
                transaction.Commit();
            }
        }

        public static void Select(params long[] ids)
        {
            Host.UIApplication.ActiveUIDocument.Selection.SetElementIds(ids.Select(id => new ElementId(id)).ToList());
        }

        public static string Value(long id, string parameter) =>
            Host.Document.GetElement(new ElementId(id)).LookupParameter(parameter)?.AsString();

        /// <summary>Starts the web-service stand-in on a free port, on its data or the given file, and points the add-in at it.</summary>
        public static QuavovexServer.Server StartServer(string dataFile = null)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Environment.SetEnvironmentVariable("QUAVOVEX_BASE_URL", $"http://127.0.0.1:{port}/");
            return QuavovexServer.Server.Start(port, dataFile ?? Path.Combine(Folder, "data.json"));
        }

        /// <summary>Saves the API key the way the settings dialog does.</summary>
        public static void SaveApiKey(string key)
        {
            typeof(DraveRio.RevitTools.Utilities).GetMethod("SaveApiKey", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { key });
        }

        /// <summary>
        /// Runs a ribbon button. Each step waits for the next window whose name, caption or text
        /// contains its key and acts on it; a window nobody expects is closed and reported.
        /// </summary>
        public static Run Run(string button, params Step[] steps) => Watch(run =>
        {
            run.Result = Host.RunCommand(Host.FindButton(button), out string message);
            run.Message = message;
        }, steps);

        /// <summary>Does something in the host (a click in its window, say) while the steps handle the windows it opens.</summary>
        public static Run Watch(Action<Run> act, params Step[] steps)
        {
            var run = new Run();
            var pending = new Queue<Step>(steps);
            var handled = new HashSet<Form>();
            var seen = new Dictionary<Form, DateTime>();
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !handled.Contains(f)).ToList())
                {
                    string text = MessageText(form);
                    if (text != null && !seen.ContainsKey(form))
                    {
                        run.Messages.Add(text);
                    }
                    if (pending.Count > 0 && Matches(form, text, pending.Peek().Window))
                    {
                        handled.Add(form);
                        Step step = pending.Dequeue();
                        // Acts after this tick, so the steps go on while the windows it opens are
                        // up; a window left open by a failed step is closed
                        form.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                step.Act(form);
                            }
                            catch (Exception ex)
                            {
                                run.Unexpected.Add(step.Window + " step failed: " + ex.Message);
                                form.Close();
                            }
                        }));
                        return;
                    }
                    if (!seen.ContainsKey(form))
                    {
                        seen[form] = DateTime.Now;
                    }
                    else if (form.Name != "ProgressForm" && (DateTime.Now - seen[form]).TotalSeconds > 3)
                    {
                        handled.Add(form);
                        run.Unexpected.Add(form.Name + ": " + (text ?? form.Text));
                        Click(form, "OK", "Cancel", "No", "Close");
                    }
                }
            };
            timer.Start();
            try
            {
                act(run);
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            run.Missed = pending.Select(p => p.Window).ToList();
            return run;
        }

        /// <summary>Does what opens a modal window and handles that window meanwhile.</summary>
        public static void Nested(Action open, string window, Action<Form> act)
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>()
                    .FirstOrDefault(f => f.Visible && (f.Name == window || (MessageText(f)?.Contains(window) ?? false)));
                if (form != null)
                {
                    timer.Stop();
                    act(form);
                }
            };
            timer.Start();
            try
            {
                open();
            }
            finally
            {
                timer.Dispose();
            }
        }

        private static bool Matches(Form form, string text, string key) =>
            form.Name == key || form.Text.Contains(key) || (text?.Contains(key) ?? false);

        /// <summary>The text of a message box, or null for other windows.</summary>
        public static string MessageText(Form form) =>
            form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form) as string;

        /// <summary>Clicks the first button (or menu-less control) whose text is one of the given.</summary>
        public static void Click(Control root, params string[] texts)
        {
            foreach (string text in texts)
            {
                Button button = All(root).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == text && b.Enabled);
                if (button != null)
                {
                    button.PerformClick();
                    return;
                }
            }
            throw new InvalidOperationException("No button " + string.Join("/", texts) + " in " + root.Text);
        }

        public static T Find<T>(Control root, string name) where T : Control =>
            All(root).OfType<T>().First(c => c.Name == name);

        public static IEnumerable<Control> All(Control root) =>
            root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
    }

    public class Step
    {
        public Step(string window, Action<Form> act)
        {
            Window = window;
            Act = act;
        }

        public string Window { get; }
        public Action<Form> Act { get; }

        /// <summary>A message box answered with the given button.</summary>
        public static Step Answer(string text, string button) => new Step(text, f => Session.Click(f, button));
    }

    public class Run
    {
        public Result Result;
        public string Message;
        public List<string> Messages = new List<string>();
        public List<string> Unexpected = new List<string>();
        public List<string> Missed = new List<string>();
    }
}
