// Stand-in for the host program's (the DRAVEVIO PCM framework's) plug-in interfaces: only the
// members the plug-in implements or calls; an interface of which the plug-in implements nothing
// is empty.
using System;
using System.Collections.Generic;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Connectivity;
using DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer;
using DRAVEVIO.PCM.PCMInterfaces.Tools.CRW;
using DRAVEVIO.PCM.PCMInterfaces.Tools.IEDUM;
using DRAVEVIO.PCM.PCMInterfaces.Tools.PST;

namespace DRAVEVIO.PCM.PCMInterfaces
{
    public enum HookPhase { Pre, Post }

    public interface IPCMObjectType
    {
        string Name { get; }
        void Initialize(IPCMKernel kernel);
        List<PCMVerb> GetVerbs(IPCMNavigatorStructureObject nso);
    }

    public interface IPCMStructureHooks { }
    public interface IPCMLocalization { }
    public interface IPCMLocalization_v2 { }
    public interface IPCMLocalization_v3 { }

    public interface IPCMProjectHooks
    {
        void ProjectClose(string serverName, string projectName, string projectGuidValue, HookPhase phase);
        void ProjectCopy(string sourceServerName, string sourceProjectName, string sourceProjectGuidValue, string targetServerName, string targetProjectName, string targetProjectGuidValue, HookPhase phase);
        void ProjectCreate(string serverName, string projectName, string projectGuidValue, HookPhase phase);
        void ProjectDelete(string serverName, string projectName, string projectGuidValue, HookPhase phase);
        void ProjectExport(string dataLocation, string serverName, string projectName, string projectGuidValue);
        void ProjectImport(string dataLocation, string serverName, string projectName, string projectGuidValue);
        void ProjectMove(string sourceServerName, string targetServerName, string projectName, string projectGuidValue, HookPhase phase);
        void ProjectOpen(string serverName, string projectName, string projectGuidValue, HookPhase phase);
    }

    public interface IPCMKernel
    {
        bool DebugModeEnabled { get; }
        IPCMNavigator Navigator { get; }
        string PCMDataLocation { get; }
        Version PCMFrameVersion { get; }
        string ProductBuildNumber { get; }
        object GetServiceTool(string name);
    }

    public interface IPCMNavigator
    {
        IPCMNavigatorStructure ActiveStructure { get; }
        IPCMNavigatorStructure GetStructure(DataStructureType type);
    }

    public interface IPCMNavigatorStructure
    {
        IPCMNavigatorStructureObject GetRoot();
        IPCMNavigatorStructureObject CreateObject(IPCMNavigatorStructureObject parent, string typeName);
        void InsertObject(IPCMNavigatorStructureObject nso, IPCMNavigatorStructureObject parent);
        void DeleteObject(IPCMNavigatorStructureObject nso);
    }

    public interface IPCMNavigatorStructureObject
    {
        Guid GuidValue { get; }
        string Caption { get; }
        IPCMKernel Kernel { get; }
        IPCMDataStructureObject Dso { get; }
        PCMObjectTypeInfo PCMObjectType { get; }
        IPCMNavigatorStructureObject Parent { get; }
        IPCMNavigatorStructureObject[] GetAllNodesOnObject();
    }

    public interface IPCMDataStructureObject
    {
        DataStructureObjectType DataStructureObjectType { get; }
        bool HasProperty(string name);
        object GetPropertyValue(string name);
        void SetPropertyValue(string name, object value);
        void CreatePropertySpec(PropertySpec spec);
    }

    /// <summary>
    /// The object type of a structure object: the plug-in's name and the kind of object.
    /// </summary>
    public class PCMObjectTypeInfo
    {
        public PCMObjectTypeInfo(string name, DataStructureObjectType type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; private set; }
        public DataStructureObjectType Type { get; private set; }
    }

    public class PCMVerbEventArgs : EventArgs
    {
        public PCMVerbEventArgs(IPCMNavigatorStructureObject nso)
        {
            Nso = nso;
        }

        public IPCMNavigatorStructureObject Nso { get; private set; }
    }

    public delegate void PCMVerbEventHandler(object sender, PCMVerbEventArgs e);

    /// <summary>
    /// A command of an object type that the host shows in the object's menu.
    /// </summary>
    public class PCMVerb
    {
        private readonly PCMVerbEventHandler m_handler;

        public PCMVerb(string caption, PCMVerbEventHandler handler)
        {
            Caption = caption;
            m_handler = handler;
        }

        public string Caption { get; private set; }

        public void Execute(IPCMNavigatorStructureObject nso)
        {
            m_handler(this, new PCMVerbEventArgs(nso));
        }
    }
}

namespace DRAVEVIO.PCM.Data
{
    public class PropertySpec
    {
        public PropertySpec(string name, Type type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; private set; }
        public Type Type { get; private set; }
    }
}

namespace DRAVEVIO.PCM.Data.EnumTypes
{
    public enum DataStructureType { Hierarchial, RelatedObject, SubscriptionStructure }

    public enum DataStructureObjectType
    {
        Project,
        ComputerNode,
        OPCServer,
        IEC61850Subnetwork,
        IEC61850BayElement,
        IED,
        IEC61850LogicalNodeProtection,
        IEC61850LogicalNodeSystem
    }
}

namespace DRAVEVIO.PCM.Utility.Logging
{
    public enum Category { Info, Warning, CAT_ERROR }
}

namespace DRAVEVIO.PCM.Utility.Exceptions
{
    /// <summary>
    /// A message to the host's output window; here, the console.
    /// </summary>
    public class PCMToolMessage
    {
        public PCMToolMessage(string message, Logging.Category category, string toolName = "", string objectName = "")
        {
            Console.WriteLine(category + ": " + message + (string.IsNullOrEmpty(objectName) ? "" : " (" + objectName + ")"));
        }
    }
}

