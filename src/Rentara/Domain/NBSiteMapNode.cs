/*
 * A site map node whose key is a numeric page id. It adds page, version, parent, sort order, file
 * and menu image data. It also builds a URL that carries the page and version ids as query
 * parameters.
 */
using System;

using System.Web;

namespace Rentara.Domain
{
	/// <summary>
	/// Summary description for NBSiteMapNode.
	/// </summary>
	public class NBSiteMapNode : SiteMapNode
	{
		private int m_pageId;
		private int m_versionId;
		private int m_parentId;
		private int m_sortOrder;
		private string m_fileName;
		private string m_menuImageUrl;
		public int PageId
		{
			get
			{
				return m_pageId;
			}
			set
			{
				m_pageId = value;
			}
		}
		public int VersionId
		{
			get
			{
				return m_versionId;
			}
			set
			{
				m_versionId = value;
			}
		}
		public int ParentId
		{
			get
			{
				return m_parentId;
			}
			set
			{
				m_parentId = value;
			}
		}
		public int SortOrder
		{
			get
			{
				return m_sortOrder;
			}
			set
			{
				m_sortOrder = value;
			}
		}
		public string FileName
		{
			get
			{
				return m_fileName;
			}
			set
			{
				m_fileName = value;
			}
		}
		public string MenuImageUrl
		{
			get
			{
				return m_menuImageUrl;
			}
			set
			{
				m_menuImageUrl = value;
			}
		}
		public string UrlWithInfo
		{
			get
			{
				// Uses & when FileName already has a '?' after its first character. FileName
				// "view.aspx" with PageId 5 and VersionId 2 gives
				// "view.aspx?pageId=5&versionId=2", while "view.aspx?m=1" gives
				// "view.aspx?m=1&pageId=5&versionId=2".
				string sep = "?";
				string url = this.FileName ?? "";
				if (url.IndexOf('?') > 0) sep = "&";
				return FileName + sep + "pageId=" + PageId.ToString() + "&" + "versionId=" + VersionId.ToString();
			}
		}
		public NBSiteMapNode(SiteMapProvider smProvider, string key)
			: base(smProvider, key)
		{
			// The key must be integer text such as "12"; Convert.ToInt32 throws FormatException
			// for other text.
			m_pageId = Convert.ToInt32(key);
		}
		public NBSiteMapNode(SiteMapProvider smProvider, string key, string url, string title, string description)
			: base(smProvider, key, url, title, description)
		{
			m_pageId = Convert.ToInt32(key);
		}
	}
}
