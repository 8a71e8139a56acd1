using System.Collections.Generic;

namespace TigerLoaderCoreUtils
{
    /// <summary>
    /// Holds the commands of a script.
    /// </summary>
    public class CommandManager
    {
        private List<Command> m_commands = new List<Command>();

        /// <summary>
        /// Command manager.
        /// </summary>
        /// <param name="commands">Command lines.</param>
        public CommandManager(List<string> commands)
        {
            foreach (string command in commands)
            {
                m_commands.Add(new Command(command));
            }
        }

        /// <summary>
        /// Commands in script order.
        /// </summary>
        public List<Command> Commands
        {
            get
            {
                return m_commands;
            }
        }
    }
}
