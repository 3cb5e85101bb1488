/*
 * A list of users with query, deduplication, sorting and export helpers. Most searches scan the
 * list in order and return either the first match or a new list of matches that share the same
 * NBUser objects. The Doublets and RemoveDoublets methods build on HasDoublet, which compares a
 * user against every other entry by the chosen field. ToSeparatedString builds its text from the
 * element-style XML that ToXML produces. Sort chooses a comparer by column and reverses the result
 * for descending order.
 */
using System;
using System.Collections ;
using System.Collections.Generic;
using System.Xml;
using System.Web.UI.WebControls;

namespace Rentara.Domain
{
    [Serializable]
    public class NBUserList : List<NBUser>, ICloneable
    {
        /// <summary>
        /// Builds a new list on every read; its entries are the same user objects, so changes to
        /// them show up in this list.
        /// </summary>
        public NBUserList ActiveUsers
        {
            get
            {
                NBUserList uList = new NBUserList();
                foreach (NBUser u in this)
                {
                    if (u.IsActive)
                        uList.Add(u);
                }
                return uList;
            }
        }

        public NBUserList() { }
        
        public NBUser FindUser(int userId) 
        {
            foreach (NBUser u in this)
            {
                if (u.Id == userId)
                    return u;
            }
            return null;
        }


        public NBUser FindUser(String userName)
        {
            return FindUser(userName, false);
        }

        /// <summary>
        /// The case-insensitive path lowercases both names with the current culture; the first
        /// match in list order is returned.
        /// </summary>
        public NBUser FindUser(String userName, bool caseSensitive)
        {

            foreach (NBUser u in this)
            {
                if (!caseSensitive)
                {
                    if (u.LoginName.ToLower() == userName.ToLower()) return u;
                }
                else
                {
                    if (u.LoginName == userName) return u;
                }
            }
            return null;
        }

        public enum FindUserType { ID, LOGIN_NAME, DISPLAY_NAME, FIRST_NAME, LAST_NAME, FIRST_NAME_LAST_NAME, EMAIL, ACTIVATE_DATE }

        public enum FindUserActiveType { ALL, ACTIVE, INACTIVE }

        public NBUser FindUser(NBUser user, FindUserType type)
        {
            return FindUser(user, type, FindUserActiveType.ALL, true);
        }

        public NBUser FindUser(NBUser user, FindUserType type, FindUserActiveType activeType)
        {
            return FindUser(user, type, activeType, true);
        }

