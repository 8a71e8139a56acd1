using System;

namespace TigerLoaderCore.EventCore
{
    /// <summary>
    /// Event object.
    /// </summary>
    internal class LoaderEvent
    {
        private EventType m_type;
        private string m_timestamp = string.Empty;
        private string m_message = string.Empty; 

        /// <summary>
        /// Loader event.
        /// </summary>
        /// <param name="message">Message string.</param>
        /// <param name="type">Type of the event.</param>
        public LoaderEvent(string message, EventType type)
        {
            // Null is stored as given; the report then prints an empty message.
            m_message = message;
            m_type = type;
            CreateTimestamp();
        }

        private void CreateTimestamp()
        {
            // Time of day only, with no date; log entries rely on their order and the log creation
            // date.
            m_timestamp = DateTime.Now.ToString("HH:mm:ss");
        }

        private string GetTypeAsString()
        {
            // Gives the enum member name, such as Error, Warning or Info.
            return m_type.ToString();
        }

        /// <summary>
        /// Message.
        /// </summary>
        public string Message
        {
            get
            {
                return m_message;
            }
        }

        /// <summary>
        /// Type enumeration.
        /// </summary>
        public EventType TypeEnum
        {
            get
            {
                return m_type;
            }
        }

        /// <summary>
        /// Type of the event as string.
        /// </summary>
        public string Type
        {
            get
            {
                return GetTypeAsString();
            }
        }

        /// <summary>
        /// Timestamp.
        /// </summary>
        public string Timestamp
        {
            get
            {
                return m_timestamp;
            }
        }
    }
}
