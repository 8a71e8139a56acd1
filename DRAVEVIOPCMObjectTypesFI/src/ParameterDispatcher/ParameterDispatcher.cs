using DRAVEVIO.PCM.PCMInterfaces.Tools.PST;

namespace DRAVEVIO.PCM.ObjectTypes.FI.ParameterDispatcher
{
    /// <summary>
    /// Parameter dispatcher of the object type; the host calls none of its members here.
    /// </summary>
    public class ParameterDispatcher : IPCMParameterDispatcher
    {
    }
}
