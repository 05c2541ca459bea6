/*
 * Installs the bundled shared parameter file and binds a chosen set of its definitions to the
 * active Revit document. Execute stores the UI application in a static field and calls
 * AddSharedParameters with "min". AddSharedParameters switches the application's shared parameter
 * path to a Resources file beside the add-in and overwrites that file with text from an embedded
 * resource. It then opens the file, gets or creates one group, and gets or creates each definition
 * through the two helpers, returning Failed at the first null. Inside one transaction it inserts
 * project, type or instance bindings according to the option, restores the previous path, lets
 * matching instance definitions vary across groups and commits. The file must be written before it
 * is opened, and definitions must exist before they are bound.
 */
using System;
using System.IO;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.ApplicationServices;

namespace DraveRio.RevitTools {
    /// <summary>
    /// Manual mode means Revit opens no transaction for the command. AddSharedParameters starts and
    /// commits its own, and both the binding inserts and the group-variation changes need it to be
    /// open.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class CommandApplicationAddSharedParameter : IExternalCommand {
        //QUAVOVEX parameters
        const string kSharedParamsGroupAPI = "QUAVOVEX Nordic Parameters";

        /// <summary>
        /// Each constant serves three purposes: it is the lookup key in the shared parameter group,
        /// the name given to a newly created definition, and the text an option may hold to bind
        /// only that one parameter.
        /// </summary>
        const string kSharedParamsDefDocumentLink = "QUAVOVEX Doc Link";
        const string kSharedParamsDefDocumentName = "QUAVOVEX Doc Name";
        const string kSharedParamsDefManualDocumentLink = "QUAVOVEX Manual Doc Link";
        const string kSharedParamsDefTag = "QUAVOVEX Tag";
        const string kSharedParamsDefManualTag = "QUAVOVEX Manual Tag";
        /// <summary>
        /// Component Type Id is a text definition bound as a type parameter under "all", "min" and
        /// "mintype".
        /// </summary>
        const string kSharedParamsDefComponentId = "QUAVOVEX Component Type Id";
        const string kSharedParamsDefClassificationcode = "QUAVOVEX Classificationcode";
        const string kSharedParamsDefMeasurement = "QUAVOVEX Measurement";
        const string kSharedParamsDefTender = "QUAVOVEX Tender";
        const string kSharedParamsDefComponentName = "QUAVOVEX Component Name";
        /// <summary>
        /// Date is created with the text spec, not a date spec, so any string can be stored in it
        /// and Revit applies no date formatting.
        /// </summary>
        const string kSharedParamsDefDate = "QUAVOVEX Date";
        const string kSharedParamsDefStructure = "QUAVOVEX Structure";
        const string kSharedParamsDefStructureMulti = "QUAVOVEX Structure Multi";
        const string kSharedParamsDefDiscipline = "QUAVOVEX Discipline";
        const string kSharedParamsDefContract = "QUAVOVEX Contract";
        /// <summary>
        /// GWP is also created as text, so its values are stored as strings and are never converted
        /// between units.
        /// </summary>
        const string kSharedParamsDefGWP = "QUAVOVEX GWP";
        /// <summary>
        /// Project Id and Override (next) are the only two definitions bound through the Project
        /// Information binding. Both are included in "all", "min", "mintype" and "minins".
        /// </summary>
        const string kSharedParamsDefProjectId = "QUAVOVEX Project Id";
        const string kSharedParamsDefOverride = "QUAVOVEX Override";

