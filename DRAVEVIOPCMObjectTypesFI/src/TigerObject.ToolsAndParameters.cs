/*
 * Provides the IED object's tool menu actions and builds its parameter type data from an
 * application description XML file. wizard_Click stores the clicked node in activeWizNso, and the
 * wizard's finish and cancel handlers later clear that reference or delete the node, so they
 * depend on wizard_Click having run first. The type data importer copies a chosen XML file over
 * the node's description files, places the node under a computer node, then a server node, then a
 * subnetwork, and sets placeholder order data. GetParameters turns the node's FunctionID into a
 * "shortName+typeName" key and looks it up in collectedParameters, a dictionary keyed by parent
 * IED GUID whose values map keys to parameter lists. On a miss it parses the whole description
 * file, caches every section it finds, and then looks the key up again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Text;
using System.Resources;
using DRAVEVIO.PCM.Data;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Communication;
using DRAVEVIO.PCM.PCMInterfaces.Connectivity;
using DRAVEVIO.PCM.PCMInterfaces.Connectivity.CDS;
using DRAVEVIO.PCM.PCMInterfaces.Tools;
using DRAVEVIO.PCM.PCMInterfaces.Tools.PST;
using DRAVEVIO.PCM.PCMInterfaces.Tools.IEDUM;
using DRAVEVIO.PCM.PCMInterfaces.Tools.CRW;
using DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer;
using DRAVEVIO.PCM.PCMConfigurationWizard;
using DRAVEVIO.PCM.ObjectTypes;
using DRAVEVIO.PCM.ObjectTypes.FI;
using DRAVEVIO.PCM.Tools.ACTInterfaces;
using DRAVEVIO.PCM.Tools.LCT;
using DRAVEVIO.PCM.PCMInterfaces.CMTInterfaces;
using DRAVEVIO.PCM.Tools.ICMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Tools.MonitoringInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Tools.DRInterfaces;
using DRAVEVIO.PCM.Utility.Exceptions;
using System.Security.Principal;
using Logging = DRAVEVIO.PCM.Utility.Logging;
using ConPackUtilities = DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ConPackUtilities;

namespace DRAVEVIO.PCM.ObjectTypes.FI
{
    public partial class TigerObject : GlobalizedObject, //Base ConPack interfaces
        IPCMObjectType, IPCMStructureHooks, IPCMProjectHooks, IDisposable,
        IPCMLocalization_v3, IPCMLocalization_v2, IPCMLocalization,

        //Tools
        IPCMParameterDispatcherBroker, IPCMParameterDispatcherInterfaceVersionBroker, IPCMDRDispatcherBroker,
        IPCMSignalMonitoringDispatcherBroker, IPCMDocumentViewer,
        
        //Type Data
        IPCMParameterTypeDataBroker, IPCMParameterTypeDataInterfaceVersionBroker, IPCMACTDispatcherBroker, IPCMCDSTypeDataBroker,
        ISCLTypeDataBroker, ICMBroker, ILCTDispatcherBroker,
        
        //Dispatcher
        ICMTBrokers, IPCMParameterForCommunicationBroker, IPCMLanguageMappingBroker,
        IPCMTransactionDispatcherBroker, IIEDUMDispatcherBroker, ISCLDispatcherBroker, IPCMCDSDispatcherBroker,
        IPCMGetLanguageMappedParameterDataBroker,
        
        //GUI
        IPCMConfigurationWizardBroker, IPCMCommunicationMode_v2, IPCMMenuForCommunicationBroker
    {
        #region Tool Menu Handlers

        /// <summary>
        /// Development helper. After a prompt with a single OK button, it asks ConPackUtilities to
        /// populate the clicked node's CDS with a fixed list of logical device and node names and a
        /// fixed type string. It reports only the boolean outcome; any exception from the call is
        /// not caught in this handler.
        /// </summary>
        private void addHWModules_Click(object sender, PCMVerbEventArgs e)
        {
            ConPackUtilities.ConPackUtilities cpUtils = new DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ConPackUtilities.ConPackUtilities();
            // Names with an "LD0." prefix are qualified by logical device, and the rest are bare
            // names. typeDataImporter_Click reuses the first four of these names.
            List<string> ioNames = new List<string>();
            ioNames.Add("LD0.XGGIO120");
            ioNames.Add("LD0.LEDGGIO1");
            ioNames.Add("LD0.XGGIO100");
            ioNames.Add("LD0.XGGIO110");
            ioNames.Add("LD0.XGGIO130");
            ioNames.Add("LD0.LLN0");
            ioNames.Add("CSWI1");
            ioNames.Add("XCBR1");
            ioNames.Add("LPHD1");
            ioNames.Add("IHMI1");
            ioNames.Add("GSAL1");
            ioNames.Add("RMSTA1");
            ioNames.Add("RMSTA2");
            ioNames.Add("RMSTA3");
            ioNames.Add("RMSTA4");
            ioNames.Add("ILTCTR1");
            ioNames.Add("RESTCTR1");
            ioNames.Add("RESTVTR1");

            // The box offers only an OK button, so this check works as an acknowledgement rather
            // than a choice.
            if(MessageBox.Show("Clicking OK will create HW modules to CDS.\nOnly for development purposes.","Create HW modules",MessageBoxButtons.OK)==DialogResult.OK)
            {
                if(cpUtils.PopulateCDSWithPreConfiguration(e.Nso, ioNames, "REF615", null, null, true, true))
                    MessageBox.Show("Success :)");
                else
                    MessageBox.Show("Failure :(");
            }
        }

        /// <summary>
        /// Action for Tools->ConPack Configuration Wizard.
        /// </summary>
        public void wizard_Click(object sender, PCMVerbEventArgs e)
        {
            PCMConfigurationWizard.PCMConfigurationWizard wiz = new DRAVEVIO.PCM.PCMConfigurationWizard.PCMConfigurationWizard(e.Nso);
            wiz.EnableNextButton = Status.Default;
            wiz.MinimizeBox = false;
            wiz.MaximizeBox = false;
            wiz.StartPosition = FormStartPosition.CenterParent;
            wiz.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            // Reading Handle forces the form's window handle to be created. The BeginInvoke call
            // below needs an existing handle to post to the UI thread, so without this line that
            // call would throw.
            IntPtr handle = wiz.Handle;
            new PCMToolMessage("Got wizard window handle: " + handle.ToString(), Logging.Category.Info);
            
            // activeWizNso is the only link between this handler and the finish and cancel
            // handlers. It must be set before the dialog can raise either event.
            this.activeWizNso = e.Nso;
            wiz.CancelClick += new EventHandler(configWizard_CancelClick);
            wiz.FinishClick += new EventHandler(configWizard_FinishClick);

            // BeginInvoke queues ShowDialog on the message loop, so this click handler returns
            // before the modal wizard appears instead of blocking inside the verb callback.
            wiz.BeginInvoke(new InvokeDelegate(wiz.ShowDialog));
        }

        /// <summary>
        /// Finishing keeps the node the wizard worked on and only drops the reference to it.
        /// </summary>
        void configWizard_FinishClick(object sender, EventArgs e)
        {
            this.activeWizNso = null;
        }
        /// <summary>
        /// Cancelling reads activeWizNso and so relies on wizard_Click having stored it.
        /// </summary>
        void configWizard_CancelClick(object sender, EventArgs e)
        {
            // Outside debug mode the node is deleted from the active structure. In debug mode the
            // node and the activeWizNso reference are both kept.
            if (this.activeWizNso.Kernel.DebugModeEnabled == false)
            {
                this.activeWizNso.Kernel.Navigator.ActiveStructure.DeleteObject(this.activeWizNso);
                this.activeWizNso = null;
            }
        }

        /// <summary>
        /// The update tool is only constructed around the clicked node, and the instance is
        /// discarded at once, so any effect comes from constructing it.
        /// </summary>
        private void updateVerb_Click(object sender, PCMVerbEventArgs e)
        {
            DRAVEVIO.FI.Tiger.UpdateTool.UpdateTool cpUpdate = new DRAVEVIO.FI.Tiger.UpdateTool.UpdateTool(e.Nso);
        }

        /// <summary>
        /// Development importer. It replaces the node's description files with a user-chosen XML
        /// file, rebuilds where the node sits in the hierarchical structure, sets placeholder
        /// product data, and can then create a default set of HW modules.
        /// </summary>
        private void typeDataImporter_Click(object sender, PCMVerbEventArgs e)
        {
            DialogResult result = DialogResult.Cancel;
            string filePath = "";
            // cpUtils is needed only for the optional HW module step at the end.
            DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ConPackUtilities.ConPackUtilities cpUtils = new DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ConPackUtilities.ConPackUtilities();

            result = MessageBox.Show("Please give the new type data xml file.", "Insert new type data", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
            // Cancel on the first prompt returns at once. Cancelling the file dialog instead
            // leaves filePath empty, and the File.Exists check below turns that into the "Invalid
            // file" message.
            if (result == DialogResult.OK)
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.CheckFileExists = true;
                ofd.CheckPathExists = true;
                ofd.Title = "New Type Data";
                ofd.Filter = "Tiger type data files (*.xml)|*.xml";

                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    filePath = ofd.FileName;
                }
            }
            else
                return;

            // File.Exists returns false for an empty string, so this check covers a cancelled
            // dialog as well as a path that no longer exists.
            if (File.Exists(filePath) == false)
            {
                MessageBox.Show("Invalid file :(");
                return;
            }

            string newPath = "";
            // Revision 1.3 reuses the 1.2 description folder. Any other revision string is used as
            // the subfolder name unchanged.
            string revision = this.ConPackRevision;
            if(String.Compare(revision,"1.3")==0)
                revision = "1.2";
            
            //description files
            newPath = Path.Combine(Path.Combine(GetDescriptionFileDirectory(e.Nso), revision), e.Nso.GuidValue.ToString() + "_" + ConPackUtilities.ConPackUtilities.GetParentNso(e.Nso, DataStructureObjectType.IEC61850BayElement).Caption + "_newAD.xml");

            // The same source file is copied four times: as _newAD.xml and as _newDevice.xml, each
            // into both the revision subfolder and the description root. Only the revision
            // subfolder copies are registered, through SetADFilePath and SetDeviceFilePath. File
            // names take the form <node GUID>_<parent bay caption>_newAD.xml, and overwrite is on,
            // so a repeated import replaces the previous copy.
            File.Copy(filePath, newPath, true);
            // GetParameters takes its source XML from ConPackUtilities.GetADFilePath for this
            // node.
            ConPackUtilities.ConPackUtilities.SetADFilePath(e.Nso, newPath);
            newPath = Path.Combine(GetDescriptionFileDirectory(e.Nso), e.Nso.GuidValue.ToString() + "_" + ConPackUtilities.ConPackUtilities.GetParentNso(e.Nso, DataStructureObjectType.IEC61850BayElement).Caption + "_newAD.xml");
            File.Copy(filePath, newPath, true);

            newPath = Path.Combine(Path.Combine(GetDescriptionFileDirectory(e.Nso), revision), e.Nso.GuidValue.ToString() + "_" + ConPackUtilities.ConPackUtilities.GetParentNso(e.Nso, DataStructureObjectType.IEC61850BayElement).Caption + "_newDevice.xml");
            File.Copy(filePath, newPath, true);
            ConPackUtilities.ConPackUtilities.SetDeviceFilePath(e.Nso, newPath);
            newPath = Path.Combine(GetDescriptionFileDirectory(e.Nso), e.Nso.GuidValue.ToString() + "_" + ConPackUtilities.ConPackUtilities.GetParentNso(e.Nso, DataStructureObjectType.IEC61850BayElement).Caption + "_newDevice.xml");
            File.Copy(filePath, newPath, true);

            //Revert model structure back new 
            IPCMNavigatorStructure structure = e.Nso.Kernel.Navigator.GetStructure(DataStructureType.Hierarchial);            
            IPCMNavigatorStructure structure2 = e.Nso.Kernel.Navigator.GetStructure(DataStructureType.RelatedObject);            
            
            // The hierarchical structure's root is the starting point for finding or building the
            // parent chain of the node.
            IPCMNavigatorStructureObject root = structure.GetRoot();
            IPCMNavigatorStructureObject computerNode = null;
            IPCMNavigatorStructureObject ocServer = null;
            IPCMNavigatorStructureObject subnet = null;

            // At each of the first two levels the first existing child is taken whatever its type,
            // and a node with a fixed caption is created only when the level has no children.
            // GetAllNodesOnObject is queried again on each use rather than held in a variable.
            if (root.GetAllNodesOnObject() != null && root.GetAllNodesOnObject().Length > 0)
            {
                computerNode = root.GetAllNodesOnObject()[0];
            }
            else
            {
                computerNode = structure.CreateObject(root, "PCM Computer Node");
            }
            if (computerNode.GetAllNodesOnObject() != null && computerNode.GetAllNodesOnObject().Length > 0)
            {
                ocServer = computerNode.GetAllNodesOnObject()[0];
            }
            else
            {
                ocServer = structure.CreateObject(computerNode, "IEC61850 OPC Server");
            }
            // At the subnetwork level only a child whose data structure type is IEC61850Subnetwork
            // is accepted, and other children are skipped. A new subnetwork is created when none
            // matches or the server node has no children.
            if (ocServer.GetAllNodesOnObject() != null && ocServer.GetAllNodesOnObject().Length > 0)
            {
                foreach (IPCMNavigatorStructureObject item in ocServer.GetAllNodesOnObject())
                {
                    if (item.Dso.DataStructureObjectType == DataStructureObjectType.IEC61850Subnetwork)
                    {
                        subnet = item;
                        break;
                    }
                }
                if (subnet == null)
                {
                    subnet = structure.CreateObject(ocServer, "IEC61850 Subnetwork");
                }
            }
            else
            {
                if (subnet == null)
                {
                    subnet = structure.CreateObject(ocServer, "IEC61850 Subnetwork");
                }
            }
            // The imported node is placed under the resolved subnetwork in the hierarchical
            // structure.
            structure.InsertObject(e.Nso, subnet);

            // These are placeholder product type and order code values. The order code ends in B,
            // the same letter passed to GetOrderCodeVersionInfo below.
            e.Nso.Dso.SetPropertyValue("ProductTypeCode", "XXX");
            e.Nso.Dso.SetPropertyValue("OrderCode", "XXXXXXXXXXXXXXXXXB");


            ConPackUtilities.OrderCodeVersionInfo info = ConPackUtilities.ConPackUtilities.GetOrderCodeVersionInfo(e.Nso, "B");
            if (info != null)
            {
                // IEDVersion is created as a string property on first use, so later imports only
                // overwrite its value. When no version info is found, the property is left as it
                // was.
                if (e.Nso.Dso.HasProperty("IEDVersion")==false)
                    e.Nso.Dso.CreatePropertySpec(new PropertySpec("IEDVersion", typeof(String)));
                e.Nso.Dso.SetPropertyValue("IEDVersion", info.IED_Version);
            }

            result = MessageBox.Show("New typedata is set.\nWant to create some instances of IO?", "Create HW Modules", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
            // Only the first four names of the development list are used here. StoreCDS runs only
            // if CreateHWModules did not throw, and an exception from either call is shown in the
            // failure message instead of escaping the handler.
            if (result == DialogResult.Yes)
            {
                List<string> ioNames = new List<string>();
                ioNames.Add("LD0.XGGIO120");
                ioNames.Add("LD0.LEDGGIO1");
                ioNames.Add("LD0.XGGIO100");
                ioNames.Add("LD0.XGGIO110");
                try
                {
                    cpUtils.CreateHWModules(e.Nso, ioNames, "REF615");
                    cpUtils.StoreCDS(e.Nso);
                    MessageBox.Show("Success :)");
                }
                catch(Exception ex)
                {
                    MessageBox.Show("Failure :(\n"+ex.Message);
                }
                


            }
        }

        #endregion

        #region IPCMParameterDispatcherBroker Members

        /// <summary>
        /// A new dispatcher is created on every call, and nothing is cached or shared between
        /// callers here.
        /// </summary>
        public DRAVEVIO.PCM.PCMInterfaces.Tools.PST.IPCMParameterDispatcher GetParameterDispatcher()
        {
            return new ParameterDispatcher.ParameterDispatcher();
        }

        #endregion

        #region IPCMParameterTypeDataBroker Members

        /// <summary>
        /// Returns parameter type data for a protection or system logical node, and null for any
        /// other node type or when the ID, files or key cannot be resolved. A cache hit returns a
        /// new array copied from the cached list. A miss clears this IED's cache, parses the
        /// description file up to its Services element, and looks the key up again. Counters such
        /// as parameterLooperCount and the tick totals only accumulate statistics across calls.
        /// </summary>
        public DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer.IParameterTypeData[] GetParameters(IPCMNavigatorStructureObject nso)
        {
            XmlTextReader xReader = null;
            ResourceManager resMgr = null;

            string functionId = "";
            string functionRev = "";
            string xTemp = "";
            string typeName = "";
            string shortName = "";
            Guid parentGuid;
            String myGroup = "";
            int mygroupNum = 0;
            // change and doubleSpecial are set from the GUID remapping below. During parsing they
            // filter which non-setting parameters are kept.
            bool change = false;
            bool doubleSpecial = false;


            DateTime startTime;
            // Every cache entry is grouped under the GUID of the parent IED node, so the logical
            // nodes of one IED share one parsed description.
            parentGuid = GetParentIEDNso(nso).GuidValue;
            if ((nso.PCMObjectType.Type == DataStructureObjectType.IEC61850LogicalNodeProtection)
              || ((nso.PCMObjectType.Type == DataStructureObjectType.IEC61850LogicalNodeSystem)))
            {
                try
                {
                    if (nso.Dso.HasProperty("FunctionID"))
                        functionId = (string)nso.Dso.GetPropertyValue("FunctionID");
                    if (nso.Dso.HasProperty("FunctionRevision"))
                        functionRev = (string)nso.Dso.GetPropertyValue("FunctionRevision");
                    try
                    {
                        startTime = DateTime.Now;
                        // A dash marks a GUID-form ID, and comparisons ignore case. For each of
                        // the two listed pairs, the first GUID is rewritten to its partner and
                        // sets change, while a node that already holds the partner sets
                        // doubleSpecial. In every case the GUID is then resolved to a type name,
                        // which replaces functionId.
                        if (functionId.Contains("-"))
                        {
                            if (String.Compare(functionId, "fcd50ad1-0a9a-45da-b1fb-d5cb8e45c77b", true) == 0)
                            {//BCTR
                                functionId = "fcd50ad1-0a9a-45da-b1fb-d5cb8e45c77a";
                                change = true;
                            }
                            else if (String.Compare(functionId, "fcd50ad1-0a9a-45da-b1fb-d5cb8e45c77a", true) == 0)
                            {
                                doubleSpecial = true;
                            }
                            else if (String.Compare(functionId, "c7ee2203-c65b-48e1-af21-051aa98faa5b", true) == 0)
                            {//CCBR
                                functionId = "c7ee2203-c65b-48e1-af21-051aa98faa5c";
                                change = true;
                            }
                            else if (String.Compare(functionId, "c7ee2203-c65b-48e1-af21-051aa98faa5c", true) == 0)
                            {
                                doubleSpecial = true;
                            }

                            // new Guid throws on malformed text. The catch below then logs a
                            // warning and leaves functionId unresolved, and because that text has
                            // no '+', the method returns null a few lines later.
                            Guid guid = new Guid(functionId);
                            typeName = ConPackUtilities.ConPackUtilities.GetTypeNameWithGuid(guid, GetParentIEDNso(nso), true);
                            functionId = typeName;
                        }
                        // Elapsed ticks are added to fileReadTime across calls. This is skipped
                        // when resolution threw.
                        fileReadTime += DateTime.Now.Ticks - startTime.Ticks;
                    }
                    catch
                    {
                        new PCMToolMessage(resourceManager.GetString("invalidProperties"), Logging.Category.Warning);
                    }
                    // Dots become underscores unless the name contains DNP3.0, so "A.B" becomes
                    // "A_B" while a name containing "DNP3.0" keeps its dots.
                    if (functionId.Contains("."))
                    {
                        if (!functionId.Contains("DNP3.0"))
                            functionId = functionId.Replace(".", "_");
                    }

                    // Only IDs of the form shortName+typeName can match the cache keys built
                    // below, so an ID without '+' returns null without reading any file. On a hit
                    // a copy of the cached list is returned. On a miss every entry for this IED is
                    // dropped, and the parse below refills them from the current description file.
                    if (functionId.Contains("+"))
                    {
                        if (collectedParameters.ContainsKey(parentGuid))
                        {
                            if (collectedParameters[parentGuid].ContainsKey(functionId))
                            {
                                return collectedParameters[parentGuid][functionId].ToArray();
                            }
                            else
                                collectedParameters[parentGuid].Clear();
                        }
                    }
                    else
                        return null;
                }
                catch
                {
                    new PCMToolMessage(resourceManager.GetString("invalidProperties"), Logging.Category.Warning);
                }

                // This covers the path through the outer catch, where a property read failed and
                // functionId may still be empty.
                if (string.IsNullOrEmpty(functionId)) return null;

                String resourceFile = ConPackUtilities.ConPackUtilities.GetADFilePath(nso);
                String resourceDirectory = "";
                ConPackUtilities.OrderCodeVersionInfo info = ConPackUtilities.ConPackUtilities.GetOrderCodeVersionInfo(nso);

                // Language resources live under <description dir>/<ConPack_Version>/Language
                // Support/<language>. Without version info the path stays empty, so the existence
                // check below fails and no fallback path is built either.
                if (info != null)
                    resourceDirectory = Path.Combine(Path.Combine(Path.Combine(GetDescriptionFileDirectory(nso), info.ConPack_Version), "Language Support"), ConPackUtilities.ConPackUtilities.GetLanguage(nso));

                // A missing language folder falls back to the EN folder of the same version, after
                // an info message.
                if (!Directory.Exists(resourceDirectory))
                {
                    new PCMToolMessage(resourceManager.GetString("languageNotSupported") + ": " + ConPackUtilities.ConPackUtilities.GetLanguage(nso) + ". " + resourceManager.GetString("defaulting"), Logging.Category.Info, "", nso.Caption);
                    if (info != null)
                        resourceDirectory = Path.Combine(Path.Combine(Path.Combine(GetDescriptionFileDirectory(nso), info.ConPack_Version), "Language Support"), "EN");
                }

                // The standard name is a further subfolder. If it is missing, the sibling IEC
                // folder under the same language is used. Neither fallback is checked here, so a
                // missing fallback shows up as the invalidPath warning below.
                resourceDirectory = Path.Combine(resourceDirectory, ConPackUtilities.ConPackUtilities.GetStandard(nso));
                if (!Directory.Exists(resourceDirectory))
                {
                    new PCMToolMessage(resourceManager.GetString("standardNotSupported") + ": " + ConPackUtilities.ConPackUtilities.GetStandard(nso) + ". " + resourceManager.GetString("defaulting"), Logging.Category.Info, "", nso.Caption);
                    resourceDirectory = Path.Combine(Directory.GetParent(resourceDirectory).FullName, "IEC");
                }

                // Both the AD XML file and ad.resources in the chosen folder must exist; otherwise
                // the method warns and returns null.
                if (File.Exists(resourceFile) && File.Exists(Path.Combine(resourceDirectory, "ad.resources")))
                {
                    try
                    {
                        xReader = new XmlTextReader(resourceFile);
                        // With XmlResolver cleared, the reader does not fetch external DTDs or
                        // entities that the file references.
                        xReader.XmlResolver = null;
                    }
                    catch (Exception ex)
                    {
                        new PCMToolMessage(resourceManager.GetString("invalidXMLFile") + ex.Message, Logging.Category.Warning);
                        return null;
                    }
                    try
                    {
                        // The manager reads the AD_RES_PATH resource set from the chosen folder
                        // and is handed to each ParameterData. If creating it fails, the reader is
                        // closed before returning so the file is released.
                        resMgr = ResourceManager.CreateFileBasedResourceManager(AD_RES_PATH, resourceDirectory, null);
                    }
                    catch (Exception ex)
                    {
                        new PCMToolMessage(resourceManager.GetString("invalidResourceFile") + ex.Message, Logging.Category.Warning);
                        xReader.Close();
                        return null;
                    }
                    // One list is reused for every Node section. It is cleared at each section
                    // start, and AddRange copies its items into separate cache lists, so clearing
                    // it never empties what was cached.
                    List<IParameterTypeData> parameters = new List<IParameterTypeData>();
                    if (resMgr != null)
                    {
                        startTime = DateTime.Now;
                        // Scanning stops at the end of the document or at the first node named
                        // Services, compared case-insensitively, so nothing after that element is
                        // parsed.
                        while (xReader.Read())
                        {
                            parameterLooperCount++;
                            if (String.Compare(xReader.LocalName, "Services", true) == 0)
                                break;
                            // A commonSA:Name start element holds the category text in its next
                            // node. xTemp keeps that text for all following Node sections until
                            // the next Name element.
                            if (xReader.Prefix.Equals("commonSA") && xReader.LocalName.Equals("Name") && xReader.NodeType != XmlNodeType.EndElement)
                            {
                                xReader.Read();
                                xTemp = xReader.Value;
                            }
                            myGroup = "";
                            mygroupNum = 0;
                            // typeName is recomputed from xTemp on every outer read. When the part
                            // after the last underscore is a number, the name is widened: for
                            // "ABC_Settings_2", myGroup becomes "ABC_Settings" and typeName
                            // becomes "Settings_2". For "Settings_2", myGroup has no underscore,
                            // so typeName is the whole string. A purely numeric xTemp such as "5"
                            // makes Substring(0, -1) throw, and that is only logged.
                            typeName = xTemp.Substring(xTemp.LastIndexOf("_") + 1);
                            if (Int32.TryParse(typeName, out mygroupNum))
                            {
                                try
                                {
                                    myGroup = xTemp.Substring(0, xTemp.LastIndexOf("_"));
                                    typeName = xTemp.Substring(myGroup.LastIndexOf("_") + 1);
                                }
                                catch
                                {
                                    new PCMToolMessage("Problematic category encountered in typedata.", Logging.Category.Info);
                                }
                            }
                            // Each commonSA:Node start element opens a section keyed by its name
                            // attribute with spaces, parentheses, commas and slashes removed, so
                            // "Phase (A/B), 1" becomes "PhaseAB1".
                            if (xReader.Prefix.Equals("commonSA") && xReader.LocalName.Equals("Node") && xReader.NodeType != XmlNodeType.EndElement)
                            {
                                shortName = xReader.GetAttribute("name");
                                if (shortName.Contains(" "))
                                {
                                    shortName = shortName.Replace(" ", "");
                                }
                                if (shortName.Contains("("))
                                {
                                    shortName = shortName.Replace("(", "");
                                }
                                if (shortName.Contains(")"))
                                {
                                    shortName = shortName.Replace(")", "");
                                }
                                if (shortName.Contains(","))
                                {
                                    shortName = shortName.Replace(",", "");
                                }
                                if (shortName.Contains("/"))
                                {
                                    shortName = shortName.Replace("/", "");
                                }
                                parameters.Clear();
                                bool innerChange = false;
                                // The inner loop consumes the section until the end of
                                // commonSA:Parameters or any commonSA:Object node, start or end.
                                // The outer loop's next Read then moves past that node.
                                while (true)
                                {
                                    innerChange = false;
                                    parameterInnerLooperCount++;
                                    if (xReader.Prefix.Equals("commonSA") && xReader.LocalName.Equals("Parameters") && xReader.NodeType == XmlNodeType.EndElement)
                                        break;
                                    if (xReader.Prefix.Equals("commonSA") && xReader.LocalName.Equals("Object"))
                                        break;
                                    if (xReader.Prefix.Equals("commonSA") && xReader.LocalName.Equals("Parameter") && xReader.NodeType != XmlNodeType.EndElement)
                                    {
                                        // The attribute is read before ReadOuterXml moves the
                                        // reader past the element.
                                        string numberOfCases = xReader.GetAttribute("cases");
                                        // ReadOuterXml already advances to the node after the
                                        // element, so innerChange suppresses the extra Read below;
                                        // without it the following sibling would be skipped.
                                        string xml = xReader.ReadOuterXml();
                                        innerChange = true;
                                        string spareXML = "";
                                        // Celsius units get an absolutetemperature unitConversion
                                        // attribute added to the XML before it is parsed.
                                        xml = xml.Replace("unit=\"°C\"", "unit=\"°C\" unitConversion=\"absolutetemperature\"");

                                        PST.ParameterData pTemp = new PST.ParameterData(numberOfCases, xml, resMgr, nso);
                                        PST.ParameterData spare = null;
                                        pTemp.IEC61850Name = pTemp.NativeName;

                                        // The native names listed in IsIPAddress get a four-group
                                        // dotted display format.
                                        if (IsIPAddress(pTemp.NativeName))
                                        {
                                            pTemp.Format = "##0.##0.##0.##0";
                                        }
                                        // A setting is never added itself. Four copies are built
                                        // for setting groups 1 to 4; in each, every occurrence of
                                        // the native name in the XML gets the suffix _SG_<n>, and
                                        // a groupNumber attribute is inserted just before
                                        // dataCategory=. A native name "X" therefore yields X_SG_1
                                        // to X_SG_4, and the build time goes into
                                        // parameterReaderReading.
                                        if (pTemp.Category == ParameterFunction.SETTING)
                                        {

                                            for (int setting = 1; setting < 5; setting++)
                                            { //setting groups!
                                                spareXML = xml.Replace(pTemp.NativeName, pTemp.NativeName + "_SG_" + setting);
                                                spareXML = spareXML.Insert(spareXML.IndexOf("dataCategory="), "groupNumber=\"" + setting + "\" ");
                                                DateTime spareStart = DateTime.Now;
                                                spare = new PST.ParameterData(numberOfCases, spareXML, resMgr, nso);
                                                parameterReaderReading += DateTime.Now.Ticks - spareStart.Ticks;
                                                spare.IEC61850Name = spare.NativeName;
                                                parameters.Add(spare);
                                            }
                                        }
                                        else
                                        { //commands??
                                            // Non-setting parameters are filtered by the GUID
                                            // flags. A node that already held a partner GUID keeps
                                            // only names containing Ind, a remapped node keeps
                                            // only names containing SPCSO, and any other node
                                            // keeps all of them. The flags hold for the whole
                                            // parse, so sections cached in the same pass are
                                            // filtered the same way.
                                            if (doubleSpecial)
                                            {
                                                if (pTemp.IEC61850Name.Contains("Ind"))
                                                    parameters.Add(pTemp);
                                            }
                                            else if (change)
                                            {
                                                if (pTemp.IEC61850Name.Contains("SPCSO"))
                                                    parameters.Add(pTemp);
                                            }
                                            else
                                                parameters.Add(pTemp);
                                        }
                                    }
                                    // When nothing was consumed, the reader advances one node. A
                                    // false Read means the end of the document and ends the
                                    // section.
                                    if (!innerChange)
                                    {
                                        if (!xReader.Read())
                                            break;
                                    }
                                }

                                // Empty sections are not cached. A non-empty section replaces any
                                // previous list under shortName+typeName for this IED, so Node
                                // "PhaseAB1" under category "X_Settings" is stored as
                                // "PhaseAB1+Settings".
                                if (parameters.Count > 0)
                                {
                                    if (!collectedParameters.ContainsKey(parentGuid))
                                        collectedParameters.Add(parentGuid, new Dictionary<string, List<IParameterTypeData>>());
                                    if (collectedParameters[parentGuid].ContainsKey(shortName + "+" + typeName))
                                    {
                                        collectedParameters[parentGuid][shortName + "+" + typeName].Clear();
                                        collectedParameters[parentGuid][shortName + "+" + typeName].AddRange(parameters);
                                    }
                                    else
                                    {
                                        collectedParameters[parentGuid].Add(shortName + "+" + typeName, new List<IParameterTypeData>());
                                        collectedParameters[parentGuid][shortName + "+" + typeName].AddRange(parameters);
                                    }
                                    // Settings sections are also stored under the category prefix,
                                    // so the same example is cached again as "X+Settings". The two
                                    // keys get separate lists that hold the same ParameterData
                                    // objects.
                                    if (String.Compare(typeName, "Settings", true) == 0)
                                    {
                                        string motherName = xTemp.Substring(0, xTemp.LastIndexOf("_")) + "+" + typeName;
                                        if (!collectedParameters.ContainsKey(parentGuid))
                                            collectedParameters.Add(parentGuid, new Dictionary<string, List<IParameterTypeData>>());
                                        if (collectedParameters[parentGuid].ContainsKey(motherName))
                                        {
                                            collectedParameters[parentGuid][motherName].Clear();
                                            collectedParameters[parentGuid][motherName].AddRange(parameters);
                                        }
                                        else
                                        {
                                            collectedParameters[parentGuid].Add(motherName, new List<IParameterTypeData>());
                                            collectedParameters[parentGuid][motherName].AddRange(parameters);
                                        }

                                    }
                                }
                            }
                        }
                        // After a full scan the reader is closed and the same cache as the
                        // early-hit path is consulted. A key still missing after parsing falls
                        // through to null.
                        resMgr = null;
                        xReader.Close();
                        parameterTypeDataReading += DateTime.Now.Ticks - startTime.Ticks;
                        if (collectedParameters.ContainsKey(parentGuid))
                            if (collectedParameters[parentGuid].ContainsKey(functionId))
                                return collectedParameters[parentGuid][functionId].ToArray();
                    }
                }
                else
                {
                    new PCMToolMessage(resourceManager.GetString("invalidPath"), Logging.Category.Warning);
                    return null;
                }

            }
            else
            {
                return null;
            }

            return null;
        }
        /// <summary>
        /// Matches six fixed LD0.LLN0.NamPlt native names exactly and is case-sensitive. The method
        /// is virtual, so a derived type can change the set.
        /// </summary>
        public virtual bool IsIPAddress(string nativeName)
        {
            switch (nativeName)
            {
                case "LD0.LLN0.NamPlt.eIp":
                    return true;
                case "LD0.LLN0.NamPlt.eIpSubNet":
                    return true;
                case "LD0.LLN0.NamPlt.eIpFront":
                    return true;
                case "LD0.LLN0.NamPlt.eIpSNTPpri":
                    return true;
                case "LD0.LLN0.NamPlt.eIpSNTPsec":
                    return true;
                case "LD0.LLN0.NamPlt.eIpGateWay":
                    return true;
                default:
                    return false;
            }
        }

        #endregion
    }
}
