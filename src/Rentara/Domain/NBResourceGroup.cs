using System;

namespace Rentara.Domain
{
	/// <summary>
	/// A group of resource tables of one application (BASE_ResourceGroups).
	/// </summary>
	[Serializable]
	public class NBResourceGroup
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string AppName { get; set; }
		/// <summary>
		/// GroupType holds the enum's zero value until set.
		/// </summary>
		public NBResourceGroupType GroupType { get; set; }
	}
}
