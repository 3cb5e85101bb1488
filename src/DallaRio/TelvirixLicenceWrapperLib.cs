using System;
using System.Runtime.InteropServices;

namespace DallaRio
{
	/// <summary>
	/// TELVIRIX license status codes
	/// </summary>
	public enum LicStat : int
	{
		/// <summary>
		/// ValidateLicense casts the native integer straight to this enum, so the member order must
		/// match the native codes, starting at 0.
		/// </summary>
		NOT_REGISTERED,
		TIME_REGISTERED,
		OK_REGISTERED,
		TIME_HAS_EXPIRED,
		NOT_YET_REGISTERED
	}

	/// <summary>
	/// TELVIRIX Edition Types
	/// </summary>
	public enum EditionType : int
	{
		FREEWARE,
		LIGHT,
		STANDARD,
		ENTERPRISE
	}

	/// <summary>
	/// Applications that accept TELVIRIX licences.
	/// </summary>
	public enum ApplicationName : int
	{
		/// <summary>
		/// ToString() of these names becomes part of the registry path and the plugin check, so
		/// renaming a member changes which key is read.
		/// </summary>
		OTHER,
		EMR,
		EZ,
		HD,
		PM,
		PUB,
		QR,
		TIME
	}

	/// <summary>
	/// C# struct LIC3_INFO
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct st_lic
	{
		public byte[] appName;
		public byte[] editionStr;
		public byte[] dateString;
		public byte[] checkSum;
		public int decodedEdition;
		public int decodedDemoVersion;
		public byte[] decodedDate;
		public int decodedMultiple;
		public int decodedVersion;
		public byte[] licStr;
	}

	/// <summary>
	/// An TELVIRIX license.
	/// </summary>
	public class TelvirixLicense
	{
		private string m_license = string.Empty;
		private LicStat m_status = LicStat.NOT_REGISTERED;
		private int m_version = 0;
		private EditionType m_edition = EditionType.FREEWARE;
		private int m_multiple = 0;

		/// <summary>
		/// Returns the license string.
		/// </summary>
		public string License
		{
			get { return m_license; }
		}

		/// <summary>
		/// Returns the license status.
		/// </summary>
		public LicStat Status
		{
			get { return m_status; }
		}

		/// <summary>
		/// Returns the version.
		/// </summary>
		public int Version
		{
			get { return m_version; }
		}

		/// <summary>
		/// Returns <code>true</code> if the license is valid, else returns <code>false</code>.
		/// </summary>
		public bool IsOk
		{
			get { return (Status == LicStat.OK_REGISTERED || Status == LicStat.TIME_REGISTERED); }
		}

		/// <summary>
		/// Returns <code>true</code> if the license is expired.
		/// </summary>
		public bool IsExpired
		{
			get { return (Status == LicStat.TIME_HAS_EXPIRED); }
		}

		/// <summary>
		/// Returns the edition of the license.
		/// </summary>
		public EditionType Edition
		{
			get { return m_edition; }
			set { m_edition = value; }
		}

		/// <summary>
		/// Returns the multiple of the license.
		/// </summary>
		public int Multiple
		{
			get { return m_multiple; }
		}

		/// <summary>
		/// Creates a new agslicense from the given license string.
		/// </summary>
		/// <param name="license"></param>
		public TelvirixLicense(string license)
		{
			m_license = license;
			
			// Each lookup has its own try, so one failure leaves the earlier and later fields set.
			// A field whose lookup fails keeps its default.
			try
			{
				m_status = this.ValidateLicense();
			}
			catch
			{
				m_status = LicStat.NOT_REGISTERED;
			}
			try
			{
				m_version = this.GetLicenseVersion();
			}
			catch
			{
				m_version = 0;
			}
			try
			{
				m_edition = this.GetLicenseEdition();
			}
			catch {}


			try
			{
				m_multiple = this.GetLicenseMultiple();
			}
			catch {}
		}

		/// <summary>
		/// Returns the license edition from the given license string.
		/// </summary>
		/// <param name="lic">license String</param>
		/// <returns></returns>
		internal EditionType GetEditionFromLicense(string lic)
		{
			// A license without a dash is treated as FREEWARE without further parsing. Otherwise
			// the second dash-separated segment must have at least four characters, or indexing
			// throws; the constructor catches that and keeps FREEWARE.
			if (!lic.Contains("-"))
				return EditionType.FREEWARE;
			string[] ss = lic.Split("-".ToCharArray());
			int arithmosd1 = asInt(ss[1][0]);
			int arithmosd2 = asInt(ss[1][1]);
			int arithmosd3 = asInt(ss[1][2]);
			int arithmosd4 = asInt(ss[1][3]);
			// Digits 2 to 4 are summed and then reduced to one digit, and digit 1 is subtracted.
			// For "2345": 3+4+5=12, reduced to 3, and 3-2=1, which gives LIGHT. The cast does not
			// check the range, so the result can fall outside EditionType.
			int arithmosy1 = partSum(arithmosd2 + arithmosd3 + arithmosd4);
			while (arithmosy1 > 9)
				arithmosy1 = partSum(arithmosy1);
			return (EditionType)(arithmosy1 - arithmosd1);
		}

