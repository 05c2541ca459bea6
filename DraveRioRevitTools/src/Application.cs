/*
 * Builds the add-in's ribbon at Revit start-up and keeps the settings that the commands share.
 * OnStartup records the running Revit version and the path of the ribbon assembly, then creates
 * one tab with six panels and fills four of them with buttons. Each button is made by Button and
 * points at a command class in that ribbon assembly. Last, it runs the update check if auto-update
 * is on. The static fields hold shared state: CommandApplicationAddParameter copies the model's
 * stored settings into them and writes them back, the update command reads them, and the
 * classification fields hold parameter names.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using System;
using System.Drawing;

namespace DraveRio.RevitTools
{
    /// <summary>
    /// The add-in itself, handed OnStartup and OnShutdown by ExtranalRibbon.Application. Its static
    /// fields are the settings the commands share. Every command loads this assembly afresh, so each
    /// field holds a usable value from its initialiser without OnStartup having run in that copy.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class Application : IExternalApplication
    {
        /// <summary>
        /// Used both to create the tab and to place every panel on it, so all panels land on this
        /// one tab.
        /// </summary>
        public const string TabName = "QUAVOVEX Nordic";

        /// <summary>
        /// Each command's Execute sets this before other work, and the updater helpers read
        /// ActiveAddInId from it, so it stays null until a command has run.
        /// </summary>
        public static UIApplication m_UIApp;

        // A path in the add-in folder; its folder holds Resources\ (logs, the shared parameter file)
        public static string AppPath = Utilities.GetAppPath();

        // The web service; the machine's QUAVOVEX_BASE_URL setting points it elsewhere
        public static string BaseUrlDefault = Environment.GetEnvironmentVariable("QUAVOVEX_BASE_URL") ?? "https://portal.example/";

        public static bool? hasranupdate;
        /// <summary>
        /// When true, the update command syncs an unsaved model under its title instead of refusing
        /// it.
        /// </summary>
        public static bool IsDebugMode = false;

        // The Revit API version this build is made for; OnStartup takes the running one
        public static string m_RevitVersion = "2024";
        /// <summary>
        /// The update command treats a call as an automatic run only when its message equals this
        /// text, its command data is null and its element set is not empty.
        /// </summary>
        public static readonly string m_revit_autoruntext = "QUAVOVEX_autorun";

        //Project settings, read from and written to the model by CommandApplicationAddParameter
        public static string m_revit_nbspid = string.Empty;
        public static string m_revit_pid = string.Empty;
        public static string m_revit_puniqueId = string.Empty;
        /// <summary>
        /// The override code as text, parsed by GetNBSO. For example "5" gives Keynote true (5 % 2
        /// == 1) and BIM7AA true (5 / 2 == 2).
        /// </summary>
        public static string m_revit_nbsoverwrite = string.Empty;
        /// <summary>
        /// Replaced with a new object on every GetNBSO call, so it only matches the code after that
        /// call.
        /// </summary>
        public static Objects.QUAVOVEXOverwriteobj m_revit_nbsoverwriteobj = new Objects.QUAVOVEXOverwriteobj();
        public static string m_revit_nbssyncschedules = string.Empty;
        public static string m_revit_nbssyncschedulesdate = string.Empty;
        public static string m_revit_nbssyncrooms = string.Empty;
        public static string m_revit_nbssyncareas = string.Empty;
        public static string m_revit_nbsdesignoptions = string.Empty;
        /// <summary>
        /// A view element id kept as text. During an update, a value shorter than three characters
        /// means that no view limits the sync.
        /// </summary>
        public static string m_revit_quavovex3dview = string.Empty;
        /// <summary>
        /// Only "1" renames types while the update sets type parameters.
        /// </summary>
        public static string m_revit_nbsrename = string.Empty;
        /// <summary>
        /// The template that GenerateTypeName splits on brackets. It must not be empty when
        /// renaming is on, because its first character is read without a check.
        /// </summary>
        public static string m_revit_nbsrenamefinalname = string.Empty;
        /// <summary>
        /// "1" makes the update write IfcExportAs on instances and IfcExportAs[Type] on types.
        /// </summary>
        public static string m_revit_nbsifc = string.Empty;
        /// <summary>
        /// "" and "0" link both types and instances, "1" links only types and "2" only instances.
        /// </summary>
        public static string m_revit_nbslinktype = string.Empty;
        /// <summary>
        /// Set to the server timestamp after a committed update, or to "dirty" after a rollback.
        /// The next update reads "dirty", in any case, as no valid date.
        /// </summary>
        public static string m_revit_nbssyncmodeldate = string.Empty;
        public static string m_selected_classification = string.Empty;
        /// <summary>
        /// Set by IsUpdaterRegistered and by RegisterUpdater.
        /// </summary>
        public static bool m_revit_nbsreset_IsUpdaterRegistered;

        //Classification parameters written by Utilities when the model has them
        public static string m_BIM7AATypeCode = "BIM7AATypeCode";
        public static string m_BIM7AATypeDescription = "BIM7AATypeDescription";
        public static string m_BIM7AATypeNumber = "BIM7AATypeNumber";
        public static string m_BIM7AATypeComments = "BIM7AATypeComments";
        public static string m_BIM7AATypeID = "BIM7AATypeID";
        public static string m_BIM7AATypeName = "BIM7AATypeName";
        public static string m_BIMTypeCode = "BIMTypeCode";
        public static string m_BIMTypeCode_Description = "BIMTypeCode_Description";
        public static string m_BIMTypeNumber = "BIMTypeNumber";
        public static string m_BIMTypeID = "BIMTypeID";
        public static string m_BIMTypeID_Description = "BIMTypeID_Description";
        public static string m_BIMTypeName = "BIMTypeName";
        public static string m_ccstypeid = "CCSTypeID";
        public static string m_ccstypename = "CCSTypeName";
        public static string m_ccstopnode = "CCSTopNode";
        public static string m_ccsclasscode = "CCSClassCode";
        public static string m_ccsclassname = "CCSClassName";
        /// <summary>
        /// The parameter named here is cleared, along with the CCI single-level id, when the
        /// resetter strips the ids from a copied element.
        /// </summary>
        public static string m_ccssinglelevelid = "CCSSingleLevelID";
        public static string m_ccstypeid_type = "CCSTypeID_Type";
        public static string m_ccstypename_type = "CCSTypeName_Type";
        public static string m_ccstopnode_type = "CCSTopNode_Type";
        public static string m_ccsclasscode_type = "CCSClassCode_Type";
        public static string m_ccsclassname_type = "CCSClassName_Type";
        public static string m_ccitypeid = "CCITypeID";
        public static string m_ccitypename = "CCITypeName";
        public static string m_ccitopnode = "CCITopNode";
        public static string m_cciclasscode = "CCIClassCode";
        public static string m_cciclassname = "CCIClassName";
        public static string m_ccisinglelevelid = "CCISingleLevelID";
        public static string m_ccitypeid_type = "CCITypeID_Type";
        public static string m_ccitypename_type = "CCITypeName_Type";
        public static string m_ccitopnode_type = "CCITopNode_Type";
        public static string m_cciclasscode_type = "CCIClassCode_Type";
        public static string m_cciclassname_type = "CCIClassName_Type";

        /// <summary>
        /// Must be set before Button runs, because every PushButtonData takes its assembly path
        /// from here.
        /// </summary>
        private string ribbonDll;

        public Result OnStartup(UIControlledApplication application)
        {
            // Replaces the build default with the running version, for example "2024", which is
            // then passed to the update check.
            m_RevitVersion = application.ControlledApplication.VersionNumber;
            // The buttons run the small command classes of DraveRioRevitToolsRibbon, which hand
            // over to the commands of this assembly
            ribbonDll = AssembliesTools.GetAssemblyFolder() + "\\DraveRioRevitToolsRibbon.dll";

            // The tab must exist before any panel names it.
            application.CreateRibbonTab(TabName);
            // Panels appear on the tab in the order they are created.
            RibbonPanel sync = application.CreateRibbonPanel(TabName, "Sync");
            RibbonPanel connect = application.CreateRibbonPanel(TabName, "Connect Elements");
            RibbonPanel importExport = application.CreateRibbonPanel(TabName, "Import/Export");
            application.CreateRibbonPanel(TabName, "Add Filters");
            application.CreateRibbonPanel(TabName, "Connect ElementsModify");
            RibbonPanel more = application.CreateRibbonPanel(TabName, "More");

            sync.AddItem(Button("ButtonNameUpdateElements", "Update\nElements", "CommandUpdateElements", Properties.Resources.SyncNow32x32, Properties.Resources.SyncNow16x16, "Updates the linked elements from QUAVOVEX Nordic"));

            connect.AddItem(Button("ButtonNameLinkSelectedElement", "Link Selected\nElement", "CommandLinkSelectedElement", Properties.Resources.LinkSelectedElement_32x32, Properties.Resources.LinkSelectedElement_16x16, "Links the selected elements to a component"));
            connect.AddItem(Button("ButtonNameLinkSelectedDetailItems", "Link Detail\nItems", "CommandLinkSelectedDetailItems", Properties.Resources.LinkElements_32x32, Properties.Resources.LinkElements_16x16, "Links the selected detail items to a component"));
            connect.AddItem(Button("ButtonNameResetComponent", "Reset\nComponent", "CommandResetComponent", Properties.Resources.Undo, Properties.Resources.Undo, "Removes the link of the selected elements"));
            connect.AddItem(Button("ButtonNameLinkToDocuments", "Link to\nDocuments", "CommandLinkToDocuments", Properties.Resources.LinkToDocuments32x32, Properties.Resources.LinkToDocuments16x16, "Links the selected elements to paragraphs or tags of a document"));

            importExport.AddItem(Button("ButtonNameReloadKeynote", "Reload\nKeynote", "CommandReloadKeynote", Properties.Resources.ReloadKeynote_32x32, Properties.Resources.ReloadKeynote_16x16, "Loads the project's keynotes from QUAVOVEX Nordic"));

            more.AddItem(Button("ButtonNameProjectLink", "Project\nLink", "CommandProjectLink", Properties.Resources.DraveRio_logo_32x32, Properties.Resources.DraveRio_logo_16x16, "Opens the project in QUAVOVEX Nordic"));
            // AddItem returns a RibbonItem, so it is cast to reach AddPushButton. The images set
            // here belong to the pull-down itself.
            PulldownButton secondarySettings = (PulldownButton)more.AddItem(new PulldownButtonData("SecondarySettings", "Settings")
            {
                LargeImage = Properties.Resources.Settings32x32,
                Image = Properties.Resources.Settings16x16
            });
            secondarySettings.AddPushButton(Button("ButtonNameSettings", "Settings", "CommandSettings", Properties.Resources.Settings32x32, Properties.Resources.Settings16x16, "QUAVOVEX Nordic settings of this model"));
            secondarySettings.AddPushButton(Button("ButtonNameSettingsManageParameters", "Manage Parameters", "CommandSettingsManageParameters", Properties.Resources.table32x32, Properties.Resources.table16x16, "Adds, removes and links the QUAVOVEX Nordic parameters"));
            // Runs the same command as the pull-down's first item, under a different button name.
            more.AddItem(Button("ButtonNameMainSettings", "Settings", "CommandSettings", Properties.Resources.Settings32x32, Properties.Resources.Settings16x16, "QUAVOVEX Nordic settings of this model"));
            more.AddItem(Button("ButtonNameAddSharedParameters", "Add Shared\nParameters", "CommandAddSharedParameter", Properties.Resources.puzzle32x32, Properties.Resources.puzzle16x16, "Adds the QUAVOVEX Nordic parameters to the model"));
            more.AddItem(Button("ButtonNameActivateProdLib", "ProdLib", "CommandActivateProdLib", Properties.Resources.ProdLib_32, Properties.Resources.ProdLib_16, "Shows the ProdLib tab"));
            more.AddItem(Button("ButtonNameSupport", "Support", "CommandSupport", Properties.Resources.help32x32, Properties.Resources.help16x16, "Opens the support site"));
            more.AddItem(Button("ButtonNameAbout", "About", "CommandAbout", Properties.Resources.About32x32, Properties.Resources.About16x16, "About QUAVOVEX Nordic"));

            // The update check, once per session; silent: it speaks only when the service has a newer version
            if (Utilities.AutoUpdate.IsAutoUpdateEnabled())
            {
                Utilities.AutoUpdate.CheckUpdate(m_RevitVersion, true);
            }

            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }

        /// <summary>
        /// Every button is bound to ribbonDll, so it only works after OnStartup has set that path.
        /// </summary>
        private PushButtonData Button(string name, string text, string command, Bitmap largeImage, Bitmap image, string toolTip)
        {
            // The class name is this namespace prefix plus the command. For example "CommandAbout"
            // becomes "DraveRio.RevitTools.ExtranalRibbon.CommandAbout", which Revit looks up in
            // the ribbon assembly when the button is pressed.
            return new PushButtonData(name, text, ribbonDll, "DraveRio.RevitTools.ExtranalRibbon." + command)
            {
                LargeImage = largeImage,
                Image = image,
                ToolTip = toolTip
            };
        }
    }
}