        /// <summary>
        /// Every instance name here except Component Instance Id contains "QUAVOVEX Instance", the
        /// substring the group-variation loop searches for. A new instance definition whose name
        /// lacks it stays fixed across groups unless the loop's condition is widened.
        /// </summary>
        const string kSharedParamsDefInstanceMeasurement = "QUAVOVEX Instance Measurement";
        const string kSharedParamsDefInstanceTag = "QUAVOVEX Instance Tag";
        const string kSharedParamsDefInstanceManualTag = "QUAVOVEX Instance Manual Tag";
        const string kSharedParamsDefInstanceDiscipline = "QUAVOVEX Instance Discipline";
        const string kSharedParamsDefInstanceTender = "QUAVOVEX Instance Tender";
        const string kSharedParamsDefInstanceClassificationcode = "QUAVOVEX Instance Classificationcode";
        const string kSharedParamsDefInstanceDocumentName = "QUAVOVEX Instance Doc Name";
        const string kSharedParamsDefInstanceDocumentLink = "QUAVOVEX Instance Doc Link";
        const string kSharedParamsDefInstanceManualDocumentLink = "QUAVOVEX Instance Manual Doc Link";
        const string kSharedParamsDefInstanceComponentName = "QUAVOVEX Instance Component Name";
        const string kSharedParamsDefInstanceDate = "QUAVOVEX Instance Date";
        const string kSharedParamsDefInstanceStructure = "QUAVOVEX Instance Structure";
        const string kSharedParamsDefInstanceStructureMulti = "QUAVOVEX Instance Structure Multi";
        /// <summary>
        /// This name does not contain "QUAVOVEX Instance", which is why the variation loop tests
        /// for it separately by its full constant.
        /// </summary>
        const string kSharedParamsDefComponentInstanceId = "QUAVOVEX Component Instance Id";
        const string kSharedParamsDefInstanceContract = "QUAVOVEX Instance Contract";
        const string kSharedParamsDefInstanceGWP = "QUAVOVEX Instance GWP";
        /// <summary>
        /// The three custom definitions use measurable specs instead of text. They are bound only
        /// under "custom" or by their exact name, so "all" leaves them unbound.
        /// </summary>
        const string kSharedParamsDefInstanceCustomLength = "QUAVOVEX Instance Custom Length";
        const string kSharedParamsDefInstanceCustomArea = "QUAVOVEX Instance Custom Area";
        const string kSharedParamsDefInstanceCustomVolume = "QUAVOVEX Instance Custom Volume";

        /// <summary>
        /// The file name appears twice: as the last segment of the manifest resource name and as
        /// the file written under Resources next to the add-in. Renaming it changes both the
        /// resource lookup and the on-disk path.
        /// </summary>
        const string _shared_parameters_filename = "DraveRioSharedParameters.txt";

        /// <summary>
        /// Revit calls this when the ribbon command runs. The message string is passed through to
        /// AddSharedParameters, and Revit shows whatever it holds when the result is Failed.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) {
            //Get the runtime data
            Application.m_UIApp = commandData.Application;

            // The command expects an open model, because the active UI document supplies the
            // Document that receives the bindings.
            UIDocument UIdoc = commandData.Application.ActiveUIDocument;
            // The type is written out in full because the namespace also has its own class named
            // Application, the one holding m_UIApp, AppPath and m_RevitVersion.
            Autodesk.Revit.ApplicationServices.Application app = commandData.Application.Application;
            // The same document is used for the category lookups, the transaction and every
            // ParameterBindings call below.
            Document doc = UIdoc.Document;

