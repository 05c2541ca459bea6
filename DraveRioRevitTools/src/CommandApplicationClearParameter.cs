using System;
using Autodesk.Revit.DB;

namespace DraveRio.RevitTools
{
    /// <summary>
    /// The updater "QUAVOVEX_Parameter_Resetter": an element added as a copy of a linked element
    /// loses its QUAVOVEX ids, after a question when the dialog setting PromtOnDuplicate is on.
    /// </summary>
    public static class CommandApplicationClearParameter
    {
        static readonly Guid ResetterGuid = new Guid("3f7c2b1e-5d4a-4c8e-9b6f-2a1d0e7c9b54");

        /// <summary>
        /// Sets Application.m_revit_nbsreset_IsUpdaterRegistered for the active add-in.
        /// </summary>
        public static void IsUpdaterRegistered()
        {
            Application.m_revit_nbsreset_IsUpdaterRegistered = UpdaterRegistry.IsUpdaterRegistered(new UpdaterId(Application.m_UIApp.ActiveAddInId, ResetterGuid));
        }

        public static void RegisterUpdater()
        {
            UpdaterRegistry.RegisterUpdater(new QUAVOVEXParameterResetter(Application.m_UIApp.ActiveAddInId), true);
            Application.m_revit_nbsreset_IsUpdaterRegistered = true;
        }

        /// <summary>
        /// The resetter runs when an element that is no type is added.
        /// </summary>
        public static void Addtrigger()
        {
            UpdaterRegistry.AddTrigger(new UpdaterId(Application.m_UIApp.ActiveAddInId, ResetterGuid), new ElementIsElementTypeFilter(true), Element.GetChangeTypeElementAddition());
        }

        /// <summary>
        /// Registers the resetter for the add-in that is active at start, so models that recorded
        /// it find it loaded.
        /// </summary>
        public static void RegisterActiveLegacyUpdaterCompatibilityBridge(AddInId addInId)
        {
            UpdaterId id = new UpdaterId(addInId, ResetterGuid);
            if (!UpdaterRegistry.IsUpdaterRegistered(id))
            {
                UpdaterRegistry.RegisterUpdater(new QUAVOVEXParameterResetter(addInId), true);
                UpdaterRegistry.AddTrigger(id, new ElementIsElementTypeFilter(true), Element.GetChangeTypeElementAddition());
            }
        }

        private class QUAVOVEXParameterResetter : IUpdater
        {
            private readonly UpdaterId updaterId;

            public QUAVOVEXParameterResetter(AddInId addInId)
            {
                updaterId = new UpdaterId(addInId, ResetterGuid);
            }

            public void Execute(UpdaterData data)
            {
                Document doc = data.GetDocument();
                foreach (ElementId id in data.GetAddedElementIds())
                {
                    Element element = doc.GetElement(id);
                    // A new element has no component id; one that has it is a copy of a linked element
                    if (string.IsNullOrEmpty(element?.LookupParameter("QUAVOVEX Component Instance Id")?.AsString()))
                    {
                        continue;
                    }
                    if (Utilities.GetSavedDialogSettings("PromtOnDuplicate").ToLower() != false.ToString().ToLower())
                    {
                        System.Windows.MessageBoxResult answer = System.Windows.MessageBox.Show("The copied element \"" + element.Name + "\" is linked to a QUAVOVEX Nordic component.\nDo you want to clear its QUAVOVEX ids?", "QUAVOVEX Nordic", System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question);
                        if (answer != System.Windows.MessageBoxResult.Yes)
                        {
                            continue;
                        }
                    }
                    Utilities.WriteOnParam("QUAVOVEX Component Instance Id", element, "");
                    Utilities.WriteOnParam(Application.m_ccssinglelevelid, element, "");
                    Utilities.WriteOnParam(Application.m_ccisinglelevelid, element, "");
                }
            }

            public UpdaterId GetUpdaterId()
            {
                return updaterId;
            }

            public ChangePriority GetChangePriority()
            {
                return ChangePriority.FloorsRoofsStructuralWalls;
            }

            public string GetUpdaterName()
            {
                return "QUAVOVEX_Parameter_Resetter";
            }

            public string GetAdditionalInformation()
            {
                return "Clears the QUAVOVEX ids of copied elements";
            }
        }
    }
}
