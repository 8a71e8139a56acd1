using System.Collections.Generic;
using System.Xml;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Connectivity;

namespace DRAVEVIO.PCM.ObjectTypes.FI.Tiger.SCL
{
    /// <summary>
    /// SCL type data of an IED: holds the IED, the temp folder list, the device document and the
    /// type data document it is given; the host calls none of its members here.
    /// </summary>
    public class SCLTypeData : ISCLTypeData
    {
        public SCLTypeData(IPCMNavigatorStructureObject nso, ref List<string> tempFolders, XmlDocument document, XmlDocument typeDataDocument)
        {
            Nso = nso;
            TempFolders = tempFolders;
            Document = document;
            TypeDataDocument = typeDataDocument;
        }

        public IPCMNavigatorStructureObject Nso { get; private set; }

        public List<string> TempFolders { get; private set; }

        public XmlDocument Document { get; private set; }

        public XmlDocument TypeDataDocument { get; private set; }
    }

    /// <summary>
    /// SCL type data in the V2 interface.
    /// </summary>
    public class SCLTypeData_2 : SCLTypeData
    {
        public SCLTypeData_2(IPCMNavigatorStructureObject nso, ref List<string> tempFolders, XmlDocument document, XmlDocument typeDataDocument)
            : base(nso, ref tempFolders, document, typeDataDocument)
        {
        }
    }
}
