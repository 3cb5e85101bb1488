using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Rentara.FileManager.Domain
{
    /// <summary>
    /// What the file manager edits: image, video or other files.
    /// The numbers are the fileType of BASE_FileExtensions.
    /// </summary>
    public enum EditFileTypes
    {
        ALL = 0,
        IMAGE = 1,
        VIDEO = 2,
        OTHER = 3
    }

    /// <summary>
    /// A file of the file manager's archive (BASE_FileItems), known by the hash of its content. A new version of a file
    /// has the earlier one as its parent.
    /// </summary>
    [Serializable]
    public class NBFileItem
    {
        /// <summary>
        /// Extensions are lowercased before lookup, so entries here must be lowercase.
        /// </summary>
        public static List<string> ImageExtensions = new List<string> { ".jpg", ".jpeg", ".gif", ".png", ".bmp", ".tif", ".tiff" };
        public static List<string> VideoExtensions = new List<string> { ".swf", ".flv", ".mp4", ".wmv", ".avi", ".mpg" };

        public NBFileItem()
        {
            HashID = "";
            Name = "";
            Extension = "";
            StorageFileName = "";
            Locks = new NBFileItemLockList();
            Children = new NBFileItemList();
        }

        /// <summary>
        /// Reads the file at once. A missing file leaves Length 0, the dates null and HashID "".
        /// </summary>
        public NBFileItem(string path) : this()
        {
            LoadNewFile(path);
        }

        /// <summary>
        /// this(path) runs first, so FileManagerID is set after the file is loaded.
        /// </summary>
        public NBFileItem(int mngrId, string path) : this(path)
        {
            FileManagerID = mngrId;
        }

        public int ID { get; set; }
        public string HashID { get; set; }
        public string Name { get; set; }
        public string FullName { get; set; }
        public string Extension { get; set; }
        public string StorageFileName { get; set; }
        public long Length { get; set; }
        public DateTime? CreateDate { get; set; }
        public DateTime? ChangeDate { get; set; }
        public int ParentId { get; set; }
        public NBFileItem Parent { get; set; }
        public NBFileItemList Children { get; private set; }
        public int FileManagerID { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool IsDbLoaded { get; set; }
        public NBFileItemLockList Locks { get; private set; }

        /// <summary>
        /// Extension must not be null; the constructors start it as "".
        /// </summary>
        public bool IsImage { get { return ImageExtensions.Contains(Extension.ToLower()); } }
        public bool IsFlash { get { return Extension.ToLower() == ".swf"; } }
        public bool IsLocked { get { return Locks.Count > 0; } }

        /// <summary>
        /// URL of the small thumbnail (NBImage.axd).
        /// </summary>
        public string ThumbNail { get { return "NBImage.axd?thumb=" + HashID; } }
        public string ThumbNailBigger { get { return "NBImage.axd?thumbbigger=" + HashID; } }

        /// <summary>
        /// Takes name, size, dates and content hash from the file on disk.
        /// </summary>
        public void LoadNewFile(string path)
        {
            FileInfo fi = new FileInfo(path);
            FullName = fi.FullName;
            Name = fi.Name;
            Extension = fi.Extension.ToLower();
            if (fi.Exists)
            {
                Length = fi.Length;
                CreateDate = fi.CreationTime;
                ChangeDate = fi.LastWriteTime;
                // The hash depends only on content, so identical files in different places get the
                // same HashID.
                HashID = CreateHash(fi.FullName);
            }
        }

        /// <summary>
        /// Only the id and size are taken; name, hash and dates stay as loaded from the file.
        /// </summary>
        public void LoadFromQuickItem(NBFileItemQuickInfo info)
        {
            ID = info.ID;
            Width = info.Width;
            Height = info.Height;
            IsDbLoaded = true;
        }

        /// <summary>
        /// This item or one below it with the hash.
        /// </summary>
        public NBFileItem FindItem(string hash)
        {
            // Depth-first, this item before its children; the first match is returned.
            if (HashID == hash)
                return this;
            foreach (NBFileItem child in Children)
            {
                NBFileItem found = child.FindItem(hash);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// This item and all items below it.
        /// </summary>
        public IEnumerable<NBFileItem> GetAllSubnodes()
        {
            // Lazy: Children is read during enumeration, so changing a Children list meanwhile
            // throws.
            yield return this;
            foreach (NBFileItem child in Children)
                foreach (NBFileItem item in child.GetAllSubnodes())
                    yield return item;
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// The MD5 hash of the file's content (hex), or "" when there is no such file.
        /// </summary>
        public static string CreateHash(string path)
        {
            if (!File.Exists(path))
                return "";
            using (MD5 md5 = MD5.Create())
            using (FileStream stream = File.OpenRead(path))
            {
                StringBuilder hash = new StringBuilder();
                // "X2" gives 32 uppercase hex digits. Hash comparisons use ==, which is
                // case-sensitive, so stored hashes must be uppercase too.
                foreach (byte b in md5.ComputeHash(stream))
                    hash.Append(b.ToString("X2"));
                return hash.ToString();
            }
        }

        public static bool FileIsImage(FileInfo fi)
        {
            return ImageExtensions.Contains(fi.Extension.ToLower());
        }

        public static bool FileIsVideo(FileInfo fi)
        {
            return VideoExtensions.Contains(fi.Extension.ToLower());
        }

        /// <summary>
        /// ALL and any unlisted value show every file. OTHER means neither image nor video.
        /// </summary>
        public static bool FiletypeIsOKToShow(FileInfo fi, EditFileTypes editType)
        {
            switch (editType)
            {
                case EditFileTypes.IMAGE: return FileIsImage(fi);
                case EditFileTypes.VIDEO: return FileIsVideo(fi);
                case EditFileTypes.OTHER: return !FileIsImage(fi) && !FileIsVideo(fi);
                default: return true;
            }
        }
    }

    [Serializable]
    public class NBFileItemList : List<NBFileItem>
    {
        /// <summary>
        /// Links the items to their parents; returns a root whose children are the items without a parent.
        /// </summary>
        public NBFileItem BuildTree()
        {
            // The root is a new empty item that is not in this list.
            NBFileItem root = new NBFileItem();
            foreach (NBFileItem item in this)
                item.Children.Clear();
            foreach (NBFileItem item in this)
            {
                // ParentId 0 and an id missing from the list both put the item under the root.
                NBFileItem parent = item.ParentId == 0 ? null : FindById(item.ParentId);
                item.Parent = parent ?? root;
                item.Parent.Children.Add(item);
            }
            return root;
        }

        public NBFileItem FindById(int id)
        {
            // Returns null when no item has the id; with duplicate ids the first one wins.
            return Find(i => i.ID == id);
        }

        public NBFileItem FindByHash(string hash)
        {
            return Find(i => i.HashID == hash);
        }
    }

    /// <summary>
    /// The archive's id and image size of a file, by its hash.
    /// </summary>
    [Serializable]
    public class NBFileItemQuickInfo
    {
        public int ID { get; set; }
        public string HashID { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
