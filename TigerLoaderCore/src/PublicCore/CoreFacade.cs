/*
 * Turns command strings and script files into reflective calls on one MainCore.Core instance. The
 * core's public methods, minus the last four that reflection returns, form the command vocabulary.
 * A command is matched to one of them by case-insensitive name and argument count, then invoked by
 * name, and its bool return becomes "OK" or "FAILED". Progress goes out in two steps: ReportStatus
 * sends the opening of a status line before the work, and UpdateStatus sends the result word after
 * it. Every step is also recorded in EventStorage, which GetReport and GetLastEvent read back. A
 * script run parses the file, validates every command before executing any, tracks "n/total"
 * progress, and once execution starts closes all core communications whether it succeeds or fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TigerLoaderCore.EventCore;
using TigerLoaderCoreUtils;

namespace TigerLoaderCore.PublicCore
{
    /// <summary>
    /// Receives the opening text of a status line, such as "Set order number: &lt;value&gt; ... ",
    /// sent before the work starts; the matching result arrives later through
    /// UpdateStatusMessageDelegate.
    /// </summary>
    public delegate void ReportStatusMessageDelegate(String message);
    /// <summary>
    /// Receives the text that completes the last reported line; every call in the code shown passes
    /// either "OK" or "FAILED".
    /// </summary>
    public delegate void UpdateStatusMessageDelegate(String message);

    /// <summary>
    /// Public contract for driving the loader, implemented by CoreFacade. Callers subscribe to the
    /// two events to follow progress as it happens and read the accumulated log through GetReport
    /// and GetLastEvent.
    /// </summary>
    public interface ILoaderCore
    {
        /// <summary>
        /// Send script command to  SM unit.
        /// </summary>
        /// <param name="command">Command string.</param>
        /// <returns>If Command send to SM unit was successful True, else False.</returns>
        bool ExecuteCommand(string command);


        /// <summary>
        /// Send script file to SM unit.
        /// </summary>
        /// <param name="filePath">Script file path.</param>
        /// <returns>If Script send to SM unit was successful True, else False.</returns>
        bool ExecuteScript(string filePath);

        /// <summary>
        /// Set product info
        /// </summary>
        /// <param name="prodinfo">Product Info value to set.</param>
        /// <returns>If Product Info value set was successful True, else False.</returns>
        bool SetProdInfo(string prodinfo);

        /// <summary>
        /// Set IP.
        /// </summary>
        /// <param name="ip">IP address to set.</param>
        /// <returns>If IP value set was successful True, else False</returns>
        bool SetIP(string ip);

        /// <summary>
        /// Set Eeprom
        /// </summary>
        /// <param name="eeprom">Eeprom value to set.</param>
        /// <returns>If Eeprom value set was successful True, else False</returns>
        bool SetEeprom(string eeprom);


        /// <summary>
        /// Set plus code.
        /// </summary>
        /// <param name="plusCode">Plus code value to set</param>
        /// <returns>If Plus code value set was successful True, else False</returns>
        bool SetPlusCode(string plusCode);


        /// <summary>
        /// Set order number
        /// </summary>
        /// <param name="ordNum">Order number value to set.</param>
        /// <returns>If order number set was successful True, else False</returns>
        bool SetOrdNum(string ordNum);


        /// <summary>
        /// Set silent mode on or off.
        /// </summary>
        /// <returns>If Silent mode was successfully set True, else False.</returns>
        bool SetSilent();

        /// <summary>
        /// Clear report.
        /// </summary>
        void ClearReport();


        /// <summary>
        /// Get script execution report.
        /// </summary>
        /// <returns>Report as string.</returns>
        string GetReport();
        
        /// <summary>
        /// Get script execution status.
        /// </summary>
        /// <returns>Status as x/y.</returns>
        string GetScriptExecutionStatus();

        /// <summary>
        /// Get supported commands.
        /// </summary>
        /// <returns>Supported commands list.</returns>
        List<string> GetSupportedCommands();
        
        /// <summary>
        /// Get latest event.
        /// </summary>
        /// <returns>Latest event as string.</returns>
        string GetLastEvent();



        /// <summary>
        /// Report execution status event.
        /// </summary>
        event ReportStatusMessageDelegate ReportStatusMessageEvent;

        /// <summary>
        /// Update execution status event.
        /// </summary>
        event UpdateStatusMessageDelegate UpdateStatusMessageEvent;
    }


    /// <summary>
    /// TigerLoader facade, which implements ILoaderCore interface.
    /// </summary>
    public class CoreFacade : ILoaderCore
    {
        /// <summary>
        /// Result words sent through UpdateStatus and appended to the status text in the logged
        /// Info event, e.g. "Set eeprom: &lt;value&gt; ... FAILED".
        /// </summary>
        private const String m_okResultText = "OK";
        private const String m_failedResultText = "FAILED";


        /// <summary>
        /// Backing delegates for the two public events; each stays null until a handler subscribes,
        /// which ReportStatus and UpdateStatus check before invoking.
        /// </summary>
        private ReportStatusMessageDelegate m_reportStatusEvent;
        private UpdateStatusMessageDelegate m_updateStatusEvent;
        /// <summary>
        /// Progress of the running script as "current/total", e.g. "2/5". RunScript writes it and
        /// ExecuteCommand(Command) puts it at the start of each status line. It keeps its last
        /// value after a run, so a later single command is prefixed with the old progress.
        /// </summary>
        private string m_executionStatus = string.Empty;


        /// <summary>
        /// Command vocabulary: the public methods of m_core, captured once in the constructor.
        /// Validation and execution both search this array by case-insensitive name, and
        /// GetSupportedCommands lists its names.
        /// </summary>
        private MethodInfo[] m_methods;

        /// <summary>
        /// The single object that every command, script step and setter acts on. RunScript and
        /// ExecuteCommand(string) call its CloseAll when they finish.
        /// </summary>
        private MainCore.Core m_core;


        /// <summary>
        /// Parser for the current script run. When null, ExecuteScript parses the file itself; when
        /// not null, a parser was injected.
        /// </summary>
        private ScriptParser m_SP;

        /// <summary>
        /// Holds the parsed command list. ParseScriptFile builds it, or it is injected; nothing
        /// shown clears it after a run.
        /// </summary>
        private CommandManager m_commandManager;


        /// <summary>
        /// When true, command text is left out of the status lines of ExecuteCommand(Command) and
        /// ValidateCommand(string). Only SetSilent writes it, and only ever sets it to true.
        /// </summary>
        private bool m_silentMode;


        /// <summary>
        /// Builds the core, takes a snapshot of its methods and registers their names as supported
        /// commands. No handler can be attached yet, so the status reports raised during
        /// construction reach no subscriber and are recorded only in the event store.
        /// </summary>
        public CoreFacade()
        {
            m_core = new MainCore.Core();

            // GetMethods returns the public methods, inherited ones included. The copy below keeps
            // all but the last four entries, in the order reflection returns them.
            MethodInfo[] methodlist = m_core.GetType().GetMethods();

            m_methods = new MethodInfo[methodlist.Length - 4];
            for (int i = 0; i < methodlist.Length - 4; i++)
            {
                m_methods[i] = methodlist[i];
            }

            // Runs after m_methods is filled, because it reads the names through
            // GetSupportedCommands.
            InitializeSupportedCommands();
        }

        /// <summary>
        /// Passes each command name to InfoManager. Any failure is rethrown with a prefix carrying
        /// only the inner message, so a failure here makes the constructor throw.
        /// </summary>
        private void InitializeSupportedCommands()
        {
            try
            {
                List<string> commands = GetSupportedCommands();
                foreach (string command in commands)
                {
                    InfoManager.AddSupportedCommand(command);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to initialize supported commands. " + ex.Message);
            }
        }

        public event ReportStatusMessageDelegate ReportStatusMessageEvent
        {
            // Synchronized locks on the facade instance, so concurrent subscribe and unsubscribe
            // calls cannot lose a handler from the combined delegate.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_reportStatusEvent += value;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_reportStatusEvent -= value;
            }
        }

        /// <summary>
        /// Sends the first half of a status line. A handler exception is wrapped in a new Exception
        /// that keeps only its message. Most callers call this before their try block, so that
        /// exception reaches the caller of the public method.
        /// </summary>
        private void ReportStatus(String message)
        {
            try
            {
                if (m_reportStatusEvent != null)
                {
                    m_reportStatusEvent(message);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to report status. " + ex.Message);
            }
        }


        public event UpdateStatusMessageDelegate UpdateStatusMessageEvent
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_updateStatusEvent += value;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_updateStatusEvent -= value;
            }
        }

        /// <summary>
        /// Sends the result half of a status line; a handler exception is wrapped the same way as
        /// in ReportStatus.
        /// </summary>
        private void UpdateStatus(String message)
        {
            try
            {
                if (m_updateStatusEvent != null)
                {
                    m_updateStatusEvent(message);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to update status. " + ex.Message);
            }
        }


        /// <summary>
        /// Lists the names in m_methods in array order; each overload gives its own entry, so a
        /// name can repeat. It also sends a report/update pair and logs "Retrieving supported
        /// script commands ... OK" as an Info event.
        /// </summary>
        public List<string> GetSupportedCommands()
        {
            String statusMessage = "Retrieving supported script commands ... ";
            ReportStatus(statusMessage);

            String resultText = string.Empty;

            List<string> commands = new List<string>();

            try
            {
                foreach (MethodInfo method in m_methods)
                {
                    commands.Add(method.Name);
                }

                resultText = m_okResultText;

                UpdateStatus(resultText);
            }
            catch (Exception ex)
            {
                EventStorage.AddEvent(new LoaderEvent("Failed to get supported commands. " + ex.Message, EventType.Error));
                resultText = m_failedResultText;

                UpdateStatus(resultText);
            }
            EventStorage.AddEvent(new LoaderEvent(statusMessage + resultText, EventType.Info));
            return commands;
        }



        /// <summary>
        /// Checks a parsed command against m_methods. The first method whose name matches
        /// case-insensitively decides the outcome, and only the argument count is compared with
        /// that method's parameter count; types are not checked. For example, a match with two
        /// parameters against a command with three arguments logs "Should contain 2 attributes,
        /// contained 3." and returns false. A command with no match logs "not found".
        /// </summary>
        private bool ValidateCommand(Command command)
        {
            EventStorage.AddEvent(new LoaderEvent("Validating command " + command.CommandName + "...", EventType.Info));

            foreach (MethodInfo method in m_methods)
            {
                if (method.Name.ToLower() == command.CommandName.ToLower())
                {
                    if (command.Arguments.Count == method.GetParameters().Length)
                    {
                        EventStorage.AddEvent(new LoaderEvent("Command " + command.CommandName + " is valid.", EventType.Info));
                        return true;
                    }
                    else
                    {
                        EventStorage.AddEvent(new LoaderEvent("Command " + command.CommandName + " argument count mismatch. Should contain " + method.GetParameters().Length + " attributes, contained " + command.Arguments.Count + ".", EventType.Error));
                        return false;
                    }
                }
            }
            EventStorage.AddEvent(new LoaderEvent("Command " + command.CommandName + " not found.", EventType.Error));

            return false;
        }



        /// <summary>
        /// Invokes one command on m_core and turns its bool result into OK or FAILED. The status
        /// line is m_executionStatus, then the full command line unless silent, then " ... ": for
        /// example "2/5 &lt;line&gt; ... ", or "2/5 ... " in silent mode. The same text plus the
        /// result word is logged at the end.
        /// </summary>
        private bool ExecuteCommand(Command command)
        {
            bool result = false;

            bool commandFound = false;

            string commandStatus = m_executionStatus;

            if (!m_silentMode)
            {
                commandStatus += " " + command.FullCommandLine;
            }

            commandStatus += " ... ";

            EventStorage.AddEvent(new LoaderEvent(commandStatus, EventType.Info));

            ReportStatus(commandStatus);
            string resultText = string.Empty;
            try
            {
                foreach (MethodInfo method in m_methods)
                {
                    if (method.Name.ToLower() == command.CommandName.ToLower())
                    {
                        commandFound = true;

                        // Copies the arguments into an object array in their original order, so
                        // InvokeMember passes them by position.
                        object[] parameters = new object[command.Arguments.Count];
                        for (int i = 0; i < parameters.Length; i++)
                        {
                            parameters[i] = command.Arguments[i];
                        }

                        // The call is made by name, so reflection picks the overload that binds to
                        // these arguments. An exception from the call or from binding goes to the
                        // catch below and marks the command FAILED.
                        var returnValue = m_core.GetType().InvokeMember(
                            method.Name,
                            BindingFlags.InvokeMethod,
                            null,
                            m_core,
                            parameters);

                        // Only a bool return sets the result and stops the loop. Any other return
                        // leaves result false, and the search goes on through the rest of the
                        // array.
                        if (returnValue is bool)
                        {
                            if ((bool)returnValue)
                            {
                                resultText = m_okResultText;
                                UpdateStatus(resultText);
                            }
                            else
                            {
                                resultText = m_failedResultText;
                                UpdateStatus(resultText);
                            }
                            result = (bool)returnValue;
                            break;
                        }
                    }
                }
                // A name with no match in m_methods is sent through the catch, so it is logged and
                // reported as FAILED like any other failure.
                if (!commandFound)
                {
                    throw new Exception("Command " + command.CommandName + " not found.");
                }
            }
            catch (Exception ex)
            {
                EventStorage.AddEvent(new LoaderEvent("Command " + command.CommandName + " execution failed. " + ex.Message, EventType.Error));
                resultText = m_failedResultText;
                UpdateStatus(resultText);
                result = false;
            }

            EventStorage.AddEvent(new LoaderEvent(commandStatus + resultText, EventType.Info));
            return result;
        }



        /// <summary>
        /// Builds a new ScriptParser, then a CommandManager from its commands, and loads any plus
        /// code rules into the shared PlusCodeRuleManager. A script with no commands is an error; a
        /// script with no plus code rules only logs that fact. Failures are logged and turned into
        /// a false return instead of being thrown.
        /// </summary>
        private bool ParseScriptFile(string filePath)
        {
            try
            {
                m_SP = new ScriptParser();
                m_SP.ParseScriptFile(filePath);

                EventStorage.AddEvent(new LoaderEvent("Script file " + filePath + " parsed successfully.", EventType.Info));
                if (m_SP.CommandsExist)
                {
                    m_commandManager = new CommandManager(m_SP.Commands);
                    EventStorage.AddEvent(new LoaderEvent(m_commandManager.Commands.Count.ToString() + " commands found from " + filePath + ".", EventType.Info));
                }
                else
                {
                    throw new Exception("There's no commands in the script.");
                }
                if (m_SP.PlusCodeRulesExist)
                {
                    PlusCodeRuleManager.ParsePlusCodeRules(m_SP.PlusCodeRules);
                    EventStorage.AddEvent(new LoaderEvent(PlusCodeRuleManager.PlusCodeRules.Count.ToString() + " plus code rules found from " + filePath + ".", EventType.Info));
                }
                else
                {
                    EventStorage.AddEvent(new LoaderEvent("Plus code rules not found.", EventType.Info));
                }

                return true;
            }
            catch (Exception ex)
            {
                EventStorage.AddEvent(new LoaderEvent(ex.Message, EventType.Error));
                // the next call parses again
                m_SP = null;
                return false;
            }
        }



        /// <summary>
        /// Makes two passes over the command list. Every command is validated before any is
        /// executed, so one bad name or argument count stops the run before anything reaches
        /// m_core. Execution then goes in order and stops at the first failure. With three commands
        /// m_executionStatus reads "1/3", "2/3", "3/3"; if the second fails, it stays "2/3".
        /// </summary>
        private bool RunScript()
        {
            try
            {
                foreach (Command command in m_commandManager.Commands)
                {
                    if (!ValidateCommand(command))
                    {
                        throw new Exception("Failed to validate command.");
                    }
                }

                EventStorage.AddEvent(new LoaderEvent("All script commands are valid.", EventType.Info));

                int curCmd = 0;

                foreach (Command command in m_commandManager.Commands)
                {
                    m_executionStatus = (++curCmd).ToString() + "/" + m_commandManager.Commands.Count.ToString();

                    if (!ExecuteCommand(command))
                    {
                        throw new Exception("Command execution failed.");
                    }
                }

                // Communications are closed after the last command on success, and again in the
                // catch on failure. There, a false result or an exception from CloseAll is logged
                // but does not change the false return.
                m_core.CloseAll();

                return true;
            }
            catch (Exception ex)
            {
                EventStorage.AddEvent(new LoaderEvent("Failed to run script file. " + ex.Message, EventType.Error));

                try
                {
                    if (!m_core.CloseAll())
                    {
                        throw new Exception("Failed to close all communications after error situation.");
                    }
                }
                catch (Exception cae)
                {
                    EventStorage.AddEvent(new LoaderEvent(cae.Message, EventType.Error));
                }

                return false;
            }
        }

        /// <summary>
        /// Parse and execute given command.
        /// </summary>
        /// <param name="command">Command string.</param>
        /// <returns>If Command send to SM unit was successful True, else False.</returns>
        public bool ExecuteCommand(string command)
        {
            // Parses the string into a Command, validates it, then executes it, and logs any
            // failure as an Error event. Unlike ValidateCommand(string), validation here sends no
            // status line of its own; only ExecuteCommand(Command) reports progress.
            bool result = false;
            try
            {
                Command cmd = new Command(command);

                if (!ValidateCommand(cmd))
                {
                    throw new Exception("Failed to validate command.");
                }
                if (!ExecuteCommand(cmd))
                {
                    throw new Exception("Failed to execute command.");
                }
                result = true;
            }
            catch (Exception ex)
            {
                EventStorage.AddEvent(new LoaderEvent("Failed to execute command. " + ex.Message, EventType.Error));
                result = false;
            }
            // Runs on both the success and failure paths, outside the try, so a throw from
            // CloseAll reaches the caller; its bool result is not checked.
            m_core.CloseAll();
            return result;
        }


        /// <summary>
        /// Validate given command.
        /// </summary>
        /// <param name="command">Command string</param>
        /// <returns>If command is valid True, else False.</returns>
        public bool ValidateCommand(string command)
        {
            // Validates without executing and without closing communications. The status line
            // reads "Validating command <cmd> ... " normally and "Validating command ... " when
            // silent, and the logged Info event appends OK or FAILED.
            bool result = false;

            String statusMessage = "Validating command " + (m_silentMode ? string.Empty : command + " ") + "... ";
            ReportStatus(statusMessage);

            String resultText = string.Empty;

            try
            {
                Command cmd = new Command(command);

                if (!ValidateCommand(cmd))
                {
                    throw new Exception("Failed to validate command " + cmd.CommandName + ".");
                }
                resultText = m_okResultText;

                UpdateStatus(resultText);

                result = true;
            }
            catch (Exception ex)
            {
                EventStorage.AddEvent(new LoaderEvent("Failed to validate command. " + ex.Message, EventType.Error));
                resultText = m_failedResultText;

                UpdateStatus(resultText);
                result = false;
            }

            EventStorage.AddEvent(new LoaderEvent(statusMessage + resultText, EventType.Info));

            return result;
        }

        /// <summary>
        /// Parse and execute given script file.
        /// </summary>
        /// <param name="scriptFilePath">Script file path.</param>
        /// <returns>If Script send to SM unit was successful True, else False.</returns>
        public bool ExecuteScript(string scriptFilePath)
        {
            // Order matters here. The script's directory is passed to m_core.Base with "sw" before
            // parsing, parsing happens only when no parser was injected, the run follows, and the
            // log file is written last. A failed run still reaches the log step, and a failed log
            // write returns false even if the script succeeded.
            bool result = false;
            try
            {
                string statusMessage = "\nExecuting script...\n";
                ReportStatus(statusMessage);

                // FileInfo throws on an empty or invalid path, which the catch turns into a false
                // return before anything is sent to the core.
                FileInfo fi = new FileInfo(scriptFilePath);
                m_core.Base("sw", fi.DirectoryName);

                // A parser injected through the ScriptParser property skips parsing here, and in
                // that case a CommandManager must also be injected. Either way it serves one run.
                if (m_SP == null)
                {
                    if (!ParseScriptFile(scriptFilePath))
                    {
                        throw new Exception("Failed to parse script file.");
                    }
                }
                else if (m_commandManager == null)
                {
                    throw new Exception("Command manager not initialized.");
                }

                result = RunScript();
                // Clearing the parser makes the next call parse its file again. m_commandManager
                // is left in place until the next parse replaces it.
                m_SP = null;

                if (LogFileWriter.LogFileRequired)
                {
                    bool writeOk = false;

                    String resultMsg = "\nWriting log file ... ";
                    ReportStatus(resultMsg);

                    String resultText = string.Empty;

                    if (!LogFileWriter.WriteLogFile())
                    {
                        resultText = m_failedResultText;

                        UpdateStatus(resultText);

                        writeOk = false;
                    }
                    else
                    {
                        resultText = m_okResultText;

                        UpdateStatus(resultText);
                        writeOk = true;
                    }

                    EventStorage.AddEvent(new LoaderEvent(resultMsg + resultText, EventType.Info));

                    if (!writeOk)
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                string errMsg = "Failed to execute script. " + ex.Message;
                EventStorage.AddEvent(new LoaderEvent(errMsg, EventType.Error));
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Get latest execution status.
        /// </summary>
        /// <returns>Status as x/y.</returns>
        public string GetScriptExecutionStatus()
        {
            // Returns the raw progress string, which is empty until a script run has set it.
            return m_executionStatus;
        }

        /// <summary>
        /// Get latest event.
        /// </summary>
        /// <returns>Latest event as string.</returns>
        public string GetLastEvent()
        {
            // Formats the newest stored event as its timestamp, its type, a colon and its message,
            // followed by a newline.
            String result = String.Empty;
            // An empty event store gives an empty string.
            if (EventStorage.Events.Count == 0)
            {
                return result;
            }
            LoaderEvent evt = EventStorage.Events[EventStorage.Events.Count - 1];
            result = evt.Timestamp + " " + evt.Type + ": " + evt.Message + Environment.NewLine;
            return result;
        }

        /// <summary>
        /// Clear report.
        /// </summary>
        public void ClearReport()
        {
            // EventStorage is reached through its type rather than through this facade, so
            // clearing it removes every stored event, including those that GetReport and
            // GetLastEvent would return.
            EventStorage.ClearEvents();
        }

        /// <summary>
        /// Get script execution report.
        /// </summary>
        /// <returns>Report as string.</returns>
        public string GetReport()
        {
            return EventStorage.CompleteReport;
        }


        /// <summary>
        /// Set Product info.
        /// </summary>
        /// <param name="prodinfo">Product Info value to set</param>
        /// <returns>If Product Info value set was successful True, else False</returns>
        public bool SetProdInfo(string prodinfo)
        {
            // Calls m_core directly, with no command validation or reflection, inside the shared
            // setter pattern. It reports "Set product info: <value> ... ", sends OK or FAILED
            // based on the core's bool, and logs the joined line as Info. An exception from the
            // core is logged as an Error, reported as FAILED and returned as false.
            bool result = false;

            String statusMessage = "Set product info: " + prodinfo + " ... ";
            ReportStatus(statusMessage);

            String resultText = string.Empty;

            try
            {
                if (m_core != null)
                {
                    result = m_core.SetProdInfo(prodinfo);
                }
                else
                {
                    throw new Exception("Core instance not created.");
                }

                if (result)
                {
                    resultText = m_okResultText;

                    UpdateStatus(resultText);
                }
                else
                {
                    resultText = m_failedResultText;

                    UpdateStatus(resultText);
                }
            }
            catch (Exception ex)
            {
                EventStorage.AddEvent(new LoaderEvent("Failed to set product info. " + ex.Message, EventType.Error));
                resultText = m_failedResultText;

                UpdateStatus(resultText);

                result = false;
            }

            EventStorage.AddEvent(new LoaderEvent(statusMessage + resultText, EventType.Info));

            return result;
        }


        /// <summary>
        /// Set IP.
        /// </summary>
        /// <param name="ip">IP address to set</param>
        /// <returns>If IP value set was successful True, else False</returns>
        public bool SetIP(string ip)
        {
            // Same pattern as SetProdInfo for the IP value; the value appears in the status line
            // even in silent mode.
            bool result = false;

            String statusMessage = "Set IP: " + ip + " ... ";
            ReportStatus(statusMessage);

            String resultText = string.Empty;

            try
            {
                if (m_core != null)
                {
                    result = m_core.SetIP(ip);
                }
                else
                {
                    throw new Exception("Core instance not created.");
                }

                if (result)
                {
                    resultText = m_okResultText;

                    UpdateStatus(resultText);
                }
                else
                {
                    resultText = m_failedResultText;

                    UpdateStatus(resultText);
                }
            }
            catch (Exception ex)
            {
                EventStorage.AddEvent(new LoaderEvent("Failed to set IP. " + ex.Message, EventType.Error));
                resultText = m_failedResultText;

                UpdateStatus(resultText);

                result = false;

            }

            EventStorage.AddEvent(new LoaderEvent(statusMessage + resultText, EventType.Info));

            return result;

        }

        /// <summary>
        /// Set Eeprom.
        /// </summary>
        /// <param name="eeprom">Eeprom value to set</param>
        /// <returns>If Eeprom value set was successful True, else False</returns>
        public bool SetEeprom(string eeprom)
        {
            // Same pattern as SetProdInfo, passing the eeprom value to the core's SetEeprom.
            bool result = false;

            String statusMessage = "Set eeprom: " + eeprom + " ... ";
            ReportStatus(statusMessage);

            String resultText = string.Empty;

            try
            {
                if (m_core != null)
                {
                    result = m_core.SetEeprom(eeprom);
                }
                else
                {
                    throw new Exception("Core instance not created.");
                }

                if (result)
                {
                    resultText = m_okResultText;

                    UpdateStatus(resultText);
                }
                else
                {
                    resultText = m_failedResultText;

                    UpdateStatus(resultText);
                }
            }
            catch (Exception ex)
            {
                EventStorage.AddEvent(new LoaderEvent("Failed to set eeprom. " + ex.Message, EventType.Error));
                resultText = m_failedResultText;

                UpdateStatus(resultText);

                result = false;
            }

            EventStorage.AddEvent(new LoaderEvent(statusMessage + resultText, EventType.Info));

            return result;
        }

        /// <summary>
        /// Set plus code.
        /// </summary>
        /// <param name="plusCode">Plus code value to set</param>
        /// <returns>If Plus code value set was successful True, else False</returns>
        public bool SetPlusCode(string plusCode)
        {
            // Same pattern as SetProdInfo, passing the plus code value to the core's SetPlusCode.
            bool result = false;

            String statusMessage = "Set plus code: " + plusCode + " ... ";
            ReportStatus(statusMessage);

            String resultText = string.Empty;

            try
            {
                if (m_core != null)
                {
                    result = m_core.SetPlusCode(plusCode);
                }
                else
                {
                    throw new Exception("Core instance not created.");
                }

                if (result)
                {
                    resultText = m_okResultText;

                    UpdateStatus(resultText);
                }
                else
                {
                    resultText = m_failedResultText;

                    UpdateStatus(resultText);
                }
            }
            catch (Exception ex)
            {
                EventStorage.AddEvent(new LoaderEvent("Failed to set plus code. " + ex.Message, EventType.Error));
                resultText = m_failedResultText;

                UpdateStatus(resultText);

                result = false;
            }

            EventStorage.AddEvent(new LoaderEvent(statusMessage + resultText, EventType.Info));

            return result;
        }


        /// <summary>
        /// Set order number.
        /// </summary>
        /// <param name="ordNum">Order number value to set</param>
        /// <returns>If order number set was successful True, else False</returns>
        public bool SetOrdNum(string ordNum)
        {
            // Same pattern as SetProdInfo, passing the order number to the core's SetOrdNum.
            bool result = false;

            String statusMessage = "Set order number: " + ordNum + " ... ";
            ReportStatus(statusMessage);

            String resultText = string.Empty;

            try
            {
                if (m_core != null)
                {
                    result = m_core.SetOrdNum(ordNum);
                }
                else
                {
                    throw new Exception("Core instance not created.");
                }

                if (result)
                {
                    resultText = m_okResultText;

                    UpdateStatus(resultText);
                }
                else
                {
                    resultText = m_failedResultText;

                    UpdateStatus(resultText);
                }
            }
            catch (Exception ex)
            {
                EventStorage.AddEvent(new LoaderEvent("Failed to set order number. " + ex.Message, EventType.Error));
                resultText = m_failedResultText;

                UpdateStatus(resultText);

                result = false;
            }

            EventStorage.AddEvent(new LoaderEvent(statusMessage + resultText, EventType.Info));

            return result;
        }


        /// <summary>
        /// Set silent mode on or off.
        /// </summary>
        /// <returns>If Silent mode was successfully set True, else False.</returns>
        public bool SetSilent()
        {
            // Turns silent mode on for the rest of this facade's life; nothing shown turns it off.
            // Only ExecuteCommand(Command) and ValidateCommand(string) read the flag.
            try
            {
                m_silentMode = true;
                EventStorage.AddEvent(new LoaderEvent("Silent mode enabled.", EventType.Info));

                return true;
            }
            catch (Exception ex)
            {
                EventStorage.AddEvent(new LoaderEvent("Failed to set silent mode. " + ex.Message, EventType.Error));

                return false;
            }
        }


        /// <summary>
        /// Write-only. ExecuteScript sets it back to null after one run, so it must be set again
        /// before each run that uses an injected parser.
        /// </summary>
        public ScriptParser ScriptParser
        {
            set { m_SP = value; }
        }



        /// <summary>
        /// Write-only. It is used only when ScriptParser is also set, since a parse of its own
        /// replaces it, and it persists across runs.
        /// </summary>
        public CommandManager CommandManager
        {
            set { m_commandManager = value; }
        }
    }
}
