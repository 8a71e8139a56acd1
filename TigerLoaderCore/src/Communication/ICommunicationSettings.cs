namespace TigerLoaderCore.Communication
{
    /// <summary>
    /// Communication setting interface.
    /// </summary>
    internal interface ICommunicationSettings
    {
        /// <summary>
        /// SM Unit IP address.
        /// </summary>
        string IP { set; get; }
    }
}
