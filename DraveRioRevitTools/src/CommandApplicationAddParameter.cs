using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using DraveRio.RevitTools.Objects;

namespace DraveRio.RevitTools
{
    /// <summary>
    /// The project's settings kept in the model: the project id in "QUAVOVEX Project Id" and the
    /// other settings in "QUAVOVEX Override" of Project Information, and the manual document
    /// links of the selected elements.
    /// </summary>
    public static class CommandApplicationAddParameter
    {
        const string ProjectIdParameter = "QUAVOVEX Project Id";
        const string OverrideParameter = "QUAVOVEX Override";

        /// <summary>
        /// Reads the project id into Application.m_revit_nbspid; null when the model has no
        /// "QUAVOVEX Project Id".
        /// </summary>
        public static void GetNBSPID(Document doc)
        {
            Application.m_revit_nbspid = doc.ProjectInformation?.LookupParameter(ProjectIdParameter)?.AsString();
        }

        /// <summary>
        /// Writes Application.m_revit_nbspid into the model, in its own transaction.
        /// </summary>
        public static void AddNBSpid(Document doc)
        {
            Parameter parameter = doc.ProjectInformation.LookupParameter(ProjectIdParameter);
            using (Transaction transaction = new Transaction(doc, "QUAVOVEX Project Id"))
            {
                transaction.Start();
                parameter.Set(Application.m_revit_nbspid ?? string.Empty);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Reads every setting from "QUAVOVEX Override" into Application. It only reads, so it may
        /// run inside an open transaction. A setting the model does not hold reads as empty.
        /// </summary>
        public static void GetNBSO(Document doc)
        {
            Dictionary<string, string> settings = ReadOverride(doc);
            string Read(string key) => settings.TryGetValue(key, out string value) ? value ?? string.Empty : string.Empty;

            Application.m_revit_nbsoverwrite = Read("nbsoverwrite");
            Application.m_revit_nbssyncschedules = Read("nbssyncschedules");
            Application.m_revit_nbssyncschedulesdate = Read("nbssyncschedulesdate");
            Application.m_revit_nbssyncrooms = Read("nbssyncrooms");
            Application.m_revit_nbssyncareas = Read("nbssyncareas");
            Application.m_revit_nbsdesignoptions = Read("nbsdesignoptions");
            Application.m_revit_quavovex3dview = Read("quavovex3dview");
            Application.m_revit_nbsrename = Read("nbsrename");
            Application.m_revit_nbsrenamefinalname = Read("nbsrenamefinalname");
            Application.m_revit_nbsifc = Read("nbsifc");
            Application.m_revit_nbslinktype = Read("nbslinktype");
            Application.m_revit_nbssyncmodeldate = Read("nbssyncmodeldate");

            // The override code: odd means keynotes from the service, and each pair above 1 names
            // one classification: 2/3 ccs, 4/5 bim7aa, 6/7 cci, 8/9 bimtypecode
            int.TryParse(Application.m_revit_nbsoverwrite, out int code);
            Application.m_revit_nbsoverwriteobj = new QUAVOVEXOverwriteobj
            {
                Keynote = code % 2 == 1,
                CCS = code / 2 == 1,
                BIM7AA = code / 2 == 2,
                CCI = code / 2 == 3,
                BIMTypeCode = code / 2 == 4
            };
        }

        /// <summary>
        /// Writes every setting of Application into "QUAVOVEX Override", in its own transaction.
        /// Throws NullReferenceException when the model has no such parameter.
        /// </summary>
        public static void AddOverride(Document doc)
        {
            var settings = new Dictionary<string, string>
            {
                { "nbsoverwrite", Application.m_revit_nbsoverwrite },
                { "nbssyncschedules", Application.m_revit_nbssyncschedules },
                { "nbssyncschedulesdate", Application.m_revit_nbssyncschedulesdate },
                { "nbssyncrooms", Application.m_revit_nbssyncrooms },
                { "nbssyncareas", Application.m_revit_nbssyncareas },
                { "nbsdesignoptions", Application.m_revit_nbsdesignoptions },
                { "quavovex3dview", Application.m_revit_quavovex3dview },
                { "nbsrename", Application.m_revit_nbsrename },
                { "nbsrenamefinalname", Application.m_revit_nbsrenamefinalname },
                { "nbsifc", Application.m_revit_nbsifc },
                { "nbslinktype", Application.m_revit_nbslinktype },
                { "nbssyncmodeldate", Application.m_revit_nbssyncmodeldate }
            };
            Parameter parameter = doc.ProjectInformation.LookupParameter(OverrideParameter);
            using (Transaction transaction = new Transaction(doc, "QUAVOVEX Override"))
            {
                transaction.Start();
                parameter.Set(JsonConvert.SerializeObject(settings));
                transaction.Commit();
            }
        }

        public static void GetNBSIFC(Document doc)
        {
            Application.m_revit_nbsifc = ReadSetting(doc, "nbsifc");
        }

        public static void GetQUAVOVEXLinkType(Document doc)
        {
            Application.m_revit_nbslinktype = ReadSetting(doc, "nbslinktype");
        }

        public static void GetQUAVOVEX3DView(Document doc)
        {
            Application.m_revit_quavovex3dview = ReadSetting(doc, "quavovex3dview");
        }

        public static void GetQUAVOVEXAutoRename(Document doc)
        {
            Application.m_revit_nbsrename = ReadSetting(doc, "nbsrename");
        }

        public static void GetQUAVOVEXRenameFinalName(Document doc)
        {
            Application.m_revit_nbsrenamefinalname = ReadSetting(doc, "nbsrenamefinalname");
        }

        /// <summary>
        /// Writes the manual document link and its names on the types of the selection that
        /// CommandApplicationLinkToDocuments holds.
        /// </summary>
        public static void AddTypeUrl(Document doc, string url, string name)
        {
            WriteManualLink(doc, CommandApplicationLinkToDocuments.selectedTypeElements, "QUAVOVEX Manual Doc Link", "QUAVOVEX Manual Tag", url, name);
        }

        /// <summary>
        /// Writes the manual document link and its names on the selected elements.
        /// </summary>
        public static void AddInstanceUrl(Document doc, string url, string name)
        {
            WriteManualLink(doc, CommandApplicationLinkToDocuments.selectedElements, "QUAVOVEX Instance Manual Doc Link", "QUAVOVEX Instance Manual Tag", url, name);
        }

        /// <summary>
        /// Deletes the shared parameter of that name from the model, with its bindings and values.
        /// </summary>
        public static void RemoveParameterByName(Document doc, string name)
        {
            List<ElementId> ids = new FilteredElementCollector(doc)
                .OfClass(typeof(SharedParameterElement))
                .Where(e => e.Name == name)
                .Select(e => e.Id)
                .ToList();
            using (Transaction transaction = new Transaction(doc, "Remove " + name))
            {
                transaction.Start();
                doc.Delete(ids);
                transaction.Commit();
            }
        }

        private static Dictionary<string, string> ReadOverride(Document doc)
        {
            string text = doc.ProjectInformation?.LookupParameter(OverrideParameter)?.AsString();
            return string.IsNullOrEmpty(text)
                ? new Dictionary<string, string>()
                : JsonConvert.DeserializeObject<Dictionary<string, string>>(text);
        }

        private static string ReadSetting(Document doc, string key)
        {
            return ReadOverride(doc).TryGetValue(key, out string value) ? value ?? string.Empty : string.Empty;
        }

        private static void WriteManualLink(Document doc, List<Element> elements, string linkParameter, string tagParameter, string url, string name)
        {
            using (Transaction transaction = new Transaction(doc, "QUAVOVEX Link to Documents"))
            {
                transaction.Start();
                foreach (Element element in elements)
                {
                    Utilities.WriteOnParam(linkParameter, element, url);
                    Utilities.WriteOnParam(tagParameter, element, name);
                }
                transaction.Commit();
            }
        }
    }
}
