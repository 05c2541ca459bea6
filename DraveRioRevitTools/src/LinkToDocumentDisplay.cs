/*
 * Lets the user attach a document link to the Revit elements held in
 * CommandApplicationLinkToDocuments, either on their types or on the instances. Load reads the
 * saved API key, fetches the project through a Rest client and fills the document combo of
 * whichever outer tab is visible. Switching tabs refetches for the newly shown tab. Choosing a
 * document fires its SelectedIndexChanged handler, which requests the paragraphs and splits the
 * tags into two lists, and the search boxes and Find buttons preselect matching entries. Add Link
 * looks up the document's view URL in the documentviewurl map that both tabs refill, appends the
 * selected paragraph ids or tag names, and passes the result to CommandApplicationAddParameter.
 * The rest field is shared by every handler, holds only the latest response, and is null after a
 * failed project fetch.
 */
#region Namespaces
using RestService;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WinForms = System.Windows.Forms;
#endregion // Namespaces

namespace DraveRio.RevitTools
{
    /// <summary>
    /// Dialog that stores a published-document link on the selected Revit types or instances. The
    /// Type and Instance tabs mirror each other. Each has a document combo and can narrow the link
    /// by paragraphs or by tags.
    /// </summary>
    public class LinkToDocumentDisplay : System.Windows.Forms.Form
    {
        /// <summary>
        /// True from Load onwards. It makes entering the paragraph search box clear its text and
        /// switch it to black.
        /// </summary>
        private bool gray;
        /// <summary>
        /// Created in Load with the saved key and base URL, and set to null when no project comes
        /// back. Its documents, paragraphs and project members hold only the response of the most
        /// recent request, so each handler reads them right after making its own call.
        /// </summary>
        private Rest rest = null;
        /// <summary>
        /// Filled from the saved settings in Load. An empty key ends Load before any request is
        /// made.
        /// </summary>
        private string apiKey = string.Empty;
        /// <summary>
        /// Starts disabled and is enabled by either combo's SelectedIndexChanged handler, so a link
        /// can be added only after a document has been chosen.
        /// </summary>
        private System.Windows.Forms.Button B_AddLink;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabType;
        private System.Windows.Forms.TabPage tabInstance;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox TB_Type_SelectedElements;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Timer selectionTimer;
        private System.Windows.Forms.Label label6;
        private TabPage tab_type_bytag;
        private Label label4;
        private Button BT_type_ByTag;
        private TextBox tbxSearchTypeTag;
        private ListBox LB_Type_tags;
        /// <summary>
        /// Shows how many Type tags are selected after a tag search. TabControlType_Click empties
        /// it.
        /// </summary>
        private Label lblResultAmmountByTag;
        /// <summary>
        /// Maps Document_id to the document's view URL. Rebuilt on each documents fetch and read
        /// when a link is added.
        /// </summary>
        private readonly Dictionary<string, string> documentviewurl = new Dictionary<string, string>();
        private TabPage tab_type_byid;
        private Button BT_type_ById;
        private TextBox tbxSearchTypeId;
        private Label label7;
        private ListBox LB_Type_paragraphs;
        /// <summary>
        /// Shows how many Type paragraphs are selected after a paragraph search or key press.
        /// TabControlType_Click empties it.
        /// </summary>
        private Label lblResultAmmountById;
        private TabControl tabControlType;
        private Label label10;
        private TabControl tabControlInstance;
        private TabPage tab_instance_byid;
        private Button BT_instance_ById;
        private TextBox tbxSearchInstanceId;
        private Label label11;
        private ListBox LB_Instance_paragraphs;
        /// <summary>
        /// Holds the selected-count text for the Instance paragraph list, as lblResultAmmountById
        /// does on the Type tab.
        /// </summary>
        private Label label12;
        private TabPage tab_instance_bytag;
        private Label label13;
        private Button BT_instance_ByTag;
        private TextBox tbxSearchInstanceTag;
        private ListBox LB_Instance_tags;
        /// <summary>
        /// Holds the selected-count text for the Instance tag list, as lblResultAmmountByTag does
        /// on the Type tab.
        /// </summary>
        private Label label14;
        private Label label15;
        private Label label16;
        /// <summary>
        /// Holds Utilities.ComboBoxItem entries of title and Document_id, or the single placeholder
        /// string when the project has no documents.
        /// </summary>
        private ComboBox CB_Instance_Documents;
        private Label label17;
        private Label label18;
        /// <summary>
        /// Has the same content rules as CB_Instance_Documents. B_AddLink_Click uses the selected
        /// item's tag as the key into documentviewurl.
        /// </summary>
        private ComboBox CB_Type_Documents;
        private TextBox TB_Instance_SelectedElements;
        /// <summary>
        /// Container that owns components such as selectionTimer. Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        // Initialize Overrides
        //--------------------------
        public LinkToDocumentDisplay()
        {
            // Only builds the controls and wires their events. No request is made until the Load
            // event runs.
            this.InitializeComponent();
        }

