/*
 * Revit external commands bound to the ribbon. Each Execute passes the command data, the element
 * set and a command-name string to Utilities.Invoke, and returns its Result unchanged.
 * TransactionMode.Manual means Revit opens no transaction around the call, so any model change
 * must run in a transaction that the invoked code starts. message is not passed on, so these
 * wrappers never set Revit's failure text.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace DraveRio.RevitTools.ExtranalRibbon
{
    // The ribbon's buttons point at these classes; each hands its run to the command of the same
    // name in DraveRioRevitTools.dll through Utilities.Invoke.

    [Transaction(TransactionMode.Manual)]
    public class CommandSupport : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // The string is the target's name and must match it exactly; the wrapper's own class
            // name plays no part.
            return Utilities.Invoke(commandData, elements, "CommandApplicationSupport");
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class CommandActivateProdLib : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Utilities.Invoke(commandData, elements, "CommandApplicationActivateProdLib");
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class CommandAbout : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Utilities.Invoke(commandData, elements, "CommandApplicationAbout");
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class CommandProjectLink : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Every wrapper repeats this pattern, so a new ribbon button needs a class like these
            // plus a target whose name equals its string.
            return Utilities.Invoke(commandData, elements, "CommandApplicationProjectLink");
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class CommandAddSharedParameter : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Utilities.Invoke(commandData, elements, "CommandApplicationAddSharedParameter");
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class CommandSettings : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // CommandSettings and CommandSettingsManageParameters differ only by a suffix, yet
            // each reaches a separate target through its full string.
            return Utilities.Invoke(commandData, elements, "CommandApplicationSettings");
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class CommandSettingsManageParameters : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Utilities.Invoke(commandData, elements, "CommandApplicationSettingsManageParameters");
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class CommandReloadKeynote : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Here the target name lacks "Reload", so this wrapper and its target cannot be
            // matched by name alone.
            return Utilities.Invoke(commandData, elements, "CommandApplicationKeynote");
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class CommandLinkToDocuments : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Utilities.Invoke(commandData, elements, "CommandApplicationLinkToDocuments");
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class CommandLinkSelectedElement : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Names CommandApplicationLinkSelectedElement, the class whose rest data and selection
            // lists LinkSelectedElementDisplayV3 reads.
            return Utilities.Invoke(commandData, elements, "CommandApplicationLinkSelectedElement");
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class CommandLinkSelectedDetailItems : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // The string is spelled "DetailItmes" and must keep the target's spelling, whatever
            // this class is called.
            return Utilities.Invoke(commandData, elements, "CommandApplicationLinkSelectedDetailItmes");
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class CommandResetComponent : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Each wrapper makes one call and keeps no state of its own between runs.
            return Utilities.Invoke(commandData, elements, "CommandApplicationResetComponent");
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class CommandUpdateElements : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // The "nn" is part of the target name as given and must match it.
            return Utilities.Invoke(commandData, elements, "CommandApplicationnUpdateElements");
        }
    }
}
