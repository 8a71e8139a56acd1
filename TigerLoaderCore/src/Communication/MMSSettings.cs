/*
 * Holds a server name, IP, password and timeout as an ICommunicationSettings object, with each
 * value exposed through a plain read/write property that stores whatever it is given, unchecked.
 */
namespace TigerLoaderCore.Communication
{
    class MMSSettings : ICommunicationSettings
    {
        /// <summary>
        /// Until set, the timeout reads as zero and the three strings read as empty rather than
        /// null.
        /// </summary>
        private int m_timeout;
        private string m_serverName = string.Empty;
        private string m_ip = string.Empty;
        private string m_password = string.Empty;


        public MMSSettings() { }


        public string ServerName
        {
            get { return m_serverName; }
            set { m_serverName = value; }
        }

        public string IP
        {
            get { return m_ip; }
            set { m_ip = value; }
        }

        public string Password
        {
            get { return m_password; }
            set { m_password = value; }
        }

        public int Timeout
        {
            get { return m_timeout; }
            set { m_timeout = value; }
        }

    }
}
