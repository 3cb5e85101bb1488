/*
 * Exposes project, user, invoice, customer and time-recording operations as a server module, and
 * only allows them once Initialize has passed a license check, a registry lookup, a plugin key
 * comparison and a user login. Initialize reads the connection settings from the site's registry
 * key, unprotecting values stored in DPAPI form, and hands them to a PMRepository. It also loads
 * the SMTP settings from the repository. Every data method then forwards to the repository, and
 * each one throws while isInitialized is false. SetProjects and SetUsers also turn failed results
 * into a text log and mail it as an attachment to the caller's email address.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using PM.EcoSyncModule.Repository;
using Microsoft.Win32;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using DallaRio;
using System.Net.Mail;

namespace PM.EcoSyncModule
{
  public class PMModule : IServerModule
  {
    /// <summary>
    /// Set to true only at the end of Initialize, after the license, plugin key and user checks
    /// have all passed; every public data method checks this flag.
    /// </summary>
    private bool isInitialized;
    private PMRepository repository;
    private IAGSCredentials credentials;

    // Email settings
    private string registryPath = "";
    /// <summary>
    /// Holds credentials.Site. It is part of both registry paths, and when it is non-empty
    /// GetRegString may also look one key level up.
    /// </summary>
    private string keyNameID = "";
    private string email = "";
    private string smtp = "";
    /// <summary>
    /// Stays at -1 unless a positive port comes from the repository; SendMail then keeps the
    /// SmtpClient default port.
    /// </summary>
    private int smtpPort = -1;
    private string sender = "";
    /// <summary>
    /// Set by ValidateLicense from the license edition and passed to repository.SetUsers; it stays
    /// -1 if the edition matches no case.
    /// </summary>
    private int maxNumberOfUsers = -1;

    public string ModuleName
    {
        get { return "Velvetix PM"; }
    }

    public Version VersionInfo {
      get { return new Version(1, 0, 0, 0); }
    }

    /// <summary>
    /// Initializes the module.
    /// </summary>
    /// <param name="credentials">Login credentials.</param>
    /// <returns>0 if everything went ok, otherwise a negative return value.</returns>
    public int Initialize(IAGSCredentials credentials)
    {
      // Return codes: 0 success, -1 empty site, -4 license invalid, -2 plugin key missing or
      // different, -3 user rejected by the repository.
      int rtnVal = 0;

      // Create a connection to the PM/EcoCS DB
      if (String.IsNullOrEmpty(credentials.Site))
      {
        rtnVal = -1;
        // Init is not done
      }
      else
      {

        // Set the "site", first in HKLM/SOFTWARE/
        keyNameID = credentials.Site;

        // Check the license
        if (!ValidateLicense(keyNameID))
        {
          // The registry is not read for connection settings when the license fails, so repository
          // stays null and the module stays uninitialized.
          rtnVal = -4;
        }
        else
        {
          // Check for "site" settings
          registryPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\TELVIRIX\" + keyNameID + @"\PM";

          // The 32-bit view under Wow6432Node is tried first; an empty SERVER value there switches
          // registryPath to the native SOFTWARE path, and all later GetRegSetting calls use that
          // path.
          string regServer = GetRegSetting("SERVER", "");
          if (String.IsNullOrEmpty(regServer))
          {
            // Look again in SOFTWARE/. Another "format"...
            registryPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\TELVIRIX\" + keyNameID + @"\PM";
            regServer = GetRegSetting("SERVER", "");
          }

          // LOGIN and PWD are read from whichever registryPath won the SERVER lookup, and each
          // passes through Unprotect, so it may hold plain or DPAPI-protected text.
          repository = new PMRepository(regServer, GetRegSetting("LOGIN", ""), GetRegSetting("PWD", ""));

          string validationKey = string.Empty;
          try
          {
            // The plugin license sits in a PLUGIN\EcoSync subkey below the chosen path; a missing
            // key or value leaves validationKey null or empty, which leads to -2.
            validationKey = Registry.GetValue(registryPath + @"\PLUGIN\EcoSync", "License", "") as string;        
          }
          catch { }

          // ... and if it is ok so continue
          if (!String.IsNullOrEmpty(validationKey) && String.Compare(validationKey, credentials.LicenseKey, true) == 0)
          {
            // Credentials are stored before the user check, so later calls use their Language
            // setting.
            this.credentials = credentials;
            if (!repository.ValidateUser(credentials.Username, credentials.Password))
            {
              // Access for this user is denied
              rtnVal = -3;
            }
            else
            {
              isInitialized = true;
            }
          }
          else
          {
            // Access for this user is denied
            rtnVal = -2;
          }
        }

      }

      // Store the e-mail
      this.email = credentials.Email;

      // Smtp settings
      if (isInitialized)
      {
        // SMTP settings come from the database, not the registry, and are read only after a
        // successful login because the repository has to be usable.
        smtp = repository.GetSettingValue("WSSMTPServer", "");
        smtpPort = repository.GetSettingValueAsInt("WSSMTPServerPort", -1);
        sender = repository.GetSettingValue("WSSenderEmail", "");
      }

      // The email field is assigned above whatever the outcome, but SendMail is reached only
      // through methods that require isInitialized.
      return rtnVal;
    }

    /// <summary>
    /// Builds the license with TelvirixLicense from the registry entry for keyNameID and sets
    /// maxNumberOfUsers from the edition. Any exception, or a false result, leaves the method
    /// returning false. Enterprise scales with license.Multiple: with Multiple 2 the limit is 40 +
    /// 10 * 2 = 60.
    /// </summary>
    private bool ValidateLicense(string keyNameID)
    {
      string reason = null;
      TelvirixLicense license = null;
      bool isLicenseOk = false;

      try
      {
        // Laddar och validerar license information från registret
        bool result = TelvirixLicense.ValidateLicenseFromReg(keyNameID, ApplicationName.PM, out license, out reason);

        if (result)
        {
          isLicenseOk = license.IsOk;
          if (isLicenseOk)
          {
            switch (license.Edition)
            {
              case EditionType.FREEWARE:
                maxNumberOfUsers = 0;
                break;
              case EditionType.LIGHT:
                maxNumberOfUsers = 10;
                break;
              case EditionType.STANDARD:
                maxNumberOfUsers = 20;
                break;
              case EditionType.ENTERPRISE:
                maxNumberOfUsers = 40 + (10 * license.Multiple);
                break;
            }
          }
        }
      }
      catch
      { }

      return isLicenseOk;
    }

    public IAGSProject[] GetProjects(IAGSGetProjectParam param)
    {
      if (isInitialized)
      {
        return repository.GetProjects(param, credentials.Language);
      }
      else
        throw new Exception("PM Module is not initialized.");
    }

    public IAGSResultUnit[] GetResultUnits()
    {
      if (isInitialized)
      {
        return repository.GetResultUnits(credentials.Language);
      }
      else
        throw new Exception("PM Module is not initialized.");
    }

    public IAGSCustomer[] GetCustomers()
    {
      if (isInitialized)
      {
        return repository.GetCustomers();
      }
      else
        throw new Exception("PM Module is not initialized.");
    }

    public IAGSPendingInvoice[] GetPendingInvoices(IAGSGetProjectParam param)
    {
      if (isInitialized)
      {
        return repository.GetPendingInvoices(param);
      }
      else
        throw new Exception("PM Module is not initialized.");
    }

    public IAGSInvoice GetInvoice(int invoiceId)
    {
      if (isInitialized)
      {
        return repository.GetInvoice(invoiceId);
      }
      else
        throw new Exception("PM Module is not initialized.");
    }

    /// <summary>
    /// Returns the repository results unchanged. The error log is mailed only when an email address
    /// is set and at least one result has a non-zero ErrorCode, and mail failures are swallowed so
    /// they never change the return value.
    /// </summary>
    public ISetProjectResult[] SetProjects(IProject[] projects)
    {
      if (isInitialized)
      {
        ISetProjectResult[] res = repository.SetProjects(projects);

        bool hasEmail = !string.IsNullOrEmpty(email);

        if (hasEmail)
        {
          string errorLog = BuildErrorMessage(res);
          if (!string.IsNullOrEmpty(errorLog))
          {
            try
            {
              SendMail("Velvetix PM - Web service error log: SetProjects()", errorLog);
            }
            catch { }
          }
        }

        return res;
      }
      else
        throw new Exception("PM Module is not initialized.");
    }

    public IProject[] GetProjects(IGetProjectsCriteria criteria)
    {
      if (isInitialized)
      {
        return repository.GetProjects(criteria, credentials.Language);
      }
      else
        throw new Exception("PM Module is not initialized.");
    }

    /// <summary>
    /// Works like SetProjects, but passes maxNumberOfUsers so the repository can apply the
    /// edition's user limit.
    /// </summary>
    public ISetUserResult[] SetUsers(IAGSUser[] users)
    {
      if (isInitialized)
      {
        ISetUserResult[] res = repository.SetUsers(users, maxNumberOfUsers);

        bool hasEmail = !string.IsNullOrEmpty(email);

        if (hasEmail)
        {
          string errorLog = BuildErrorMessage(res);
          if (!string.IsNullOrEmpty(errorLog))
          {
            try
            {
              SendMail("Velvetix PM - Web service error log: SetUsers()", errorLog);
            }
            catch { }
          }
        }

        return res;
      }
      else
        throw new Exception("PM Module is not initialized.");
    }

    public ITimeRecording[] GetTimeRecordings(IAGSGetTimeRecordingsCriteria criteria)
    {
      if (isInitialized)
      {
        return repository.GetTimeRecordings(criteria, credentials.Language);
      }
      else
        throw new Exception("PM Module is not initialized.");
    }

    public IResult SetLockDate(DateTime lockDate)
    {
      if (isInitialized)
      {
        return repository.SetLockDate(lockDate);
      }
      else
        throw new Exception("PM Module is not initialized.");
    }

    public void SyncCustomers(IAGSCustomer[] customers)
    {
      if (isInitialized)
      {
        repository.SyncCustomers(customers);
      }
      else
        throw new Exception("PM Module is not initialized.");
    }

    public bool SetExportedInvoiceNo(int invoiceId, int exportedInvoiceNo)
    {
      if (isInitialized)
      {
        return repository.SetExportedInvoiceNo(invoiceId, exportedInvoiceNo);
      }
      else
        throw new Exception("PM Module is not initialized.");
    }

    public string[] SyncVouchers(IAGSVoucher[] vouchers)
    {
      if (isInitialized)
      {
        return repository.SyncVouchers(vouchers);
      }
      else
        throw new Exception("PM Module is not initialized.");
    }

    #region E-mail

    /// <summary>
    /// Writes one block per result whose ErrorCode is non-zero; an empty ProjectID is shown as
    /// "Missing", and Property and Data lines appear only when Property is set. It returns an empty
    /// string when every result succeeded, and the caller uses that to skip sending.
    /// </summary>
    private string BuildErrorMessage(ISetProjectResult[] setProjectResult)
    {
      StringBuilder builder = new StringBuilder();

      foreach (ISetProjectResult pr in setProjectResult)
      {
        if (pr.ErrorCode != 0)
        {
          string projectId = "Missing";
          if (!string.IsNullOrEmpty(pr.ProjectID))
          {
            projectId = pr.ProjectID;
          }

          builder.AppendLine(string.Format("ProjectID: {0}", projectId));
          builder.AppendLine(string.Format("\tErrorCode: {0}", pr.ErrorCode));
          builder.AppendLine(string.Format("\tDescription: {0}", pr.Description));

          if (!string.IsNullOrEmpty(pr.Property))
          {
            builder.AppendLine(string.Format("\tProperty: {0}", pr.Property));
            builder.AppendLine(string.Format("\tData: {0}", pr.Data));
          }

          builder.AppendLine("--------------------");
          builder.AppendLine();
        }
      }

      return builder.ToString();
    }

    /// <summary>
    /// Same layout as the project overload, keyed by EmployeeNo instead of ProjectID.
    /// </summary>
    private string BuildErrorMessage(ISetUserResult[] setUserResult)
    {
      StringBuilder builder = new StringBuilder();

      foreach (ISetUserResult pr in setUserResult)
      {
        if (pr.ErrorCode != 0)
        {
          string empNo = "Missing";
          if (!string.IsNullOrEmpty(pr.EmployeeNo))
          {
            empNo = pr.EmployeeNo;
          }

          builder.AppendLine(string.Format("EmployeeNo: {0}", empNo));
          builder.AppendLine(string.Format("\tErrorCode: {0}", pr.ErrorCode));
          builder.AppendLine(string.Format("\tDescription: {0}", pr.Description));

          if (!string.IsNullOrEmpty(pr.Property))
          {
            builder.AppendLine(string.Format("\tProperty: {0}", pr.Property));
            builder.AppendLine(string.Format("\tData: {0}", pr.Data));
          }

          builder.AppendLine("--------------------");
          builder.AppendLine();
        }
      }

      return builder.ToString();
    }

    /// <summary>
    /// Returns -1 without sending when there is no recipient or SMTP host. Otherwise the log goes
    /// in as a text attachment and the mail body is only a pointer to it. Exceptions from building
    /// or sending the message reach the caller.
    /// </summary>
    private int SendMail(string subject, string messageBody)
    {
      if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(smtp))
      {
        return -1;
      }

      using (MemoryStream ms = new MemoryStream())
      {
        using (StreamWriter writer = new StreamWriter(ms))
        {
          writer.Write(messageBody);
          writer.Flush();

          ms.Flush();
          // Rewinds the stream after writing so the Attachment reads the log from its start rather
          // than from the end.
          ms.Position = 0;

          using (SmtpClient client = new SmtpClient())
          using (MailMessage message = new MailMessage())
          {
            client.Host = smtp;
            if (smtpPort > 0)
            {
              client.Port = smtpPort;
            }

            message.From = new MailAddress(sender);
            message.To.Add(email);
            message.Subject = subject;
            message.Body = "See attached log file";
            // The timestamp format gives a twelve-digit year-to-minute suffix, so two sends within
            // the same minute produce the same file name.
            message.Attachments.Add(new Attachment(ms, string.Format("errorlog_{0}.txt", DateTime.Now.ToString("yyyyMMddHHmm"))));
            message.IsBodyHtml = false;

            client.Send(message);
          }
        }
      }

      return 0;
    }

    #endregion E-mail

    #region Registry Lookup

    /// <summary>
    /// A value that is found in neither the key nor its parent becomes defaultValue, and that
    /// default still passes through Unprotect. Unprotect returns an empty default unchanged because
    /// the pattern cannot match it.
    /// </summary>
    protected string GetRegSetting(string valueName, string defaultValue)
    {
      string regValue = null;

      regValue = GetRegString(registryPath, valueName);

      if (regValue == null) {
        regValue = defaultValue;
      }

      return Unprotect(regValue);
    }

    private string GetRegString(string keyName, string valueName)
    {
      string path = null;

      try
      {
        path = Registry.GetValue(keyName, valueName, null) as string;
      }
      catch { }

      // Fallback when the value is missing: for example, a key ending in site\PM is retried as the
      // key ending in site. This applies only when the path has more than three
      // backslash-separated segments.
      if (path == null && !String.IsNullOrEmpty(keyNameID))
      {
        // Not found - Try lookup "site" between path and setting
        try
        {
          // Split path
          string[] v = keyName.Split(new char[] { '\\' });
          if (v != null && v.Length > 3)
          {
            // 'path' minus last element
            keyName = keyName.Substring(0, keyName.LastIndexOf('\\'));

            path = Registry.GetValue(keyName, valueName, null) as string;
          }
        }
        catch { }
      }

      return path;
    }

    /// <summary>
    /// Text in the form !L!salt!data or !U!salt!data, matched case-insensitively, is decoded with
    /// DPAPI. The base64 salt is the optional entropy, and L or U picks the machine or user scope.
    /// Any text that does not match, or that fails to decode, is returned unchanged.
    /// </summary>
    private string Unprotect(string indata)
    {
      string result = indata;

      //  !L!<Salt>!<Encrypted data>
      Match theMatch = Regex.Match(indata, "\\!(L|U)\\!([^\\!]+)\\!(.+)",
                        RegexOptions.IgnoreCase);
      if (theMatch.Success)
      {
        try
        {
          DataProtectionScope whatscope = DataProtectionScope.CurrentUser;

          switch (theMatch.Groups[1].Value.ToUpper())
          {
            case "L":
              whatscope = DataProtectionScope.LocalMachine;
              break;
            case "U":
              whatscope = DataProtectionScope.CurrentUser;
              break;
          }

          result = Encoding.UTF8.GetString(ProtectedData.Unprotect(
            Convert.FromBase64String(theMatch.Groups[3].Value),
            Convert.FromBase64String(theMatch.Groups[2].Value),
            whatscope));

        }
        catch { }
      }
      return result;
    }

    #endregion

  }
}
