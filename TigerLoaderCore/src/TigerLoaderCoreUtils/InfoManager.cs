using System.Collections.Generic;

namespace TigerLoaderCoreUtils
{
    /// <summary>
    /// Knows the commands a script may use.
    /// </summary>
    public static class InfoManager
    {
        private static List<string> m_supportedCommands = new List<string>();

        /// <summary>
        /// Adds a supported command; a name is kept once.
        /// </summary>
        /// <param name="command">Command name.</param>
        public static void AddSupportedCommand(string command)
        {
            if (!m_supportedCommands.Contains(command))
            {
                m_supportedCommands.Add(command);
            }
        }

        /// <summary>
        /// Supported command names.
        /// </summary>
        public static List<string> SupportedCommands
        {
            get
            {
                return m_supportedCommands;
            }
        }
    }
}
