/*
 * Compares two HTML texts word by word and returns the new text with removed pieces wrapped in del
 * and added pieces in ins. Chunk splits both texts into tags, words and runs of whitespace for
 * DiffPlex. Build walks the diff blocks in order, copies the unchanged new pieces and marks the
 * changes through Mark.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using DiffPlex;
using DiffPlex.Model;

namespace System.Diff
{
    /// <summary>
    /// Word diff of two HTML texts: the new text with the removed words in &lt;del&gt; and the added words in &lt;ins&gt;.
    /// Tags are kept whole; the diffing is DiffPlex's.
    /// </summary>
    public class TextDiff
    {
        /// <summary>
        /// The alternatives are tried in order: a whole tag, a run of non-space text up to the next
        /// &lt;, or a run of whitespace. For example, "&lt;b&gt;old text&lt;/b&gt;" gives
        /// "&lt;b&gt;", "old", " ", "text", "&lt;/b&gt;".
        /// </summary>
        private static readonly Regex Tokens = new Regex(@"<[^>]*>|[^<\s]+|\s+");
        private readonly string m_oldText;
        private readonly string m_newText;

        public TextDiff(string oldText, string newText)
        {
            m_oldText = oldText ?? "";
            m_newText = newText ?? "";
        }

        public string Build()
        {
            DiffResult result = new Differ().CreateCustomDiffs(m_oldText, m_newText, false, Chunk);
            StringBuilder html = new StringBuilder();
            int position = 0;
            foreach (DiffBlock block in result.DiffBlocks)
            {
                for (; position < block.InsertStartB; position++)
                    html.Append(result.PiecesNew[position]);
                // Removed pieces are written before the inserted ones at the same spot. position
                // then skips past the inserted pieces, so they are not copied twice.
                Mark(html, "del", result.PiecesOld, block.DeleteStartA, block.DeleteCountA);
                Mark(html, "ins", result.PiecesNew, block.InsertStartB, block.InsertCountB);
                position = block.InsertStartB + block.InsertCountB;
            }
            for (; position < result.PiecesNew.Count; position++)
                html.Append(result.PiecesNew[position]);
            return html.ToString();
        }

        private static string[] Chunk(string text)
        {
            List<string> tokens = new List<string>();
            foreach (Match m in Tokens.Matches(text))
                tokens.Add(m.Value);
            return tokens.ToArray();
        }

        /// <summary>
        /// Wraps the words of the pieces in the tag; tags among them stay outside.
        /// </summary>
        private static void Mark(StringBuilder html, string tag, IReadOnlyList<string> pieces, int start, int count)
        {
            bool open = false;
            for (int i = start; i < start + count; i++)
            {
                // Whitespace pieces count as words, so one del or ins covers a run of words and
                // spaces; it is closed before any tag and reopened after it.
                bool isTag = pieces[i].StartsWith("<");
                if (open && isTag)
                {
                    html.Append("</" + tag + ">");
                    open = false;
                }
                if (!open && !isTag)
                {
                    html.Append("<" + tag + " class=\"diff" + tag + "\">");
                    open = true;
                }
                html.Append(pieces[i]);
            }
            if (open)
                html.Append("</" + tag + ">");
        }
    }
}