		/// <summary>
		/// Any character outside '0' to '9' counts as 0.
		/// </summary>
		private int asInt(char p_c)
		{
            if (p_c < '0' || p_c > '9')
                return 0;

            return (byte)p_c - '0';
		}

		/// <summary>
		/// Sums the decimal digits, for example 47 gives 11. A minus sign counts as 0.
		/// </summary>
		private int partSum(int p_int)
		{
			int sum = 0;
			string myString = p_int.ToString();
			for (int i = 0; i < myString.Length; i++)
				sum += asInt(myString[i]);
			return sum;
		}

		/// <summary>
		/// Returns the multiple from the license string
		/// </summary>
		/// <param name="lic"></param>
		/// <returns></returns>
		internal int GetMultipleFromLicense(string lic)
		{
			// Unlike GetEditionFromLicense, non-digit characters make int.Parse throw here instead
			// of counting as 0.
			if (!System.Text.RegularExpressions.Regex.IsMatch(lic, @"[A-Z]+[-][0-9]+[-][A-Z,0-9]+[-][0-9]+"))
				throw new Exception("License string syntax error");
			string[] ss = lic.Split("-".ToCharArray());
			int arithmos1 = int.Parse(ss[1][0].ToString());
			int arithmos2 = int.Parse(ss[1][1].ToString());
			int arithmos3 = int.Parse(ss[1][2].ToString());
			int arithmos4 = int.Parse(ss[1][3].ToString());
			int arithmosy1 = partSum(arithmos1 + arithmos2 + arithmos3 + arithmos4);
			while (arithmosy1 > 9)
				arithmosy1 = partSum(arithmosy1);
			// Characters 7 and 8 of the third segment are read as hex, with all four digits of
			// segment two reduced to one digit. For "1234" and hex "1F": 1+2+3+4=10, reduced to 1,
			// and 31-1=30.
			string hexvalue = String.Format("{0}{1}", ss[2][6], ss[2][7]);
			int hexvalue10 = System.Convert.ToInt32(hexvalue, 16);
			return hexvalue10 - arithmosy1;
		}

		/// <summary>
		/// Gets the license from the registry and calidates it.
		/// </summary>
		/// <param name="keyName"></param>
		/// <param name="app"></param>
		/// <returns></returns>
		public static bool ValidateLicenseFromReg(string keyName, ApplicationName app)
		{
			TelvirixLicense license; string registeredTo;
			return ValidateLicenseFromReg(keyName, app, out license, out registeredTo);
		}

		/// <summary>
		/// Gets the license from the registry and calidates it.
		/// </summary>
		/// <param name="keyName"></param>
		/// <param name="license"></param>
		/// <param name="registeredTo"></param>
		/// <param name="app"></param>
		/// <returns></returns>
		public static bool ValidateLicenseFromReg(string keyName, ApplicationName app, out TelvirixLicense license, out string registeredTo)
		{
			string reg = string.Format("SOFTWARE\\TELVIRIX\\{0}\\{1}", keyName, app);

			license = new TelvirixLicense(LicenseFromReg(reg));

            // This never returns false. A failed check throws, with the native text as the
            // message.
            bool isReg = UnsafeLib.ValidateLicenseFromReg(reg, out registeredTo);
            if (!isReg) throw new Exception(registeredTo);
            return isReg;
		}

		/// <summary>
		/// Validates that a plugin is registered
		/// </summary>
		/// <param name="keyName"></param>
		/// <param name="appName"></param>
		/// <param name="pluginName"></param>
		/// <returns></returns>
		public static bool ValidatePlugin(string keyName, ApplicationName appName, string pluginName)
		{
			return UnsafeLib.ValidatePlugin(keyName, appName.ToString(), pluginName);
		}


		public override string ToString()
		{
			return License;
		}

		internal EditionType GetLicenseEdition()
		{
			return GetEditionFromLicense(License);
		}

		internal int GetLicenseMultiple()
		{
			return GetMultipleFromLicense(License);
		}

		internal int GetLicenseVersion()
		{
			return UnsafeLib.GetLicenseVersion(License);
		}

		internal LicStat ValidateLicense()
		{
			int luis = UnsafeLib.ValidateLicense(License);
			return (LicStat)luis;
		}

		internal bool ValidateLicenseFromReg(string reg, out string regTo)
		{
			return UnsafeLib.ValidateLicenseFromReg(reg, out regTo);
		}

		internal static string LicenseFromReg(string keyName)
		{
			try
			{
				// A missing key makes OpenSubKey return null, and the resulting exception is
				// turned into the text "Missing key". A missing value yields an empty string.
				// Either way the constructor still parses the result as a license.
				return Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName).GetValue("License", "").ToString();
			}
			catch
			{
				return "Missing key";
			}
		}



	}
}
