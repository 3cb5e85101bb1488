/*
 * Turns a flat id-to-parent-id map into a tree of NBHierarchicalItem nodes. The map constructor
 * makes one item per entry and picks as root the first item whose parent id matches no item. It
 * then links children beneath that root by recursion, and Items keeps the flat list for lookups.
 * An item's Children stays null until a child is added, and ChildrenRecursive flattens a subtree
 * depth first.
 */
using System;
using System.Collections.Generic;


namespace Rentara.Domain.Relations
{
	public class NBHierarchical
	{
		Dictionary<int, int> m_initList = null;

		private NBHierarchicalItem m_root = null;
		public NBHierarchicalItem Root
		{
			get
			{
				return m_root;
			}
			set
			{
				m_root = value;
			}
		}
		
		NBHierarchicalItemList m_items = null;
		
		public NBHierarchicalItemList Items
		{
			get
			{
				return m_items;
			}
			set
			{
				m_items = value;
			}
		}

		/// <summary>
		/// Builds no tree: Root and Items stay null until assigned, and FindItem needs Items to be
		/// set.
		/// </summary>
		public NBHierarchical()
		{
			m_initList = new Dictionary<int, int>();
		}

		/// <param name="initList">Dictionary of ids. Key = Id, Value = ParentId</param>
		public NBHierarchical(Dictionary <int, int> initList)
		{
			m_initList = initList;
			BuildTree();
		}
		private void BuildTree()
		{
			m_items = new NBHierarchicalItemList();

			foreach (int id in m_initList.Keys)
			{
				m_items.Add(new NBHierarchicalItem(id, m_initList[id]));
			}

			// With {1→0, 2→1, 3→1}, item 1 is the root because no item has id 0. If several items
			// qualify, the first in the dictionary's enumeration order wins.
			NBHierarchicalItem root = m_items.FindRoot();

			// Only items reachable from the found root get linked, and another item with a missing
			// parent stays unattached. The found root is not stored in Root.
			if (root != null)
				LoadChildren(root, m_items);

		}

		private void LoadChildren(NBHierarchicalItem root, NBHierarchicalItemList list)
		{
			foreach (NBHierarchicalItem item in list)
			{
				if (item.ParentID == root.ID)
				{
					// Children is created only when the first child is added, so leaf items keep a
					// null Children.
					if (root.Children == null) root.Children = new NBHierarchicalItemList();
					root.Children.Add(item);
				
					LoadChildren(item, list);
				}
			}
		}
		public NBHierarchicalItem FindItem (int id)
		{
			return Items.FindItem(id);
		}
	}



	public class NBHierarchicalItem
	{
		int m_iD = 0;
		public int ID
		{
			get
			{
				return m_iD;
			}
			set
			{
				m_iD = value;
			}
		}

		int m_parentID = 0;
		public int ParentID
		{
			get
			{
				return m_parentID;
			}
			set
			{
				m_parentID = value;
			}
		}

		public NBHierarchicalItem()
		{
		}
		public NBHierarchicalItem(int id, int parentId)
		{
			this.ID = id;
			this.ParentID = parentId;
		}

		private NBHierarchicalItemList m_children = null;
		
		public NBHierarchicalItemList Children
		{
			get
			{
				return m_children;
			}
			set
			{
				m_children = value;
			}
		}
		/// <summary>
		/// Returns null for a leaf; otherwise returns all descendants in depth-first order.
		/// </summary>
		public NBHierarchicalItemList ChildrenRecursive
		{
			get
			{
				if (Children != null)
					return Children.CompleteList();
				return null;
			}
		}
	}

	public class NBHierarchicalItemList : List<NBHierarchicalItem>
	{
		public NBHierarchicalItem FindItem (int id)
		{
			foreach (NBHierarchicalItem item in this)
			{
				if (item.ID == id) return item;
			}
			return null;
		}
		/// <summary>
		/// An item counts as root when its ParentID matches no ID in this list, as 0 does in {1→0,
		/// 2→1}.
		/// </summary>
		public NBHierarchicalItem FindRoot()
		{
			foreach (NBHierarchicalItem item in this)
			{
				if (this.FindItem(item.ParentID) == null)
					return item;
			}
			return null;
		}
		/// <summary>
		/// Pre-order: each item comes before its descendants, so children [2, 3] where 2 has child
		/// 4 give [2, 4, 3].
		/// </summary>
		public NBHierarchicalItemList CompleteList()
		{
			NBHierarchicalItemList retList = new NBHierarchicalItemList();
			foreach (NBHierarchicalItem item in this)
			{
				retList.Add(item);
				if (item.Children != null)
					retList.AddRange(item.Children.CompleteList());
			}
			return retList;
		
		}

		/// <summary>
		/// Gets the list of IDs.
		/// </summary>
		public int[] IDs
		{
			get
			{
				List<int> ids = new List<int>();
				foreach (NBHierarchicalItem i in this)
				{
					// Duplicates are dropped, and the order in which ids are first seen is kept.
					if (!ids.Contains(i.ID)) ids.Add(i.ID);
				}
				return ids.ToArray();
			}
		}
	}
}