            // The ribbon command always installs the minimal set. Other options reach
            // AddSharedParameters only from other callers.
            return AddSharedParameters(ref message, app, doc, "min");
        }
        /// <summary>
        /// The option may be "all", "min", "mintype", "minins", "manual", "custom" or the exact
        /// name of one parameter. Any other value creates the definitions but binds nothing.
        /// </summary>
        public static Result AddSharedParameters(ref string message, Autodesk.Revit.ApplicationServices.Application app, Document doc, string option) {
            //Push current SharedParameterFile
            string spTemp = app.SharedParametersFilename;

            //Remove old shared parameter file
            //remove directory and filename
            string spf_location = Path.GetDirectoryName(Application.AppPath);

            //application path name
            spf_location += @"\Resources\" + _shared_parameters_filename;
            // The path is switched before the file is written so that OpenSharedParameterFile
            // below reads the freshly installed copy. The user's own setting is kept in spTemp and
            // put back only after the bindings are inserted.
            app.SharedParametersFilename = spf_location;

            // The resource is read from the add-in assembly, so each run rewrites the on-disk file
            // from the copy built into that assembly, not from whatever was already on disk.
            var _assembly = AssembliesTools.GetAssembly_DraveRioRevitTools();
            // Holds the whole resource as one string, which is written to disk unchanged below.
            string text;
            string resourceName = @"DraveRio.RevitTools.Resources." + _shared_parameters_filename;
            // The manifest resource name is the default namespace, then the Resources folder, then
            // the file name. If the name no longer matches the embedded resource, the stream will
            // be null and the reader cannot be built.
            using(Stream stream = _assembly.GetManifestResourceStream(resourceName)) {
                // StreamReader decodes the stream as UTF-8 unless a byte order mark says
                // otherwise, and File.WriteAllText later writes the text back as UTF-8 without a
                // byte order mark.
                using(StreamReader reader = new StreamReader(stream)) {
                    //Read the file and get the text
                    //Get text
                    text = reader.ReadToEnd();
                }
            }
            //Check if the path exists
            if (File.Exists(spf_location)) {
                //Creates a file and closes it
                using(StreamWriter sw = File.CreateText(spf_location)) {
                    //We dont need to do anything, just creates a clean text item
                    //We will dispose of the stream
                    sw.Dispose();
                    //Then we close it
                    sw.Close();
                }
            }
            //Writes the text to the file
            File.WriteAllText(spf_location, text);

            //Update binding
            // The file is opened only after the bundled text has been written, so groups and
            // definitions come from that text. A null group means the file could not be opened or
            // the group could not be created, and nothing has been bound yet.
            DefinitionGroup shared_param_group = GetOrCreateSharedParamsGroup(app.OpenSharedParameterFile(), kSharedParamsGroupAPI);
            if (shared_param_group == null) {
                message = "Error getting the shared params group.";
                return Result.Failed;
            }
            //Getting the category set for the project
            CategorySet cat_set = Utilities.GetQUAVOVEXCategorySet(doc, app);

            //For the project parameters
            CategorySet cat_set_proj = doc.Application.Create.NewCategorySet();

            // Project-level parameters are bound only to Project Information, so they appear once
            // per model instead of on every element.
            cat_set_proj.Insert(doc.Settings.Categories.get_Item(BuiltInCategory.OST_ProjectInformation));


            //QUAVOVEX Parameters
            if (Application.m_RevitVersion == "2023" || Application.m_RevitVersion == "2024" || Application.m_RevitVersion == "2025" || Application.m_RevitVersion == "2026" || Application.m_RevitVersion == "2027") {
                // Definitions are created and bound only when the stored version is one of these
                // five. For any other value the method skips every step below and still returns
                // Succeeded.
                Definition doc_name = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefDocumentName, false);
                // A null definition stops the method at once, before anything has been bound to
                // the document. Definitions created by earlier calls in this run remain in the
                // shared parameter file, because that file is written outside any document
                // transaction.
                if (doc_name == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Doc Name\".";
                    return Result.Failed;
                }
                // Link parameters are created with UserModifiable true. Text parameters are
                // created with it false, which restricts editing them in the interface.
                Definition doc_name_link = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Url, kSharedParamsDefDocumentLink, true);
                if (doc_name_link == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Doc Link\".";
                    return Result.Failed;
                }
                // The manual link mirrors Doc Link, with a Url spec and user-modifiable. It is
                // bound under "all" and "manual" but not under any of the minimal sets.
                Definition manual_doc_name_link = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Url, kSharedParamsDefManualDocumentLink, true);
                if (manual_doc_name_link == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Manual Doc Link\".";
                    return Result.Failed;
                }
                // Tag and Manual Tag (next) are plain text type parameters. Tag is bound only
                // under "all", while Manual Tag is also bound under "manual".
                Definition tag_name = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefTag, false);
                if (tag_name == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Tag\".";
                    return Result.Failed;
                }
                Definition manual_tag_name = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefManualTag, false);
                if (manual_tag_name == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Manual Tag\".";
                    return Result.Failed;
                }
                Definition comp_type_id = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefComponentId, false);
                if (comp_type_id == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Component Type Id\".";
                    return Result.Failed;
                }
                // Classificationcode, together with Doc Link, Component Type Id and Date, makes up
                // the four type parameters bound by "min" and "mintype".
                Definition QUAVOVEX_classification = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefClassificationcode, false);
                if (QUAVOVEX_classification == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Classificationcode\".";
                    return Result.Failed;
                }
                // Measurement, Tender and Component Name are type parameters bound only under
                // "all" or by their exact name.
                Definition QUAVOVEX_Measurement = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefMeasurement, false);
                if (QUAVOVEX_Measurement == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Measurement\".";
                    return Result.Failed;
                }
                Definition QUAVOVEX_Tender = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefTender, false);
                if (QUAVOVEX_Tender == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Tender\".";
                    return Result.Failed;
                }
                Definition QUAVOVEX_ComponentName = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefComponentName, false);
                if (QUAVOVEX_ComponentName == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Component Name\".";
                    return Result.Failed;
                }
                // Project Id and Override are created in the same group as the element parameters.
                // Only the binding chosen later puts them on Project Information.
                Definition QUAVOVEX_ProjectId = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefProjectId, false);
                if (QUAVOVEX_ProjectId == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Project Id\".";
                    return Result.Failed;
                }
                Definition QUAVOVEX_Override = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefOverride, false);
                if (QUAVOVEX_Override == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Override\".";
                    return Result.Failed;
                }
                // Contract, Discipline and GWP are bound only under "all", so a "min" run leaves
                // them unbound even though their definitions are still created in the file.
                Definition QUAVOVEX_Contract = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefContract, false);
                if (QUAVOVEX_Contract == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Contract\".";
                    return Result.Failed;
                }
                Definition QUAVOVEX_Date = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefDate, false);
                if (QUAVOVEX_Date == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Date\".";
                    return Result.Failed;
                }
                // Structure uses the single-line text spec, while Structure Multi below uses the
                // multiline spec. Both are bound only under "all".
                Definition QUAVOVEX_Structure = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefStructure, false);
                if (QUAVOVEX_Structure == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Structure\".";
                    return Result.Failed;
                }
                // The multi-line variant uses the MultilineText spec but shares the rest of its
                // setup with QUAVOVEX Structure.
                Definition QUAVOVEX_Structure_Multi = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.MultilineText, kSharedParamsDefStructureMulti, false);
                if (QUAVOVEX_Structure_Multi == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Structure Multi\".";
                    return Result.Failed;
                }
                Definition QUAVOVEX_Discipline = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefDiscipline, false);
                if (QUAVOVEX_Discipline == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Discipline\".";
                    return Result.Failed;
                }
                Definition QUAVOVEX_GWP = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefGWP, false);
                if (QUAVOVEX_GWP == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX GWP\".";
                    return Result.Failed;
                }

                //QUAVOVEX Parameters Instance
                //Measure
                Definition QUAVOVEX_Measurement_Instance = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefInstanceMeasurement, false);
                // Instance definitions are created in the same group as the type ones. Whether a
                // definition becomes an instance parameter or a type parameter depends only on the
                // binding chosen for it below.
                if (QUAVOVEX_Measurement_Instance == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Instance Measurement\".";
                    return Result.Failed;
                }
                //Tag
                Definition tag_name_Instance = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefInstanceTag, false);
                if (tag_name_Instance == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Instance Tag\".";
                    return Result.Failed;
                }
                Definition manual_tag_name_Instance = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefInstanceManualTag, false);
                if (manual_tag_name_Instance == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Instance Manual Tag\".";
                    return Result.Failed;
                }
                Definition QUAVOVEX_Discipline_Instance = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefInstanceDiscipline, false);
                if (QUAVOVEX_Discipline_Instance == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Instance Discipline\".";
                    return Result.Failed;
                }
                Definition QUAVOVEX_Tender_Instance = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefInstanceTender, false);
                if (QUAVOVEX_Tender_Instance == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Instance Tender\".";
                    return Result.Failed;
                }
                // Instance Classificationcode is one of the four instance parameters bound under
                // "min" and "minins". The other three are Instance Doc Link, Instance Date and
                // Component Instance Id.
                Definition QUAVOVEX_classification_Instance = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefInstanceClassificationcode, false);
                if (QUAVOVEX_classification_Instance == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Instance Classificationcode\".";
                    return Result.Failed;
                }

                //Url
                Definition doc_name_Instance = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefInstanceDocumentName, false);
                // Unlike the link definitions, Instance Doc Name is text with UserModifiable
                // false, matching the type-level Doc Name.
                if (doc_name_Instance == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Instance Doc Name\".";
                    return Result.Failed;
                }
                Definition doc_name_link_instance = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Url, kSharedParamsDefInstanceDocumentLink, true);
                if (doc_name_link_instance == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Instance Doc Link\".";
                    return Result.Failed;
                }
                // The manual instance link uses the Url spec and is user-modifiable, like the
                // other link definitions.
                Definition manual_doc_name_link_instance = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Url, kSharedParamsDefInstanceManualDocumentLink, true);
                if (manual_doc_name_link_instance == null) {
                    // The message names the parameter in a different word order from its
                    // definition name, so a search for the message text will not find the
                    // constant.
                    message = "Error in creating shared parameter \"QUAVOVEX Manual Instance Doc Link\".";
                    return Result.Failed;
                }
                //Component
                Definition QUAVOVEX_ComponentName_Instance = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefInstanceComponentName, false);
                if (QUAVOVEX_ComponentName_Instance == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Instance Component Name\".";
                    return Result.Failed;
                }
                Definition QUAVOVEX_Date_Instance = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefInstanceDate, false);
                if (QUAVOVEX_Date_Instance == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Instance Date\".";
                    return Result.Failed;
                }
                Definition QUAVOVEX_Structure_Instance = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefInstanceStructure, false);
                if (QUAVOVEX_Structure_Instance == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Instance Structure\".";
                    return Result.Failed;
                }
                Definition QUAVOVEX_Structure_MultiInstance = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.MultilineText, kSharedParamsDefInstanceStructureMulti, false);
                if (QUAVOVEX_Structure_MultiInstance == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Instance Structure Multi\".";
                    return Result.Failed;
                }
                // The component instance id uses the same text spec as Component Type Id. It is
                // bound through the instance binding, so each element carries its own value
                // instead of sharing one per type.
                Definition comp_type_id_Instance = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefComponentInstanceId, false);
                if (comp_type_id_Instance == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Component Instance Id\".";
                    return Result.Failed;
                }
                Definition QUAVOVEX_Contract_Instance = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefInstanceContract, false);
                if (QUAVOVEX_Contract_Instance == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Instance Contract\".";
                    return Result.Failed;
                }
                Definition QUAVOVEX_GWP_Instance = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.String.Text, kSharedParamsDefInstanceGWP, false);
                if (QUAVOVEX_GWP_Instance == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Instance GWP\".";
                    return Result.Failed;
                }

                //Custom Instance
                Definition QUAVOVEX_Custom_Length_Instance = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.Length, kSharedParamsDefInstanceCustomLength, true);
                // Revit stores Length, Area and Volume values in its internal units (feet, square
                // feet and cubic feet) regardless of the project's display units. UserModifiable
                // true lets users type these values in.
                if(QUAVOVEX_Custom_Length_Instance == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Instance Custom Length\".";
                    return Result.Failed;
                }
                Definition QUAVOVEX_Custom_Area_Instance = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.Area, kSharedParamsDefInstanceCustomArea, true);
                if(QUAVOVEX_Custom_Area_Instance == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Instance Custom Area\".";
                    return Result.Failed;
                }
                Definition QUAVOVEX_Custom_Instance_Volume = GetOrCreateSharedParamsDefinition2023(shared_param_group, SpecTypeId.Volume, kSharedParamsDefInstanceCustomVolume, true);
                if (QUAVOVEX_Custom_Instance_Volume == null) {
                    message = "Error in creating shared parameter \"QUAVOVEX Instance Custom Volume\".";
                    return Result.Failed;
                }


                // All bindings go into one transaction. If it fails to start, nothing is bound and
                // the method still returns Succeeded.
                Transaction transaction_param = new Transaction(doc, "FennoNoAddParameters");
                // The name passed to Start labels the undo entry. Because of the status check, the
                // bindings are attempted only when the transaction actually opened.
                if (transaction_param.Start("FennoNoAddParameters") == TransactionStatus.Started) {
                    // Every Insert, the variation changes and Commit all run inside this try, so
                    // an exception anywhere before Commit reaches the rollback below.
                    try {
                        //Binding instance parameter Type
                        InstanceBinding v_binding = app.Create.NewInstanceBinding(cat_set);
                        //Binding type parameter Type
                        TypeBinding t_binding = app.Create.NewTypeBinding(cat_set);
                        //Binding project parameter Type
                        InstanceBinding p_binding = app.Create.NewInstanceBinding(cat_set_proj);

                        // Every parameter is placed under Identity Data in the properties palette.
                        ForgeTypeId gi_group = GroupTypeId.IdentityData;

                        //True if the option is one of the given sets or names the parameter itself
                        bool ShouldBind(Definition def, params string[] sets) {
                            // With option "MIN" and the sets "all" and "min", the second
                            // comparison matches ignoring case and returns true. With option
                            // "QUAVOVEX Tag", no set matches, and the final check is true only for
                            // the definition with exactly that name, so one parameter is bound. A
                            // null option matches no set and no name, so nothing is bound.
                            foreach (string set in sets) {
                                if (string.Equals(option, set, StringComparison.CurrentCultureIgnoreCase)) {
                                    return true;
                                }
                            }
                            // This comparison is ordinal and case-sensitive, unlike the set
                            // comparison above. A single-parameter option must therefore match the
                            // definition name exactly: "quavovex tag" binds nothing.
                            return option == def.Name;
                        }

                        //Binding for project parameters
                        //Project Id
                        if (ShouldBind(QUAVOVEX_ProjectId, "all", "min", "mintype", "minins"))
                            doc.ParameterBindings.Insert(QUAVOVEX_ProjectId, p_binding, gi_group);
                        //Override
                        if (ShouldBind(QUAVOVEX_Override, "all", "min", "mintype", "minins"))
                            doc.ParameterBindings.Insert(QUAVOVEX_Override, p_binding, gi_group);


                        //Type parameters
                        //Name
                        if (ShouldBind(doc_name, "all"))
                            doc.ParameterBindings.Insert(doc_name, t_binding, gi_group);
                        //QUAVOVEX info
                        if (ShouldBind(doc_name_link, "all", "min", "mintype"))
                            doc.ParameterBindings.Insert(doc_name_link, t_binding, gi_group);
                        // The "manual" option binds four definitions and nothing else: Manual Doc
                        // Link and Manual Tag as type parameters, plus their instance
                        // counterparts. Project Id and Override are not included.
                        if (ShouldBind(manual_doc_name_link, "all", "manual"))
                            doc.ParameterBindings.Insert(manual_doc_name_link, t_binding, gi_group);
                        if (ShouldBind(tag_name, "all"))
                            doc.ParameterBindings.Insert(tag_name, t_binding, gi_group);
                        if (ShouldBind(manual_tag_name, "all", "manual"))
                            doc.ParameterBindings.Insert(manual_tag_name, t_binding, gi_group);
                        // A "min" run binds ten definitions: Project Id and Override on Project
                        // Information, Doc Link, Component Type Id, Classificationcode and Date as
                        // type parameters, and their four instance counterparts. "mintype" drops
                        // the four instance ones and "minins" drops the four type ones, giving six
                        // each.
                        if (ShouldBind(comp_type_id, "all", "min", "mintype"))
                            doc.ParameterBindings.Insert(comp_type_id, t_binding, gi_group);
                        if (ShouldBind(QUAVOVEX_classification, "all", "min", "mintype"))
                            doc.ParameterBindings.Insert(QUAVOVEX_classification, t_binding, gi_group);
                        // "all" binds every definition this method creates except the three custom
                        // ones: 2 on Project Information, 16 type and 16 instance, 34 in total.
                        if (ShouldBind(QUAVOVEX_Measurement, "all"))
                            doc.ParameterBindings.Insert(QUAVOVEX_Measurement, t_binding, gi_group);
                        if (ShouldBind(QUAVOVEX_Tender, "all"))
                            doc.ParameterBindings.Insert(QUAVOVEX_Tender, t_binding, gi_group);
                        if (ShouldBind(QUAVOVEX_GWP, "all"))
                            doc.ParameterBindings.Insert(QUAVOVEX_GWP, t_binding, gi_group);
                        if (ShouldBind(QUAVOVEX_ComponentName, "all"))
                            doc.ParameterBindings.Insert(QUAVOVEX_ComponentName, t_binding, gi_group);
                        if (ShouldBind(QUAVOVEX_Date, "all", "min", "mintype"))
                            doc.ParameterBindings.Insert(QUAVOVEX_Date, t_binding, gi_group);
                        if (ShouldBind(QUAVOVEX_Structure, "all"))
                            doc.ParameterBindings.Insert(QUAVOVEX_Structure, t_binding, gi_group);
                        if (ShouldBind(QUAVOVEX_Structure_Multi, "all"))
                            doc.ParameterBindings.Insert(QUAVOVEX_Structure_Multi, t_binding, gi_group);

                        if (ShouldBind(QUAVOVEX_Discipline, "all"))
                            doc.ParameterBindings.Insert(QUAVOVEX_Discipline, t_binding, gi_group);
                        if (ShouldBind(QUAVOVEX_Contract, "all"))
                            doc.ParameterBindings.Insert(QUAVOVEX_Contract, t_binding, gi_group);

                        //Instances parameters
                        //Measure
                        if (ShouldBind(QUAVOVEX_Measurement_Instance, "all"))
                            doc.ParameterBindings.Insert(QUAVOVEX_Measurement_Instance, v_binding, gi_group);
                        //Tag
                        if (ShouldBind(tag_name_Instance, "all"))
                            doc.ParameterBindings.Insert(tag_name_Instance, v_binding, gi_group);
                        // The instance Manual Tag is also bound under "manual", matching its
                        // type-level counterpart.
                        if (ShouldBind(manual_tag_name_Instance, "all", "manual"))
                            doc.ParameterBindings.Insert(manual_tag_name_Instance, v_binding, gi_group);
                        if (ShouldBind(QUAVOVEX_Discipline_Instance, "all"))
                            doc.ParameterBindings.Insert(QUAVOVEX_Discipline_Instance, v_binding, gi_group);
                        if (ShouldBind(QUAVOVEX_Tender_Instance, "all"))
                            doc.ParameterBindings.Insert(QUAVOVEX_Tender_Instance, v_binding, gi_group);
                        if (ShouldBind(QUAVOVEX_GWP_Instance, "all"))
                            doc.ParameterBindings.Insert(QUAVOVEX_GWP_Instance, v_binding, gi_group);
                        // The instance binding uses cat_set, the same category set as the type
                        // binding. A parameter therefore appears on either the types or the
                        // instances of the same categories, depending on which binding it
                        // receives.
                        if (ShouldBind(QUAVOVEX_classification_Instance, "all", "min", "minins"))
                            doc.ParameterBindings.Insert(QUAVOVEX_classification_Instance, v_binding, gi_group);
                        //URL
                        if (ShouldBind(doc_name_Instance, "all"))
                            doc.ParameterBindings.Insert(doc_name_Instance, v_binding, gi_group);
                        if (ShouldBind(doc_name_link_instance, "all", "min", "minins"))
                            doc.ParameterBindings.Insert(doc_name_link_instance, v_binding, gi_group);
                        if (ShouldBind(manual_doc_name_link_instance, "all", "manual"))
                            doc.ParameterBindings.Insert(manual_doc_name_link_instance, v_binding, gi_group);
                        //Component
                        if (ShouldBind(QUAVOVEX_ComponentName_Instance, "all"))
                            doc.ParameterBindings.Insert(QUAVOVEX_ComponentName_Instance, v_binding, gi_group);
                        if (ShouldBind(QUAVOVEX_Date_Instance, "all", "min", "minins"))
                            doc.ParameterBindings.Insert(QUAVOVEX_Date_Instance, v_binding, gi_group);
                        if (ShouldBind(QUAVOVEX_Structure_Instance, "all"))
                            doc.ParameterBindings.Insert(QUAVOVEX_Structure_Instance, v_binding, gi_group);
                        if (ShouldBind(QUAVOVEX_Structure_MultiInstance, "all"))
                            doc.ParameterBindings.Insert(QUAVOVEX_Structure_MultiInstance, v_binding, gi_group);
                        if (ShouldBind(comp_type_id_Instance, "all", "min", "minins"))
                            doc.ParameterBindings.Insert(comp_type_id_Instance, v_binding, gi_group);
                        if (ShouldBind(QUAVOVEX_Contract_Instance, "all"))
                            doc.ParameterBindings.Insert(QUAVOVEX_Contract_Instance, v_binding, gi_group);

                        //Custom
                        if (ShouldBind(QUAVOVEX_Custom_Length_Instance, "custom"))
                            doc.ParameterBindings.Insert(QUAVOVEX_Custom_Length_Instance, v_binding, gi_group);
                        // "custom" binds exactly three definitions, Length, Area and Volume, all
                        // as instance parameters. No other set name includes them.
                        if (ShouldBind(QUAVOVEX_Custom_Area_Instance, "custom"))
                            doc.ParameterBindings.Insert(QUAVOVEX_Custom_Area_Instance, v_binding, gi_group);
                        if (ShouldBind(QUAVOVEX_Custom_Instance_Volume, "custom"))
                            doc.ParameterBindings.Insert(QUAVOVEX_Custom_Instance_Volume, v_binding, gi_group);


                        //Revert to the previous shared parameters file
                        app.SharedParametersFilename = spTemp;

                        //Allow instance parameters to vary between groups
                        Definition definition;
                        // Failures while allowing variation are swallowed on purpose, so the
                        // bindings above are still committed even if one definition rejects the
                        // change.
                        try {
                            // The iterator walks every binding in the document, not only the ones
                            // inserted in this run, so matching definitions bound by earlier runs
                            // are adjusted too.
                            DefinitionBindingMapIterator iterator = doc.ParameterBindings.ForwardIterator();
                            // Reset places the iterator before the first entry, so the first
                            // MoveNext lands on it.
                            iterator.Reset();
                            while (iterator.MoveNext()) {
                                // The key is the document's own definition for the binding, which
                                // is why the InternalDefinition test below can succeed.
                                definition = iterator.Key;

                                //Only for instance parameters (name starts with QUAVOVEX Instance)
                                if (definition.Name.Contains(kSharedParamsDefComponentInstanceId) || definition.Name.Contains("QUAVOVEX Instance")) {
                                    // Only document-side definitions carry VariesAcrossGroups, so
                                    // other definition kinds are passed over.
                                    if(definition is InternalDefinition internalDef) {
                                        // Definitions already allowed to vary are left untouched,
                                        // so a repeated run changes nothing for them.
                                        if (internalDef.VariesAcrossGroups == false) {
                                            // Custom Length is left fixed across groups, while
                                            // Custom Area and Custom Volume are allowed to vary.
                                            if(definition.Name != kSharedParamsDefInstanceCustomLength) {
                                                // "QUAVOVEX Instance Custom Area" contains the
                                                // substring and is not Custom Length, so it is set
                                                // to vary. "QUAVOVEX Instance Custom Length" passes
                                                // the substring test and is held back only by the
                                                // name check above. "QUAVOVEX Tag" fails the
                                                // substring test and stays as it is. This call needs
                                                // the open transaction.
                                                internalDef.SetAllowVaryBetweenGroups(doc, true);
                                            }
                                        }
                                    }
                                }
                            }
                        } catch (Exception) {
                        }

                        // Commit makes all inserts and variation changes a single undo step. Until
                        // this point none of them is saved in the model.
                        transaction_param.Commit();
                    }
                    catch (Exception ex) {
                        // Any exception while binding undoes every insert from this run, and the
                        // exception text becomes the command message.
                        transaction_param.RollBack();
                        // The exception text replaces any earlier message, and Revit shows it
                        // because Failed is returned.
                        message = ex.Message;
                        return Result.Failed;
                    }
                }
            }

            // Succeeded is also returned when the version string matched none of the five or the
            // transaction did not start. In either case no binding was made.
            return Result.Succeeded;
        }
        /// <summary>
        /// When the file is null, get_Item is skipped and the Create call throws. That exception is
        /// caught, so the method returns null instead of throwing.
        /// </summary>
        public static DefinitionGroup GetOrCreateSharedParamsGroup(DefinitionFile sharedParametersFile, string groupName) {
            //Get
            DefinitionGroup defGroup = sharedParametersFile?.Groups?.get_Item(groupName);
            //If not exist
            if (defGroup == null) {
                // Create runs only when the lookup returned null. A null file, or an error inside
                // Create, leaves defGroup null.
                try {
                    //Create
                    defGroup = sharedParametersFile.Groups.Create(groupName);
                } catch (Exception) {
                }
            }

            // The result is the existing group, the newly created group, or null. The caller
            // treats null as failure and reports it.
            return defGroup;
        }
        /// <summary>
        /// An existing definition is returned as it is, even if its spec or UserModifiable differs
        /// from the arguments. Only missing definitions are created with these settings.
        /// </summary>
        public static Definition GetOrCreateSharedParamsDefinition2023(DefinitionGroup defGroup, ForgeTypeId defType, string defName, bool usermodifiable) {
            // defGroup must not be null, which the caller guarantees by checking the group before
            // any definition call. The lookup is by name and searches only within this group.
            Definition def = defGroup.Definitions.get_Item(defName);

            // Only a name missing from this group reaches the creation path, so repeated runs
            // reuse the definitions already in the file.
            if (def == null) {
                // Any exception from Create is swallowed and def stays null. The caller turns that
                // null into a Failed result whose message names the parameter.
                try {
                    // The description is left empty, so no tooltip text is shown for these
                    // parameters.
                    ExternalDefinitionCreationOptions option = new ExternalDefinitionCreationOptions(defName, defType) {
                        Visible = true,
                        UserModifiable = usermodifiable,
                        Description = string.Empty
                    };

                    // Create throws if the name already exists under another group's GUID or the
                    // file is read-only. Such a failure returns null, and the caller then stops
                    // with a message.
                    def = defGroup.Definitions.Create(option);

                }  catch (Exception) {
                }
            }
            // Returns the found definition, the newly created one, or null.
            return def;
        }
    }
}
