#pragma warning disable 1591

namespace Resources {
    
    
    /// <summary>
    ///   A class representing localized strings. Use: <see cref="Get"/>.
    ///   Calls using a default value wiil, however, store the default value fo the resource if it is missing (which can be upated in the resource editor as needed).
    ///   Syntax for the value of resources is described in http://msdn.microsoft.com/en-us/library/system.string.format.aspx .
    /// </summary>
    public sealed class AccountSetup {
        
        /// <summary>
        ///   Gets the localized string identified by <c>resourceName</c>.
        ///   Syntax for the value of resources is described in http://msdn.microsoft.com/en-us/library/system.string.format.aspx .
        /// </summary>
        /// <param name="resourceName">Name of the resource.</param>
        /// <returns>Resource value or a default string if the resource could not be found</returns>
        public static string Get(string resourceName) {
            var value = global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", resourceName) as string;
            return value ?? string.Format("[AccountSetup.{0}]", resourceName);
        }
        
        /// <summary>
        ///   Gets the localized string identified by <c>resourceName</c>.
        ///   If the resource does not exist, it will be stored with this default <c>defaultValue</c>.
        ///   Syntax for the value of resources is described in http://msdn.microsoft.com/en-us/library/system.string.format.aspx .
        /// </summary>
        /// <param name="resourceName">Name of the resource.</param>
        /// <param name="defaultValue">Default Value to apply when the resource is missing.</param>
        /// <returns>Resource value or a default string if the resource could not be found</returns>
        /// <remarks>Changing this default value in the code will have no effect; you should update the default via the resoruce editor or by manually setting a new value.</remarks>
        public static string Get(string resourceName, string defaultValue) {
            var value = global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", resourceName) as string;
            if (value == null && !string.IsNullOrEmpty(defaultValue)) {
                Rentara.Repository.NBResourceRepository.Current.SetResource("AccountSetup", resourceName, "", defaultValue);
                value = defaultValue;
            }
            return value ?? string.Format("[AccountSetup.{0}]", resourceName);
        }
        
        public static object alertAccountEMail {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "alertAccountEMail");
            }
        }
        
        public static object alertAccountName {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "alertAccountName");
            }
        }
        
        public static object alertMailServer {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "alertMailServer");
            }
        }
        
        public static object AlertRecipients {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "AlertRecipients");
            }
        }
        
        public static object Alerts {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "Alerts");
            }
        }
        
        public static object alertSMTPServer {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "alertSMTPServer");
            }
        }
        
        public static object AutoReplyAction {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "AutoReplyAction");
            }
        }
        
        public static object AutoReplyActionLeaveInInbox {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "AutoReplyActionLeaveInInbox");
            }
        }
        
        public static object AutoReplyActionSendAndDelete {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "AutoReplyActionSendAndDelete");
            }
        }
        
        public static object AutoReplyActionSendAndLeaveInInbox {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "AutoReplyActionSendAndLeaveInInbox");
            }
        }
        
        public static object AutoReplyHandling {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "AutoReplyHandling");
            }
        }
        
        public static object AvailableSupportGroups {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "AvailableSupportGroups");
            }
        }
        
        public static object cbxIsDefaultResource1 {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "cbxIsDefaultResource1");
            }
        }
        
        public static object cbxStrictSertResource1 {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "cbxStrictSertResource1");
            }
        }
        
        public static object ddlSSLOptions1 {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "ddlSSLOptions1");
            }
        }
        
        public static object ddlSSLOptions2 {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "ddlSSLOptions2");
            }
        }
        
        public static object ddlSSLOptions3 {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "ddlSSLOptions3");
            }
        }
        
        public static object ddlSSLOptions4 {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "ddlSSLOptions4");
            }
        }
        
        public static object EditAutoReply {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "EditAutoReply");
            }
        }
        
        public static object EditLockedTicketAutoReply {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "EditLockedTicketAutoReply");
            }
        }
        
        public static object lblAccountNameResource1 {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "lblAccountNameResource1");
            }
        }
        
        public static object lblEMailAddressResource1 {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "lblEMailAddressResource1");
            }
        }
        
        public static object lblMailCertResource1 {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "lblMailCertResource1");
            }
        }
        
        public static object lblMailPasswordResource1 {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "lblMailPasswordResource1");
            }
        }
        
        public static object lblMailServerResource1 {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "lblMailServerResource1");
            }
        }
        
        public static object lblMailSSLResource1 {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "lblMailSSLResource1");
            }
        }
        
        public static object lblMailUserResource1 {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "lblMailUserResource1");
            }
        }
        
        public static object lblProtocolResource1 {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "lblProtocolResource1");
            }
        }
        
        public static object lblReplyAddressResource1 {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "lblReplyAddressResource1");
            }
        }
        
        public static object lblSMTPPasswordResource1 {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "lblSMTPPasswordResource1");
            }
        }
        
        public static object lblSMTPServerResource1 {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "lblSMTPServerResource1");
            }
        }
        
        public static object lblSMTPSSLResource1 {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "lblSMTPSSLResource1");
            }
        }
        
        public static object lblSMTPUserResource1 {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "lblSMTPUserResource1");
            }
        }
        
        public static object lblTitleReceiveResource1 {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "lblTitleReceiveResource1");
            }
        }
        
        public static object lblTitleSendResource1 {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "lblTitleSendResource1");
            }
        }
        
        public static object mailDeleteOnServer {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "mailDeleteOnServer");
            }
        }
        
        public static object mailProtocolIMAP {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "mailProtocolIMAP");
            }
        }
        
        public static object mailProtocolPOP3 {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "mailProtocolPOP3");
            }
        }
        
        public static object MailToLockedTicketAction {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "MailToLockedTicketAction");
            }
        }
        
        public static object MailToLockedTicketAutoReply {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "MailToLockedTicketAutoReply");
            }
        }
        
        public static object MailToLockedTicketAutoReplyLeaveInInbox {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "MailToLockedTicketAutoReplyLeaveInInbox");
            }
        }
        
        public static object MailToLockedTicketHandling {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "MailToLockedTicketHandling");
            }
        }
        
        public static object MailToLockedTicketLeaveInInbox {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "MailToLockedTicketLeaveInInbox");
            }
        }
        
        public static object NewAccountTitle {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "NewAccountTitle");
            }
        }
        
        public static object Notifications {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "Notifications");
            }
        }
        
        public static object SelectedSupportGroups {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "SelectedSupportGroups");
            }
        }
        
        public static object SendAlerts {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "SendAlerts");
            }
        }
        
        public static object serverPort {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "serverPort");
            }
        }
        
        public static object weDefaultPort {
            get {
                return global::System.Web.HttpContext.GetGlobalResourceObject("AccountSetup", "weDefaultPort");
            }
        }
    }
}

#pragma warning restore 1591
