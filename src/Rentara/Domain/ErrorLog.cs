/*
 * Holds one logged error: the request URL, the user name, the time, and the exception's source,
 * message and stack trace, all as plain read/write properties. The parameterless constructor
 * leaves every field unset so the values can be filled in one by one. The exception constructor
 * copies them from a caught exception.
 */
using System;

namespace Rentara.Domain
{
    /// <summary>
    /// Summary description for ErrorLog.
    /// </summary>
    public class ErrorLog
    {
       
        /// <summary>
        /// Neither constructor sets this, so it stays 0 until assigned.
        /// </summary>
        private int m_errorId;

        public int ErrorId
        {
            get { return m_errorId; }
            set { m_errorId = value; }

        }
        
        private string m_url;

        public string Url
        {
            get { return m_url; }
            set { m_url = value; }
        }
        
        private string m_source;

        public string Source
        {
            get { return m_source; }
            set { m_source = value; }
        }
        
        private string m_message;

        public string Message
        {
            get { return m_message; }
            set { m_message = value; }
        }
        
        private string m_stackTrace;

        public string StackTrace
        {
            get { return m_stackTrace; }
            set { m_stackTrace = value; }
        }
        
        private string m_userName;

        public string UserName
        {
            get { return m_userName; }
            set { m_userName = value; }
        }
        
        private DateTime m_errorDate;

        public DateTime ErrorDate
        {
            get { return m_errorDate; }
            set { m_errorDate = value; }
        }
        public ErrorLog()
        {
        }
        public ErrorLog(Exception exception, string url, string userName)
        {
			m_url = url;
			// Only the given exception is read; its InnerException chain is not recorded.
			m_source = exception.Source;
			m_message = exception.Message;
			m_stackTrace = exception.StackTrace;
			m_userName = userName;
			// Local server time, not UTC.
			m_errorDate = DateTime.Now;
        }

    }
}
