using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using TELVIRIX.HelpModule.Domain;

namespace Rentara.Repository
{
    /// <summary>
    /// Help texts with their drafts and versions, their headings (menu items) and the languages of the help.
    /// A draft of a key has versions per language (BASE_HelpTextDrafts): version 0 is the text when the first draft
    /// was made, the current version is the one being edited until it is published.
    /// </summary>
    public class NBHelpRepository : NBRepository
    {
        public class HelpDraftHistory
        {
            public int Version { get; set; }
            public bool IsCurrent { get; set; }
            public DateTime? CreateDate { get; set; }
            public DateTime? ChangeDate { get; set; }
            public DateTime? PublishDate { get; set; }
        }

        public string ApplicationPrefix { get; set; }
        public string ApplicationTablePrefix { get; set; }

        #region Drafts

        public List<HelpDraftHistory> GetHelpTextDraftHistory(string app, string key, string lang)
        {
            List<HelpDraftHistory> history = new List<HelpDraftHistory>();
            foreach (object[] row in ReadRows("SELECT Version, IsCurrent, CreateDate, ChangeDate, PublishDate FROM BASE_HelpTextDrafts " +
                "WHERE AppPrefix = ? AND HelpKey = ? AND Language = ? ORDER BY Version", app, key, lang))
            {
                history.Add(new HelpDraftHistory
                {
                    Version = ObjToInt(row[0], 0), IsCurrent = ObjToInt(row[1], 0) == 1, CreateDate = IsNull<DateTime?>(row[2], null),
                    ChangeDate = IsNull<DateTime?>(row[3], null), PublishDate = IsNull<DateTime?>(row[4], null),
                });
            }
            return history;
        }

        /// <summary>
        /// One version of the history; -1: the current version.
        /// </summary>
        public List<HelpDraftHistory> GetHelpTextDraftHistory(string app, string key, string lang, int version)
        {
            // Filters the full history: -1 keeps the rows flagged current, which can be none,
            // otherwise the rows with that version.
            return GetHelpTextDraftHistory(app, key, lang).Where(h => version == -1 ? h.IsCurrent : h.Version == version).ToList();
        }

        public string GetHelpTextDraft(string app, string key, string lang, out bool hasDraft)
        {
            return GetHelpTextDraft(app, key, lang, -1, out hasDraft);
        }

        /// <summary>
        /// The text of a version (-1: the current one); hasDraft tells whether an unpublished draft is being edited.
        /// </summary>
        public string GetHelpTextDraft(string app, string key, string lang, int version, out bool hasDraft)
        {
            // Only a current version that is still unpublished counts as a draft; a published
            // current version does not.
            hasDraft = ObjToInt(ReadRows("SELECT COUNT(*) FROM BASE_HelpTextDrafts WHERE AppPrefix = ? AND HelpKey = ? AND Language = ? " +
                "AND IsCurrent = 1 AND PublishDate IS NULL", app, key, lang)[0][0], 0) > 0;
            // For -1 the current version's text is read whether or not it is published; version is
            // passed twice for the two placeholders. No row gives an empty string.
            List<object[]> rows = ReadRows("SELECT HelpText FROM BASE_HelpTextDrafts WHERE AppPrefix = ? AND HelpKey = ? AND Language = ? " +
                "AND (Version = ? OR (? = -1 AND IsCurrent = 1))", app, key, lang, version, version);
            return rows.Count > 0 ? IsNull(rows[0][0], "") : "";
        }

        /// <summary>
        /// Starts a draft of the key in every active language, from its published text.
        /// </summary>
        public void CreateHelpTextDraft(string app, string key)
        {
            // Passing null lists the languages under their "uk" names; only the values are used
            // here.
            foreach (ListItem language in GetActiveApplicationLanguages(null))
            {
                string lang = language.Value;
                bool hasDraft;
                // A language that already has an unpublished draft keeps it, so edits made in it
                // are not overwritten.
                GetHelpTextDraft(app, key, lang, out hasDraft);
                if (hasDraft)
                    continue;
                string text = GetHelpText(app, key, lang);
                // MAX over no rows gives null, read as -1, so next is 0 for a key with no history:
                // version 0 keeps the published text as the baseline, not current, and version 1
                // becomes the draft. With versions 0 to 2 stored, the new draft is 3.
                int next = ObjToInt(ReadRows("SELECT MAX(Version) FROM BASE_HelpTextDrafts WHERE AppPrefix = ? AND HelpKey = ? AND Language = ?",
                    app, key, lang)[0][0], -1) + 1;
                if (next == 0)
                    InsertVersion(app, key, lang, next++, text, false);
                // Clear the flag on every version first so that only the new one is current.
                Execute("UPDATE BASE_HelpTextDrafts SET IsCurrent = 0 WHERE AppPrefix = ? AND HelpKey = ? AND Language = ?", app, key, lang);
                InsertVersion(app, key, lang, next, text, true);
            }
        }

