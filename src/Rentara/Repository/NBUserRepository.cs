/*
 * Reads and writes user rows in BASE_Users over the base repository's shared connection, and
 * builds full users by joining attribute, role and group lists fetched from sibling repositories.
 * Reads go through GetUsers, which first checks the "NBCacheKeyNames_AllUsers" cache entry. On a
 * miss it maps each row with GetUser(DbDataReader) and, for complete loads, joins relations
 * through GetCompleteUsers. Save calls WriteUser to insert or update the row, then hands the user
 * to the attribute, role and group relation repositories; the save, activate and delete methods
 * then drop the cached list. Membership-style methods create, validate and re-password users
 * against an MD5 hex digest, unless plain text is requested.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Security.Cryptography;
using System.Text;
using System.Web.Security;
using System.Web;
using Rentara.Domain;
using Rentara.Domain.Exceptions;
using Rentara.Domain.Relations;
using Rentara.Repository.Relations;
using Rentara.Repository.Caching;

namespace Rentara.Repository
{
	/// <summary>
	/// Each query opens and closes the inherited Connection around its own work, so these methods
	/// can be called one after another without the caller managing the connection.
	/// </summary>
	public class NBUserRepository : NBRepository
	{
		#region Const

		/// <summary>
		/// Soft-deleted rows (those with a userDeleteDate) are left out here;
		/// CreateSearchQueryString appends its own filter to this text.
		/// </summary>
		internal const string QueryGetUsers =
					@"SELECT * FROM BASE_Users WHERE userDeleteDate IS NULL";

		internal const string QueryGetSpecificUser =
					@"SELECT * FROM BASE_Users WHERE userId = ? AND userDeleteDate IS NULL";

		internal const string QueryGetUsersPerUserGroup =
					@"SELECT * FROM BASE_Users WHERE userId IN (SELECT userId FROM BASE_Users_UserGroups WHERE userGroupId = ?) AND userDeleteDate IS NULL";

		/// <summary>
		/// This has no delete-date filter, so a soft-deleted user's login name still counts as
		/// taken in WriteUser and still resolves in ReadUserIdFromUserName.
		/// </summary>
		internal const string QueryGetUserFromLoginName =
					@"SELECT userId FROM BASE_Users WHERE userLoginName = ?";

		/// <summary>
		/// Callers append " AND ..." with either a role id or a role name; deleted or inactive
		/// users are not filtered out.
		/// </summary>
		internal const string sql_getUsersInRole =
			"SELECT u.* " +
			"FROM   BASE_Users u, BASE_Users_Roles ur, BASE_Roles r " +
			"WHERE u.userId = ur.userId AND r.roleId = ur.roleId";

		/// <summary>
		/// Parameters go in order: login name, encoded password, then the current time twice. A
		/// NULL userIsActive fails the comparison, so inactive users never match. ReadValidateUser
		/// reads the four columns by position, so their order must stay as listed.
		/// </summary>
		internal const string sql_validateUser =
			"SELECT   userId, userLoginName, userDeleteDate, userPassword " +
			"FROM   BASE_Users " +
			"WHERE " +
			"  userLoginName = ? " +
			"  AND userPassword = ? " +
			"  AND userIsActive < ? " +
			"  AND (userDeleteDate IS NULL OR userDeleteDate > ?)";
		#endregion

		#region Write methods

		private NBUser WriteUser(NBUser user)
		{
			return WriteUser(user, false);
		}

		/// <summary>
		/// A new user (Id of 0 or less) is first inserted with only email, login, password and
		/// create date. The update below then writes the profile fields for both new and existing
		/// users, and the active flag is synced last. Every early throw closes the connection
		/// first.
		/// </summary>
		private NBUser WriteUser(NBUser user, bool setPassword)
		{
			OpenConnection();

			DbCommand cmd;
			int affectedRows;
			// Is the user not yet present in db? Let's create it
			if (!(user.Id > 0))
			{
				// Any id other than the -1 fallback means the login name already exists, so
				// creation stops before inserting.
				cmd = Connection.CreateCommand();
				cmd.CommandText = QueryGetUserFromLoginName;
				cmd.Parameters.Add(NewParameter(user.LoginName));

				if (ObjToInt(cmd.ExecuteScalar(), -1) != -1)
				{
					CloseConnection();
					throw new NBUsernameAlreadyExists();
				}

				// The same command object is reused for the insert, so the lookup's parameter must
				// be removed or the placeholders would shift.
				cmd.Parameters.Clear();

				cmd.CommandText = @"INSERT INTO BASE_Users (
									userEmailAddress, 
									userLoginName, 
									userPassWord, 
									userCreateDate)
									VALUES (?,?,?,?)";

				cmd.Parameters.Add(NewParameter(((MembershipUser)user).Email));
				cmd.Parameters.Add(NewParameter(user.LoginName));
				cmd.Parameters.Add(NewParameter(user.PassWord));
				cmd.Parameters.Add(NewParameter(DateTime.Now));

				affectedRows = cmd.ExecuteNonQuery();

				if (affectedRows == 0)
				{
					CloseConnection();
					throw new FailedToCreateUserException(String.Format("Failed to create record for new user {0}", user.LoginName));
				}

				// Retrieve new id.
				cmd = Connection.CreateCommand();
				// Reads back the id of the row just inserted by its login name, taking the highest
				// id if several rows match.
				cmd.CommandText = "SELECT MAX(userId) FROM BASE_Users WHERE userLoginName = ?";
				cmd.Parameters.Add(NewParameter(user.LoginName));

				user.Id = ObjToInt(cmd.ExecuteScalar(), -1);

				if (user.Id < 0)
				{
					CloseConnection();
					throw new FailedToCreateUserException("Failed to retrieve new id for user");
				}
			}

			// The password column is appended only when setPassword is set, and the WHERE clause
			// goes last. This keeps the parameter order equal to the placeholder order: five
			// profile values, the optional password, then the id.
			cmd = Connection.CreateCommand();
			cmd.CommandText = @"UPDATE BASE_Users SET 
								userDisplayName = ?,
								userFirstName = ?,
								userLastName = ?,
								userEmailAddress = ?,
								userLoginName = ?";

			cmd.Parameters.Add(NewParameter(user.DisplayName));
			cmd.Parameters.Add(NewParameter(user.FirstName));
			cmd.Parameters.Add(NewParameter(user.LastName));
			cmd.Parameters.Add(NewParameter(((MembershipUser)user).Email));
			cmd.Parameters.Add(NewParameter(user.LoginName));

			if (setPassword)
			{
				cmd.CommandText += ",userPassWord = ?";
				cmd.Parameters.Add(NewParameter(user.PassWord));
			}

			cmd.CommandText += " WHERE userId = ?";
			cmd.Parameters.Add(NewParameter(user.Id));

			// Now actually execute the update
			affectedRows = cmd.ExecuteNonQuery();

			if (affectedRows == 0)
			{
				CloseConnection();
				throw new FailedToSaveUserException(String.Format("Failed to update user of id = {0}", user.Id));
			}

			// ActivateUser only stamps a row whose userIsActive is NULL, so an already-active user
			// keeps its first activation time. InactivateUser sets the column back to NULL.
			if (user.IsActive)
				ActivateUser(user);
			else
				InactivateUser(user);

			CloseConnection();

			return user;
		}

		/// <summary>
		/// The relation repositories are handed empty attribute, role and group collections so
		/// their link rows are removed before the user row itself is deleted.
		/// </summary>
		private void RemoveUserFromDb(NBUser user)
		{
			// First remove all relations...
			user.Attributes.Clear();
			NBUserAttributeRelationRepository.Current.SaveRelations(user);
			user.Roles.Clear();
			NBUserRoleRelationRepository.Current.SaveRelations(user);
			user.UserGroups.Clear();
			NBUserUserGroupRelationsRepository.Current.SaveRelations(user);

			// .. and now remove user from db
			OpenConnection();

			DbCommand cmd = Connection.CreateCommand();
			cmd.CommandText = "DELETE FROM BASE_Users WHERE userId = ?";
			cmd.Parameters.Add(NewParameter(user.Id));

			int affectedRows = cmd.ExecuteNonQuery();

			if (affectedRows == 0)
			{
				CloseConnection();
				throw new FailedToDeleteUserException(String.Format("Failed to delete user {0}", user));
			}

			CloseConnection();
		}

		/// <summary>
		/// With userIsActive NULL, sql_validateUser no longer matches this user, but the row still
		/// shows up in QueryGetUsers.
		/// </summary>
		private void InactivateUser(NBUser user)
		{
			OpenConnection();

			DbCommand cmd = Connection.CreateCommand();
			cmd.CommandText = "UPDATE BASE_Users SET userIsActive = NULL WHERE userId = ?";
			cmd.Parameters.Add(NewParameter(user.Id));
			cmd.ExecuteNonQuery();

			CloseConnection();
		}

		/// <summary>
		/// Stamps the current time as the delete date. From then on QueryGetUsers and
		/// QueryGetSpecificUser skip the row, and validation fails because the date is no longer in
		/// the future.
		/// </summary>
		private void DeleteUser(NBUser user)
		{
			OpenConnection();

			DbCommand cmd = Connection.CreateCommand();
			cmd.CommandText = "UPDATE BASE_Users SET userDeleteDate = ? WHERE userId = ?";
			cmd.Parameters.Add(NewParameter(DateTime.Now));
			cmd.Parameters.Add(NewParameter(user.Id));
			cmd.ExecuteNonQuery();

			CloseConnection();
		}
		#endregion

		#region Members

		/// <summary>
		/// Used by Delete(user) and Delete(user, false); it starts as Inactivate.
		/// </summary>
		NBUserRepository.UserDeleteMode m_defaultUserDeleteMode = NBUserRepository.UserDeleteMode.Inactivate;
		public NBUserRepository.UserDeleteMode DefaultUserDeleteMode
		{
			get { return m_defaultUserDeleteMode; }
			set { m_defaultUserDeleteMode = value; }
		}
		#endregion

		#region Singleton
		private static NBUserRepository m_current = null;

		/// <summary>
		/// Each web session keeps its own instance under "NBUserRepository". When there is no
		/// session, or reading it throws, the finally block falls back to one static instance
		/// shared by the whole application.
		/// </summary>
		public static NBUserRepository Current
		{
			get
			{
				// One repository a session; without a session, one for the application
				NBUserRepository current = null;
				try
				{
					if (Session != null)
					{
						current = Session["NBUserRepository"] as NBUserRepository;

						if (current == null)
						{
							current = new NBUserRepository();
							Session["NBUserRepository"] = current;
						}
					}
				}
				catch
				{}
				finally 
				{
					if(current == null)
						current = m_current ?? (m_current = new NBUserRepository());
				}

				return current;
			}
		}
		#endregion

		#region Get methods
		public NBUser GetUser(int userId)
		{
			return GetUser(userId, NBUserRepository.UserListLoadType.Complete);
		}

		public NBUser GetUser(string userName)
		{
			return GetUser(userName, NBUserRepository.UserListLoadType.Complete);
		}

		public NBUser GetUser(int userId, bool loadAll)
		{
			return GetUser(userId, (loadAll ? NBUserRepository.UserListLoadType.Complete : NBUserRepository.UserListLoadType.OnlyUsers));
		}

		public NBUser GetUser(string userName, bool loadAll)
		{
			return GetUser(userName, (loadAll ? NBUserRepository.UserListLoadType.Complete : NBUserRepository.UserListLoadType.OnlyUsers));
		}

		public NBUser GetUser(string userName, NBUserRepository.UserListLoadType loadType)
		{
			int userId = GetUserIdFromUserName(userName);

			if (userId > 0)
				return GetUser(userId, loadType);
			else
				return null;
		}

		public int GetUserIdFromUserName(string userName)
		{
			int userId = ReadUserIdFromUserName(userName);

			return userId;
		}

		/// <summary>
		/// On a cache hit the user is looked up in the cached full list, whatever loadType is.
		/// Otherwise only that one user is queried. For example, id 42 of a soft-deleted user
		/// returns no rows, so the method gives null rather than an empty list.
		/// </summary>
		public NBUser GetUser(int userId, NBUserRepository.UserListLoadType loadType)
		{
			string cacheKey = "NBCacheKeyNames_AllUsers";
			NBUserList cachedUsers;

			if (GetCached<NBUserList>(cacheKey, out cachedUsers))
			{
				return cachedUsers.FindUser(userId);
			}
			else
			{
				NBUserList users = GetUsers(userId, loadType);

				// We will get a list allways
				// Return null instead of empty list.
				if (users.Count == 1 && users[0].Id == userId)
					return users[0];
				else
					return null;
			}
		}

		public NBUserList GetUsers()
		{
			return GetUsers(NBUserRepository.UserListLoadType.Complete);
		}

		public NBUserList GetUsers(bool loadAllInfo)
		{
			return GetUsers(loadAllInfo ? NBUserRepository.UserListLoadType.Complete : NBUserRepository.UserListLoadType.OnlyUsers);
		}

		public NBUserList GetUsers(NBUserRepository.UserListLoadType loadType)
		{
			return GetUsers(0, loadType);
		}

		/// <summary>
		/// A userId above 0 selects one user; 0 or less selects all users that are not
		/// soft-deleted.
		/// </summary>
		public NBUserList GetUsers(int userId, NBUserRepository.UserListLoadType loadType)
		{
			string cacheKey = "NBCacheKeyNames_AllUsers";
			NBUserList users;

			// Check cache first
			if ( !GetCached<NBUserList>(cacheKey, out users) )
			{
				users = new NBUserList();
				OpenConnection();

				DbCommand cmd = Connection.CreateCommand();

				cmd.CommandText = QueryGetUsers;

				if (userId > 0)
				{
					cmd.CommandText = QueryGetSpecificUser;
					cmd.Parameters.Add(NewParameter(userId));
				}

				// CommandBehavior.CloseConnection closes the connection when the reader is closed,
				// so no CloseConnection call follows.
				DbDataReader reader = cmd.ExecuteReader( CommandBehavior.CloseConnection );

				while (reader.Read())
				{
					NBUser user = GetUser(reader);
					users.Add(user);
				}

				reader.Close();

				if (loadType == NBUserRepository.UserListLoadType.Complete)
				{
					users = GetCompleteUsers(users);
				}

				// Only a complete load of every user is stored under the cache key, so the cached
				// list holds fully joined users and single-user or OnlyUsers reads are never
				// cached.
				if(loadType == NBUserRepository.UserListLoadType.Complete && userId <= 0)
				{
					users = GetCompleteUsers(users);
					SetCached(cacheKey, users);
				}
			}

			return users;
		}

		public NBUserList GetUsersInRole(int roleId)
		{
			return GetUsersInRole(roleId, null);
		}

		public NBUserList GetUsersInRole(string roleName)
		{
			return GetUsersInRole(null, roleName);
		}

		/// <summary>
		/// The earlier connection state is recorded so that a connection the caller already had
		/// open is left open. A null roleId switches the filter to the role name.
		/// </summary>
		private NBUserList GetUsersInRole(int? roleId, string roleName)
		{
			NBUserList users = new NBUserList();

			bool connectionIsClosed = Connection.State != global::System.Data.ConnectionState.Open;

			OpenConnection();

			try
			{
				DbCommand cmd;


				if(roleId.HasValue)
				{
					cmd = CreateCommand(sql_getUsersInRole + " AND ur.roleId = ?", NewParameter(roleId.Value));
				}
				else
				{
					cmd = CreateCommand(sql_getUsersInRole + " AND r.roleName = ?", NewParameter(roleName));
				}

				DbDataReader reader = cmd.ExecuteReader();

				while (reader.Read())
				{
					NBUser user = GetUser(reader);
					users.Add(user);
				}

				reader.Close();
			}
			finally 
			{
				if(connectionIsClosed)
					CloseConnection();
			}

			return users;
		}

		private NBUserList GetCompleteUsers()
		{
			return GetCompleteUsers( GetUsers() );
		}

		/// <summary>
		/// Fetches the full attribute, role and group lists once and joins them in memory, instead
		/// of querying per user.
		/// </summary>
		private NBUserList GetCompleteUsers(NBUserList users)
		{
			NBAttributeList attributes = NBAttributeRepository.Current.GetAttributes();
			NBRoleList roles = NBRoleRepository.Current.GetRoles();
			NBUserGroupList groups = NBUserGroupRepository.Current.GetUserGroups();

			Join(users, attributes);
			Join(users, roles);
			Join(users, groups);

			return users;
		}

        public NBUserList LoadUserAttributes(NBUserList users)
        {
            NBAttributeList attributes = NBAttributeRepository.Current.GetAttributes();

            return Join(users, attributes);
        }

        public NBUser LoadUserAttributes(NBUser user)
        {
            NBAttributeList attributes = NBAttributeRepository.Current.GetAttributes();

            return Join(user, attributes);
        }

		public NBUser Join(NBUser user, NBAttributeList attributes)
		{
			NBUserAttributeRelationList rels = NBUserAttributeRelationRepository.Current.GetRelations(user.Id, 0);

			return Join(user, attributes, rels);
		}

		/// <summary>
		/// Every user gets one copy of each defined attribute with an empty value, and relations
		/// then fill in values. For example, attributes A and B with a single relation B="x" give
		/// A="" and B="x". A relation naming an attribute that is not in the list is ignored.
		/// </summary>
		public NBUser Join(NBUser user, NBAttributeList attributes, NBUserAttributeRelationList relations)
		{
			// Add all attributes
			user.Attributes.Clear();

			foreach (NBAttribute curAttr in attributes)
			{
				NBAttribute newAttr = (NBAttribute)curAttr.Clone();
				newAttr.Value = String.Empty;
				user.Attributes.Add(newAttr);
			}

			foreach (NBUserAttributeRelation thisRel in relations)
			{
				NBAttribute attr = user.Attributes.GetAttribute(thisRel.AttributeId);

				if (attr != null)
				{
					attr.Value = thisRel.Value;
				}
			}

			return user;
		}

		/// <summary>
		/// All attribute relations are loaded in one call, and PerUser narrows them to each user
		/// before the single-user Join runs.
		/// </summary>
		public NBUserList Join(NBUserList users, NBAttributeList attributes)
		{
			NBUserAttributeRelationList rels = NBUserAttributeRelationRepository.Current.GetRelations();

			foreach (NBUser curUser in users)
			{
				Join(curUser, attributes, rels.PerUser(curUser.Id));
			}

			return users;
		}

		/// <summary>
		/// Roles are rebuilt from scratch for each user; a relation pointing to a role that is
		/// missing from roles is skipped.
		/// </summary>
		public NBUserList Join(NBUserList users, NBRoleList roles)
		{
			NBUserRoleRelationList rels = NBUserRoleRelationRepository.Current.GetRelations();

			foreach (NBUser curUser in users)
			{
				curUser.Roles.Clear();

				foreach (NBUserRoleRelation thisRel in rels.PerUser(curUser.Id))
				{
					NBRole role = roles.GetRole(thisRel.RoleId);

					if (role != null) curUser.Roles.Add(role);
				}
			}

			return users;
		}

		/// <summary>
		/// This single-user overload still loads every group relation and then filters them with
		/// PerUser.
		/// </summary>
		public NBUser Join(NBUser user, NBUserGroupList groups)
		{
			NBUserUserGroupRelationList rels = NBUserUserGroupRelationsRepository.Current.GetRelations();
			user.UserGroups.Clear();

			foreach( NBUserUserGroupRelation curRel in rels.PerUser( user.Id ) )
			{
				NBUserGroup group = groups.GetGroup( curRel.UserGroupId );
				
				if (group != null)
					user.UserGroups.Add( group );
			}

			return user;
		}

		public NBUserList Join(NBUserList users, NBUserGroupList groups)
		{
			NBUserUserGroupRelationList rels = NBUserUserGroupRelationsRepository.Current.GetRelations();

			foreach (NBUser curUser in users)
			{
				curUser.UserGroups.Clear();

				foreach (NBUserUserGroupRelation thisRel in rels.PerUser(curUser.Id))
				{
					NBUserGroup group = groups.GetGroup(thisRel.UserGroupId);

					if (group != null)
						curUser.UserGroups.Add(group);
				}
			}

			return users;
		}

		public NBUserList GetUsersFromUserGroup(int userGroupId)
		{
			return GetUsersFromUserGroup(userGroupId, true, NBUserRepository.UserListLoadType.OnlyUsers);
		}

		public NBUserList GetUsersFromUserGroup(int userGroupId, bool useCache)
		{
			return GetUsersFromUserGroup(userGroupId, useCache, NBUserRepository.UserListLoadType.OnlyUsers);
		}

		public NBUserList GetUsersFromUserGroup(int userGroupId, NBUserRepository.UserListLoadType loadType)
		{
			return GetUsersFromUserGroup(userGroupId, true, loadType);
		}

		/// <summary>
		/// Reads only users that are not soft-deleted and are linked to the group; roles, groups
		/// and attributes are joined only for a Complete load.
		/// </summary>
		public NBUserList GetUsersFromUserGroup(int userGroupId, bool useCache, NBUserRepository.UserListLoadType loadType)
		{
			NBUserList users = new NBUserList();

			OpenConnection();

			DbCommand cmd = Connection.CreateCommand();

			cmd.CommandText = QueryGetUsersPerUserGroup;
			cmd.Parameters.Add(NewParameter(userGroupId));

			DbDataReader reader = cmd.ExecuteReader( CommandBehavior.CloseConnection );

			while (reader.Read())
			{
				NBUser user = GetUser(reader);
				users.Add(user);
			}

			reader.Close();

			if ( loadType == NBUserRepository.UserListLoadType.Complete )
			{
				users = GetCompleteUsers( users );
			}

			return users;
		}

		/// <summary>
		/// Users are loaded with OnlyUsers and then given attributes only, so their roles and
		/// groups are not filled.
		/// </summary>
		public NBUserList GetUsersFromUserGroupWithAttributes(int userGroupId)
		{
			NBUserList users = GetUsersFromUserGroup(userGroupId);
			NBAttributeList attributes = NBAttributeRepository.Current.GetAttributes();

			Join(users, attributes);

			return users;
		}
		#endregion

		#region Find users
		/// <summary>
		/// Filters the complete (possibly cached) user list in memory. Inactive users are dropped
		/// unless findInactive is set.
		/// </summary>
		public NBUserList FindUsers(string wildcardStr, bool findInactive)
		{
			NBUserList users = GetUsers( NBUserRepository.UserListLoadType.Complete );

			users = users.FindUsers(wildcardStr);

			if (findInactive)
				return users;
			else
				return users.ActiveUsers;
		}

		#endregion

		#region Save and Delete methods
		public void Save(NBUser user)
		{
			Save(user, true, true, true, true);
		}

		/// <summary>
		/// CompleteAttributeOnlyUpdate saves everything but passes Partial to the attribute save.
		/// Any other mode saves nothing.
		/// </summary>
		public void Save(NBUser user, NBUserRepository.UserSaveMode mode)
		{
			switch (mode)
			{
				case NBUserRepository.UserSaveMode.Complete:
					Save(user);
					break;
				case NBUserRepository.UserSaveMode.CompleteAttributeOnlyUpdate:
					Save(user, true, true, true, true, NBAttributeRepository.AttributeSaveMode.Partial);
					break;
			}
		}

		public void Save(NBUser user, bool savePassword, bool saveAttributes, bool saveRoles, bool saveGroups)
		{
			Save(user, savePassword, saveAttributes, saveRoles, saveGroups, NBAttributeRepository.AttributeSaveMode.Complete);
		}

		/// <summary>
		/// WriteUser runs first so that a new user already has its database Id when the attribute,
		/// role and group repositories save its relations. The cached list is dropped afterwards so
		/// the next read sees the changes.
		/// </summary>
		public void Save(NBUser user, bool savePassword, bool saveAttributes, bool saveRoles, bool saveGroups, NBAttributeRepository.AttributeSaveMode attrSaveMode)
		{
			OpenConnection();

			user = WriteUser(user, savePassword);

			if (saveAttributes)
				NBAttributeRepository.Current.SaveValues(user, attrSaveMode);

			if (saveRoles)
				NBUserRoleRelationRepository.Current.SaveRelations(user);

			if (saveGroups)
				NBUserUserGroupRelationsRepository.Current.SaveRelations(user);

			CloseConnection();

			RemoveCached("NBCacheKeyNames_AllUsers");
		}

		public void ActivateUser(NBUser user)
		{
			ActivateUser(user.Id);
		}

		/// <summary>
		/// The IS NULL condition makes repeated activation a no-op that keeps the first activation
		/// timestamp.
		/// </summary>
		public void ActivateUser(int userId)
		{
			OpenConnection();

			DbCommand cmd = Connection.CreateCommand();
			cmd.CommandText = "UPDATE BASE_Users SET userIsActive = ? WHERE userId = ? AND userIsActive IS NULL";
			cmd.Parameters.Add(NewParameter(DateTime.Now));
			cmd.Parameters.Add(NewParameter(userId));
			cmd.ExecuteNonQuery();

			CloseConnection();

			RemoveCached("NBCacheKeyNames_AllUsers");
		}

		public void Delete(NBUser user)
		{
			Delete(user, DefaultUserDeleteMode);
		}

		public void Delete(NBUser user, bool completelyRemoveFromDb)
		{
			if (completelyRemoveFromDb)
				Delete(user, NBUserRepository.UserDeleteMode.RemoveFromDb);
			else
				Delete(user, DefaultUserDeleteMode);
		}

		/// <summary>
		/// A mode outside the three cases changes nothing, but the cache entry is still removed.
		/// </summary>
		public void Delete(NBUser user, NBUserRepository.UserDeleteMode mode)
		{
			switch (mode)
			{
				case UserDeleteMode.Inactivate:
					InactivateUser(user);
					break;
				case UserDeleteMode.SoftDelete:
					DeleteUser(user);
					break;
				case UserDeleteMode.RemoveFromDb:
					RemoveUserFromDb(user);
					break;
			}

			RemoveCached("NBCacheKeyNames_AllUsers");
		}
		#endregion
		#region Membership methods
		/// <summary>
		/// A null or empty password is stored as an empty string rather than hashed. The explicit
		/// ActivateUser after Save makes the new user active, whatever IsActive value WriteUser
		/// applied.
		/// </summary>
		public NBUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer, bool usePlainTextPasswords)
		{
			NBUser user = new NBUser();
			user.LoginName = username;

			if (String.IsNullOrEmpty(password))
				user.PassWord = "";
			else if (!usePlainTextPasswords)
				user.PassWord = EncodePassword(password);
			else
				user.PassWord = password;

			((MembershipUser)user).Email = email;

			Save(user);
			ActivateUser(user.Id);

			return user;
		}

		public bool ValidateUser(string username, string password)
		{
			return ValidateUser(username, password, false);
		}

		/// <summary>
		/// The query is skipped when the encoded password is empty, which can only happen in
		/// plain-text mode, and the method returns false. The loop stops at the first row that
		/// ReadValidateUser accepts.
		/// </summary>
		public bool ValidateUser(string username, string password, bool usePlainTextPasswords)
		{
			bool isValid = false;
			bool connectionIsClosed = Connection.State != global::System.Data.ConnectionState.Open;

			OpenConnection();
			try
			{
				string encodedPwd = password;

				if (!usePlainTextPasswords)
					encodedPwd = EncodePassword(password);

				if (!String.IsNullOrEmpty(encodedPwd))
				{
					string sql = sql_validateUser;
					DbCommand cmd = CreateCommand(sql,
						NewParameter(username), NewParameter(encodedPwd), NewParameter(DateTime.Now), NewParameter(DateTime.Now));
					DbDataReader reader = cmd.ExecuteReader();


					while (reader.Read())
					{
						if (ReadValidateUser(reader, encodedPwd))
						{
							isValid = true;
							break;
						}
					}
					reader.Close();
				}
			}
			finally
			{
				if (connectionIsClosed)
					CloseConnection();
			}

			return isValid;
		}

		/// <summary>
		/// The old password is checked through ValidateUser in hashed mode. The update then also
		/// matches on the old hash, so it returns true only if a row actually changed.
		/// </summary>
		public bool ChangePassword(string username, string oldPassword, string newPassword)
		{
			bool retVal = false;
			bool connectionIsClosed = Connection.State != global::System.Data.ConnectionState.Open;

			OpenConnection();

			if (ValidateUser(username, oldPassword))
			{
				string query = @"UPDATE BASE_Users SET   userPassWord = ? WHERE   userLoginName = ?   AND userPassWord = ?";
				DbCommand cmd = CreateCommand(query, NewParameter(EncodePassword(newPassword)), NewParameter(username), NewParameter(EncodePassword(oldPassword)));

				retVal = cmd.ExecuteNonQuery() > 0;
			}

			if (connectionIsClosed)
				CloseConnection();

			return retVal;
		}

		/// <summary>
		/// Hashes the bytes from Encoding.Default with MD5 and writes each byte as two lowercase
		/// hex digits, giving 32 characters; for example, byte 0x0A becomes "0a".
		/// </summary>
		private string EncodePassword(string password)
		{
			string encodedPassword = "";
			MD5 md5 = new MD5CryptoServiceProvider();

			byte[] bytes = md5.ComputeHash(Encoding.Default.GetBytes(password));

			foreach (byte currByte in bytes)
				encodedPassword += string.Format("{0:x2}", currByte);

			md5.Clear();

			return encodedPassword;
		}
		#endregion
		#region Reading and parsing
		/// <summary>
		/// Maps the reader's current row. Null text columns become empty strings through
		/// DBNull.ToString, while the three date columns become null. When the reader has no rows,
		/// a blank NBUser is returned without reading any column.
		/// </summary>
		internal NBUser GetUser(DbDataReader reader)
		{
			NBUser user = new NBUser();

			if (!reader.HasRows)
				return user;

			user.Id = Convert.ToInt32(reader["userId"]);
			user.IsLoaded = true;
			user.IsNew = false;
			user.IsSelected = false;

			user.FirstName = reader["userFirstName"].ToString();
			user.LastName = reader["userLastName"].ToString();
			user.DisplayName = reader["userDisplayName"].ToString();
			((MembershipUser)user).Email = reader["userEmailAddress"].ToString();
			user.LoginName = reader["userLoginName"].ToString();
			user.PassWord = reader["userPassWord"].ToString();

			user.IsActiveDate = IsNull<DateTime?>(reader["userIsActive"], null);
			user.CreateDate = IsNull<DateTime?>(reader["userCreateDate"], null);
			user.DeleteDate = IsNull<DateTime?>(reader["userDeleteDate"], null);

			return user;
		}

		/// <summary>
		/// Returns the -1 fallback when the name is not found; GetUser(string, ...) treats anything
		/// not above 0 as not found.
		/// </summary>
		internal int ReadUserIdFromUserName(string userName)
		{
			OpenConnection();

			DbCommand cmd = Connection.CreateCommand();
			cmd.CommandText = QueryGetUserFromLoginName;
			cmd.Parameters.Add(NewParameter(userName));

			int userId = ObjToInt(cmd.ExecuteScalar(), -1);

			CloseConnection();

			return userId;
		}

		/// <summary>
		/// The result of Read is not checked. When no row matches, HasRows is false and the blank
		/// user from GetUser is returned.
		/// </summary>
		internal NBUser ReadUser(int userId)
		{
			if (userId < 0)
				throw new ArgumentOutOfRangeException("userId", "userId must be 0 or above");

			OpenConnection();

			NBUser user;

			DbCommand cmd = Connection.CreateCommand();

			cmd.CommandText = QueryGetSpecificUser;
			cmd.Parameters.Add(NewParameter(userId));

			DbDataReader reader = cmd.ExecuteReader();

			reader.Read();

			user = GetUser(reader);

			reader.Close();

			CloseConnection();

			return user;
		}

		/// <summary>
		/// Single quotes are doubled before the text goes into four LIKE patterns; for example, o'b
		/// becomes '%o''b%'.
		/// </summary>
		internal string CreateSearchQueryString(string searchString)
		{
			// Escape string (' --> '')
			searchString = searchString.Replace("'", "''");

			string qryString = string.Format(
				QueryGetUsers + @" AND
								(
									userLoginName LIKE '%{0}%' OR
									userDisplayName LIKE '%{0}%' OR
									userFirstName LIKE '%{0}%' OR
									userLastName LIKE '%{0}%'
								)", searchString);

			return qryString;
		}

		/// <summary>
		/// Columns are read by position as selected in sql_validateUser: id, login name, delete
		/// date, password. The stored password must equal the given encoded value exactly, and the
		/// validator built from the first three columns must also report IsValid.
		/// </summary>
		internal bool ReadValidateUser(DbDataReader reader, string password)
		{
			NBUserValidator validate = new NBUserValidator(
				reader.GetInt32(0)
				, IsNull<string>(reader[1], string.Empty)
				, IsNull<DateTime?>(reader[2], null));

			bool isValid = validate.IsValid && IsNull<string>(reader[3], null) == password;

			return isValid;
		}
		#endregion

		#region Enums
		public enum UserDeleteMode
		{
			Inactivate = 0,
			SoftDelete = 1,
			RemoveFromDb = 2
		}

		/// <summary>
		/// OnlyUsers returns the plain rows without joining attributes, roles or groups.
		/// </summary>
		public enum UserListLoadType
		{
			Complete = 0,
			OnlyUsers = 1
		}

		public enum UserSaveMode
		{
			Complete = 0,
			CompleteAttributeOnlyUpdate = 1
		}
		#endregion
	}
}
