namespace DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ConPackUtilities
{
    /// <summary>
    /// Versions that an order code stands for.
    /// </summary>
    public class OrderCodeVersionInfo
    {
        public OrderCodeVersionInfo(string iedVersion, string conPackVersion)
        {
            IED_Version = iedVersion;
            ConPack_Version = conPackVersion;
        }

        public string IED_Version { get; private set; }

        public string ConPack_Version { get; private set; }
    }
}
