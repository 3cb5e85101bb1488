/*
 * One role per user; consecutive values, so they cannot be combined as flags.
 */
namespace PM.SalaryModule.Domain
{

	#region PMUserRole enum

	public enum PMUserRole
	{
		None = 0x0,		
		Administrator = 0x1,
		ProjectManager = 0x2,
		ProjectMember = 0x3,
	}

	#endregion //PMUserRole enum

}
