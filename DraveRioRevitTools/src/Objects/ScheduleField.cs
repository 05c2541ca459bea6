/*
 * Wraps a Revit schedule field so it can be listed by name: the internal constructor stores the
 * field, and Name and ToString call GetName on each access.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows.Forms;

namespace DraveRio.RevitTools.Objects

{
    public class ScheduleField
  
    {
    internal Autodesk.Revit.DB.ScheduleField InternalScheduleField { get;

    set;
  }
internal ScheduleField(Autodesk.Revit.DB.ScheduleField internalScheduleField)
{
    InternalScheduleField = internalScheduleField;
  }
public string Name 
{
get 
    { 
    return InternalScheduleField.GetName();
      }
  }
   
public override string ToString()
    {
    return Name;
      }
   }
}
