using System;
using System.Collections.Generic;
using System.IO;

namespace TigerLoaderCoreUtils
{
    /// <summary>
    /// Reads a script file into commands and plus code rules.
    /// </summary>
    public class ScriptParser
    {
        private List<string> m_commands = new List<string>();
        private List<string> m_plusCodeRules = new List<string>();

        /// <summary>
        /// Parses a script file. Blank lines and lines starting with '#' are skipped, lines starting
        /// with '+' are plus code rules and every other line is a command whose name must be supported.
        /// </summary>
        /// <param name="filePath">Script file path.</param>
        public void ParseScriptFile(string filePath)
        {
            string[] lines = File.ReadAllLines(filePath);

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();

                if (line.Equals(string.Empty) || line.StartsWith("#"))
                {
                    continue;
                }
                if (line.StartsWith("+"))
                {
                    m_plusCodeRules.Add(line);
                    continue;
                }

                string commandName = new Command(line).CommandName;
                if (!InfoManager.SupportedCommands.Exists(c => c.Equals(commandName, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new Exception("Unknown command " + commandName + " on line " + (i + 1) + " of " + filePath + ".");
                }
                m_commands.Add(line);
            }
        }

        /// <summary>
        /// Command lines in script order.
        /// </summary>
        public List<string> Commands
        {
            get
            {
                return m_commands;
            }
        }

        /// <summary>
        /// Plus code rule lines.
        /// </summary>
        public List<string> PlusCodeRules
        {
            get
            {
                return m_plusCodeRules;
            }
        }

        /// <summary>
        /// Does the script hold commands?
        /// </summary>
        public bool CommandsExist
        {
            get
            {
                return m_commands.Count > 0;
            }
        }

        /// <summary>
        /// Does the script hold plus code rules?
        /// </summary>
        public bool PlusCodeRulesExist
        {
            get
            {
                return m_plusCodeRules.Count > 0;
            }
        }
    }
}
