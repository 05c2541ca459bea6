/*
 * Holds one RestCall and a set of public result fields. Each Get method asks RestCall for one kind
 * of data and stores the answer in the matching field, replacing what was there, and callers read
 * that field afterwards. A field therefore reflects only the most recent call that writes it.
 * ResetData drops the RestCall and some of the stored results.
 */
using RestService.Data;
using System.Collections.Generic;

namespace RestService
{
    public class Rest
    {

        /// <summary>
        /// Created once in the constructor. ResetData sets it to null, after which every Get method
        /// throws NullReferenceException until a new Rest is built.
        /// </summary>
        public RestCall restCall;
        
        // Users
        public List<Document> documents;
        public List<Project_v2> projects;
        public Project_v2 project;
        // Component
        public List<Schedule> schedules;
        // Document
        public List<Paragraph> paragraphs;
        public List<Paragraph> tag_document;
        public List<Paragraph> tag_paragraphs;
        public List<ComponentsHierarchical> componentshierarchical;
        public ComponentsHierarchical_v2 componentshierarchical_v2;

        public InstanceComponents InstancesComponents;

        public Components_v2 components_v2;
        public ModelRevitJobStatusCheck modelrevitjobstatuscheck;
        public ModelRevitJobStatus modelrevitjobstatus;
        public Keynote keynote;
        public Versioninfo versioninfo;
        public List<Extra_Fields> extrafields;
        public List<ModelRevit> modelrevit;

        /// <summary>
        /// Both arguments go unchanged to the RestCall constructor.
        /// </summary>
        public Rest(string secretKey, string BaseUrl)
        {
            restCall = new RestCall(secretKey,BaseUrl);
        }

        //------------------------------------------------------------------------------

        public void GetJobStatus(string ProjectID, string JobID)
        {
            // The fresh object is replaced on the next line, so the field ends up holding exactly
            // what RestCall returns, null included; every Get method here follows this pattern.
            modelrevitjobstatus = new ModelRevitJobStatus();
            modelrevitjobstatus = restCall.GetJobStatus(ProjectID, JobID);
        }

        /// <summary>
        /// Writes the same field as the two-argument overload, so whichever call ran last wins.
        /// </summary>
        public void GetJobStatus(string ProjectID, string JobID, string updated_after)
        {
            modelrevitjobstatus = new ModelRevitJobStatus();
            modelrevitjobstatus = restCall.GetJobStatus(ProjectID, JobID, updated_after);
        }

        public void GetJobStatusCheck(string ProjectID, string revit_unique_id)
        {
            modelrevitjobstatuscheck = new ModelRevitJobStatusCheck();
            modelrevitjobstatuscheck = restCall.GetJobStatusCheck(ProjectID, revit_unique_id);
        }

        public void GetJobStatusCheck(string ProjectID, string revit_unique_id, string updated_after)
        {
            modelrevitjobstatuscheck = new ModelRevitJobStatusCheck();
            modelrevitjobstatuscheck = restCall.GetJobStatusCheck(ProjectID, revit_unique_id, updated_after);
        }

        //------------------------------------------------------------------------------

        public void GetKeynote(string ProjectID)
        {
            keynote = new Keynote();
            keynote = restCall.GetKeynote(ProjectID);
        }

        public void GetVersioninfo(string app)
        {
            versioninfo = new Versioninfo();
            versioninfo = restCall.GetVersioninfo(app);
        }

        public void GetExtrafields(string ProjectID)
        {
            extrafields = new List<Extra_Fields>();
            extrafields = restCall.GetExtrafields(ProjectID);
        }

        //------------------------------------------------------------------------------

        // places
        public void GetProjects()
        {
            projects = new List<Project_v2>();
            projects = restCall.GetProjects();
        }

        /// <summary>
        /// Fetches one project through the GetProjects overload that takes an id, and stores it in
        /// project, leaving the projects list untouched.
        /// </summary>
        public void GetProject(string ProjectID)
        {
            project = new Project_v2();
            project = restCall.GetProjects(ProjectID);
        }

        // component
        public void GetComponents(string ProjectID)
        {
            components_v2 = new Components_v2();
            components_v2 = restCall.GetComponents_v2(ProjectID);
        }

        /// <summary>
        /// Both GetComponents overloads write components_v2; this one passes Classification and
        /// Columns through unchanged.
        /// </summary>
        public void GetComponents(string ProjectID, string Classification, List<string> Columns)
        {
            components_v2 = new Components_v2();
            components_v2 = restCall.GetComponents_v2(ProjectID, Classification, Columns);
        }

        /// <summary>
        /// The DocID overload fills componentshierarchical, while the ProjectID overload below
        /// fills componentshierarchical_v2, so the two results are held separately.
        /// </summary>
        public void GetComponentsHierarchical(string DocID)
        {
            componentshierarchical = new List<ComponentsHierarchical>();
            componentshierarchical = restCall.GetComponentsHierarchical(DocID);
        }
        
        public void GetComponentsHierarchical(string ProjectID, List<string> Columns)
        {
            componentshierarchical_v2 = new ComponentsHierarchical_v2();
            componentshierarchical_v2 = restCall.GetComponentsHierarchical_v2(ProjectID, Columns);
        }

        //------------------------------------------------------------------------------

        //documents

        public void GetDocuments()
        {
            documents = new List<Document>();
            documents = restCall.GetDocuments();
        }

        public void GetDocuments(string ProjectID)
        {
            documents = new List<Document>();
            documents = restCall.GetDocuments(ProjectID);
        }

        public void GetParagraphs(string DocID)
        {
            paragraphs = new List<Paragraph>();
            paragraphs = restCall.GetParagraphs(DocID);
        }

        //------------------------------------------------------------------------------

        public void ResetData()
        {
            // Only the fields set to null here are cleared. paragraphs, keynote, extrafields, the
            // job status and hierarchy fields and the rest keep their last values.
            restCall = null;

            projects = null;
            project = null;

            components_v2 = null;
            documents = null;
            schedules = null;
            
            versioninfo = null;

        }
    }
}
