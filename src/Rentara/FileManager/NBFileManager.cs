using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Rentara.FileManager.Domain;
using System.Web;
using System.Threading;
using System.Data.Common;
using System.Collections;
using System.Collections.Concurrent;
using Rentara.Repository;
using Rentara.Infrastructure;
using Rentara.FileManager.Repository;
using System.Drawing;
using System.Drawing.Imaging;
using Ionic.Zip;
using System.Data;
using System.Web.Security;

namespace Rentara.FileManager
{
    /// <summary>
    /// Marked serializable because CurrentManager keeps instances in session state, and
    /// out-of-process session stores serialize what they hold.
    /// </summary>
    [Serializable()]
    public class NBFileManager
    {
        #region Properities

        private int m_iD = 1;
        /// <summary>
        /// This is the manager ID. Some applications may want to run multiple managers. This is rarely used.
        /// </summary>
        public int ID
        {
            get { return m_iD; }
            set { m_iD = value; }
        }

        private int m_applicationID = 1;
        /// <summary>
        /// Database application id. Helps partitioning database for multiple sites and multiple applications.
        /// </summary>
        public int ApplicationID
        {
            get { return m_applicationID; }
            set { m_applicationID = value; }
        }

        private string m_name = String.Empty;
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        private Dictionary<EditFileTypes, List<string>> m_extensions = null;
        /// <summary>
        /// Loaded from the database once per manager and then kept. A type gets a key only when at
        /// least one of its extension rows starts with a dot, so indexing a type with no such rows
        /// throws KeyNotFoundException.
        /// </summary>
        private Dictionary<EditFileTypes, List<string>> Extensions
        {
            get
            {
                if (m_extensions == null)
                {
                    m_extensions = this.Repository.GetValidExtensions();
                }
                return m_extensions;
            }
        }

        /// <summary>
        /// Checks the config and user roles (NBFMMayEdit) whether this user edit files.
        /// </summary>
        /// <remarks>
        /// Always returns true if the WebConfig value NBFileManager_IsEditableDefault contains a true value.
        /// Each user has the possibility to acctually edit files if When LoggedIn, the user has the role "NBFMMayEdit".
        /// </remarks>
        public bool IsEditable
        {
            // Order matters. A parsable NBFileManager_IsEditableDefault decides outright, even
            // when it is false. NBFileManager_IsEditable can only grant; false or missing falls
            // through to the role check. Example: Default "false" gives false for every user;
            // Default missing and IsEditable "false" leaves it to the NBFMMayEdit role.
            get
            {
                bool isEditable;
                //if enviroment should always override
                if (bool.TryParse(System.Web.Configuration.WebConfigurationManager.AppSettings["NBFileManager_IsEditableDefault"], out isEditable))
                {
                    return isEditable;
                }
                //if not, check users permission, if valid
                else if (bool.TryParse(System.Web.Configuration.WebConfigurationManager.AppSettings["NBFileManager_IsEditable"], out isEditable))
                {
                    if (isEditable == true)
                    {
                        return isEditable;
                    }
                }
                return System.Web.Security.Roles.IsUserInRole("NBFMMayEdit");
            }
        }

        private string m_storageFolder = String.Empty;
        /// <summary>
        /// File manager stores all uploaded data to this folder. The filename in this folder is HASHID_ID followed by the extension.
        /// Thumbnails are also created for images - these files are named HASHID.thumb.jpg and HASHID.thumbb.jpg.
        /// </summary>
        public string StorageFolder
        {
            // Mapped on every read, so a "~/" value becomes a server path only while an
            // HttpContext exists; outside a request the stored value is returned.
            get { return MapIfNeeded(m_storageFolder); }
            set { m_storageFolder = value; }
        }

        private string m_workingFolder = String.Empty;
        /// <summary>
        /// Folder used to hold images being edited (links to items are in the database).
        /// </summary>
        public string WorkingFolder
        {
            get { return MapIfNeeded(m_workingFolder); }
            set { m_workingFolder = value; }
        }

