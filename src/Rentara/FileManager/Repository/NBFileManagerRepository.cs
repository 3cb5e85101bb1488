/*
 * Reads and writes file records for a file manager in the BASE_FileItems table and in its lock,
 * meta-information, extension and manager tables, mapping rows to NBFileItem objects. Each
 * database method notes whether the connection was already open, opens it, and in finally closes
 * it only if this call opened it. That lets the methods call one another on one shared connection,
 * as Save calls GetFileItem and GetFileItem calls GetFileItemLocks. Items are identified per
 * manager by their HashID: Save looks the hash up to choose between insert and update, then stores
 * image meta data and copies the file to storage through the owning NBFileManager. The list of all
 * locks is cached under cacheKeyItemLocks, and each successful lock or unlock removes that entry.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.Common;
using System.Threading;
using System.IO;
using Rentara.Repository;
using Rentara.FileManager.Domain;
using System.Data;
using System.Web;

namespace Rentara.FileManager.Repository
{
    internal class NBFileManagerRepository : NBRepository
    {
        #region Privates

        /// <summary>
        /// Owning manager; it stays null with the parameterless constructor, and then FileManagerID
        /// falls back to 1 while Save and LockFile without an appId, which use FileManager
        /// directly, need it to be set.
        /// </summary>
        private NBFileManager m_fileManager = null;

        /// <summary>
        /// Cache key for the flat list of all locks; it is set by GetFileItemLocks() and removed by
        /// ClearCache_KeyItemLocks.
        /// </summary>
        internal const string cacheKeyItemLocks = "cacheKeyItemLocks";
        /// <summary>
        /// Column list shared by every full-item SELECT; GetFileItemFromReader reads by position,
        /// so this order (fileId at 0 through imgHeight at 9) must stay in step with it.
        /// </summary>
        private const string QueryFileItemsColumns = "" +
            "fileId, " +
            "fileHash, " +
            "fileName, " +
            "fileStorageName, " +
            "fileLength, " +
            "fileCreateDate, " +
            "fileChangeDate, " +
            "fileParentId, " +
            "imgWidth, " +
            "imgHeight";

        #endregion

        #region Properties

        /// <summary>
        /// Manager id used by the overloads that take no mngrId; it is 1 when no manager is
        /// attached, the same id InitFileManager() creates.
        /// </summary>
        internal int FileManagerID
        {
            get { return (this.FileManager != null ? this.FileManager.ID : 1); }
        }

        internal NBFileManager FileManager
        {
            get { return m_fileManager;  }
            private set { m_fileManager = value; }
        }

        #endregion

        #region Constructors
        internal NBFileManagerRepository()
            : base()
        {
        }
        internal NBFileManagerRepository(NBFileManager mngr)
            : base()
        {
            FileManager = mngr;
        }
        #endregion

        #region File Manager Methods

        /// <summary>
        /// Creates manager 1, attaches this repository to it, and fills its name and folders from
        /// the database.
        /// </summary>
        internal NBFileManager InitFileManager()
        {
            NBFileManager mngr = new NBFileManager( 1); 
            mngr.Repository = this;
            return InitFileManager(mngr);
        }

        /// <summary>
        /// Loads the name, storage folder and working folder for mngr.ID; when no row matches, the
        /// manager is returned with those properties unchanged, and a NULL column makes GetString
        /// throw.
        /// </summary>
        internal NBFileManager InitFileManager(NBFileManager mngr)
        {
            // Remember whether the connection was closed before this call, so finally closes only
            // what this call opened and leaves a caller's open connection in place.
            bool closeCon = (Connection.State != ConnectionState.Open);
            OpenConnection();

            try
            {
                string sql = "SELECT ManagerName, StorageFolder, WorkingFolder FROM BASE_FileManager WHERE Id = ?";
                using (DbCommand cmd = CreateCommand(sql, NewParameter(mngr.ID)))
                {
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            mngr.Name = reader.GetString(0);
                            mngr.StorageFolder = reader.GetString(1);
                            mngr.WorkingFolder = reader.GetString(2);
                        }
                    }
                }                
            }
            finally
            {
                if (closeCon) CloseConnection();
            }

            return mngr;
        }
        #endregion

        #region File Methods 

        internal NBFileItem GetFileTree()
        {
            return GetFileTree(FileManagerID);
        }
        /// <summary>
        /// Loads every item of the manager and returns the root that NBFileItemList.BuildTree
        /// builds from them.
        /// </summary>
        internal NBFileItem GetFileTree( int mngrId)
        {
            NBFileItemList list = GetFileList( mngrId);
            return list.BuildTree();
        }
        internal NBFileItemList GetFileList()
        {
            return GetFileList(FileManagerID);
        }
        internal NBFileItemList GetFileList( int mngrId)
        {
            NBFileItemList list = new NBFileItemList();

            bool closeCon = (Connection.State != ConnectionState.Open);
            OpenConnection();

            try
            {
                // Locks for all files are loaded once, possibly from the cache, instead of being
                // queried per row; they are matched to items by fileId below.
                NBFileItemLockDictionary locks = GetFileItemLocks();

                string sql = "SELECT " + QueryFileItemsColumns + " FROM BASE_FileItems WHERE mngrId = ?";
                using (DbCommand cmd = CreateCommand(sql, NewParameter(mngrId)))
                {
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            NBFileItem item = GetFileItemFromReader(reader);
                            // Only items with at least one lock row get locks attached.
                            if (locks.ContainsKey(item.ID))  item.Locks.AddRange( locks[item.ID]);
                            list.Add(item);
                        }
                    }
                }
            }
            finally
            {
                if (closeCon) CloseConnection();
            }
            return list;
        }

        private NBFileItem GetFileItemFromReader(DbDataReader reader)
        {
            return GetFileItemFromReader(reader, new NBFileItem());
        }
        /// <summary>
        /// Maps one row in QueryFileItemsColumns order onto item, with IsNull supplying the given
        /// default: NULL id, parent and length become 0, NULL strings become empty, NULL dates
        /// become null and NULL image sizes 0. FileManagerID is not set here; the single-item
        /// lookups set it afterwards.
        /// </summary>
        private NBFileItem GetFileItemFromReader(DbDataReader reader, NBFileItem item)
        {
            item.ID = IsNull(reader[0], 0);
            item.HashID = IsNull(reader[1], "");
            item.Name = IsNull(reader[2], "");
            item.StorageFileName = IsNull(reader[3],"");
            item.Length = IsNull(reader[4], 0L);
            item.CreateDate = reader.IsDBNull(5) ? (DateTime?)null : reader.GetDateTime(5);
            item.ChangeDate = reader.IsDBNull(6) ? (DateTime?)null : reader.GetDateTime(6);
            item.ParentId = IsNull(reader[7], 0);
            // Marks the item as stored, which Save and the lock methods check.
            item.IsDbLoaded = true;
            item.Width = (reader.IsDBNull(8) ? 0 : reader.GetInt32(8));
            item.Height = (reader.IsDBNull(9 ) ? 0 : reader.GetInt32(9));
            return item;
        }

        internal NBFileItem GetFileItem( string fileName)
        {
            return GetFileItem( FileManagerID, fileName);
        }
        internal NBFileItem GetFileItemFromHash( string hash)
        {
            return GetFileItemFromHash(FileManagerID, hash);
        }

        /// <summary>
        /// if the item exists, returns the item that exists
        /// if the item doesnt exist, returns a new item, not saved, marked for saving
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        internal NBFileItem GetFileItem( int mngrId, string fileName)
        {
            // The new item carries the HashID that the lookup below is keyed on, and it is
            // returned unsaved when no stored item has that hash.
            NBFileItem item = new NBFileItem(mngrId,fileName);
            NBFileItem check = GetFileItemFromHash( mngrId, item.HashID);
            if (check != null)
            {
                // A stored match is passed the path through LoadNewFile only if that file exists
                // on disk; otherwise it is returned exactly as loaded.
                if( File.Exists(fileName)) check.LoadNewFile(fileName);
                return check;
            }
            else
                return item;
        }

        /// <summary>
        /// Returns null when no row matches both hash and manager. The lock query here is filtered
        /// to this one file, so it bypasses the lock cache.
        /// </summary>
        internal NBFileItem GetFileItemFromHash( int mngrId, string hashId)
        {
            NBFileItem item = null;

            bool closeCon = (Connection.State != ConnectionState.Open);
            OpenConnection();

            try
            {
                string sql = "SELECT " + QueryFileItemsColumns + " FROM BASE_FileItems WHERE fileHash = ? AND mngrId = ?";
                using (DbCommand cmd = CreateCommand(sql, NewParameter(hashId), NewParameter(mngrId)))
                {
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            item = GetFileItemFromReader(reader);
                            // Set here because the column list does not include mngrId.
                            item.FileManagerID = mngrId;
                            NBFileItemLockDictionary locks = GetFileItemLocks( item.ID);
                            if (locks.ContainsKey(item.ID)) item.Locks.AddRange(locks[item.ID]);
                        }
                    }
                }
            }
            finally
            {
                if (closeCon) CloseConnection();
            }
            return item;
        }

        internal NBFileItem GetFileItem(int fileId)
        {
            return GetFileItem(FileManagerID, fileId);
        }
        /// <summary>
        /// Same lookup as GetFileItemFromHash but keyed on fileId; it returns null when the id does
        /// not exist or belongs to another manager.
        /// </summary>
        internal NBFileItem GetFileItem( int mngrId, int fileId)
        {
            NBFileItem item = null;

            bool closeCon = (Connection.State != ConnectionState.Open);
            OpenConnection();

            try
            {
                string sql = "SELECT " + QueryFileItemsColumns + " FROM BASE_FileItems WHERE fileId = ? AND mngrId = ?";
                using (DbCommand cmd = CreateCommand(sql, NewParameter(fileId), NewParameter(mngrId)))
                {
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            item = GetFileItemFromReader(reader);
                            item.FileManagerID = mngrId;
                            NBFileItemLockDictionary locks = GetFileItemLocks(item.ID);
                            if (locks.ContainsKey(item.ID)) item.Locks.AddRange(locks[item.ID]);
                        }
                    }
                }
            }
            finally
            {
                if (closeCon) CloseConnection();
            }
            return item;
        }

        internal NBFileItem Save( string fileName)
        {
            return Save( FileManagerID, fileName);
        }
        /// <summary>
        /// Resolves the path to a stored or new item first, so saving a path whose HashID is
        /// already stored updates that row.
        /// </summary>
        internal NBFileItem Save( int mngrId, string fileName)
        {
            return Save(mngrId,GetFileItem( mngrId, fileName));
        }
        internal NBFileItem Save( NBFileItem item)
        {
            return Save( FileManagerID, item);
        }

        /// <summary>
        /// The parent is set before saving; because the item may already be stored, this also moves
        /// a stored item under parentId.
        /// </summary>
        internal NBFileItem Save(string fileName, int parentId)
        {
            NBFileItem item = GetFileItem(fileName);
            item.ParentId = parentId;
            return Save(FileManagerID, item);
        }

        /// <summary>
        /// Inserts or updates the item row for mngrId, then stores image meta data and copies the
        /// file to storage; both follow-up steps run after an insert and after an update.
        /// </summary>
        internal NBFileItem Save( int mngrId, NBFileItem item)
        {
            bool closeCon = (Connection.State != ConnectionState.Open);
            OpenConnection();

            try
            {
                // Image size is read only when a dimension is missing, and the storage name is
                // filled in first when empty, ahead of ImageManager.SetImageWidthHeight.
                if (item.IsImage && (item.Width == 0 || item.Height == 0))
                {
                    if (String.IsNullOrEmpty(item.StorageFileName)) FileManager.SetItemStorageName(item);
                    ImageManager.SetImageWidthHeight(item);
                }

                // The hash is looked up again rather than trusting item.IsDbLoaded, so an item
                // built fresh for an already stored hash still takes over the existing fileId and
                // updates that row.
                string sql = "SELECT fileId FROM BASE_FileItems WHERE mngrId = ? AND fileHash = ?";
                using (DbCommand cmd = CreateCommand(sql, NewParameter(mngrId), NewParameter(item.HashID)))
                {
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            item.ID = reader.GetInt32(0);
                            item.IsDbLoaded = true;
                        }
                    }
                    // The command object is reused; clearing drops the two lookup parameters so
                    // that the positional ? markers of the next statement bind only what is added
                    // below.
                    cmd.Parameters.Clear();

                    if (!item.IsDbLoaded)
                    {
                        // A new id is the current maximum over all managers plus one, e.g. a
                        // highest fileId of 41 gives 42; ObjToInt's fallback of 0 applies when the
                        // scalar does not convert.
                        cmd.CommandText = "SELECT MAX(fileId) FROM BASE_FileItems";
                        item.ID = ObjToInt(cmd.ExecuteScalar(), 0) + 1;

                        // Parameters are added in exactly the order of the column list because the
                        // ? markers are positional; fileStorageName is not written by this
                        // statement.
                        cmd.CommandText = "INSERT INTO BASE_FileItems (fileId, mngrId, fileHash, fileName, fileLength, fileCreateDate, fileChangeDate, fileParentId, imgWidth, imgHeight) VALUES (?,?,?,?,?,?,?,?,?,?)";
                        cmd.Parameters.Add(NewParameter(item.ID));
                        cmd.Parameters.Add(NewParameter(mngrId));
                        cmd.Parameters.Add(NewParameter(item.HashID));
                        cmd.Parameters.Add(NewParameter(item.Name));
                        cmd.Parameters.Add(NewParameter(item.Length));
                        cmd.Parameters.Add(NewParameter(item.CreateDate));
                        cmd.Parameters.Add(NewParameter(item.ChangeDate));
                        cmd.Parameters.Add(NewParameter(item.ParentId));
                        cmd.Parameters.Add(NewParameter(item.Width));
                        cmd.Parameters.Add(NewParameter(item.Height));

                        int i = cmd.ExecuteNonQuery();
                        // The item counts as stored only if exactly one row was inserted.
                        item.IsDbLoaded = (i == 1);
                    }
                    else
                    {
                        // Same values in SET order, with fileId added last for the WHERE clause.
                        cmd.CommandText = "UPDATE BASE_FileItems SET mngrId = ?,fileHash = ?,fileName = ?,fileLength = ?,fileCreateDate = ?,fileChangeDate = ?,fileParentId = ?,imgWidth = ?,imgHeight = ? WHERE fileId = ?";
                        cmd.Parameters.Add(NewParameter(mngrId));
                        cmd.Parameters.Add(NewParameter(item.HashID));
                        cmd.Parameters.Add(NewParameter(item.Name));
                        cmd.Parameters.Add(NewParameter(item.Length));
                        cmd.Parameters.Add(NewParameter(item.CreateDate));
                        cmd.Parameters.Add(NewParameter(item.ChangeDate));
                        cmd.Parameters.Add(NewParameter(item.ParentId));
                        cmd.Parameters.Add(NewParameter(item.Width));
                        cmd.Parameters.Add(NewParameter(item.Height));
                        cmd.Parameters.Add(NewParameter(item.ID));

                        cmd.ExecuteNonQuery();
                    }

                    // Runs while the connection is still open, so AddMetaInformation's own open
                    // check leaves it open.
                    AddMetaInformation(item);
                    FileManager.CopyToStorage(item);

                }

            }
            finally
            {
                if (closeCon) CloseConnection();
            }
            return item;
        }


        /// <summary>
        /// Removes the item row, and only when exactly one row was deleted does it reset the
        /// children's parent to 0 and delete the item's meta data and lock rows.
        /// </summary>
        internal void Delete( NBFileItem item)
        {
            bool closeCon = (Connection.State != ConnectionState.Open);
            OpenConnection();

            try
            {
                string sql = "DELETE FROM BASE_FileItems WHERE fileId = ?";

                using( DbCommand cmd = CreateCommand( sql, NewParameter(item.ID)))
                {
                    if( cmd.ExecuteNonQuery() == 1)
                    {
                        // Each follow-up statement keeps the single item.ID parameter, which binds
                        // in turn to fileParentId and then to fileId.
                        cmd.CommandText = "UPDATE BASE_FileItems SET fileParentId = 0 WHERE fileParentId = ?";
                        cmd.ExecuteNonQuery();
                        
                        cmd.CommandText = "DELETE FROM BASE_FileItems_MetaInfo WHERE fileId = ?";
                        cmd.ExecuteNonQuery();

                        cmd.CommandText = "DELETE FROM BASE_FileItems_Locks WHERE fileId = ?";
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            finally
            {
                if (closeCon) CloseConnection();
            }
        }

        /// <summary>
        /// Replaces all meta rows of an image with the entries from ImageManager.GetMetaData; a
        /// non-image, or an image yielding no entries, leaves existing meta rows untouched.
        /// </summary>
        private void AddMetaInformation( NBFileItem item)
        {
            Dictionary<string, object> metaData = null;
            if (item.IsImage) metaData = ImageManager.GetMetaData(item);

            if (metaData != null && metaData.Count > 0)
            {
                bool closeCon = (Connection.State != ConnectionState.Open);
                OpenConnection();
                try
                {
                    string sql = "DELETE FROM BASE_FileItems_MetaInfo WHERE fileId = ?";
                    using (DbCommand cmd = CreateCommand(sql, NewParameter(item.ID)))
                    {
                        cmd.ExecuteNonQuery();
                        // The fileId parameter from the DELETE stays as the first ? marker, and
                        // the name and value parameters added after it are refilled for each key.
                        cmd.CommandText = "INSERT INTO BASE_FileItems_MetaInfo (fileId, metaName, metaValue) VALUES (?,?,?)";
                        DbParameter parName = cmd.CreateParameter();
                        cmd.Parameters.Add(parName);
                        DbParameter parValue = cmd.CreateParameter();
                        cmd.Parameters.Add(parValue);
                        foreach (string key in metaData.Keys)
                        {
                            // Each key is inserted on its own and a failing insert, including one
                            // whose value is null so that ToString throws, is skipped, so the
                            // remaining keys are still stored.
                            try
                            {
                                parName.Value = key;
                                parValue.Value = metaData[key].ToString();
                                cmd.ExecuteNonQuery();
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                finally
                {
                    if (closeCon) CloseConnection();
                }
            }
        }

        /// <summary>
        /// The expiry is sliding, so each access of the entry restarts the 15 minutes; without an
        /// HTTP context nothing is stored.
        /// </summary>
        private void CacheResult(string key, object obj)
        {
            // Store results in cache for up to 15 minutes.
            if (HttpContext.Current != null)
            {
                HttpContext.Current.Cache.Insert(key, obj, null,
                    System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(15));
            }
        }

        internal Dictionary<string, NBFileItemQuickInfo> GetFileHashDictionary()
        {
            return GetFileHashDictionary(FileManagerID);
        }
        /// <summary>
        /// Maps each HashID of the manager to its id and image size; Dictionary.Add throws
        /// ArgumentException if two rows share a hash, and a NULL fileHash makes GetString throw.
        /// </summary>
        internal Dictionary<String, NBFileItemQuickInfo> GetFileHashDictionary(int mngrId)
        {
            Dictionary<String, NBFileItemQuickInfo> dict = new Dictionary<String, NBFileItemQuickInfo>();

            bool closeCon = (Connection.State != ConnectionState.Open);
            OpenConnection();

            try
            {
                string sql = "SELECT fileId, fileHash, imgWidth, imgHeight FROM BASE_FileItems WHERE mngrId = ?";
                using (DbCommand cmd = CreateCommand(sql, NewParameter(mngrId)))
                {
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            NBFileItemQuickInfo info = new NBFileItemQuickInfo();
                            info.ID = reader.GetInt32(0);
                            info.HashID = reader.GetString(1);
                            info.Width = ObjToInt(reader[2], 0);
                            info.Height = ObjToInt(reader[3], 0);
                            dict.Add(info.HashID, info);
                        }
                    }
                }
            }
            finally
            {
                if (closeCon) CloseConnection();
            }
            return dict;
        }
        internal NBFileItemLockDictionary GetFileItemLocks()
        {
            return GetFileItemLocks(0);
        }
        /// <summary>
        /// A fileId of 0 or less means all locks, served from the cache when present and otherwise
        /// queried and cached; a positive fileId queries only that file and never touches the
        /// cache. The result maps fileId to that file's locks, e.g. two rows for file 7 and one for
        /// file 9 give keys 7 and 9 with lists of two and one.
        /// </summary>
        internal NBFileItemLockDictionary GetFileItemLocks(int fileId)
        {
            NBFileItemLockList locks;
            if (fileId <= 0)
            {
                if (GetCached<NBFileItemLockList>(NBFileManagerRepository.cacheKeyItemLocks,out locks))  return locks.GetDictionary();
            }

            locks = new NBFileItemLockList();
            NBFileItemLockDictionary dict = new NBFileItemLockDictionary();

            bool closeCon = (Connection.State != ConnectionState.Open);
            OpenConnection();

            try
            {
                // With inner joins, a lock is returned only when both its application row and its
                // file row exist, and the hash comes from the file row.
                using (DbCommand cmd = CreateCommand("" +
                        "SELECT a.appId,b.appName,a.lockDescription,a.lockDate,a.lockUser,a.fileId,c.fileHash " +
                        "FROM BASE_FileItems_Locks a,BASE_FileApplications b,BASE_FileItems c " +
                        "WHERE a.appId = b.appId AND a.fileId = c.fileId"))
                {
                    if (fileId > 0)
                    {
                        cmd.CommandText += " AND a.fileId = ?";
                        cmd.Parameters.Add(NewParameter(fileId));
                    }
                    // Appended after the optional filter, so the clauses read WHERE ... AND ...
                    // ORDER BY in that order.
                    cmd.CommandText += " ORDER BY a.fileId";

                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            int fId = reader.GetInt32(5);
                            if (!dict.ContainsKey(fId)) dict.Add(fId, new NBFileItemLockList());

                            NBFileItemLock nbfLock = new NBFileItemLock();
                            nbfLock.FileId = fId;
                            nbfLock.ApplicationId = reader.GetInt32(0);
                            nbfLock.ApplicationName = reader.GetString(1);
                            nbfLock.Description = reader.GetString(2);
                            nbfLock.LockDate = reader.GetDateTime(3);
                            nbfLock.LockUser = reader.GetString(4);
                            nbfLock.HashID = reader.GetString(6);

                            dict[fId].Add(nbfLock);
                            locks.Add(nbfLock);
                        }
                    }
                }
                // The flat list is cached, not the dictionary; cached reads rebuild the dictionary
                // with GetDictionary.
                if (fileId <= 0)  SetCached(NBFileManagerRepository.cacheKeyItemLocks, locks);
            }
            finally
            {
                if (closeCon) CloseConnection();
            }
            return dict;
        }
        #endregion

        #region Lock Methods

        internal NBFileItem LockFile( string fileName)
        {
            return LockFile(fileName, "");
        }
        /// <summary>
        /// Locks for the manager's own application, which requires FileManager to be set.
        /// </summary>
        internal NBFileItem LockFile(string fileName, string description)
        {
            return LockFile(fileName, FileManager.ApplicationID, description);
        }
        /// <summary>
        /// The lock user is the authenticated request user's name, or empty outside a request or
        /// for an anonymous user.
        /// </summary>
        internal NBFileItem LockFile(string fileName, int appId, string description)
        {
            string user = "";
            if (HttpContext.Current != null &&
                HttpContext.Current.User != null &&
                HttpContext.Current.User.Identity.IsAuthenticated)
                user = HttpContext.Current.User.Identity.Name;

            return LockFile(fileName, appId, description, user);
        }
        /// <summary>
        /// Inserts a lock only for a stored item that has no lock yet; otherwise the item is
        /// returned unchanged, so no second lock is added while any lock exists. The lock date is
        /// local time.
        /// </summary>
        internal NBFileItem LockFile(string fileName, int appId, string lockDescription, string lockUser)
        {
            NBFileItem item = GetFileItem(fileName);
            if (item.IsDbLoaded && !item.IsLocked)
            {
                bool closeCon = (Connection.State != ConnectionState.Open);
                OpenConnection();

                try
                {
                    string sql = "INSERT INTO BASE_FileItems_Locks (fileId, appId, lockDescription, lockDate, lockUser) VALUES (?,?,?,?,?)";

                    using (DbCommand cmd = CreateCommand(sql, NewParameter(item.ID), NewParameter(appId), NewParameter(lockDescription), NewParameter(DateTime.Now), NewParameter(lockUser)))
                    {
                        cmd.ExecuteNonQuery();
                        // Drops the cached lock list so that the next GetFileItemLocks() reads the
                        // new row.
                        ClearCache_KeyItemLocks();
                    }
                }
                finally
                {
                    if (closeCon) CloseConnection();
                }
            }
            return item;
        }

        /// <summary>
        /// Deletes only appId's lock on the item, leaving locks of other applications in place;
        /// nothing runs if the item is unknown or unlocked.
        /// </summary>
        internal void UnlockFile(string fileName, int appId)
        {
            NBFileItem item = GetFileItem(fileName);
            if (item.IsDbLoaded && item.IsLocked)
            {
                bool closeCon = (Connection.State != ConnectionState.Open);
                OpenConnection();

                try
                {
                    string sql = "DELETE FROM BASE_FileItems_Locks WHERE fileId = ? AND appId = ?";

                    using (DbCommand cmd = CreateCommand(sql, NewParameter(item.ID), NewParameter(appId)))
                    {
                        cmd.ExecuteNonQuery();
                        // Drops the cached lock list so that the removed row no longer appears in
                        // GetFileItemLocks().
                        ClearCache_KeyItemLocks();
                    }
                }
                finally
                {
                    if (closeCon) CloseConnection();
                }
            }
        }
        #endregion

        /// <summary>
        /// Searches file names first and meta values second with the same text, adding an item
        /// found by both passes only once, checked by id. Neither query filters by manager, and no
        /// locks are attached.
        /// </summary>
        internal NBFileItemList FindFiles(string searchString)
        {
            NBFileItemList list = new NBFileItemList();
            bool closeCon = (Connection.State != ConnectionState.Open);
            OpenConnection();

            try
            {
                string sql = "SELECT " + QueryFileItemsColumns + " FROM BASE_FileItems WHERE fileName LIKE '%' + ? + '%'";
                using (DbCommand cmd = CreateCommand(sql, NewParameter(searchString)))
                {
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            NBFileItem item = GetFileItemFromReader(reader);
                            list.Add(item);
                        }
                    }

                    // Only CommandText changes; the searchString parameter added above also binds
                    // the ? of this query.
                    cmd.CommandText = "SELECT " + QueryFileItemsColumns + " FROM BASE_FileItems WHERE fileId IN " +
                                      "(SELECT fileId FROM BASE_FileItems_MetaInfo " +
                                      "WHERE metaValue LIKE '%' + ? + '%')";

                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            NBFileItem item = GetFileItemFromReader(reader);
                            if( list.FindById(item.ID) == null) list.Add(item);
                        }
                    }
                }
            }
            finally
            {
                if (closeCon) CloseConnection();
            }
            return list;
        }

        internal Dictionary<EditFileTypes, List<string>> GetValidExtensions()
        {
            return GetValidExtensions(EditFileTypes.ALL);
        }

        /// <summary>
        /// Groups extensions by file type; EditFileTypes.ALL skips the filter and returns every
        /// type.
        /// </summary>
        internal Dictionary<EditFileTypes, List<string>> GetValidExtensions( EditFileTypes fileType)
        {
            Dictionary<EditFileTypes, List<string>> dict = new Dictionary<EditFileTypes, List<string>>();
            bool closeCon = (Connection.State != ConnectionState.Open);
            OpenConnection();
            try
            {
                using (DbCommand cmd = CreateCommand("SELECT fileExtension, fileType FROM BASE_FileExtensions"))
                {
                    if (fileType != EditFileTypes.ALL)
                    {
                        cmd.CommandText += " WHERE fileType = ?";
                        cmd.Parameters.Add(NewParameter((int)fileType));
                    }

                    using( DbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            string e = reader.GetString(0);
                            // Entries not starting with a dot are skipped, e.g. "jpg" is ignored
                            // while ".jpg" is kept.
                            if (!e.StartsWith( ".")) continue;

                            int i = reader.GetInt32(1);
                            // The stored integer is cast without a check, so a value with no
                            // matching EditFileTypes member still becomes its own key.
                            EditFileTypes t = (EditFileTypes)i;
                            if (!dict.ContainsKey(t)) dict.Add(t, new List<string>());
                            dict[t].Add(e);
                        }
                    }
                }
            }
            finally
            {
                if (closeCon) CloseConnection();
            }
            return dict;
        }

        #region Cache Helper Methods

        internal void ClearCache_KeyItemLocks()
        {
            RemoveCached(NBFileManagerRepository.cacheKeyItemLocks);
        }

        #endregion
    }
}
