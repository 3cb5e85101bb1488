/*
 * Shows a user's group memberships as a tree of groups, either with checkboxes for editing or
 * read-only. CreateChildControls first loads the user and their groups into m_user, then
 * optionally writes a caption and the display name, then builds a TreeView. In edit mode the tree
 * is bound to the whole group tree under RootUserGroupId; in read mode it is bound to the user's
 * own groups. The checkbox handlers change m_user's group list in memory, and SaveUserGroups
 * writes that list through the group repository. Settings live in ViewState and survive postbacks,
 * but m_user is reloaded every time the children are rebuilt, so in-memory edits last only until
 * the next rebuild unless they are saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using Rentara.Domain;
using Rentara.Repository;

namespace Rentara.Web.Controls
{
    /// <summary>
    /// As a naming container this control scopes the tree's fixed child ID, so several instances
    /// can share a page and FindControl can look the tree up by its short ID.
    /// </summary>
    [DefaultProperty("UserId"),
    ToolboxData("<{0}:UserUserGroupAdministration runat=server></{0}:UserUserGroupAdministration>")]
    public class UserUserGroupAdministration : CompositeControl, INamingContainer
    {
        /// <summary>
        /// The user whose groups are shown and edited. LoadUser replaces it at the start of every
        /// CreateChildControls, so anything held here before a rebuild is discarded.
        /// </summary>
        private NBUser m_user;
        /// <summary>
        /// The tree built by the most recent CreateChildControls; SelectUserGroup searches it after
        /// forcing a rebuild.
        /// </summary>
        private TreeView m_userGroupsTree;
        /// <summary>
        /// Fixed child ID used both when the tree is created and when SaveUserGroups looks it up.
        /// </summary>
        private string m_userGroupTreeId = "tvwUserGroups";

        /// <summary>
        /// Gets or sets the user id.
        /// </summary>
        /// <value>The user id.</value>
        [Localizable(true)]
        [Bindable(true)]
        [DefaultValue("")]
        public string UserId
        {
            get
            {
                // Unset returns an empty string, which ConvertUserIdToInt turns into -1 because
                // Convert.ToInt32 rejects "". That makes LoadUser skip the repository.
                String s = (String)ViewState["UserId"];
                return (s == null) ? String.Empty : s;
            }

            set
            {
                ViewState["UserId"] = value;
            }
        }

        [Localizable(true)]
        [DefaultValue("0")]
        [Bindable(true)]
        public string RootUserGroupId
        {
            get
            {
                String s = (String)ViewState["RootUserGroupId"];
                // Unset returns "0", which ConvertRootGroupIdToInt passes on as root group 0.
                return (s == null) ? "0" : s;
            }

            set
            {
                ViewState["RootUserGroupId"] = value;
            }
        }

        [Localizable(true)]
        [Bindable(false)]
        [DefaultValue(true)]
        public bool EditMode
        {
            get
            {
                try
                {
                    // Unboxing a missing ViewState entry to bool throws, so the catch supplies the
                    // default of true when the property was never set.
                    return (bool)ViewState["EditMode"];
                }
                catch
                {
                    return true;
                }
            }
            set
            {
                ViewState["EditMode"] = value;
            }
        }

        [Localizable(true)]
        [Bindable(false)]
        [DefaultValue("Save")]
        public string NameForSaveButton
        {
            get
            {
                String s = (String)ViewState["NameForSaveButton"];
                return (s == null) ? "Save" : s;
            }

            set
            {
                ViewState["NameForSaveButton"] = value;
            }
        }

        [Bindable(false)]
        [Localizable(true)]
        [DefaultValue(true)]
        public bool ShowSaveButton
        {
            get
            {
                try
                {
                    return (bool)ViewState["ShowSaveButton"];
                }
                catch
                {
                    return true;
                }
            }
            set
            {
                ViewState["ShowSaveButton"] = value;
            }
        }

        [Localizable(true)]
        [Bindable(false)]
        [DefaultValue(true)]
        public bool ShowUserDisplayName
        {
            get
            {
                try
                {
                    return (bool)ViewState["ShowUserDisplayName"];
                }
                catch
                {
                    return true;
                }
            }
            set
            {
                ViewState["ShowUserDisplayName"] = value;
            }
        }


        [Bindable(false)]
        [Localizable(true)]
        [DefaultValue("")]
        public string NameCssClass
        {
            get
            {
                string s = (string)ViewState["NameCssClass"];
                // Falls back to the control's own CssClass when unset, so the caption and value
                // share the control's style by default; ValueCssClass works the same way.
                return (s == null) ? CssClass : s;
            }
            set
            {
                ViewState["NameCssClass"] = value;
            }
        }

        [Bindable(false)]
        [DefaultValue("")]
        [Localizable(true)]
        public string ValueCssClass
        {
            get
            {
                string s = (string)ViewState["ValueCssClass"];
                return (s == null) ? CssClass : s;
            }
            set
            {
                ViewState["ValueCssClass"] = value;
            }
        }

        [DefaultValue("")]
        [Localizable(true)]
        [Bindable(false)]
        public string BetweenNameValueCode
        {
            get
            {
                String s = (String)ViewState["BetweenNameValueCode"];
                // Raw markup written as a literal between the caption and the display name; empty
                // by default.
                return (s == null) ? String.Empty : s;
            }

            set
            {
                ViewState["BetweenNameValueCode"] = value;
            }
        }

        [DefaultValue("")]
        [Localizable(true)]
        [Bindable(false)]
        public string BetweenNameGroupsCode
        {
            get
            {
                String s = (String)ViewState["BetweenNameGroupsCode"];
                return (s == null) ? String.Empty : s;
            }

            set
            {
                ViewState["BetweenNameGroupsCode"] = value;
            }
        }
  

        [Bindable(false)]
        [Localizable(true)]
        [DefaultValue("Display Name")]
        public string NameForDisplayName
        {
            get
            {
                String s = (String)ViewState["NameForDisplayName"];
                return (s == null) ? "Display Name" : s;
            }

            set
            {
                ViewState["NameForDisplayName"] = value;
            }
        }

        public bool ShowExpandCollapse
        {
            get
            {
                // Same default of true as the other flags, found with a null test instead of a
                // try/catch.
                return ViewState["ShowExpandCollapse"] == null ? true : (bool)ViewState["ShowExpandCollapse"];
            }
            set
            {
                ViewState["ShowExpandCollapse"] = value;
            }
        }

     

        protected override void CreateChildControls()
        {
            // DataBind and SelectUserGroup call this method again, so without clearing, every
            // rebuild would append a second caption, tree and button.
            Controls.Clear();
            // Must run first: both the display name below and the check-state handler read m_user.
            LoadUser();

            //Write user displayname
            if (ShowUserDisplayName)
            {
                Label userNameLabel = new Label();
                userNameLabel.Text = NameForDisplayName;
                userNameLabel.SkinID = NameCssClass;
                userNameLabel.CssClass = NameCssClass;
                Controls.Add(userNameLabel);
                
                //Write code between label and displayname;
                if (BetweenNameValueCode != null)
                    this.Controls.Add(new LiteralControl(BetweenNameValueCode));

                Label userDisplayName = new Label();
                userDisplayName.Text = m_user.DisplayName;
                userDisplayName.SkinID = ValueCssClass;
                userDisplayName.CssClass = ValueCssClass;
                Controls.Add(userDisplayName);

                if(BetweenNameGroupsCode !=null)
                    this.Controls.Add(new LiteralControl(BetweenNameGroupsCode));
            }

            // Holds the single group that becomes the tree's top node; each branch below adds a
            // different root.
            NBUserGroupList dataSource = new NBUserGroupList();

            // Node text comes from the group's Name and node value from its Id. The handlers and
            // FindNode depend on the value being that Id as a string, which they convert back with
            // Convert.ToInt32.
            TreeNodeBinding binding = new TreeNodeBinding();
            binding.TextField = "Name";
            binding.ValueField = "Id";

            m_userGroupsTree = new TreeView();
            m_userGroupsTree.ID = m_userGroupTreeId;
            m_userGroupsTree.DataSource = dataSource;
            m_userGroupsTree.DataBindings.Add(binding);
            m_userGroupsTree.ShowExpandCollapse = ShowExpandCollapse;

            
            m_userGroupsTree.SkinID = SkinID;
            m_userGroupsTree.CssClass = CssClass;

            if (EditMode)
            {
                // Edit mode lists every group under the configured root, not only the user's, so
                // any of them can be checked.
                NBUserGroup rootUserGroup = NBUserGroupRepository.Current.GetUserGroup(ConvertRootGroupIdToInt(), true);
                dataSource.Add(rootUserGroup);

                m_userGroupsTree.ShowCheckBoxes = TreeNodeTypes.All;
                // The handlers are attached before DataBind so that TreeNodeDataBound fires for
                // each node in this bind and pre-checks the groups the user already has.
                m_userGroupsTree.TreeNodeCheckChanged += new TreeNodeEventHandler(userGroupsTree_TreeNodeCheckChanged);
                m_userGroupsTree.TreeNodeDataBound += new TreeNodeEventHandler(userGroupsTree_TreeNodeDataBound);
                m_userGroupsTree.DataBind();

                Controls.Add(m_userGroupsTree);

                if (ShowSaveButton)
                {
                    // A line break carrying the control's CssClass separates the tree from the
                    // Save button.
                    this.Controls.Add(new LiteralControl(string.Format("<br class='{0}'/>", this.CssClass)));
                    Button saveButton = new Button();
                    saveButton.Text = NameForSaveButton;
                    // Clicking goes through the protected SaveUserGroups(object, EventArgs), which
                    // forwards to the public overload.
                    saveButton.Click += new EventHandler(SaveUserGroups);
                    saveButton.SkinID = SkinID;
                    saveButton.CssClass = CssClass;
                    
                    Controls.Add(saveButton);
                }
            }
            else
            {
                // Read mode shows only the user's own groups: their list is arranged into a tree
                // and its Root is bound.
                m_user.UserGroups.BuildTree();
                dataSource.Add(m_user.UserGroups.Root);

                m_userGroupsTree.ShowCheckBoxes = TreeNodeTypes.None;
                m_userGroupsTree.TreeNodeDataBound += new TreeNodeEventHandler(userGroupsTreeRead_TreeNodeDataBound);
                // Any exception thrown while binding is discarded, and the tree is added with
                // whatever nodes it holds at that point.
                try
                {
                    m_userGroupsTree.DataBind();
                }
                catch { }
                Controls.Add(m_userGroupsTree);
            }
        }

        /// <summary>
        /// After the base bind, the children are rebuilt and the user is reloaded from the
        /// repository, so unsaved checkbox changes in m_user are lost.
        /// </summary>
        public override void DataBind()
        {
            base.DataBind();
            CreateChildControls();
        }

        /// <summary>
        /// Seslects the actions for the treenodes in read-only mode
        /// </summary>
        void userGroupsTreeRead_TreeNodeDataBound(object sender, TreeNodeEventArgs e)
        {
            // With no select action, clicking a node's text neither selects it nor posts back.
            TreeNode node = e.Node;
            node.SelectAction = TreeNodeSelectAction.None;
        }

        void userGroupsTree_TreeNodeDataBound(object sender, TreeNodeEventArgs e)
        {
            TreeNode node = e.Node;
            // Pre-checks nodes for groups the user belongs to. For example, a user in groups 3 and
            // 7 gets the nodes valued "3" and "7" checked.
            if (m_user.UserGroups.ContainsId(Convert.ToInt32(node.Value)))
            {
                node.Checked = true;
            }
            node.SelectAction = TreeNodeSelectAction.None;
        }

        /// <summary>
        /// Deal with changes in checking of checkboxes
        /// </summary>
        void userGroupsTree_TreeNodeCheckChanged(object sender, TreeNodeEventArgs e)
        {
            // Keeps the rule that membership of a group implies membership of each of its
            // ancestors. For a chain 1 > 4 > 9, checking 9 adds 9, 4 and 1, while unchecking 4
            // removes 4 and 9 but keeps 1.
            TreeNode node = e.Node;
            if (node.Checked)
            {
                AddUserGroupToUser(node.Value);

                CheckParents(node);
                
            }
            else
            {
                RemoveUserGroupFromUser(node.Value);
                UncheckChilds(node);
            }
            
        }

        /// <summary>
        /// Removes all the children of this node. Will be called if the parent node is changing
        /// </summary>
        private void UncheckChilds(TreeNode parent)
        {
            // Depth-first recursion that clears each descendant both in m_user's list and in the
            // tree, so the posted state matches the list.
            foreach (TreeNode child in parent.ChildNodes)
            {
                RemoveUserGroupFromUser(child.Value);
                child.Checked = false;
                UncheckChilds(child);
            }
        }

        /// <summary>
        /// Checks the parent of the submitted node, and continues up the tree
        /// </summary>
        private void CheckParents(TreeNode child)
        {
            // Climbs one level per call until the top node, whose Parent is null.
            // AddUserGroupToUser's ContainsId guard stops ancestors that are already members from
            // being added twice.
            if (child.Parent != null)
            {
                AddUserGroupToUser(child.Parent.Value);
                child.Parent.Checked=true;
                CheckParents(child.Parent);
            }
        }

        private void AddUserGroupToUser(string userGroupId)
        {
            // Only the Id is set on the new group object; its other fields keep their defaults.
            NBUserGroup ug = new NBUserGroup();
            ug.Id = Convert.ToInt32(userGroupId);
            if(!m_user.UserGroups.ContainsId(ug.Id))
                (m_user.UserGroups).Add(ug);
        }

        private void RemoveUserGroupFromUser(string userGroupId)
        {
            // Throws if the node value is not a number. The scan keeps the last matching group,
            // and the removal happens after the loop so the list is not changed while it is being
            // enumerated.
            int id = Convert.ToInt32(userGroupId);
            NBUserGroup foundUserGroup = null;
            foreach (NBUserGroup ug in m_user.UserGroups)
            {
                if (ug.Id == id)
                {
                    foundUserGroup = ug;
                }
            }
            if (foundUserGroup != null)
                m_user.UserGroups.Remove(foundUserGroup);
        }

        /// <summary>
        /// The outcome depends on the parsed id. Below 0 (for example an empty UserId gives -1),
        /// the user gets an empty group list and the repository is not called. At 0 or above, the
        /// stored user replaces m_user and its groups are filled in. If no user is found, Id
        /// becomes -1 with an empty list.
        /// </summary>
        private void LoadUser()
        {
            m_user = new NBUser();
            m_user.Id = ConvertUserIdToInt();
            if (m_user.Id >= 0)
            {
                try
                {
                    NBUser loadedUser = NBUserRepository.Current.GetUser(m_user.Id, false);
                    if (loadedUser != null)
                    {
                        m_user = loadedUser;
                        NBUserGroupRepository.Current.SetUserGroups(m_user);
                    }
                    else
                    {
                        m_user.Id = -1;
                        m_user.UserGroups = new NBUserGroupList();
                    }
                }
                catch
                {
                    if (m_user == null)
                    {
                        m_user = new NBUser();
                    }
                    m_user.Id = -1;
                    m_user.UserGroups = new NBUserGroupList();
                    throw; // saving an unread list would take the user's groups away
                }
            }
            else
            {
                m_user.UserGroups = new NBUserGroupList();
            }
        }

        /// <summary>
        /// Any unparsable value maps to -1. For example, "42" gives 42, while "" and "abc"
        /// (FormatException) and "99999999999" (OverflowException) all give -1.
        /// </summary>
        private int ConvertUserIdToInt()
        {
            try
            {
                int id = Convert.ToInt32(UserId);
                return id;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Unparsable values fall back to 0, the same as RootUserGroupId's default.
        /// </summary>
        private int ConvertRootGroupIdToInt()
        {
            try
            {
                int id = Convert.ToInt32(RootUserGroupId);
                return id;
            }
            catch
            {
                return 0;
            }
        }

        protected void SaveUserGroups(object sender, EventArgs e)
        {
            SaveUserGroups();
        }

        /// <summary>
        /// In edit mode a loaded user (Id 0 or above) is saved under the root id. Otherwise, when
        /// m_user's Id is 0 or below (such as -1 because UserId was empty at load), a UserId that
        /// now parses above zero is copied in and the current list is saved under it. For example,
        /// EditMode off with Id 5 saves nothing.
        /// </summary>
        public void SaveUserGroups()
        {
            if (this.EditMode && m_user != null && m_user.Id>=0)
            {
                TreeView userGroupTree = (TreeView)this.FindControl(m_userGroupTreeId);
                NBUserGroupRepository.Current.Save(m_user, ConvertRootGroupIdToInt());
            }
            else if (m_user != null && m_user.Id <= 0)
            {
                if (ConvertUserIdToInt() > 0)
                {
                    m_user.Id = ConvertUserIdToInt();
                    NBUserGroupRepository.Current.Save(m_user, ConvertRootGroupIdToInt());
                }
            }
        }

        /// <summary>
        /// Searches the treeview for the node with the submitted value
        /// </summary>
        private TreeNode FindNode(TreeNodeCollection nodes, string value)
        {
            // Pre-order depth-first search that returns the first node whose value matches, or
            // null if none does.
            foreach (TreeNode node in nodes)
            {
                if (node.Value == value)
                    return node;

                TreeNode foundNode = FindNode(node.ChildNodes, value);
                if (foundNode != null)
                    return foundNode;
            }
            return null;
        }

        /// <summary>
        /// Selects one particular usergroup. Checks the correct checkbox in the tree
        /// </summary>
        public void SelectUserGroup(int userGroupId)
        {
            // Rebuilds the tree first so m_userGroupsTree is current. Only the node's Checked flag
            // is set; AddUserGroupToUser is not called, so m_user's list is unchanged by this
            // call.
            DataBind();
            TreeNode foundNode = FindNode(m_userGroupsTree.Nodes, userGroupId.ToString());
            if (foundNode != null)
                foundNode.Checked = true;
        }
    }
}
