/*
 * Handles a Revit command that walks the ribbon's tabs and makes the first tab whose Id matches
 * "ProdLib", ignoring case, the active one. It returns success even when no tab matches.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Autodesk.Windows;
using DraveRio.RevitTools;


namespace DraveRio.RevitTools
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    class CommandApplicationActivateProdLib : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData,
            ref string message,
            ElementSet elements)
        {
            RibbonControl ribbonControl = ComponentManager.Ribbon;
            foreach (var ribbonTab in ribbonControl.Tabs)
            {
                // The loop breaks at the first match, so a later tab with the same Id is left
                // unchanged.
                if (ribbonTab.Id.Equals("ProdLib", System.StringComparison.InvariantCultureIgnoreCase)) { ribbonTab.IsActive = true; break; }
            }
            return Result.Succeeded;
        }


    }
}
