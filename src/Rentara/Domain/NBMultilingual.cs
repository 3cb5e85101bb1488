/*
 * Stores one text per language code and looks it up by code. The indexer getter trims and
 * lowercases the code, then scans the list case-insensitively. It falls back to the "en" text when
 * no non-empty match exists and caches the resolved text per code. The setter updates or appends
 * an entry and drops that code's cache entry. Assigning Localization clears the whole cache; edits
 * made straight to the list or its items leave cached results in place.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Rentara.Domain {
	#region NBMultilingualText

	[Serializable]
	public class NBMultilingualText {
		private string m_language = "";
		private string m_text = "";

		public NBMultilingualText() : this(string.Empty,string.Empty) { }

		public NBMultilingualText(string language, string text) {
			Language = language;
			Text = text;
		}

		public string Language {
			get {
				return m_language;
			}
			set {
				m_language = value;
			}
		}

		public string Text {
			get {
				return m_text;
			}
			set {
				m_text = value;
			}
		}

	}

	[Serializable]
	public class NBMultilingualTextList:List<NBMultilingualText> {

		public bool HasLanguage(string language) {
			foreach (var item in this) {
				// Exact, case-sensitive comparison, unlike the indexer's case-insensitive one.
				if (item.Language == language) {
					return true;
				}
			}
			return false;
		}

	}
	#endregion

	[Serializable]
	public class NBMultilingual {

	/// <summary>
	/// Keyed by the trimmed lowercase code; it stores the resolved text, including any "en"
	/// fallback.
	/// </summary>
	private Dictionary<string, string> m_textCache = new Dictionary<string, string>();
	private NBMultilingualTextList m_localization = null;

		public string this[string language] 
		{
			get {

				string text = null;
				const string defaultLanguage = "en";
				if (language == null) { language = ""; }

				language = language.Trim().ToLower();
				if (m_textCache.ContainsKey(language)) {
					text = m_textCache[language];
				}
				else {
					string defaultText = "";
					foreach (NBMultilingualText localizedText in this.Localization) {
						// The loop does not stop on a match, so a later entry with the same
						// language wins.
						if (string.Compare(language, localizedText.Language, true) == 0) {
							text = localizedText.Text;
						}
						else if (string.Compare(defaultLanguage, localizedText.Language, true) == 0) {
							defaultText = localizedText.Text;
						}
					}

					// Example: with only "en" = "Hello", asking for "de" yields "Hello" and caches
					// it under "de". With no match and no "en" entry, the result is "" rather than
					// null.
					if (string.IsNullOrEmpty(text)) {
						text = defaultText;
					}
					if (!m_textCache.ContainsKey(language)) {
						m_textCache.Add(language, text);
					}
				}
				return text;
			}
			set { 

				bool replaced = false;
				if (language == null) { language = ""; }

				// New entries are stored with the trimmed lowercase code.
				language = language.Trim().ToLower();
				if (m_textCache.ContainsKey(language)) {
					m_textCache.Remove(language);
				}
				foreach (NBMultilingualText localizedText in this.Localization) {
					if (string.Compare(language, localizedText.Language, true) == 0) {
						localizedText.Text = value;
						replaced = true;
						break;
					}
				}
				if (!replaced) {
					this.Localization.Add(new NBMultilingualText { Language = language, Text = value });
				}
			}
		}

		public NBMultilingualTextList Localization {
			get {
				if (m_localization == null) { m_localization = new NBMultilingualTextList(); }
				return m_localization;
			}
			set {
				m_localization=value;
				m_textCache.Clear();
			}
		}

		#region ToString
		public override string ToString() {
			// The current culture's two-letter code, e.g. "de" for German cultures.
			string isoLanguage = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
			return this[isoLanguage];
		}

		/// <summary>
		/// Returns the preferred localized text according to the specified preferred languages.
		/// </summary>
		/// <param name="languages">Specified preferred languages</param>
		/// <returns>String containing the localized text.  Falls back to the current culture's text, then to the first non-empty text.</returns>
		public string Preferred(params string[] languages)
		{
			string text = "";
			foreach (var language in languages)
			{
				var lan = language;
				// A null or empty entry in the argument list stands for the current culture's
				// language.
				if (string.IsNullOrEmpty(lan)) {
					lan = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
				}
				// Because HasLanguage is case-sensitive, "EN" here misses an entry stored as "en",
				// even though the indexer would match it.
				if (this.Localization.HasLanguage(lan))
				{
					if (!string.IsNullOrEmpty(this[lan]))
					{
						return this[lan];
					}
				}
			}
			// Falls back to the current culture's text, which may itself be the "en" fallback,
			// then to the first entry whose text is not blank.
			text = this.ToString();
			if (string.IsNullOrEmpty(text.Trim())) {
				foreach (var t in Localization) {
					if (!string.IsNullOrEmpty(t.Text.Trim())) {
						text = t.Text;
						break;
					}
				}
			}

			return text;
		}
		#endregion
	}
}
