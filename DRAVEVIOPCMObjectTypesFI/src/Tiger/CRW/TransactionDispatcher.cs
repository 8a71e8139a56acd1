using DRAVEVIO.PCM.PCMInterfaces.Tools.CRW;

namespace DRAVEVIO.PCM.ObjectTypes.FI.Tiger.CRW
{
    /// <summary>
    /// Transaction dispatcher for signals; the host calls none of its members here.
    /// </summary>
    public class TransactionDispatcher : ITransactionDispatcher
    {
    }
}
