/*
 * Models a user group as a node in a parent/child tree, with plain or multilingual name and
 * description, roles, sort order and an optional expiry date. Parent and Children are separate
 * references; the constructors set Parent but never add the group to the parent's Children. Move
 * reorders a group among its siblings and renumbers their SortOrder, and GetAllGroups flattens a
 * subtree. The IHierarchyData members expose the same tree to ASP.NET hierarchical data binding.
 */
using System;
using System.Xml.Serialization;
using System.Web.UI;

namespace Rentara.Domain
{
    [Serializable]
    public class NBUserGroup : NBObject, IHierarchyData
    {
        private NBMultilingual m_nameML;
        private string m_description;
        private NBMultilingual m_descriptionML;
        private int m_parentId;
        private NBUserGroup m_parent;
        private NBUserGroupList m_children;
        private NBRoleList m_roles;
        private int m_sortOrder;
        private DateTime? m_validTo;

        /// <summary>
        /// A non-null plain name wins; otherwise the multilingual value's ToString() is used, and
        /// null is returned when both are null.
        /// </summary>
        public string Name
        {
            get
            {
                if (m_name != null) return m_name;
                else
                {
                    if (m_nameML != null) return m_nameML.ToString();
                    else return m_name;
                }
            }
            set
            {
                m_name = value;
            }
        }

        public NBMultilingual NameML
        {
            get
            {
                return m_nameML;
            }
            set
            {
                m_nameML = value;
            }
        }

        /// <summary>
        /// Same fallback order as Name: plain description first, then DescriptionML.
        /// </summary>
        public string Description
        {
            get
            {
                if (m_description != null) return m_description;
                else
                {
                    if (m_descriptionML != null) return m_descriptionML.ToString();
                    else return m_description;
                }
            }
            set
            {
                m_description = value;
            }
        }

        public NBMultilingual DescriptionML
        {
            get
            {
                return m_descriptionML;
            }
            set
            {
                m_descriptionML = value;
            }
        }

        /// <summary>
        /// An explicit non-zero ParentId wins; when it is 0 and a Parent object is set, the
        /// parent's Id is returned instead.
        /// </summary>
        public Int32 ParentId
        {
            get
            {
                if (((m_parentId == 0) && (Parent != null))) return Parent.Id;
                return m_parentId;
            }
            set
            {
                m_parentId = value;
            }
        }

        /// <summary>
        /// XmlIgnore keeps the parent reference out of XML serialization, so serialized output
        /// carries only ParentId.
        /// </summary>
        [XmlIgnore]
        public NBUserGroup Parent
        {
            get
            {
                return m_parent;
            }
            set
            {
                m_parent = value;
            }
        }

        public NBUserGroupList Children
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

        public bool HasChildren
        {
            get
            {
                return (Children.Count > 0);
            }
        }

        public bool HasParent
        {
            get
            {
                return !(Parent == null);
            }
        }

        public NBRoleList Roles
        {
            get
            {
                return m_roles;
            }
            set
            {
                m_roles = value;
            }
        }


        public NBUserGroupType Type
        {
            get
            {
                return m_type;
            }
            set
            {
                m_type = value;
            }
        }

        public int SortOrder 
        {
			get
			{
				return m_sortOrder;
			}	
			set
			{
                m_sortOrder = value;
			}
		}

        public DateTime? ValidTo
        {
            get
            {
                return m_validTo;
            }
            set
            {
                m_validTo = value;
            }
        }

        /// <summary>
        /// Gives only one level of path, e.g. "Staff/Sales"; with no Parent the
        /// NullReferenceException is caught and "/Sales" is returned.
        /// </summary>
        public string DisplayName1
        {
            get
            {
                try
                {
                    return Parent.Name + "/" + Name;
                }
                catch
                {
                    return ("/" + Name);
                }
            }
        }

        /// <summary>
        /// Walks every ancestor to build the full path, e.g. Root &gt; Staff &gt; Sales gives
        /// "Root/Staff/Sales". A root group gets no leading slash here, unlike DisplayName1.
        /// </summary>
        public string DisplayName2
        {
            get
            {
                try
                {
                    string key = Name;
                    NBUserGroup parentItem = Parent;
                    while (parentItem != null)
                    {
                        key = parentItem.Name + "/" + key;
                        parentItem = parentItem.Parent;
                    }
                    return key;
                }
                catch
                {
                    return ("/" + Name);
                }
            }
        }

