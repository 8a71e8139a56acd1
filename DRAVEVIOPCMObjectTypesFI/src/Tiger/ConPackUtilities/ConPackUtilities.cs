/*
 * Reads and writes IED-level settings and talks to the project's configuration data server.
 * Lookups climb from any object to its IED ancestor with GetParentNso, then read or write a named
 * property there; reads fall back to a default string. The order code's last letter picks an IED
 * and ConPack version pair from a fixed table. The instance methods first create one module per
 * I/O name under the IED, then store the IED in the configuration data server;
 * PopulateCDSWithPreConfiguration runs them in that order and turns any exception into a logged
 * false.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.CDSInterfaces;
using DRAVEVIO.PCM.Utility.Exceptions;
using Logging = DRAVEVIO.PCM.Utility.Logging;

namespace DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ConPackUtilities
{
    /// <summary>
    /// Helpers over the project's objects: IED properties, navigation and the configuration data
    /// server.
    /// </summary>
    public class ConPackUtilities
    {
        // Order code letter (last character of the order code) -> IED version, ConPack version.
        private static readonly Dictionary<string, OrderCodeVersionInfo> s_versions = new Dictionary<string, OrderCodeVersionInfo>
        {
            { "B", new OrderCodeVersionInfo("2.0", "2.0") },
        };

        /// <summary>
        /// Walks up through Parent, starting from nso itself, and returns the first object whose
        /// type matches, or null at the root.
        /// </summary>
        public static IPCMNavigatorStructureObject GetParentNso(IPCMNavigatorStructureObject nso, DataStructureObjectType type)
        {
            // Because the loop begins at nso, an IED passed in for type IED is returned as is.
            for (IPCMNavigatorStructureObject parent = nso; parent != null; parent = parent.Parent)
            {
                if (parent.Dso.DataStructureObjectType == type)
                    return parent;
            }
            return null;
        }

        /// <summary>
        /// Collects every matching descendant depth first, in pre-order; nso itself is never
        /// included.
        /// </summary>
        public static List<IPCMNavigatorStructureObject> GetChildNsos(IPCMNavigatorStructureObject nso, DataStructureObjectType type)
        {
            List<IPCMNavigatorStructureObject> children = new List<IPCMNavigatorStructureObject>();
            foreach (IPCMNavigatorStructureObject child in nso.GetAllNodesOnObject())
            {
                if (child.Dso.DataStructureObjectType == type)
                    children.Add(child);
                // Recurses into every child, matching or not, so matches under non-matching nodes
                // are still found.
                children.AddRange(GetChildNsos(child, type));
            }
            return children;
        }

        /// <summary>
        /// Returns defaultValue when there is no IED ancestor, the property is missing or its value
        /// is null; otherwise the value's ToString.
        /// </summary>
        private static string GetIEDProperty(IPCMNavigatorStructureObject nso, string name, string defaultValue)
        {
            IPCMNavigatorStructureObject ied = GetParentNso(nso, DataStructureObjectType.IED);
            if (ied == null || !ied.Dso.HasProperty(name) || ied.Dso.GetPropertyValue(name) == null)
                return defaultValue;
            return ied.Dso.GetPropertyValue(name).ToString();
        }

        private static void SetIEDProperty(IPCMNavigatorStructureObject nso, string name, object value)
        {
            IPCMNavigatorStructureObject ied = GetParentNso(nso, DataStructureObjectType.IED);
            // A missing property is declared with the runtime type of value, so CRWOngoing is
            // created as bool and the file paths as string.
            if (!ied.Dso.HasProperty(name))
                ied.Dso.CreatePropertySpec(new PropertySpec(name, value.GetType()));
            ied.Dso.SetPropertyValue(name, value);
        }

        public static string GetADFilePath(IPCMNavigatorStructureObject nso)
        {
            return GetIEDProperty(nso, "ADFilePath", "");
        }

        public static void SetADFilePath(IPCMNavigatorStructureObject nso, string path)
        {
            SetIEDProperty(nso, "ADFilePath", path);
        }

        public static string GetDeviceFilePath(IPCMNavigatorStructureObject nso)
        {
            return GetIEDProperty(nso, "DeviceFilePath", "");
        }

        public static void SetDeviceFilePath(IPCMNavigatorStructureObject nso, string path)
        {
            SetIEDProperty(nso, "DeviceFilePath", path);
        }

        public static string GetLanguage(IPCMNavigatorStructureObject nso)
        {
            // "EN" and "IEC" are the fallbacks when the IED has no Language or Standard property.
            return GetIEDProperty(nso, "Language", "EN");
        }

        public static string GetStandard(IPCMNavigatorStructureObject nso)
        {
            return GetIEDProperty(nso, "Standard", "IEC");
        }

        public static void SetCRWOngoing(IPCMNavigatorStructureObject nso, bool ongoing)
        {
            SetIEDProperty(nso, "CRWOngoing", ongoing);
        }

        public static OrderCodeVersionInfo GetOrderCodeVersionInfo(IPCMNavigatorStructureObject nso)
        {
            string orderCode = GetIEDProperty(nso, "OrderCode", "");
            // Only the last character counts: "HBFHAEAGNCA1BNN1XB" gives "B", which the table maps
            // to IED 2.0 and ConPack 2.0. An empty or missing order code gives null.
            return orderCode.Length == 0 ? null : GetOrderCodeVersionInfo(nso, orderCode.Substring(orderCode.Length - 1));
        }

        public static OrderCodeVersionInfo GetOrderCodeVersionInfo(IPCMNavigatorStructureObject nso, string letter)
        {
            OrderCodeVersionInfo info;
            // The lookup is case-sensitive, and a letter not in s_versions gives null, not an
            // exception.
            return s_versions.TryGetValue(letter, out info) ? info : null;
        }

        /// <summary>
        /// The type name of the commonSA:Object with this guid in the IED's AD file: its Name
        /// "X_Type" gives "X+Type". The flag is not used here.
        /// </summary>
        public static string GetTypeNameWithGuid(Guid guid, IPCMNavigatorStructureObject ied, bool flag)
        {
            XmlDocument adDocument = new XmlDocument();
            adDocument.XmlResolver = null;
            adDocument.Load(GetADFilePath(ied));
            // The namespace is the one the AD document's root element binds to the "commonSA"
            // prefix.
            foreach (XmlElement obj in adDocument.GetElementsByTagName("Object", adDocument.DocumentElement.GetNamespaceOfPrefix("commonSA")))
            {
                Guid objGuid;
                if (Guid.TryParse(obj.GetAttribute("guid"), out objGuid) && objGuid == guid)
                {
                    // The Name child is looked up in the same namespace as its Object element.
                    string name = obj["Name", obj.NamespaceURI].InnerText;
                    // The split is at the last underscore, so "A_B_Type" becomes "A_B+Type".
                    return name.Substring(0, name.LastIndexOf("_")) + "+" + name.Substring(name.LastIndexOf("_") + 1);
                }
            }
            // No object with a matching guid gives an empty string.
            return "";
        }

        private static IPCMConfigurationDataServer GetCDS(IPCMNavigatorStructureObject nso)
        {
            // The server is fetched from the kernel by name on every call.
            return (IPCMConfigurationDataServer)nso.Kernel.GetServiceTool("ConfigurationDataServer");
        }

        public void CreateHWModules(IPCMNavigatorStructureObject nso, List<string> ioNames, string productType)
        {
            IPCMNavigatorStructureObject ied = GetParentNso(nso, DataStructureObjectType.IED);
            foreach (string ioName in ioNames)
            {
                // Modules are created under the IED ancestor, one per I/O name, in list order.
                GetCDS(nso).CreateModule(ied, ioName, productType);
            }
        }

        public void StoreCDS(IPCMNavigatorStructureObject nso)
        {
            // Stores whatever has been created for the IED ancestor.
            GetCDS(nso).Store(GetParentNso(nso, DataStructureObjectType.IED));
        }

        /// <summary>
        /// Creates the modules of a pre-configuration in the configuration data server and stores
        /// them when asked; the module types and revisions are not used here.
        /// </summary>
        public bool PopulateCDSWithPreConfiguration(IPCMNavigatorStructureObject nso, List<string> ioNames, string productType, List<string> ioTypes, List<string> ioRevisions, bool createModules, bool store)
        {
            try
            {
                // Creation runs before storing, so a run with both flags stores the new modules;
                // if creation throws, nothing is stored.
                if (createModules)
                    CreateHWModules(nso, ioNames, productType);
                if (store)
                    StoreCDS(nso);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from creating or storing is reported as an error message and turns
                // into false.
                new PCMToolMessage("Populating CDS with pre-configuration failed. " + ex.Message, Logging.Category.CAT_ERROR);
                return false;
            }
        }
    }
}
