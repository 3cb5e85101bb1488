using System.Web;

namespace Rentara.Infrastructure
{
	/// <summary>
	/// What the current session works with: the name of the configuration section (RentaraSettings) it reads.
	/// </summary>
	public class RentaraSessionInfo
	{
		private static readonly RentaraSessionInfo m_default = new RentaraSessionInfo();

		public string CurrentConfigSection { get; set; } = "rentaraSettings";

		public static RentaraSessionInfo CurrentSessionInfo
		{
			get
			{
				// Outside a request or without session state, one shared default is returned, so a
				// change to it is seen by all such callers.
				if (HttpContext.Current == null || HttpContext.Current.Session == null)
					return m_default;
				RentaraSessionInfo info = HttpContext.Current.Session["RentaraSessionInfo"] as RentaraSessionInfo;
				if (info == null)
					HttpContext.Current.Session["RentaraSessionInfo"] = info = new RentaraSessionInfo();
				return info;
			}
		}
	}
}
