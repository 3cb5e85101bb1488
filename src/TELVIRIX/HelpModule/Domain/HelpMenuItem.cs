namespace TELVIRIX.HelpModule.Domain
{
    /// <summary>
    /// A heading of a help text: the menu (table of contents) of the help. Key is the help key (ParentKey) + "_" + number.
    /// </summary>
    public class HelpMenuItem
    {
        public string Key { get; set; }
        public string ParentKey { get; set; }
        public string Language { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// The heading level taken from the hN tag; the tree and the navigation list nest items by
        /// it.
        /// </summary>
        public int Level { get; set; }
        public int SortOrderLvl1 { get; set; }
        public int SortOrderLvl2 { get; set; }
        public bool HasDraft { get; set; }
        public bool HasNewerEnDraft { get; set; }
    }
}