namespace DRAVEVIO.PCM.PCMInterfaces.CDSInterfaces
{
    public delegate void CDSResyncControlsEventHandler(object sender, EventArgs e);

    public interface IPCMConfigurationDataServer
    {
        event CDSResyncControlsEventHandler CDSResyncControlsEvent;
        void CreateModule(IPCMNavigatorStructureObject ied, string moduleName, string productType);
        void Store(IPCMNavigatorStructureObject ied);
    }
}

namespace DRAVEVIO.PCM.PCMInterfaces.Tools
{
    public interface IPCMDocumentViewer
    {
        PCMDocumentVerbCollection GetDocumentVerbs(IPCMNavigatorStructureObject nso);
    }

    public class PCMDocumentVerb
    {
        public PCMDocumentVerb(string caption, string path)
        {
            Caption = caption;
            Path = path;
        }

        public string Caption { get; private set; }
        public string Path { get; private set; }
    }

    public class PCMDocumentVerbCollection : List<PCMDocumentVerb> { }
}

namespace DRAVEVIO.PCM.PCMInterfaces.Tools.PST
{
    public interface IPCMParameterDispatcher { }

    public interface IPCMParameterDispatcherBroker
    {
        IPCMParameterDispatcher GetParameterDispatcher();
    }

    public interface IPCMParameterDispatcherInterfaceVersionBroker { }

    public interface IParameterMenu
    {
        string Name { get; }
        string Caption { get; }
        string LinkedParameter { get; }
        IParameterMenu Parent { get; }
        List<IParameterMenu> Menus { get; }
    }

    /// <summary>
    /// A node of the parameter setting tool's menu tree; a node with a linked parameter shows it.
    /// </summary>
    public class ParameterMenu : IParameterMenu
    {
        public ParameterMenu(string name)
        {
            Name = name;
            Menus = new List<IParameterMenu>();
        }

        public string Name { get; private set; }
        public string Caption { get; set; }
        public string LinkedParameter { get; set; }
        public IParameterMenu Parent { get; set; }
        public List<IParameterMenu> Menus { get; private set; }

        public void addMenu(IParameterMenu menu)
        {
            Menus.Add(menu);
        }
    }
}

namespace DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer
{
    public enum ParameterFunction { SETTING, COMMAND }

    public interface IParameterTypeData
    {
        string NativeName { get; }
        string IEC61850Name { get; }
        string Caption { get; }
        string Format { get; }
        ParameterFunction Category { get; }
    }

    public interface IPCMParameterTypeDataBroker
    {
        IParameterTypeData[] GetParameters(IPCMNavigatorStructureObject nso);
        IParameterMenu GetParameterMenu(IPCMNavigatorStructureObject nso);
    }

    public interface IPCMParameterTypeDataInterfaceVersionBroker { }
}

namespace DRAVEVIO.PCM.PCMInterfaces.Connectivity
{
    public interface ISCLTypeData { }

    public interface ISCLTypeDataBroker
    {
        ISCLTypeData GetSCLTypeData(IPCMNavigatorStructureObject nso);
        void Unload_ad_documents(IPCMNavigatorStructureObject nso);
    }

    public interface ISCLDispatcherBroker { }
}

namespace DRAVEVIO.PCM.PCMInterfaces.Connectivity.CDS
{
    public interface IPCMCDSDispatcherBroker { }
    public interface IPCMCDSTypeDataBroker { }
}

namespace DRAVEVIO.PCM.PCMInterfaces.Tools.CRW
{
    public interface ITransactionDispatcher { }

    public interface IPCMTransactionDispatcherBroker
    {
        ITransactionDispatcher GetTransactionDispatcher(IPCMNavigatorStructureObject nso);
    }
}

namespace DRAVEVIO.PCM.PCMInterfaces.Tools.IEDUM
{
    public interface IIEDUMDispatcher { }
    public interface IIEDUMTypeDataBroker { }

    public interface IIEDUMDispatcherBroker
    {
        IIEDUMDispatcher GetIEDUMDispatcher();
        IIEDUMTypeDataBroker GetIEDUMTypeDataBroker();
    }
}

namespace DRAVEVIO.PCM.PCMInterfaces.Tools.MonitoringInterfaces
{
    public interface IPCMSignalMonitoringDispatcherBroker { }
}

namespace DRAVEVIO.PCM.PCMInterfaces.Tools.DRInterfaces
{
    public interface IPCMDRDispatcherBroker { }
}

namespace DRAVEVIO.PCM.PCMInterfaces.Communication
{
    public interface IPCMCommunicationMode_v2 { }
}

namespace DRAVEVIO.PCM.PCMInterfaces.CMTInterfaces
{
    public interface ICMTBrokers { }
}

namespace DRAVEVIO.PCM.Tools.ACTInterfaces
{
    public interface IPCMACTDispatcherBroker { }
}

namespace DRAVEVIO.PCM.Tools.LCT
{
    public interface ILCTDispatcherBroker { }
}

namespace DRAVEVIO.PCM.Tools.ICMInterfaces
{
    public interface ICMBroker { }
}

namespace DRAVEVIO.PCM.ObjectTypes
{
    /// <summary>
    /// Base class of the host's object types.
    /// </summary>
    public class GlobalizedObject { }

    public interface IPCMParameterForCommunicationBroker { }
    public interface IPCMLanguageMappingBroker { }
    public interface IPCMGetLanguageMappedParameterDataBroker { }
    public interface IPCMMenuForCommunicationBroker { }
}
