/*
 * Holds a data provider's host, factory name and connection string, and can keep the string
 * encrypted with Windows DPAPI. Encode replaces the plain string with "!tag!entropy!cipher". The
 * tag L or U selects the machine or user scope, and the entropy is a fresh random 32-byte value.
 * Reading ConnectionString later recognizes that form, decrypts it once under a lock and keeps the
 * plain text in place of the encoded one.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace Rentara.Domain {
	[Serializable]
	public class NBConnection {
		private string m_host = "";
		private string m_factory = "System.Data.OleDb";
		private string m_connectionString = "";

		/// <summary>
		/// Set once a non-empty string has been examined, so decryption is tried at most once.
		/// Encode also sets it, so after Encode the getter returns the encoded form.
		/// </summary>
		private bool m_checkedEncryption = false;
		private object enc_lock = new object();

		public NBConnection() { }

		[XmlAttribute]
		public string Host {
			get {
				return m_host;
			}
			set {
				m_host = value;
			}
		}

		[XmlAttribute]
		public string Factory {
			get {
				return m_factory;
			}
			set {
				m_factory = value;
			}
		}

		[XmlAttribute]
		public string ConnectionString {
			get {
				lock (enc_lock) {
					if (!string.IsNullOrEmpty(m_connectionString)) {
						if (!m_checkedEncryption) {
							// Groups: 1 is the scope letter, 2 is the base64 entropy up to the
							// next '!', and 3 is the base64 cipher text.
							Match m = Regex.Match(m_connectionString, @"\!(L|U)\!([^\!]+)\!(.+)", RegexOptions.IgnoreCase);
							if (m.Success) {
								try {
									DataProtectionScope scope = DataProtectionScope.CurrentUser;
									switch (m.Groups[1].Value.ToUpper()) {
										case "L":
											scope = DataProtectionScope.LocalMachine;
											break;
										case "U":
											scope = DataProtectionScope.CurrentUser;
											break;
									}
									// If base64 decoding or unprotecting throws, the empty catch
									// leaves the encoded string as it was.
									m_connectionString = UnicodeEncoding.UTF8.GetString(ProtectedData.Unprotect(
									Convert.FromBase64String(m.Groups[3].Value), Convert.FromBase64String(m.Groups[2].Value), scope));
								}
								catch {
								}

							}
						}
						m_checkedEncryption = true;
					}
				}
				return m_connectionString;
			}
			set {
				m_connectionString = value;
			}
		}

		public void Encode(DataProtectionScope scope) {
			byte[] nonce = new byte[32];
			RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
			// Entropy bytes are random and never zero.
			rng.GetNonZeroBytes(nonce);
			string tag = "U";
			switch (scope) {
				case DataProtectionScope.CurrentUser:
					tag = "U";
					break;
				case DataProtectionScope.LocalMachine:
					tag = "L";
					break;
			}
			m_checkedEncryption = true;
			m_connectionString = string.Format("!{0}!{1}!{2}", tag, Convert.ToBase64String(nonce), Convert.ToBase64String(ProtectedData.Protect(
			UnicodeEncoding.UTF8.GetBytes(m_connectionString), nonce, scope)));
		}
	}
}
