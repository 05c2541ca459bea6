/*
 * Fetches a classification hierarchy for the active Revit document from a REST service and builds
 * a WinForms TreeView of it, which is kept in the static QUAVOVEXTempTreeView rather than shown.
 * GenerateTreenode reads the project id, calls the service, and hands the response to
 * FillTreeView. FillTreeView flattens the response into two shared static lists, one of
 * classification entries and one of component entries, partly through the recursive
 * CreateSubnodesForRoot. It then attaches TreeNodes by matching each entry's parent code against
 * node Tags. After sorting, repeated passes prune folder branches that end without a component.
 * FindInTreeView keeps its search state in static fields, so that repeated calls with the same
 * text step through the matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Diagnostics;
using RestService;
using System.Diagnostics.Eventing.Reader;
using DraveRio.RevitTools.Objects;
using TreeView = System.Windows.Forms.TreeView;
using View = Autodesk.Revit.DB.View;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using System.Windows.Controls;
using System.Drawing;
using System.Xml.Linq;
using Group = Autodesk.Revit.DB.Group;
using Newtonsoft.Json;
using static RestService.Rest;

namespace DraveRio.RevitTools
{
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    [Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.UsingCommandData)]

    public class CommandApplicationTreenode : Autodesk.Revit.UI.IExternalCommand
    {
        public static List<QUAVOVEXComponentsHierarchical> m_BSHierarchicalNodeslist = new List<QUAVOVEXComponentsHierarchical>();
        /// <summary>
        /// Flat list of classification (folder) entries filled by CreateSubnodesForRoot. Each
        /// parent's entry is added before the entries of its descendants, which lets FillTreeView
        /// attach the entries in list order.
        /// </summary>
        public static List<QUAVOVEXComponentsHierarchical> m_subBSHierarchicalNodeslist = new List<QUAVOVEXComponentsHierarchical>();

        /// <summary>
        /// Flat list of component entries, keyed by component Id. FillTreeView attaches these last
        /// with image index 2, after every folder node exists.
        /// </summary>
        public static List<QUAVOVEXComponentsHierarchical> m_subBSComponentsHierarchicallist = new List<QUAVOVEXComponentsHierarchical>();

        /// <summary>
        /// Both fields are replaced on each GenerateTreenode run, using the saved key and
        /// Application.BaseUrlDefault.
        /// </summary>
        private static string apiKey = string.Empty;
        private static Rest rest;

        /// <summary>
        /// Always returns Succeeded, because GenerateTreenode catches its own exceptions. The tree
        /// is only stored in QUAVOVEXTempTreeView, not shown here.
        /// </summary>
        public Result Execute(ExternalCommandData commandData
            , ref string message, ElementSet elements)
        {
            GenerateTreenode();

            return Result.Succeeded;

        }
        //---------------------
        public static TreeView QUAVOVEXTempTreeView;

        #region EventHandling methods & Controls
        /// <summary>
        /// Runs the whole build in order: fetch, flatten and attach, add icons, sort, prune,
        /// publish. Any exception is only logged, so on failure QUAVOVEXTempTreeView keeps whatever
        /// tree an earlier run stored.
        /// </summary>
        public static void
            GenerateTreenode()
        {

            try
            {
                // Called for its side effect: the id is then read back from
                // Application.m_revit_nbspid on the next line.
                CommandApplicationAddParameter.GetNBSPID(Application.m_UIApp.ActiveUIDocument.Document);
                string nbspid = Application.m_revit_nbspid;

                apiKey = Utilities.GetSavedApiKey();
                rest = new Rest(apiKey, Application.BaseUrlDefault);

                List<string> fields = new List<string>()
                {
                    "classificationcode",
                    "classificationcode_separator",
                    "classificationname",
                    "classificationserial",
                    "classification",
                    "id",
                    "name",
                    "revit_ifc"
                };

                // Fills rest.componentshierarchical_v2, which is read below. The fields list names
                // the attributes requested for each item.
                rest.GetComponentsHierarchical(nbspid, fields);

                // Cleared here because FillTreeView and CreateSubnodesForRoot only append to
                // these static lists, so a second run would otherwise add every entry twice.
                m_subBSHierarchicalNodeslist.Clear();
                m_subBSComponentsHierarchicallist.Clear();

                List<RootComponentHierarchical_v2> components = rest.componentshierarchical_v2.Components;

                TreeView mytreeview = new TreeView();
                // FillTreeView assigns image indexes 0, 1 and 2, so the ImageList built next must
                // keep that order of images.
                FillTreeView(components, mytreeview);
                CreateTreenodeImageList(mytreeview);
                // Sorts by node text at every level before pruning. Pruning finds leaves by their
                // image index, not by their position, so the order of these steps does not affect
                // which nodes are removed.
                mytreeview.Sort();

                //Remove branches that hold no components
                List<TreeNode> treenodestoremove = new List<TreeNode>();
                // The first pass only removes folders that are already leaves. A folder whose only
                // children were such leaves becomes a leaf itself and needs a later pass.
                RemoveNodesRecursive(mytreeview.Nodes[0], treenodestoremove);
                foreach (TreeNode node in treenodestoremove)
                {
                    mytreeview.Nodes.Remove(node);
                }
                treenodestoremove.Clear();

                // One pass per level of depth is enough to strip chains of empty folders. For
                // example, root → A → B, with B an empty folder, has depth 3. One pass removes B,
                // and the next removes A, which has become empty.
                int depth = GetDeepestChildNodeLevel(mytreeview.Nodes[0]);
                for (int level = 0; level < depth; level++)
                {
                    RemoveNodesRecursive(mytreeview.Nodes[0], treenodestoremove);
                    foreach (TreeNode node in treenodestoremove)
                    {
                        mytreeview.Nodes.Remove(node);
                    }
                }

                QUAVOVEXTempTreeView = mytreeview;

            }
            catch (Exception ex)
            {
                // Frame 0 is the frame that threw. GetFileLineNumber returns 0 when no debug
                // symbols are available.
                StackTrace st = new StackTrace(ex, true);
                StackFrame frame = st.GetFrame(0);
                int line = frame.GetFileLineNumber();
                Utilities.SaveToLog(ex.Message + "Line: " + line.ToString());
            }
        }

        /// <summary>
        /// A node with no children counts as level 1, and each parent adds one to its deepest
        /// child. For a root with one child that has one child, this gives 3.
        /// </summary>
        static int GetDeepestChildNodeLevel(TreeNode treeNode)
        {
            var childDepths = from TreeNode childNode in treeNode.Nodes
                              select GetDeepestChildNodeLevel(childNode);
            return !childDepths.Any() ? 1 : childDepths.Max() + 1;
        }
        /// <summary>
        /// Collects in pre-order every leaf that is not a component (image 2). This includes the
        /// root itself if it has no children.
        /// </summary>
        static void RemoveNodesRecursive(TreeNode treeNode, List<TreeNode> treenodestoremove)
        {
            if (treeNode.Nodes.Count == 0 && treeNode.ImageIndex != 2)
            {
                treenodestoremove.Add(treeNode);
            }
            foreach (TreeNode childnode in treeNode.Nodes)
            {
                RemoveNodesRecursive(childnode, treenodestoremove);
            }
        }
        /// <summary>
        /// The matches and the cursor persist between calls. This lets pressing search again with
        /// unchanged text move to the next match instead of searching again.
        /// </summary>
        private static readonly List<TreeNode> CurrentNodeMatches = new List<TreeNode>();
        static string LastSearchText;
        static int LastNodeIndex = 0;


        /// <summary>
        /// An empty or whitespace-only search text does nothing. This method enables button_run
        /// whenever a component node is selected, but never disables it.
        /// </summary>
        internal static void FindInTreeView(TreeView treeview, System.Windows.Forms.TextBox textBoxSearch, System.Windows.Forms.Button button_run)
        {
            string TextToSearch = textBoxSearch.Text.Trim();
            if (string.IsNullOrEmpty(TextToSearch))
            {

            }
            else
            {

                // New text: rebuild the match list from the first top-level node and restart the
                // cursor at 0.
                if (LastSearchText != TextToSearch)
                {
                    CurrentNodeMatches.Clear();
                    LastSearchText = TextToSearch;
                    LastNodeIndex = 0;
                    SearchNodes(TextToSearch, treeview.Nodes[0]);
                    if (CurrentNodeMatches?.Count == 1)
                    {

                        // With one match the cursor value has no effect, because match 0 is always
                        // selected.
                        LastNodeIndex++;
                        treeview.SelectedNode = CurrentNodeMatches[0];
                        if (!treeview.SelectedNode.IsExpanded)
                        {
                            treeview.SelectedNode.Expand();
                        }
                        treeview.Select();
                        if (treeview.SelectedNode?.ImageIndex == 2)
                        {
                            button_run.Enabled = true;
                        }

                    }
                    // Selects match 0 and advances the cursor to 1. No wrap is needed here,
                    // because this branch only runs with at least two matches.
                    if (CurrentNodeMatches?.Count > 1)
                    {

                        treeview.SelectedNode = CurrentNodeMatches[LastNodeIndex];
                        LastNodeIndex++;
                        if (!treeview.SelectedNode.IsExpanded)
                        {
                            treeview.SelectedNode.Expand();
                        }
                        treeview.Select();
                        if (treeview.SelectedNode?.ImageIndex == 2)
                        {
                            button_run.Enabled = true;
                        }

                    }
                    if (CurrentNodeMatches?.Count == 0)
                    {
                        System.Windows.MessageBox.Show("No Results found!", "QUAVOVEX Nordic - Error", MessageBoxButton.OK);
                        // Clearing the remembered text makes the next call with the same text
                        // search again instead of cycling through an empty list.
                        LastSearchText = null;
                    }
                }
                else
                {

                    // Same text as last time: the stored matches are reused, so nodes added or
                    // removed since then are not reflected.
                    if (CurrentNodeMatches?.Count == 1)
                    {

                        LastNodeIndex++;
                        treeview.SelectedNode = CurrentNodeMatches[0];
                        if (!treeview.SelectedNode.IsExpanded)
                        {
                            treeview.SelectedNode.Expand();
                        }
                        treeview.Select();
                        if (treeview.SelectedNode?.ImageIndex == 2)
                        {
                            button_run.Enabled = true;
                        }

                    }
                    // Cycles round-robin. With 3 matches, the first call (new text) selects 0.
                    // Later calls select 1, then 2 (the cursor reaches 3 and wraps to 0), then 0
                    // again.
                    if (CurrentNodeMatches?.Count > 1)
                    {

                        treeview.SelectedNode = CurrentNodeMatches[LastNodeIndex];
                        LastNodeIndex++;

                        if (LastNodeIndex >= CurrentNodeMatches.Count)
                        {
                            LastNodeIndex = 0;
                        }

                        if (!treeview.SelectedNode.IsExpanded)
                        {
                            treeview.SelectedNode.Expand();
                        }
                        treeview.Select();
                        if (treeview.SelectedNode?.ImageIndex == 2)
                        {
                            button_run.Enabled = true;
                        }

                    }
                }

            }
        }

        /// <summary>
        /// Image indexes must line up with FillTreeView: 0 for the root, 1 for classification
        /// folders, and 2 for components. Pruning and search both test for index 2.
        /// </summary>
        public static void
            CreateTreenodeImageList(TreeView treeView)
        {
            treeView.ImageList = new System.Windows.Forms.ImageList();
            treeView.ImageList.Images.
                Add(new Bitmap(global::DraveRio.RevitTools.Properties.Resources.
                    Folder));
            treeView.ImageList.Images.
                Add(new Bitmap(global::DraveRio.RevitTools.Properties.Resources.
                    Folder));
            treeView.ImageList.Images.
                Add(new Bitmap(global::DraveRio.RevitTools.Properties.Resources.
                    puzzle16x16));    
        }


        /// <summary>
        /// Builds the tree in three phases. First, the root and top-level classifications are added
        /// and their direct components collected. Second, deeper classifications are flattened by
        /// CreateSubnodesForRoot and attached. Third, all components are attached. The final
        /// component phase sits outside the try, so it still runs if an earlier phase throws.
        /// </summary>
        private static void
            FillTreeView(List<RootComponentHierarchical_v2> Components, TreeView treeView)
        {
            try
            {
                bool error = false;
                treeView.Nodes.Clear();
                //Root node for whole tree
                TreeNode rootnode = new TreeNode("root");
                rootnode.Text = "Classification";

                rootnode.Tag = "root";
                // Root text "Classification" with Tag "root". A top-level entry should not use
                // "root" as its code, since matching is by Tag.
                rootnode.SelectedImageIndex = rootnode.ImageIndex = 0;
                treeView.Nodes.Add(rootnode);

                int componentCount = Components.Count();

                for (int i = 0; i < componentCount; i++)
                {
                    string key;
                    string textcombined;



                    // The classification code becomes the Tag. Children and components find this
                    // node only by matching their parent code against it.
                    key = Components[i].Classificationcode;

                    textcombined = Components[i].Classificationcode;

                    // Text is "code - headline", or the bare code when the headline is empty. For
                    // example, code "X1" with headline "Walls" gives "X1 - Walls".
                    if (Components[i]?.Headline.Length > 0)
                    {
                        textcombined = string.Format("{0} - {1}", Components[i].Classificationcode,
                                                     Components[i].Headline);
                    }

                    TreeNode rootchildnode = new TreeNode(textcombined);
                    rootchildnode.Text = textcombined;
                    rootchildnode.Tag = key;
                    rootchildnode.SelectedImageIndex = rootchildnode.ImageIndex = 1;
                    treeView.Nodes[0].Nodes.Add(rootchildnode);

                    // A classification without direct components still goes on to have its Childs
                    // processed in the loop further down.
                    if (Components[i].Components.Count < 1)
                    {
                        continue;
                    }

                    //components-----------------------------------
                    List<string> keylist = new List<string>();

                    foreach (var component in (Components[i].Components))
                    {
                        // The displayed id joins code, separator and serial with nothing in
                        // between. For example, "X", "-" and "7" give "X-7", and with name "Door"
                        // the headline is "X-7 - Door". The component's Id, not this text, becomes
                        // its key.
                        string id = string.Format("{0}{1}{2}", component.Classificationcode,
                                     component.Classificationcode_separator, component.Classificationserial);      
                        var headline = id;

                        if (component?.Name.Length > 0)
                        {
                            headline = string.Format("{0} - {1}", id,
                                                      component.Name);
                        }

                        QUAVOVEXComponentsHierarchical c = new QUAVOVEXComponentsHierarchical()
                        {
                            Classificationcode = component.Id,
                            Headline = headline,
                            Parentclassificationcode = key
                        };


                        // Duplicates are skipped only within this one classification. The same Id
                        // under another classification is still listed, and the final phase keeps
                        // only the first.
                        if (!keylist.Contains(c.Classificationcode))
                        {
                            m_subBSComponentsHierarchicallist.Add(c);
                            keylist.Add(c.Classificationcode);
                        }

                    }


                }


                // Childs of each top-level classification are flattened into
                // m_subBSHierarchicalNodeslist, with that classification's code as their parent.
                int componentIndex = 0;
                List<ComponentChild_v2> Childnodes = new List<ComponentChild_v2>();
                // Indexes Components through componentIndex in step with the loop, so
                // componentIndex always matches the position of node.
                foreach (var node in Components.ToList())
                {
                    Childnodes.Clear();
                    // A copy, so the Clear above leaves the service's result whole
                    Childnodes = Components[componentIndex].Childs.ToList();
                    CreateSubnodesForRoot(Childnodes, Components[componentIndex].Classificationcode);
                    componentIndex++;

                }

                //create heirar node list object
                foreach (QUAVOVEXComponentsHierarchical node in m_subBSHierarchicalNodeslist.ToList())
                {
                    try
                    {
                        // Every entry is searched for from the root. This works in list order
                        // because each parent entry was added, and so attached, before its
                        // children.
                        TreeNode ParentNode = treeView.Nodes[0];

                        TreeNode tn = new TreeNode(node.Headline);
                        tn.Text = node.Headline;
                        tn.Tag = node.Classificationcode;
                        tn.SelectedImageIndex = tn.ImageIndex = 1;
                        //Check if child parent is same node, cant  have same nod id parent and child
                        if (node.Classificationcode != node.Parentclassificationcode)
                        {
                            //Recursive function, need to be called from here again
                            CreateTreeNodesRecursive(ParentNode, tn, node.Parentclassificationcode);
                        }
                        else
                        {
                            // An entry that names itself as parent is skipped and logged. One
                            // message box after the loop reports all such entries at once.
                            error = true;
                            Utilities.SaveToLog(String.Format("Creat subnodes error: {0} {1}", node.Classificationcode, node.Headline));
                        }

                    }
                    catch (Exception ex)
                    {
                        StackTrace st = new StackTrace(ex, true);
                        StackFrame frame = st.GetFrame(0);
                        int line = frame.GetFileLineNumber();
                        // Only the message is logged. A failure on one entry does not stop the
                        // remaining entries from being attached.
                        Utilities.SaveToLog(ex.Message);
                    }

                }

                if (error)
                {
                    System.Windows.MessageBox.Show("There was a problem generating the project classification tree.\nThere were items with the same ID.\nCheck the log to see which ones.", "QUAVOVEX Nordic - Error", MessageBoxButton.OK);
                }

            }
            catch (Exception ex)
            {
                StackTrace st = new StackTrace(ex, true);
                StackFrame frame = st.GetFrame(0);
                int line = frame.GetFileLineNumber();

                Utilities.SaveToLog(ex.Message);
            }

            // Components are attached last so that every folder they refer to is already in the
            // tree. A component whose parent code matches no Tag is dropped.
            List<string> keylist_ = new List<string>();
            foreach (QUAVOVEXComponentsHierarchical node in m_subBSComponentsHierarchicallist.Distinct().ToList())
            {
                TreeNode ParentNode = treeView.Nodes[0];
                TreeNode tn = new TreeNode(node.Headline);
                tn.Text = node.Headline;
                tn.Tag = node.Classificationcode;
                tn.SelectedImageIndex = tn.ImageIndex = 2;

                // Deduplicates by Id across the whole tree. When the same component appears under
                // several classifications, only the first listed parent code is used.
                if (!keylist_.Contains(tn.Tag as string))
                {
                    CreateTreeNodesRecursive(ParentNode, tn, node.Parentclassificationcode);
                    keylist_.Add(tn.Tag.ToString());
                }
            }

        }


        /// <summary>
        /// Recursively checks parent nodes to store content
        /// </summary>
        /// <param name="oParentNode"></param>
        /// <param name="node"></param>
        /// <param name="parentKey"></param>
        static void
            CreateTreeNodesRecursive(TreeNode oParentNode, TreeNode node, string parentKey)
        {
            // Attaches under every node at any depth whose Tag equals parentKey. When no Tag
            // matches, the node is silently not added.
            foreach (TreeNode tn in oParentNode.Nodes)
            {
                // A match does not stop the search. The walk continues into every subtree,
                // including the node just given a child.
                if (tn.Tag.ToString() == parentKey)
                {
                    tn.Nodes.Add(node);
                }
                CreateTreeNodesRecursive(tn, node, parentKey);
            }
        }

        /// <summary>
        /// Handles two levels per call. Each child gets an entry under parentkey. Each grandchild
        /// gets an entry under its child, and the grandchild's own Childs are passed to a recursive
        /// call. Components are collected at both levels. Entries are appended to the shared static
        /// lists, which GenerateTreenode clears beforehand.
        /// </summary>
        static void
            CreateSubnodesForRoot(List<ComponentChild_v2> Childnodes, string parentkey)
        {
            for (int i = 0; i < Childnodes.Count; i++)
            {
                string key = string.Empty;
                string text = string.Empty;
                string parentcode = string.Empty;

                key = Childnodes[i].Classificationcode;

                string textcombined = Childnodes[i].Classificationcode;

                // Same text rule as the top level: "code - headline", or just the code when the
                // headline is empty.
                if (Childnodes[i]?.Headline.Length > 0)
                {
                    textcombined = string.Format("{0} - {1}", key,
                                                 Childnodes[i].Headline);
                }

                text = textcombined;
                parentcode = parentkey;

                QUAVOVEXComponentsHierarchical childEntry = new QUAVOVEXComponentsHierarchical()
                {
                    Classificationcode = key,
                    Headline = text,
                    Parentclassificationcode = parentcode
                };

                // Added before any of this child's descendants, which keeps parents ahead of
                // children in the list.
                m_subBSHierarchicalNodeslist.Add(childEntry);


                if (Childnodes[i].Components.Count >= 1)
                {
                    //components-----------------------------------
                    List<string> keylist_ = new List<string>();

                    foreach (var component in (Childnodes[i].Components))
                    {
                        // Unlike the top level, the headline here always appends " - " and the
                        // name, even when the name is empty. For example, "X-7" with an empty name
                        // gives "X-7 - ".
                        var id = string.Format("{0}{1}{2}", component.Classificationcode,
                                     component.Classificationcode_separator, component.Classificationserial);

                        QUAVOVEXComponentsHierarchical c = new QUAVOVEXComponentsHierarchical()
                        {
                            Classificationcode = component.Id,
                            Headline = id + " - " + component.Name,
                            Parentclassificationcode = Childnodes[i].Classificationcode
                        };

                        if (!keylist_.Contains(c.Classificationcode))
                        {
                            m_subBSComponentsHierarchicallist.Add(c);
                            keylist_.Add(c.Classificationcode);
                        }
                    }


                }

                List<ComponentChild_v2> components_subsubchilds = new List<ComponentChild_v2>();

                try
                {
                    // If reading Childs throws, the empty list created above is kept and the
                    // grandchild level is skipped.
                    components_subsubchilds = Childnodes[i].Childs;
                }
                catch (Exception ex)
                {

                }

                if (components_subsubchilds.Count >= 1)
                {
                    for (int j = 0; j < components_subsubchilds.Count; j++)
                    {
                        string textcombined___ = components_subsubchilds[j].Classificationcode;

                        if (components_subsubchilds[j]?.Headline.Length > 0)
                        {
                            textcombined___ = string.Format("{0} - {1}", components_subsubchilds[j]?.Classificationcode,
                                                     components_subsubchilds[j]?.Headline);
                        }

                        // The parent is the child's code, not parentkey, so this entry nests one
                        // level below the child.
                        QUAVOVEXComponentsHierarchical grandchildEntry = new QUAVOVEXComponentsHierarchical()
                        {
                            Classificationcode = components_subsubchilds[j].Classificationcode,
                            Headline = textcombined___,
                            Parentclassificationcode = Childnodes[i].Classificationcode
                        };

                        m_subBSHierarchicalNodeslist.Add(grandchildEntry);


                        if (components_subsubchilds[j].Childs.Count >= 1)
                        {

                            try
                            {
                                List<ComponentChild_v2> components_subsubchilds_ = components_subsubchilds[j].Childs;
                                // The grandchild's code is passed as the parent, so the recursive
                                // call treats the grandchild's Childs as its first level. Any
                                // exception inside that whole subtree is swallowed, and entries
                                // appended before the throw remain in the lists.
                                CreateSubnodesForRoot(components_subsubchilds_, (components_subsubchilds[j].Classificationcode));
                            }
                            catch (Exception ex)
                            {

                            }

                        }


                        //components_subsubchilds_components-----------------------------------
                        if (components_subsubchilds[j].Components.Count >= 1)
                        {
                            List<string> keylist_s_ = new List<string>();

                            // Duplicates are again skipped only within this grandchild's own
                            // component list.
                            foreach (var component in (components_subsubchilds[j].Components))
                            {

                                var id = string.Format("{0}{1}{2}", component.Classificationcode,
                                     component.Classificationcode_separator, component.Classificationserial);
                                                        
                                QUAVOVEXComponentsHierarchical c = new QUAVOVEXComponentsHierarchical()
                                {
                                    Classificationcode = component.Id,
                                    Headline = id  + " - " + component.Name,
                                    Parentclassificationcode = components_subsubchilds[j].Classificationcode
                                };

                                if (!keylist_s_.Contains(c.Classificationcode))
                                {
                                    m_subBSComponentsHierarchicallist.Add(c);
                                    keylist_s_.Add(c.Classificationcode);
                                }

                            }

                        }
                    }

                }


            }



        }
        /// <summary>
        /// Depth-first pre-order walk. The loop moves across siblings through NextNode, and
        /// recursion enters each node's first child. Matching is a case-insensitive substring test
        /// on the displayed Text, and every match is appended to CurrentNodeMatches in visiting
        /// order.
        /// </summary>
        static void SearchNodes(string SearchText, TreeNode StartNode)
        {
            while (StartNode != null)
            {
                if (StartNode.Text.IndexOf(SearchText,
                    StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    CurrentNodeMatches.Add(StartNode);
                }
                if (StartNode.Nodes.Count != 0)
                {
                    SearchNodes(SearchText, StartNode.Nodes[0]);//Recursive Search
                }
                // NextNode is null after the last sibling, which ends this level and returns to
                // the parent's loop.
                StartNode = StartNode.NextNode;

            }
        }

        #endregion

    }
}
