using System;
using System.Data;
using System.Data.Common;
using System.Text;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace PM.SalaryModule.Domain
{
    /// <summary>
    /// This Class holds all of the configuration settings for the TELVIRIX Environment
    /// </summary>
    public class TELVIRIXSettings
    {
        /// <summary>
        /// The ODBC provider; the connection string below uses the DSN form.
        /// </summary>
        private const string DOTNET_ODBC_PROVIDER = "System.Data.Odbc";
        private const string ONLINE_REGPATH = "HKEY_LOCAL_MACHINE\\SOFTWARE\\TELVIRIX\\PM";
        /// <summary>
        /// {0} is the key name id passed to the constructor.
        /// </summary>
        private const string UNIFIED_REGPATH = "HKEY_LOCAL_MACHINE\\SOFTWARE\\TELVIRIX\\{0}\\PM";

        private string m_keyNameID = "";
        private DbProviderFactory m_factory = null;
        private DbConnection m_connection = null;
        private string m_regPath = null;
        private bool m_useUnifiedDbAccess = false;

        protected string KeyNameID
        {
            get { return m_keyNameID; }
        }

        /// <summary>
        /// Returns the ADO.NET Provider Factory
        /// </summary>
        public DbProviderFactory Factory
        {
            get
            {
                // If internal factory is not set, we need to set it here.
                if (m_factory == null)
                {
                    // This throws if the provider is not registered, and the factory is cached
                    // only when the call succeeds.
                    m_factory = DbProviderFactories.GetFactory(DOTNET_ODBC_PROVIDER);
                }

                // Return the factory.
                return m_factory;
            }
        }

        /// <summary>
        /// Returns the ADO.NET Connection Object
        /// </summary>
        public DbConnection Connection
        {
            get
            {
                // If internal connection is not set, we need to set it here.
                if (m_connection == null)
                {
                    // Set the Connection.
                    m_connection = Factory.CreateConnection();

                    // The string is built once, on first access, so this instance never sees later
                    // registry changes. Missing values become empty strings. The connection is not
                    // opened here.
                    m_connection.ConnectionString =
                        String.Format("DSN={0};UID={1};PWD={2}",
                                        GetRegSetting("SERVER", ""),
                                        GetRegSetting("LOGIN", ""),
                                        GetRegSetting("PWD", "")
                                     );
                }

                return m_connection;
            }
        }

        protected string RegPath
        {
            get
            {
                // The path is resolved once. A null or empty key name id selects the fixed path
                // and turns unified access off; any other id is formatted into the unified path.
                if (m_regPath == null)
                {
                    if (String.IsNullOrEmpty(KeyNameID))
                    {
                        m_regPath = String.Format(ONLINE_REGPATH);
                        m_useUnifiedDbAccess = false;
                    }
                    else
                    {
                        m_regPath = String.Format(UNIFIED_REGPATH, KeyNameID);
                        m_useUnifiedDbAccess = true;
                    }
                }

                return m_regPath;
            }
        }

        /// <summary>
        /// This is only meaningful once RegPath has been read; until then it reports false.
        /// </summary>
        protected bool UseUnifiedDbAccess
        {
            get { return m_useUnifiedDbAccess; }
        }

        public TELVIRIXSettings(string keyNameID)
        {
            m_keyNameID = keyNameID;
        }

        /// <summary>
        /// Validates if the selected application is licensed.
        /// </summary>
        /// <returns>True if the application is licensed - otherwise false</returns>
        public bool ValidateLicense(DallaRio.ApplicationName applicationToCheck)
        {
            // Starts as false, so any failed step, including an exception from the license calls,
            // reports the application as unlicensed.
            bool isEnabled = false;

            try
            {
                string errorString;
                DallaRio.TelvirixLicense license;

                // Fetches the license - else create case. (Throws exceptions).
                bool licenseFetched = DallaRio.TelvirixLicense.ValidateLicenseFromReg(this.KeyNameID, applicationToCheck, out license, out errorString);

                if (licenseFetched)
                {
                    // Get the validation-result...
                    isEnabled = license.IsOk;

                    if (isEnabled)
                    {
                        // A valid license alone is not enough; the SalaryExport plugin check must
                        // also pass.
                        isEnabled = DallaRio.TelvirixLicense.ValidatePlugin(KeyNameID, applicationToCheck, "SalaryExport");

                    } // End if license is OK!
                } // End if License Fetched
            }
            catch
            {
                isEnabled = false;
            }

            return isEnabled;
        }


        /// <summary>
        /// Reading RegPath here sets the unified flag before GetRegString checks it. A missing
        /// value falls back to defaultValue, and the result is decoded if it is in protected form.
        /// </summary>
        private string GetRegSetting(string valueName, string defaultValue)
        {
            string indata = null;

            // Try local machine policy first:
            indata = GetRegString(RegPath, valueName);

            if (indata == null)
            {
                indata = defaultValue;
            }

            return Unprotect(indata);
        }

        private string GetRegString(string keyName, string valueName)
        {
            string outdata = null;
            try
            {
                // A missing key, a missing value or a non-string value leaves null, and read
                // errors are swallowed the same way.
                outdata = Registry.GetValue(keyName, valueName, null) as string;
            }
            catch
            {
            }

            // This fallback runs only in unified mode. For example, with id "A" the path has five
            // segments: HKEY_LOCAL_MACHINE, SOFTWARE, the third key, A and PM. The retry keeps the
            // first four and reads the same value name from the A key.
            if (outdata == null && m_useUnifiedDbAccess)
            {
                // If we can't access any information in the ...\Regkey-folder, we access the root-folder (\Regkey should then be removed).
                try
                {
                    string[] splittedKeyName = keyName.Split(new char[1] { '\\' });
                    // (If key-contains more than 3 parts, the last part must be "\Regkey", otherwise we don't have to check/remove it).
                    if (splittedKeyName != null && splittedKeyName.Length > 3)
                    {
                        keyName = string.Format("{0}\\{1}\\{2}\\{3}", splittedKeyName[0], splittedKeyName[1], splittedKeyName[2], splittedKeyName[3]);
                        outdata = Registry.GetValue(keyName, valueName, null) as string;
                    }
                }
                catch
                {
                }
            }

            return outdata;
        }

        /// <summary>
        /// The input is returned unchanged when it is not in the protected form or cannot be
        /// decrypted, so plain registry values pass through as they are.
        /// </summary>
        private string Unprotect(string indata)
        {
            string outdata = indata;

            // must have the form !x!entropy!data where x is the protection scope (L or U)
            Match m = Regex.Match(indata, "\\!(L|U)\\!([^\\!]+)\\!(.+)", RegexOptions.IgnoreCase);
            if (m.Success)
            {
                try
                {
                    DataProtectionScope scope = DataProtectionScope.CurrentUser;
                    // The pattern ignores case, so a lower-case l or u is upper-cased here before
                    // the scope is chosen.
                    switch (m.Groups[1].Value.ToUpper())
                    {
                        case "L":
                            scope = DataProtectionScope.LocalMachine;
                            break;
                        case "U":
                            scope = DataProtectionScope.CurrentUser;
                            break;
                    }

                    // Group 2 is the entropy and group 3 the ciphertext, both in Base64, and the
                    // plaintext is read as UTF-8. Decryption only succeeds under the same user or
                    // machine scope that protected the value.
                    outdata = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(m.Groups[3].Value), Convert.FromBase64String(m.Groups[2].Value), scope));
                }
                catch
                {
                }
            }

            return outdata;
        }
    }
}