        // Methods start here
        //------------------------------
        private void LinkToDocumentDisplay_Load(object sender, EventArgs e)
        {
            // Turns on the clear-on-entry behaviour of the paragraph search boxes in
            // TbxSearchId_Enter and TbxSearchId_Click.
            this.gray = true;

            // Only the Type paragraph box is grayed here. The Instance box keeps its default color
            // until it is entered.
            this.tbxSearchTypeId.ForeColor = Color.Gray;

            // The project id comes from a static field of Application and is passed to both the
            // project request and the document requests.
            string nbsid = Application.m_revit_nbspid;

            apiKey = Utilities.GetSavedApiKey();
            // The client is built before the key check, so rest is non-null even when Load returns
            // early below.
            rest = new Rest(apiKey, Application.BaseUrlDefault);

            // Returning here leaves the search boxes, lists and Add Link disabled, as set in
            // InitializeComponent.
            if (apiKey.Length == 0)
            {
                System.Windows.MessageBox.Show("No API-key found. Check API-key (see settings)", "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return;
            }

            // A null or empty project id skips the project request.
            if (nbsid?.Length > 0)
            {
                // The response is read back through rest.project in the check that follows.
                rest.GetProject(nbsid); //API Request
            }

            //Show error if no project could be fetched
            if (string.IsNullOrEmpty(rest?.project?.Id))
            {
                // A null rest marks the failure. TabControl_SelectedIndexChanged tests it and
                // skips every document request after this point.
                rest = null;
                System.Windows.MessageBox.Show("Could not get data. Check API-key (see settings) or internet connection", "QUAVOVEX Nordic - Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                // The Type and Instance combos and lists are emptied so no items remain to select.
                CB_Type_Documents.Items.Clear();
                CB_Type_Documents.Text = string.Empty;

                LB_Type_paragraphs.Items.Clear();
                LB_Type_paragraphs.Text = string.Empty;

                LB_Type_tags.Items.Clear();
                LB_Type_tags.Text = string.Empty;

                CB_Instance_Documents.Items.Clear();
                CB_Instance_Documents.Text = string.Empty;

                LB_Instance_paragraphs.Items.Clear();
                LB_Instance_paragraphs.Text = string.Empty;

                LB_Instance_tags.Items.Clear();
                LB_Instance_tags.Text = string.Empty;
            }
            else
            {
                // Each element appends "\"Name, ID:id\", ". Two elements give "\"A, ID:12\", \"B,
                // ID:34\", ", and the trailing ", " is kept.
                foreach (var el in CommandApplicationLinkToDocuments.selectedTypeElements)
                    this.TB_Type_SelectedElements.Text = this.TB_Type_SelectedElements.Text + "\"" + el.Name + ", ID:" + el.Id?.ToString() + "\", ";

                // Empty text means the selection loop added nothing. The placeholder text is
                // compared literally in B_AddLink_Click, so both strings must stay identical.
                if (this.TB_Type_SelectedElements.Text.Length == 0)
                {
                    this.TB_Type_SelectedElements.Text += "No object selected";
                }

                // The Instance selection summary is built the same way from selectedElements, and
                // an empty selection gets the same placeholder.
                foreach (var el in CommandApplicationLinkToDocuments.selectedElements)
                    this.TB_Instance_SelectedElements.Text = this.TB_Instance_SelectedElements.Text + "\"" + el.Name + ", ID:" + el.Id?.ToString() + "\", ";

                if (this.TB_Instance_SelectedElements.Text.Length == 0)
                {
                    this.TB_Instance_SelectedElements.Text += "No object selected";
                }

                //Check which tab is active
                string tabname = this.tabControl.SelectedTab.Name;
                // Only the visible tab's documents are fetched at load. The other tab fetches when
                // TabControl_SelectedIndexChanged runs.
                if (tabname == "tabType")
                {
                    // ShowTypeDocuments selects the first document, which leads on to loading its
                    // paragraphs and tags.
                    this.ShowTypeDocuments(nbsid);
                }
                if (tabname == "tabInstance")
                {
                    this.ShowInstanceDocuments(nbsid);
                }
            }
        }
        /// <summary>
        /// Fetches the project's documents and fills the Type combo. documentviewurl maps each
        /// Document_id to its Uniq_url for link building.
        /// </summary>
        private void ShowTypeDocuments(string NBSPID)
        {
            // Each call makes a new request and replaces rest.documents.
            rest.GetDocuments(NBSPID);

            this.CB_Type_Documents.Items.Clear();
            if (rest.documents == null || rest.documents.Count == 0)
            {
                // The placeholder is a plain string, not a ComboBoxItem. SelectedIndex stays -1,
                // so the handlers that cast items to ComboBoxItem skip it.
                this.CB_Type_Documents.Items.Add("No documents available");
                // Disabling stops the user from picking the placeholder string by hand. The
                // selection handlers and B_AddLink_Click would cast that string to ComboBoxItem.
                this.CB_Type_Documents.Enabled = false;
            }
            else
            {
                // Both tabs share this dictionary and every tab switch refetches. Without the
                // clear, the second fetch would Add an existing Document_id and throw
                // ArgumentException.
                this.documentviewurl.Clear();
                foreach (var doc in rest.documents)
                {
                    // The title is shown in the list, and the Document_id travels as the item's
                    // tag.
                    this.CB_Type_Documents.Items.Add(new Utilities.ComboBoxItem(doc.Title, doc.Document_id));
                    // Document_id must be unique within one fetch, since Add throws on a duplicate
                    // key.
                    this.documentviewurl.Add(doc.Document_id, doc.Uniq_url);
                }
                // Items.Clear reset the index to -1, so setting 0 always raises
                // SelectedIndexChanged. That handler loads paragraphs and tags for the first
                // document.
                this.CB_Type_Documents.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Instance counterpart of ShowTypeDocuments. It rebuilds the same shared documentviewurl
        /// map.
        /// </summary>
        private void ShowInstanceDocuments(string NBSPID)
        {
            // This is the same request as on the Type tab. Its result overwrites the
            // rest.documents that the Type handlers also read.
            rest.GetDocuments(NBSPID);

            this.CB_Instance_Documents.Items.Clear();
            if (rest.documents == null || rest.documents.Count == 0)
            {
                // Placeholder string. The combo is disabled so it cannot be chosen.
                this.CB_Instance_Documents.Items.Add("No documents available");
                this.CB_Instance_Documents.Enabled = false;
            }
            else
            {
                // Cleared for the same reason as on the Type tab: the dictionary is shared and
                // refilled on every fetch.
                this.documentviewurl.Clear();
                foreach (var doc in rest.documents)
                {
                    this.CB_Instance_Documents.Items.Add(new Utilities.ComboBoxItem(doc.Title, doc.Document_id));
                    this.documentviewurl.Add(doc.Document_id, doc.Uniq_url);
                }
                // Raises CB_Instance_Documents_SelectedIndexChanged for the first document, as on
                // the Type tab.
                this.CB_Instance_Documents.SelectedIndex = 0;
            }
        }
        //Show links on choosen document
        private void CB_Type_Documents_SelectedIndexChanged(object sender, EventArgs e)
        {
            //Clear contents in listboxes
            this.LB_Type_paragraphs.Items.Clear();
            // Both lists are emptied before reloading, so entries from the previously chosen
            // document do not remain.
            this.LB_Type_tags.Items.Clear();

            //Enable boxes if the are disabled
            this.LB_Type_paragraphs.Enabled = true;
            // Re-enabled on every document change because a previous document with no paragraphs
            // or tags left these disabled.
            this.tabControlType.Enabled = true;
            this.LB_Type_tags.Enabled = true;
            this.tbxSearchTypeId.Enabled = true;
            this.tbxSearchTypeTag.Enabled = true;
            this.BT_type_ById.Enabled = true;
            this.BT_type_ByTag.Enabled = true;
            // Add Link is enabled for any chosen document, even one without paragraphs or tags,
            // because B_AddLink_Click stores the bare document URL when no refinement is selected.
            this.B_AddLink.Enabled = true;


            //Start only if there is a index
            if (this.CB_Type_Documents.SelectedIndex >= 0)
            {
                // Combo items were built from rest.documents, so the selected item's tag is
                // matched back to its Document by Document_id.
                foreach (Document doc in rest.documents)
                {
                    //Get selected id
                    string tag = ((Utilities.ComboBoxItem)this.CB_Type_Documents.Items[this.CB_Type_Documents.SelectedIndex]).tag;

                    if (tag == doc.Document_id)
                    {
                        // Filling must come before the empty check. ShowTypeParagraphs clears the
                        // list, which would remove the placeholder if the order were reversed.
                        this.ShowTypeParagraphs(doc.Document_id);
                        // rest.paragraphs here is the response that ShowTypeParagraphs has just
                        // requested.
                        if (rest.paragraphs == null || rest.paragraphs.Count == 0)
                        {
                            this.LB_Type_paragraphs.Items.Add("No paragraphs available for chosen document");
                            this.LB_Type_paragraphs.Enabled = false;
                        }
                        // The tags placeholder is added only after ShowTypeTags has cleared and
                        // refilled the list.
                        this.ShowTypeTags(doc);
                        if (string.IsNullOrEmpty(doc.Tag_paragraphs))
                        {
                            this.LB_Type_tags.Items.Add("No tags available for chosen document");
                            this.LB_Type_tags.Enabled = false;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Instance counterpart of CB_Type_Documents_SelectedIndexChanged. It clears and re-enables
        /// the Instance controls, then loads paragraphs and tags for the chosen document, adding
        /// disabled placeholders when either is empty.
        /// </summary>
        private void CB_Instance_Documents_SelectedIndexChanged(object sender, EventArgs e)
        {
            //Clear contents in listboxes
            this.LB_Instance_paragraphs.Items.Clear();
            this.LB_Instance_tags.Items.Clear();

            //Enable boxes if the are disabled
            this.LB_Instance_paragraphs.Enabled = true;
            this.tabControlInstance.Enabled = true;
            this.LB_Instance_tags.Enabled = true;
            this.tbxSearchInstanceId.Enabled = true;
            this.tbxSearchInstanceTag.Enabled = true;
            this.BT_instance_ById.Enabled = true;
            this.BT_instance_ByTag.Enabled = true;
            // There is one Add Link button for both tabs, so choosing an Instance document enables
            // it too.
            this.B_AddLink.Enabled = true;

            //Start only if there is a index
            if (this.CB_Instance_Documents.SelectedIndex >= 0)
            {
                // Same lookup as the Type tab. The selected combo item's tag is matched against
                // Document_id in rest.documents.
                foreach (Document doc in rest.documents)
                {
                    //Get selected id
                    string tag = ((Utilities.ComboBoxItem)this.CB_Instance_Documents.Items[this.CB_Instance_Documents.SelectedIndex]).tag;

                    if (tag == doc.Document_id)
                    {
                        // Paragraphs are loaded before the empty check for the same reason as on
                        // the Type tab, because the load clears the list.
                        this.ShowInstanceParagraphs(doc.Document_id);
                        if (rest.paragraphs == null || rest.paragraphs.Count == 0)
                        {
                            this.LB_Instance_paragraphs.Items.Add("No paragraphs available for chosen document");
                            this.LB_Instance_paragraphs.Enabled = false;
                        }
                        this.ShowInstanceTags(doc);
                        if (string.IsNullOrEmpty(doc.Tag_paragraphs))
                        {
                            this.LB_Instance_tags.Items.Add("No tags available for chosen document");
                            this.LB_Instance_tags.Enabled = false;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Replaces the list and the autocomplete suggestions with the titles of the paragraphs of
        /// DocID. Each item keeps the paragraph Id as its tag for building the link.
        /// </summary>
        private void ShowTypeParagraphs(string DocID)
        {
            // The custom source is set up before the request, so the box suggests only titles from
            // this document.
            this.tbxSearchTypeId.AutoCompleteSource = AutoCompleteSource.CustomSource;
            this.tbxSearchTypeId.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            AutoCompleteStringCollection MyStringCollection = new AutoCompleteStringCollection();

            // Replaces rest.paragraphs with the paragraphs of DocID.
            rest.GetParagraphs(DocID);

            this.LB_Type_paragraphs.Items.Clear();
            // When the response is null, the list stays empty and the previous suggestions stay
            // attached to the box.
            if (rest.paragraphs != null)
            {
                foreach (Paragraph para in rest.paragraphs)
                {
                    MyStringCollection.Add(para.Title);
                    // The title is displayed, and the paragraph Id becomes the tag that
                    // B_AddLink_Click joins into the URL.
                    this.LB_Type_paragraphs.Items.Add(new Utilities.ListBoxItem(para.Title, para.Id));
                }
                this.tbxSearchTypeId.AutoCompleteCustomSource = MyStringCollection;
            }
        }
        /// <summary>
        /// Instance counterpart of ShowTypeParagraphs. Each item keeps the paragraph Id as its tag.
        /// </summary>
        private void ShowInstanceParagraphs(string DocID)
        {
            // Same autocomplete setup on the Instance paragraph search box.
            this.tbxSearchInstanceId.AutoCompleteSource = AutoCompleteSource.CustomSource;
            this.tbxSearchInstanceId.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            AutoCompleteStringCollection MyStringCollection = new AutoCompleteStringCollection();

            // Overwrites the rest.paragraphs that the Instance selection handler checks right
            // after this call.
            rest.GetParagraphs(DocID);

            this.LB_Instance_paragraphs.Items.Clear();
            if (rest.paragraphs != null)
            {
                foreach (Paragraph para in rest.paragraphs)
                {
                    MyStringCollection.Add(para.Title);
                    this.LB_Instance_paragraphs.Items.Add(new Utilities.ListBoxItem(para.Title, para.Id));
                }
                this.tbxSearchInstanceId.AutoCompleteCustomSource = MyStringCollection;
            }
        }
        /// <summary>
        /// Builds the tag list from the document's comma-separated Tag_paragraphs. Text and tag are
        /// the same string.
        /// </summary>
        private void ShowTypeTags(Document Doc)
        {
            this.tbxSearchTypeTag.AutoCompleteSource = AutoCompleteSource.CustomSource;
            this.tbxSearchTypeTag.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            AutoCompleteStringCollection MyStringCollection = new AutoCompleteStringCollection();

            // Tags come from the Document already loaded with the documents list, so no request is
            // made here.
            string tagParagraphs = Doc.Tag_paragraphs;
            this.LB_Type_tags.Items.Clear();
            if (!string.IsNullOrEmpty(tagParagraphs))
            {
                // Split keeps empty segments, so a trailing comma such as "xa," yields a second,
                // empty segment.
                foreach (string tag in tagParagraphs.Split(','))
                {
                    // Every comma-separated segment loses its first character. For example,
                    // "xa,xb" gives "a" and "b", but "xa, xb" gives "a" and "xb" because the space
                    // is the dropped character. Each segment needs at least one character or
                    // Substring throws.
                    string taglisttag = tag.Substring(1);
                    MyStringCollection.Add(taglisttag);
                    // Text and tag are the same shortened string. B_AddLink_Click reads the text
                    // when it builds the tag path.
                    this.LB_Type_tags.Items.Add(new Utilities.ListBoxItem(taglisttag, taglisttag));
                }
            }
            // Assigned even when empty, so a document without tags also clears the previous
            // suggestions.
            this.tbxSearchTypeTag.AutoCompleteCustomSource = MyStringCollection;
        }
        /// <summary>
        /// Instance counterpart of ShowTypeTags. It fills LB_Instance_tags and the Instance tag
        /// box's suggestions from Tag_paragraphs.
        /// </summary>
        private void ShowInstanceTags(Document Doc)
        {
            this.tbxSearchInstanceTag.AutoCompleteSource = AutoCompleteSource.CustomSource;
            this.tbxSearchInstanceTag.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            AutoCompleteStringCollection MyStringCollection = new AutoCompleteStringCollection();

            string tagParagraphs = Doc.Tag_paragraphs;
            this.LB_Instance_tags.Items.Clear();
            if (!string.IsNullOrEmpty(tagParagraphs))
            {
                foreach (string tag in tagParagraphs.Split(','))
                {
                    // Same rule as the Type tab: the first character of each segment is dropped,
                    // and an empty segment makes Substring throw.
                    string taglisttag = tag.Substring(1);
                    MyStringCollection.Add(taglisttag);
                    this.LB_Instance_tags.Items.Add(new Utilities.ListBoxItem(taglisttag, taglisttag));
                }
            }
            // Assigned even when empty, replacing the previous document's suggestions.
            this.tbxSearchInstanceTag.AutoCompleteCustomSource = MyStringCollection;
        }
        /// <summary>
        /// The selection is read only when Add Link is clicked, so nothing happens when it changes.
        /// </summary>
        private void LB_Type_paragraphs_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        private void LB_Instance_paragraphs_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        private void LB_Type_tags_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        private void LB_Instance_tags_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Builds the link for the visible outer tab, writes it as a type or instance parameter on
        /// the active Revit document, and closes the dialog with OK. The suffix comes from
        /// whichever inner tab, By Paragraph or By Tag, is showing, so selections on the hidden
        /// inner tab are ignored.
        /// </summary>
        private void B_AddLink_Click(object sender, EventArgs e)
        {
            // This literal must match the placeholder set in LinkToDocumentDisplay_Load; the chosen
            // tab's selection is checked.
            if ((this.tabControl.SelectedTab.Name == "tabInstance" ? this.TB_Instance_SelectedElements : this.TB_Type_SelectedElements).Text == "No object selected")
            {
                // Returning here leaves the dialog open and writes nothing.
                System.Windows.MessageBox.Show("No object selected. Please select an object.", "QUAVOVEX Nordic - Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return;
            }

            string tabname = this.tabControl.SelectedTab.Name;
            if (tabname == "tabType")
            {
                // Both stay empty when nothing is selected on the visible inner tab. The result is
                // then a link to the whole document.
                string urlSuffix = string.Empty;
                string joinedNames = string.Empty;

                // tabname now holds the inner tab name ("tab_type_byid" or "tab_type_bytag"). The
                // "tabInstance" check further down therefore cannot match after this branch, so
                // only one branch writes a parameter per click.
                tabname = this.tabControlType.SelectedTab.Name;
                if (tabname == "tab_type_byid")
                {
                    if (this.LB_Type_paragraphs.SelectedItems.Count >= 1)
                    {
                        List<string> names = new List<string>();
                        List<string> ids = new List<string>();

                        foreach (var item in this.LB_Type_paragraphs.SelectedItems)
                        {
                            // The paragraph title goes to names for the parameter's text, and the
                            // Id goes to ids for the URL.
                            names.Add(((Utilities.ListBoxItem)item).text);
                            ids.Add(((Utilities.ListBoxItem)item).tag);
                        }
                        // Paragraph ids are joined with "+", in list order. Ids "12" and "34" give
                        // "12+34", and the stored URL becomes "<view url>/12+34".
                        urlSuffix = string.Join("+", ids.ToArray());
                        // Titles "Intro" and "Scope" give "Intro, Scope", which is passed as the
                        // third argument to AddTypeUrl.
                        joinedNames = string.Join(", ", names.ToArray());
                    }
                }
                if (tabname == "tab_type_bytag")
                {
                    if (this.LB_Type_tags.SelectedItems.Count >= 1)
                    {
                        List<string> names = new List<string>();
                        foreach (var item in this.LB_Type_tags.SelectedItems)
                        {
                            // Only the tag text is collected. Tags have no separate id.
                            names.Add(((Utilities.ListBoxItem)item).text);
                        }
                        // Tags use their text, not ids. Selecting "a" and "b" gives "tag/a/b", and
                        // the URL becomes "<view url>/tag/a/b".
                        urlSuffix = "tag/" + string.Join("/", names.ToArray());
                        joinedNames = string.Join(", ", names.ToArray());
                    }
                }
                // Only NullReferenceException is caught. Any other exception from the lookup or
                // the parameter write leaves the handler, and the dialog is not closed.
                try
                {
                    if (this.CB_Type_Documents.SelectedIndex >= 0)
                    {
                        // The combo is disabled while it holds only the placeholder string, so the
                        // selected item is expected to be a ComboBoxItem here.
                        string desiredKey = ((Utilities.ComboBoxItem)this.CB_Type_Documents.SelectedItem).tag;
                        string value = string.Empty;
                        // Linear search over the shared map. If no key matches, value stays empty.
                        foreach (KeyValuePair<string, string> kvp in this.documentviewurl)
                        {
                            if (kvp.Key.Equals(desiredKey))
                            {
                                value = kvp.Value;
                                break;
                            }
                        }
                        // An empty view URL with a suffix still produces a link. For example,
                        // suffix "12+34" gives "/12+34".
                        string link;
                        // With no refinement selected, the link is the document view URL alone.
                        if (urlSuffix.Length >= 1)
                        {
                            link = value + "/" + urlSuffix;
                        }
                        else
                        {
                            link = value;
                        }
                        // Nothing is written when both the view URL and the refinement are empty.
                        if (link.Length >= 1)
                        {
                            // The active document comes from the static UI application, and the
                            // joined names string is passed along with the link.
                            CommandApplicationAddParameter.AddTypeUrl(Application.m_UIApp.ActiveUIDocument.Document, link, joinedNames);
                        }
                    }
                }
                catch (NullReferenceException)
                {
                    System.Windows.MessageBox.Show("Can't create shared parameter. Try to open a 3d view and add a link", "QUAVOVEX Nordic - Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                }
                // The dialog closes with OK whether or not a parameter was written.
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                // Closing after DialogResult is set reports OK to the code that showed the dialog.
                this.Close();
            }

            if (tabname == "tabInstance")
            {
                // The Instance branch mirrors the Type branch, but it reads the Instance controls
                // and calls AddInstanceUrl.
                string urlSuffix = string.Empty;
                string joinedNames = string.Empty;

                // tabname is reused to hold the inner Instance tab name.
                tabname = this.tabControlInstance.SelectedTab.Name;
                if (tabname == "tab_instance_byid")
                {
                    if (this.LB_Instance_paragraphs.SelectedItems.Count >= 1)
                    {
                        List<string> names = new List<string>();
                        List<string> ids = new List<string>();

                        foreach (var item in this.LB_Instance_paragraphs.SelectedItems)
                        {
                            names.Add(((Utilities.ListBoxItem)item).text);
                            ids.Add(((Utilities.ListBoxItem)item).tag);
                        }
                        // Same "+" join as the Type tab: ids "12" and "34" give "12+34".
                        urlSuffix = string.Join("+", ids.ToArray());
                        joinedNames = string.Join(", ", names.ToArray());
                    }
                }
                if (tabname == "tab_instance_bytag")
                {
                    if (this.LB_Instance_tags.SelectedItems.Count >= 1)
                    {
                        List<string> names = new List<string>();
                        foreach (var item in this.LB_Instance_tags.SelectedItems)
                        {
                            names.Add(((Utilities.ListBoxItem)item).text);
                        }
                        // Same tag path as the Type tab: "a" and "b" give "tag/a/b".
                        urlSuffix = "tag/" + string.Join("/", names.ToArray());
                        joinedNames = string.Join(", ", names.ToArray());
                    }
                }
                try
                {
                    if (this.CB_Instance_Documents.SelectedIndex >= 0)
                    {
                        // The view URL is looked up by Document_id as on the Type tab. A missing
                        // key leaves value empty.
                        string desiredKey = ((Utilities.ComboBoxItem)this.CB_Instance_Documents.SelectedItem).tag;
                        string value = string.Empty;
                        foreach (KeyValuePair<string, string> kvp in this.documentviewurl)
                        {
                            if (kvp.Key.Equals(desiredKey))
                            {
                                value = kvp.Value;
                                break;
                            }
                        }
                        string link;
                        if (urlSuffix.Length >= 1)
                        {
                            link = value + "/" + urlSuffix;
                        }
                        else
                        {
                            link = value;
                        }
                        if (link.Length >= 1)
                        {
                            // Writes the link as an instance parameter, not a type parameter.
                            CommandApplicationAddParameter.AddInstanceUrl(Application.m_UIApp.ActiveUIDocument.Document, link, joinedNames);
                        }
                    }
                }
                catch (NullReferenceException)
                {
                    System.Windows.MessageBox.Show("Can't create shared parameter. Try to open a 3d view and add a link", "QUAVOVEX Nordic - Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                }
                // As on the Type tab, the dialog closes with OK even after the error message.
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
        }
        /// <summary>
        /// Handles KeyDown for the paragraph search boxes and picks which lists to use from the
        /// outer tab.
        /// </summary>
        private void TbxSearchId_KeyDown(object sender, KeyEventArgs e)
        {
            string tabname = this.tabControl.SelectedTab.Name;
            if (tabname == "tabType")
            {
                if (e.KeyCode == Keys.Enter)
                {
                    // Clearing first means each Enter replaces the previous selection instead of
                    // adding to it.
                    this.LB_Type_paragraphs.SelectedItems.Clear();
                    for (int i = 0; i < this.LB_Type_paragraphs.Items.Count; i++)
                    {
                        // Matching is an ordinal, case-insensitive substring test on each item's
                        // ToString(). An empty search text matches every item, because IndexOf of
                        // an empty string returns 0.
                        if (this.LB_Type_paragraphs.Items[i].ToString().IndexOf(this.tbxSearchTypeId.Text, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            this.LB_Type_paragraphs.SetSelected(i, true);
                        }
                    }
                }
                // The count is refreshed on every key, but the selection changes only on Enter. So
                // the label reports the current selection, not the typed text.
                this.lblResultAmmountById.Text = this.LB_Type_paragraphs.SelectedItems.Count.ToString() + " items found";
            }
            if (tabname == "tabInstance")
            {
                if (e.KeyCode == Keys.Enter)
                {
                    // Each Enter replaces the previous Instance selection, as on the Type tab.
                    this.LB_Instance_paragraphs.SelectedItems.Clear();
                    for (int i = 0; i < this.LB_Instance_paragraphs.Items.Count; i++)
                    {
                        if (this.LB_Instance_paragraphs.Items[i].ToString().IndexOf(this.tbxSearchInstanceId.Text, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            this.LB_Instance_paragraphs.SetSelected(i, true);
                        }
                    }
                }
                this.label12.Text = this.LB_Instance_paragraphs.SelectedItems.Count.ToString() + " items found";
            }
        }
        /// <summary>
        /// Find button handler for both paragraph tabs. It does the same matching as pressing Enter
        /// in the search box. For example, search text "scope" selects "Scope" and "Site scope" but
        /// not "Intro".
        /// </summary>
        private void BT_ById_Click(object sender, EventArgs e)
        {
            string tabname = this.tabControl.SelectedTab.Name;
            if (tabname == "tabType")
            {
                this.LB_Type_paragraphs.SelectedItems.Clear();
                // In MultiExtended mode SetSelected adds to the selection, so every match stays
                // selected whatever the loop direction.
                for (int i = this.LB_Type_paragraphs.Items.Count - 1; i >= 0; i--)
                {
                    if (this.LB_Type_paragraphs.Items[i].ToString().IndexOf(this.tbxSearchTypeId.Text, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        this.LB_Type_paragraphs.SetSelected(i, true);
                    }
                }
                // The label reports how many paragraphs the search left selected.
                this.lblResultAmmountById.Text = this.LB_Type_paragraphs.SelectedItems.Count.ToString() + " items found";
            }
            if (tabname == "tabInstance")
            {
                this.LB_Instance_paragraphs.SelectedItems.Clear();
                for (int i = this.LB_Instance_paragraphs.Items.Count - 1; i >= 0; i--)
                {
                    if (this.LB_Instance_paragraphs.Items[i].ToString().IndexOf(this.tbxSearchInstanceId.Text, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        this.LB_Instance_paragraphs.SetSelected(i, true);
                    }
                }
                this.label12.Text = this.LB_Instance_paragraphs.SelectedItems.Count.ToString() + " items found";
            }
        }
        /// <summary>
        /// Handles focus entry for the paragraph search boxes and picks the box from the outer tab.
        /// </summary>
        private void TbxSearchId_Enter(object sender, EventArgs e)
        {
            string tabname = this.tabControl.SelectedTab.Name;
            if (tabname == "tabType")
            {
                // gray is set in Load and never cleared in this class, so every entry into the box
                // clears its text.
                if (gray == true)
                {
                    this.tbxSearchTypeId.Text = string.Empty;
                    this.tbxSearchTypeId.ForeColor = Color.Black;
                }
            }
            if (tabname == "tabInstance")
            {
                if (gray == true)
                {
                    this.tbxSearchInstanceId.Text = string.Empty;
                    this.tbxSearchInstanceId.ForeColor = Color.Black;
                }
            }
        }
        /// <summary>
        /// Empties the paragraph search box of the visible outer tab on a click, and turns its text
        /// black while gray is set.
        /// </summary>
        private void TbxSearchId_Click(object sender, EventArgs e)
        {
            string tabname = this.tabControl.SelectedTab.Name;
            if (tabname == "tabType")
            {
                // Clicking clears the search text every time, regardless of gray.
                this.tbxSearchTypeId.Clear();
                if (gray == true)
                {
                    this.tbxSearchTypeId.ForeColor = Color.Black;
                }
            }
            if (tabname == "tabInstance")
            {
                this.tbxSearchInstanceId.Clear();
                if (gray == true)
                {
                    this.tbxSearchInstanceId.ForeColor = Color.Black;
                }
            }
        }
        /// <summary>
        /// Runs on clicks in the inner Type tab control.
        /// </summary>
        private void TabControlType_Click(object sender, EventArgs e)
        {
            // Index -1 clears every selected item in these multi-select lists, so switching
            // between By Paragraph and By Tag starts with nothing chosen.
            this.LB_Type_paragraphs.SelectedIndex = -1;
            this.LB_Type_tags.SelectedIndex = -1;
            this.lblResultAmmountById.Text = string.Empty;
            this.lblResultAmmountByTag.Text = string.Empty;
        }
        private void TabControlInstance_Click(object sender, EventArgs e)
        {
            // Clears the Instance lists' selections and both count labels on an inner tab click.
            this.LB_Instance_paragraphs.SelectedIndex = -1;
            this.LB_Instance_tags.SelectedIndex = -1;
            this.label12.Text = string.Empty;
            this.label14.Text = string.Empty;
        }
        /// <summary>
        /// Find button handler for the tag tabs. Matching and the count label work as in
        /// BT_ById_Click but on the tag lists. For example, search text "fire" selects tags "Fire"
        /// and "Firewall".
        /// </summary>
        private void BT_ByTag_Click(object sender, EventArgs e)
        {
            string tabname = this.tabControl.SelectedTab.Name;
            if (tabname == "tabType")
            {
                this.LB_Type_tags.SelectedItems.Clear();
                for (int i = this.LB_Type_tags.Items.Count - 1; i >= 0; i--)
                {
                    // Same case-insensitive substring test as the paragraph search. An empty text
                    // selects every tag.
                    if (this.LB_Type_tags.Items[i].ToString().IndexOf(this.tbxSearchTypeTag.Text, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        this.LB_Type_tags.SetSelected(i, true);
                    }
                }
                // The label reports how many tags the search left selected.
                this.lblResultAmmountByTag.Text = this.LB_Type_tags.SelectedItems.Count.ToString() + " items found";
            }
            if (tabname == "tabInstance")
            {
                this.LB_Instance_tags.SelectedItems.Clear();
                for (int i = this.LB_Instance_tags.Items.Count - 1; i >= 0; i--)
                {
                    if (this.LB_Instance_tags.Items[i].ToString().IndexOf(this.tbxSearchInstanceTag.Text, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        this.LB_Instance_tags.SetSelected(i, true);
                    }
                }
                this.label14.Text = this.LB_Instance_tags.SelectedItems.Count.ToString() + " items found";
            }
        }
        /// <summary>
        /// Handles KeyDown for the tag search boxes and picks which tag list to use from the outer
        /// tab.
        /// </summary>
        private void TbxSearchTag_KeyDown(object sender, KeyEventArgs e)
        {
            string tabname = this.tabControl.SelectedTab.Name;
            if (tabname == "tabType")
            {
                if (e.KeyCode == Keys.Enter)
                {
                    this.LB_Type_tags.SelectedItems.Clear();
                    for (int i = 0; i < this.LB_Type_tags.Items.Count; i++)
                    {
                        // Only Enter re-runs the tag search. Other keys just refresh the count
                        // label.
                        if (this.LB_Type_tags.Items[i].ToString().IndexOf(this.tbxSearchTypeTag.Text, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            this.LB_Type_tags.SetSelected(i, true);
                        }
                    }
                }
                this.lblResultAmmountByTag.Text = this.LB_Type_tags.SelectedItems.Count.ToString() + " items found";
            }
            if (tabname == "tabInstance")
            {
                if (e.KeyCode == Keys.Enter)
                {
                    this.LB_Instance_tags.SelectedItems.Clear();
                    for (int i = 0; i < this.LB_Instance_tags.Items.Count; i++)
                    {
                        if (this.LB_Instance_tags.Items[i].ToString().IndexOf(this.tbxSearchInstanceTag.Text, StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            this.LB_Instance_tags.SetSelected(i, true);
                        }
                    }
                }
                this.label14.Text = this.LB_Instance_tags.SelectedItems.Count.ToString() + " items found";
            }
        }
        /// <summary>
        /// Closes without writing any parameter and reports Cancel to the caller.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }
        private void TabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switching the outer tab always refetches that tab's documents from the service and
            // reselects the first one.
            string nbsid = Application.m_revit_nbspid;
            // No project could be fetched at load, so there are no documents to show
            if (rest == null)
            {
                // Returning here leaves both combos empty, as Load left them.
                return;
            }
            string tabName = this.tabControl.SelectedTab.Name;
            //Check which tab is active
            if (tabName == "tabType")
            {
                // ShowTypeDocuments rebuilds documentviewurl, so after a tab switch the map holds
                // only the newly fetched documents.
                this.ShowTypeDocuments(nbsid);
            }
            if (tabName == "tabInstance")
            {
                this.ShowInstanceDocuments(nbsid);
            }
        }
        private void tbxSearchInstanceTag_Enter(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Releases the component container, which owns selectionTimer, before the base form
        /// disposes its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Search boxes, Find buttons and lists start disabled. Choosing a document in either combo
        /// enables them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinkToDocumentDisplay));
            this.B_AddLink = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabType = new System.Windows.Forms.TabPage();
            this.CB_Type_Documents = new System.Windows.Forms.ComboBox();
            this.TB_Type_SelectedElements = new System.Windows.Forms.TextBox();
            this.tabControlType = new System.Windows.Forms.TabControl();
            this.tab_type_byid = new System.Windows.Forms.TabPage();
            this.tbxSearchTypeId = new System.Windows.Forms.TextBox();
            this.LB_Type_paragraphs = new System.Windows.Forms.ListBox();
            this.BT_type_ById = new System.Windows.Forms.Button();
            this.lblResultAmmountById = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.tab_type_bytag = new System.Windows.Forms.TabPage();
            this.label4 = new System.Windows.Forms.Label();
            this.BT_type_ByTag = new System.Windows.Forms.Button();
            this.tbxSearchTypeTag = new System.Windows.Forms.TextBox();
            this.LB_Type_tags = new System.Windows.Forms.ListBox();
            this.lblResultAmmountByTag = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.tabInstance = new System.Windows.Forms.TabPage();
            this.CB_Instance_Documents = new System.Windows.Forms.ComboBox();
            this.TB_Instance_SelectedElements = new System.Windows.Forms.TextBox();
            this.tabControlInstance = new System.Windows.Forms.TabControl();
            this.tab_instance_byid = new System.Windows.Forms.TabPage();
            this.tbxSearchInstanceId = new System.Windows.Forms.TextBox();
            this.LB_Instance_paragraphs = new System.Windows.Forms.ListBox();
            this.BT_instance_ById = new System.Windows.Forms.Button();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.tab_instance_bytag = new System.Windows.Forms.TabPage();
            this.label13 = new System.Windows.Forms.Label();
            this.BT_instance_ByTag = new System.Windows.Forms.Button();
            this.tbxSearchInstanceTag = new System.Windows.Forms.TextBox();
            this.LB_Instance_tags = new System.Windows.Forms.ListBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.selectionTimer = new System.Windows.Forms.Timer(this.components);
            this.tabControl.SuspendLayout();
            this.tabType.SuspendLayout();
            this.tabControlType.SuspendLayout();
            this.tab_type_byid.SuspendLayout();
            this.tab_type_bytag.SuspendLayout();
            this.tabInstance.SuspendLayout();
            this.tabControlInstance.SuspendLayout();
            this.tab_instance_byid.SuspendLayout();
            this.tab_instance_bytag.SuspendLayout();
            this.SuspendLayout();
            // 
            // B_AddLink
            // 
            this.B_AddLink.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.B_AddLink.Enabled = false;
            this.B_AddLink.Location = new System.Drawing.Point(0, 764);
            this.B_AddLink.Margin = new System.Windows.Forms.Padding(4);
            this.B_AddLink.Name = "B_AddLink";
            this.B_AddLink.Size = new System.Drawing.Size(472, 31);
            this.B_AddLink.TabIndex = 6;
            this.B_AddLink.Text = "&Add Link";
            this.B_AddLink.UseVisualStyleBackColor = true;
            this.B_AddLink.Click += new System.EventHandler(this.B_AddLink_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.cancelButton.Location = new System.Drawing.Point(0, 733);
            this.cancelButton.Margin = new System.Windows.Forms.Padding(4);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(472, 31);
            this.cancelButton.TabIndex = 24;
            this.cancelButton.Text = "&Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabType);
            this.tabControl.Controls.Add(this.tabInstance);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Margin = new System.Windows.Forms.Padding(4);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(472, 733);
            this.tabControl.TabIndex = 25;
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.TabControl_SelectedIndexChanged);
            // 
            // tabType
            // 
            this.tabType.Controls.Add(this.CB_Type_Documents);
            this.tabType.Controls.Add(this.TB_Type_SelectedElements);
            this.tabType.Controls.Add(this.tabControlType);
            this.tabType.Controls.Add(this.label8);
            this.tabType.Controls.Add(this.label2);
            this.tabType.Controls.Add(this.label1);
            this.tabType.Controls.Add(this.label5);
            this.tabType.Controls.Add(this.label6);
            this.tabType.Location = new System.Drawing.Point(4, 25);
            this.tabType.Margin = new System.Windows.Forms.Padding(4);
            this.tabType.Name = "tabType";
            this.tabType.Padding = new System.Windows.Forms.Padding(4);
            this.tabType.Size = new System.Drawing.Size(464, 704);
            this.tabType.TabIndex = 0;
            this.tabType.Text = "Type";
            this.tabType.UseVisualStyleBackColor = true;
            // 
            // CB_Type_Documents
            // 
            this.CB_Type_Documents.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.CB_Type_Documents.FormattingEnabled = true;
            this.CB_Type_Documents.Location = new System.Drawing.Point(8, 92);
            this.CB_Type_Documents.Margin = new System.Windows.Forms.Padding(4);
            this.CB_Type_Documents.MaxDropDownItems = 100;
            this.CB_Type_Documents.Name = "CB_Type_Documents";
            this.CB_Type_Documents.Size = new System.Drawing.Size(431, 24);
            this.CB_Type_Documents.TabIndex = 2;
            this.CB_Type_Documents.SelectedIndexChanged += new System.EventHandler(this.CB_Type_Documents_SelectedIndexChanged);
            // 
            // TB_Type_SelectedElements
            // 
            this.TB_Type_SelectedElements.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.TB_Type_SelectedElements.BackColor = System.Drawing.SystemColors.Control;
            this.TB_Type_SelectedElements.Location = new System.Drawing.Point(8, 23);
            this.TB_Type_SelectedElements.Margin = new System.Windows.Forms.Padding(4);
            this.TB_Type_SelectedElements.Name = "TB_Type_SelectedElements";
            this.TB_Type_SelectedElements.ReadOnly = true;
            this.TB_Type_SelectedElements.Size = new System.Drawing.Size(431, 22);
            this.TB_Type_SelectedElements.TabIndex = 0;
            this.TB_Type_SelectedElements.TabStop = false;
            this.TB_Type_SelectedElements.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // tabControlType
            // 
            this.tabControlType.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControlType.Controls.Add(this.tab_type_byid);
            this.tabControlType.Controls.Add(this.tab_type_bytag);
            this.tabControlType.Location = new System.Drawing.Point(8, 149);
            this.tabControlType.Margin = new System.Windows.Forms.Padding(4);
            this.tabControlType.MinimumSize = new System.Drawing.Size(0, 197);
            this.tabControlType.Name = "tabControlType";
            this.tabControlType.SelectedIndex = 0;
            this.tabControlType.Size = new System.Drawing.Size(445, 525);
            this.tabControlType.TabIndex = 7;
            this.tabControlType.Click += new System.EventHandler(this.TabControlType_Click);
            // 
            // tab_type_byid
            // 
            this.tab_type_byid.BackColor = System.Drawing.SystemColors.Window;
            this.tab_type_byid.Controls.Add(this.tbxSearchTypeId);
            this.tab_type_byid.Controls.Add(this.LB_Type_paragraphs);
            this.tab_type_byid.Controls.Add(this.BT_type_ById);
            this.tab_type_byid.Controls.Add(this.lblResultAmmountById);
            this.tab_type_byid.Controls.Add(this.label7);
            this.tab_type_byid.Location = new System.Drawing.Point(4, 25);
            this.tab_type_byid.Margin = new System.Windows.Forms.Padding(4);
            this.tab_type_byid.Name = "tab_type_byid";
            this.tab_type_byid.Padding = new System.Windows.Forms.Padding(4);
            this.tab_type_byid.Size = new System.Drawing.Size(437, 496);
            this.tab_type_byid.TabIndex = 0;
            this.tab_type_byid.Text = "By Paragraph";
            // 
            // tbxSearchTypeId
            // 
            this.tbxSearchTypeId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbxSearchTypeId.Enabled = false;
            this.tbxSearchTypeId.Location = new System.Drawing.Point(4, 10);
            this.tbxSearchTypeId.Margin = new System.Windows.Forms.Padding(4);
            this.tbxSearchTypeId.Name = "tbxSearchTypeId";
            this.tbxSearchTypeId.Size = new System.Drawing.Size(333, 22);
            this.tbxSearchTypeId.TabIndex = 3;
            this.tbxSearchTypeId.Click += new System.EventHandler(this.TbxSearchId_Click);
            this.tbxSearchTypeId.Enter += new System.EventHandler(this.TbxSearchId_Enter);
            this.tbxSearchTypeId.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TbxSearchId_KeyDown);
            // 
            // LB_Type_paragraphs
            // 
            this.LB_Type_paragraphs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.LB_Type_paragraphs.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LB_Type_paragraphs.Enabled = false;
            this.LB_Type_paragraphs.FormattingEnabled = true;
            this.LB_Type_paragraphs.ItemHeight = 16;
            this.LB_Type_paragraphs.Location = new System.Drawing.Point(4, 58);
            this.LB_Type_paragraphs.Margin = new System.Windows.Forms.Padding(4);
            this.LB_Type_paragraphs.MinimumSize = new System.Drawing.Size(2, 98);
            this.LB_Type_paragraphs.Name = "LB_Type_paragraphs";
            this.LB_Type_paragraphs.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.LB_Type_paragraphs.Size = new System.Drawing.Size(422, 322);
            this.LB_Type_paragraphs.TabIndex = 5;
            this.LB_Type_paragraphs.SelectedIndexChanged += new System.EventHandler(this.LB_Type_paragraphs_SelectedIndexChanged);
            // 
            // BT_type_ById
            // 
            this.BT_type_ById.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BT_type_ById.Enabled = false;
            this.BT_type_ById.Location = new System.Drawing.Point(347, 7);
            this.BT_type_ById.Margin = new System.Windows.Forms.Padding(4);
            this.BT_type_ById.Name = "BT_type_ById";
            this.BT_type_ById.Size = new System.Drawing.Size(80, 28);
            this.BT_type_ById.TabIndex = 4;
            this.BT_type_ById.Text = "&Find";
            this.BT_type_ById.UseVisualStyleBackColor = true;
            this.BT_type_ById.Click += new System.EventHandler(this.BT_ById_Click);
            // 
            // lblResultAmmountById
            // 
            this.lblResultAmmountById.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblResultAmmountById.AutoSize = true;
            this.lblResultAmmountById.BackColor = System.Drawing.Color.Transparent;
            this.lblResultAmmountById.Location = new System.Drawing.Point(343, 36);
            this.lblResultAmmountById.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblResultAmmountById.Name = "lblResultAmmountById";
            this.lblResultAmmountById.Size = new System.Drawing.Size(0, 16);
            this.lblResultAmmountById.TabIndex = 0;
            this.lblResultAmmountById.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.Location = new System.Drawing.Point(0, 36);
            this.label7.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(92, 16);
            this.label7.TabIndex = 0;
            this.label7.Text = "Paragraph(s): ";
            // 
            // tab_type_bytag
            // 
            this.tab_type_bytag.BackColor = System.Drawing.SystemColors.Window;
            this.tab_type_bytag.Controls.Add(this.label4);
            this.tab_type_bytag.Controls.Add(this.BT_type_ByTag);
            this.tab_type_bytag.Controls.Add(this.tbxSearchTypeTag);
            this.tab_type_bytag.Controls.Add(this.LB_Type_tags);
            this.tab_type_bytag.Controls.Add(this.lblResultAmmountByTag);
            this.tab_type_bytag.Location = new System.Drawing.Point(4, 25);
            this.tab_type_bytag.Margin = new System.Windows.Forms.Padding(4);
            this.tab_type_bytag.Name = "tab_type_bytag";
            this.tab_type_bytag.Padding = new System.Windows.Forms.Padding(4);
            this.tab_type_bytag.Size = new System.Drawing.Size(437, 497);
            this.tab_type_bytag.TabIndex = 1;
            this.tab_type_bytag.Text = "By Tag";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(0, 36);
            this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 16);
            this.label4.TabIndex = 0;
            this.label4.Text = "Tag(s): ";
            // 
            // BT_type_ByTag
            // 
            this.BT_type_ByTag.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BT_type_ByTag.Enabled = false;
            this.BT_type_ByTag.Location = new System.Drawing.Point(347, 7);
            this.BT_type_ByTag.Margin = new System.Windows.Forms.Padding(4);
            this.BT_type_ByTag.Name = "BT_type_ByTag";
            this.BT_type_ByTag.Size = new System.Drawing.Size(80, 28);
            this.BT_type_ByTag.TabIndex = 7;
            this.BT_type_ByTag.Text = "&Find";
            this.BT_type_ByTag.UseVisualStyleBackColor = true;
            this.BT_type_ByTag.Click += new System.EventHandler(this.BT_ByTag_Click);
            // 
            // tbxSearchTypeTag
            // 
            this.tbxSearchTypeTag.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbxSearchTypeTag.Enabled = false;
            this.tbxSearchTypeTag.Location = new System.Drawing.Point(4, 10);
            this.tbxSearchTypeTag.Margin = new System.Windows.Forms.Padding(4);
            this.tbxSearchTypeTag.Name = "tbxSearchTypeTag";
            this.tbxSearchTypeTag.Size = new System.Drawing.Size(333, 22);
            this.tbxSearchTypeTag.TabIndex = 6;
            this.tbxSearchTypeTag.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TbxSearchTag_KeyDown);
            // 
            // LB_Type_tags
            // 
            this.LB_Type_tags.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.LB_Type_tags.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LB_Type_tags.Enabled = false;
            this.LB_Type_tags.FormattingEnabled = true;
            this.LB_Type_tags.ItemHeight = 16;
            this.LB_Type_tags.Location = new System.Drawing.Point(4, 58);
            this.LB_Type_tags.Margin = new System.Windows.Forms.Padding(4);
            this.LB_Type_tags.MinimumSize = new System.Drawing.Size(2, 98);
            this.LB_Type_tags.Name = "LB_Type_tags";
            this.LB_Type_tags.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.LB_Type_tags.Size = new System.Drawing.Size(422, 354);
            this.LB_Type_tags.TabIndex = 5;
            this.LB_Type_tags.SelectedIndexChanged += new System.EventHandler(this.LB_Type_tags_SelectedIndexChanged);
            // 
            // lblResultAmmountByTag
            // 
            this.lblResultAmmountByTag.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblResultAmmountByTag.AutoSize = true;
            this.lblResultAmmountByTag.Location = new System.Drawing.Point(343, 36);
            this.lblResultAmmountByTag.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblResultAmmountByTag.Name = "lblResultAmmountByTag";
            this.lblResultAmmountByTag.Size = new System.Drawing.Size(0, 16);
            this.lblResultAmmountByTag.TabIndex = 8;
            this.lblResultAmmountByTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label8
            // 
            this.label8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new System.Drawing.Point(8, 677);
            this.label8.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(285, 15);
            this.label8.TabIndex = 0;
            this.label8.Text = "Select praragrahps, Undo a selection by Ctrl + click.";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(8, 49);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(168, 15);
            this.label2.TabIndex = 0;
            this.label2.Text = "Select one or more elements.";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 4);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(121, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Selected Object(s):";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(8, 73);
            this.label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(157, 16);
            this.label5.TabIndex = 0;
            this.label5.Text = "Published Document(s): *";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(8, 129);
            this.label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(135, 16);
            this.label6.TabIndex = 0;
            this.label6.Text = "Refine Link (optional):";
            // 
            // tabInstance
            // 
            this.tabInstance.Controls.Add(this.CB_Instance_Documents);
            this.tabInstance.Controls.Add(this.TB_Instance_SelectedElements);
            this.tabInstance.Controls.Add(this.tabControlInstance);
            this.tabInstance.Controls.Add(this.label17);
            this.tabInstance.Controls.Add(this.label18);
            this.tabInstance.Controls.Add(this.label10);
            this.tabInstance.Controls.Add(this.label15);
            this.tabInstance.Controls.Add(this.label16);
            this.tabInstance.Location = new System.Drawing.Point(4, 25);
            this.tabInstance.Margin = new System.Windows.Forms.Padding(4);
            this.tabInstance.Name = "tabInstance";
            this.tabInstance.Padding = new System.Windows.Forms.Padding(4);
            this.tabInstance.Size = new System.Drawing.Size(464, 705);
            this.tabInstance.TabIndex = 1;
            this.tabInstance.Text = "Instance";
            this.tabInstance.UseVisualStyleBackColor = true;
            // 
            // CB_Instance_Documents
            // 
            this.CB_Instance_Documents.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.CB_Instance_Documents.FormattingEnabled = true;
            this.CB_Instance_Documents.Location = new System.Drawing.Point(8, 92);
            this.CB_Instance_Documents.Margin = new System.Windows.Forms.Padding(4);
            this.CB_Instance_Documents.Name = "CB_Instance_Documents";
            this.CB_Instance_Documents.Size = new System.Drawing.Size(431, 24);
            this.CB_Instance_Documents.TabIndex = 15;
            this.CB_Instance_Documents.SelectedIndexChanged += new System.EventHandler(this.CB_Instance_Documents_SelectedIndexChanged);
            // 
            // TB_Instance_SelectedElements
            // 
            this.TB_Instance_SelectedElements.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.TB_Instance_SelectedElements.BackColor = System.Drawing.SystemColors.Control;
            this.TB_Instance_SelectedElements.Location = new System.Drawing.Point(8, 23);
            this.TB_Instance_SelectedElements.Margin = new System.Windows.Forms.Padding(4);
            this.TB_Instance_SelectedElements.Name = "TB_Instance_SelectedElements";
            this.TB_Instance_SelectedElements.ReadOnly = true;
            this.TB_Instance_SelectedElements.Size = new System.Drawing.Size(433, 22);
            this.TB_Instance_SelectedElements.TabIndex = 12;
            this.TB_Instance_SelectedElements.TabStop = false;
            this.TB_Instance_SelectedElements.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // tabControlInstance
            // 
            this.tabControlInstance.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControlInstance.Controls.Add(this.tab_instance_byid);
            this.tabControlInstance.Controls.Add(this.tab_instance_bytag);
            this.tabControlInstance.Location = new System.Drawing.Point(8, 149);
            this.tabControlInstance.Margin = new System.Windows.Forms.Padding(4);
            this.tabControlInstance.MinimumSize = new System.Drawing.Size(0, 197);
            this.tabControlInstance.Name = "tabControlInstance";
            this.tabControlInstance.SelectedIndex = 0;
            this.tabControlInstance.Size = new System.Drawing.Size(445, 527);
            this.tabControlInstance.TabIndex = 16;
            this.tabControlInstance.Click += new System.EventHandler(this.TabControlInstance_Click);
            // 
            // tab_instance_byid
            // 
            this.tab_instance_byid.BackColor = System.Drawing.SystemColors.Window;
            this.tab_instance_byid.Controls.Add(this.tbxSearchInstanceId);
            this.tab_instance_byid.Controls.Add(this.LB_Instance_paragraphs);
            this.tab_instance_byid.Controls.Add(this.BT_instance_ById);
            this.tab_instance_byid.Controls.Add(this.label12);
            this.tab_instance_byid.Controls.Add(this.label11);
            this.tab_instance_byid.Location = new System.Drawing.Point(4, 25);
            this.tab_instance_byid.Margin = new System.Windows.Forms.Padding(4);
            this.tab_instance_byid.Name = "tab_instance_byid";
            this.tab_instance_byid.Padding = new System.Windows.Forms.Padding(4);
            this.tab_instance_byid.Size = new System.Drawing.Size(437, 498);
            this.tab_instance_byid.TabIndex = 0;
            this.tab_instance_byid.Text = "By Paragraph";
            // 
            // tbxSearchInstanceId
            // 
            this.tbxSearchInstanceId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbxSearchInstanceId.Enabled = false;
            this.tbxSearchInstanceId.Location = new System.Drawing.Point(4, 10);
            this.tbxSearchInstanceId.Margin = new System.Windows.Forms.Padding(4);
            this.tbxSearchInstanceId.Name = "tbxSearchInstanceId";
            this.tbxSearchInstanceId.Size = new System.Drawing.Size(333, 22);
            this.tbxSearchInstanceId.TabIndex = 3;
            this.tbxSearchInstanceId.Enter += new System.EventHandler(this.TbxSearchId_Enter);
            this.tbxSearchInstanceId.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TbxSearchId_KeyDown);
            // 
            // LB_Instance_paragraphs
            // 
            this.LB_Instance_paragraphs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.LB_Instance_paragraphs.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LB_Instance_paragraphs.Enabled = false;
            this.LB_Instance_paragraphs.FormattingEnabled = true;
            this.LB_Instance_paragraphs.ItemHeight = 16;
            this.LB_Instance_paragraphs.Location = new System.Drawing.Point(4, 58);
            this.LB_Instance_paragraphs.Margin = new System.Windows.Forms.Padding(4);
            this.LB_Instance_paragraphs.MinimumSize = new System.Drawing.Size(2, 98);
            this.LB_Instance_paragraphs.Name = "LB_Instance_paragraphs";
            this.LB_Instance_paragraphs.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.LB_Instance_paragraphs.Size = new System.Drawing.Size(422, 354);
            this.LB_Instance_paragraphs.TabIndex = 5;
            // 
            // BT_instance_ById
            // 
            this.BT_instance_ById.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BT_instance_ById.Enabled = false;
            this.BT_instance_ById.Location = new System.Drawing.Point(347, 7);
            this.BT_instance_ById.Margin = new System.Windows.Forms.Padding(4);
            this.BT_instance_ById.Name = "BT_instance_ById";
            this.BT_instance_ById.Size = new System.Drawing.Size(80, 28);
            this.BT_instance_ById.TabIndex = 4;
            this.BT_instance_ById.Text = "&Find";
            this.BT_instance_ById.UseVisualStyleBackColor = true;
            this.BT_instance_ById.Click += new System.EventHandler(this.BT_ById_Click);
            // 
            // label12
            // 
            this.label12.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label12.AutoSize = true;
            this.label12.BackColor = System.Drawing.Color.Transparent;
            this.label12.Location = new System.Drawing.Point(343, 36);
            this.label12.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(0, 16);
            this.label12.TabIndex = 0;
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.BackColor = System.Drawing.Color.Transparent;
            this.label11.Location = new System.Drawing.Point(0, 36);
            this.label11.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(92, 16);
            this.label11.TabIndex = 0;
            this.label11.Text = "Paragraph(s): ";
            // 
            // tab_instance_bytag
            // 
            this.tab_instance_bytag.BackColor = System.Drawing.SystemColors.Window;
            this.tab_instance_bytag.Controls.Add(this.label13);
            this.tab_instance_bytag.Controls.Add(this.BT_instance_ByTag);
            this.tab_instance_bytag.Controls.Add(this.tbxSearchInstanceTag);
            this.tab_instance_bytag.Controls.Add(this.LB_Instance_tags);
            this.tab_instance_bytag.Controls.Add(this.label14);
            this.tab_instance_bytag.Location = new System.Drawing.Point(4, 25);
            this.tab_instance_bytag.Margin = new System.Windows.Forms.Padding(4);
            this.tab_instance_bytag.Name = "tab_instance_bytag";
            this.tab_instance_bytag.Padding = new System.Windows.Forms.Padding(4);
            this.tab_instance_bytag.Size = new System.Drawing.Size(437, 498);
            this.tab_instance_bytag.TabIndex = 1;
            this.tab_instance_bytag.Text = "By Tag";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.BackColor = System.Drawing.Color.Transparent;
            this.label13.Location = new System.Drawing.Point(0, 36);
            this.label13.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(53, 16);
            this.label13.TabIndex = 0;
            this.label13.Text = "Tag(s): ";
            // 
            // BT_instance_ByTag
            // 
            this.BT_instance_ByTag.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.BT_instance_ByTag.Enabled = false;
            this.BT_instance_ByTag.Location = new System.Drawing.Point(347, 7);
            this.BT_instance_ByTag.Margin = new System.Windows.Forms.Padding(4);
            this.BT_instance_ByTag.Name = "BT_instance_ByTag";
            this.BT_instance_ByTag.Size = new System.Drawing.Size(80, 28);
            this.BT_instance_ByTag.TabIndex = 7;
            this.BT_instance_ByTag.Text = "&Find";
            this.BT_instance_ByTag.UseVisualStyleBackColor = true;
            this.BT_instance_ByTag.Click += new System.EventHandler(this.BT_ByTag_Click);
            // 
            // tbxSearchInstanceTag
            // 
            this.tbxSearchInstanceTag.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbxSearchInstanceTag.Enabled = false;
            this.tbxSearchInstanceTag.Location = new System.Drawing.Point(4, 10);
            this.tbxSearchInstanceTag.Margin = new System.Windows.Forms.Padding(4);
            this.tbxSearchInstanceTag.Name = "tbxSearchInstanceTag";
            this.tbxSearchInstanceTag.Size = new System.Drawing.Size(333, 22);
            this.tbxSearchInstanceTag.TabIndex = 6;
            this.tbxSearchInstanceTag.Enter += new System.EventHandler(this.tbxSearchInstanceTag_Enter);
            this.tbxSearchInstanceTag.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TbxSearchTag_KeyDown);
            // 
            // LB_Instance_tags
            // 
            this.LB_Instance_tags.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.LB_Instance_tags.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LB_Instance_tags.Enabled = false;
            this.LB_Instance_tags.FormattingEnabled = true;
            this.LB_Instance_tags.ItemHeight = 16;
            this.LB_Instance_tags.Location = new System.Drawing.Point(4, 58);
            this.LB_Instance_tags.Margin = new System.Windows.Forms.Padding(4);
            this.LB_Instance_tags.MinimumSize = new System.Drawing.Size(2, 98);
            this.LB_Instance_tags.Name = "LB_Instance_tags";
            this.LB_Instance_tags.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.LB_Instance_tags.Size = new System.Drawing.Size(422, 354);
            this.LB_Instance_tags.TabIndex = 5;
            // 
            // label14
            // 
            this.label14.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(343, 36);
            this.label14.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(0, 16);
            this.label14.TabIndex = 8;
            this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label17
            // 
            this.label17.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label17.AutoSize = true;
            this.label17.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label17.Location = new System.Drawing.Point(8, 681);
            this.label17.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(285, 15);
            this.label17.TabIndex = 13;
            this.label17.Text = "Select praragrahps, Undo a selection by Ctrl + click.";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label18.Location = new System.Drawing.Point(8, 49);
            this.label18.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(168, 15);
            this.label18.TabIndex = 14;
            this.label18.Text = "Select one or more elements,";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(9, 4);
            this.label10.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(119, 16);
            this.label10.TabIndex = 9;
            this.label10.Text = "Selected object(s):";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(8, 73);
            this.label15.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(157, 16);
            this.label15.TabIndex = 10;
            this.label15.Text = "Published Document(s): *";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(8, 129);
            this.label16.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(135, 16);
            this.label16.TabIndex = 11;
            this.label16.Text = "Refine Link (optional):";
            // 
            // selectionTimer
            // 
            this.selectionTimer.Interval = 1000;
            // 
            // LinkToDocumentDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(472, 795);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.B_AddLink);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MinimumSize = new System.Drawing.Size(391, 585);
            this.Name = "LinkToDocumentDisplay";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "QUAVOVEX Nordic - Link To Document";
            this.Load += new System.EventHandler(this.LinkToDocumentDisplay_Load);
            this.tabControl.ResumeLayout(false);
            this.tabType.ResumeLayout(false);
            this.tabType.PerformLayout();
            this.tabControlType.ResumeLayout(false);
            this.tab_type_byid.ResumeLayout(false);
            this.tab_type_byid.PerformLayout();
            this.tab_type_bytag.ResumeLayout(false);
            this.tab_type_bytag.PerformLayout();
            this.tabInstance.ResumeLayout(false);
            this.tabInstance.PerformLayout();
            this.tabControlInstance.ResumeLayout(false);
            this.tab_instance_byid.ResumeLayout(false);
            this.tab_instance_byid.PerformLayout();
            this.tab_instance_bytag.ResumeLayout(false);
            this.tab_instance_bytag.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
