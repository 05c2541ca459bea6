using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace DraveRio.RevitTools
{
    /// <summary>
    /// Narrows the instances found by Utilities.FindAllQUAVOVEXInstances to those of one type or
    /// one component.
    /// </summary>
    public static class CommandApplicationQuantityTakeoff
    {
        /// <summary>
        /// The instances found by the last GetInstanceQuantities call.
        /// </summary>
        public static List<Element> InstanceElements = new List<Element>();

        /// <summary>
        /// Keeps the instances whose type has the element id typeId, and those whose
        /// "QUAVOVEX Component Instance Id" is componentId. An empty argument matches nothing.
        /// </summary>
        public static void GetInstanceQuantities(string componentId, string typeId)
        {
            InstanceElements = Utilities.QUAVOVEXInstanceElements
                .Where(e => (typeId?.Length > 0 && e.GetTypeId().Value.ToString() == typeId)
                    || (componentId?.Length > 0 && e.LookupParameter("QUAVOVEX Component Instance Id")?.AsString() == componentId))
                .ToList();
        }
    }
}
