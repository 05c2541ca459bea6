using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RestService;
using Document = Autodesk.Revit.DB.Document;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DraveRio.RevitTools
{
    /// <summary>
    /// Reset command for the project document; family documents are left untouched and the command
    /// still reports success.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    class CommandApplicationResetComponent : IExternalCommand
    {
        //_____________________________
        private string valueToFind;
        private string TypeId;
        private static IEnumerable<Component> restcomponents;
        private Rest rest;
        private string NBSPID;

        /// <summary>
        /// The fields passed on to ResetComponent are filled for each selected element, with the
        /// saved key and the model's project id.
        /// </summary>
        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {

            // *** Build UI and get active elements ***

            Application.m_UIApp = commandData.Application;
            UIDocument uiDoc = commandData.Application.ActiveUIDocument;
            Document Doc = uiDoc.Document;

            //_____________________________

            if (Doc.IsFamilyDocument == false)
            {
                CommandApplicationAddParameter.GetNBSPID(Doc);
                CommandApplicationAddParameter.GetNBSO(Doc);
                NBSPID = Application.m_revit_nbspid;
                rest = new Rest(Utilities.GetSavedApiKey(), Application.BaseUrlDefault);
                rest.GetComponents(NBSPID);
                restcomponents = rest.components_v2.Components;
                foreach (ElementId id in uiDoc.Selection.GetElementIds())
                {
                    // A linked type is reset with its instances; otherwise the element's own
                    // instance id is reset, which the "CoustemType_" prefix asks for.
                    Element el = Doc.GetElement(id);
                    TypeId = el.GetTypeId().Value.ToString();
                    valueToFind = Doc.GetElement(el.GetTypeId())?.LookupParameter("QUAVOVEX Component Type Id")?.AsString();
                    if (string.IsNullOrEmpty(valueToFind))
                    {
                        TypeId = "CoustemType_" + TypeId;
                        valueToFind = el.LookupParameter("QUAVOVEX Component Instance Id")?.AsString() ?? "";
                    }
                    // Runs inside Execute, so ResetComponent reads the document through
                    // Application.m_UIApp, which is set above.
                    ResetComponent(valueToFind, TypeId, restcomponents, rest, NBSPID);
                }
            }
            return Autodesk.Revit.UI.Result.Succeeded;

        } //Main execute

        /// <summary>
        /// Clears the component data on one type and its placed instances, or only on instances
        /// whose instance id matches valueToFind. TypeId is either a plain element id or one
        /// prefixed with "CoustemType_", which marks an instance-only reset.
        /// </summary>
        internal static void ResetComponent(string valueToFind, string TypeId, IEnumerable<Component> restcomponents, Rest rest, string NBSPID)
        {

            Document Doc = Application.m_UIApp.ActiveUIDocument.Document;
            Autodesk.Revit.ApplicationServices.Application app = Application.m_UIApp.Application;

            string nbsoverwrite = Application.m_revit_nbsoverwrite;
            string nbsifc = Application.m_revit_nbsifc;

            // resetElementIds is local and starts empty on every call, so it only guards against
            // touching the same element twice within this one call.
            List<string> resetElementIds = new List<string>();

            using (Transaction transaction = new Transaction(Doc))
            {
                //All filteret types for the QUAVOVEX Tools as a Filter
                Utilities.SetAllowedQUAVOVEXCategories(Doc, app, out _, out List<ElementFilter> catFilters);

                ElementFilter filter = new LogicalOrFilter(catFilters);

                // FindAllQUAVOVEXInstances and GetInstanceQuantities run before the transaction starts,
                // so only reads happen here. InstanceElements is a static list that holds the
                // instances found for this type.
                Utilities.FindAllQUAVOVEXInstances(Doc, filter);

                CommandApplicationQuantityTakeoff.GetInstanceQuantities(valueToFind, TypeId);

                bool Run = false;

                transaction.Start("Reset QUAVOVEX Parameters");

                List<string> usedcomponentids = new List<string>();

                // GetComponents is called with an empty list of used ids; the response is read
                // through components_v2, and Meta supplies the server timestamp written into the
                // date fields below.
                rest.GetComponents(NBSPID, Application.m_selected_classification, usedcomponentids);

                //Get Meta data from pid
                string classificationsystem = rest != null ? rest.components_v2?.Project.Classification_system_name : null;
                Meta meta = rest.components_v2.Meta;

                bool isLinkedType = true;

                //Check what kind of typeid is comming from the table
                if (TypeId.StartsWith("CoustemType_"))
                {
                    //Removes the CoustomType_ from the Type ID
                    TypeId = TypeId.Remove(0, "CoustemType_".Length);
                    isLinkedType = false;
                }

                // After the prefix is removed, TypeId must be a whole number that fits in Int32,
                // or Convert.ToInt32 throws before any change is made. For example,
                // "CoustemType_1234" becomes 1234.
                //Get Id from comming Revit element
                ElementId ElementID = new ElementId((long)Convert.ToInt32(TypeId));

                //Get type from Id
                ElementType et = Doc.GetElement(ElementID) as ElementType;

                //If the type is known to the plugin
                if (isLinkedType == true) //bool
                {
                    //Check pid in element againts pid comming

                    string componentTypeId = null;
                    // The type is cleared only when its stored component type id equals
                    // valueToFind exactly. An empty or missing id never matches.
                    if (et.LookupParameter("QUAVOVEX Component Type Id")?.AsString() != null)
                    {
                        componentTypeId = et.LookupParameter("QUAVOVEX Component Type Id").AsString();
                    }
                    if (!string.IsNullOrEmpty(componentTypeId) && valueToFind.Length >= 1 && componentTypeId.Length >= 1)
                    {
                        if (componentTypeId == valueToFind)
                        {
                            //Doen't reset if the type has been reseted before
                            if (!resetElementIds.Contains(et.Id.Value.ToString()))
                            {
                                ResetParam("QUAVOVEX Component Type Id", et, "");
                                ResetParam("QUAVOVEX Tag", et, "");
                                ResetParam("QUAVOVEX Classificationcode", et, "");
                                ResetParam("QUAVOVEX Measurement", et, "");
                                ResetParam("QUAVOVEX Tender", et, "");
                                ResetParam("QUAVOVEX Component Name", et, "");
                                // The date field is stamped with the server timestamp rather than
                                // cleared, which records when the reset happened.
                                Utilities.WriteOnParam("QUAVOVEX Date", et, meta.Server_timestamp);
                                ResetParam("QUAVOVEX Structure", et, "");
                                ResetParam("QUAVOVEX Structure Multi", et, "");
                                ResetParam("QUAVOVEX Discipline", et, "");
                                ResetParam("QUAVOVEX Doc Name", et, "");
                                ResetParam("QUAVOVEX Doc Link", et, "");
                                ResetParam("QUAVOVEX Manual Doc Link", et, "");
                                ResetParam("QUAVOVEX Manual Tag", et, "");
                                ResetParam("QUAVOVEX Contract", et, "");
                                ResetParam("QUAVOVEX GWP", et, "");
                                if (nbsifc == "1")
                                {
                                    ResetParam("IfcExportAs[Type]", et, "");
                                }

                                // Extra fields are cleared by their Revit parameter name on the
                                // type. A null Extra_fields list throws past the try, which only
                                // surrounds the inner body.
                                foreach (Component k in restcomponents)
                                {
                                    if (k.Extra_fields.Count > 0)
                                    {
                                        foreach (Extra_Fields item in k.Extra_fields)
                                        {
                                            try
                                            {
                                                if (item.Revit_parameter?.Length > 0)
                                                {
                                                    ResetParam(item.Revit_parameter, et, "");
                                                }
                                            }
                                            catch (NullReferenceException) { }


                                        } //End Extra Fields for
                                    } //End Count > 0 if
                                } //End foreach 

                                // An odd override setting from 1 to 9 also clears the Keynote
                                // that linking wrote.
                                if (nbsoverwrite == "1" || nbsoverwrite == "3" || nbsoverwrite == "5" || nbsoverwrite == "7" || nbsoverwrite == "9")
                                {
                                    Utilities.WriteOnParam("Keynote", et, "");
                                }

                                // Override settings from 2 to 9 clear the type-level codes of
                                // every classification system whose name appears in the project's
                                // system name. The comparison ignores case, so "CCS" and "ccs"
                                // both match.
                                if (nbsoverwrite == "2" || nbsoverwrite == "3" || nbsoverwrite == "4" || nbsoverwrite == "5" || nbsoverwrite == "6" || nbsoverwrite == "7" || nbsoverwrite == "8" || nbsoverwrite == "9")
                                {
                                    if (classificationsystem.IndexOf("ccs", StringComparison.CurrentCultureIgnoreCase) >= 0)
                                    {
                                        Utilities.SetCCSTypeClear(et);
                                    }
                                    if (classificationsystem.IndexOf("bim7aa", StringComparison.CurrentCultureIgnoreCase) >= 0)
                                    {
                                        Utilities.SetBIM7AATypeClear(et);
                                    }
                                    if (classificationsystem.IndexOf("cci", StringComparison.CurrentCultureIgnoreCase) >= 0)
                                    {
                                        Utilities.SetCCITypeClear(et);
                                    }
                                    if (classificationsystem.IndexOf("bimtypecode", StringComparison.CurrentCultureIgnoreCase) >= 0)
                                    {
                                        Utilities.SetBIMTypeCodeClear(et);
                                    }
                                }

                                resetElementIds.Add(et.Id.Value.ToString());

                                //check if it has instance parameter
                                if (CommandApplicationQuantityTakeoff.InstanceElements.Count > 0)
                                {
                                    foreach (Autodesk.Revit.DB.Element ie in CommandApplicationQuantityTakeoff.InstanceElements)
                                    {
                                        ResetParam("QUAVOVEX Component Instance Id", ie, "");
                                        ResetParam("QUAVOVEX Instance Tag", ie, "");
                                        ResetParam("QUAVOVEX Instance Classificationcode", ie, "");
                                        ResetParam("QUAVOVEX Instance Measurement", ie, "");
                                        ResetParam("QUAVOVEX Instance Tender", ie, "");
                                        ResetParam("QUAVOVEX Instance Component Name", ie, "");
                                        Utilities.WriteOnParam("QUAVOVEX Instance Date", ie, meta.Server_timestamp);
                                        ResetParam("QUAVOVEX Instance Structure", ie, "");
                                        ResetParam("QUAVOVEX Instance Structure Multi", ie, "");
                                        ResetParam("QUAVOVEX Instance Discipline", ie, "");
                                        ResetParam("QUAVOVEX Instance Contract", ie, "");
                                        ResetParam("QUAVOVEX Instance Doc Name", ie, "");
                                        ResetParam("QUAVOVEX Instance Doc Link", ie, "");
                                        ResetParam("QUAVOVEX Instance Manual Doc Link", ie, "");
                                        ResetParam("QUAVOVEX Instance Manual Tag", ie, "");
                                        ResetParam("QUAVOVEX Instance GWP", ie, "");
                                        if (nbsifc == "1")
                                        {
                                            ResetParam("IfcExportAs", ie, "");
                                        }
                                        foreach (Component restcom in restcomponents)
                                        {
                                            if (restcom.Extra_fields.Count > 0)
                                            {
                                                foreach (Extra_Fields extraField in restcom.Extra_fields)
                                                {
                                                    try
                                                    {
                                                        if (extraField.Revit_parameter?.Length > 0)
                                                        {

                                                            ResetParam(extraField.Revit_parameter, ie, "");
                                                        }
                                                    }
                                                    catch (NullReferenceException) { }


                                                } //End extra fields foreach
                                            } //end extra field count check

                                        } //End foreach

                                        //CCS parameters to clear
                                        if (nbsoverwrite == "2" || nbsoverwrite == "3")
                                        {
                                            Utilities.SetCCSInstanceClear(ie);
                                        }

                                        //CCI parameters to clear
                                        if (nbsoverwrite == "6" || nbsoverwrite == "7")
                                        {
                                            Utilities.SetCCIInstanceClear(ie);
                                        }
                                    } //end internel foreach

                                } //End if there is
                                // Run becomes true only after a matching type was cleared.
                                // Otherwise the transaction is never committed, and disposing it
                                // discards the changes.
                                Run = true;

                            } //End resetElementIds Check
                        }//End ComponenetTypeId same Check

                    } //End empty QUAVOVEX Comp Type Id

                } //End If QUAVOVEX instance Id
                  //if type id is comming from a empty QUAVOVEX comp type
                if (isLinkedType == false)
                {
                    // For instance-only resets, the instances are gathered again with an empty
                    // type id, and each one is filtered by its own instance id.
                    CommandApplicationQuantityTakeoff.GetInstanceQuantities(valueToFind, "");
                    foreach (Autodesk.Revit.DB.Element ie in CommandApplicationQuantityTakeoff.InstanceElements)
                    {
                        string instanceid = null;
                        if (ie.LookupParameter("QUAVOVEX Component Instance Id")?.AsString() != null)
                        {
                            instanceid = ie.LookupParameter("QUAVOVEX Component Instance Id").AsString();
                        }
                        if (!string.IsNullOrEmpty(instanceid) && valueToFind.Length >= 1 && instanceid.Length >= 1)
                        {
                            if (instanceid == valueToFind)
                            {
                                //Doen't reset if the type has been reseted before
                                if (!resetElementIds.Contains(ie.Id.Value.ToString()))
                                {
                                    ResetParam("QUAVOVEX Component Instance Id", ie, "");
                                    ResetParam("QUAVOVEX Instance Tag", ie, "");
                                    ResetParam("QUAVOVEX Instance Classificationcode", ie, "");
                                    ResetParam("QUAVOVEX Instance Measurement", ie, "");
                                    ResetParam("QUAVOVEX Instance Tender", ie, "");
                                    ResetParam("QUAVOVEX Instance Component Name", ie, "");
                                    Utilities.WriteOnParam("QUAVOVEX Instance Date", ie, meta.Server_timestamp);
                                    ResetParam("QUAVOVEX Instance Structure", ie, "");
                                    ResetParam("QUAVOVEX Instance Structure Multi", ie, "");
                                    ResetParam("QUAVOVEX Instance Discipline", ie, "");
                                    ResetParam("QUAVOVEX Instance Doc Name", ie, "");
                                    ResetParam("QUAVOVEX Instance Doc Link", ie, "");
                                    ResetParam("QUAVOVEX Instance Contract", ie, "");
                                    ResetParam("QUAVOVEX Instance GWP", ie, "");
                                    if (nbsifc == "1")
                                    {
                                        ResetParam("IfcExportAs", ie, "");
                                    }
                                    //RESET
                                    foreach (Component g in restcomponents)
                                    {
                                        if (g.Extra_fields.Count > 0)
                                        {
                                            foreach (Extra_Fields item in g.Extra_fields)
                                            {
                                                try
                                                {
                                                    if (item.Revit_parameter?.Length > 0)
                                                    {
                                                        ResetParam(item.Revit_parameter, ie, "");
                                                    }
                                                }
                                                catch (NullReferenceException) { }

                                            } //End foreach
                                        } //End if Count > 0
                                    } //End foreach
                                      //CCS parameters to clear

                                    if (nbsoverwrite == "2" || nbsoverwrite == "3")
                                    {
                                        Utilities.SetCCSInstanceClear(ie);
                                    }
                                    //CCI parameters to clear
                                    if (nbsoverwrite == "6" || nbsoverwrite == "7")
                                    {
                                        Utilities.SetCCIInstanceClear(ie);
                                    }

                                    resetElementIds.Add(ie.Id.Value.ToString());

                                } //End resetElementIds check
                            } //End if id is same		
                        } //End empty instance id check
                    }//End foreach								
                    // Setting Run here commits even when no instance matched, which records an
                    // empty transaction.
                    Run = true;

                } // End if(isLinkedType = false)  ny type - unknow


                if (Run)
                {
                    _ = transaction.Commit();
                }
            } //End transaction

        } //End Update Functions

        /// <summary>
        /// Clears the component data on the single element whose id is given in elId. elId must
        /// parse as an Int32.
        /// </summary>
        internal static void ResetInstanceComponent(string elId, IEnumerable<Component> restcomponents, Rest rest, string NBSPID)
        {

            string nbsifc = Application.m_revit_nbsifc;

            List<string> usedcomponentids = new List<string>();
            // The component list is fetched before the transaction starts, so a failed request
            // leaves the document untouched.
            rest.GetComponents(NBSPID, Application.m_selected_classification, usedcomponentids);

            //Get Meta data from pid
            Meta meta = rest.components_v2.Meta;

            List<string> resetElementIds = new List<string>();

            using (Transaction transaction = new Transaction(Application.m_UIApp.ActiveUIDocument.Document))
            {
                bool Run = false;
                transaction.Start("Reset QUAVOVEX Parameters");

                //Get Id from comming Revit element
                ElementId ElementID = new ElementId((long)Convert.ToInt32(elId));
                Autodesk.Revit.DB.Element ie = Application.m_UIApp.ActiveUIDocument.Document.GetElement(ElementID);

                string instanceid = null;
                if (ie.LookupParameter("QUAVOVEX Component Instance Id")?.AsString() != null)
                {
                    instanceid = ie.LookupParameter("QUAVOVEX Component Instance Id").AsString();
                }
                // Any element with a non-empty instance id is cleared; nothing is compared against
                // a wanted value.
                if (!string.IsNullOrEmpty(instanceid) && instanceid.Length >= 1)
                {
                    //Doen't reset if the type has been reseted before
                    if (!resetElementIds.Contains(ie.Id.Value.ToString()))
                    {
                        ResetParam("QUAVOVEX Component Instance Id", ie, "");
                        ResetParam("QUAVOVEX Instance Tag", ie, "");
                        ResetParam("QUAVOVEX Instance Classificationcode", ie, "");
                        ResetParam("QUAVOVEX Instance Measurement", ie, "");
                        ResetParam("QUAVOVEX Instance Tender", ie, "");
                        ResetParam("QUAVOVEX Instance Component Name", ie, "");
                        Utilities.WriteOnParam("QUAVOVEX Instance Date", ie, meta.Server_timestamp);
                        ResetParam("QUAVOVEX Instance Structure", ie, "");
                        ResetParam("QUAVOVEX Instance Structure Multi", ie, "");
                        ResetParam("QUAVOVEX Instance Discipline", ie, "");
                        ResetParam("QUAVOVEX Instance Doc Name", ie, "");
                        ResetParam("QUAVOVEX Instance Doc Link", ie, "");
                        ResetParam("QUAVOVEX Instance Contract", ie, "");
                        ResetParam("QUAVOVEX Instance GWP", ie, "");
                        if (nbsifc == "1")
                        {
                            ResetParam("IfcExportAs", ie, "");
                        }
                        //RESET
                        foreach (Component g in restcomponents)
                        {
                            if (g.Extra_fields.Count > 0)
                            {
                                foreach (Extra_Fields item in g.Extra_fields)
                                {
                                    try
                                    {
                                        if (item.Revit_parameter?.Length > 0)
                                        {
                                            ResetParam(item.Revit_parameter, ie, "");
                                        }
                                    }
                                    catch (NullReferenceException) { }


                                } //End foreach

                            }//End if Count > 0
                        } //End foreach

                        resetElementIds.Add(ie.Id.Value.ToString());

                    } //End resetElementIds check
                } //End empty instance id check

                // Run is always true here, so the transaction always commits, even when nothing
                // was cleared.
                Run = true;

                if (Run)
                {
                    _ = transaction.Commit();
                }
            } //End transaction

        }//End ResetInstanceComponent

        //The resets custom
        private static void ResetParam(string paramName, Autodesk.Revit.DB.Element e, string value)
        {
            //Get parameter from a name also declared
            IList<Parameter> propValues = e.GetParameters(paramName);

            //If it has a value in it
            if (propValues.Count != 0)
            {
                //gets the parameter value
                Parameter propValue = propValues.FirstOrDefault();

                //if parameter is read only
                if (propValue.IsReadOnly)
                {
                    // not set this parameter
                }
                else
                {
                    //Sets the value if it isn't ReadOnly
                    _ = propValue.Set(value);
                }
            }
        }
    }
}
