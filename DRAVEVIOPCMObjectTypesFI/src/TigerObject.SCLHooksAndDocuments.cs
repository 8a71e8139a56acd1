using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;

using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.CDSInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Connectivity;
using DRAVEVIO.PCM.PCMInterfaces.Tools;
using DRAVEVIO.PCM.PCMInterfaces.Tools.CRW;
using DRAVEVIO.PCM.PCMInterfaces.Tools.IEDUM;
using DRAVEVIO.PCM.Data.EnumTypes;

using ConPackUtilities = DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ConPackUtilities;
using SCL = DRAVEVIO.PCM.ObjectTypes.FI.Tiger.SCL;

namespace DRAVEVIO.PCM.ObjectTypes.FI
{
    public partial class TigerObject : GlobalizedObject,
        IPCMObjectType, IPCMStructureHooks, IDisposable, DRAVEVIO.PCM.PCMInterfaces.Tools.PST.IPCMParameterDispatcherBroker,
        DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer.IPCMParameterTypeDataBroker,
        DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer.IPCMParameterTypeDataInterfaceVersionBroker,
        DRAVEVIO.PCM.PCMInterfaces.Tools.MonitoringInterfaces.IPCMSignalMonitoringDispatcherBroker, DRAVEVIO.PCM.PCMInterfaces.Tools.DRInterfaces.IPCMDRDispatcherBroker,
        DRAVEVIO.PCM.PCMConfigurationWizard.IPCMConfigurationWizardBroker, IPCMParameterForCommunicationBroker, IPCMLanguageMappingBroker,
        DRAVEVIO.PCM.PCMInterfaces.Tools.PST.IPCMParameterDispatcherInterfaceVersionBroker,
        DRAVEVIO.PCM.Tools.ACTInterfaces.IPCMACTDispatcherBroker,
        DRAVEVIO.PCM.PCMInterfaces.Connectivity.CDS.IPCMCDSDispatcherBroker,
        DRAVEVIO.PCM.PCMInterfaces.Connectivity.CDS.IPCMCDSTypeDataBroker,
        DRAVEVIO.PCM.PCMInterfaces.Communication.IPCMCommunicationMode_v2,
        DRAVEVIO.PCM.Tools.LCT.ILCTDispatcherBroker,
        DRAVEVIO.PCM.PCMInterfaces.CMTInterfaces.ICMTBrokers,
        DRAVEVIO.PCM.PCMInterfaces.Connectivity.ISCLDispatcherBroker,
        DRAVEVIO.PCM.PCMInterfaces.Connectivity.ISCLTypeDataBroker,
        DRAVEVIO.PCM.PCMInterfaces.Tools.CRW.IPCMTransactionDispatcherBroker,
        DRAVEVIO.PCM.PCMInterfaces.Tools.IEDUM.IIEDUMDispatcherBroker,
        DRAVEVIO.PCM.PCMInterfaces.IPCMProjectHooks,
        DRAVEVIO.PCM.Tools.ICMInterfaces.ICMBroker,
        PCMInterfaces.Tools.IPCMDocumentViewer,
        DRAVEVIO.PCM.ObjectTypes.IPCMGetLanguageMappedParameterDataBroker, //-- Language mapping
        IPCMMenuForCommunicationBroker, IPCMLocalization_v3, IPCMLocalization_v2, IPCMLocalization
    {
        #region IPCMCDSTypeDataBroker Members

        /// <summary>
        /// Gets Substation Control and Logic Type Data
        /// </summary>
        /// <param name="nso">SCL subscription</param>
        /// <returns>SCL Type Data of Tiger</returns>
        public ISCLTypeData GetSCLTypeData(IPCMNavigatorStructureObject nso)
        {
            // load XmlDocument
            string sDocumentPath = string.Empty;

            // A failure to resolve the device file path is swallowed on purpose. The empty path
            // that results sends the code to the fallback below instead of aborting the export.
            try
            {
                // Get device file path

                sDocumentPath = ConPackUtilities.ConPackUtilities.GetDeviceFilePath(GetParentIEDNso(nso));
            }
            catch
            {
            }

            // If there is no device file, or the path names a file that does not exist, the AD
            // file path is used instead. From here on sDocumentPath is the file that feeds the main
            // document cache.
            if (string.IsNullOrEmpty(sDocumentPath) || !File.Exists(sDocumentPath) )
            sDocumentPath = ConPackUtilities.ConPackUtilities.GetADFilePath(GetParentIEDNso(nso));

            // The caches can be null here, because Unload_ad_documents with a null nso drops both
            // dictionaries. They are created again lazily on the next call.
            if (ad_documents == null)
                ad_documents = new Dictionary<Guid, XmlDocument>();

            if (ad_type_data_documents == null)
                ad_type_data_documents = new Dictionary<Guid, XmlDocument>();


            // Each IED subscription guid gets an entry in both caches, with null meaning "load on
            // demand". The indexer reads below rely on these keys existing.
            if (!ad_documents.ContainsKey(nso.GuidValue))
                ad_documents.Add(nso.GuidValue, null);


            if (!ad_type_data_documents.ContainsKey(nso.GuidValue))
                ad_type_data_documents.Add(nso.GuidValue, null);

            string[] splitArr;

            string tempCheck;
            string tempCheck1;
            string exportPath;

            if (ad_documents[nso.GuidValue] != null)
            {
                splitArr = ad_documents[nso.GuidValue].BaseURI.Split(new Char[] { '/' });
                tempCheck = "t_conf_1";     //Just some random string not equal to anything
                tempCheck1 = "t_conf_2";     //Just some random string not equal to anything
                if (splitArr.Length > 0)
                    tempCheck = splitArr[splitArr.Length - 1].ToUpper().Trim();

                splitArr = sDocumentPath.Split(new Char[] { '\\' });
                if (splitArr.Length > 0)
                    tempCheck1 = splitArr[splitArr.Length - 1].ToUpper().Trim();

                // The file name has changed since this guid was cached, so the cached document is
                // dropped and reloaded below.
                if (tempCheck != tempCheck1)
                {
                    ad_documents[nso.GuidValue] = null;

                }

            }
            // A reload also throws away temp folders extracted for the previous document.
            // DeleteSCLDispatcherTempFiles leaves the list null, so a new list must be assigned
            // right after it. Otherwise the SCLTypeData constructor, which takes the list by ref,
            // would get null.
            if (ad_documents[nso.GuidValue] == null)
            {

                ad_documents[nso.GuidValue] = new XmlDocument();
                ad_documents[nso.GuidValue].PreserveWhitespace = false;
                // With no resolver, external DTDs and entities referenced by the file are not
                // fetched while it loads.
                ad_documents[nso.GuidValue].XmlResolver = null;
                // Load throws if the file is missing or malformed. Nothing here catches it, so the
                // caller sees the failure, and the cache entry stays as a fresh empty XmlDocument.
                ad_documents[nso.GuidValue].Load(sDocumentPath);
                DeleteSCLDispatcherTempFiles();
                l_SclDispTempFolders = new List<string>();
            }

            //check if both adDocumetn are same insted of above chek
            exportPath = ConPackUtilities.ConPackUtilities.GetADFilePath(GetParentIEDNso(nso));
            // When the device file and the AD file are the same path, one document instance serves
            // both roles instead of being parsed twice.
            if (exportPath == sDocumentPath)
            {
                ad_type_data_documents[nso.GuidValue] = ad_documents[nso.GuidValue];
            }
            else
            {
                // This is the same file-name check as for the device document, but made against
                // the AD export path. It keeps the type-data cache tied to the file it was read
                // from.
                if (ad_type_data_documents[nso.GuidValue] != null)
                {
                    splitArr = ad_type_data_documents[nso.GuidValue].BaseURI.Split(new Char[] { '/' });
                    tempCheck = "t_conf_1";     //Just some random string not equal to anything
                    tempCheck1 = "t_conf_2";     //Just some random string not equal to anything
                    if (splitArr.Length > 0)
                        tempCheck = splitArr[splitArr.Length - 1].ToUpper().Trim();

                    splitArr = exportPath.Split(new Char[] { '\\' });
                    if (splitArr.Length > 0)
                        tempCheck1 = splitArr[splitArr.Length - 1].ToUpper().Trim();

                    if (tempCheck != tempCheck1)
                    {
                        ad_type_data_documents[nso.GuidValue] = null;

                    }
                }
                if (ad_type_data_documents[nso.GuidValue] == null)
                {
                    ad_type_data_documents[nso.GuidValue] = new XmlDocument();
                    ad_type_data_documents[nso.GuidValue].PreserveWhitespace = false;
                    ad_type_data_documents[nso.GuidValue].XmlResolver = null;
                    ad_type_data_documents[nso.GuidValue].Load(exportPath);
                    // Loading a new type-data document also invalidates the extracted temp
                    // folders. The list must again be recreated after the delete nulls it.
                    DeleteSCLDispatcherTempFiles();
                    l_SclDispTempFolders = new List<string>();
                }
            }

            Version frameVersion;
            int buildNum;
            frameVersion = nso.Kernel.PCMFrameVersion;
            buildNum = -1;
            // A missing or non-numeric build number gives -1, which can never pass the "> 260"
            // test. Such hosts always get the original SCLTypeData.
            if (!int.TryParse(nso.Kernel.ProductBuildNumber, out buildNum))
                buildNum = -1;
            // The V2 type data is used only when the frame version is known, the build number is
            // above 260, and the frame version is anything other than exactly 2.0. For example,
            // frame 2.0 with build 300 still gets the original type data.
            if (frameVersion != null && buildNum > 260 && (frameVersion.Major != 2 || frameVersion.Minor != 0))
            {
                return GetV2SCLTypeData(nso);
            }
            // Both documents must already be loaded for this guid. The type data receives them,
            // along with the temp-folder list by ref so it can record folders it extracts.
            return new SCL.SCLTypeData(nso, ref l_SclDispTempFolders, ad_documents[nso.GuidValue], ad_type_data_documents[nso.GuidValue]);
        }
        /// <summary>
        /// Gets Substation Control and Logic Type Data in V2 interface
        /// </summary>
        /// <param name="nso">SCL subscription</param>
        /// <returns>SCL Type Data of Tiger</returns>
        private ISCLTypeData GetV2SCLTypeData(IPCMNavigatorStructureObject nso)
        {
            // This relies on GetSCLTypeData having just filled both cache entries for this guid.
            // Calling it any other way may pass null documents.
            return new SCL.SCLTypeData_2(nso, ref l_SclDispTempFolders, ad_documents[nso.GuidValue], ad_type_data_documents[nso.GuidValue]);
        }

        /// <summary>
        /// This method deletes all the temp files after done with generation of signals
        /// </summary>
        private void DeleteSCLDispatcherTempFiles()
        {
            // Suppressed exceptions because there is no reason for  PCM600 to end when it cannot delete the extracted files.
            try
            {
                // Deletion is best effort. The first failure ends the loop, so any later folders
                // in the list are left on disk.
                foreach (string sTempFolderPath in l_SclDispTempFolders)
                {
                    if (Directory.Exists(sTempFolderPath))
                        Directory.Delete(sTempFolderPath, true);
                }
            }
            catch
            {
            }

            // The list is always left null, even after a failure. Callers that go on to use it
            // must assign a new list.
            l_SclDispTempFolders = null;
        }

        /// <summary>
        /// Unloads device configuration from current kernel execution. This should be called right after SCL generation of a particular serial number is completed
        /// </summary>
        public void Unload_ad_documents(IPCMNavigatorStructureObject nso)
        {
            // With an nso, only that guid's documents are released. With null, or when the caches
            // are already dropped, both whole caches are dropped, and GetSCLTypeData rebuilds them
            // on its next call.
            if (nso != null && ad_documents != null)
            {
                ad_documents[nso.GuidValue] = null;
                ad_type_data_documents[nso.GuidValue] = null;
                // Remove leaves no key behind, so a later GetSCLTypeData adds it again and reloads
                // from disk.
                ad_documents.Remove(nso.GuidValue);
                ad_type_data_documents.Remove(nso.GuidValue);
            }
            else
            {
                ad_documents = null;
                ad_type_data_documents = null;
            }

        }

        #endregion

        #region IPCMTransactionDispatcher Members

        /// <summary>
        /// Gets transaction dispatcher for signals
        /// </summary>
        /// <param name="nso">IED nso</param>
        /// <returns>Transaction dispatcher object</returns>
        public DRAVEVIO.PCM.PCMInterfaces.Tools.CRW.ITransactionDispatcher GetTransactionDispatcher(IPCMNavigatorStructureObject nso)
        {
            // A new transaction clears the temp folders and marks this IED's cached documents
            // stale. The next SCL request then reads the files fresh. The null checks are needed
            // because the caches may have been dropped entirely.
            DeleteSCLDispatcherTempFiles();
            l_SclDispTempFolders = new List<string>();
            if (ad_documents != null && ad_documents.ContainsKey(nso.GuidValue))
                ad_documents[nso.GuidValue] = null;

            if (ad_type_data_documents != null && ad_type_data_documents.ContainsKey(nso.GuidValue))
                ad_type_data_documents[nso.GuidValue] = null;

            return new DRAVEVIO.PCM.ObjectTypes.FI.Tiger.CRW.TransactionDispatcher();
        }

        #endregion

        #region IIEDUMDispatcherBroker Members

        /// <summary>
        /// Gets I/O boards update dispatcher
        /// </summary>
        /// <returns></returns>
        public DRAVEVIO.PCM.PCMInterfaces.Tools.IEDUM.IIEDUMDispatcher GetIEDUMDispatcher()
        {
            return new DRAVEVIO.PCM.ObjectTypes.FI.Tiger.IEDUM.IEDUMDispatcher();
        }

        #endregion

        #region IIEDUMTypeDataBroker Members

        public DRAVEVIO.PCM.PCMInterfaces.Tools.IEDUM.IIEDUMTypeDataBroker GetIEDUMTypeDataBroker()
        {
            return new DRAVEVIO.PCM.ObjectTypes.FI.Tiger.IEDUM.IEDUMTypeDataBroker();
        }

        #endregion

        #region IPCMProjectHooks Members

        /// <summary>
        /// Called before a project is closed.
        /// </summary>
        /// <param name="serverName">The server name.</param>
        /// <param name="projectName">The name of the project being closed.</param>
        /// <param name="projectGuidValue">The guid of the project.</param>
        /// <param name="phase">The phase of the hook.</param>
        public void ProjectClose(string serverName, string projectName, string projectGuidValue, DRAVEVIO.PCM.PCMInterfaces.HookPhase phase)
        {
        }

        /// <summary>
        /// Called before or after a project is copied.
        /// </summary>
        /// <param name="sourceServerName">The name of the source server.</param>
        /// <param name="sourceProjectName">The name of the source project.</param>
        /// <param name="sourceProjectGuidValue">The source project's guid.</param>
        /// <param name="targetServerName">The name of the target server.</param>
        /// <param name="targetProjectName">The name of the target project.</param>
        /// <param name="targetProjectGuidValue">The target project's guid.</param>
        /// <param name="phase">The phase of the hook.</param>
        public void ProjectCopy(string sourceServerName, string sourceProjectName, string sourceProjectGuidValue, string targetServerName, string targetProjectName, string targetProjectGuidValue, DRAVEVIO.PCM.PCMInterfaces.HookPhase phase)
        {
        }

        /// <summary>
        /// Called before a project is created.
        /// </summary>
        /// <param name="serverName">The name of the server.</param>
        /// <param name="projectName">The name of the project.</param>
        /// <param name="projectGuidValue">The guid of the project.</param>
        /// <param name="phase">The phase of the hook.</param>
        public void ProjectCreate(string serverName, string projectName, string projectGuidValue, DRAVEVIO.PCM.PCMInterfaces.HookPhase phase)
        {
        }

        /// <summary>
        /// Called before a project is deleted.
        /// </summary>
        /// <param name="serverName">The name of the server.</param>
        /// <param name="projectName">The name of the project.</param>
        /// <param name="projectGuidValue">The guid of the project.</param>
        /// <param name="phase">The phase of the hook.</param>
        public void ProjectDelete(string serverName, string projectName, string projectGuidValue, DRAVEVIO.PCM.PCMInterfaces.HookPhase phase)
        {
        }

        /// <summary>
        /// Called when a project is being exported.
        /// </summary>
        /// <param name="dataLocation">The path and file where the project is being exported.</param>
        /// <param name="serverName">The name of the server.</param>
        /// <param name="projectName">The name of the project.</param>
        /// <param name="projectGuidValue">The guid of the project.</param>
        public void ProjectExport(string dataLocation, string serverName, string projectName, string projectGuidValue)
        {
        }

        /// <summary>
        /// Called when a project is being imported.
        /// </summary>
        /// <param name="dataLocation">The path and file from where the project is being imported.</param>
        /// <param name="serverName">The name of the server.</param>
        /// <param name="projectName">The name of the project.</param>
        /// <param name="projectGuidValue">The guid of the project.</param>
        public void ProjectImport(string dataLocation, string serverName, string projectName, string projectGuidValue)
        {
        }

        /// <summary>
        /// Called before or after a project is moved.
        /// </summary>
        /// <param name="sourceServerName">The name of the source server.</param>
        /// <param name="targetServerName">The name of the target server.</param>
        /// <param name="projectName">The name of the project.</param>
        /// <param name="projectGuidValue">The guid of the project.</param>
        /// <param name="phase">The phase of the hook.</param>
        public void ProjectMove(string sourceServerName, string targetServerName, string projectName, string projectGuidValue, DRAVEVIO.PCM.PCMInterfaces.HookPhase phase)
        {
        }

        /// <summary>
        /// Called after a project is opened.  
        /// </summary>
        /// <param name="serverName">The server name.</param>
        /// <param name="projectName">The name of the project being opened.</param>
        /// <param name="projectGuidValue">The guid of the project.</param>
        /// <param name="phase">The phase of the hook.</param>
        public void ProjectOpen(string serverName, string projectName, string projectGuidValue, DRAVEVIO.PCM.PCMInterfaces.HookPhase phase)
        {
            // for backward compability 
            // need to go through all subscriptions and set last crw value to false

            if (phase == HookPhase.Post)
            {
                // This block runs only in the Post phase, once the project is open. It also
                // subscribes to the resync event on every open, so the handler is attached once
                // per open project.
                IPCMNavigatorStructureObject Nso = null;
                List<IPCMNavigatorStructureObject> IEDs = new List<IPCMNavigatorStructureObject>();
                IPCMConfigurationDataServer cds = (IPCMConfigurationDataServer)kernel.GetServiceTool("ConfigurationDataServer");
                cds.CDSResyncControlsEvent += new CDSResyncControlsEventHandler(cds_CDSResyncControlsEvent);
                Nso = kernel.Navigator.GetStructure(DataStructureType.SubscriptionStructure).GetRoot();
                IEDs = ConPackUtilities.ConPackUtilities.GetChildNsos(Nso, DataStructureObjectType.IED);

                foreach (IPCMNavigatorStructureObject ied in IEDs)
                {
                    // Only IEDs whose object type matches this plug-in are touched. Each one has
                    // its CRW-ongoing flag cleared so that a flag left set from an earlier session
                    // does not block work.
                    if (ied.PCMObjectType.Name == this.Name)
                    {
                        ConPackUtilities.ConPackUtilities.SetCRWOngoing(ied, false);
                        // The revision is written only where the property already exists. Objects
                        // without it are not given a new property.
                        if (ied.Dso.HasProperty("ConPackRevision"))
                            ied.Dso.SetPropertyValue("ConPackRevision", connpackVersion);
                    }
                }
            }
        }

        #endregion

        #region IPCMDocumentVerbs Members

        /// <summary>
        /// Considering language and IEC/ANSI standard documents are found for a particular language
        /// if selected language folder does not contain any documents or selected language folder is not found
        /// take all documents from IEC standard and load it.
        /// </summary>
        /// <param name="nso">subscription</param>
        /// <returns>Verb list</returns>
        public DRAVEVIO.PCM.PCMInterfaces.Tools.PCMDocumentVerbCollection GetDocumentVerbs(IPCMNavigatorStructureObject nso)
        {
            // Create a new collection to hold the resource manager names and the document paths
            PCMDocumentVerbCollection oVerbIDs = new PCMDocumentVerbCollection();

            string sProduct = "";
            string sRelPath = "Documents";
            string sDefaultOption = "Documents";

            string sARHelpPath = "";
            string sLabelPrintPath = "";
            string sTechnicalManualPath = "";
            string sDNPPointListPath = "";
            string sIEC103PointListPath = "";
            string sModbusPointListPath = "";
            // This label is appended to the AR helper launch argument, after the quoted manual
            // path.
            string arInfoLabel = "154";

            // Lets find the path for the Tiger folder in the ComponentPack as supplied 
            sProduct = System.IO.Path.GetDirectoryName(this.GetType().Assembly.Location);

            // Documents sit two levels above the assembly's folder. For an assembly in
            // ...\Pack\Bin\X, this gives ...\Pack.
            sProduct = System.IO.Directory.GetParent(sProduct).Parent.FullName;

            // The last-resort folder is Documents\EN\IEC under the pack root.
            sDefaultOption = Path.Combine(Path.Combine(Path.Combine(sProduct, sDefaultOption), "EN"), "IEC");

            // The lookup falls back in order: Documents\<language>\<standard>, then
            // Documents\<language>\IEC, then Documents\EN\IEC.
            sRelPath = Path.Combine(Path.Combine(Path.Combine(sProduct, sRelPath), ConPackUtilities.ConPackUtilities.GetLanguage(nso)), ConPackUtilities.ConPackUtilities.GetStandard(nso));
            if (!Directory.Exists(sRelPath))
            {
                sRelPath = Path.Combine(Path.Combine(Path.Combine(sProduct, "Documents"), ConPackUtilities.ConPackUtilities.GetLanguage(nso)), "IEC");
                if (!Directory.Exists(sRelPath))
                    sRelPath = sDefaultOption;
            }
            // Loop through the files found in the document directory 
            try
            {
                // If the folder is missing, GetFiles throws. The catch below then logs the failure
                // and leaves both tool paths empty, so neither tool verb is added.
                string[] sFileLocations = System.IO.Directory.GetFiles(sRelPath);

                foreach (string sFile in sFileLocations)
                {
                    // The name test is case sensitive but the extension test is not. If several
                    // files match, the last one enumerated wins.
                    if (Path.GetFileName(sFile).StartsWith("AutoReclosingHelp") && string.Compare(Path.GetExtension(sFile), ".exe", true) == 0)
                        sARHelpPath = sFile;

                    if (Path.GetFileName(sFile).StartsWith("LabelPrint") && string.Compare(Path.GetExtension(sFile), ".exe", true) == 0)
                        sLabelPrintPath = sFile;
                }

                if (sARHelpPath == "")
                {
                    // A tool missing from the language folder is looked for in the default folder,
                    // separately for each tool.
                    sFileLocations = System.IO.Directory.GetFiles(sDefaultOption);

                    foreach (string sFile in sFileLocations)
                    {
                        if (Path.GetFileName(sFile).StartsWith("AutoReclosingHelp") && string.Compare(Path.GetExtension(sFile), ".exe", true) == 0)
                            sARHelpPath = sFile;
                    }
                }

                if (sLabelPrintPath == "")
                {
                    sFileLocations = System.IO.Directory.GetFiles(sDefaultOption);

                    foreach (string sFile in sFileLocations)
                    {
                        if (Path.GetFileName(sFile).StartsWith("LabelPrint") && string.Compare(Path.GetExtension(sFile), ".exe", true) == 0)
                            sLabelPrintPath = sFile;
                    }
                }
            }
            catch (Exception ex)
            {
                // A PCMToolMessage is constructed here to report the failure at Info level, and
                // the method carries on so the manuals can still be listed.
                new DRAVEVIO.PCM.Utility.Exceptions.PCMToolMessage("Getting AR Helper path failed. " + ex.Message, DRAVEVIO.PCM.Utility.Logging.Category.Info);
            }


            // Add the product verbs


            try
            {
                // below is done to implement customer specific manuals which is important for the IEC 61850 Gateway
                // they have a special installation manual which has both serial and IEC 61850

                if (File.Exists(Path.Combine(sRelPath, "615 Series Installation Manual_E.pdf")))
                    oVerbIDs.Add(new PCMDocumentVerb(resourceManager.GetString("installationManual")
                        , Path.Combine(sRelPath, "615 Series Installation Manual_E.pdf")));
                else if (File.Exists(Path.Combine(sDefaultOption, "615 Series Installation Manual_E.pdf")))
                    oVerbIDs.Add(new PCMDocumentVerb(resourceManager.GetString("installationManual")
                        , Path.Combine(sDefaultOption, "615 Series Installation Manual_E.pdf")));

                // Each manual comes from the language folder first, then from the default folder.
                // If it is in neither, it simply gets no verb. Any exception in this block skips
                // the rest of the manuals silently.
                if (File.Exists(Path.Combine(sRelPath, "615 Series DNP 3.0 Communication Protocol Manual_A.pdf")))
                    oVerbIDs.Add(new PCMDocumentVerb(resourceManager.GetString("dnpManual")
                        , Path.Combine(sRelPath, "615 Series DNP 3.0 Communication Protocol Manual_A.pdf")));
                else if (File.Exists(Path.Combine(sDefaultOption, "615 Series DNP 3.0 Communication Protocol Manual_A.pdf")))
                    oVerbIDs.Add(new PCMDocumentVerb(resourceManager.GetString("dnpManual")
                        , Path.Combine(sDefaultOption, "615 Series DNP 3.0 Communication Protocol Manual_A.pdf")));

                if (File.Exists(Path.Combine(sRelPath, "615 Series IEC 60870-5-103 Communication Protocol Manual_A.pdf")))
                    oVerbIDs.Add(new PCMDocumentVerb(resourceManager.GetString("iec103Manual")
                        , Path.Combine(sRelPath, "615 Series IEC 60870-5-103 Communication Protocol Manual_A.pdf")));
                else if (File.Exists(Path.Combine(sDefaultOption, "615 Series IEC 60870-5-103 Communication Protocol Manual_A.pdf")))
                    oVerbIDs.Add(new PCMDocumentVerb(resourceManager.GetString("iec103Manual")
                        , Path.Combine(sDefaultOption, "615 Series IEC 60870-5-103 Communication Protocol Manual_A.pdf")));

                if (File.Exists(Path.Combine(sRelPath, "615 Series Modbus Communication Protocol Manual_E.pdf")))
                    oVerbIDs.Add(new PCMDocumentVerb(resourceManager.GetString("modbusManual")
                        , Path.Combine(sRelPath, "615 Series Modbus Communication Protocol Manual_E.pdf")));
                else if (File.Exists(Path.Combine(sDefaultOption, "615 Series Modbus Communication Protocol Manual_E.pdf")))
                    oVerbIDs.Add(new PCMDocumentVerb(resourceManager.GetString("modbusManual")
                        , Path.Combine(sDefaultOption, "615 Series Modbus Communication Protocol Manual_E.pdf")));

                if (File.Exists(Path.Combine(sRelPath, "615 Series Operation Manual_A.pdf")))
                    oVerbIDs.Add(new PCMDocumentVerb(resourceManager.GetString("operationManual")
                        , Path.Combine(sRelPath, "615 Series Operation Manual_A.pdf")));
                else if (File.Exists(Path.Combine(sDefaultOption, "615 Series Operation Manual_A.pdf")))
                    oVerbIDs.Add(new PCMDocumentVerb(resourceManager.GetString("operationManual")
                        , Path.Combine(sDefaultOption, "615 Series Operation Manual_A.pdf")));

                if (File.Exists(Path.Combine(sRelPath, "REF615 2.0 IEC Application Manual_D.pdf")))
                    oVerbIDs.Add(new PCMDocumentVerb(resourceManager.GetString("applicationManual"), Path.Combine(sRelPath, "REF615 2.0 IEC Application Manual_D.pdf")));
                else if (File.Exists(Path.Combine(sDefaultOption, "REF615 2.0 IEC Application Manual_D.pdf")))
                    oVerbIDs.Add(new PCMDocumentVerb(resourceManager.GetString("applicationManual"), Path.Combine(sDefaultOption, "REF615 2.0 IEC Application Manual_D.pdf")));

                // The path is added like this to enable AR Tool to work
                if (File.Exists(Path.Combine(sRelPath, "REF615 2.0 IEC Technical Manual_D.pdf")))
                {
                    // This path is kept because the AR helper verb below passes it to the tool as
                    // an argument.
                    sTechnicalManualPath = Path.Combine(sRelPath, "REF615 2.0 IEC Technical Manual_D.pdf");
                    oVerbIDs.Add(new PCMDocumentVerb(resourceManager.GetString("technicalManual"), sTechnicalManualPath));
                }
                else if (File.Exists(Path.Combine(sDefaultOption, "REF615 2.0 IEC Technical Manual_D.pdf")))
                {
                    sTechnicalManualPath = Path.Combine(sDefaultOption, "REF615 2.0 IEC Technical Manual_D.pdf");
                    oVerbIDs.Add(new PCMDocumentVerb(resourceManager.GetString("technicalManual"), sTechnicalManualPath));
                }

                if (File.Exists(Path.Combine(sRelPath, "REF615 2.0 IEC DNP 3.0 Point List Manual_A.pdf")))
                {
                    sDNPPointListPath = Path.Combine(sRelPath, "REF615 2.0 IEC DNP 3.0 Point List Manual_A.pdf");
                    oVerbIDs.Add(new PCMDocumentVerb(resourceManager.GetString("dnpPointList"), sDNPPointListPath));
                }
                else if (File.Exists(Path.Combine(sDefaultOption, "REF615 2.0 IEC DNP 3.0 Point List Manual_A.pdf")))
                {
                    sDNPPointListPath = Path.Combine(sDefaultOption, "REF615 2.0 IEC DNP 3.0 Point List Manual_A.pdf");
                    oVerbIDs.Add(new PCMDocumentVerb(resourceManager.GetString("dnpPointList"), sDNPPointListPath));
                }

                if (File.Exists(Path.Combine(sRelPath, "REF615 2.0 IEC 60870-5-103 Point List Manual_A.pdf")))
                {
                    sIEC103PointListPath = (Path.Combine(sRelPath, "REF615 2.0 IEC 60870-5-103 Point List Manual_A.pdf"));
                    oVerbIDs.Add(new PCMDocumentVerb(resourceManager.GetString("iec103PointList"), sIEC103PointListPath));
                }
                else if (File.Exists(Path.Combine(sDefaultOption, "REF615 2.0 IEC 60870-5-103 Point List Manual_A.pdf")))
                {
                    sIEC103PointListPath = Path.Combine(sDefaultOption, "REF615 2.0 IEC 60870-5-103 Point List Manual_A.pdf");
                    oVerbIDs.Add(new PCMDocumentVerb(resourceManager.GetString("iec103PointList"), sIEC103PointListPath));
                }

                if (File.Exists(Path.Combine(sRelPath, "REF615 2.0 IEC Modbus Point List Manual_B.pdf")))
                {
                    sModbusPointListPath = Path.Combine(sRelPath, "REF615 2.0 IEC Modbus Point List Manual_B.pdf");
                    oVerbIDs.Add(new PCMDocumentVerb(resourceManager.GetString("modbusPointList"), sModbusPointListPath));
                }
                else if (File.Exists(Path.Combine(sDefaultOption, "REF615 2.0 IEC Modbus Point List Manual_B.pdf")))
                {
                    sModbusPointListPath = Path.Combine(sDefaultOption, "REF615 2.0 IEC Modbus Point List Manual_B.pdf");
                    oVerbIDs.Add(new PCMDocumentVerb(resourceManager.GetString("modbusPointList"), sModbusPointListPath));
                }
                //customer specific doc for IEC61850 gateway
                if (File.Exists(Path.Combine(sRelPath, "615 Series IEC61850 Engineering Guide_C.pdf")))
                {
                    // This reuses the Modbus point list variable only as a temporary. Its value is
                    // not read after this point.
                    sModbusPointListPath = Path.Combine(sRelPath, "615 Series IEC61850 Engineering Guide_C.pdf");
                    oVerbIDs.Add(new PCMDocumentVerb(resourceManager.GetString("iec61850EngineeringGuide"), sModbusPointListPath));
                }
                else if (File.Exists(Path.Combine(sDefaultOption, "615 Series IEC61850 Engineering Guide_C.pdf")))
                {
                    sModbusPointListPath = Path.Combine(sDefaultOption, "615 Series IEC61850 Engineering Guide_C.pdf");
                    oVerbIDs.Add(new PCMDocumentVerb(resourceManager.GetString("iec61850EngineeringGuide"), sModbusPointListPath));
                }
            }
            catch { }

            // File.Exists returns false for an empty path, so the verb appears only when the
            // helper was found.
            if (File.Exists(sARHelpPath))
            {
                PCMDocumentVerb oVerb = new PCMDocumentVerb(resourceManager.GetString("arHelper"), sARHelpPath);

                if (!string.IsNullOrEmpty(sTechnicalManualPath))
                {
                    // The argument is appended after '?', giving for example:
                    // tool.exe?"C:\Docs\manual.pdf" 154. Without a technical manual, the helper is
                    // added with no argument.
                    oVerb = new PCMDocumentVerb(resourceManager.GetString("arHelper"), sARHelpPath + "?\"" + sTechnicalManualPath + "\" " + arInfoLabel); //-- AR Tool Language mapping
                }

                oVerbIDs.Add(oVerb);
            }

            if (File.Exists(sLabelPrintPath))
            {
                string prodcode = null;
                string sLabelPrintInfo = "";
                try
                {
                    // An order code of 15 characters or more passes the label tool the characters
                    // at indexes 3, 13 and 14, joined. For example, "ABCDEFGHIJKLMNO" gives
                    // ?"<tool folder>\DNO". A shorter code gives no argument at all.
                    if (nso.Dso.HasProperty("OrderCode") && nso.Dso.GetPropertyValue("OrderCode") != null)
                    {
                        prodcode = nso.Dso.GetPropertyValue("OrderCode").ToString();
                        // The length check is required because Substring(14, 1) throws on strings
                        // shorter than 15 characters.
                        if (prodcode.Length > 14)
                        {
                            sLabelPrintInfo += "?\"";
                            sLabelPrintInfo += Path.GetDirectoryName(sLabelPrintPath) + Path.DirectorySeparatorChar;
                            sLabelPrintInfo += prodcode.Substring(3, 1);
                            sLabelPrintInfo += prodcode.Substring(13, 1);
                            sLabelPrintInfo += prodcode.Substring(14, 1);
                            sLabelPrintInfo += "\"";

                        }
                    }
                    else
                    {
                        // With no order code, or if reading it fails, the tool is pointed at
                        // "default" in its own folder.
                        sLabelPrintInfo += "?\"";
                        sLabelPrintInfo += Path.GetDirectoryName(sLabelPrintPath) + Path.DirectorySeparatorChar;
                        sLabelPrintInfo += "default";
                        sLabelPrintInfo += "\"";
                    }
                }
                catch
                {
                    sLabelPrintInfo += "?\"";
                    sLabelPrintInfo += Path.GetDirectoryName(sLabelPrintPath) + Path.DirectorySeparatorChar;
                    sLabelPrintInfo += "default";
                    sLabelPrintInfo += "\"";
                }
                // The verb target is the exe path with the '?' argument glued on directly, with no
                // separator.
                PCMDocumentVerb oVerb = new PCMDocumentVerb(resourceManager.GetString("labelPrinting"), sLabelPrintPath + sLabelPrintInfo);

                oVerbIDs.Add(oVerb);
            }

            return oVerbIDs;
        }

        #endregion

    }
}
