/*
 * Holds the address, user name and password that FTPProvider.Open reads to build its
 * FTPConnection; each property simply stores and returns its backing field with no checks.
 */
namespace TigerLoaderCore.Communication
{
    /// <summary>
    /// FTP communication settings.
    /// </summary>
    internal class FTPSettings : ICommunicationSettings
    {
        /// <summary>
        /// Fields start as empty strings, so a property read before it is set returns "" rather
        /// than null.
        /// </summary>
        private string m_IP = string.Empty;
        private string m_UserName = string.Empty;
        private string m_Password = string.Empty;
        
        /// <summary>
        /// FTP communication settings.
        /// </summary>
        public FTPSettings() : base() {}
        
        /// <summary>
        /// IP address.
        /// </summary>
        public string IP
        {
            get
            {
                return m_IP;
            }
            // No trimming or format check is done; the value reaches FTPConnection as given when
            // Open is next called.
            set
            {
                m_IP = value;
            }
        }
        
        /// <summary>
        /// User name.
        /// </summary>
        public string UserName
        {
            get
            {
                return m_UserName;
            }
            set
            {
                m_UserName = value;
            }
        }
        
        /// <summary>
        /// Password.
        /// </summary>
        public string Password
        {
            get
            {
                return m_Password;
            }
            set
            {
                m_Password = value;
            }
        }
    }
}
