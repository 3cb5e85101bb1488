/*
 * Defines a configuration section with two string settings. Each read passes through
 * ToString(propertyName), which replaces $SEC$ and $KEY$ placeholders in the stored value.
 * CurrentSettings chooses which section to load from the current session info.
 */
using System;
using System.Configuration;
using System.Web;

namespace Rentara.Infrastructure
{
	public class RentaraSettings : ConfigurationSection
	{
		#region Configuration Properties
		[ConfigurationProperty("ConnectionStringName", DefaultValue = "default")]
		public string ConnectionStringName
		{
			get	{ return this.ToString("ConnectionStringName"); }
			set { this["ConnectionStringName"] = value; }
		}

		[ConfigurationProperty("KeyNameUrl", DefaultValue = "")]
		public string KeyNameUrl
		{
			get	{ return this.ToString("KeyNameUrl"); }
			set { this["KeyNameUrl"] = value; }
		}
		#endregion Configuration Properties

		#region ToString Functions
		public string ToString(string propertyName)
		{
			try
			{
				// Any failure here, including in the substitutions, is caught and returns an empty
				// string.
				string tmpStr = this[propertyName].ToString();
				tmpStr = tmpStr.Replace("$SEC$", SectionInformation.Name);
				// $KEY$ takes the value of the KeyNameId property.
				tmpStr = tmpStr.Replace("$KEY$", this["KeyNameId"].ToString());

				return tmpStr;
			}
			catch
			{
				return string.Empty;
			}
		}

		public string ToPhysicalPath(string propertyName)		{
			string tmpStr = this.ToString(propertyName);
			// A "~" anywhere in the value sends the whole value through MapPath, and this needs an
			// active HttpContext.
			if (tmpStr.IndexOf("~") >= 0)
				tmpStr = HttpContext.Current.Server.MapPath(tmpStr);
			return tmpStr;
		}

		#endregion 
		#region Static Constructors

		public static RentaraSettings CurrentSettings
		{
			get
			{
				// The "as" cast returns null when the section is missing or is of another type.
				return System.Configuration.ConfigurationManager.GetSection(RentaraSessionInfo.CurrentSessionInfo.CurrentConfigSection) as RentaraSettings;
			}
		}

		#endregion

	} // RentaraSettings
}
