using System.Data.Common;

namespace Rentara.Domain
{
	#region NBUser

	/// <summary>
	/// Generic event which is fired when a user gets deleted.
	/// </summary>
	/// <param name="cmd"><i>DbCommand</i> injected during handling the event.</param>
	/// <param name="userId">ID of the user which gets deleted.</param>
	public delegate void DeleteNBUserEventHandler(DbCommand cmd, int userId);
	/// <summary>
	/// Generic event which is fired when a user gets saved.
	/// </summary>
	/// <param name="e"><see cref="NBSaveNBUserEventArgs"/> as parameter.</param>
	public delegate void SaveNBUserEventHandler(NBSaveNBUserEventArgs e);


	#endregion

	#region Group

	/// <summary>
	/// Generic event which is fired when a group gets deleted.
	/// </summary>
	/// <param name="cmd"><i>DbCommand</i> injected during handling the event.</param>
	/// <param name="groupId">ID of the group which gets deleted.</param>
	public delegate void DeleteNBGroupEventHandler(DbCommand cmd, int groupId);
	/// <summary>
	/// Generic event which is fired when a group gets saved.
	/// </summary>
	/// <param name="e"><see cref="NBSaveNBGroupEventArgs"/> as parameter.</param>
	public delegate void SaveNBGroupEventHandler(NBSaveNBGroupEventArgs e);
	#endregion
}
