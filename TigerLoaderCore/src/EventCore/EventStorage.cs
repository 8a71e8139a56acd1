/*
 * Keeps one process-wide list of LoaderEvent records plus counts of Error, Warning and Info
 * events. The providers, FileIO and LogFileWriter add to it through AddEvent, which appends and
 * bumps the counter that matches the event's type. ClearEvents empties the list and zeroes the
 * counts together. CompleteReport turns the list into text that LogFileWriter puts at the end of
 * the log file.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TigerLoaderCore.EventCore
{
    /// <summary>
    /// Contains every event from the application.
    /// </summary>
    internal static class EventStorage
    {
        private static List<LoaderEvent> m_events;
        private static int m_errorCounter;
        private static int m_warningCounter;
        private static int m_infoCounter;

        /// <summary>
        /// Runs once before the class is first used, so the list exists before any AddEvent call;
        /// the counters start at zero by default.
        /// </summary>
        static EventStorage()
        {
            m_events = new List<LoaderEvent>();
        }

        private static string GetCompleteReport()
        {
            string report;

            try
            {
                // header
                report = "\n[EVENT REPORT]" + Environment.NewLine + Environment.NewLine;

                // events
                foreach (LoaderEvent eve in m_events)
                {
                    // Each event becomes one line such as "12:03:45 Info: Loaded file a.bin, 10
                    // bytes."; provider messages already end in "\n", so those entries are
                    // followed by a blank line, and an empty message leaves the line ending after
                    // the colon.
                    report += eve.Timestamp + " " + eve.Type + ": " + eve.Message + Environment.NewLine;
                }

                return report;
            }
            catch (Exception exc)
            {
                throw new Exception("Failed to build complete report out of events. " + exc.Message);
            }
        }

        /// <summary>
        /// Add a new event.
        /// </summary>
        /// <param name="loaderEvent">Event to add.</param>
        public static void AddEvent(LoaderEvent loaderEvent)
        {
            try
            {
                // add event
                m_events.Add(loaderEvent);

                // keep count
                switch (loaderEvent.TypeEnum)
                {
                    // A type outside these three cases is still stored but counted by none of the
                    // counters.
                    case EventType.Error:
                        m_errorCounter++;
                        break;

                    case EventType.Warning:
                        m_warningCounter++;
                        break;

                    case EventType.Info:
                        m_infoCounter++;
                        break;
                }
            }
            catch (Exception exc)
            {
                throw new Exception("Failed to add new event. " + exc.Message);
            }
        }

        /// <summary>
        /// Clear events from the storage.
        /// </summary>
        public static void ClearEvents()
        {
            try
            {
                // The counters are zeroed with the list so each keeps matching the number of
                // stored events of its type.
                m_events.Clear();
                m_errorCounter = 0;
                m_warningCounter = 0;
                m_infoCounter = 0;
            }
            catch (Exception exc)
            {
                throw new Exception("Failed to clear events from the storage. " + exc.Message);
            }
        }

        /// <summary>
        /// Complete report of all events.
        /// </summary>
        public static string CompleteReport
        {
            get
            {
                return GetCompleteReport();
            }
        }

        /// <summary>
        /// All the events stored.
        /// </summary>
        public static List<LoaderEvent> Events
        {
            get
            {
                // Hands out the stored list itself, so events added or removed through it change
                // the report but skip the counters.
                return m_events;
            }
        }

        /// <summary>
        /// Amount of errors.
        /// </summary>
        public static int ErrorCounter
        {
            get
            {
                return m_errorCounter;
            }
        }

        /// <summary>
        /// Amount of warnings.
        /// </summary>
        public static int WarningCounter
        {
            get
            {
                return m_warningCounter;
            }
        }

        /// <summary>
        /// Amount of infos.
        /// </summary>
        public static int InfoCounter
        {
            get
            {
                return m_infoCounter;
            }
        }
    }
}
