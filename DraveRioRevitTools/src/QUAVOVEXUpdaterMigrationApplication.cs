/*
 * At Revit startup, passes this add-in's active id to CommandApplicationClearParameter's legacy
 * updater bridge registration, logging any exception instead of failing; shutdown does nothing.
 */
using Autodesk.Revit.UI;
using System;

namespace DraveRio.RevitTools
{
    public class QUAVOVEXUpdaterMigrationApplication : IExternalApplication
    {
        public Result OnStartup(UIControlledApplication application)
        {
            try
            {
                var addInId = application.ControlledApplication.ActiveAddInId;
                CommandApplicationClearParameter.RegisterActiveLegacyUpdaterCompatibilityBridge(addInId);
            }
            catch (Exception ex)
            {
                // The exception is swallowed after logging only its message, so OnStartup still
                // returns Succeeded and Revit keeps loading the add-in.
                Utilities.SaveToLog($"Error starting legacy QUAVOVEXUpdater compatibility bridge: {ex.Message}");
            }

            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }
    }
}