        private string m_rootFolder = String.Empty;
        /// <summary>
        /// The root folder used to search HD for existing HASHID items.
        /// </summary>
        public string RootFolder
        {
            // Not mapped here; ScanHD maps it.
            get { return m_rootFolder; }
            set { m_rootFolder = value; }
        }

        private Rentara.FileManager.Repository.NBFileManagerRepository m_repository = null;
        /// <summary>
        /// Repository devloper to communicate with the database. Uses private calls to repository.
        /// </summary>
        internal Rentara.FileManager.Repository.NBFileManagerRepository Repository
        {
            get
            {
                // Created on first use with this manager's connection and factory. The setter lets
                // the repository's own InitFileManager() inject itself instead.
                if (m_repository == null)
                {
                    m_repository = new NBFileManagerRepository(this);
                    m_repository.Connection = Connection;
                    m_repository.Factory = Factory;
                }
                return m_repository;
            }
            set
            {
                m_repository = value;
            }
        }

        private NBConnectionManager m_connectionManager = null;
        protected NBConnectionManager ConnectionManager
        {
            get
            {
                if (m_connectionManager == null) m_connectionManager = new NBConnectionManager();
                return m_connectionManager;
            }
        }

        private System.Data.Common.DbProviderFactory m_factory = null;
        public System.Data.Common.DbProviderFactory Factory
        {
            get
            {
                if (m_factory == null) m_factory = ConnectionManager.GetFactory();
                return m_factory;
            }
        }

        private DbConnection m_connection = null;
        public DbConnection Connection
        {
            get
            {
                if (m_connection == null) m_connection = ConnectionManager.GetConnection();
                return m_connection;
            }
        }

