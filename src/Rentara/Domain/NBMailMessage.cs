/*
 * Builds and sends plain mail through SmtpClient. The full constructor turns a user list into
 * recipient addresses and creates a client for the given server. SendMessages then sends one
 * message to each recipient and one more to ExtraAddresses. SendMessage is a separate static
 * helper that sends a single message. After the parameterless constructor, ToList, From and
 * SmtpProvider must be set before SendMessages is called.
 */
using System;
using System.Net.Mail;
namespace Rentara.Domain
{
    [Serializable]
    public class NBMailMessage
    {

        public NBMailMessage()
        {
        }

        public NBMailMessage(NBUserList toList, string fromAddress, string subject, string body,string smtpServer)
        {
            this.ToList = new MailAddressCollection();
            foreach (NBUser user in toList)
            {
                // Users without an email address are skipped; each user's display name goes with
                // their address.
                if (string.IsNullOrEmpty(user.Email))
                {
                    continue;
                }
                this.ToList.Add(new MailAddress(user.Email, user.DisplayName));
            }
            this.From = new MailAddress(fromAddress);
            this.Subject = subject;
            this.Body = body;
            this.SmtpProvider = new SmtpClient(smtpServer);
        }
        public static void SendMessage(string toAddress, string fromAddress, string subject, string body, string smtpServer)
        {
            SmtpClient client = new SmtpClient(smtpServer);
            client.Send(new MailMessage(fromAddress,toAddress,subject,body));
        }
        /// <summary>
        /// Returns the number of messages sent; three recipients plus a non-empty ExtraAddresses
        /// give 4. A send that throws stops the loop, and the exception reaches the caller.
        /// </summary>
        public int SendMessages()
        {
            int cnt = 0;
            foreach (MailAddress mailAddress in ToList)
            {
                // Each recipient gets their own message, so no recipient sees the other addresses.
                MailMessage message = new MailMessage(this.From.Address, mailAddress.Address, Subject, Body);
                this.SmtpProvider.Send(message);
                cnt++;
            }
			if (ExtraAddresses.Length > 0)
			{
				// The whole ExtraAddresses string is passed as the recipient string of one
				// message, so every address in it shares that single message.
				MailMessage message = new MailMessage(this.From.Address, ExtraAddresses, Subject, Body);
				this.SmtpProvider.Send(message);
				cnt++;
			}
            return cnt;
        }

        private MailAddressCollection m_toList;
        
        public MailAddressCollection ToList
        {
            get { return m_toList; }
            set { m_toList = value; }
        }
        
		/// <summary>
		/// Starts as an empty string rather than null, so the length check in SendMessages works
		/// without any setup.
		/// </summary>
		string m_extraAddresses = "";

		public string ExtraAddresses
		{
			get { return m_extraAddresses;  }
			set { m_extraAddresses = value; }
		}
        
        private MailAddress m_from;

        public MailAddress From
        {
            get { return m_from; }
            set { m_from = value; }
        }
        
        private string m_subject;

        public string Subject
        {
            get { return m_subject; }
            set { m_subject = value; }
        }
        
        private string m_body;

        public string Body
        {
            get { return m_body; }
            set { m_body = value; }
        }
        
        private SmtpClient m_smtpProvider;

        public SmtpClient SmtpProvider
        {
            get { return m_smtpProvider; }
            set { m_smtpProvider = value; }
        }
        
    }
}
