using System;
using System.Collections.Generic;
using System.Linq;

namespace TigerLoaderCoreUtils
{
    /// <summary>
    /// One script command line: the command name and its arguments, separated by white space.
    /// </summary>
    public class Command
    {
        private string m_fullCommandLine;
        private string m_commandName;
        private List<string> m_arguments;

        /// <summary>
        /// Command.
        /// </summary>
        /// <param name="line">Command line, e.g. "Put ftp1 image.bin \\A\\image.bin".</param>
        public Command(string line)
        {
            m_fullCommandLine = line.Trim();
            List<string> words = m_fullCommandLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).ToList();
            m_commandName = words.Count > 0 ? words[0] : string.Empty;
            m_arguments = words.Skip(1).ToList();
        }

        /// <summary>
        /// The whole command line, trimmed.
        /// </summary>
        public string FullCommandLine
        {
            get
            {
                return m_fullCommandLine;
            }
        }

        /// <summary>
        /// Name of the command (first word).
        /// </summary>
        public string CommandName
        {
            get
            {
                return m_commandName;
            }
        }

        /// <summary>
        /// Arguments of the command (the other words).
        /// </summary>
        public List<string> Arguments
        {
            get
            {
                return m_arguments;
            }
        }
    }
}
