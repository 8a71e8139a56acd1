// Stand-in for the MMS client library and the unit's MMS server (neither is available): data points
// live in one in-memory store per unit IP, shared by every connection in the process.
using System.Collections.Generic;
using System.Net;

namespace MMSUtils
{
    /// <summary>
    /// A connection to the unit's MMS server.
    /// </summary>
    public class MMSConnection
    {
        private static readonly Dictionary<string, Dictionary<string, string>> s_units = new Dictionary<string, Dictionary<string, string>>();
        private readonly string m_serverName;
        private readonly string m_ip;
        private bool m_connected;

        public MMSConnection(string serverName, string ip, string password, int timeout)
        {
            m_serverName = serverName;
            m_ip = ip;
        }

        /// <summary>
        /// Connect only checks that the IP string parses and opens no network connection, unlike an
        /// MMS client, which reaches the server; the password and timeout given to the constructor
        /// are never used.
        /// </summary>
        public bool Connect(ref string message)
        {
            IPAddress address;
            m_connected = IPAddress.TryParse(m_ip, out address);
            message += m_connected ? "Connected to " + m_serverName + " at " + m_ip + ".\n" : "Invalid IP address " + m_ip + ".\n";
            return m_connected;
        }

        public bool Disconnect(ref string message)
        {
            m_connected = false;
            message += "Disconnected from " + m_ip + ".\n";
            return true;
        }

        public bool Read(string logicalDevice, string variableName, ref string value, ref string message)
        {
            Dictionary<string, string> points = Unit(ref message);
            string name = logicalDevice + "/" + variableName;
            if (points == null || !points.TryGetValue(name, out value))
            {
                message += "Data point " + name + " not available.\n";
                return false;
            }
            message += "Read " + name + ": " + value + "\n";
            return true;
        }

        public bool Write(string logicalDevice, string variableName, string data, ref string message)
        {
            Dictionary<string, string> points = Unit(ref message);
            if (points == null)
            {
                return false;
            }
            points[logicalDevice + "/" + variableName] = data;
            message += "Wrote " + logicalDevice + "/" + variableName + ": " + data + "\n";
            return true;
        }

        private Dictionary<string, string> Unit(ref string message)
        {
            if (!m_connected)
            {
                message += "Not connected.\n";
                return null;
            }
            lock (s_units)
            {
                if (!s_units.ContainsKey(m_ip))
                {
                    s_units[m_ip] = new Dictionary<string, string>();
                }
                return s_units[m_ip];
            }
        }
    }
}
