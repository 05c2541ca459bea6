/*
 * Collects the add-in's shared helpers in one static class: writing classification values onto
 * Revit element parameters, finding types and instances in the allowed categories, checking and
 * rebinding shared parameter bindings, per-user files for the encrypted API key, dialog settings
 * and a log, and a nested auto-update routine. Most parameter writers funnel through WriteOnParam,
 * which sets values and so needs an open Revit transaction, held either by the caller or by the
 * method itself. The static lists selectedElements, QUAVOVEXTypeElements,
 * QUAVOVEXInstanceTypesElements, QUAVOVEXInstanceElements and seenIds are shared state that the
 * Find methods clear and refill, so a later call replaces what an earlier one collected. The
 * update path runs CheckUpdate, FindCurrentOnlineVersion, RunAutoUpdater, DownloadInstaller,
 * InnoInstall and CheckInstalledVersion in that order, and Application.hasranupdate records the
 * outcome between them.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Microsoft.Win32;
using Newtonsoft.Json;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using RestService;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Binding = Autodesk.Revit.DB.Binding; // resolve conflict with System.Windows.Forms.Binding
using Document = Autodesk.Revit.DB.Document;
using File = System.IO.File;
using Form = System.Windows.Forms.Form; // resolve conflict with Autodesk.Revit.DB.Form

namespace DraveRio.RevitTools
{
    /// <summary>
    /// Static helpers with no instance state of their own; anything that lasts lives in static
    /// fields, the Revit document, the registry or files under the Resources folders.
    /// </summary>
    public static class Utilities
    {
        // https://thebuildingcoder.typepad.com/blog/2011/06/storage-of-named-objects-and-basepoints.html

        public const string Caption = "FennoNo";

        /// <summary>
        /// Passphrase from which StringCipher derives the key for the stored API key file;
        /// GetSavedApiKey and SaveApiKey must use the same value, or keys saved earlier can no
        /// longer be decrypted.
        /// </summary>
        private const string ApiKeyPassPhrase = "<api-key-passphrase>";

        /// <summary>
        /// Access the Guid stored under a name in an ExtensibleStorage datastorage object.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="name"></param>
        /// <param name="object"></param>
        /// <param name="create"></param>
        /// <returns></returns>
        public static bool Get(Document doc, string name, out object @object, bool create = true)
        {
            // success stays false unless a Guid was actually read or created, so callers test the
            // return value rather than the out value.
            var success = false;
            // @object starts as Guid.Empty so that a failed lookup still hands back a defined Guid
            // alongside the false result.
            @object = Guid.Empty;
            // Only DataStorage elements carrying an entity of the named-storage schema pass this
            // filter; the Name match below then picks the first one whose name equals name
            // exactly, with case counting.
            var filter = new ExtensibleStorageFilter(QUAVOVEXNamedStorageSchema.SchemaGuid);

            var storage = new FilteredElementCollector(doc)
              .OfClass(typeof(DataStorage))
              .WherePasses(filter)
              .FirstOrDefault(e => name.Equals(e.Name))
              as DataStorage;

            // No storage carries this name: with create true a new one is made and filled; with
            // create false the method returns false and Guid.Empty.
            if (null == storage)
            {
                if (create)
                {
                    // create new data storage
                    using (var tx = new Transaction(doc, "Create named storage"))
                    {
                        // Revit refuses to start a transaction while another is open on the
                        // document, so Get with create true must be called outside any running
                        // transaction.
                        tx.Start();
                        storage = DataStorage.Create(doc);
                        storage.Name = name;

                        Schema schema = QUAVOVEXNamedStorageSchema.GetSchema();
                        var entity = new Entity(schema);
                        // The assignment inside the cast stores the new Guid in @object and writes
                        // the same value into the entity's Guid field, so the caller receives
                        // exactly what was saved in the document.
                        entity.Set("Guid", (Guid)(@object = Guid.NewGuid()));
                        storage.SetEntity(entity);
                        tx.Commit();
                        success = true;
                    }
                }
            }
            else
            {
                // GetSchema(false) only looks the schema up by SchemaGuid and never builds it, so
                // reading an existing storage adds nothing to the session.
                var entity = storage.GetEntity(QUAVOVEXNamedStorageSchema.GetSchema(false));
                // An entity that is not valid, meaning the storage has no data for this schema,
                // leaves success false and @object as Guid.Empty.
                if (entity.IsValid())
                {
                    @object = entity.Get<Guid>("Guid");
                    success = true;
                }
            }
            return success;
        }

        #region Get command line job set name

        /// <summary>
        /// Get command line job set name
        /// </summary>
        /// <returns>Job set name, or empty string</returns>
        internal static string GetJobSetNameFromCmdLine()
        {
            // Splits the process command line at the first -XX- marker into at most two parts;
            // e.g. Revit.exe -XX- "Night Set" yields Night Set once the quotes are removed and the
            // text trimmed. Without the marker there is a single part and the result is empty.
            var cmdLine = Environment.CommandLine.Split(new[] { "-XX-" }, 2, StringSplitOptions.None);
            if (cmdLine.Length < 2) return string.Empty;
            return cmdLine[1].Trim().Replace("\"", "");
        }

        #endregion Get command line job set name

        #region SetBIM7AATypes

        /// <summary>
        /// Writes one component's classification onto the element's BIM7AA parameters, whose names
        /// come from Application fields; every write goes through WriteOnParam, so a parameter the
        /// element lacks, or one that is read-only, is skipped without error.
        /// </summary>
        internal static void SetBIM7AAType(
            Element el,
            Component Com)
        {
            #region mode comments

            WriteOnParam(Application.m_BIM7AATypeCode, el, Com.Classificationcode);
            // [<class-code>]
            WriteOnParam(Application.m_BIM7AATypeDescription, el, Com.Classificationname);
            // <class-code description>
            WriteOnParam(Application.m_BIM7AATypeNumber, el, Com.Classificationserial);
            // <serial-code>

            var tcomment = Com.Name;
            // The component name is written on its own here and reused as the text after the id in
            // the type name below.
            WriteOnParam(Application.m_BIM7AATypeComments, el, tcomment);

            // [<class-code>]<separator-code><serial-code>
            var idkey = Com.Classificationcode + Com.Classificationcode_separator + Com.Classificationserial;
            // The id joins code, separator and serial with no spaces; e.g. code [L]12, separator .
            // and serial 3 give [L]12.3, and the type name then becomes [L]12.3 followed by a
            // space and the component name.
            WriteOnParam(Application.m_BIM7AATypeID, el, idkey);

            // [<class-code>]<separator-code><serial-code> <description>
            WriteOnParam(Application.m_BIM7AATypeName, el, String.Format("{0} {1}", idkey, tcomment));

            #endregion mode comments
        }

        /// <summary>
        /// Same sequence as SetBIM7AAType, aimed at the BIM type-code parameter names instead; the
        /// component name goes to m_BIMTypeID_Description.
        /// </summary>
        internal static void SetBIMTypeCode(
            Element el,
            Component Com)
        {
            #region BIM7AA comments

            WriteOnParam(Application.m_BIMTypeCode, el, Com.Classificationcode);
            // [<class-code>]
            WriteOnParam(Application.m_BIMTypeCode_Description, el, Com.Classificationname);
            // <class-code description>
            WriteOnParam(Application.m_BIMTypeNumber, el, Com.Classificationserial);
            // <serial-code>

            var tcomment = Com.Name;
            WriteOnParam(Application.m_BIMTypeID_Description, el, tcomment);

            // [<class-code>]<separator-code><serial-code>
            var idkey = Com.Classificationcode + Com.Classificationcode_separator + Com.Classificationserial;
            // Built from the same three parts as the BIM7AA id, so both families of parameters
            // carry identical id text for one component.
            WriteOnParam(Application.m_BIMTypeID, el, idkey);

            // [<class-code>]<separator-code><serial-code> <description>
            WriteOnParam(Application.m_BIMTypeName, el, String.Format("{0} {1}", idkey, tcomment));

            #endregion BIM7AA comments
        }

        /// <summary>
        /// Writes the CCS type parameters in the order id, name, top node, class code, class name;
        /// the top node is only written when the class code has a recognised bracket prefix.
        /// </summary>
        internal static void SetCCSType(
            Element el,
            Component Com)
        {
            WriteOnParam(Application.m_ccstypeid_type, el, Com.Classificationcode + Com.Classificationcode_separator + Com.Classificationserial);
            WriteOnParam(Application.m_ccstypename_type, el, Com.Name);
            SetCCSTopNode(el, Com, Application.m_ccstopnode_type);
            WriteOnParam(Application.m_ccsclasscode_type, el, Com.Classificationcode);
            SetCCSClassName(el, Com, Application.m_ccsclassname_type);
        }

        private static void SetCCSTopNode(
            Element el,
            Component Com,
            string parmName)
        {
            // Maps each bracketed top-level letter to its label; the table is rebuilt on every
            // call and is duplicated in SetCCITopNode, so a label change has to be made in both.
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                {"[A]", "[A] Brugsrum" },
                {"[B]", "[B] Fysisk rum" },
                {"[C]", "[C] Bebyggelse" },
                {"[D]", "[D] Materiel" },
                {"[E]", "[E] Bygværkv" },
                {"[G]", "[G] Aktør" },
                {"[L]", "[L] Bygningsdel" },
                {"[P]", "[P] Byggevare" },
                {"[R]", "[R] Proces" },
                {"[S]", "[S] Etage" },
                {"[U]", "[U] Document" },
                {"[Z]", "[Z] Afsnit"}
            };

            // Only codes at least three characters long with [ at position 0 and ] at position 2
            // are looked up; e.g. [L]12 gives the pair [] and matches key [L]. A code such as L12
            // or [LX]1 writes nothing and leaves the parameter's earlier value in place.
            if (Com.Classificationcode.Length >= 3)
            {
                string brackets = $"{Com.Classificationcode[0]}{Com.Classificationcode[2]}";
                if (brackets == "[]")
                {
                    foreach (KeyValuePair<string, string> ele in dic)
                    {
                        // The keys are distinct three-character prefixes, so at most one can
                        // match; break stops the search right after that single write.
                        if (Com.Classificationcode.StartsWith(ele.Key))
                        {
                            WriteOnParam(parmName, el, ele.Value);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Kept as a separate step so the type and instance writers share it; it copies
        /// Classificationname unchanged onto the given parameter.
        /// </summary>
        private static void SetCCSClassName(
             Element el,
             Component Com,
             string parmName)
        {
            WriteOnParam(parmName, el, Com.Classificationname);
        }

        /// <summary>
        /// CCI counterpart of SetCCSType, writing the CCI type parameter names with the same id
        /// composition and top-node rule.
        /// </summary>
        internal static void SetCCIType(
            Element el,
            Component Com)
        {
            WriteOnParam(Application.m_ccitypeid_type, el, Com.Classificationcode + Com.Classificationcode_separator + Com.Classificationserial);
            WriteOnParam(Application.m_ccitypename_type, el, Com.Name);
            SetCCITopNode(el, Com, Application.m_ccitopnode_type);
            WriteOnParam(Application.m_cciclasscode_type, el, Com.Classificationcode);
            SetCCIClassName(el, Com, Application.m_cciclassname_type);
        }

        /// <summary>
        /// Same bracket test and label table as SetCCSTopNode, writing to whichever CCI parameter
        /// name the caller passes.
        /// </summary>
        private static void SetCCITopNode(
            Element el,
            Component Com,
            string parmName)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                {"[A]", "[A] Brugsrum" },
                {"[B]", "[B] Fysisk rum" },
                {"[C]", "[C] Bebyggelse" },
                {"[D]", "[D] Materiel" },
                {"[E]", "[E] Bygværkv" },
                {"[G]", "[G] Aktør" },
                {"[L]", "[L] Bygningsdel" },
                {"[P]", "[P] Byggevare" },
                {"[R]", "[R] Proces" },
                {"[S]", "[S] Etage" },
                {"[U]", "[U] Document" },
                {"[Z]", "[Z] Afsnit"}
            };

            // Codes shorter than three characters skip the lookup; indexing position 2 needs at
            // least three characters.
            if (Com.Classificationcode.Length >= 3)
            {
                string brackets = $"{Com.Classificationcode[0]}{Com.Classificationcode[2]}";
                if (brackets == "[]")
                {
                    foreach (KeyValuePair<string, string> ele in dic)
                    {
                        if (Com.Classificationcode.StartsWith(ele.Key))
                        {
                            WriteOnParam(parmName, el, ele.Value);
                            break;
                        }
                    }
                }
            }
        }

        private static void SetCCIClassName(
             Element el,
             Component Com,
             string parmName)
        {
            WriteOnParam(parmName, el, Com.Classificationname);
        }

        /// <summary>
        /// Blanks every BIM7AA parameter; WriteOnParam skips parameters that are unset or already
        /// empty, so clearing an untouched element makes no change to it.
        /// </summary>
        internal static void SetBIM7AATypeClear(
            Element el)
        {
            WriteOnParam(Application.m_BIM7AATypeCode, el, "");
            WriteOnParam(Application.m_BIM7AATypeDescription, el, "");
            WriteOnParam(Application.m_BIM7AATypeNumber, el, "");
            WriteOnParam(Application.m_BIM7AATypeComments, el, "");
            WriteOnParam(Application.m_BIM7AATypeID, el, "");
            WriteOnParam(Application.m_BIM7AATypeName, el, "");
        }

        /// <summary>
        /// Blanks the same six BIM type-code parameters that SetBIMTypeCode writes.
        /// </summary>
        internal static void SetBIMTypeCodeClear(
            Element el)
        {
            WriteOnParam(Application.m_BIMTypeCode, el, "");
            WriteOnParam(Application.m_BIMTypeCode_Description, el, "");
            WriteOnParam(Application.m_BIMTypeNumber, el, "");
            WriteOnParam(Application.m_BIMTypeID, el, "");
            WriteOnParam(Application.m_BIMTypeID_Description, el, "");
            WriteOnParam(Application.m_BIMTypeName, el, "");
        }

        /// <summary>
        /// Blanks the five CCS type parameters written by SetCCSType, including the top node even
        /// when SetCCSType left it unset.
        /// </summary>
        internal static void SetCCSTypeClear(
            Element el)
        {
            WriteOnParam(Application.m_ccstypeid_type, el, "");
            WriteOnParam(Application.m_ccstypename_type, el, "");
            WriteOnParam(Application.m_ccstopnode_type, el, "");
            WriteOnParam(Application.m_ccsclassname_type, el, "");
            WriteOnParam(Application.m_ccsclasscode_type, el, "");
        }

        /// <summary>
        /// Blanks the five CCI type parameters written by SetCCIType.
        /// </summary>
        internal static void SetCCITypeClear(
            Element el)
        {
            WriteOnParam(Application.m_ccitypeid_type, el, "");
            WriteOnParam(Application.m_ccitypename_type, el, "");
            WriteOnParam(Application.m_ccitopnode_type, el, "");
            WriteOnParam(Application.m_cciclassname_type, el, "");
            WriteOnParam(Application.m_cciclasscode_type, el, "");
        }

        #endregion SetBIM7AATypes

        #region SetCCSInstance

        /// <summary>
        /// Instance-level counterpart of SetCCSType, writing the instance parameter names and
        /// additionally a single-level id that depends on the project's unique id.
        /// </summary>
        internal static void SetCCSInstance(
            Element el,
            Component Com)
        {
            WriteOnParam(Application.m_ccstypeid, el, Com.Classificationcode + Com.Classificationcode_separator + Com.Classificationserial);
            WriteOnParam(Application.m_ccstypename, el, Com.Name);
            SetCCSTopNode(el, Com, Application.m_ccstopnode);
            WriteOnParam(Application.m_ccsclasscode, el, Com.Classificationcode);
            SetCCSClassName(el, Com, Application.m_ccsclassname);
            // A null m_revit_puniqueId makes the comparison null and an empty one makes it false;
            // both paths write the placeholder text instead of an id.
            if (Application.m_revit_puniqueId?.Length > 0)
            {
                // The single-level id is the project id directly followed by the element's numeric
                // id; e.g. project id P7 and element 12345 give P712345.
                WriteOnParam(Application.m_ccssinglelevelid, el, string.Format("{0}{1}", Application.m_revit_puniqueId, el.Id.Value.ToString()));
            }
            else
            {
                WriteOnParam(Application.m_ccssinglelevelid, el, "<sync model to set id>");
            }
        }

        /// <summary>
        /// CCI counterpart of SetCCSInstance with the same single-level id rule, written to the CCI
        /// parameter names.
        /// </summary>
        internal static void SetCCIInstance(
          Element el,
          Component Com)
        {
            WriteOnParam(Application.m_ccitypeid, el, Com.Classificationcode + Com.Classificationcode_separator + Com.Classificationserial);
            WriteOnParam(Application.m_ccitypename, el, Com.Name);

            SetCCITopNode(el, Com, Application.m_ccitopnode);
            WriteOnParam(Application.m_cciclasscode, el, Com.Classificationcode);
            SetCCIClassName(el, Com, Application.m_cciclassname);

            if (Application.m_revit_puniqueId?.Length > 0)
            {
                WriteOnParam(Application.m_ccisinglelevelid, el, string.Format("{0}{1}", Application.m_revit_puniqueId, el.Id.Value.ToString()));
            }
            else
            {
                WriteOnParam(Application.m_ccisinglelevelid, el, "<sync model to set id>");
            }
        }

        /// <summary>
        /// Blanks all CCS instance parameters, the single-level id included.
        /// </summary>
        internal static void SetCCSInstanceClear(
            Element ins)
        {
            WriteOnParam(Application.m_ccstypeid, ins, "");
            WriteOnParam(Application.m_ccstypename, ins, "");
            WriteOnParam(Application.m_ccstopnode, ins, "");
            WriteOnParam(Application.m_ccsclassname, ins, "");
            WriteOnParam(Application.m_ccsclasscode, ins, "");
            WriteOnParam(Application.m_ccssinglelevelid, ins, "");
        }

        /// <summary>
        /// Blanks all CCI instance parameters, the single-level id included.
        /// </summary>
        internal static void SetCCIInstanceClear(
            Element ins)
        {
            WriteOnParam(Application.m_ccitypeid, ins, "");
            WriteOnParam(Application.m_ccitypename, ins, "");
            WriteOnParam(Application.m_ccitopnode, ins, "");
            WriteOnParam(Application.m_cciclassname, ins, "");
            WriteOnParam(Application.m_cciclasscode, ins, "");
            WriteOnParam(Application.m_ccisinglelevelid, ins, "");
        }

        #endregion SetCCSInstance

        #region Find dll

        /// <summary>
        /// Hooks the application domain's AssemblyResolve event so that assemblies the runtime
        /// cannot locate are looked up through AssembliesTools.GetAssemblyFromResource, with
        /// currentclass passed along as context. Each call adds one more handler, so it belongs in
        /// start-up code that runs once.
        /// </summary>
        internal static void ResolveDll(
            object currentclass)
        {
            AppDomain.CurrentDomain.AssemblyResolve += (_, args) =>
            {
                // args.Name is the full name of the missing assembly; RequestingAssembly may be
                // null, which the null-conditional chain turns into a null requester name.
                return AssembliesTools.GetAssemblyFromResource(
                        args.Name,
                        args?.RequestingAssembly?.GetName()?.Name,
                        currentclass);
            };
        }

        #endregion Find dll

        #region Sync Settings settings

        /// <summary>
        /// Reads the sync timeout from HKLM in minutes and returns it in seconds; e.g. a stored 10
        /// gives 600.
        /// </summary>
        internal static int GetSyncTimeoutSec()
        {
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\FennoNo"))
                {
                    var value = key?.GetValue("sync_timeout_min");
                    if (value != null)
                    {
                        // Convert.ToInt32 throws on text that is not a number; the catch below
                        // turns that, a missing key or denied registry access into the default.
                        int minutes = Convert.ToInt32(value);
                        // Zero or negative minutes fall through to the default rather than
                        // switching the timeout off.
                        if (minutes > 0) return minutes * 60;
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }

            // 900 seconds is returned whenever no positive minute value could be read.
            return 900; // default 15 min
        }

        #endregion Sync Settings settings

        #region Parameter values

        /// <summary>
        /// Formats with at most two decimals and drops trailing zeros; e.g. 3.14159 gives 3.14 and
        /// 2.0 gives 2. The decimal mark follows the current culture.
        /// </summary>
        public static string RealString(double a)
        {
            return a.ToString("0.##");
        }

        /// <summary>
        /// Turns a parameter's stored value into text by storage type; doubles come from AsDouble
        /// without unit conversion, so they are in Revit's internal units, and element ids come out
        /// as their numeric value.
        /// </summary>
        public static string GetParameterValue(Parameter param)
        {
            switch (param.StorageType)
            {
                case StorageType.Double:
                    return RealString(param.AsDouble());

                case StorageType.Integer:
                    // Integers are rendered in plain decimal form before the character
                    // replacements.
                    return param.AsInteger().ToString().Replace(':', '_').Replace('/', '_').Replace("\"", "");

                case StorageType.String:
                    // A string parameter that has never been set returns null here, not an empty
                    // string, so callers must allow for null.
                    return param.AsString();

                case StorageType.ElementId:
                    return param.AsElementId().Value.ToString();

                case StorageType.None:
                    return "?NONE?";

                default:
                    return "?ELSE?";
            }
        }

        #endregion Parameter values

        #region Copy quavovex-id to and from comments

        /// <summary>
        /// Copies each type's component type id into a type parameter and each instance's component
        /// instance id into an instance parameter, all inside one transaction.
        /// </summary>
        internal static void CopyQUAVOVEXIdToComments(Autodesk.Revit.ApplicationServices.Application app, Document doc, string typeparametername, string insparametername)
        {
            string typeParameter = "Type Comments";
            string instanceParameter = "Comments";
            // A null or empty name falls back to the default; e.g. passing null and Mark writes
            // into Type Comments on types and Mark on instances.
            if (typeparametername?.Length > 0)
            {
                typeParameter = typeparametername;
            }
            if (insparametername?.Length > 0)
            {
                instanceParameter = insparametername;
            }

            // The collector comes back unfiltered; FindAllQUAVOVEXTypes narrows it to element
            // types, which is why the instances below need a new collector.
            SetAllowedQUAVOVEXCategories(doc, app, out FilteredElementCollector collector, out List<ElementFilter> categoryFilters);
            ElementFilter categoryOR = new LogicalOrFilter(categoryFilters);
            // FindAllQUAVOVEXTypes also refills QUAVOVEXTypeElements and seenIds; its return value
            // is the full list of types in the allowed categories.
            IList<Element> types = FindAllQUAVOVEXTypes(collector, categoryOR);

            using (Transaction transaction = new Transaction(doc, "Copy QUAVOVEX Id To " + typeParameter + ", " + instanceParameter))
            {
                transaction.Start();

                if (types.Count > 0)
                {
                    foreach (Element type in types)
                    {
                        // A failure on one type is swallowed so the others still get written; the
                        // transaction commits regardless of how many writes failed.
                        try
                        {
                            // A type lacking the id parameter, or with it unset, yields an empty
                            // string, which WriteOnParam skips when the target is also unset.
                            string nbsid = type.LookupParameter("QUAVOVEX Component Type Id")?.AsString() ?? string.Empty;
                            WriteOnParam(typeParameter, type, nbsid);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // Instances are collected with their own collector because the first one was
                // already narrowed to types.
                IList<Element> instances = new FilteredElementCollector(doc).WherePasses(categoryOR).WhereElementIsNotElementType().ToElements();
                if (instances.Count > 0)
                {
                    foreach (Element instance in instances)
                    {
                        try
                        {
                            // Same empty-string fallback as for types, here from the component
                            // instance id parameter.
                            string nbsid = instance.LookupParameter("QUAVOVEX Component Instance Id")?.AsString() ?? string.Empty;
                            WriteOnParam(instanceParameter, instance, nbsid);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                transaction.Commit();
            }
        }

        /// <summary>
        /// Reverse of CopyQUAVOVEXIdToComments: reads the chosen comment parameters and writes them
        /// into the component id parameters, with the same defaults and the same per-element error
        /// swallowing.
        /// </summary>
        internal static void CopyQUAVOVEXIdFromComments(Autodesk.Revit.ApplicationServices.Application app, Document doc, string typeparametername, string insparametername)
        {
            string typeParameter = "Type Comments";
            string instanceParameter = "Comments";
            if (typeparametername?.Length > 0)
            {
                typeParameter = typeparametername;
            }
            if (insparametername?.Length > 0)
            {
                instanceParameter = insparametername;
            }

            SetAllowedQUAVOVEXCategories(doc, app, out FilteredElementCollector collector, out List<ElementFilter> categoryFilters);
            ElementFilter categoryOR = new LogicalOrFilter(categoryFilters);

            using (Transaction transaction = new Transaction(doc, "Copy QUAVOVEX Id From Comments"))
            {
                transaction.Start();

                // Here the types are gathered after the transaction starts; collecting only reads
                // the document, so either order gives the same list.
                IList<Element> types = FindAllQUAVOVEXTypes(collector, categoryOR);
                if (types.Count > 0)
                {
                    foreach (Element type in types)
                    {
                        try
                        {
                            string comment = type.LookupParameter(typeParameter)?.AsString() ?? string.Empty;
                            // A missing or empty comment writes an empty id, which clears an id
                            // the type already had.
                            WriteOnParam("QUAVOVEX Component Type Id", type, comment);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                IList<Element> instances = new FilteredElementCollector(doc).WherePasses(categoryOR).WhereElementIsNotElementType().ToElements();
                if (instances.Count > 0)
                {
                    foreach (Element instance in instances)
                    {
                        try
                        {
                            string comment = instance.LookupParameter(instanceParameter)?.AsString() ?? string.Empty;
                            // Same clearing effect on instances: an empty instance comment wipes
                            // an existing component instance id.
                            WriteOnParam("QUAVOVEX Component Instance Id", instance, comment);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                transaction.Commit();
            }
        }

        #endregion Copy quavovex-id to and from comments

        #region Auto update settings

        /// <summary>
        /// Bundles the update check, download, install and verification steps; formhandle is its
        /// only state, holding the handle of the progress window from the last RunAutoUpdater so
        /// CloseAnyHangingForms can find it.
        /// </summary>
        public static class AutoUpdate
        {
            // Keep track of the form handle to avoid closing the wrong form
            private static IntPtr formhandle = IntPtr.Zero;

            /// <summary>
            /// Reads enable_auto_update from registry.
            /// Check HKLM first (deployed by IT), fall back to HKCU (user installer/admin toggle).
            /// Defaults to true if not set.
            /// </summary>
            internal static bool IsAutoUpdateEnabled()
            {
                // 1. IT deployment via HKLM (highest priority)
                try
                {
                    // A readable HKLM value decides the result outright even if HKCU disagrees;
                    // e.g. HKLM 0 with HKCU 1 gives false.
                    using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\FennoNo"))
                    {
                        var value = key?.GetValue("enable_auto_update");
                        if (value != null)
                        {
                            // Any non-zero number enables updating; a value Convert cannot turn
                            // into an int throws, and the catch lets the HKCU check run.
                            int result = Convert.ToInt32(value);
                            return result != 0;
                        }
                    }
                }
                catch (Exception)
                {
                    // ignored
                }

                // 2. User/installer on HKCU (lower priority)
                try
                {
                    // Reached only when HKLM has no value or could not be read or converted.
                    using (var key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\FennoNo"))
                    {
                        var value = key?.GetValue("enable_auto_update");
                        if (value != null)
                        {
                            int result = Convert.ToInt32(value);
                            return result != 0;
                        }
                    }
                }
                catch (Exception)
                {
                    // ignored
                }

                // With neither hive holding a usable value, auto update counts as enabled.
                return true; // default: enabled
            }

            /// <summary>
            /// Check for a newer version online and install it
            /// </summary>
            /// <param name="m_RevitVersion"></param>
            /// <param name="silent"></param>
            internal static void CheckUpdate(String m_RevitVersion, bool silent)
            {
                // Any exception in the check, including version text that cannot be parsed, lands
                // in the catch at the end, which logs it and shows the manual-install warning.
                try
                {
                    // With no network interface up nothing happens at all, not even the
                    // latest-version message for a manual check.
                    var isNetworkAvailable = NetworkInterface.GetIsNetworkAvailable();

                    if (isNetworkAvailable)
                    {
                        // hasranupdate is a three-state flag: null means nothing was tried this
                        // session, true means an update ran or the user was prompted, false means
                        // an attempt failed. Null and false pass this test; true ends the check
                        // silently.
                        if (Application.hasranupdate != true)
                        {
                            // Reads the running assembly's version both as text, for the request
                            // header, and as a Version, for the comparison.
                            FindCurrentRunningVersion(out var _version, out var buildversion);

                            // The out values stay null or empty when the service returns no
                            // version info; a null onlineversion fails both comparisons below, so
                            // nothing is installed or reported.
                            FindCurrentOnlineVersion(_version, m_RevitVersion, out var w, out Version onlineversion, out var downloadurl, out var filename, out var revitVersionSupported, out var onlinearguments); // Get the latest version and download url from online version info

                            // Logs the comparison before acting on it, so the log shows why an
                            // update was or was not offered.
                            SaveToLog(string.Format("Onlineversion > buildversion; {0} > {1} ({2})", onlineversion, buildversion, onlineversion > buildversion));
                            // The non-short-circuit & still evaluates both sides; an update is
                            // only offered when the online build is newer and the running Revit
                            // version is at least the service's minimum.
                            if (onlineversion > buildversion & revitVersionSupported == true)
                            {
                                string InstallLocation = String.Empty;
                                string uninstall = String.Empty;

                                string hasranupdatetext = Application.hasranupdate.HasValue ? Application.hasranupdate.ToString() : "null";
                                SaveToLog(string.Format("Check of Application.hasranupdate == {0}", hasranupdatetext));

                                // The install path runs only while the flag is null; after an
                                // earlier failure in this session (false) control goes straight to
                                // the warning below.
                                if (!Application.hasranupdate.HasValue)
                                {
                                    #region find InstallLocation and uninstall file

                                    var dllPath = Utilities.GetAppDllPath();        // Address where the dll file is located
                                    var dir = Path.GetDirectoryName(dllPath);       // Removing the filename from the file address
                                    var dir2 = Path.GetDirectoryName(dir);          // Removing the subfolder where the specific Revit version is installed

                                    var uri = new Uri(dir2);
                                    InstallLocation = Uri.UnescapeDataString(uri.AbsolutePath);

                                    if (File.Exists(InstallLocation + @"unins000.exe"))
                                    {
                                        uninstall = InstallLocation + @"unins000.exe";
                                    }

                                    // When no uninstaller file exists at the path built from
                                    // InstallLocation, the current user's Uninstall registry
                                    // entries are scanned, and the first whose DisplayName
                                    // contains Caption supplies its UninstallString.
                                    if (uninstall.Length == 0)
                                    {
                                        RegistryKey uninstallKey = Registry.CurrentUser;
                                        uninstallKey = uninstallKey.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall", RegistryKeyPermissionCheck.ReadSubTree, System.Security.AccessControl.RegistryRights.ExecuteKey);

                                        foreach (string subkeyName in uninstallKey.GetSubKeyNames())
                                        {
                                            using (RegistryKey key = uninstallKey.OpenSubKey(subkeyName))
                                            {
                                                // The == true comparison treats an entry without
                                                // DisplayName, where the chain yields null, as no
                                                // match.
                                                if (key?.GetValue("DisplayName")?.ToString().Contains(Caption) == true)
                                                {
                                                    uninstall = (string)key.GetValue("UninstallString");
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    #endregion find InstallLocation and uninstall file

                                    #region test settings

                                    var directory1 = (System.IO.Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)));
                                    var directory2 = (System.IO.Path.GetDirectoryName(Path.Combine(directory1, "file.txt")));
                                    var directory3 = (System.IO.Path.GetDirectoryName(Path.Combine(directory2, "file.txt")));
                                    var appDataFolderName = $@"{Path.GetFileName(directory3)}";

                                    var desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                                    var canWriteInstallLocation = false;
                                    try
                                    {
                                        IFileSystem fs = new FileSystem();
                                        IDirectoryInfo directoryInfo = fs.DirectoryInfo.New(InstallLocation);
                                        System.Security.AccessControl.DirectorySecurity dSecurity = directoryInfo.GetAccessControl();
                                        // Write access is judged from the folder's explicit and
                                        // inherited ACL rules keyed by SID: the first Allow rule
                                        // granting Write sets true and stops the scan; a Deny rule
                                        // with Write sets false but the scan continues.
                                        System.Security.AccessControl.AuthorizationRuleCollection rules = dSecurity.GetAccessRules(true, true, typeof(System.Security.Principal.SecurityIdentifier));

                                        foreach (System.Security.AccessControl.FileSystemAccessRule rule in rules)
                                        {
                                            if ((rule.FileSystemRights & System.Security.AccessControl.FileSystemRights.Write) == System.Security.AccessControl.FileSystemRights.Write)
                                            {
                                                if (rule.AccessControlType == System.Security.AccessControl.AccessControlType.Allow)
                                                {
                                                    canWriteInstallLocation = true;
                                                    break;
                                                }
                                                else
                                                {
                                                    canWriteInstallLocation = false;
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    {
                                        // Failing to read the ACL, for example when the folder
                                        // does not exist, counts as not writable.
                                        canWriteInstallLocation = false;
                                    }

                                    // Same approach for ProgramData: the last segment of
                                    // CommonApplicationData; e.g. C:\ProgramData gives
                                    // ProgramData.
                                    var programDataFolderName = $@"{Path.GetFileName(Path.GetDirectoryName($@"{Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)}\file.txt"))}";
                                    #endregion test settings

                                    #region call run updater

                                    // An empty InstallLocation skips the location tests and runs
                                    // the updater directly in the else branch at the end.
                                    if (InstallLocation?.Length > 0)
                                    {
                                        // A silent install is attempted only for a per-user
                                        // location, with the AppData segment or the desktop path
                                        // in InstallLocation, that the ACL scan found writable;
                                        // any other location only offers the download page.
                                        if ((InstallLocation.Contains(appDataFolderName) || InstallLocation.Contains(desktop)) & canWriteInstallLocation == true)
                                        {
                                            SaveToLog($"RunAutoUpdater(w:{w}, onlineversion:{onlineversion}, filename{filename}, InstallLocation{InstallLocation}, uninstall{uninstall}, m_RevitVersion{m_RevitVersion})");
                                            // RunAutoUpdater reports failure by setting
                                            // hasranupdate to false, which the warning check below
                                            // then picks up.
                                            RunAutoUpdater(w, onlineversion, downloadurl, filename, InstallLocation, uninstall, m_RevitVersion, onlinearguments);
                                        }
                                        else if (InstallLocation.Contains(programDataFolderName))
                                        {
                                            // Setting the flag before asking means later checks in
                                            // this session stay quiet, whatever the user answers.
                                            Application.hasranupdate = true;
                                            // The owner form is never shown; it gives the message
                                            // box a top-most owner so the box appears in front of
                                            // the host window.
                                            Form owner = new Form
                                            {
                                                TopMost = true,
                                                StartPosition = FormStartPosition.CenterScreen
                                            };

                                            DialogResult result = System.Windows.Forms.MessageBox.Show(owner, "There is a newer version of QUAVOVEX Nordic Revit Addin available. Would you like to upgrade?", "QUAVOVEX Nordic", System.Windows.Forms.MessageBoxButtons.YesNo);
                                            if (result == System.Windows.Forms.DialogResult.Yes)
                                            {
                                                // UseShellExecute hands the link to the shell, which
                                                // opens it in the default browser.
                                                var psi = new ProcessStartInfo { FileName = "https://www.vendor.example/downloads/", UseShellExecute = true };
                                                Process.Start(psi);
                                            }
                                        }
                                        else
                                        {
                                            // Locations that are neither per-user and writable nor
                                            // under ProgramData get the same prompt and the same
                                            // flag setting.
                                            Application.hasranupdate = true;
                                            Form owner = new Form
                                            {
                                                TopMost = true,
                                                StartPosition = FormStartPosition.CenterScreen
                                            };

                                            DialogResult result = System.Windows.Forms.MessageBox.Show(owner, "There is a newer version of QUAVOVEX Nordic Revit Addin available. Would you like to upgrade?", "QUAVOVEX Nordic", System.Windows.Forms.MessageBoxButtons.YesNo);
                                            if (result == System.Windows.Forms.DialogResult.Yes)
                                            {
                                                var psi = new ProcessStartInfo { FileName = "https://www.vendor.example/downloads/", UseShellExecute = true };
                                                Process.Start(psi);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // With no install location known, the updater is run
                                        // straight away and gets the empty location.
                                        RunAutoUpdater(w, onlineversion, downloadurl, filename, InstallLocation, uninstall, m_RevitVersion, onlinearguments);
                                    }

                                    #endregion call run updater
                                }

                                // if auto fail...show url
                                if (Application.hasranupdate == false)
                                {
                                    // Reached when RunAutoUpdater or CheckInstalledVersion set the
                                    // flag to false during this call, or when an earlier attempt
                                    // had already failed; the support page is passed as the
                                    // message box's help target.
                                    Form owner = new Form
                                    {
                                        TopMost = true,
                                        StartPosition = FormStartPosition.CenterScreen
                                    };

                                    System.Windows.Forms.MessageBox.Show(owner, "Automatic updated did not work.\nTry to download and install manually.", "QUAVOVEX Nordic - Warning",
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1,
                        0, "https://support.vendor.example/article/38-getting-started",
                        "installation");
                                    Application.hasranupdate = false;
                                }
                            }

                            // Shown only for a manual check (silent false) when the service
                            // answered and the running build is not older than the online one.
                            if (onlineversion != null && onlineversion <= buildversion && silent == false)                                                  // if no updates and user call updater
                            {
                                Form owner = new Form
                                {
                                    TopMost = true,
                                    StartPosition = FormStartPosition.CenterScreen
                                };
                                System.Windows.Forms.MessageBox.Show(owner, "You are running the latest version", "QUAVOVEX Nordic - Information", System.Windows.Forms.MessageBoxButtons.OK,
                                    System.Windows.Forms.MessageBoxIcon.Information);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Only the exception message is logged, then the same manual-install warning
                    // is shown, pointing at the support page.
                    SaveToLog(e.Message);

                    Form owner = new Form
                    {
                        TopMost = true,
                        StartPosition = FormStartPosition.CenterScreen
                    };

                    System.Windows.Forms.MessageBox.Show(owner, "Automatic updated did not work.\nTry to download and install manually.", "QUAVOVEX Nordic - Warning", System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1, 0,
                        "https://support.vendor.example/knowledgebase/revit-integration/", "installation");
                }
            }

            /// <summary>
            /// Check the latest version available online
            /// </summary>
            /// <param name="_version"></param>
            /// <param name="revitversion"></param>
            /// <param name="w"></param>
            /// <param name="onlineversion"></param>
            /// <param name="downloadurl"></param>
            /// <param name="filename"></param>
            /// <param name="revitVersionSupported"></param>
            /// <param name="onlinearguments"></param>
            private static void FindCurrentOnlineVersion(String _version, String revitversion, out WebClient w, out Version onlineversion, out string downloadurl, out string filename, out bool revitVersionSupported, out string onlinearguments)
            {
                // Logged before the request so a hang or failure can be placed in the log.
                SaveToLog("Checking online verion no");
                w = new WebClient();
                // The WebClient made here is handed back to the caller and later to
                // DownloadInstaller; its user-agent carries the running version followed by the OS
                // version text.
                w.Headers.Add("user-agent", "DraveRioRevitAddin " + _version + Environment.OSVersion?.ToString());
                string apikey;
                // The key is chosen by comparing the base URL with the production address; any
                // other base URL receives the staging key.
                if (Application.BaseUrlDefault != "https://api.vendor.example/")
                {
                    apikey = "<STAGING_API_KEY>";
                }
                else
                { apikey = "<PRODUCTION_API_KEY>"; }

                if (apikey.Length == 0)
                {
                    System.Windows.Forms.MessageBox.Show("No API-key found. Check API-key (see settings)", "QUAVOVEX Nordic - Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }

                // The outputs are reset before the request so a missing answer leaves a null
                // version, empty strings and unsupported.
                onlineversion = null;
                downloadurl = String.Empty;
                filename = String.Empty;
                revitVersionSupported = false;
                onlinearguments = String.Empty;

                // Rest gets the key and the base URL; GetVersioninfo("Revit") fills
                // rest.versioninfo, which is checked for null before its fields are read.
                RestService.Rest rest = new RestService.Rest(apikey, Application.BaseUrlDefault);
                rest.GetVersioninfo("Revit");

                if (rest != null && rest.versioninfo?.versioninfo != null)
                {
                    // new Version throws on text that is not a dotted version, ending in
                    // CheckUpdate's catch.
                    onlineversion = new Version(rest.versioninfo.versioninfo.Version);
                    downloadurl = rest.versioninfo.versioninfo.DownloadUrl;
                    filename = rest.versioninfo.versioninfo.Filename;
                    // Both sides are parsed as whole numbers; e.g. Revit 2024 with minimum 2022 is
                    // supported while 2021 is not. Text that is not numeric throws.
                    if (int.Parse(revitversion) >= int.Parse(rest.versioninfo.versioninfo.VersionMin))
                    {
                        revitVersionSupported = true;
                    }

                    // The service's install arguments are passed through untouched and become the
                    // first part of the installer command line in InnoInstall.
                    onlinearguments = rest.versioninfo.versioninfo.Arguments;
                }

                SaveToLog($"Online version; {onlineversion}");
            }

            /// <summary>
            /// Download and run the installer, then check the installed version
            /// </summary>
            /// <param name="w"></param>
            /// <param name="onlineversion"></param>
            /// <param name="downloadurl"></param>
            /// <param name="filename"></param>
            /// <param name="InstallLocation"></param>
            /// <param name="uninstall"></param>
            /// <param name="m_RevitVersion"></param>
            /// <param name="onlinearguments"></param>
            private static void RunAutoUpdater(WebClient w, Version onlineversion, string downloadurl, string filename, string InstallLocation, string uninstall, string m_RevitVersion, string onlinearguments)
            {
                try
                {
                    SaveToLog($"Start RunAutoUpdater");
                    SaveToLog($"Show ProgressForm");

                    // Three steps (download, install, check); the window shows itself on
                    // construction and is owned by Revit's main window when there is one.
                    ProgressForm pf = new ProgressForm(Application.m_UIApp, "QUAVOVEX Nordic - Installing updates ", "Auto update: Start auto update...", 3);
                    // The handle is kept so that CloseAnyHangingForms closes only this window
                    // after a failure.
                    formhandle = pf.Handle;

                    pf.label1.Text = "Auto update: Download installer";
                    // Increment also pumps window messages, so the new label is painted before the
                    // blocking download begins.
                    pf.Increment();

                    // Download errors throw out of this call into the catches below, skipping
                    // install and check.
                    DownloadInstaller(w, onlineversion, downloadurl, filename, InstallLocation,
                            out string logfolder, out string findversiononline, out string tempfile, out string uninstallfile);

                    UriBuilder fileuri = null;
                    pf.Increment();

                    // tempfile is the temp folder followed by the online file name, so it is set
                    // whenever DownloadInstaller returns.
                    if (tempfile?.Length > 0)
                    {
                        fileuri = new UriBuilder(tempfile);

                        // The installer runs only if the download produced the file; the version
                        // check runs either way, so a missing file ends as a failed update.
                        if (File.Exists(Uri.UnescapeDataString(fileuri.Path)))
                        {
                            pf.label1.Text = "Auto update: Install latest version";
                            InnoInstall(logfolder, fileuri, m_RevitVersion, onlinearguments);
                        }

                        pf.Increment();
                        pf.label1.Text = "Auto update: Check the installation";
                        // CheckInstalledVersion closes the progress window itself and sets
                        // hasranupdate to the result.
                        CheckInstalledVersion(onlineversion, pf);
                    }
                }
                catch (System.ComponentModel.Win32Exception e)
                {
                    // Both catches do the same: close the leftover progress window, mark the
                    // attempt failed so CheckUpdate shows the manual-install warning, and log the
                    // message.
                    CloseAnyHangingForms();
                    Application.hasranupdate = false;

                    SaveToLog(e.Message);
                    Console.WriteLine(e.Message);
                }
                catch (Exception e)                                                                                            // If auto update did not work
                {
                    CloseAnyHangingForms();
                    Application.hasranupdate = false;

                    SaveToLog(e.Message);
                    Console.WriteLine(e.Message);
                }
            }

            /// <summary>
            /// Close the progress form if it is still there
            /// </summary>
            private static void CloseAnyHangingForms()
            {
                // Requires more than one open form and a recorded handle; nothing is closed when
                // the progress window is the only open form.
                if (System.Windows.Forms.Application.OpenForms.Count > 1 && formhandle != IntPtr.Zero)
                {
                    FormCollection fc = System.Windows.Forms.Application.OpenForms;

                    for (int i = 0; i < fc.Count; i++)
                    {
                        Form frm = fc[i];
                        string formname = frm?.Name;
                        nint formhandle2 = frm.Handle;
                        // Matching on product name, form name and the stored handle together
                        // leaves every other window open, other progress windows included.
                        if (frm.ProductName == Caption && formname == nameof(ProgressForm) && formhandle2 == formhandle)
                        {
                            frm.Close();
                        }
                    }
                }
            }

            /// <summary>
            /// Compares the online version with the assembly version AssembliesTools reports at
            /// this point; an equal or newer installed build counts as success.
            /// </summary>
            private static void CheckInstalledVersion(Version onlineversion, ProgressForm pf)
            {
                SaveToLog("Check of installed version");
                SaveToLog("Checking final build verion no");
                var assembly = AssembliesTools.GetAssembly_DraveRioRevitTools();
                string _version = assembly.GetName().Version.ToString();
                Version buildversion = assembly.GetName().Version;
                SaveToLog(string.Format("final buildversion version; {0}", buildversion));
                SaveToLog($"Onlineversion > Buildversion; {onlineversion} <= {buildversion} ({onlineversion <= buildversion})");

                if (onlineversion <= buildversion)
                {
                    SaveToLog($"Auto update worked");
                    Application.hasranupdate = true;
                    // The progress window is closed before the message box so the box is not
                    // hidden behind it.
                    pf.Close();
                    Form owner = new Form
                    {
                        TopMost = true,
                        StartPosition = FormStartPosition.CenterScreen
                    };
                    System.Windows.Forms.MessageBox.Show(owner, $"You have updated to version {_version}.\nYou may have to restart your computer to use the new version.", "QUAVOVEX Nordic - Information", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                }
                else
                {
                    SaveToLog("Auto update failed");
                    Application.hasranupdate = false;
                    pf.Close();
                    Form owner = new Form
                    {
                        TopMost = true,
                        StartPosition = FormStartPosition.CenterScreen
                    };

                    System.Windows.Forms.MessageBox.Show(owner, "Something went wrong.\nTry to download and install manually.", "QUAVOVEX Nordic - Warning",
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1,
                        0, "https://support.vendor.example/knowledgebase/revit-integration/", "installation");
                }
            }

            /// <summary>
            /// Runs the given uninstaller hidden, without message boxes or restart, waits for it to
            /// exit and logs its exit code through Rccheck; a missing file throws
            /// ArgumentException.
            /// </summary>
            private static void InnoUninstall(string logfolder, UriBuilder fileuri)
            {
                string filename = Uri.UnescapeDataString(fileuri.Path);

                SaveToLog(filename);
                if (filename.Length > 0)
                {
                    SaveToLog("Uninstall process starting");
                    // The existence test throws first, so the following File.Exists check always
                    // passes when reached.
                    if (!File.Exists(filename))
                    {
                        throw new ArgumentException($"'{filename}' not found.");
                    }

                    if (File.Exists(filename))
                    {
                        int rc;

                        var psi = new ProcessStartInfo();

                        // logfolder ends with a backslash, so the log file lands inside it; the
                        // URI round trip turns the path into unescaped forward-slash form.
                        var uri = new Uri(logfolder + @"DraveRioSetup-Uninstall.log");
                        string logname = Uri.UnescapeDataString(uri.AbsolutePath);

                        var uninstallArguments = $@"/VERYSILENT /SUPPRESSMSGBOXES /NORESTART /LOG=""{logname}""";
                        SaveToLog($@"[{DateTime.Now}] Uninstall arguments: {uninstallArguments}");
                        psi.Arguments = uninstallArguments;
                        psi.FileName = filename;
                        SaveToLog($@"[{DateTime.Now}] FileName: {filename}");
                        psi.WindowStyle = ProcessWindowStyle.Hidden;
                        psi.CreateNoWindow = true;

                        using (var runInstaller = Process.Start(psi))
                        {
                            runInstaller.WaitForExit();
                            rc = runInstaller.ExitCode;

                            SaveToLog($@"[{DateTime.Now}] Uninstall exit code: {Rccheck(rc)}");
                        }
                        SaveToLog("Uninstall done");
                    }
                }
            }

            /// <summary>
            /// Runs the downloaded installer hidden into the current install folder, waits for it
            /// and logs the exit code; on a failed or cancelled install it opens Explorer at the
            /// installer's folder.
            /// </summary>
            private static void InnoInstall(string logfolder, UriBuilder fileuri, string m_RevitVersion, string onlinearguments)
            {
                string filename = Uri.UnescapeDataString(fileuri.Path);

                SaveToLog(filename);
                string dllPath = Utilities.GetAppDllPath();        // Address where the dll file is located
                string dirName = $@"/DraveRio/FennoNo/{m_RevitVersion}/FennoNoRibbon.dll";
                // The dirName test is only logged and has no effect on the install.
                SaveToLog($"[{System.DateTime.Now}] If {dllPath} Contains {dirName} Check: {dllPath.Contains(dirName)}");
                var dir = Path.GetDirectoryName(dllPath);       // Removing the filename from the file address
                var dir2 = Path.GetDirectoryName(dir);          // Removing the subfolder where the specific Revit version is installed

                var uri = new Uri(dir2);

                // InstallLocation is rebuilt exactly as in CheckUpdate and passed as the target
                // folder, so the update goes where the running copy lives.
                string InstallLocation = Uri.UnescapeDataString(uri.AbsolutePath);

                SaveToLog("Install process starting");
                // The ArgumentException thrown here is caught by RunAutoUpdater and turned into a
                // failed update.
                if (!File.Exists(filename))
                {
                    throw new ArgumentException($"'{filename}' not found.");
                }

                if (File.Exists(filename))
                {
                    int rc;

                    var psi = new ProcessStartInfo();

                    var uri2 = new Uri(logfolder + @"DraveRioSetup-Install.log");
                    string logname = Uri.UnescapeDataString(uri2.AbsolutePath);

                    // https://jrsoftware.org/ishelp/index.php?topic=dirconst
                    string installArguments = $"{onlinearguments} /LOG=\"{logname}\" /DIR=\"{InstallLocation}\"";

                    SaveToLog($@"[{DateTime.Now}] Install Arguments: {installArguments}");
                    // Arguments are the service-supplied options followed by the log file and
                    // target folder; e.g. options /VERYSILENT give /VERYSILENT
                    // /LOG="C:/App/Resources/DraveRioSetup-Install.log" /DIR="C:/App".
                    psi.Arguments = installArguments;
                    psi.FileName = filename;
                    SaveToLog($@"[{DateTime.Now}] FileName: {filename}");
                    psi.WindowStyle = ProcessWindowStyle.Hidden;
                    psi.CreateNoWindow = true;

                    using (var runInstaller = Process.Start(psi))
                    {
                        // WaitForExit blocks the calling thread, Revit's UI included, until the
                        // installer ends.
                        runInstaller.WaitForExit();
                        rc = runInstaller.ExitCode;
                        // Per Rccheck, 4 and 5 mean a fatal error or a cancel during the install
                        // itself; Explorer is then opened on the installer's folder so it can be
                        // run by hand.
                        if (rc == 4 || rc == 5)
                        {
                            // /select
                            // item is opened with a parent folder open and item selected.

                            // /e
                            // item is opened in Detail view mode with the tree visible.
                            var explorerArguments = $"/e, /select, \"{Path.GetDirectoryName(filename)}\"";
                            var psi2 = new ProcessStartInfo
                            {
                                FileName = "explorer",
                                UseShellExecute = true,
                                Arguments = explorerArguments
                            };
                            Process.Start(psi2);
                        }

                        SaveToLog($@"[{DateTime.Now}] Install exit code: {Rccheck(rc)}");
                    }
                    SaveToLog("Install done");
                }
            }

            /// <summary>
            /// Maps an installer exit code to a log line; codes outside 0 to 8 give Unknown error.
            /// The return type is object, but every branch returns a string.
            /// </summary>
            private static object Rccheck(int rc)
            {
                // https://jrsoftware.org/ishelp/index.php?topic=setupexitcodes
                if (rc == 0) { return "0 Setup was successfully run to completion or the /HELP or /? command line parameter was used."; }
                else if (rc == 1) { return "1 Setup failed to initialize."; }
                else if (rc == 2) { return "2 The user clicked Cancel in the wizard before the actual installation started, or chose \"No\" on the opening \"This will install...\" message box."; }
                else if (rc == 3) { return "3 A fatal error occurred while preparing to move to the next installation phase (for example, from displaying the pre-installation wizard pages to the actual installation process). This should never happen except under the most unusual of circumstances, such as running out of memory or Windows resources."; }
                else if (rc == 4) { return "4 A fatal error occurred during the actual installation process. Note: Errors that cause an Abort - Retry - Ignore box to be displayed are not fatal errors. If the user chooses Abort at such a message box, exit code 5 will be returned."; }
                else if (rc == 5) { return "5 The user clicked Cancel during the actual installation process, or chose Abort at an Abort-Retry-Ignore box."; }
                else if (rc == 6) { return "6 The Setup process was forcefully terminated by the debugger (Run | Terminate was used in the IDE)."; }
                else if (rc == 7) { return "7 The Preparing to Install stage determined that Setup cannot proceed with installation. (First introduced in Inno Setup 5.4.1.)"; }
                else if (rc == 8) { return "8 The Preparing to Install stage determined that Setup cannot proceed with installation, and that the system needs to be restarted in order to correct the problem. (First introduced in Inno Setup 5.4.1.)"; }
                else return $"Unknown error";
            }

            private static void DownloadInstaller(WebClient w, Version onlineversion, string downloadurl, string filename, string InstallLocation, out string logfolder, out string findversiononline, out string tempfile, out string uninstallfile)
            {
                // Application.AppPath locates the add-in; its folder's Resources subfolder holds
                // the install and uninstall logs.
                var appPath = Application.AppPath;                                                                    // Find target folder
                var sDirectory = System.IO.Path.GetDirectoryName(appPath) + "\\Resources\\";                        // Folder path without file name
                // logfolder keeps its trailing backslash, which the log paths in InnoInstall and
                // InnoUninstall rely on when appending a file name.
                logfolder = sDirectory;
                findversiononline = String.Join(".", onlineversion.ToString().ToCharArray()).Remove("5.5.0.0".Length);
                string tempPath = System.IO.Path.GetTempPath();
                tempfile = tempPath + filename;

                uninstallfile = InstallLocation + "unins000.exe";

                w.Headers.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)");
                using (var wc = new WebClient())
                {
                    wc.Headers.Add("user-agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)");
                    // The download uses its own WebClient with a browser-style user-agent;
                    // DownloadFile blocks, replaces an existing file of the same name and throws
                    // WebException on failure.
                    wc.DownloadFile(downloadurl, tempfile);
                }

                // Logs whether the file now exists, so a download that returned without producing
                // the file shows up in the log.
                SaveToLog($"Was file downloaded - {File.Exists(tempfile)}");
                SaveToLog($"Folder: {tempPath} File: {filename}");
            }

            /// <summary>
            /// Reads the running add-in assembly's version through AssembliesTools and hands it
            /// back both as text and as a Version.
            /// </summary>
            private static void FindCurrentRunningVersion(out string _version, out Version buildversion)
            {
                SaveToLog("Checking build version no");
                var assembly = AssembliesTools.GetAssembly_DraveRioRevitTools();
                _version = assembly.GetName().Version.ToString();
                buildversion = assembly.GetName().Version;

                SaveToLog($"Buildversion version; {buildversion}");
            }
        }

        #endregion Auto update settings

        #region Find instances and types by ids

        /// <summary>
        ///     User selected elements, available for the rest of the program.
        /// </summary>
        public static List<Element> selectedElements = new List<Element>();

        /// <summary>
        ///     Select and show elements given by a ';' separated list of unique ids or element ids
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="ids"></param>
        internal static void FindByIds(Document doc, string ids)
        {
            // Each entry of the ';' list is either a unique id or a numeric element id; an empty
            // entry, such as one left by a trailing ';', fails the numeric conversion and throws.
            List<string> idlist = new List<string>(ids.Split(';'));
            ICollection<ElementId> elementIds = new List<ElementId>();

            foreach (string id in idlist)
            {
                // A trimmed length of 45 characters is taken as a Revit UniqueId (a GUID, a hyphen
                // and eight hex digits); anything else must be numeric.
                if (id.Trim().Length == 45)
                {
                    Element element = doc.GetElement(id.Trim());
                    // An id that resolves to no element makes GetElement return null, so reading
                    // Id throws and the selection is not changed.
                    elementIds.Add(element.Id);
                }
                else
                {
                    // Convert.ToInt32 throws on text that is not a number; e.g. 12345 becomes
                    // element id 12345.
                    int intid = Convert.ToInt32(id.Trim());
                    ElementId elementId = new ElementId((long)intid);
                    Element element = doc.GetElement(elementId);
                    elementIds.Add(element.Id);
                }
            }

            // The new selection replaces the old one, and ShowElements then brings the chosen
            // elements into view in the active document.
            Application.m_UIApp.ActiveUIDocument.Selection.SetElementIds(elementIds);
            Application.m_UIApp.ActiveUIDocument.ShowElements(elementIds);
        }

        internal static void ChangeSelection(Autodesk.Revit.UI.UIDocument uiDoc, ICollection<ElementId> currentSelectedIds)
        {
            // The selection is emptied first and then set to currentSelectedIds, so the result is
            // exactly the ids passed in.
            uiDoc.Selection.SetElementIds(new List<ElementId>());

            ICollection<ElementId> selectedIds = new List<ElementId>();
            foreach (Element element in selectedElements)
            {
                selectedIds.Add(element.Id);
            }

            uiDoc.Selection.SetElementIds(currentSelectedIds);
        }

        #endregion Find instances and types by ids

        #region Find ALL types and instanse for quavovex

        /// <summary>
        /// Filled by FindAllQUAVOVEXTypes with each distinct element type in the allowed
        /// categories.
        /// </summary>
        public static List<Element> QUAVOVEXTypeElements = new List<Element>();
        /// <summary>
        /// Filled by FindAllQUAVOVEXInstances with one instance per instance component id that has
        /// no matching id on its type.
        /// </summary>
        public static List<Element> QUAVOVEXInstanceTypesElements = new List<Element>();
        /// <summary>
        /// Every non-type element passing the category filter at the last FindAllQUAVOVEXInstances
        /// call.
        /// </summary>
        public static List<Element> QUAVOVEXInstanceElements = new List<Element>();
        /// <summary>
        /// Dedupe list shared by both Find methods; each clears it first, so running one discards
        /// the ids the other gathered.
        /// </summary>
        public static List<String> seenIds = new List<string>();

        #region ConvertDotNetToJSON

        /// <summary>
        /// Adds the seconds to the Unix epoch in UTC; e.g. 86400 gives 2 January 1970 00:00 with
        /// Kind Utc.
        /// </summary>
        public static DateTime UnixTimeToDateTime(long unixtime)
        {
            DateTime utime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return utime.AddSeconds(unixtime);
        }

        #endregion ConvertDotNetToJSON

        #region Remove illegal characters from datetime

        /// <summary>
        /// Replaces every character Windows forbids in file names with an underscore; e.g. 12:30/x
        /// becomes 12_30_x.
        /// </summary>
        internal static string ReplaceIllegalCharactersFromPath(string stringWithIllegalChar)
        {
            char[] invalidChars = Path.GetInvalidFileNameChars();
            String result = stringWithIllegalChar;

            foreach (char c in invalidChars)
            {
                result = result.Replace(c, '_');
            }

            return result;
        }

        /// <summary>
        /// Removes the listed characters outright instead of replacing them; splitting on them and
        /// joining the pieces drops them, so [L]12:a becomes L12a.
        /// </summary>
        internal static string ReplaceIllegalCharactersFromName(string stringWithIllegalChar)
        {
            char[] invalidFileNameChars = new char[] { '"', ':', '{', '}', '[', ']', '|', ';', '<', '>', '?', '`', '~' };
            return String.Concat(stringWithIllegalChar.Split(invalidFileNameChars, StringSplitOptions.RemoveEmptyEntries));
        }

        #endregion Remove illegal characters from datetime

        #region Get quavovex parameter list

        public static List<string> GetQUAVOVEXParametersType()
        {
            return new List<string>
            {
                "QUAVOVEX Classificationcode",
                "QUAVOVEX\u00A0Component\u00A0Name",
                "QUAVOVEX\u00A0Component\u00A0Type\u00A0Id",
                "QUAVOVEX\u00A0Contract",
                "QUAVOVEX\u00A0Date",
                "QUAVOVEX\u00A0Discipline",
                "QUAVOVEX\u00A0Doc\u00A0Name",
                "QUAVOVEX\u00A0Doc\u00A0Link",
                "QUAVOVEX\u00A0Structure",
                "QUAVOVEX\u00A0Structure Multi",
                "QUAVOVEX\u00A0Tag",
                "QUAVOVEX\u00A0Tender",
                "QUAVOVEX\u00A0Measurement",
                "QUAVOVEX\u00A0GWP"
            };
        }

        /// <summary>
        /// Same non-breaking spacing as the type list, except the last three custom quantity names,
        /// which use ordinary spaces.
        /// </summary>
        public static List<string> GetQUAVOVEXParametersInstance()
        {
            return new List<string>
            {
                "QUAVOVEX\u00A0Instance\u00A0Classificationcode",
                "QUAVOVEX\u00A0Instance\u00A0Component\u00A0Name",
                "QUAVOVEX\u00A0Component\u00A0Instance\u00A0Id",
                "QUAVOVEX\u00A0Instance\u00A0Contract",
                "QUAVOVEX\u00A0Instance\u00A0Date",
                "QUAVOVEX\u00A0Instance\u00A0Discipline",
                "QUAVOVEX\u00A0Instance\u00A0Doc\u00A0Name",
                "QUAVOVEX\u00A0Instance\u00A0Doc\u00A0Link",
                "QUAVOVEX\u00A0Instance\u00A0Structure",
                "QUAVOVEX\u00A0Instance\u00A0Structure Multi",
                "QUAVOVEX\u00A0Instance\u00A0Tag",
                "QUAVOVEX\u00A0Instance\u00A0Tender",
                "QUAVOVEX\u00A0Instance\u00A0Measurement",
                "QUAVOVEX\u00A0Instance\u00A0GWP",
                "QUAVOVEX Instance Custom Length",
                "QUAVOVEX Instance Custom Area",
                "QUAVOVEX Instance Custom Volume"
            };
        }

        /// <summary>
        /// Names of the manually filled type parameters, in ordinary spacing.
        /// </summary>
        public static List<string> GetQUAVOVEXParametersManual()
        {
            return new List<string> {
                "QUAVOVEX Manual Doc Link",
                "QUAVOVEX Manual Tag"
            };
        }

        /// <summary>
        /// Instance counterparts of the manual type parameters.
        /// </summary>
        public static List<string> GetQUAVOVEXParametersInstanceManual()
        {
            return new List<string> {
                "QUAVOVEX Instance Manual Doc Link",
                "QUAVOVEX Instance Manual Tag"
            };
        }

        /// <summary>
        /// Project-level parameter names.
        /// </summary>
        public static List<string> GetQUAVOVEXParametersProject()
        {
            return new List<string> {
                "QUAVOVEX Override",
                "QUAVOVEX Project Id"
            };
        }

        /// <summary>
        /// Maps keys of the form ElementType.X to display labels; the spellings, Catagory included,
        /// are the keys callers must use.
        /// </summary>
        public static Dictionary<string, object> GetQUAVOVEXDefaultParameters()
        {
            return new Dictionary<string, object>
            {
                {"ElementType.Catagory", "Catagory" },
                {"ElementType.Family", "Family"},
                {"ElementType.FamilyName", "Family Name"},
                {"ElementType.FamilyAndType","FamilyAndType" },
                {"ElementType.TypeName", "Type Name"},
                {"ElementType.TypeComments", "Type Comments" },
                {"ElementType.Description", "Description" },
                {"ElementType.Keynote", "Keynote"},
                {"ElementType.TypeMark","Type Mark" },
                {"ElementType.Type", "Type"},
                {"ElementType.TypeId", "Id"}
            };
        }

        #endregion Get quavovex parameter list

        #endregion Find ALL types for quavovex

        #region IFC settings

        /// <summary>
        /// Translate Command data into a dictionary
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static Dictionary<string, string> ParseArguments(string[] args)
        {
            // Builds a dictionary from arguments of the form /quavovex_key=value; anything without
            // the prefix or without an = is ignored, and a repeated key makes Add throw.
            var nArgs = new Dictionary<string, string>();
            foreach (var arg in args)
            {
                // arguments are case sensitive
                // https://thebuildingcoder.typepad.com/blog/2017/10/idling-export-launch-revit-and-idiosyncratic-points-to-ponder.html

                String[] parts = arg.Split('=');
                // E.g. /quavovex_ifc=config splits into two parts and gives key ifc with value
                // config; a single-part Aggregate returns that part unchanged.
                if (parts.Length == 2)
                {
                    string kParam = parts[0];
                    IEnumerable<String> vParts = parts.Skip(1);

                    // The prefix test is case sensitive, so /Quavovex_ifc=x is ignored, and the
                    // key keeps its own case after the prefix is removed.
                    if (kParam.StartsWith("/quavovex_"))
                    {
                        kParam = kParam.Remove(0, "/quavovex_".Length);
                        nArgs.Add(kParam, vParts.Aggregate((string i, string j) => (i + j)));
                    }
                }

                // Handle IFC key with multiple "="
                if (parts.Length > 2)
                {
                    string kParam = parts[0];
                    IEnumerable<String> vParts = parts.Skip(1);

                    if (kParam.StartsWith("/quavovex_"))
                    {
                        kParam = kParam.Remove(0, "/quavovex_".Length);

                        // Values containing = are split by the earlier Split and rejoined here;
                        // e.g. /quavovex_opt=a=b gives key opt with value a=b.
                        nArgs.Add(kParam, vParts.Aggregate((string i, string j) => (i + "=" + j)));
                    }
                }
            }
            return nArgs;
        }

        #endregion IFC settings

        #region Set check parameter bindings

        /// <summary>
        /// The parameter names whose bindings CheckBindingsCheckAllParameters checks; names are
        /// matched exactly against the document's definitions.
        /// </summary>
        internal static List<String> CheckBindingsParameters()
        {
            return new List<String>()
            {
                {"QUAVOVEX Measurement"},
                {"QUAVOVEX Tag"},
                {"QUAVOVEX Contract"},
                {"QUAVOVEX Instance Tag"},
                {"QUAVOVEX Instance Structure" },
                {"QUAVOVEX Instance Structure Multi" },
                {"QUAVOVEX Discipline"},
                {"QUAVOVEX Instance Doc Link"},
                {"QUAVOVEX Manual Tag"},
                {"QUAVOVEX Tender"},
                {"QUAVOVEX GWP"},
                {"QUAVOVEX Component Type Id"},
                {"QUAVOVEX Instance Date"},
                {"QUAVOVEX Instance Discipline"},
                {"QUAVOVEX Instance Component Name"},
                {"QUAVOVEX Project Date"},
                {"QUAVOVEX Classificationcode"},
                {"QUAVOVEX Doc Link"},
                {"QUAVOVEX Component Name"},
                {"QUAVOVEX Instance Manual Doc Link"},
                {"QUAVOVEX Instance Classificationcode"},
                {"QUAVOVEX Manual Doc Link"},
                {"QUAVOVEX Instance Tender"},
                {"QUAVOVEX Instance GWP"},
                {"QUAVOVEX Instance Measurement"},
                {"QUAVOVEX Instance Contract"},
                {"QUAVOVEX Instance Manual Tag"},
                {"QUAVOVEX Component Instance Id"},
                {"QUAVOVEX Date" },
                {"QUAVOVEX Structure"},
                {"QUAVOVEX Structure Multi"}
            };
        }

        /// <summary>
        /// For each name, finds the shared parameter bound under that exact name and queues it for
        /// rebinding when its categories, binding kind, group or vary-by-group setting do not match
        /// the rules below. Each queued tuple holds the definition, the binding to use and the
        /// target group.
        /// </summary>
        internal static List<System.Tuple<Definition, Autodesk.Revit.DB.Binding, Autodesk.Revit.DB.ForgeTypeId>> CheckBindingsCheckAllParameters(Document doc, Autodesk.Revit.ApplicationServices.Application app)
        {
            List<String> parameterNames = CheckBindingsParameters();
            CategorySet allowedQUAVOVEXCategories = Utilities.GetQUAVOVEXCategorySet(doc, app);

            // iterate over all DefinitionBindingMap
            List<System.Tuple<Definition, Binding, Autodesk.Revit.DB.ForgeTypeId>> _boundparametertofix = new List<Tuple<Definition, Binding, Autodesk.Revit.DB.ForgeTypeId>>();
            for (int aa = 0; aa < parameterNames.Count; aa++)
            {
                string item = parameterNames[aa];
                try
                {
                    // A fresh iterator per name walks the whole binding map until the first shared
                    // parameter with that name is found.
                    BindingMap bindingMap = doc.ParameterBindings;
                    DefinitionBindingMapIterator iterator = bindingMap.ForwardIterator();
                    iterator.Reset();
                    Definition olddefinition = null;
                    while (iterator.MoveNext())
                    {
                        var key = iterator.Key as InternalDefinition;
                        ElementBinding binding = (ElementBinding)iterator.Current;

                        var categoryset = binding.Categories;
                        CategorySetIterator cateiterator = categoryset.ForwardIterator();
                        // Only shared parameters count; a project parameter of the same name is
                        // passed over. A key that is not an InternalDefinition leaves key null,
                        // and the resulting exception is swallowed, skipping that name.
                        var sharedparam = doc.GetElement(key.Id) as SharedParameterElement;

                        if (sharedparam != null && key.Name == item)
                        {
                            bool performReinst = false;

                            // The number of bound vs allowed categories differ
                            if (categoryset.Size != allowedQUAVOVEXCategories.Size)
                            {
                                performReinst = true;
                            }
                            else
                            {
                                // categoryset has same amount, but may contain different categories
                                while (cateiterator.MoveNext())
                                {
                                    // iterate each categoryset
                                    if (cateiterator.Current is Autodesk.Revit.DB.Category cc)
                                    {
                                        // With equal counts, any bound category missing from the
                                        // allowed set still triggers a rebind.
                                        bool isAllowed = allowedQUAVOVEXCategories.Contains(cc);

                                        if (!isAllowed)
                                        {
                                            performReinst = true;
                                        }
                                    }
                                }
                            }

                            olddefinition = iterator.Key;

                            //binding loop
                            Binding bind = binding;

                            // Names with QUAVOVEX Instance, or the component instance id (which
                            // lacks that phrase), must be instance bindings that vary across
                            // groups.
                            if (key.Name.Contains("QUAVOVEX Component Instance Id") || key.Name.Contains("QUAVOVEX Instance"))
                            {
                                if (!key.VariesAcrossGroups)
                                {
                                    performReinst = true;
                                }

                                if (binding.GetType() != typeof(InstanceBinding))
                                {
                                    // A type binding on an instance name is replaced by a new
                                    // instance binding over the allowed categories.
                                    bind = doc.Application.Create.NewInstanceBinding(allowedQUAVOVEXCategories);

                                    performReinst = true;
                                }
                            }
                            else
                            {
                                // Any other name must be a type binding; an instance binding is
                                // replaced by a new type binding over the allowed categories.
                                if (binding.GetType() == typeof(InstanceBinding))
                                {
                                    performReinst = true;

                                    bind = doc.Application.Create.NewTypeBinding(allowedQUAVOVEXCategories);
                                }
                            }

                            Autodesk.Revit.DB.ForgeTypeId specGroupType = Autodesk.Revit.DB.GroupTypeId.IdentityData;
                            Autodesk.Revit.DB.ForgeTypeId groupType = olddefinition.GetGroupTypeId();

                            // Every checked parameter belongs in the Identity Data group; e.g. one
                            // sitting under Data is queued with Identity Data as its group.
                            if (olddefinition.GetGroupTypeId() != specGroupType)
                            {
                                groupType = specGroupType;

                                performReinst = true;
                            }

                            if (performReinst)
                            {
                                // Unless the binding kind changed, the queued binding is the
                                // existing one.
                                _boundparametertofix.Add(new Tuple<Definition, Binding, Autodesk.Revit.DB.ForgeTypeId>(olddefinition, bind, groupType));
                            }
                            // Only the first matching definition per name is examined.
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            // An empty list means every found parameter already meets the rules, or none was
            // found.
            return _boundparametertofix;
        }

        /// <summary>
        /// Since this will remove category binding I have to check if name, suffix, prefix present and allow vary between type
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="app"></param>
        internal static void CheckBindings(Document doc, Autodesk.Revit.ApplicationServices.Application app)
        {
            // Applies the queue from CheckBindingsCheckAllParameters; an empty queue starts no
            // transaction and changes nothing.
            var CheckBindingsList = CheckBindingsCheckAllParameters(doc, app);
            if (CheckBindingsList.Count == 0)
            {
                // there were no parameters
            }
            else
            {
                // ReInsertBinding all parameters in one go and with one transaction
                using (Transaction t = new Transaction(doc, "Rebind all QUAVOVEX Parameters"))
                {
                    t.Start();
                    for (int bb = 0; bb < CheckBindingsList.Count; bb++)
                    {
                        var entry = CheckBindingsList[bb];

                        // ReInsert replaces the definition's binding and moves it into the queued
                        // group, all inside the one transaction.
                        doc.ParameterBindings.ReInsert(entry.Item1, entry.Item2, entry.Item3);
                        if (entry.Item1.Name.Contains("QUAVOVEX Component Instance Id") || entry.Item1.Name.Contains("QUAVOVEX Instance"))
                        {
                            var key = entry.Item1 as InternalDefinition;
                            if (key != null)
                            {
                                if (!key.VariesAcrossGroups)
                                {
                                    // Instance-named parameters are switched to vary between
                                    // groups after reinsertion, matching the rule that queued
                                    // them.
                                    key.SetAllowVaryBetweenGroups(doc, true);
                                }
                            }
                        }
                    }
                    t.Commit();
                }
            }
        }

        #endregion Set check parameter bindings

        #region App paths

        /// <summary>
        /// Returns the add-in's location through AssembliesTools; GetAppDllPath differs only in the
        /// second flag.
        /// </summary>
        public static string GetAppPath()
        {
            return AssembliesTools.GetExecutingAssemblyPath(true, false);
        }

        /// <summary>
        /// Callers such as CheckUpdate and InnoInstall treat this as the dll's file path and strip
        /// folders from it.
        /// </summary>
        public static string GetAppDllPath()
        {
            return AssembliesTools.GetExecutingAssemblyPath(true, true);
        }

        #endregion App paths

        #region Api key, dialog settings and log

        /// <summary>
        /// Reads &lt;user name&gt;NBSAPI.bs from the per-user Resources folder, or from the app's
        /// Resources folder when the per-user file is missing, and decrypts its first line.
        /// </summary>
        internal static string GetSavedApiKey()
        {
            string apikey = string.Empty;
            string username = Environment.UserName;
            string appPath = Application.AppPath;
            string userFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\DraveRio\\FennoNo\\Resources\\";
            string appFolder = Path.GetDirectoryName(appPath) + "\\Resources\\";
            string fileName = username + "NBSAPI.bs";

            if (File.Exists(userFolder + fileName))
            {
                using (StreamReader reader = File.OpenText(userFolder + fileName))
                {
                    string line = reader.ReadLine();
                    // Decrypt throws on text that is not Base64 or was made with another
                    // passphrase; neither is caught here.
                    apikey = StringCipher.Decrypt(line, ApiKeyPassPhrase);
                }
            }
            else if (File.Exists(appFolder + fileName))
            {
                using (StreamReader reader = File.OpenText(appFolder + fileName))
                {
                    string line = reader.ReadLine();
                    apikey = StringCipher.Decrypt(line, ApiKeyPassPhrase);
                }
            }

            // The placeholder text counts as no key and is reported to callers as an empty string.
            if (apikey == "Enter API key here")
            {
                return string.Empty;
            }
            return apikey;
        }

        /// <summary>
        /// Encrypts the key and writes it to the per-user Resources folder, creating the folder if
        /// needed.
        /// </summary>
        internal static void SaveApiKey(string enteredapikey)
        {
            string username = Environment.UserName;
            string appPath = Application.AppPath;
            string userFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\DraveRio\\FennoNo\\Resources\\";
            string appFolder = Path.GetDirectoryName(appPath) + "\\Resources\\";
            string fileName = username + "NBSAPI.bs";

            try
            {
                if (!Directory.Exists(userFolder)) Directory.CreateDirectory(userFolder);
                // CreateText overwrites any earlier file, so only the latest key is kept.
                using (StreamWriter writer = File.CreateText(userFolder + fileName))
                {
                    writer.WriteLine(StringCipher.Encrypt(enteredapikey, ApiKeyPassPhrase));
                }
            }
            catch (NullReferenceException)
            {
                // Only a NullReferenceException moves the write to the app's Resources folder;
                // other errors, such as denied access, propagate to the caller.
                try
                {
                    if (!Directory.Exists(appFolder)) Directory.CreateDirectory(appFolder);
                    using (StreamWriter writer = File.CreateText(appFolder + fileName))
                    {
                        writer.WriteLine(StringCipher.Encrypt(enteredapikey, ApiKeyPassPhrase));
                    }
                }
                catch (Exception)
                {
                    System.Windows.MessageBox.Show("There was an error trying to save the AIP-key", "QUAVOVEX Nordic - Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Rewrites the whole settings line, keeping the saved value of the setting not being
        /// changed; e.g. saving PromtOnDuplicate as False with no file yet writes
        /// SyncNowDialogAutoclose=False,PromtOnDuplicate=False.
        /// </summary>
        internal static void SaveDialogSettings(string setting, string value)
        {
            string username = Environment.UserName;
            string appPath = Application.AppPath;
            string userFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\DraveRio\\FennoNo\\Resources\\";
            string appFolder = Path.GetDirectoryName(appPath) + "\\Resources\\";
            string fileName = username + "DialogSettings.quavovex";

            // The other setting keeps its saved value; one never saved has its default
            string autoclose = GetSavedDialogSettings("SyncNowDialogAutoclose");
            // The setting names, PromtOnDuplicate included, must be spelled exactly as here to
            // match the saved line.
            string promptOnDuplicate = GetSavedDialogSettings("PromtOnDuplicate");
            // Defaults come from bool.ToString, so they are saved as False and True with capitals.
            if (autoclose.Length == 0) autoclose = false.ToString();
            if (promptOnDuplicate.Length == 0) promptOnDuplicate = true.ToString();

            if (setting == "SyncNowDialogAutoclose")
            {
                // A setting name other than the two known ones leaves both values as read and
                // rewrites them unchanged.
                autoclose = value;
            }
            string autocloseSetting = "SyncNowDialogAutoclose=" + autoclose;

            if (setting == "PromtOnDuplicate")
            {
                promptOnDuplicate = value;
            }
            string promptOnDuplicateSetting = "PromtOnDuplicate=" + promptOnDuplicate;

            try
            {
                if (!Directory.Exists(userFolder)) Directory.CreateDirectory(userFolder);
                using (StreamWriter writer = File.CreateText(userFolder + fileName))
                {
                    // One line, two key=value pairs, joined by a comma; GetSavedDialogSettings
                    // parses exactly this shape.
                    writer.WriteLine(autocloseSetting + "," + promptOnDuplicateSetting);
                }
            }
            catch (NullReferenceException)
            {
                // Only a NullReferenceException moves the write to the app's Resources folder.
                try
                {
                    if (!Directory.Exists(appFolder)) Directory.CreateDirectory(appFolder);
                    using (StreamWriter writer = File.CreateText(appFolder + fileName))
                    {
                        writer.WriteLine(autocloseSetting);
                    }
                }
                catch (Exception)
                {
                    System.Windows.MessageBox.Show("There was an error trying to save the dialog settings", "QUAVOVEX Nordic - Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Reads only the per-user settings file; a missing file, an empty line or an absent
        /// setting gives an empty string.
        /// </summary>
        internal static string GetSavedDialogSettings(string settingname)
        {
            string result = string.Empty;
            string username = Environment.UserName;
            string userFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\DraveRio\\FennoNo\\Resources\\";
            string fileName = username + "DialogSettings.quavovex";

            if (File.Exists(userFolder + fileName))
            {
                using (StreamReader reader = File.OpenText(userFolder + fileName))
                {
                    string line = reader.ReadLine();
                    if (line?.Length > 0)
                    {
                        foreach (string entry in line.Split(',').ToList())
                        {
                            // If a name appears more than once, the last matching entry wins; an
                            // entry that is just name= gives an empty string.
                            string prefix = settingname + "=";
                            if (entry.StartsWith(prefix))
                            {
                                if (entry.Length > prefix.Length)
                                {
                                    result = entry.Remove(0, prefix.Length);
                                }
                                else
                                {
                                    result = string.Empty;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Appends [timestamp] text to &lt;user name&gt;.log in the app's Resources folder; every
        /// failure is swallowed, so logging never throws to the caller.
        /// </summary>
        internal static void SaveToLog(string text)
        {
            string username = Environment.UserName;
            string appPath = Application.AppPath;
            string logFolder = Path.GetDirectoryName(appPath) + "\\Resources\\";
            string logFile = username + ".log";

            try
            {
                if (!Directory.Exists(logFolder)) Directory.CreateDirectory(logFolder);
                using (StreamWriter writer = File.AppendText(logFolder + logFile))
                {
                    writer.WriteLine(string.Format("[{0}] {1}", DateTime.Now.ToString(), text));
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Opens SavetologForm modally, so the caller waits until it is closed.
        /// </summary>
        internal static void ErrorMessageSaveToLog()
        {
            SavetologForm form = new SavetologForm();
            form.ShowDialog();
        }

        #endregion Api key, dialog settings and log

        #region find quavovex category list

        /// <summary>
        /// Builds the set of categories that QUAVOVEX shared parameters may bind to: model
        /// categories that allow bound parameters, minus a fixed exclusion list, plus a few special
        /// categories.
        /// </summary>
        internal static CategorySet GetQUAVOVEXCategorySet(Document doc, Autodesk.Revit.ApplicationServices.Application app)
        {
            // Collect all categories it is allowed to asign shared parameters
            CommandApplicationAddParameter.GetNBSO(doc);
            var allowedQUAVOVEXCategories = app.Create.NewCategorySet();
            // GetNBSO runs before this flag is read; with the flag "1", Mass, Areas, Rooms, Spaces
            // and HVAC Zones stay in the set, otherwise they are excluded too.
            if (Application.m_revit_nbssyncrooms == "1")
            {
                foreach (Autodesk.Revit.DB.Category c in doc.Settings.Categories)
                {
                    if (c.AllowsBoundParameters && c.CategoryType == CategoryType.Model)
                    {
                        if (
                                c.Name != "Detail Items" &&
                                c.Name != "Project Information" &&
                                c.Name != "Wires" &&
                                c.Name != "Sheets" &&
                                c.Name != "Work Plane Grid" &&
                                c.Name != "Materials" &&
                                c.Name != "Entourage" &&
                                c.Name != "Structural Rebar" &&
                                c.Name != "RVT Links")
                        {
                            allowedQUAVOVEXCategories.Insert(c);
                        }
                    }
                }
            }
            else
            {
                foreach (Autodesk.Revit.DB.Category c in doc.Settings.Categories)
                {
                    if (c.AllowsBoundParameters && c.CategoryType == CategoryType.Model)
                    {
                        if (c.Name != "Mass" &&
                            c.Name != "Areas" &&
                            c.Name != "Rooms" &&
                            c.Name != "Spaces" &&
                            c.Name != "HVAC Zones" &&
                            c.Name != "Detail Items" &&
                            c.Name != "Project Information" &&
                            c.Name != "Wires" &&
                            c.Name != "Sheets" &&
                            c.Name != "Work Plane Grid" &&
                            c.Name != "Materials" &&
                            c.Name != "Entourage" &&
                            c.Name != "Structural Rebar" &&
                            c.Name != "RVT Links")
                        {
                            allowedQUAVOVEXCategories.Insert(c);
                        }
                    }
                }
            }

            // Special handling for some categories that are not default allowed by the revit api
            List<BuiltInCategory> SpecialCats = new List<BuiltInCategory>
            {
              BuiltInCategory.OST_RoofSoffit,
              BuiltInCategory.OST_EdgeSlab,
              BuiltInCategory.OST_Gutter,
              BuiltInCategory.OST_Fascia,
              BuiltInCategory.OST_Cornices,
              BuiltInCategory.OST_BuildingPad
            };

            // The special categories are added only when the document has them and they are not
            // already in the set.
            foreach (BuiltInCategory sc in SpecialCats)
            {
                Autodesk.Revit.DB.Category sc2 = doc.Settings.Categories.get_Item(sc);

                if (!allowedQUAVOVEXCategories.Contains(sc2))
                {
                    if (sc2 != null)
                    {
                        allowedQUAVOVEXCategories.Insert(sc2);
                    }
                }
            }

            return allowedQUAVOVEXCategories;
        }

        #endregion find quavovex category list

        #region Set comments quavovex-id from type

        /// <summary>
        /// Central writer: sets the first parameter with this name when it is writable and the
        /// value actually differs. A null value counts as empty, and a missing or read-only
        /// parameter is skipped without error.
        /// </summary>
        internal static void WriteOnParam(string paramName, Element e, string value)
        {
            if (value == null)
            {
                value = string.Empty;
            }

            // An element can carry several parameters of the same name; only the first returned is
            // written.
            IList<Parameter> parms = e.GetParameters(paramName);
            if (parms.Count != 0)
            {
                Parameter p = parms.FirstOrDefault();

                string currentvalue = p.AsString();
                if (!p.IsReadOnly)
                {
                    // E.g. current A and new A writes nothing; current null and new empty writes
                    // nothing; current A and new empty clears it.
                    if ((currentvalue != value) && !(currentvalue == null && value?.Length == 0))
                    {
                        p.Set(value);
                    }
                }
            }
        }

        /// <summary>
        /// Links a custom type element to the first component of RootObject by writing its
        /// instance-style parameters and the project date, all in one transaction.
        /// </summary>
        public static void SetNBSIDAndParametersForCustomTypes(string elementid, Document doc, Components_v2 RootObject, Meta meta)
        {
            // The prefix is stripped before parsing; e.g. CoustemType_4711 becomes 4711.
            if (elementid.StartsWith("CoustemType_"))
            {
                elementid = elementid.Remove(0, "CoustemType_".Length);
            }

            // Convert.ToInt32 runs outside the transaction's try, so text that is not a number
            // throws to the caller.
            int elementIdValue = Convert.ToInt32(elementid);
            ElementId id_temp = new ElementId((long)elementIdValue);
            Element el_temp = doc.GetElement(id_temp);
            if (el_temp != null)
            {
                ProjectInfo pinfo = doc.ProjectInformation;
                // Only the first component is used; the list must hold at least one.
                var Com = RootObject.Components[0];

                using (Transaction transaction = new Transaction(doc))
                {
                    try
                    {
                        // Any exception after this point rolls back every write, so the element is
                        // updated fully or not at all, apart from extra fields whose individual
                        // failures are swallowed.
                        transaction.Start("LinkSelectedElement(s)");

                        // The project date goes on ProjectInformation, not on the element.
                        WriteOnParam("QUAVOVEX Project Date", pinfo, meta.Server_timestamp);
                        WriteOnParam("QUAVOVEX Component Instance Id", el_temp, Application.m_selected_classification);
                        WriteOnParam("QUAVOVEX Instance Classificationcode", el_temp, Com.Classificationcode + Com.Classificationcode_separator + Com.Classificationserial);
                        WriteOnParam("QUAVOVEX Instance Measurement", el_temp, Com.Measure_name);
                        WriteOnParam("QUAVOVEX Instance Tender", el_temp, Com.Tender_title);
                        WriteOnParam("QUAVOVEX Instance Component Name", el_temp, Com.Name);
                        WriteOnParam("QUAVOVEX Instance Date", el_temp, meta.Server_timestamp);
                        // The single-line copy removes CRLF, CR and LF; e.g. a\r\nb\nc becomes
                        // abc, while the Multi parameter keeps the breaks.
                        WriteOnParam("QUAVOVEX Instance Structure", el_temp, Regex.Replace(Com.Structure, @"\r\n?|\n", ""));
                        WriteOnParam("QUAVOVEX Instance Structure Multi", el_temp, Com.Structure);
                        WriteOnParam("QUAVOVEX Instance GWP", el_temp, Com.GWP);
                        string disinst = "";
                        // A missing Subject or Contract leads to an empty discipline or contract,
                        // which clears an earlier value.
                        if (Com.Subject?.Name.Length >= 1)
                        {
                            disinst = Com.Subject.Name;
                        }

                        WriteOnParam("QUAVOVEX Instance Discipline", el_temp, disinst);
                        string conins = "";
                        if (Com.Contract?.Name.Length >= 1)
                        {
                            conins = Com.Contract.Name;
                        }

                        WriteOnParam("QUAVOVEX Instance Contract", el_temp, conins);

                        List<string> urlstringlistinst = new List<string> { };
                        string urlstringinst;
                        // Each document id becomes one link; e.g. ids 12 and 34 give
                        // {base}documents/12/primary, {base}documents/34/primary. No ids clears
                        // the link.
                        if (Com.document_ids != null)
                        {
                            if (Com.document_ids.Count >= 1)
                            {
                                urlstringlistinst.Clear();
                                foreach (int ud in Com.document_ids.ToArray())
                                {
                                    urlstringlistinst.Add($"{Application.BaseUrlDefault}documents/{ud}/primary");
                                }

                                urlstringinst = String.Join(", ", urlstringlistinst.ToArray());

                                WriteOnParam("QUAVOVEX Instance Doc Link", el_temp, urlstringinst);
                            }
                            else
                            {
                                WriteOnParam("QUAVOVEX Instance Doc Link", el_temp, "");
                            }
                        }
                        else
                        {
                            WriteOnParam("QUAVOVEX Instance Doc Link", el_temp, "");
                        }

                        //extra fields instance

                        if (!string.IsNullOrEmpty(Com.Extra_fields.ToString()) && Com.Extra_fields.Count > 0)
                        {
                            // Extra fields name their own target parameters; a failure on one is
                            // swallowed so the rest are still written.
                            foreach (var entry in Com.Extra_fields)
                            {
                                try
                                {
                                    WriteOnParam(entry.Revit_parameter, el_temp, entry.Content);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        transaction.Commit();
                    }
                    catch (Exception)
                    {
                        // ignored
                        if (transaction.HasStarted())
                        {
                            transaction.RollBack();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Links a type to the first component, writing the type parameters and then the same
        /// values onto the type's instances, in one transaction; the project date goes on
        /// ProjectInformation.
        /// </summary>
        public static void SetNBSIDAndParametersForTypes(string elementid, string componentId, Document doc, Autodesk.Revit.ApplicationServices.Application app, Components_v2 RootObject, Meta meta)
        {
            int elementIdValue = Convert.ToInt32(elementid);
            ElementId id_temp = new ElementId((long)elementIdValue);
            Element el_temp = doc.GetElement(id_temp);
            if (el_temp != null)
            {
                ProjectInfo pinfo = doc.ProjectInformation;

                ElementType elementType = el_temp as ElementType;
                var typeId = el_temp.Id.Value.ToString();
                var Com = RootObject.Components[0];

                FilteredElementCollector collector;
                List<ElementFilter> categoryFilters;
                Utilities.SetAllowedQUAVOVEXCategories(doc, app, out collector, out categoryFilters);
                ElementFilter categoryOR = new LogicalOrFilter(categoryFilters);
                // This refreshes the shared instance lists and seenIds before the write, replacing
                // whatever an earlier call had collected.
                Utilities.FindAllQUAVOVEXInstances(doc, categoryOR);

                // The instances written below are read from
                // CommandApplicationQuantityTakeoff.InstanceElements after this call with the
                // component and type ids.
                CommandApplicationQuantityTakeoff.GetInstanceQuantities(componentId, typeId);

                using (Transaction transaction2 = new Transaction(doc))
                {
                    try
                    {
                        transaction2.Start("LinkSelectedElement(s)");

                        WriteOnParam("QUAVOVEX Project Date", pinfo, meta.Server_timestamp);
                        // The id written is Application.m_selected_classification, not
                        // componentId.
                        WriteOnParam("QUAVOVEX Component Type Id", el_temp, Application.m_selected_classification);
                        WriteOnParam("QUAVOVEX Classificationcode", el_temp, Com.Classificationcode + Com.Classificationcode_separator + Com.Classificationserial);
                        WriteOnParam("QUAVOVEX Measurement", el_temp, Com.Measure_name);
                        WriteOnParam("QUAVOVEX Tender", el_temp, Com.Tender_title);
                        WriteOnParam("QUAVOVEX Component Name", el_temp, Com.Name);
                        WriteOnParam("QUAVOVEX Date", el_temp, meta.Server_timestamp);
                        WriteOnParam("QUAVOVEX Structure", el_temp, Regex.Replace(Com.Structure, @"\r\n?|\n", ""));
                        WriteOnParam("QUAVOVEX Structure Multi", el_temp, Com.Structure);
                        WriteOnParam("QUAVOVEX GWP", el_temp, Com.GWP);

                        //---
                        string disinst = "";
                        if (Com.Subject?.Name.Length >= 1)
                        {
                            disinst = Com.Subject.Name;
                        }

                        WriteOnParam("QUAVOVEX Discipline", el_temp, disinst);
                        string conins = "";
                        if (Com.Contract?.Name.Length >= 1)
                        {
                            conins = Com.Contract.Name;
                        }

                        //---
                        WriteOnParam("QUAVOVEX Contract", el_temp, conins);

                        List<string> urlstringlist = new List<string> { };
                        string urlstring;
                        if (Com.document_ids != null)
                        {
                            if (Com.document_ids.Count >= 1)
                            {
                                urlstringlist.Clear();
                                foreach (int ud in Com.document_ids.ToArray())
                                {
                                    urlstringlist.Add($"{Application.BaseUrlDefault}documents/{ud}/primary");
                                }

                                urlstring = String.Join(", ", urlstringlist.ToArray());

                                WriteOnParam("QUAVOVEX Doc Link", el_temp, urlstring);
                            }
                            else
                            {
                                WriteOnParam("QUAVOVEX Doc Link", el_temp, "");
                            }
                        }
                        else
                        {
                            WriteOnParam("QUAVOVEX Doc Link", el_temp, "");
                        }

                        //extra fields type

                        if (!string.IsNullOrEmpty(Com.Extra_fields.ToString()) && Com.Extra_fields.Count > 0)
                        {
                            foreach (var entry in Com.Extra_fields)
                            {
                                try
                                {
                                    WriteOnParam(entry.Revit_parameter, el_temp, entry.Content);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }

                        // Set the instances of the type as well

                        if (elementType != null)
                        {
                            // Instances are written only when the element is an ElementType, and
                            // with the same values as the type, contract included.
                            if (CommandApplicationQuantityTakeoff.InstanceElements.Count > 0)
                            {
                                foreach (Element ins in CommandApplicationQuantityTakeoff.InstanceElements)
                                {
                                    WriteOnParam("QUAVOVEX Component Instance Id", ins, Application.m_selected_classification);
                                    WriteOnParam("QUAVOVEX Instance Classificationcode", ins, Com.Classificationcode + Com.Classificationcode_separator + Com.Classificationserial);
                                    WriteOnParam("QUAVOVEX Instance Measurement", ins, Com.Measure_name);
                                    WriteOnParam("QUAVOVEX Instance Tender", ins, Com.Tender_title);
                                    WriteOnParam("QUAVOVEX Instance Component Name", ins, Com.Name);
                                    WriteOnParam("QUAVOVEX Instance Date", ins, meta.Server_timestamp);
                                    WriteOnParam("QUAVOVEX Instance Structure", ins, Regex.Replace(Com.Structure, @"\r\n?|\n", ""));
                                    WriteOnParam("QUAVOVEX Instance Structure Multi", ins, Com.Structure);
                                    WriteOnParam("QUAVOVEX Instance GWP", ins, Com.GWP);

                                    //---
                                    string disinst2 = "";
                                    if (Com.Subject?.Name.Length >= 1)
                                    {
                                        disinst2 = Com.Subject.Name;
                                    }

                                    WriteOnParam("QUAVOVEX Instance Discipline", ins, disinst2);

                                    //---
                                    WriteOnParam("QUAVOVEX Instance Contract", ins, conins);

                                    List<string> urlstringlistinst = new List<string> { };
                                    string urlstringinst;
                                    if (Com.document_ids != null)
                                    {
                                        if (Com.document_ids.Count >= 1)
                                        {
                                            urlstringlistinst.Clear();
                                            foreach (int ud in Com.document_ids.ToArray())
                                            {
                                                urlstringlistinst.Add($"{Application.BaseUrlDefault}documents/{ud}/primary");
                                            }

                                            urlstringinst = String.Join(", ", urlstringlistinst.ToArray());

                                            WriteOnParam("QUAVOVEX Instance Doc Link", ins, urlstringinst);
                                        }
                                        else
                                        {
                                            WriteOnParam("QUAVOVEX Instance Doc Link", ins, "");
                                        }
                                    }
                                    else
                                    {
                                        WriteOnParam("QUAVOVEX Instance Doc Link", ins, "");
                                    }

                                    //extra field instance

                                    if (!string.IsNullOrEmpty(Com.Extra_fields.ToString()) && Com.Extra_fields.Count > 0)
                                    {
                                        foreach (var entry in Com.Extra_fields)
                                        {
                                            try
                                            {
                                                WriteOnParam(entry.Revit_parameter, ins, entry.Content);
                                            }
                                            catch (Exception)
                                            {
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // One commit covers the type and all its instances; any exception before
                        // it rolls back the lot.
                        transaction2.Commit();
                    }
                    catch (Exception)
                    {
                        if (transaction2.HasStarted())
                        {
                            transaction2.RollBack();
                        }
                        // ignored
                    }
                }
            }
        }

        /// <summary>
        /// Select element/type from model view
        /// </summary>
        /// <param name="uiDoc"></param>
        /// <param name="doc"></param>
        internal static void FindSelectedElements(Autodesk.Revit.UI.UIDocument uiDoc, Document doc)
        {
            // Refills selectedElements with the type of each selected element rather than the
            // element itself; an element without a type adds a null entry.
            selectedElements.Clear();

            ICollection<ElementId> selectedIds = uiDoc.Selection.GetElementIds();
            if (selectedIds.Count > 0)
            {
                foreach (var ei in selectedIds)
                {
                    Element selectedElement = doc.GetElement(ei);
                    if (selectedElement != null)
                    {
                        var elementType = doc.GetElement(selectedElement.GetTypeId()) as ElementType;

                        selectedElements.Add(elementType);
                    }
                }
            }
        }

        /// <summary>
        /// Find all instances with an QUAVOVEX instance id that differs from the id of their type
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="filter"></param>
        internal static void FindAllQUAVOVEXInstances(Document doc, ElementFilter filter)
        {
            // Collects every non-type element passing the filter, stores all of them, then keeps
            // one representative per instance id that does not match its type's id.
            var allelement = new FilteredElementCollector(doc).WherePasses(filter).WhereElementIsNotElementType().ToElements();

            QUAVOVEXInstanceElements = allelement.ToList();

            seenIds.Clear();
            QUAVOVEXInstanceTypesElements.Clear();

            if (allelement.Count > 0)
            {
                foreach (var element in allelement)
                {
                    // A pending abort stops the scan early, leaving QUAVOVEXInstanceTypesElements
                    // partly filled.
                    if (SyncNowProgressForm.GetAbortFlag())
                    {
                        break;
                    }

                    //https://forums.autodesk.com/t5/revit-api-forum/change-value-of-a-shared-parameter-in-type-for-all-componments/td-p/5284156
                    string instanceComponentId = null;
                    if (element.LookupParameter("QUAVOVEX Component Instance Id")?.AsString() != null)
                    {
                        instanceComponentId = element.LookupParameter("QUAVOVEX Component Instance Id").AsString();
                    }

                    if (!String.IsNullOrEmpty(instanceComponentId) && !seenIds.Contains(instanceComponentId) && element.IsValidObject)
                    {
                        string typeComponentId = null;
                        // Any failure reading the type, such as an element without one, is
                        // swallowed and treated as no type id.
                        try
                        {
                            ElementType elementtype = doc.GetElement(element.GetTypeId()) as ElementType;

                            if (elementtype.LookupParameter("QUAVOVEX Component Type Id")?.AsString()?.Length > 0)
                            {
                                typeComponentId = elementtype.LookupParameter("QUAVOVEX Component Type Id")?.AsString();
                            }
                        }
                        catch (Exception)
                        {
                        }

                        // E.g. type id C1: instances with C1 are skipped; the first with C2 is
                        // kept and later C2 instances are dropped by seenIds. An id of "0" is
                        // never kept.
                        if (typeComponentId == null && instanceComponentId != "0")
                        {
                            seenIds.Add(instanceComponentId);
                            QUAVOVEXInstanceTypesElements.Add(element);
                        }
                        else if (!String.IsNullOrEmpty(typeComponentId) && instanceComponentId != typeComponentId && instanceComponentId != "0")
                        {
                            seenIds.Add(instanceComponentId);
                            QUAVOVEXInstanceTypesElements.Add(element);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Find all element types passing the filter
        /// </summary>
        /// <param name="collector"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        internal static IList<Element> FindAllQUAVOVEXTypes(FilteredElementCollector collector, ElementFilter filter)
        {
            // Narrows the given collector to element types passing the filter; the collector is
            // changed by this call and should not be reused for instances.
            IList<Element> allelement = collector
              .WhereElementIsElementType()
              .WherePasses(filter)
              .ToElements();

            seenIds.Clear();
            QUAVOVEXTypeElements.Clear();
            if (allelement.Count > 0)
            {
                foreach (var element in allelement)
                {
                    // An abort stops filling QUAVOVEXTypeElements, but the full list is still
                    // returned.
                    if (SyncNowProgressForm.GetAbortFlag())
                    {
                        break;
                    }
                    // Ids are compared as text in seenIds, so each type is added once.
                    if (!seenIds.Contains(element.Id.Value.ToString()) && element.IsValidObject)
                    {
                        seenIds.Add(element.Id.Value.ToString());
                        QUAVOVEXTypeElements.Add(element);
                    }
                }
            }

            // The return value is the whole collected list, independent of the abort and dedupe
            // above.
            return allelement;
        }

        /// <summary>
        /// Serializes the string as a JSON string literal, quotes included; e.g. He said "hi"
        /// becomes "He said \"hi\"", and null becomes null.
        /// </summary>
        internal static string EscapeString(string p)
        {
            StringWriter s = new StringWriter();
            JsonWriter w = new JsonTextWriter(s);
            w.StringEscapeHandling = StringEscapeHandling.Default;
            JsonSerializer ser = new JsonSerializer();
            ser.Serialize(w, p);
            return s.ToString();
        }

        #endregion Set comments quavovex-id from type

        #region Get and set setting

        // https://thebuildingcoder.typepad.com/blog/2017/10/manage-a-shared-map-of-parameter-schemas-with-datastorage.html#13
        public static class QUAVOVEXNamedStorageSchema
        {
            /// <summary>
            /// Fixed identity of the named-storage schema; Get's filter and GetSchema both use it,
            /// so changing it leaves data already saved under the old value unfound.
            /// </summary>
            public static readonly Guid SchemaGuid
              = new Guid("{255311f0-bc31-4e8e-9e18-c890984fe6a4}");

            /// <summary>
            /// Looks the schema up by SchemaGuid and, when create is true and it is missing, builds
            /// it with one Guid field; with create false the result can be null.
            /// </summary>
            public static Schema GetSchema(bool create = true)
            {
                Schema schema = Schema.Lookup(SchemaGuid);

                if (create && null == schema)
                {
                    // Schema has not been created yet.
                    SchemaBuilder sb = new SchemaBuilder(SchemaGuid);
                    sb.SetSchemaName("QUAVOVEXNamedStorage");

                    // The field name Guid must match the name Get uses in entity.Set and
                    // entity.Get.
                    sb.AddSimpleField("Guid", typeof(Guid));

                    schema = sb.Finish();
                }
                return schema;
            }
        }

        #endregion Get and set setting

        #region Missing QUAVOVEX parameter

        /// <summary>
        /// Create a category filter for each category that allows QUAVOVEX shared parameters
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="app"></param>
        /// <param name="collector"></param>
        /// <param name="categoryFilters"></param>
        internal static void SetAllowedQUAVOVEXCategories(
            Document doc,
            Autodesk.Revit.ApplicationServices.Application app,
            out FilteredElementCollector collector,
            out List<ElementFilter> categoryFilters)
        {
            // Collect all categories it is allowed to asign shared parameters
            CategorySet allowedQUAVOVEXCategories = GetQUAVOVEXCategorySet(doc, app);
            // The collector is returned unfiltered; callers combine categoryFilters in a
            // LogicalOrFilter and apply it themselves.
            collector = new FilteredElementCollector(doc);
            categoryFilters = new List<ElementFilter>();
            foreach (Autodesk.Revit.DB.Category c in allowedQUAVOVEXCategories)
            {
                // One ElementCategoryFilter per allowed category, in the set's order.
                categoryFilters.Add(new ElementCategoryFilter(c.Id));
            }
        }

        #endregion Missing QUAVOVEX parameter

        #region List items

        /// <summary>
        /// A list entry for combo boxes: text is what the control shows through ToString, tag is
        /// the value kept alongside it.
        /// </summary>
        public class ComboBoxItem
        {
            public string text;
            public string tag;

            public ComboBoxItem(string text, string tag)
            {
                this.text = text;
                this.tag = tag;
            }

            public override string ToString()
            {
                return text;
            }
        }

        /// <summary>
        /// Same shape as ComboBoxItem, for list boxes.
        /// </summary>
        public class ListBoxItem
        {
            public string text;
            public string tag;

            public ListBoxItem(string text, string tag)
            {
                this.text = text;
                this.tag = tag;
            }

            public override string ToString()
            {
                return text;
            }
        }

        #endregion List items

        #region String cipher

        /// <summary>
        /// Passphrase-based encryption with BouncyCastle: PBKDF2 derives a 256-bit key from the
        /// passphrase and a random salt, and Rijndael with a 256-bit block runs in CBC mode with
        /// padding. The Base64 output carries salt, IV and cipher text, so Decrypt needs only the
        /// passphrase.
        /// </summary>
        public static class StringCipher
        {
            // Key size in bits, also used as block size of the Rijndael engine
            private const int Keysize = 256;

            // Number of iterations for the password bytes generation function
            private const int DerivationIterations = 1000;

            public static string Encrypt(string plainText, string passPhrase)
            {
                // A new random salt and IV per call make two encryptions of the same text differ.
                byte[] saltBytes = Generate256BitsOfRandomEntropy();
                byte[] ivBytes = Generate256BitsOfRandomEntropy();
                byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
                KeyParameter keyParameter = GenerateKeyParameter(passPhrase, saltBytes);

                // RijndaelEngine(256) uses a 32-byte block, which is why the IV is 32 bytes; the
                // padded cipher adds PKCS7 padding by default.
                var cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new RijndaelEngine(Keysize)));
                cipher.Init(true, new ParametersWithIV(keyParameter, ivBytes));

                // E.g. 5 plaintext bytes pad to one 32-byte block, so the output is 32 salt + 32
                // IV + 32 cipher bytes = 96 bytes, 128 Base64 characters.
                byte[] cipherTextBytes = new byte[cipher.GetOutputSize(plainTextBytes.Length)];
                int length = cipher.ProcessBytes(plainTextBytes, 0, plainTextBytes.Length, cipherTextBytes, 0);
                cipher.DoFinal(cipherTextBytes, length);

                // salt + iv + cipher text
                byte[] result = saltBytes.Concat(ivBytes).Concat(cipherTextBytes).ToArray();
                return Convert.ToBase64String(result);
            }

            /// <summary>
            /// Reverses Encrypt: splits off salt and IV, derives the same key from the passphrase
            /// and decrypts the rest.
            /// </summary>
            public static string Decrypt(string cipherText, string passPhrase)
            {
                byte[] cipherTextBytesWithSaltAndIv = Convert.FromBase64String(cipherText);
                // The offsets 32 and 64 must match the 32-byte salt and IV that Encrypt writes in
                // that order.
                byte[] saltBytes = cipherTextBytesWithSaltAndIv.Take(32).ToArray();
                byte[] ivBytes = cipherTextBytesWithSaltAndIv.Skip(32).Take(32).ToArray();
                byte[] cipherTextBytes = cipherTextBytesWithSaltAndIv.Skip(64).ToArray();
                KeyParameter keyParameter = GenerateKeyParameter(passPhrase, saltBytes);

                var cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new RijndaelEngine(Keysize)));
                cipher.Init(false, new ParametersWithIV(keyParameter, ivBytes));

                // The buffer is sized for the whole cipher text, so bytes beyond the real
                // plaintext stay zero; TrimEnd removes them, along with any zeros the plaintext
                // itself ended with.
                byte[] plainTextBytes = new byte[cipher.GetOutputSize(cipherTextBytes.Length)];
                int length = cipher.ProcessBytes(cipherTextBytes, 0, cipherTextBytes.Length, plainTextBytes, 0);
                // With a wrong passphrase the padding check usually fails and BouncyCastle throws
                // InvalidCipherTextException.
                cipher.DoFinal(plainTextBytes, length);

                return Encoding.UTF8.GetString(plainTextBytes).TrimEnd('\0');
            }

            private static KeyParameter GenerateKeyParameter(string passPhrase, byte[] salt)
            {
                // Pkcs5S2ParametersGenerator is PBKDF2, with HMAC-SHA1 by default, run for
                // DerivationIterations rounds over the passphrase bytes and salt.
                var generator = new Pkcs5S2ParametersGenerator();
                generator.Init(PbeParametersGenerator.Pkcs5PasswordToBytes(passPhrase.ToCharArray()), salt, DerivationIterations);
                // The size is given in bits, so 256 yields a 32-byte key.
                return (KeyParameter)generator.GenerateDerivedMacParameters(Keysize);
            }

            private static byte[] Generate256BitsOfRandomEntropy()
            {
                byte[] randomBytes = new byte[32];
                // SecureRandom supplies cryptographic random bytes for the 32-byte salt and IV.
                new SecureRandom().NextBytes(randomBytes);
                return randomBytes;
            }
        }

        #endregion String cipher
    }
}
