/*
 * Turns a flat list of site map nodes into a tree. Convert takes as root the first node whose
 * ParentId matches no PageId in the list. It then recursively attaches each node under the node
 * whose PageId equals that ParentId.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace Rentara.Domain {
	public class NBSiteMapNodeList: List<NBSiteMapNode> {

		private NBSiteMapNode m_rootNode;

		public NBSiteMapNode RootNode {
			get {
				return m_rootNode;
			}
		}

		/// <summary>
		/// Children are attached in list order. Without a visited check, the ids must form no
		/// cycle, or the recursion never ends.
		/// </summary>
		private void AddChildren(NBSiteMapNode rootNode) {
				foreach (var item in this) {
				var n = item;
					if (rootNode.PageId == n.ParentId) {
						rootNode.ChildNodes.Add(n);
						AddChildren(n);
					}
				}
		}

		private bool HasParent(NBSiteMapNode testNode) {
			foreach (var n in this) {
				if (testNode.ParentId == n.PageId) {
					return true;
				}
			}
			return false;
		}

		public NBSiteMapNode FindRootNode() {
			foreach (var n in this) {
				if (!HasParent(n)) {
					return n;
				}
			}
			// Null for an empty list, or when every node's ParentId matches some PageId.
			return null;
		}

		public NBSiteMapNodeList Convert() {
			m_rootNode = FindRootNode();
			AddChildren(RootNode);
			return this;
		}
	}
}
