using DRAVEVIO.PCM.PCMInterfaces.Tools.IEDUM;

namespace DRAVEVIO.PCM.ObjectTypes.FI.Tiger.IEDUM
{
    /// <summary>
    /// I/O boards update dispatcher; the host calls none of its members here.
    /// </summary>
    public class IEDUMDispatcher : IIEDUMDispatcher
    {
    }

    /// <summary>
    /// I/O boards update type data; the host calls none of its members here.
    /// </summary>
    public class IEDUMTypeDataBroker : IIEDUMTypeDataBroker
    {
    }
}
