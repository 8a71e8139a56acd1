using System.Collections.Generic;
using System.Xml;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.Utility.Exceptions;
using Logging = DRAVEVIO.PCM.Utility.Logging;
using ConPackUtilities = DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ConPackUtilities;

namespace DRAVEVIO.PCM.ObjectTypes.FI.Tiger.Converter
{
    /// <summary>
    /// Imports the pre-configuration of an IED from its device (SCL) file.
    /// </summary>
    public class PreConfigurationImport
    {
        /// <summary>
        /// Every LN0 and LN of every LDevice in the SCL file gives "ldInst.prefix+lnClass+inst",
        /// and those modules are created and stored in the configuration data server. The two
        /// flags come from the verbs and are not used by this import.
        /// </summary>
        public bool ImportPreConfiguration(IPCMNavigatorStructureObject nso, bool flag1, bool flag2, string sclFilePath)
        {
            XmlDocument scl = new XmlDocument();
            scl.XmlResolver = null;
            scl.Load(sclFilePath);

            List<string> lnNames = new List<string>();
            foreach (XmlElement lDevice in scl.GetElementsByTagName("LDevice", scl.DocumentElement.NamespaceURI))
            {
                foreach (XmlNode ln in lDevice.ChildNodes)
                {
                    XmlElement element = ln as XmlElement;
                    if (element != null && (element.LocalName == "LN0" || element.LocalName == "LN"))
                        lnNames.Add(lDevice.GetAttribute("inst") + "." + element.GetAttribute("prefix") + element.GetAttribute("lnClass") + element.GetAttribute("inst"));
                }
            }

            bool success = new ConPackUtilities.ConPackUtilities().PopulateCDSWithPreConfiguration(nso, lnNames, "REF615", null, null, true, true);
            new PCMToolMessage((success ? "Imported " : "Failed to import ") + lnNames.Count + " logical nodes from " + sclFilePath + ".", success ? Logging.Category.Info : Logging.Category.CAT_ERROR, "", nso.Caption);
            return success;
        }
    }
}