        private Dictionary<string, List<string>> m_scannedHD = null;
        /// <summary>
        /// List of files that exists. HashID is the Key and there can be multiple files with the same content.
        /// </summary>
        public Dictionary<string, List<string>> ScannedHD
        {
            get
            {
                if (m_scannedHD == null)
                {
                    m_scannedHD = ScanHD();
                }
                return m_scannedHD;
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Do not use this constructor - use the CurrentManager property.
        /// NBFileManager objects should be contained in a session variable for Site.
        /// </summary>
        public NBFileManager()
            : this(1)
        {
        }

        public NBFileManager(int id)
        {
            ID = id;
            ResetResources();
        }
        #endregion

        #region Static Initializer (currentmanager)

        private static NBFileManager m_currentManager = null;
        /// <summary>
        /// Always use this property to access the file manager object - always use this.
        /// </summary>
        public static NBFileManager CurrentManager
        {
            get
            {
                // One manager a session; without a session, one for the application
                bool inSession = HttpContext.Current != null && HttpContext.Current.Session != null;
                // One manager per session, or one static manager when there is no session. A
                // session value of another type reads as null and is replaced.
                NBFileManager manager = inSession ? HttpContext.Current.Session["CurrentNBFileManager"] as NBFileManager : m_currentManager;
                if (manager == null)
                {
                    manager = new NBFileManager(1);
                    // Loads name and folders from the database before the manager is stored for
                    // reuse.
                    manager.InitManager();
                    if (inSession) HttpContext.Current.Session["CurrentNBFileManager"] = manager;
                    else m_currentManager = manager;
                }
                return manager;
            }
        }
        #endregion

        #region FileManager

        internal void InitManager()
        {
            // Must run first, because it fills StorageFolder and WorkingFolder from
            // BASE_FileManager. Without a matching row they stay empty, and creating them fails
            // inside the swallowed catches.
            this.Repository.InitFileManager(this);

            try
            {
                //make sure we have the latest info about file extensions
                if (Extensions != null && Extensions.Count > 0)
                {
                    // A missing IMAGE or VIDEO key throws here, and the outer catch then skips the
                    // folder creation below as well.
                    if (Extensions[EditFileTypes.IMAGE].Count > 0)
                    {
                        // These lists are static, so this replaces them for every manager. They
                        // are only replaced when the database has at least one extension of that
                        // type.
                        NBFileItem.ImageExtensions.Clear();
                        NBFileItem.ImageExtensions.AddRange(Extensions[EditFileTypes.IMAGE]);
                    }
                    if (Extensions[EditFileTypes.VIDEO].Count > 0)
                    {
                        NBFileItem.VideoExtensions.Clear();
                        NBFileItem.VideoExtensions.AddRange(Extensions[EditFileTypes.VIDEO]);
                    }
                }

                if (!Directory.Exists(this.WorkingFolder))
                {
                    try
                    {
                        Directory.CreateDirectory(WorkingFolder);
                    }
                    catch
                    {

                    }
                }
                if (!Directory.Exists(this.StorageFolder))
                {
                    try
                    {
                        Directory.CreateDirectory(StorageFolder);
                    }
                    catch
                    {

                    }
                }
            }
            catch
            {
            }

        }

        /// <summary>
        ///  Converts a relative ASP.NET path to an absolute path for the server.
        /// </summary>
        public static string MapIfNeeded(string path)
        {
            // Only paths starting with "~" are mapped, and only inside a request. Inside a request
            // a null path throws.
            if (HttpContext.Current != null && HttpContext.Current.Server != null)
            {
                if (path.StartsWith("~"))
                    path = HttpContext.Current.Server.MapPath(path);
            }
            return path;
        }
        /// <summary>
        /// Returns a temporary filename if none is found it will create the folder.
        /// </summary>
        public string GetTempFilePath(string sessionId)
        {
            string path = WorkingFolder;
            DirectoryInfo di = new DirectoryInfo(path);
            // The working folder must already exist. The per-session subfolder below is only named
            // here, not created.
            if (!di.Exists) throw new Exception("Working folder not defined");
            path = Path.Combine(di.FullName, sessionId);
            di = new DirectoryInfo(path);
            return di.FullName;
        }

        /// <summary>
        /// Returns a temporaty file name to which the image can be edited
        /// </summary>
        public string GetTempFileName(string sessionId)
        {
            string folder = GetTempFilePath(sessionId);
            if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
            // Names come from DateTime.Now.Ticks, which count in 100 ns units, e.g.
            // "638123456789012345.tmp". If a name is taken, it waits 1 ms and tries again until
            // the name is unused.
            string filename = Path.Combine(folder, DateTime.Now.Ticks.ToString() + ".tmp");
            while (File.Exists(filename))
            {
                Thread.Sleep(1);
                filename = Path.Combine(folder, DateTime.Now.Ticks.ToString() + ".tmp");
            }
            FileInfo fi = new FileInfo(filename);
            return fi.FullName;
        }

        public string MakeTempFileName(string sessionId, NBFileItem fItem)
        {
            string folder = GetTempFilePath(sessionId);
            if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
            // Depends only on the hash, so the same item in the same session always gets the same
            // file name. An existing file is not checked.
            string filename = Path.Combine(folder, fItem.HashID + ".tmp");
            return filename;
        }

        /// <summary>
        /// Delete all files in working folder outstanding all locks on objects
        /// </summary>
        public void ClearWorkingFolder(string sessionId)
        {
            ClearWorkingFolder(sessionId, false);
        }
        public void ClearWorkingFolder(string sessionId, bool forceDelete)
        {
            // An empty id would make GetTempFilePath return the working folder itself, so its
            // files would be cleared for every session.
            if (string.IsNullOrEmpty(sessionId)) return;
            string folder = GetTempFilePath(sessionId);
            DirectoryInfo di = new DirectoryInfo(folder);
            if (di.Exists)
            {
                if (forceDelete == true)
                {
                    // Forces finalizers of undisposed objects to run so their file handles are
                    // released before deleting. Only top-level files are removed, and failures are
                    // ignored.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                foreach (string file in Directory.GetFiles(di.FullName))
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch
                    {
                    }
                }
            }
        }

        public void DeleteOldTempFolders()
        {
            // Session folders last accessed more than 2 days ago are deleted with their contents.
            // Delete errors are not caught.
            ClearWorkingFolder(DateTime.Now.AddDays(-2), false);
        }
        /// <summary>
        /// Delete all files in working folder outstanding all locks on objects
        /// </summary>
        public void ClearWorkingFolder(DateTime itemsOlderThan, bool forceDelete)
        {
            DirectoryInfo di = new DirectoryInfo(WorkingFolder);
            if (di.Exists)
            {
                if (forceDelete == true)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                foreach (DirectoryInfo folder in di.GetDirectories())
                {
                    // Uses LastAccessTime of the folder itself, not of the files inside it.
                    if (folder.LastAccessTime < itemsOlderThan)
                        folder.Delete(true);
                }
            }
        }


        public Dictionary<string, NBFileItemQuickInfo> GetFileArchiveHash()
        {
            return Repository.GetFileHashDictionary();
        }


        /// <summary>
        /// Always returns false for GetThumnailImage if bigger size is requested. The images will always return the original size.
        /// </summary>
        public bool ThumbnailCallback()
        {
            // GetThumbnailImage requires an abort callback; returning false never aborts.
            return false;
        }

        /// <summary>
        /// Returns filename of the thumbnail for a HashID.
        /// </summary>
        public string GetThumbFileName(string hash)
        {
            return Path.Combine(this.StorageFolder, hash + ".thumb.jpg");
        }

        public string GetThumbBiggerFileName(string hash)
        {
            return Path.Combine(this.StorageFolder, hash + ".thumbb.jpg");
        }

        internal void SetItemStorageName(NBFileItem item)
        {
            // Yields HASHID_ID plus extension. Example: hash "ab12", ID 7 and Extension ".png"
            // give "ab12_7.png" in StorageFolder. The ID must be final before calling.
            item.StorageFileName = Path.Combine(StorageFolder, string.Format("{0}_{1}{2}", item.HashID, item.ID, item.Extension));
        }

        internal void CopyToStorage(NBFileItem item)
        {
            // Copies only items already in the database whose source file exists. An existing
            // storage file is overwritten.
            if (item.IsDbLoaded)
                if (File.Exists(item.FullName))
                {
                    FileInfo sFi = new FileInfo(item.FullName);
                    SetItemStorageName(item);

                    FileInfo tFi = sFi.CopyTo(item.StorageFileName, true);
                    if (item.IsImage)
                    {
                        CreateThumbnails(item.HashID, tFi);
                    }
                    // The storage tree has changed, so the next ScannedHD read rescans.
                    m_scannedHD = null;
                }
        }

        public void CreateThumbnails(NBFileItem item)
        {
            CreateThumbnails(item.HashID, new FileInfo(item.FullName));
        }

        internal void CreateThumbnails(string hash, FileInfo trgFi)
        {
            int bigY = 85;
            // The using block releases the lock that Image.FromFile holds on the source file.
            using (System.Drawing.Image img = System.Drawing.Image.FromFile(trgFi.FullName))
            {
                //http://msdn2.microsoft.com/en-US/library/system.drawing.size.aspx
                Image.GetThumbnailImageAbort callb = new Image.GetThumbnailImageAbort(ThumbnailCallback);
                // GetThumbnailImage returns exactly 32x32 and does not keep the aspect ratio.
                using (Image thumb = img.GetThumbnailImage(32, 32, callb, IntPtr.Zero))
                {
                    thumb.Save(GetThumbFileName(hash), ImageFormat.Jpeg);
                }
                using (Image big = Rentara.FileManager.Web.ImageHandler.ResizeImage(bigY, bigY, img))
                {
                    big.Save(GetThumbBiggerFileName(hash));
                }

            }
        }

        /// <summary>
        /// Rescans current HD. Should be used when new items have been put in storage folder or file extensions has changed.
        /// </summary>
        public void RescanHD()
        {
            m_scannedHD = null;
        }

        /// <summary>
        /// Scan the storage folder for existing hash files. Used when searching for "existing" files, that may not be in the database.
        /// </summary>
        internal Dictionary<string, List<string>> ScanHD()
        {
            var files = new Dictionary<string, List<string>>();
            string path = MapIfNeeded(this.RootFolder);
            // Scans RootFolder recursively, not only StorageFolder. A missing or empty root
            // throws. Keys are the HashID that NBFileItem gives each file, and one hash can list
            // several paths.
            foreach (string file in Directory.GetFiles(path, "*.*", SearchOption.AllDirectories))
            {
                NBFileItem item = new NBFileItem(file);
                if (!files.ContainsKey(item.HashID)) files.Add(item.HashID, new List<string>());
                files[item.HashID].Add(file);
            }
            // Also drops the cached lock list, so locks are re-read after a scan.
            Repository.ClearCache_KeyItemLocks();
            return files;
        }
        /// <summary>
        /// Returns list of filenames, used by other software to find file on HD.
        /// </summary>
        public List<string> FindFileOnHD(string hash)
        {
            Dictionary<string, List<string>> newMap = ScannedHD;
            // Returns the cached list itself, so changes to it alter ScannedHD. An unknown hash
            // gets a new empty list.
            if (newMap.ContainsKey(hash)) return (List<string>)(newMap[hash]);
            else return new List<string>();
        }

        /// <summary>
        /// Returns string array of paths within the ZIP file.
        /// FileName is the full path to the .zip file.
        /// </summary>
        public string[] GetFilesInZippedArchive(string fileName)
        {
            List<string> filesInZip = new List<string>();
            FileInfo zip = new FileInfo(fileName);
            // The check is case-sensitive, so a ".ZIP" file returns an empty array.
            if (zip.Extension == ".zip")
            {
                try
                {
                    using (ZipFile unZipper = new ZipFile(zip.FullName))
                    {
                        foreach (ZipEntry zipEntry in unZipper.Entries)
                        {
                            string directoryName = Path.GetDirectoryName(zipEntry.FileName);
                            string fileNameEntry = Path.GetFileName(zipEntry.FileName);
                            // A root-level entry gives "/name" and a directory entry gives "dir/".
                            filesInZip.Add(directoryName + "/" + fileNameEntry);
                        }
                    }
                }
                finally
                {

                }

            }
            return filesInZip.ToArray();
        }

        /// <summary>
        /// Given a .zip file, it creates all folders and files in that folder.
        /// </summary>
        public string[] ExtractZippedArchiveIntoFolder(string fileName, string extractToPath, bool overwrite)
        {
            return ExtractZippedArchiveIntoFolder(fileName, extractToPath, overwrite, EditFileTypes.ALL);
        }

        public string[] ExtractZippedArchiveIntoFolder(string fileName, string extractToPath, bool overwrite, EditFileTypes EditType)
        {
            List<string> filesInZip = new List<string>();
            DirectoryInfo extractTo = new DirectoryInfo(extractToPath);
            // Returns an empty array when the target folder or the zip does not exist.
            if (extractTo.Exists)
            {
                FileInfo zip = new FileInfo(fileName);
                if (zip.Exists)
                {
                    try
                    {
                        using (ZipFile unZipper = new ZipFile(zip.FullName))
                        {
                            foreach (ZipEntry zipEntry in unZipper.Entries)
                            {
                                string directoryName = Path.GetDirectoryName(zipEntry.FileName);
                                string fileNameEntry = Path.GetFileName(zipEntry.FileName);

                                if (!string.IsNullOrEmpty(directoryName))
                                {
                                    string directoryPath = Path.Combine(extractToPath, directoryName);
                                    // Entries whose path resolves outside extractTo, e.g.
                                    // "../x.txt", are skipped; no folder or file is written for
                                    // them.
                                    if (!IsInsideFolder(directoryPath, extractTo))
                                        continue;
                                    Directory.CreateDirectory(directoryPath);
                                }

                                if (!string.IsNullOrEmpty(fileNameEntry))
                                {
                                    // The full entry path is used here, so files land in the
                                    // folders created above.
                                    string fullName = Path.Combine(extractToPath, zipEntry.FileName);
                                    if (!IsInsideFolder(fullName, extractTo))
                                    {
                                        continue;
                                    }
                                    else if (File.Exists(fullName) && overwrite == false)
                                    {
                                        continue;
                                    }
                                    else if (NBFileItem.FiletypeIsOKToShow(new FileInfo(fullName), EditType) == false)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        using (FileStream output = File.Create(fullName))
                                        {
                                            zipEntry.Extract(output);
                                            // Only files actually written are returned; skipped
                                            // entries are not.
                                            filesInZip.Add(fullName);
                                        }
                                    }
                                }
                            } // End Unzipping all the files found any folders within will be created
                        }
                    }
                    finally
                    {

                    }

                }
            }
            return filesInZip.ToArray();
        }

        /// <summary>
        /// Returns true if the path resolves to the folder itself or to a location below it.
        /// </summary>
        private static bool IsInsideFolder(string path, DirectoryInfo folder)
        {
            char[] separators = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            // A trailing separator is added to both sides, so "C:\out2" does not count as inside
            // "C:\out", while "C:\out" itself does. Example: "C:\out\..\x.txt" becomes
            // "C:\x.txt\", which fails. Case is ignored, as it is for Windows paths.
            string root = folder.FullName.TrimEnd(separators) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path).TrimEnd(separators) + Path.DirectorySeparatorChar;
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        #region Resources

        public static string GetResourceString(string key)
        {
            // An empty key throws. A missing resource, or a failing lookup, returns the key
            // itself.
            if (string.IsNullOrEmpty(key)) throw new ArgumentNullException("key");
            try
            {
                object val = HttpContext.GetGlobalResourceObject("NBFileManager", key);
                if (val != null) return val.ToString();
            }
            catch
            {
            }
            return key;
        }

        private static ConcurrentDictionary<string, IDictionary> m_resources = new ConcurrentDictionary<string, IDictionary>();
        /// <summary>
        /// Gets all site resources of the current UI language.
        /// </summary>
        public static IDictionary AllResources
        {
            get
            {
                string language = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
                IDictionary resources;
                // Cached per two-letter UI language until ResetResources. Language entries win
                // over neutral ("") ones, which only fill gaps. Example: "de" has Save, neutral
                // has Save and Delete, and the result is de's Save plus neutral's Delete.
                if (!m_resources.TryGetValue(language, out resources))
                {
                    resources = NBResourceRepository.Current.GetResources("NBFileManager", language);
                    IDictionary newAllRes = NBResourceRepository.Current.GetResources("NBFileManager", "");
                    foreach (string key in newAllRes.Keys)
                        if (!resources.Contains(key))
                            resources.Add(key, newAllRes[key]);
                    m_resources[language] = resources;
                }
                return resources;
            }
        }

        public static void ResetResources()
        {
            // Every NBFileManager constructor calls this, clearing the cache for all languages.
            m_resources.Clear();
        }
        #endregion

        #region Database

        public void OpenDB()
        {
            // Opens only when the connection is not already open.
            if (this.Repository.Connection.State != ConnectionState.Open)
                this.Repository.OpenConnection();
        }

        public void CloseDB()
        {
            this.Repository.CloseConnection();
        }

        /// <summary>
        /// Load wrapper for Rentara.FileManager
        /// </summary>
        public NBFileItem LoadFile(int fileId)
        {
            return this.Repository.GetFileItem(fileId);
        }

        public NBFileItem LoadFile(string fileName)
        {
            return this.Repository.GetFileItem(fileName);
        }
        internal NBFileItem LoadFileFromHash(string hash)
        {
            return this.Repository.GetFileItemFromHash(hash);
        }

        public NBFileItem GetFileTree()
        {
            return this.Repository.GetFileTree();
        }

        public NBFileItemList GetFileList()
        {
            return this.Repository.GetFileList();
        }



        /// <summary>
        /// Save wrapper for Rentara.FileManager
        /// </summary>
        public NBFileItem Save(NBFileItem item)
        {
            return this.Repository.Save(item);
        }

        /// <summary>
        /// Save wrapper for Rentara.FileManager
        /// </summary>
        public NBFileItem Save(string fileName)
        {
            return this.Repository.Save(fileName);
        }

        /// <summary>
        /// Save file and Set new file as parent of old file
        /// </summary>
        public void SaveAndOverwrite(string fileName, NBFileItem oldItem)
        {
            SaveAndOverwrite(new NBFileItem(fileName), oldItem);
        }

        public void SaveAndOverwrite(NBFileItem newItem, NBFileItem oldItem)
        {
            // The new item's ParentId becomes the stored old item's ID. If the old hash is not in
            // the database, the new item is saved with no parent change. The old row stays.
            NBFileItem savedOld = this.Repository.GetFileItemFromHash(oldItem.HashID);

            if (savedOld != null)
                newItem.ParentId = savedOld.ID;

            Save(newItem);
        }

        public NBFileItem ApplicationLockFile(string fileName, string lockDescription)
        {
            // The repository inserts a lock only for an item in the database that is not already
            // locked. The item is returned either way.
            return Repository.LockFile(fileName, ApplicationID, lockDescription);
        }

        public void ApplicationUnlockFile(string fileName)
        {
            Repository.UnlockFile(fileName, ApplicationID);
        }

        public NBFileItemQuickInfoLockDictionary GetFileLocks()
        {
            NBFileItemLockDictionary fileLocks = Repository.GetFileItemLocks();
            return fileLocks.GetHashDictionary();
        }

        public Dictionary<EditFileTypes, List<string>> GetExtensions()
        {
            // Queries the database on every call, unlike the cached Extensions.
            return this.Repository.GetValidExtensions(EditFileTypes.ALL);
        }

        public NBFileItemList FindFiles(string searchString)
        {
            NBFileItemList nb = this.Repository.FindFiles(searchString);
            return nb;
        }

        public bool FiletypeIsOKToShow(FileInfo fi, EditFileTypes editType)
        {
            // Extensions are compared in lower case, e.g. ".JPG" as ".jpg". OTHER means neither
            // image nor video, and ALL accepts every extension.
            var ext = fi.Extension.ToLower();
            switch (editType)
            {
                case EditFileTypes.IMAGE:
                    if (!Extensions[EditFileTypes.IMAGE].Contains(ext))
                        return false;
                    break;
                case EditFileTypes.VIDEO:
                    if (!Extensions[EditFileTypes.VIDEO].Contains(ext))
                        return false;
                    break;
                case EditFileTypes.OTHER:
                    if (Extensions[EditFileTypes.IMAGE].Contains(ext) || this.Extensions[EditFileTypes.VIDEO].Contains(ext))
                        return false;
                    break;
                case EditFileTypes.ALL:
                    break;
            }
            return true;
        }

        public void CleanDbFromDeletedItems()
        {
            // Uses a fresh scan rather than ScannedHD. Rows whose hash matches no file under
            // RootFolder are deleted from the database.
            Dictionary<string, List<string>> hd = this.ScanHD();
            foreach (NBFileItem item in GetFileList())
            {
                if (!hd.ContainsKey(item.HashID))
                {
                    Repository.Delete(item);
                }
            }
        }
        #endregion
    }
}
