/*
 * Serializable login data for a server module: license key, site, user name, password, language
 * and e-mail. It travels inside TELVIRIXRequest, and the service passes it to the module's
 * Initialize before any other module call.
 */
using System;
using System.Xml.Serialization;
using TELVIRIX.Domain;

namespace TELVIRIX.Server.Domain
{
	[Serializable]
	public class TELVIRIXCredentials : IAGSCredentials 
	{
		/// <summary>
		/// Fields start empty rather than null, so the getters of a fresh instance do not return
		/// null.
		/// </summary>
		private	string m_licenseKey = "";
		private	string m_site = "";
		private	string m_username = "";
		private	string m_password = "";
		private	string m_language = "";
		private string m_email = String.Empty;

		public TELVIRIXCredentials() {}

		public string LicenseKey
		{
			get { return m_licenseKey; }
			set { m_licenseKey = value; }
		} 

		public string Site
		{
			get { return m_site; }
			set { m_site = value; }
		} 

		public string Username
		{
			get { return m_username; }
			set { m_username = value; }
		} 

		public string Password
		{
			get { return m_password; }
			set { m_password = value; }
		} 

		public string Language
		{
			get { return m_language; }
			set { m_language = value; }
		} 

		public string Email
		{
			get { return m_email; }
			set { m_email = value; }
		} 
	}
}
