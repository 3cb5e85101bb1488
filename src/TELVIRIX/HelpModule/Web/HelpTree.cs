/*
 * TreeView and TreeNode subclasses used for the help index. HelpTree can flatten its nodes and
 * fetch a top-level node as a HelpTreeNode. HelpTreeNode wraps its rendered content in a div
 * carrying its CSS class and any extra attributes, such as an id or event handlers.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace TELVIRIX.HelpModule.Web
{
    public class HelpTree : TreeView
    {
        /// <summary>
        /// Walks depth-first, parent before children, across all top-level nodes; a new list is
        /// built on each read.
        /// </summary>
        public List<TreeNode> AllNodes
        {
            get {
                List<TreeNode> nodes = new List<TreeNode>();
                foreach (TreeNode node in this.Nodes)
                {
                    AddNodes(nodes, node);
                }
                return nodes;
            }
        }

        public HelpTreeNode GetNodeByIndex(int index)
        {
            // Returns null when the node at the index is a plain TreeNode; an index out of range
            // throws.
            return this.Nodes[index] as HelpTreeNode;
        }

        private void AddNodes(List<TreeNode> nodes, TreeNode node)
        {
            nodes.Add(node);
            foreach (TreeNode child in node.ChildNodes)
            {
                AddNodes(nodes, child);
            }
        }
    }

    public class HelpTreeNode : TreeNode
    {
        private string m_cssClass = "";
        public string CssClass
        {
            get {
                return m_cssClass;
            }
            set{
                m_cssClass = value;
            }
        }

        private NameValueCollection m_attributes;
        public NameValueCollection Attributes
        {
            get
            {
                return m_attributes;
            }
            set
            {
                m_attributes = value;
            }
        }

        public HelpTreeNode() : this("","") {
        }

        public HelpTreeNode(string text, string value) : base(text, value)
        {
            this.Attributes = new NameValueCollection();
        }

        /// <summary>
        /// The div opened here is closed in RenderPostText, so the two overrides must stay paired;
        /// attributes are added before RenderBeginTag so they land on the div.
        /// </summary>
        protected override void RenderPreText(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Class, CssClass);
            foreach (string key in Attributes.Keys)
            {
                writer.AddAttribute(key, Attributes[key]);
            }
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            base.RenderPreText(writer);
        }

        protected override void RenderPostText(HtmlTextWriter writer)
        {
            writer.RenderEndTag();
            base.RenderPostText(writer);
        }
    }
}
