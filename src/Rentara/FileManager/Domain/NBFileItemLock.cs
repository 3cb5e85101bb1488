/*
 * Each lock records that an application uses an archive file. A list of locks can be rendered as
 * display text, merged with new locks so that each file and application pair appears once, and
 * grouped by file id. The resulting file-id dictionary can then be regrouped by content hash.
 */
using System;
using System.Collections.Generic;

namespace Rentara.FileManager.Domain
{
    /// <summary>
    /// An application's lock on a file of the archive (BASE_FileItems_Locks): the application uses the file.
    /// </summary>
    [Serializable]
    public class NBFileItemLock
    {
        public int FileId { get; set; }
        public int ApplicationId { get; set; }
        public string ApplicationName { get; set; }
        public string Description { get; set; }
        public DateTime LockDate { get; set; }
        public string LockUser { get; set; }
        public string HashID { get; set; }
    }

    [Serializable]
    public class NBFileItemLockList : List<NBFileItemLock>
    {
        /// <summary>
        /// The locks, one a line: application, description, user and date.
        /// </summary>
        public string Description
        {
            get
            {
                List<string> lines = new List<string>();
                foreach (NBFileItemLock l in this)
                    lines.Add(string.Format("{0}: {1} ({2} {3:g})", l.ApplicationName, l.Description, l.LockUser, l.LockDate));
                return string.Join("\n", lines.ToArray());
            }
        }

        /// <summary>
        /// Two locks count as the same when their FileId and ApplicationId match; every other field
        /// is ignored, and a lock already in the list is never replaced.
        /// </summary>
        public void AddUnique(IEnumerable<NBFileItemLock> locks)
        {
            foreach (NBFileItemLock l in locks)
            {
                // Exists also sees locks added earlier in this loop, so duplicates inside the
                // incoming sequence are dropped as well, and the first one wins.
                if (!Exists(x => x.FileId == l.FileId && x.ApplicationId == l.ApplicationId))
                    Add(l);
            }
        }

        public NBFileItemLockDictionary GetDictionary()
        {
            NBFileItemLockDictionary dict = new NBFileItemLockDictionary();
            foreach (NBFileItemLock l in this)
            {
                // Each file id gets a fresh list, but the same lock objects are added to it.
                if (!dict.ContainsKey(l.FileId)) dict.Add(l.FileId, new NBFileItemLockList());
                dict[l.FileId].Add(l);
            }
            return dict;
        }
    }

    /// <summary>
    /// Locks by file id.
    /// </summary>
    [Serializable]
    public class NBFileItemLockDictionary : Dictionary<int, NBFileItemLockList>
    {
        public NBFileItemQuickInfoLockDictionary GetHashDictionary()
        {
            NBFileItemQuickInfoLockDictionary dict = new NBFileItemQuickInfoLockDictionary();
            foreach (NBFileItemLockList locks in Values)
            {
                foreach (NBFileItemLock l in locks)
                {
                    // Locks filed under different file ids that carry the same HashID end up in
                    // one shared list.
                    if (!dict.ContainsKey(l.HashID)) dict.Add(l.HashID, new NBFileItemLockList());
                    dict[l.HashID].Add(l);
                }
            }
            return dict;
        }
    }

    /// <summary>
    /// Locks by file hash.
    /// </summary>
    [Serializable]
    public class NBFileItemQuickInfoLockDictionary : Dictionary<string, NBFileItemLockList>
    {
    }
}
