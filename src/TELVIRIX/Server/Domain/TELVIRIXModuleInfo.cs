using System;

namespace TELVIRIX.Server.Domain
{
	/// <summary>
	/// Names a module of the sync service: its name and version.
	/// </summary>
	[Serializable]
	public class TELVIRIXModuleInfo : IAGSModuleInfo
	{
		public TELVIRIXModuleInfo() { }

		public string Name { get; set; }
		/// <summary>
		/// Compared as exact text with the module's VersionInfo.ToString(). An empty or null value
		/// matches any version.
		/// </summary>
		public string VersionInfo { get; set; }
	}
}