        private void InsertVersion(string app, string key, string lang, int version, string text, bool isCurrent)
        {
            Execute("INSERT INTO BASE_HelpTextDrafts (AppPrefix, HelpKey, Language, Version, HelpText, CreateDate, IsCurrent) VALUES (?, ?, ?, ?, ?, ?, ?)",
                app, key, lang, version, text, DateTime.Now, isCurrent ? 1 : 0);
        }

        public void SaveHelpTextDraft(string app, string key, string lang, string text)
        {
            // Changes only an unpublished current draft; without one nothing is written and no
            // error is raised.
            Execute("UPDATE BASE_HelpTextDrafts SET HelpText = ?, ChangeDate = ? WHERE AppPrefix = ? AND HelpKey = ? AND Language = ? " +
                "AND IsCurrent = 1 AND PublishDate IS NULL", text, DateTime.Now, app, key, lang);
        }

        /// <summary>
        /// Publishes the drafts of the key in all languages.
        /// </summary>
        public void PublishHelpTextDraft(string app, string key)
        {
            // Only languages with an open draft are published; the rest keep their text.
            foreach (object[] row in ReadRows("SELECT Language FROM BASE_HelpTextDrafts WHERE AppPrefix = ? AND HelpKey = ? " +
                "AND IsCurrent = 1 AND PublishDate IS NULL", app, key))
                QuickPublishHelpTextDraftSpec(app, key, IsNull(row[0], ""));
        }

        /// <summary>
        /// Publishes the draft of the key in one language.
        /// </summary>
        public void QuickPublishHelpTextDraftSpec(string app, string key, string lang)
        {
            bool hasDraft;
            string text = GetHelpTextDraft(app, key, lang, out hasDraft);
            if (!hasDraft)
                return;
            // The text is saved before PublishDate is set, so if saving fails the draft stays
            // open.
            SaveHelpText(app, key, lang, text);
            Execute("UPDATE BASE_HelpTextDrafts SET PublishDate = ? WHERE AppPrefix = ? AND HelpKey = ? AND Language = ? AND IsCurrent = 1",
                DateTime.Now, app, key, lang);
        }

        /// <summary>
        /// Drops the unpublished drafts of the key; a history that was never published goes with them.
        /// </summary>
        public void UndoHelpTextDraft(string app, string key)
        {
            // Order matters: drop the open drafts, then every row of a language with no published
            // version left, version 0 included, then mark the highest remaining version current.
            // E.g. version 1 published and 2 open: 2 goes and 1 is current; versions 0 and 1 never
            // published: both go.
            Execute("DELETE FROM BASE_HelpTextDrafts WHERE AppPrefix = ? AND HelpKey = ? AND IsCurrent = 1 AND PublishDate IS NULL", app, key);
            Execute("DELETE FROM BASE_HelpTextDrafts d WHERE AppPrefix = ? AND HelpKey = ? AND NOT EXISTS (SELECT 1 FROM BASE_HelpTextDrafts p " +
                "WHERE p.AppPrefix = d.AppPrefix AND p.HelpKey = d.HelpKey AND p.Language = d.Language AND p.PublishDate IS NOT NULL)", app, key);
            Execute("UPDATE BASE_HelpTextDrafts d SET IsCurrent = 1 WHERE AppPrefix = ? AND HelpKey = ? AND Version = (SELECT MAX(Version) " +
                "FROM BASE_HelpTextDrafts p WHERE p.AppPrefix = d.AppPrefix AND p.HelpKey = d.HelpKey AND p.Language = d.Language)", app, key);
        }

        #endregion

        #region Menu items and languages

