/*
 * Builds a plain-text log from four sections (general info with the creation time, bootloader
 * info, the entry assembly's version and name, and the EventStorage report) and writes it to one
 * file. Callers set LogFileLocation first and optionally BootloaderInfo, check LogFileRequired,
 * then call WriteLogFile. All state is static, so the last values set are used by every later
 * write.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;

namespace TigerLoaderCore.EventCore
{
    /// <summary>
    /// Writes log file.
    /// </summary>
    internal static class LogFileWriter
    {
        // members
        private static string m_logFileLocation = string.Empty;
        /// <summary>
        /// Tab placed between the version and the assembly name on the versions line.
        /// </summary>
        private static string m_separator = "\t";
        private static string m_bootloaderInfo = string.Empty;

        private static bool IsLogFileLocationSet()
        {
            // Any non-empty value counts as set; the path itself is not checked until the writer
            // opens it.
            if (m_logFileLocation.Equals(string.Empty))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        private static string GetGeneralInfo()
        {
            StringBuilder strBuilder;
            string generalInfo;

            try
            {
                strBuilder = new StringBuilder();

                // set general info
                strBuilder.AppendLine("[GENERAL INFO]");
                strBuilder.AppendLine("");
                // Uses the local clock at the moment WriteLogFile runs, not when the events were
                // recorded.
                strBuilder.AppendLine("Log created: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                generalInfo = strBuilder.ToString();
            }
            catch (Exception exc)
            {
                throw new Exception("Failed to get general info. " + exc.Message);
            }

            return generalInfo;
        }

        private static string GetBootloaderInfo()
        {
            try
            {
                StringBuilder strBuilder = new StringBuilder();
                strBuilder.AppendLine("[BOOTLOADER INFO]");
                strBuilder.AppendLine("");

                // An unset BootloaderInfo gives a placeholder line so the section header never
                // stands alone.
                if (m_bootloaderInfo.Equals(string.Empty))
                {
                    strBuilder.AppendLine("Info not available.");
                }
                else
                {
                    // Appended as given with no extra line break, so the caller's text decides how
                    // the section ends.
                    strBuilder.Append(m_bootloaderInfo);
                }

                return strBuilder.ToString();
            }
            catch (Exception exc)
            {
                throw new Exception("Failed to get bootloader info. " + exc.Message);
            }
        }

        private static string GetVersions()
        {
            try
            {
                Assembly info = null;
                StringBuilder strBuilder = new StringBuilder();
                strBuilder.AppendLine("[VERSIONS]");
                strBuilder.AppendLine("");

                // get entry assembly version
                info = Assembly.GetEntryAssembly();
                // Produces one line of version, tab and assembly name, taken from the assembly
                // that started the process rather than from this library.
                strBuilder.AppendLine(info.GetName().Version.ToString() + m_separator + info.GetName().Name);

                return strBuilder.ToString();
            }
            catch (Exception exc)
            {
                throw new Exception("Failed to get versions. " + exc.Message);
            }
        }

        /// <summary>
        /// Writes a new log file using the location that must be set beforehand.
        /// </summary>
        /// <returns>true: success; false failed.</returns>
        public static bool WriteLogFile()
        {
            try
            {
                // create text writer; it is closed even when building or writing throws
                using (TextWriter textWriter = new StreamWriter(m_logFileLocation))
                {
                    // create content
                    StringBuilder strBuilder = new StringBuilder();
                    strBuilder.Append(LogFileWriter.GetGeneralInfo());
                    // AppendLine of a NewLine adds two line breaks, leaving blank lines between
                    // sections.
                    strBuilder.AppendLine(Environment.NewLine);
                    strBuilder.Append(LogFileWriter.GetBootloaderInfo());
                    strBuilder.AppendLine(Environment.NewLine);
                    strBuilder.Append(LogFileWriter.GetVersions());
                    strBuilder.AppendLine(Environment.NewLine);
                    strBuilder.Append(EventStorage.CompleteReport);

                    // write content
                    textWriter.Write(strBuilder.ToString());
                }

                return true;
            }
            catch (Exception exc)
            {
                // The failure goes into EventStorage as an Error event, so it appears in later
                // reports but not in the file that failed.
                EventStorage.AddEvent(new LoaderEvent("Failed to write log file. " + exc.Message, EventType.Error));
                return false;
            }
        }

        /// <summary>
        /// Log file save location.
        /// </summary>
        public static string LogFileLocation
        {
            set
            {
                // Not checked here; an empty value makes LogFileRequired false.
                m_logFileLocation = value;
            }
        }

        /// <summary>
        /// Is log file required? (Check this before trying to save a log file.)
        /// </summary>
        public static bool LogFileRequired
        {
            get
            {
                return IsLogFileLocationSet();
            }
        }

        /// <summary>
        /// Bootloader info. to be written in log file.
        /// </summary>
        public static string BootloaderInfo
        {
            set
            {
                m_bootloaderInfo = value;
            }
        }
    }
}
