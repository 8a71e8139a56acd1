namespace TigerLoaderCore.EventCore
{
    /// <summary>
    /// Event type.
    /// </summary>
    internal enum EventType
    {
        Info = 0,
        Warning = 1,
        Error = 2
    }
}