        /// <summary>
        /// The headings of the help texts whose keys start with the prefix, in help order; with includeDrafts, whether
        /// a text has a draft, and whether the English ("uk") draft has changed after this language's.
        /// </summary>
        public List<HelpMenuItem> GetHelpMenuItems(string keyPrefix, string lang, bool includeDrafts = false)
        {
            List<HelpMenuItem> items = new List<HelpMenuItem>();
            // A null prefix matches every key.
            foreach (object[] row in ReadRows("SELECT MenuKey, ParentKey, Language, Title, MenuLevel, SortOrderLvl1, SortOrderLvl2 FROM BASE_HelpMenuItems " +
                "WHERE AppPrefix = ? AND MenuKey LIKE ? + '%' AND Language = ? ORDER BY SortOrderLvl1, ParentKey, SortOrderLvl2",
                ApplicationPrefix, keyPrefix ?? "", lang))
            {
                HelpMenuItem item = new HelpMenuItem
                {
                    Key = IsNull(row[0], ""), ParentKey = IsNull(row[1], ""), Language = IsNull(row[2], ""), Title = IsNull(row[3], ""),
                    Level = ObjToInt(row[4], 0), SortOrderLvl1 = ObjToInt(row[5], 0), SortOrderLvl2 = ObjToInt(row[6], 0),
                };
                if (includeDrafts)
                {
                    bool hasDraft;
                    // Drafts belong to the help text, so they are looked up by ParentKey, not by
                    // the item's own key.
                    GetHelpTextDraft(ApplicationPrefix, item.ParentKey, lang, out hasDraft);
                    item.HasDraft = hasDraft;
                    // Always false for "uk" itself. Counts "uk" drafts changed after the latest
                    // change or creation of this language's drafts; with no drafts in this
                    // language, after the "uk" draft's own creation.
                    item.HasNewerEnDraft = lang != "uk" && ObjToInt(ReadRows("SELECT COUNT(*) FROM BASE_HelpTextDrafts en WHERE en.AppPrefix = ? " +
                        "AND en.HelpKey = ? AND en.Language = 'uk' AND en.ChangeDate > COALESCE((SELECT MAX(COALESCE(d.ChangeDate, d.CreateDate)) " +
                        "FROM BASE_HelpTextDrafts d WHERE d.AppPrefix = en.AppPrefix AND d.HelpKey = en.HelpKey AND d.Language = ?), en.CreateDate)",
                        ApplicationPrefix, item.ParentKey, lang)[0][0], 0) > 0;
                }
                items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// Replaces the headings of the help texts (keys and languages) that the items belong to; a text that has no
        /// heading left has no menu items.
        /// </summary>
        public void SaveHelpMenuItems(List<HelpMenuItem> items)
        {
            // First drop the headings of texts that no longer exist or no longer hold a heading
            // tag such as <h2>…</h2> (compared lower-case; "_" matches any one character).
            Execute("DELETE FROM BASE_HelpMenuItems WHERE AppPrefix = ? AND NOT EXISTS (SELECT 1 FROM BASE_HelpTexts t WHERE t.AppPrefix = " +
                "BASE_HelpMenuItems.AppPrefix AND t.HelpKey = BASE_HelpMenuItems.ParentKey AND t.Language = BASE_HelpMenuItems.Language " +
                "AND LOWER(t.HelpText) LIKE '%<h_%</h_>%')", ApplicationPrefix);
            // Delete each key and language once, then insert all items, so texts not in the list
            // keep their headings and an empty list runs only the first step.
            foreach (HelpMenuItem text in items.GroupBy(i => i.ParentKey + "|" + i.Language).Select(g => g.First()))
                Execute("DELETE FROM BASE_HelpMenuItems WHERE AppPrefix = ? AND ParentKey = ? AND Language = ?", ApplicationPrefix, text.ParentKey, text.Language);
            foreach (HelpMenuItem item in items)
                Execute("INSERT INTO BASE_HelpMenuItems (AppPrefix, MenuKey, ParentKey, Language, Title, MenuLevel, SortOrderLvl1, SortOrderLvl2) " +
                    "VALUES (?, ?, ?, ?, ?, ?, ?, ?)", ApplicationPrefix, item.Key, item.ParentKey, item.Language, item.Title, item.Level,
                    item.SortOrderLvl1, item.SortOrderLvl2);
        }

        /// <summary>
        /// The active languages of the help (TELVIRIX_Languages): value the lower-case id, text its name in the UI language.
        /// </summary>
        public List<ListItem> GetActiveApplicationLanguages(string uiLanguage)
        {
            List<ListItem> languages = new List<ListItem>();
            // A null UI language means "uk"; a language with no name in that UI language shows its
            // id, and the default language comes first.
            foreach (object[] row in ReadRows("SELECT LOWER(l.LanguageID), COALESCE(n.Name, l.LanguageID) FROM TELVIRIX_Languages l " +
                "LEFT JOIN TELVIRIX_LanguageNames n ON n.LanguageID = l.LanguageID AND LOWER(n.UILanguageID) = ? WHERE l.Is_Active = 1 " +
                "ORDER BY l.Is_Default DESC, l.LanguageID", (uiLanguage ?? "uk").ToLower()))
                languages.Add(new ListItem(IsNull(row[1], ""), IsNull(row[0], "")));
            return languages;
        }

        /// <summary>
        /// The language of the user of a TELVIRIX session; "uk" when there is none.
        /// </summary>
        public string GetLanguage(string sessionId)
        {
            // With several rows the first is used; no row or an empty language gives "uk".
            List<object[]> rows = ReadRows("SELECT LOWER(u.Language) FROM TELVIRIX_UserSessions s, TELVIRIX_Users u " +
                "WHERE s.UserID = u.UserID AND s.SessionID = ?", sessionId ?? "");
            string lang = rows.Count > 0 ? IsNull(rows[0][0], "") : "";
            return lang == "" ? "uk" : lang;
        }

        #endregion
    }
}
