/*
 * A serializable contact with title, first and last name, copied from any IAGSContact or filled
 * property by property.
 */
using System;

namespace TELVIRIX.Server.Domain
{
	[Serializable]
	public class TELVIRIXContact : IAGSContact
	{
		public TELVIRIXContact() { }

		public TELVIRIXContact(IAGSContact contact)
		{
			Title = contact.Title;
			FirstName = contact.FirstName;
			LastName = contact.LastName;
		}

		public string Title { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
	}
}