        /// <summary>
        /// A null ValidTo means the group never expires; otherwise it is active only while ValidTo
        /// is later than the local time now.
        /// </summary>
        public bool IsActive
        {
            get
            {
                if (ValidTo.HasValue)
                    return ValidTo.Value > DateTime.Now;
                else
                    return true;
            }
        }

        /// <summary>
        /// Left null by the default constructor, so Name falls back to NameML until a plain name is
        /// set.
        /// </summary>
        string m_name = null;
        NBUserGroupType m_type = new NBUserGroupType();

        /// <summary>
        /// Id -1 marks a group that has no stored identity yet.
        /// </summary>
        public NBUserGroup()
        {
            Id = -1;
            ValidTo = null;
            SortOrder = 1;
            Children = new NBUserGroupList();
            Roles = new NBRoleList();
        }

        public NBUserGroup(int id, string name, string description)
            : base(id, name, description)
        {
            ValidTo = null;
            SortOrder = 1;
            Children = new NBUserGroupList();
            Roles = new NBRoleList();
        }

        /// <summary>
        /// Only the reference to the parent is stored; the parent's Children list is not changed.
        /// </summary>
        public NBUserGroup(int id, string name, string description, NBUserGroup parent)
            : base(id, name, description)
        {
            ValidTo = null;
            SortOrder = 1;
            Children = new NBUserGroupList();
            Parent = parent;
            Roles = new NBRoleList();
        }


        /// <summary>
        /// Moves this group by steps positions among its parent's children, using adjacent swaps.
        /// Example: siblings [A,B,C,D], B.Move(2) swaps index 1 with 2, then 2 with 3, giving
        /// [A,C,D,B]. A move past either end is ignored rather than clamped. All siblings then get
        /// SortOrder 1..n in list order.
        /// </summary>
        public void Move(int steps)
        {
            if (steps == 0 || Parent == null) return;
            NBUserGroupList pCL = Parent.Children;
            int currId = pCL.IndexOf(this);
            int newId = currId + steps;
            if (newId > pCL.Count - 1 || newId < 0) return;
            int dir = Math.Sign(steps);
            for (int i = currId; i != newId; i += dir)
            {
                NBUserGroup tmp = pCL[i];
                pCL[i] = pCL[i + dir];
                pCL[i + dir] = tmp;
            }
            for (int i = 0; i < pCL.Count; i++)
            {
                pCL[i].SortOrder = i + 1;
            }
        }

        /// <summary>
        /// Depth-first pre-order: the group is added before its descendants, so a parent always
        /// precedes its children in the result.
        /// </summary>
        protected NBUserGroupList GetAllGroupsRec(NBUserGroupList list, NBUserGroup group)
        {
            list.Add(group);
            foreach (NBUserGroup g in group.Children)
            {
                GetAllGroupsRec(list, g);
            }
            return list;
        }

        /// <summary>
        /// The result includes this group itself as its first entry.
        /// </summary>
        public NBUserGroupList GetAllGroups()
        {
            NBUserGroupList groupList = new NBUserGroupList();
            return GetAllGroupsRec(groupList, this);
        }

        public override string ToString()
        {
            return Name;
        }

        #region IHierarchyData Members

        public IHierarchicalEnumerable GetChildren()
        {
            return this.Children;
        }

        public IHierarchyData GetParent()
        {
            return this.Parent;
        }

        [XmlIgnore]
        public object Item
        {
            get { return this; }
        }

        /// <summary>
        /// Uses DisplayName1, so the path shows only the parent and this group, not the full
        /// ancestry.
        /// </summary>
        public string Path
        {
            get { return DisplayName1; }
        }

        /// <summary>
        /// Explicit implementation for IHierarchyData returns a fixed label; the public Type
        /// property still returns the NBUserGroupType.
        /// </summary>
        string IHierarchyData.Type
        {
            get { return "User Group"; }
        }

        #endregion
    }
}
