/*
 * Attribute subtype for user group types; the parameterless constructor sets Id 1 and an empty
 * name.
 */
using System;


namespace Rentara.Domain
{
	[Serializable]
	public class NBUserGroupType : NBAttribute
	{
		public NBUserGroupType()
		{
			this.Id = 1;
			this.Name = string.Empty;
		}
		public NBUserGroupType(int id, string name)
		{
			this.Id = id;
			this.Name = name;
		}
	}
}
