using TigerLoaderCore.Communication;

namespace TigerLoaderCore.MainCore
{
    /// <summary>
    /// Stores communication instances.
    /// </summary>
    internal class CommunicationInstance
    {
        /// <summary>
        /// The handle is fixed at construction, so it can serve as a stable lookup key for the
        /// lifetime of the instance.
        /// </summary>
        private string m_handle;
        /// <summary>
        /// Held as the interface so the same instance can carry either an FTP or an MMS provider.
        /// </summary>
        private ICommunication m_communication;     // communication used

        /// <summary>
        /// Communication instance.
        /// </summary>
        /// <param name="handle">Handle for the instance.</param>
        /// <param name="communication">Communication object.</param>
        public CommunicationInstance(string handle, ICommunication communication)
        {
            // Neither argument is checked for null; callers must pass a usable handle and
            // communication object.
            m_handle = handle;
            m_communication = communication;
        }

        /// <summary>
        /// Handle used to identify instance.
        /// </summary>
        public string Handle
        {
            get
            {
                return m_handle;
            }

        }

        /// <summary>
        /// Communication class instance.
        /// </summary>
        public ICommunication Communication
        {
            get
            {
                return m_communication;
            }
        }
    }
}
