namespace Rentara.Domain
{
	public enum NBResourceGroupType
	{
		///<summary>Default <see cref="NBGroup"/> created by Rentara system.</summary>
		System = 0,
		///<summary>Custom-defined <see cref="NBGroup"/> created by user.</summary>
		User = 1
	}

	/// <summary>
	/// Values are set explicitly, so reordering members keeps their numbers.
	/// </summary>
	public enum NBLicenseType
	{
		///<summary>5 days evaluation / demo period.</summary>
		Demo5Days = 0,
		///<summary>30 days evaluation / demo period.</summary>
		Demo30Days = 1,
		///<summary>5 days invoice period.</summary>
		Invoice5Days = 2,
		///<summary>30 days invoice period.</summary>
		Invoice30Days = 3,
		///<summary>Registered licence key.</summary>
		Registered = 4,	
	}

	public enum NBLicenseLevel
	{
		///<summary>Unregistered, evaluation / demo like freeware version.</summary>
		Freeware = 0	,
		///<summary>Lite version available after simple registration.</summary>
		Lite = 1,
		///<summary>Standard version.</summary>
		Standard = 2,
		///<summary>Enterprise version.</summary>
		Enterprise = 3,
		///<summary>Global version = Enterprise version without publication restrictions.</summary>
		Global = 4
	}

	public enum AttributeType
	{
		/// <summary>
		/// There is no member with value 0, so default(AttributeType) is not a named value.
		/// </summary>
		USER = 1
	}
}
