/*
 * Decodes registration data given to the constructor into validity, expiry, type and level. The
 * low four bits of the level byte select the license type and, for demo and invoice types, a day
 * limit counted from the registration date. The high four bits become the NBLicenseLevel, and the
 * license stays valid only if that value is a defined enum member. CompareTo orders licenses field
 * by field, and Dispose resets the descriptive fields.
 */
using System;

namespace Rentara.Domain {
	public class NBLicense : IDisposable, IComparable {

		private DateTime m_regDate;

		private bool m_isValid = false;
		/// <summary>
		/// Starts expired and invalid; only the constructor's checks clear these.
		/// </summary>
		private bool m_expired = true;

		private string m_application = "NB";

		private byte m_version = 0;
		private byte m_subVersion = 0;

		private NBLicenseType m_type = NBLicenseType.Demo5Days;
		private NBLicenseLevel m_level = NBLicenseLevel.Freeware;

		private short m_extraPacks = 0;

		#region Properties
		public bool IsValid {
			get {
				return m_isValid;
			}
		}

		public bool Expired {
			get {
				return m_expired;
			}
		}

		public string Application {
			get {
				return m_application;
			}
		}

		public DateTime RegDate {
			get {
				return m_regDate;
			}
		}

		public byte Version {
			get {
				return m_version;
			}
		}

		public byte SubVersion {
			get {
				return m_subVersion;
			}
		}

		public NBLicenseType Type {
			get {
				return m_type;
			}
		}

		public NBLicenseLevel Level {
			get {
				return m_level;
			}
		}

		public short ExtraPacks {
			get {
				return m_extraPacks;
			}
		}

		#endregion

		#region Contructors

		public NBLicense() { }

		public NBLicense(string app, DateTime dt, byte version, byte subVersion, byte level, short extraPacks) {
			m_application = app;
			// Normalizes the application code to two characters: null or empty becomes "NB",
			// longer text is cut to two, and "X" becomes "X-".
			if(string.IsNullOrEmpty(m_application)) {
				m_application = "NB";
			}
			else if(m_application.Length > 2) { 
				m_application = m_application.Substring(0,2); 
			}
			else if(m_application.Length < 2) {
				m_application += "-";
			}

			m_regDate = dt;
			m_version = version;
			m_subVersion = subVersion;
			m_extraPacks = extraPacks;

			m_isValid = true;

			int MaxDays = -1;
			// Example: level 0x21 has low nibble 1, giving a 30-day demo, and high nibble 2 as the
			// level. Values 5 to 15 make the license invalid.
			switch(level & 0xf) {
				case 0:
					MaxDays = 5;
					m_type = NBLicenseType.Demo5Days;
					break;
				case 1:
					MaxDays = 30;
					m_type = NBLicenseType.Demo30Days;
					break;
				case 2:
					MaxDays = 5;
					m_type = NBLicenseType.Invoice5Days;
					break;
				case 3:
					MaxDays = 30;
					m_type = NBLicenseType.Invoice30Days;
					break;
				case 4:
					m_type = NBLicenseType.Registered;
					break;

				default:
					m_isValid = false;
					break;
			}

			if(m_isValid) {
				if(MaxDays > 0) {
					// The limit is inclusive: with no time part, a 5-day license registered on the
					// 1st stays unexpired through the 6th.
					if(DateTime.Now.Date <= dt.AddDays(MaxDays)) {
						m_expired = false;
					}
					else {
						m_expired = true;
						m_isValid = false;
					}
				}
				else {
					// Registered licenses have no day limit.
					m_expired = false;
				}
			}

			if(m_isValid) {
				try {
					// Enum.IsDefined rejects a high nibble that has no named NBLicenseLevel
					// member.
					m_level = (NBLicenseLevel)((level & 0xf0) >> 4);
					m_isValid = Enum.IsDefined(typeof(NBLicenseLevel), m_level);
				}
				catch {
					m_isValid = false;
				}
			}
		}
		#endregion

		/// <summary>
		/// Compares the current instance with another object of the same type and returns an integer that indicated whether the current
		/// instance precedes, follows, or occurs in the same position in the sort order as the other object.
		/// 
		/// Licences are determined equal if they share the same application, reg-date, version, subversion, type, and extra-packs.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public int CompareTo(object obj) {
			// Null or any object that is not an NBLicense sorts as if this license came first.
			int compareTo = -1;
			NBLicense lic = obj as NBLicense;
			if (lic != null)
			{
				compareTo = Application.CompareTo(lic.Application);
				if (compareTo == 0) { compareTo = RegDate.Date.CompareTo(lic.RegDate.Date); }
				// Byte and short differences always fit in an int, so these subtractions cannot
				// overflow.
				if (compareTo == 0) { compareTo = Version - lic.Version; }
				if (compareTo == 0) { compareTo = SubVersion - lic.SubVersion; }
				if (compareTo == 0) { compareTo = (int)Type - (int)lic.Type; }
				if (compareTo == 0) { compareTo = ExtraPacks - lic.ExtraPacks; }
			}
			return compareTo;
		}

		/// <summary>
		/// Validity, expiry, type and level are left unchanged.
		/// </summary>
		public void Dispose() {
			m_application = null;
			m_extraPacks = -1;
			m_regDate = DateTime.MinValue;
			m_subVersion = 0;
			m_version = 0;
		}
	}
}
