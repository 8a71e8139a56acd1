// Stand-in for the MMS client library's data point name (the real library is not available).
using System;

namespace MMSUtils
{
    /// <summary>
    /// An IEC 61850 data point name "LogicalDevice/Variable".
    /// </summary>
    public class MMSObject
    {
        public MMSObject(string dataPoint)
        {
            int slash = dataPoint.IndexOf('/');
            if (slash < 0)
            {
                throw new Exception("Data point " + dataPoint + " has no logical device (LD/Variable).");
            }
            LogicalDevice = dataPoint.Substring(0, slash);
            VariableName = dataPoint.Substring(slash + 1);
        }

        public string LogicalDevice { get; private set; }

        public string VariableName { get; private set; }
    }
}
