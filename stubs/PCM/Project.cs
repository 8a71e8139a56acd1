// Stand-in for the host program's project: a small in-memory project (kernel, navigator, one
// object tree serving every structure, objects with properties, the configuration data server)
// that the example and the tests build.
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.CDSInterfaces;

namespace DRAVEVIO.PCM.Project
{
    public class PCMKernel : IPCMKernel
    {
        private readonly PCMNavigator m_navigator;

        public PCMKernel(string dataLocation)
        {
            PCMDataLocation = dataLocation;
            m_navigator = new PCMNavigator(this);
            ConfigurationDataServer = new ConfigurationDataServer();
            PCMFrameVersion = new Version(2, 0);
            ProductBuildNumber = "100";
        }

        public bool DebugModeEnabled { get; set; }
        public string PCMDataLocation { get; private set; }
        public Version PCMFrameVersion { get; set; }
        public string ProductBuildNumber { get; set; }
        public ConfigurationDataServer ConfigurationDataServer { get; private set; }
        public IPCMNavigator Navigator { get { return m_navigator; } }
        public PCMObject Root { get { return m_navigator.Structure.Root; } }

        public object GetServiceTool(string name)
        {
            return name == "ConfigurationDataServer" ? ConfigurationDataServer : null;
        }
    }

    public class PCMNavigator : IPCMNavigator
    {
        public PCMNavigator(PCMKernel kernel)
        {
            Structure = new PCMStructure(kernel);
        }

        public PCMStructure Structure { get; private set; }
        public IPCMNavigatorStructure ActiveStructure { get { return Structure; } }

        public IPCMNavigatorStructure GetStructure(DataStructureType type)
        {
            return Structure;
        }
    }

    public class PCMStructure : IPCMNavigatorStructure
    {
        private static readonly Dictionary<string, DataStructureObjectType> s_types = new Dictionary<string, DataStructureObjectType>
        {
            { "PCM Computer Node", DataStructureObjectType.ComputerNode },
            { "IEC61850 OPC Server", DataStructureObjectType.OPCServer },
            { "IEC61850 Subnetwork", DataStructureObjectType.IEC61850Subnetwork },
        };
        private readonly PCMKernel m_kernel;

        public PCMStructure(PCMKernel kernel)
        {
            m_kernel = kernel;
            Root = new PCMObject(kernel, "Project", new PCMObjectTypeInfo("Project", DataStructureObjectType.Project));
        }

        public PCMObject Root { get; private set; }

        public IPCMNavigatorStructureObject GetRoot()
        {
            return Root;
        }

        public IPCMNavigatorStructureObject CreateObject(IPCMNavigatorStructureObject parent, string typeName)
        {
            return ((PCMObject)parent).Add(typeName, new PCMObjectTypeInfo(typeName, s_types[typeName]));
        }

        public void InsertObject(IPCMNavigatorStructureObject nso, IPCMNavigatorStructureObject parent)
        {
            ((PCMObject)nso).MoveTo((PCMObject)parent);
        }

        public void DeleteObject(IPCMNavigatorStructureObject nso)
        {
            ((PCMObject)nso).MoveTo(null);
        }
    }

    /// <summary>
    /// A structure object and its data (properties) in one.
    /// </summary>
    public class PCMObject : IPCMNavigatorStructureObject, IPCMDataStructureObject
    {
        private readonly List<PCMObject> m_children = new List<PCMObject>();
        private readonly Dictionary<string, object> m_properties = new Dictionary<string, object>();

        public PCMObject(IPCMKernel kernel, string caption, PCMObjectTypeInfo type)
        {
            Kernel = kernel;
            Caption = caption;
            PCMObjectType = type;
            GuidValue = Guid.NewGuid();
        }

        public Guid GuidValue { get; private set; }
        public string Caption { get; private set; }
        public IPCMKernel Kernel { get; private set; }
        public PCMObjectTypeInfo PCMObjectType { get; private set; }
        public IPCMNavigatorStructureObject Parent { get; private set; }
        public IPCMDataStructureObject Dso { get { return this; } }
        public DataStructureObjectType DataStructureObjectType { get { return PCMObjectType.Type; } }

        public PCMObject Add(string caption, PCMObjectTypeInfo type)
        {
            PCMObject child = new PCMObject(Kernel, caption, type);
            child.MoveTo(this);
            return child;
        }

        public void MoveTo(PCMObject parent)
        {
            if (Parent != null)
            {
                ((PCMObject)Parent).m_children.Remove(this);
            }
            Parent = parent;
            if (parent != null)
            {
                parent.m_children.Add(this);
            }
        }

        public IPCMNavigatorStructureObject[] GetAllNodesOnObject()
        {
            return m_children.ToArray();
        }

        public bool HasProperty(string name)
        {
            return m_properties.ContainsKey(name);
        }

        public object GetPropertyValue(string name)
        {
            return m_properties[name];
        }

        public void SetPropertyValue(string name, object value)
        {
            m_properties[name] = value;
        }

        public void CreatePropertySpec(PropertySpec spec)
        {
            m_properties[spec.Name] = null;
        }
    }

    /// <summary>
    /// The configuration data server: modules are created per IED and kept once stored.
    /// </summary>
    public class ConfigurationDataServer : IPCMConfigurationDataServer
    {
        private readonly Dictionary<Guid, List<string>> m_created = new Dictionary<Guid, List<string>>();
        private readonly Dictionary<Guid, List<string>> m_stored = new Dictionary<Guid, List<string>>();

        public event CDSResyncControlsEventHandler CDSResyncControlsEvent;

        public void CreateModule(IPCMNavigatorStructureObject ied, string moduleName, string productType)
        {
            Modules(m_created, ied).Add(productType + ":" + moduleName);
        }

        public void Store(IPCMNavigatorStructureObject ied)
        {
            Modules(m_stored, ied).AddRange(Modules(m_created, ied));
            m_created.Remove(ied.GuidValue);
        }

        /// <summary>
        /// Modules stored for an IED, as "productType:module".
        /// </summary>
        public List<string> StoredModules(IPCMNavigatorStructureObject ied)
        {
            return Modules(m_stored, ied).ToList();
        }

        public void Resync()
        {
            CDSResyncControlsEvent?.Invoke(this, EventArgs.Empty);
        }

        private static List<string> Modules(Dictionary<Guid, List<string>> modules, IPCMNavigatorStructureObject ied)
        {
            if (!modules.ContainsKey(ied.GuidValue))
            {
                modules[ied.GuidValue] = new List<string>();
            }
            return modules[ied.GuidValue];
        }
    }
}
