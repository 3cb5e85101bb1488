/*
 * Envelope sent with every service call: Module selects the server module through
 * ModuleManager.GetModule, and Credentials go to that module's Initialize; both start null.
 */
using System;
using TELVIRIX.Domain;
using System.Xml.Serialization;

namespace TELVIRIX.Server.Domain
{
	[Serializable]
	public class TELVIRIXRequest
	{
		private TELVIRIXModuleInfo m_module = null;
		private TELVIRIXCredentials m_credentials = null;

		public TELVIRIXRequest()
		{
		}

		public TELVIRIXModuleInfo Module
		{
			get { return m_module; }
			set { m_module = value; }
		}

		public TELVIRIXCredentials Credentials
		{
			get { return m_credentials; }
			set { m_credentials = value; }
		}
	}
}
