/*
 * Plain property bags that RestCall hands back to Rest: components with their extra fields,
 * measurements and classification trees, projects in two shapes, documents and paragraphs, Revit
 * instance and type records, model job status, and version info. None of the types has behavior;
 * they only nest one another. For example, Components_v2 wraps a component list with a Project_v2
 * and a Meta, and ModelRevitJobStatus wraps job, model and category data. Timestamps are strings
 * and most ids are strings too, but some ids and flags are ints, so values must be converted
 * before comparing them across types.
 */
using RestService.Data;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace RestService
{

    /// <summary>
    /// Central record shared by the component lists, the trees and ModelData. Nearly every scalar
    /// is a string, including ids, Tenderlist_order and Measurement_amount, so numeric use needs
    /// parsing. Measurement, Subject and Contract nest their own typed objects.
    /// </summary>
    public class Component
    {
        public string Id { get; set; }
        public string Active { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string User_id { get; set; }
        public string Company_id { get; set; }
        public string Project_id { get; set; }
        public string Lasteditor_id { get; set; }
        public string Classificationcode { get; set; }
        public string Classificationserial { get; set; }
        public string Discipline_id { get; set; }
        public string Measure_id { get; set; }
        public string Revit_id { get; set; }
        public string Document_id { get; set; }
        public string Tender_id { get; set; }
        public string Tenderlist_order { get; set; }
        public string Created_at { get; set; }
        public string Updated_at { get; set; }
        public string Deleted_at { get; set; }
        public string Structure { get; set; }
        public string Doc_title { get; set; }
        public string Tender_title { get; set; }
        public string Template_id { get; set; }
        public string Measurement_amount { get; set; }
        public string Measurement_updated_at { get; set; }
        public string Classificationname { get; set; }
        public string Revit_IFC { get; set; }
        public string Measure_name { get; set; }
        public string Discipline_name { get; set; }
        public string Tenderlist_name { get; set; }
        /// <summary>
        /// Document_names holds the names as one string, while document_names_list and document_ids
        /// hold them as lists; nothing here keeps the three in step.
        /// </summary>
        public string Document_names { get; set; }
        public List<string> Published_document_urls { get; set; }
        /// <summary>
        /// Extra values for this component; each entry carries a field name, a Revit parameter name
        /// and its Content.
        /// </summary>
        public List<Extra_Fields> Extra_fields { get; set; }
        public Measurement Measurement { get; set; }
        public Subject Subject { get; set; }
        public Contract Contract { get; set; }
        public string Classificationcode_separator { get; set; }
        public string Json_array { get; set; }
        public List<string> document_names_list { get; set; }
        public List<int> document_ids { get; set; }

        public string GWP { get; set; }
    }
    /// <summary>
    /// One extra field attached to a component. Unlike most Component values,
    /// Applies_to_all_classificationcodes is an int, and read_only is a nullable int, so an absent
    /// value stays null instead of becoming 0.
    /// </summary>
    public class Extra_Fields
    {
        public string Id { get; set; }
        public string Field_id { get; set; }
        public string Field_name { get; set; }
        public string Revit_parameter { get; set; }
        public int Applies_to_all_classificationcodes { get; set; }
        public string Created_at { get; set; }
        public string Updated_at { get; set; }
        public string Content { get; set; }
        public int? read_only { get; set; }
    }
    /// <summary>
    /// Measurement attached to a component. Its ids are ints while Component.Measure_id is a
    /// string. Deleted_at is typed object, so it can hold any value, including null.
    /// </summary>
    public class Measurement
    {
        public int Id { get; set; }
        public int Measurement_id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Revit_unit { get; set; }
        public string Created_at { get; set; }
        public string Updated_at { get; set; }
        public object Deleted_at { get; set; }
        public string calculation_type { get; set; }
    }
    /// <summary>
    /// Subject and Contract have identical properties; Is_subject, Is_contract and Is_default are
    /// ints used as flags on the same kind of record.
    /// </summary>
    public class Subject
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Is_subject { get; set; }
        public int Is_contract { get; set; }
        public int Is_default { get; set; }
        public int Project_id { get; set; }
        public string Created_at { get; set; }
        public string Updated_at { get; set; }
    }
    public class Contract
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Is_subject { get; set; }
        public int Is_contract { get; set; }
        public int Is_default { get; set; }
        public int Project_id { get; set; }
        public string Created_at { get; set; }
        public string Updated_at { get; set; }
    }

    public class Meta
    {
        public string Server_timestamp { get; set; }
        public string Classification_system_name { get; set; }
    }

    /// <summary>
    /// ComponentChilds and ComponentChild point to each other through Childs, so a tree built from
    /// them alternates between the two types level by level.
    /// </summary>
    public class ComponentChilds
    {
        public string Headline { get; set; }
        public string Classificationcode { get; set; }
        public List<Component> Components { get; set; }
        public List<ComponentChild> Childs { get; set; }
    }
    public class ComponentChild
    {
        public string Headline { get; set; }
        public string Classificationcode { get; set; }
        public List<Component> Components { get; set; }
        public List<ComponentChilds> Childs { get; set; }
    }
    /// <summary>
    /// Same shape as ComponentChild, but its Childs are of its own type, so every level of the tree
    /// uses this one type.
    /// </summary>
    public class ComponentChild_v2
    {
        public string Headline { get; set; }
        public string Classificationcode { get; set; }
        public List<Component> Components { get; set; }
        public List<ComponentChild_v2> Childs { get; set; }

    }
    /// <summary>
    /// Top-level node of the hierarchy that Rest.GetComponentsHierarchical(DocID) stores; its
    /// properties match ComponentChilds exactly.
    /// </summary>
    public class ComponentsHierarchical
    {
        public string Headline { get; set; }
        public string Classificationcode { get; set; }
        public List<Component> Components { get; set; }
        public List<ComponentChild> Childs { get; set; }

    }

    // ComponentsHierarchical_v2

    public class RootComponent_v2
    {
        public List<Component> Components { get; set; }
    }
    /// <summary>
    /// Root node of the v2 tree; its children are ComponentChild_v2, which nest into themselves to
    /// any depth.
    /// </summary>
    public class RootComponentHierarchical_v2
    {
        public string Headline { get; set; }
        public string Classificationcode { get; set; }
        public List<Component> Components { get; set; }
        public List<ComponentChild_v2> Childs { get; set; }

    }
    /// <summary>
    /// Returned for the project-based hierarchy: a list of root nodes plus the older Project type,
    /// not Project_v2.
    /// </summary>
    public class ComponentsHierarchical_v2
    {
        public List<RootComponentHierarchical_v2> Components { get; set; }
        public Project Project { get; set; }

    }

    /// <summary>
    /// Flat component list for a project. Project_v2 carries the project details, and Meta carries
    /// the server timestamp and classification system name.
    /// </summary>
    public class Components_v2
    {

        public List<Component> Components { get; set; }

        public Project_v2 Project { get; set; }

        public Meta Meta { get; set; }

    }

    /// <summary>
    /// Components and Childs are typed object, so their contents need casting before use.
    /// </summary>
    public class Child
    {
        public string Headline { get; set; }
        public string Classificationcode { get; set; }
        public object Components { get; set; }
        public object Childs { get; set; }
    }

    /// <summary>
    /// Document metadata, all strings including Published. Tag_document and Tag_paragraphs also
    /// appear on PivotD, which links a paragraph to a document.
    /// </summary>
    public class Document
    {
        public string Id { get; set; }
        public string Published { get; set; }
        public string Template_type { get; set; }
        public string Document_id { get; set; }
        public string Title { get; set; }
        public string User_id { get; set; }
        public string Company_id { get; set; }
        public string Project_id { get; set; }
        public string Lasteditor_id { get; set; }
        public string Uniq_url { get; set; }
        public string Created_at { get; set; }
        public string Updated_at { get; set; }
        public string Header { get; set; }
        public string Footer_left { get; set; }
        public string Footer_right { get; set; }
        public string Deleted_at { get; set; }
        public string Tag_document { get; set; }
        public string Tag_paragraphs { get; set; }
    }

    /// <summary>
    /// One Revit element instance. QUAVOVEXComponentId and its UpdatedAt value tie it to a
    /// component, while the Revit strings identify the element, its type, category, design option
    /// and phases.
    /// </summary>
    public class Instance
    {
        public string QUAVOVEXComponentId { get; set; }
        public string QUAVOVEXComponentIdUpdatedAt { get; set; }
        public string RevitInstanceName { get; set; }
        public string RevitId { get; set; }
        public string RevitUniqueId { get; set; }
        public string RevitTypeId { get; set; }
        public string RevitTypeUniqueId { get; set; }
        public string RevitTypeName { get; set; }
        public string RevitCategoryId { get; set; }
        public string RevitCategoryName { get; set; }
        public string RevitDesignOption { get; set; }
        public string RevitPhaseCreated { get; set; }
        public string RevitPhaseDemolished { get; set; }
        /// <summary>
        /// Each Quantity repeats RevitUniqueId, so a quantity still identifies its element when
        /// taken out of this list.
        /// </summary>
        public List<Quantity> Quantities { get; set; }
    }

    public class Quantity
    {
        public string Field_name { get; set; }
        public string Field_value { get; set; }
        public string RevitUniqueId { get; set; }
    }

    /// <summary>
    /// Groups a project's instances and types. Inside namespace RestService, List&lt;Type&gt; means
    /// RestService.Type, not System.Type, because a type in the enclosing namespace takes
    /// precedence over names brought in by using System.
    /// </summary>
    public class InstanceComponents
    {
        public Project Project { get; set; }

        public List<Instance> Instances { get; set; }

        public List<Type> Types { get; set; }
    }

    public class Keynote
    {
        public string Content { get; set; }
    }

    public class ModelRevit
    {
        public List<Component> Components { get; set; }

        public Project Project { get; set; }

        public Meta Meta { get; set; }
    }

    /// <summary>
    /// Result of a job status check: the model record plus Data_is_updated, which stays false when
    /// not set.
    /// </summary>
    public class ModelRevitJobStatusCheck
    {
        public Model Model { get; set; }

        public bool Data_is_updated { get; set; }

        public Meta Meta { get; set; }
    }

    /// <summary>
    /// Full job status. Status and Message are strings, Data holds the job id, Job_data holds the
    /// timing strings, and Model_data holds the model, its categories, instances and components.
    /// </summary>
    public class ModelRevitJobStatus
    {
        public string Status { get; set; }

        public string Message { get; set; }

        public QUAVOVEXData Data { get; set; }

        public JobData Job_data { get; set; }

        public ModelData Model_data { get; set; }

        public Meta Meta { get; set; }
    }

    /// <summary>
    /// Carries only the job id; JobData holds the same Job_id together with its timestamps.
    /// </summary>
    public class QUAVOVEXData
    {
        public int Job_id { get; set; }
    }

    public class JobData
    {
        public int Job_id { get; set; }
        public string Created_at { get; set; }
        public string Processing_started_at { get; set; }
        public string Processed_at { get; set; }
    }

    /// <summary>
    /// Project_id is an int here, while Project.Id and Project_v2.Id are strings, so matching a
    /// model to a project needs a conversion.
    /// </summary>
    public class Model
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Vendor_id { get; set; }
        public int Project_id { get; set; }
        public string Origin { get; set; }
        public int Created_by { get; set; }
        public string Last_synced_at { get; set; }
        public string Created_at { get; set; }
        public string Updated_at { get; set; }
        public object Deleted_at { get; set; }
        public string Last_batch_id { get; set; }
    }

    /// <summary>
    /// Id is an int, but Parent_id and Component_id are strings, so comparing them with Id or with
    /// QUAVOVEXInstance values needs a conversion.
    /// </summary>
    public class Category
    {
        public int Id { get; set; }
        public string Parent_id { get; set; }
        public string Component_id { get; set; }
        public string Name { get; set; }
        public string Created_at { get; set; }
        public string Updated_at { get; set; }
        public string Last_batch_id { get; set; }
        public string Vendor_id { get; set; }
    }

    /// <summary>
    /// Model instance inside ModelData. Category_id is an int, and Component_id is a nullable int,
    /// so an instance can carry no component at all.
    /// </summary>
    public class QUAVOVEXInstance
    {
        public int Id { get; set; }
        public string Vendor_id { get; set; }
        public string Name { get; set; }
        public int Category_id { get; set; }
        public int? Component_id { get; set; }
        public string Created_at { get; set; }
        public string Updated_at { get; set; }
        public string Last_batch_id { get; set; }
    }

    public class ModelData
    {
        public Model Model { get; set; }
        public List<Category> Categories { get; set; }
        public List<QUAVOVEXInstance> Instances { get; set; }
        public List<Component> Components { get; set; }
    }

    /// <summary>
    /// Pivot here is PivotD, a different type from the Pivot used by Project.
    /// </summary>
    public class Paragraph
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public string User_id { get; set; }
        public string Company_id { get; set; }
        public string Lasteditor_id { get; set; }
        public string Created_at { get; set; }
        public string Updated_at { get; set; }
        public string Origin_doc { get; set; }
        public PivotD Pivot { get; set; }
    }

    /// <summary>
    /// Every value is a string, including Order, so sorting by Order without parsing puts "10"
    /// before "2".
    /// </summary>
    public class PivotD
    {
        public string Document_id { get; set; }
        public string Tag_document { get; set; }
        public string Tag_paragraphs { get; set; }
        public string Paragraph_id { get; set; }
        public string Order { get; set; }
    }

    /// <summary>
    /// Older project shape, used by ComponentsHierarchical_v2, InstanceComponents and ModelRevit.
    /// Its Pivot holds the user and project link with timestamps.
    /// </summary>
    public class Project
    {
        public string Id { get; set; }
        public string Active { get; set; }
        public string Project_name { get; set; }
        public string Created_at { get; set; }
        public string Updated_at { get; set; }
        public string Projectstructure { get; set; }
        public Pivot Pivot { get; set; }
        public string Classification_id { get; set; }
        public string Classificationcode_separator { get; set; }
        public string Plan { get; set; }
        public string Revit_id { get; set; }
        public string Revit_UniqueId { get; set; }
    }
    /// <summary>
    /// Richer project type stored by Rest.GetProjects and Rest.GetProject. Project_zip is a string
    /// but Owner_zip is an int. The start and end dates, the alternative quantities setting and
    /// Payment_type are typed object.
    /// </summary>
    public class Project_v2
    {
        public string Id { get; set; }
        public string Project_name { get; set; }
        public string Project_type { get; set; }
        public string Project_description { get; set; }
        public string Project_id { get; set; }
        public string Project_street { get; set; }
        public string Project_streetno { get; set; }
        public string Project_zip { get; set; }
        public string Project_city { get; set; }
        public string Project_countrycode { get; set; }
        public int Project_phase { get; set; }
        public int Project_form { get; set; }
        public object Project_startdate { get; set; }
        public object Project_enddate { get; set; }
        public string Project_matrikelnr { get; set; }
        public string Owner_name { get; set; }
        public int Owner_type { get; set; }
        public string Owner_street { get; set; }
        public string Owner_streetno { get; set; }
        public int Owner_zip { get; set; }
        public string Owner_city { get; set; }
        public string Owner_countrycode { get; set; }
        public string Ownercontact_name { get; set; }
        public string Ownercontact_email { get; set; }
        public string Ownercontact_phone { get; set; }
        public string Created_at { get; set; }
        public string Updated_at { get; set; }
        public string Archived_at { get; set; }
        public string Projectstructure { get; set; }
        public string Classification_id { get; set; }
        public string Classificationcode_separator { get; set; }
        public string Classification_system_name { get; set; }
        public string Plan { get; set; }
        public string Keynote_columns { get; set; }
        public string Keynote_columns_api { get; set; }
        public object Use_alternative_quantities_calculation_method { get; set; }
        public int? Company_id { get; set; }
        public string Stripe_id { get; set; }
        public string Stripe_plan { get; set; }
        public string Stripe_plan_type { get; set; }
        public object Payment_type { get; set; }
        public string Active { get; set; }
    }

    public class Pivot
    {
        public string User_id { get; set; }
        public string Project_id { get; set; }
        public string Created_at { get; set; }
        public string Updated_at { get; set; }
    }

    /// <summary>
    /// Json_array keeps its payload as one string, left for the consumer to parse.
    /// </summary>
    public class Schedule
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Revit_id { get; set; }
        public string RevitUniqueId { get; set; }
        public string Project_id { get; set; }
        public string Json_array { get; set; }
    }

    /// <summary>
    /// Type-level counterpart of Instance. RevitComponentLayers is a single string, and this class
    /// hides System.Type for unqualified use inside namespace RestService.
    /// </summary>
    public class Type
    {
        public string QUAVOVEXComponentId { get; set; }
        public string QUAVOVEXComponentIdUpdatedAt { get; set; }
        public string RevitTypeId { get; set; }
        public string RevitTypeUniqueId { get; set; }
        public string RevitTypeName { get; set; }
        public string RevitCategoryId { get; set; }
        public string RevitCategoryName { get; set; }
        public string RevitComponentLayers { get; set; }
    }


    /// <summary>
    /// Wraps a single Info under the lowercase property versioninfo.
    /// </summary>
    public class Versioninfo
    {
        public Info versioninfo { get; set; }
    }

    /// <summary>
    /// Version and VersionMin are strings, so they must be parsed before ordering; compared as
    /// plain strings, "10.0" sorts below "9.0".
    /// </summary>
    public class Info
    {
        public string Application { get; set; }

        public string DownloadUrl { get; set; }

        public string Version { get; set; }

        public string Filename { get; set; }

        public string VersionMin { get; set; }

        public string Arguments { get; set; }


    }
}
