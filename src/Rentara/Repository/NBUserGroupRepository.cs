/*
 * Reads and writes user groups in BASE_UserGroups and, when a BASE_UserGroupsML table exists,
 * their per-language names and descriptions; user membership and role links are handed to other
 * repositories. Save updates the row when Id >= 0 and otherwise inserts it with id MAX+1, rewrites
 * its localized rows, renumbers all siblings under the same parent in steps of 10, saves role data
 * through NBRoleRepository and drops the cached full group list. Reads join each group to its type
 * row, overlay localized text, build a tree and attach roles from the group-role relations. Only
 * the full list is cached, and Save and Delete invalidate that key.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.Common;
using Rentara.Domain;
using Rentara.Domain.Relations;


using Rentara.Repository.Relations;

namespace Rentara.Repository
{
    /// <summary>
    /// Repository for usergroups 
    /// </summary>
    public class NBUserGroupRepository : NBRepository
    {
        /// <summary>
        /// Shared fallback instance that Current returns whenever no session instance can be
        /// obtained.
        /// </summary>
        private static NBUserGroupRepository m_current = null;


        #region Methods for saving.

        /// <summary>
        ///  Save the usergroup
        /// </summary>
        /// <param name="userGroup"></param>
        public void Save(NBUserGroup userGroup)
        {
            // The finally block below always closes this connection, but the cache entry is
            // removed only after the whole save succeeds.
            DbConnection conn = this.OpenConnection();
            try
            {
                using (DbCommand cmd = conn.CreateCommand())
                {
                    // update
                    if (userGroup.Id >= 0)
                    {
                        // An Id of zero or more marks an existing row. Parameters are positional
                        // '?' markers, so the Add calls must follow the placeholder order: name,
                        // description, type, parent, sort order, valid-to, id.
                        cmd.CommandText = @"UPDATE BASE_UserGroups 
											SET userGroupName = ?
											, userGroupDesc = ?
											, userGroupType = ?
											, userGroupParent = ?
											, userGroupSortOrder = ?
											, userGroupValidTo = ?
											WHERE userGroupId = ?";

                        cmd.Parameters.Add(this.NewParameter(userGroup.Name));
                        cmd.Parameters.Add(this.NewParameter(userGroup.Description));
                        cmd.Parameters.Add(this.NewParameter(userGroup.Type.Id));
                        cmd.Parameters.Add(this.NewParameter(userGroup.ParentId));
                        cmd.Parameters.Add(this.NewParameter(userGroup.SortOrder));

                        // license valid to
                        if (userGroup.ValidTo == null)
                            cmd.Parameters.Add(this.NewParameter(DBNull.Value));
                        else
                            cmd.Parameters.Add(this.NewParameter(userGroup.ValidTo));

                        // The id is bound last because it fills the WHERE placeholder. A null
                        // ValidTo has just been bound as DBNull.Value.
                        cmd.Parameters.Add(this.NewParameter(userGroup.Id));                            //Id

                        int rows = cmd.ExecuteNonQuery();
                        // Exactly one row must change. Zero rows, for example an id that is not in
                        // the table, raises here, and the finally still closes the connection.
                        if (rows != 1) { throw new Exception("Failed to save usergroup (1)"); }
                    }
                    else // insert
                    {
                        // The new id is the current maximum plus one, written back into the group.
                        // If ObjToInt returns its fallback of -1, as for an empty table, the first
                        // group gets id 0.
                        cmd.CommandText = @"SELECT MAX(userGroupId) FROM BASE_UserGroups";
                        int maxId = ObjToInt(cmd.ExecuteScalar(), -1);
                        userGroup.Id = maxId + 1;

                        // A sort order of zero or less means unset, so the group is placed after
                        // its siblings. The count runs before the insert and so excludes the new
                        // group: three existing siblings give 10 * (3 + 1) = 40.
                        if (userGroup.SortOrder <= 0)
                        {
                            // The command is reused for each statement, so leftover parameters
                            // must be cleared or they would shift the positional bindings.
                            cmd.Parameters.Clear();
                            cmd.CommandText = @"SELECT COUNT(*) FROM BASE_UserGroups WHERE userGroupParent = ?";
                            cmd.Parameters.Add(this.NewParameter(userGroup.ParentId));
                            int maxSort = Convert.ToInt32(cmd.ExecuteScalar());
                            userGroup.SortOrder = 10 * (maxSort + 1);
                        }

                        cmd.Parameters.Clear();
                        // The column order here puts parent before type, unlike the UPDATE, and
                        // the parameters below follow this order.
                        cmd.CommandText = @"INSERT INTO BASE_UserGroups (userGroupId, userGroupName,userGroupDesc,userGroupParent,userGroupType,userGroupSortOrder,userGroupValidTo ) VALUES ( ?,?,?,?,?,?,? )";
                        cmd.Parameters.Add(this.NewParameter(userGroup.Id));
                        cmd.Parameters.Add(this.NewParameter(userGroup.Name));
                        cmd.Parameters.Add(this.NewParameter(userGroup.Description));
                        cmd.Parameters.Add(this.NewParameter(userGroup.ParentId));
                        cmd.Parameters.Add(this.NewParameter(userGroup.Type.Id));
                        cmd.Parameters.Add(this.NewParameter(userGroup.SortOrder));

                        cmd.Parameters.Add(this.NewParameter(userGroup.ValidTo));

                        int rows = cmd.ExecuteNonQuery();
                        // The connection is closed before throwing, and the finally block closes
                        // it again.
                        if (rows != 1) { cmd.Connection.Close(); throw new Exception("Failed to save usergroup (2)"); }
                    }


                    // save ML
                    if (this.TableHasMLVersion("BASE_UserGroups"))
                    {
                        // Localized rows are rewritten only when both multilingual values are
                        // present; otherwise any existing rows stay untouched. All languages are
                        // deleted and then reinserted, so a language missing from NameML
                        // disappears.
                        if (userGroup.NameML != null && userGroup.DescriptionML != null)
                        {
                            cmd.Parameters.Clear();
                            cmd.CommandText = "DELETE FROM BASE_UserGroupsML WHERE userGroupId = ?";
                            cmd.Parameters.Add(this.NewParameter(userGroup.Id));
                            cmd.ExecuteNonQuery();

                            // The id parameter bound for the DELETE is not cleared, so it fills
                            // the first INSERT placeholder. The three parameters added next fill
                            // language, name and description.
                            cmd.CommandText = @"INSERT INTO BASE_UserGroupsML (userGroupId, langCode, userGroupName, userGroupDescription) VALUES (?,?,?,?)";
                            DbParameter langCode = cmd.CreateParameter();
                            cmd.Parameters.Add(langCode);
                            DbParameter name = cmd.CreateParameter();
                            cmd.Parameters.Add(name);
                            DbParameter description = cmd.CreateParameter();
                            cmd.Parameters.Add(description);

                            // One row is written per language in NameML, and the description is
                            // looked up in DescriptionML by the same language code.
                            foreach (NBMultilingualText lang in userGroup.NameML.Localization)
                            {
                                langCode.Value = lang.Language;
                                name.Value = lang.Text;
                                description.Value = userGroup.DescriptionML[lang.Language];
                                cmd.ExecuteNonQuery();
                            }
                        }
                    }

                    // Sort order
                    // get all groups below parent
                    List<int> subGroupIds = new List<int>();
                    cmd.Parameters.Clear();
                    // Every sibling under the parent, including the group just saved, is read in
                    // its current sort order and then renumbered 10, 20, 30 in that order. For
                    // example, sort orders 5, 40, 45 become 10, 20, 30.
                    cmd.CommandText = "SELECT userGroupId FROM BASE_UserGroups WHERE userGroupParent = ? ORDER BY userGroupSortOrder";
                    cmd.Parameters.Add(this.NewParameter(userGroup.ParentId));
                    // The reader is disposed when this block ends, before the same command runs
                    // the updates below.
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            subGroupIds.Add(reader.GetInt32(0));
                        }
                    }

                    // Repair sort order below parent
                    cmd.Parameters.Clear();
                    cmd.CommandText = "UPDATE BASE_UserGroups SET userGroupSortOrder = ? WHERE userGroupId = ?";
                    // The two parameters are created once, and their values are replaced for each
                    // sibling before every execution.
                    DbParameter pSort = cmd.CreateParameter();
                    cmd.Parameters.Add(pSort);
                    DbParameter pGroupId = cmd.CreateParameter();
                    cmd.Parameters.Add(pGroupId);

                    // Starting at 1 yields 10 for the first sibling. The post-increment steps the
                    // counter after each use.
                    int sortCount = 1;
                    foreach (int groupId in subGroupIds)
                    {
                        pGroupId.Value = groupId;
                        pSort.Value = 10 * sortCount++;
                        cmd.ExecuteNonQuery();
                    }

                    // Role data is saved only after the group row exists and carries its final id.
                    NBRoleRepository.Current.Save(userGroup);

                }
            }
            finally
            {
                conn.Close();
            }
            // Runs only when no exception escaped, so readers of the cached full list see this
            // change on their next read.
            this.RemoveCached("NBCacheKeyNames_AllUserGroups");
        }

        /// <summary>
        /// Save a user within its creation of user-usergroup realtion.
        /// </summary>
        /// <param name="user"></param>
        public void Save(NBUser user)
        {
            // Uses the root of the user's own group list, so user.UserGroups.Root must be set.
            Save(user, user.UserGroups.Root.Id);
        }

        /// <summary>
        /// Save a user witin the given root
        /// </summary>
        /// <param name="user"></param>
        /// <param name="rootId"></param>

        public void Save(NBUser user, int rootId)
        {
            // Membership rows are replaced only below the given root, which is handled by the
            // relations repository.
            NBUserUserGroupRelationsRepository.Current.SaveRelationsBelowRoot(user, rootId);
        }
        #endregion

        #region Relations - adding and removing

        public void Save(int userId, NBUserGroupList groups)
        {
            // Loads the user by id first, because the relations repository works with a user
            // object.
            NBUser user = NBUserRepository.Current.GetUser(userId);
            Save(user, groups);
        }

        public void Save(NBUser user, NBUserGroupList groups)
        {
            // Writes the user's memberships to match the given list, which is handled by the
            // relations repository.
            NBUserUserGroupRelationsRepository.Current.SaveRelations(user, groups);
        }

        /// <summary>
        /// UserGroups have a sortorder making it possible to set the order of the usergroups. 
        /// </summary>
        /// <remarks>This method updates the database determined by the sortorder of the elements.</remarks>

        /// <param name="userGroups"></param>
        public void SaveUserGroupsSortOrder(NBUserGroupList userGroups)
        {
            // Writes each group's SortOrder exactly as given, without renumbering siblings. Unlike
            // Save, it does not remove the cached group list.
            DbConnection conn = this.OpenConnection();
            DbCommand cmd = conn.CreateCommand();
            cmd.CommandText = @"UPDATE BASE_UserGroups 
								SET userGroupSortOrder = ?
								WHERE userGroupId = ?";
            // A single parameter pair is bound once and refilled for each group, in placeholder
            // order: sort order, then id.
            DbParameter sortorder = cmd.CreateParameter();
            cmd.Parameters.Add(sortorder);
            DbParameter groupId = cmd.CreateParameter();
            cmd.Parameters.Add(groupId);

            foreach (NBUserGroup group in userGroups)
            {
                sortorder.Value = group.SortOrder;
                groupId.Value = group.Id;
                cmd.ExecuteNonQuery();
            }
            conn.Close();
        }

        /// <summary>
        /// Add user to the usergroup - as a relation.
        /// </summary>
        /// <param name="user"></param>
        /// <param name="userGroup"></param>

        public void AddUserToUserGroup(NBUser user, NBUserGroup userGroup)
        {
            // Passes only the two ids on to the id-based overload.
            AddUserToUserGroup(user.Id, userGroup.Id);
        }

        /// <summary>
        /// Add user to the usergroup - as a relation.
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="userGroupId"></param>
        public void AddUserToUserGroup(int userId, int userGroupId)
        {
            // The membership row itself is written by the relations repository.
            NBUserUserGroupRelationsRepository.Current.AddUserToGroup(userId, userGroupId);
        }

        /// <summary>
        /// Remove the user from the usergroup
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="userGroupId"></param>
        public void RemoveUserFromGroup(int userId, int userGroupId)
        {
            // The membership row is removed by the relations repository.
            NBUserUserGroupRelationsRepository.Current.RemoveUserFromGroup(userId, userGroupId);
        }
        #endregion

        #region Deletion

        public void Delete(NBUserGroup group)
        {
            // Passes only the id on to the id-based overload.
            Delete(group.Id);
        }

        public void Delete(int userGroupId)
        {
            // Removes the group row, its localized rows, its user memberships and its role links.
            // Only rows keyed by this id are touched, so child groups whose parent is this id
            // remain.
            DbConnection conn = this.OpenConnection();
            DbCommand cmd = conn.CreateCommand();
            cmd.CommandText = "DELETE FROM BASE_UserGroups WHERE userGroupId = ?";
            cmd.Parameters.Add(this.NewParameter(userGroupId));
            cmd.ExecuteNonQuery();
            if (this.TableHasMLVersion("BASE_UserGroups"))
            {
                // The id parameter bound above stays on the command and fills this placeholder as
                // well.
                cmd.CommandText = "DELETE FROM BASE_UserGroupsML WHERE userGroupId = ?";
                cmd.ExecuteNonQuery();
            }


            // Membership and role links are cleared by their own repositories after the group rows
            // are gone.
            NBUserUserGroupRelationsRepository.Current.RemoveUserGroup(userGroupId);
            NBUserGroupRoleRelationRepository.Current.RemoveUserGroup(userGroupId);

            this.CloseConnection();
            // Drops the cached full list so the deleted group is not served from the cache.
            this.RemoveCached("NBCacheKeyNames_AllUserGroups");
        }
        #endregion

        /// <summary>
        /// One instance is kept per session under the key "NBUserGroupRepository". If Session is
        /// null or reading it throws, the exception is swallowed and the finally block falls back
        /// to the static shared instance.
        /// </summary>
        public static NBUserGroupRepository Current
        {
            get
            {
                // One repository a session; without a session, one for the application
                NBUserGroupRepository current = null;
                try
                {
                    if (Session != null)
                    {
                        current = Session["NBUserGroupRepository"] as NBUserGroupRepository;
                        if (current == null)
                        {
                            current = new NBUserGroupRepository();
                            Session["NBUserGroupRepository"] = current;
                        }
                    }
                }
                catch { }
                finally
                {
                    // Reached when there is no session or the session lookup failed. The static
                    // instance is created on first use.
                    if (current == null)
                        current = m_current ?? (m_current = new NBUserGroupRepository());
                }
                return current;
            }
        }

        #region UserGroup methods
        /// <summary>
        /// Get all the usergroups
        /// </summary>
        /// <returns></returns>
        public NBUserGroupList GetUserGroups()
        {
            // The parameterless form reads the full list through the cache.
            return GetUserGroups(true);
        }

        public NBUserGroupList GetUserGroups(bool useCache)
        {
            // An id of 0 means all groups.
            return GetUserGroups(0, useCache);
        }

        public NBUserGroupList GetUserGroups(int userGroupId)
        {
            // A read for a single group always bypasses the cache.
            return GetUserGroups(userGroupId, false);
        }


        public NBUserGroupList GetUserGroups(int userGroupId, bool useCache)
        {
            NBUserGroupList groups;
            // On a cache hit the cached full list is returned whatever userGroupId is. Only a full
            // read, with an id of zero or less, is stored.
            if (!useCache || !GetCached<NBUserGroupList>("NBCacheKeyNames_AllUserGroups", out groups))
            {
                groups = ReadUsergroups(userGroupId);
                groups.BuildTree();
                if (userGroupId <= 0)
                    SetCached("NBCacheKeyNames_AllUserGroups", groups);
            }
            // Roles are joined on every call, including cache hits, so the shared cached group
            // objects have their Roles cleared and refilled each time.
            return GetCompleteUserGroups(groups);
        }

        private NBUserGroupList GetCompleteUserGroups(NBUserGroupList groups)
        {
            // Loads all roles so that Join can resolve role ids into role objects.
            NBRoleList roles = NBRoleRepository.Current.GetRoles();
            this.Join(groups, roles);
            return groups;
        }

        private NBUserGroupList Join(NBUserGroupList groups, NBRoleList roles)
        {
            // All group-role relations are read at once. Each group's Roles list is then rebuilt
            // from the relations for its id, so a group with relations to roles 2 and 5 ends up
            // holding exactly those two role objects.
            NBUserGroupRoleRelationList relations = NBUserGroupRoleRelationRepository.Current.GetRelations();
            foreach (NBUserGroup group in groups)
            {
                group.Roles.Clear();
                foreach (NBUserGroupRoleRelation relation in relations.PerUserGroup(group.Id))
                {
                    group.Roles.Add(roles.GetRole(relation.RoleId));
                }
            }
            return groups;
        }


        /// <summary>
        /// Types are cached under a key of their own, which nothing in this class removes.
        /// </summary>
        public NBUserGroupTypeList GetUserGroupTypes()
        {
            NBUserGroupTypeList types;
            if (!GetCached<NBUserGroupTypeList>("NBCacheKeyNames_AllUserGroupTypes", out types))
            {
                types = ReadUserGroupTypes();
                SetCached("NBCacheKeyNames_AllUserGroupTypes", types);
            }
            return types;
        }

        /// <summary>
        /// Always recursive UserGroup
        /// </summary>
        /// <param name="userGroupId"></param>
        /// <param name="recursive"></param>
        /// <returns></returns>
        [Obsolete("Always recursive")]
        public NBUserGroup GetUserGroup(int userGroupId, bool recursive)
        {
            // The recursive flag is ignored.
            return GetUserGroup(userGroupId);
        }

        /// <summary>
        /// Get a usergroup
        /// </summary>
        /// <param name="userGroupId"></param>
        /// <returns></returns>
        public NBUserGroup GetUserGroup(int userGroupId)
        {
            // Reads uncached by id and returns the first match, or null when no group with that
            // id, and with a matching type row, exists.
            NBUserGroupList groups = GetUserGroups(userGroupId);
            if (groups.Count > 0)
                return groups[0];
            else
                return null;
        }

        /// <summary>
        /// Get the root repositorys userGroup level. Level 1.
        /// </summary>
        /// <returns></returns>
        public NBUserGroup GetUserGroupRoot()
        {
            // Root is taken from the cached full list after the tree has been built.
            NBUserGroupList groups = GetUserGroups();
            return groups.Root;
        }

        public void SetUserGroups(NBUser user)
        {
            // The user's group data is filled in from the full group list by the user repository.
            NBUserGroupList groups = this.GetUserGroups();
            NBUserRepository.Current.Join(user, groups);
        }
        #endregion

        #region Reading from database.

        /// <summary>
        /// Maps one row that must include the type columns. ParentId and SortOrder are cast
        /// directly, so those columns must hold non-null integers, while a null type falls back to
        /// id 1 and a null type name to "Group".
        /// </summary>
        internal NBUserGroup GetUserGroup(DbDataReader reader)
        {
            NBUserGroup userGroup = new NBUserGroup();
            userGroup.Id = Convert.ToInt32(reader["userGroupId"]);
            userGroup.Name = reader["userGroupName"].ToString();
            userGroup.Description = reader["userGroupDesc"].ToString();
            userGroup.ParentId = (int)reader["userGroupParent"];
            userGroup.SortOrder = (int)reader["userGroupSortOrder"];
            userGroup.ValidTo = IsNull<DateTime?>(reader["userGroupValidTo"]);
            int userGroupTypeId = ObjToInt(reader["userGroupType"], 1);
            string userGroupTypeName = IsNull<string>(reader["userGroupTypeName"], "Group");
            userGroup.Type = new NBUserGroupType(userGroupTypeId, userGroupTypeName);

            return userGroup;
        }

        private NBUserGroupList ReadUsergroups(int userGroupId)
        {
            NBUserGroupList userGroups = new NBUserGroupList();
            // The connection is opened and closed here only if it was not already open, so a
            // caller's open connection stays open.
            bool localConnection = this.Connection.State != ConnectionState.Open;
            if (localConnection)
                this.OpenConnection();

            try
            {
                using (DbCommand cmd = this.Connection.CreateCommand())
                {
                    // An implicit inner join, so groups whose type id has no row in
                    // BASE_UserGroupTypes are left out of the result.
                    cmd.CommandText = @"SELECT a.*, b.*	
								FROM BASE_UserGroups a, 
									BASE_UserGroupTypes b
								WHERE a.userGroupType = b.userGroupTypeId";
                    if (userGroupId > 0)
                    {
                        cmd.CommandText += " AND a.userGroupId = ?";
                        cmd.Parameters.Add(this.NewParameter(userGroupId));
                    }
                    // Rows arrive grouped by parent, with siblings in sort order within each
                    // parent.
                    cmd.CommandText += " ORDER BY a.userGroupParent, a.userGroupSortOrder";

                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            NBUserGroup group = this.GetUserGroup(reader);
                            userGroups.Add(group);
                        }
                    }
                    // multi-lingual data
                    if (this.TableHasMLVersion("BASE_UserGroups"))
                    {
                        // For a single-group read, the id parameter added above is still bound and
                        // fills the WHERE placeholder appended next.
                        cmd.CommandText = "SELECT userGroupId, langCode, userGroupName, userGroupDescription FROM BASE_UserGroupsML";
                        if (userGroupId > 0)
                        {
                            cmd.CommandText += " WHERE userGroupId = ?";
                        }
                        // Ordering by id keeps each group's languages together, so the group
                        // lookup runs once per id.
                        cmd.CommandText += " ORDER BY userGroupId, langCode";
                        using (DbDataReader reader = cmd.ExecuteReader())
                        {
                            int NBUserGroupId = 0;
                            int currentId = 0;
                            NBUserGroup group = null;

                            while (reader.Read())
                            {
                                NBUserGroupId = (int)reader["userGroupId"];
                                // The group is looked up only when the id changes. Localized rows
                                // whose id has no loaded group give null and are skipped.
                                if (NBUserGroupId != currentId)
                                {
                                    // hook up the localized values
                                    group = userGroups.GetGroup(NBUserGroupId);
                                    currentId = NBUserGroupId;
                                }

                                if (group != null)
                                {
                                    // add locale values
                                    string langCode = reader.GetString(1);

                                    // name
                                    string name = this.IsNull<string>(reader["userGroupName"], group.Name);
                                    // A null localized value falls back to the plain Name or
                                    // Description. Those fields are then set to null, so only the
                                    // first language row of a group can use that fallback.
                                    if (group.NameML == null)
                                        group.NameML = new NBMultilingual();
                                    group.Name = null;
                                    group.NameML[langCode] = name;

                                    // description
                                    string description = this.IsNull<string>(reader["userGroupDescription"], group.Description);
                                    if (group.DescriptionML == null)
                                        group.DescriptionML = new NBMultilingual();
                                    group.Description = null;
                                    group.DescriptionML[langCode] = description;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                if (localConnection)
                    CloseConnection();
            }

            return userGroups;
        }

        /// <summary>
        /// The name is normalized to end in "ML", so "BASE_UserGroups" is looked up as
        /// "BASE_UserGroupsML". Results, including false, are kept in a cached dictionary, so the
        /// schema query runs once per table name until that cache entry is dropped.
        /// </summary>
        private bool TableHasMLVersion(string tableName)
        {
            if (!tableName.EndsWith("ML")) tableName += "ML";
            bool exists = false;
            Dictionary<string, bool> mlTables;
            GetCached("NBCacheKeyNames_ExistingMLTables", out mlTables);
            if (mlTables == null) mlTables = new Dictionary<string, bool>();
            if (!mlTables.ContainsKey(tableName))
            {
                // not in cache
                mlTables.Add(tableName, false);
                // Here the flag is true when the connection was already open. It is opened and
                // closed only when it was not.
                bool localConnection = Connection.State == ConnectionState.Open;
                if (!localConnection) this.OpenConnection();
                try
                {
                    using (DbCommand cmd = this.Connection.CreateCommand())
                    {
                        cmd.CommandText = "SELECT 1 FROM information_schema.tables WHERE table_name = ?";
                        cmd.Parameters.Add(this.NewParameter(tableName));
                        object i = cmd.ExecuteScalar();
                        // A table counts as present only if the query returns a boxed int. A null
                        // result, meaning no row, gives false.
                        exists = (i is int);
                    }
                }
                finally
                {
                    if (!localConnection) CloseConnection();
                }
                // save to cache
                mlTables[tableName] = exists;
                SetCached("NBCacheKeyNames_ExistingMLTables", mlTables);
            }
            else
            {
                exists = mlTables[tableName];
            }

            return exists;
        }

        /// <summary>
        /// Opens the connection without checking its state and reads every type in id order. An
        /// empty table yields one default type with id 1 named "User".
        /// </summary>
        private NBUserGroupTypeList ReadUserGroupTypes()
        {
            this.OpenConnection();
            NBUserGroupTypeList types = new NBUserGroupTypeList();
            DbCommand cmd = this.CreateCommand("SELECT * FROM BASE_UserGroupTypes ORDER BY userGroupTypeId");
            DbDataReader reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                NBUserGroupType type = new NBUserGroupType((int)reader["userGroupTypeId"], reader["userGroupTypeName"].ToString());
                types.Add(type);
            }
            reader.Close();
            if (types.Count == 0)
            {
                types.Add(new NBUserGroupType(1, "User"));
            }
            this.CloseConnection();
            return types;
        }
        #endregion
    }
}
