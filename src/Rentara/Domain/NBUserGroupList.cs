/*
 * A flat list of user groups that can link itself into a parent/child tree, which ASP.NET data
 * controls can enumerate as a hierarchy. BuildTree clears every group's Children. It then starts
 * from the group with Id 0 and attaches each group under the group whose Id equals its ParentId.
 * Lookups by id search only the flat list, while GetGroup also descends into children.
 */
using System;
using System.Collections.Generic;

using System.Web.UI;
namespace Rentara.Domain
{
	/// <summary>
	/// Summary description for NBUserGroupList.
	/// </summary>
	[Serializable]
	public class NBUserGroupList : List<NBUserGroup>, System.Web.UI.IHierarchicalEnumerable, System.ICloneable
	{
		public NBUserGroup Root
		{
			get
			{
				return GetRoot();
			}
		}
		public NBUserGroupList()
		{
		}
		private void AddChildren (NBUserGroup root)
		{
			// Groups that cannot be reached from the root through ParentId links keep an empty
			// Children list and keep whatever Parent they had.
			if (root == null) return;
			foreach (NBUserGroup g in this)
			{
				if (g.ParentId == root.Id)
				{
					g.Parent = root;
					root.Children.Add(g);
					AddChildren(g);
				}
			}
		}
		public void BuildTree ()
		{
			foreach (NBUserGroup g in this)
				g.Children.Clear();
			NBUserGroup root = Root;

			AddChildren (root);
		}
		public NBUserGroup GetRoot ()
		{
			return GetUserGroup(0);
		}
		public bool ContainsId (int id)
		{
			return GetUserGroup(id) != null;
		}
		public NBUserGroup GetUserGroup (int id)
		{
			foreach (NBUserGroup group in this)
				if (group.Id == id) return group;

			return null;
		}
		/// <summary>
		/// Detaches group p from its current parent's Children and attaches it under group p_2. If
		/// p_2 is not in the list, the group ends up with no Parent, while its ParentId still
		/// becomes p_2.
		/// </summary>
		public void MoveUserGroup (int p, int p_2)
		{
			NBUserGroup g = GetUserGroup(p);
			NBUserGroup parent = GetUserGroup(p_2);
			if (g.Parent != null) g.Parent.Children.Remove(g);
			g.Parent = parent;
			g.ParentId = p_2;
			if (parent != null) parent.Children.Add(g);
		}
		public IHierarchyData GetHierarchyData (object enumeratedItem)
		{
			return (enumeratedItem as IHierarchyData);
		}
		public NBUserGroup GetGroup (int userGroupId)
		{
			foreach (NBUserGroup ug in this)
			{
				if (ug.Id == userGroupId) return ug;
				if (ug.Children.Count > 0)
				{
					NBUserGroup g = ug.Children.GetGroup(userGroupId);
					if (g != null) return g;
				}
			}
			return null;
		}

		#region ICloneable Members

		/// <summary>
		/// Shallow copy: the new list holds the same group objects, so tree links and edits are
		/// shared with this list.
		/// </summary>
		public object Clone()
		{
			NBUserGroupList list = new NBUserGroupList();
			list.AddRange(this);
			return list;
		}

		#endregion
	}
}