        /// <summary>
        /// Skips users that fail the active filter before testing the field, and returns the first
        /// match in list order or null. ALL falls through the first switch, so no user is filtered
        /// out. ID and ACTIVATE_DATE never use caseSensitive, and ACTIVATE_DATE has no case below,
        /// so it matches no user.
        /// </summary>
        public NBUser FindUser(NBUser user, FindUserType type, FindUserActiveType activeType, bool caseSensitive)
        {
            foreach (NBUser u in this)
            {
                switch (activeType)
                {
                    case FindUserActiveType.ACTIVE:
                        if (!u.IsActive) continue;
                        break;
                    case FindUserActiveType.INACTIVE:
                        if (u.IsActive) continue;
                        break;
                }
                switch (type)
                {
                    case FindUserType.ID:
                        if (u.Id == user.Id) return u;
                        break;

                    case FindUserType.LOGIN_NAME:
                        if (caseSensitive)
                        {
                            if (u.LoginName == user.LoginName) return u;
                        }
                        else
                        {
                            if (u.LoginName.ToUpper() == user.LoginName.ToUpper()) return u;
                        }
                        break;

                    case FindUserType.DISPLAY_NAME:
                        if (caseSensitive)
                        {
                            if (u.DisplayName == user.DisplayName) return u;
                        }
                        else
                        {
                            if (u.DisplayName.ToUpper() == user.DisplayName.ToUpper()) return u;
                        }
                        break;
                    case FindUserType.FIRST_NAME:
                        if (caseSensitive)
                        {
                            if (u.FirstName == user.FirstName) return u;
                        }
                        else
                        {
                            if (u.FirstName.ToUpper() == user.FirstName.ToUpper()) return u;
                        }
                        break;
                    case FindUserType.LAST_NAME:
                        if (caseSensitive)
                        {
                            if (u.LastName == user.LastName) return u;
                        }
                        else
                        {
                            if (u.LastName.ToUpper() == user.LastName.ToUpper()) return u;
                        }
                        break;
                    case FindUserType.FIRST_NAME_LAST_NAME:
                        if (caseSensitive)
                        {
                            if ((u.LastName == user.LastName) && (u.FirstName == user.FirstName)) return u;
                        }
                        else
                        {
                            if ((u.LastName.ToUpper() == user.LastName.ToUpper()) && (u.FirstName.ToUpper() == user.FirstName.ToUpper())) return u;
                        }
                        break;
                    case FindUserType.EMAIL:
                        if (caseSensitive)
                        {
                            // A match also requires a non-empty address on the probe user, so two
                            // users with empty addresses are not treated as equal.
                            if ((u.EmailAddress == user.EmailAddress) && (user.EmailAddress.Length > 0)) return u;
                        }
                        else
                        {
                            if ((u.EmailAddress.ToUpper() == user.EmailAddress.ToUpper()) && (user.EmailAddress.Length > 0)) return u;
                        }
                        break;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the number of users removed. After a removal, i is stepped back so the element
        /// that shifted into slot i is checked too. Example: [X inactive, Y] removes X at i=0, i
        /// goes to -1, then back to 0, and Y is checked.
        /// </summary>
        public int RemoveInactiveUsers() 
        {
            int origCount = Count;
            for (int i = 0; i < Count; i++)
            {
                NBUser u = this[i];
                if (!u.IsActive)
                {
                    Remove(u);
                    i--;
                }
            }
            return origCount - this.Count;
        }

        /// <summary>
        /// CaseInsensitiveComparer's default constructor uses the current thread culture, so the
        /// order can differ between cultures.
        /// </summary>
        public class OrderByDisplayName : System.Collections.Generic.IComparer < NBUser>
        {
            int System.Collections.Generic.IComparer<NBUser>.Compare(NBUser a, NBUser b)
            {
                return new CaseInsensitiveComparer().Compare(a.DisplayName, b.DisplayName);
            }
        }

        public class OrderByEmail : System.Collections.Generic.IComparer<NBUser>
        {
            int System.Collections.Generic.IComparer<NBUser>.Compare(NBUser a, NBUser b)
            {
                return new CaseInsensitiveComparer().Compare(a.EmailAddress, b.EmailAddress);
            }
        }

        public class OrderByFirstName : System.Collections.Generic.IComparer<NBUser>
        {
            int System.Collections.Generic.IComparer<NBUser>.Compare(NBUser a, NBUser b)
            {
                return new CaseInsensitiveComparer().Compare(a.FirstName, b.FirstName);
            }
        }

        public class OrderByLastName : System.Collections.Generic.IComparer<NBUser>
        {
            int System.Collections.Generic.IComparer<NBUser>.Compare(NBUser a, NBUser b)
            {
                return new CaseInsensitiveComparer().Compare(a.LastName, b.LastName);
            }
        }

        public class OrderByLoginName : System.Collections.Generic.IComparer<NBUser>
        {
            int System.Collections.Generic.IComparer<NBUser>.Compare(NBUser a, NBUser b)
            {
                return new CaseInsensitiveComparer().Compare(a.LoginName, b.LoginName);
            }
        }

        public class OrderByActiveDate : System.Collections.Generic.IComparer<NBUser>
        {
            int System.Collections.Generic.IComparer<NBUser>.Compare(NBUser a, NBUser b)
            {
                // IsActiveDate values are compared with the non-generic Comparer using the current
                // culture.
                return new Comparer(System.Globalization.CultureInfo.CurrentCulture).Compare(a.IsActiveDate, b.IsActiveDate);
            }
        }



        /// <summary>
        /// ID and DISPLAY_NAME both fall to the display-name comparer. Descending order comes from
        /// sorting ascending and then reversing. List.Sort is not stable, so users with equal keys
        /// may end up in any relative order.
        /// </summary>
        public void Sort(FindUserType column, SortDirection direction) 
        {
            System.Collections.Generic.IComparer<NBUser> nbComparer;
            switch (column) 
            {
                case FindUserType.EMAIL: 
                    nbComparer = new NBUserList.OrderByEmail(); 
                    break;
                case FindUserType.FIRST_NAME: 
                    nbComparer = new NBUserList.OrderByFirstName(); 
                    break;
                case FindUserType.LAST_NAME: 
                    nbComparer = new NBUserList.OrderByLastName(); 
                    break;
                case FindUserType.LOGIN_NAME: 
                    nbComparer = new NBUserList.OrderByLoginName(); 
                    break;
                case FindUserType.ACTIVATE_DATE:
                    nbComparer = new NBUserList.OrderByActiveDate(); 
                    break;
                default: 
                    nbComparer = new NBUserList.OrderByDisplayName(); 
                    break;
            }
		    Sort(nbComparer);
            if (direction == SortDirection.Descending) 
                Reverse();
        
        }

        public enum DoubletType
        {
            FirstNameLastName,
            FirstName,
            LastName,
            Email,
            LoginName,
            Id
        }

        public bool HasDoublet(NBUser user)
        {
            return HasDoublet(user, DoubletType.FirstNameLastName, true);
        }

        public bool HasDoublet(NBUser user, DoubletType doubletType)
        {
            return HasDoublet(user, doubletType, true);
        }

        /// <summary>
        /// ReferenceEquals keeps a user from matching its own list entry, while a different object
        /// with equal values does count. Case-sensitive tests use ordinal string Equals, and
        /// insensitive tests use OrdinalIgnoreCase. This differs from FindUser, which uppercases
        /// with the current culture. Id comparison ignores caseSensitive.
        /// </summary>
        public bool HasDoublet(NBUser user, DoubletType doubletType, bool caseSensitive)
        {
            foreach (NBUser u in this)
            {
                if (!ReferenceEquals(u, user))
                    switch (doubletType)
                    {
                        case DoubletType.FirstNameLastName:
                            if (caseSensitive)
                            {
                                if (u.FirstName.Equals(user.FirstName) && u.LastName.Equals(user.LastName))
                                    return true;
                            }
                            else
                            {
                                if (u.FirstName.Equals(user.FirstName, StringComparison.OrdinalIgnoreCase) && u.LastName.Equals(user.LastName, StringComparison.OrdinalIgnoreCase))
                                    return true;
                            }
                            break;
                        case DoubletType.FirstName:
                            if (caseSensitive)
                            {
                                if (u.FirstName.Equals(user.FirstName))
                                    return true;
                            }
                            else
                            {
                                if (u.FirstName.Equals(user.FirstName, StringComparison.OrdinalIgnoreCase))
                                    return true;
                            }
                            break;
                        case DoubletType.LastName:
                            if (caseSensitive)
                            {
                                if (u.LastName.Equals(user.LastName))
                                    return true;
                            }
                            else
                            {
                                if (u.LastName.Equals(user.LastName, StringComparison.OrdinalIgnoreCase))
                                    return true;
                            }
                            break;
                        case DoubletType.Email:
                            if (caseSensitive)
                            {
                                if (u.EmailAddress.Equals(user.EmailAddress))
                                    return true;
                            }
                            else
                            {
                                if (u.EmailAddress.Equals(user.EmailAddress, StringComparison.OrdinalIgnoreCase))
                                    return true;
                            }
                            break;
                        case DoubletType.LoginName:
                            if (caseSensitive)
                            {
                                if (u.LoginName.Equals(user.LoginName))
                                    return true;
                            }
                            else
                            {
                                if (u.LoginName.Equals(user.LoginName, StringComparison.OrdinalIgnoreCase))
                                    return true;
                            }
                            break;
                        case DoubletType.Id:
                            if (u.Id == user.Id)
                                return true;
                            break;
                    }
            }
            return false;
        }

        public NBUserList Doublets()
        {
            return Doublets(DoubletType.FirstNameLastName);
        }
        
        /// <summary>
        /// Returns one representative per group of duplicates, tested case-sensitively. Example:
        /// [Ann Lee, Bob Roe, Ann Lee copy] adds Ann Lee because the copy matches her. Bob is
        /// skipped because he has no match. The copy is skipped because the result already holds a
        /// matching user. The result is [Ann Lee].
        /// </summary>
        public NBUserList Doublets(DoubletType doubletType)
        {
            NBUserList usrLst = new NBUserList();
            foreach (NBUser u in this)
            {
                if (!usrLst.HasDoublet(u, doubletType))
                {
                    if (this.HasDoublet(u, doubletType)) usrLst.Add(u);
                }
            }
            return usrLst;
        }

        public void RemoveDoublets()
        {
            RemoveDoublets(DoubletType.FirstNameLastName, true);
        }

        public void RemoveDoublets(DoubletType doubletType)
        {
            RemoveDoublets(doubletType, true);
        }

        /// <summary>
        /// Walks backwards so removals do not shift elements that are still unvisited. Each user is
        /// checked against the current list, so the first entry of a duplicate group survives.
        /// Example: [A1,B,A2] removes A2 at i=2; when i reaches 0, A1 no longer has a match and
        /// stays.
        /// </summary>
        public void RemoveDoublets(DoubletType doubletType, bool caseSensitive)
        {
            NBUser user = new NBUser();
            for (int i = this.Count - 1; i >= 0; i--)
            {
                user = this[i];
                if (HasDoublet(user, doubletType, caseSensitive))
                {
                    this.Remove(user);
                }
            }
        }

        /// <summary>
        /// Concatenates a then b into a new list without removing duplicates; both inputs are left
        /// unchanged.
        /// </summary>
        public static NBUserList operator +(NBUserList a, NBUserList b)
        {
            NBUserList uList = new NBUserList();
            foreach (NBUser user in a)
                uList.Add(user);
            foreach (NBUser user in b)
                uList.Add(user);
            return uList;
        }

        public enum XmlAttributeType { ElementStyle, AttributeStyle}
        
        public XmlDocument ToXML() 
        {
            return ToXML(XmlAttributeType.ElementStyle);
        }

        /// <summary>
        /// Root element is &lt;users&gt;; doc.FirstChild is the XML declaration, so NextSibling is
        /// the root. Each user's flat XML is read the same way, skipping its first node.
        /// AttributeStyle turns each child element into an attribute named after it and holding its
        /// text. ElementStyle adds an Id attribute and copies the child elements as they are.
        /// </summary>
        public XmlDocument ToXML(XmlAttributeType type) 
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<?xml version=\"1.0\"?><users/>");
            XmlNode allUsers = doc.FirstChild.NextSibling;
            foreach (NBUser u in this) 
            {
                XmlDocument userNodeDoc = u.ToXML(NBUser.XMLUserAttributeStyle.Flat);
                XmlNode userNode = doc.CreateElement("user");
                if (type == XmlAttributeType.AttributeStyle)
                {
                    foreach (XmlNode attr in userNodeDoc.FirstChild.NextSibling.ChildNodes)
                    {
                        XmlAttribute xa = doc.CreateAttribute(attr.Name);
                        xa.Value = attr.InnerText;
                        userNode.Attributes.Append(xa);
                    }
                }
                else
                {

                    XmlAttribute atr = doc.CreateAttribute("Id");
                    atr.Value = u.Id.ToString();
                    userNode.Attributes.Append(atr);
                    userNode.InnerXml = userNodeDoc.FirstChild.NextSibling.InnerXml;
                }
                allUsers.AppendChild(userNode);
            }
            return doc;
        }

        public string ToSeparatedString() 
        {
            return ToSeparatedString("\t", "\n", true);
        }

        /// <summary>
        /// Column names come only from the first user's child elements and are emitted once. Values
        /// are the elements' inner text, joined by coltoken and ended by rowtoken as they are.
        /// Example: two users with fields A and B and default tokens give "A\tB\na1\tb1\na2\tb2\n".
        /// An empty list gives "" even when showColNames is true.
        /// </summary>
        public string ToSeparatedString(string coltoken, string rowtoken, bool showColNames) 
        {
            string colnames = "";
            string textout = "";
            XmlDocument doc = this.ToXML(XmlAttributeType.ElementStyle);
            int i;        
            foreach (XmlNode node in doc.GetElementsByTagName("user"))
            {
                if (showColNames && colnames.Length == 0)
                {
                    for (i = 0; i < node.ChildNodes.Count; i++)
                    {
                        if (i > 0) colnames = colnames + coltoken;
                        colnames = colnames + node.ChildNodes[i].Name;
                    }
                    colnames = colnames + rowtoken;
                }
                for (i = 0; i < node.ChildNodes.Count; i++)
                {
                    if (i > 0) textout = textout + coltoken;
                    textout = textout + node.ChildNodes[i].InnerText;
                }
                textout = textout + rowtoken;
            }
            return colnames+textout;
        }
    
        /// <summary>
        /// A plain substring test, ignoring case, over login, first, last and display names. No
        /// wildcard syntax is parsed, and an empty string matches every user.
        /// </summary>
        public NBUserList FindUsers(string wildcardStr)
        {            
            wildcardStr = wildcardStr.ToLower();
            NBUserList returnList = new NBUserList();
            foreach (NBUser user in this)
            {
                if (user.LoginName.ToLower().Contains(wildcardStr) || user.FirstName.ToLower().Contains(wildcardStr) ||
                    user.LastName.ToLower().Contains(wildcardStr) || user.DisplayName.ToLower().Contains(wildcardStr))
                    returnList.Add(user);
            }
            return returnList;
        }

        /// <summary>
        /// Users whose UserGroups is null are skipped rather than failing the lookup.
        /// </summary>
        public NBUserList GetUsersFromUserGroup(int userGroupId)
        {
            NBUserList returnList = new NBUserList();
            foreach (NBUser user in this)
            {
                if(user.UserGroups == null) continue;
                if (user.UserGroups.GetGroup(userGroupId) != null)
                    returnList.Add(user);
            }
            return returnList;
        }

        /// <summary>
        /// Shallow copy: a new list that holds the same NBUser objects.
        /// </summary>
        public object Clone()
        {           
            NBUserList clone = new NBUserList();
            clone.AddRange(this);
            return clone;
        }
    }
}
