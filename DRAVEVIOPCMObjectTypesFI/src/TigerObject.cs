/*
 * Implements the Tiger object type for the PCM host: it offers the object's tool verbs, builds the
 * IED parameter menu from an AD description file, and clears leftover application-design files at
 * start-up. Initialize must run first, because it stores the kernel that the start-up cleanup
 * reads its data location from, and it runs that cleanup straight away. GetParameterMenu loads the
 * AD XML, and FixMultipleMenus with RecursiveMenuFixer merges duplicate Menu elements and wraps
 * the FUNCTION menu in one more layer. CreateParameterMenu then turns the Menu elements into a
 * tree, and AddChildSGMenus splits links to setting parameters into four settings-group menus. The
 * per-guid caches of parameters and AD documents are cleared when the configuration data is
 * resynchronized.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Tools.MonitoringInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Tools.DRInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Tools.CRW;
using DRAVEVIO.PCM.PCMInterfaces.CMTInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer;
using DRAVEVIO.PCM.PCMInterfaces.Tools.PST;
using DRAVEVIO.PCM.Tools.ACTInterfaces;
using DRAVEVIO.PCM.Tools.ICMInterfaces;
using DRAVEVIO.PCM.PCMConfigurationWizard;
using DRAVEVIO.PCM.PCMInterfaces.Tools.IEDUM;
using DRAVEVIO.PCM.Utility.Exceptions;
using DRAVEVIO.PCM.ObjectTypes.FI.Tiger.Converter;

namespace DRAVEVIO.PCM.ObjectTypes.FI
{
  public partial class TigerObject : GlobalizedObject, IPCMObjectType, 
    IPCMStructureHooks,
    System.IDisposable,
    DRAVEVIO.PCM.PCMInterfaces.Tools.PST.IPCMParameterDispatcherBroker,
    DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer.IPCMParameterTypeDataBroker,
    DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer.IPCMParameterTypeDataInterfaceVersionBroker,
    DRAVEVIO.PCM.PCMInterfaces.Tools.MonitoringInterfaces.IPCMSignalMonitoringDispatcherBroker,
    DRAVEVIO.PCM.PCMInterfaces.Tools.DRInterfaces.IPCMDRDispatcherBroker,
    DRAVEVIO.PCM.PCMConfigurationWizard.IPCMConfigurationWizardBroker,
    DRAVEVIO.PCM.ObjectTypes.IPCMParameterForCommunicationBroker,
    DRAVEVIO.PCM.ObjectTypes.IPCMLanguageMappingBroker,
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
    DRAVEVIO.PCM.PCMInterfaces.Tools.IPCMDocumentViewer,
    DRAVEVIO.PCM.ObjectTypes.IPCMGetLanguageMappedParameterDataBroker,
    DRAVEVIO.PCM.ObjectTypes.IPCMMenuForCommunicationBroker,
    DRAVEVIO.PCM.PCMInterfaces.IPCMLocalization_v3,
    DRAVEVIO.PCM.PCMInterfaces.IPCMLocalization_v2,
    DRAVEVIO.PCM.PCMInterfaces.IPCMLocalization
  {
    // Folder of the imported application designs, under <data>\FIConPackImportedCID\REF615.
    private const string APPLICATION_DESIGNS_PATH = "ApplicationDesigns";
    // Base name of the AD resources (ad.resources) in a Language Support folder.
    private const string AD_RES_PATH = "ad";
    // Revision string of the connectivity package, read only through ConPackRevision.
    private string connpackVersion = "2.0";

    // Null until Initialize runs; RemoveOnce_PossiblePreviousSubTypeConfigurations dereferences
    // it, so Initialize must assign it before making that call.
    private IPCMKernel kernel;
    // Looks up the localized verb captions and the "settingGroup" caption from the resources tied
    // to this type.
    private System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager(typeof(TigerObject));
    // One importer instance is shared by both import verbs.
    private PreConfigurationImport import = new PreConfigurationImport();
    private IPCMNavigatorStructureObject activeWizNso;

    // Parameters per IED guid, under keys "shortName+typeName".
    private Dictionary<Guid, Dictionary<string, List<IParameterTypeData>>> collectedParameters = new Dictionary<Guid, Dictionary<string, List<IParameterTypeData>>>();
    // Device and type data documents per IED subscription guid.
    private Dictionary<Guid, System.Xml.XmlDocument> ad_documents = new Dictionary<Guid, System.Xml.XmlDocument>();
    private Dictionary<Guid, System.Xml.XmlDocument> ad_type_data_documents = new Dictionary<Guid, System.Xml.XmlDocument>();
    private List<string> l_SclDispTempFolders = new List<string>();

    // Timing of GetParameters: ticks spent and loops run.
    private long fileReadTime;
    private long parameterTypeDataReading;
    private long parameterReaderReading;
    private long parameterLooperCount;
    private long parameterInnerLooperCount;

    private delegate System.Windows.Forms.DialogResult InvokeDelegate();

    public string Name
    {
      // Also used as the name and caption of the root parameter menu.
      get { return "Tiger"; }
    }

    private string ConPackRevision
    {
      get { return connpackVersion; }
    }

    // The host gives its kernel once, before anything else.
    public void Initialize(IPCMKernel kernel)
    {
      // Must stay before the cleanup call, which builds its data path from kernel.PCMDataLocation.
      this.kernel = kernel;
      RemoveOnce_PossiblePreviousSubTypeConfigurations();
    }

    // The tool verbs of the object.
    public List<PCMVerb> GetVerbs(IPCMNavigatorStructureObject nso)
    {
      // Verbs are returned in this fixed order, so the host lists them as import, CET import,
      // wizard, update, type data importer, add hardware modules.
      List<PCMVerb> verbs = new List<PCMVerb>();
      verbs.Add(new PCMVerb(resourceManager.GetString("importVerb"), import_Click));
      verbs.Add(new PCMVerb(resourceManager.GetString("cetImportVerb"), CETimport_Click));
      verbs.Add(new PCMVerb(resourceManager.GetString("wizardVerb"), wizard_Click));
      verbs.Add(new PCMVerb(resourceManager.GetString("updateVerb"), updateVerb_Click));
      verbs.Add(new PCMVerb(resourceManager.GetString("typeDataImporterVerb"), typeDataImporter_Click));
      verbs.Add(new PCMVerb(resourceManager.GetString("addHWModulesVerb"), addHWModules_Click));
      return verbs;
    }

    // The parameter menu of the IED: the AD file's menus, merged, with links to setting
    // parameters split into the settings groups.
    public IParameterMenu GetParameterMenu(IPCMNavigatorStructureObject nso)
    {
      System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
      // A null resolver stops the loader from fetching external entities or DTDs that the AD file
      // refers to.
      xmlDocument.XmlResolver = null;
      xmlDocument.Load(Tiger.ConPackUtilities.ConPackUtilities.GetADFilePath(nso));
      // Duplicate menus are merged before any element is read, so the menu tree below is built
      // from the merged document.
      FixMultipleMenus(ref xmlDocument);

      // The commonSA prefix is resolved on the root element, and both tag searches below match
      // elements in that namespace only.
      string commonSA = xmlDocument.DocumentElement.GetNamespaceOfPrefix("commonSA");
      List<string> sgNames = new List<string>();
      foreach (System.Xml.XmlElement parameter in xmlDocument.GetElementsByTagName("Parameter", commonSA))
      {
        // The compare ignores case, so "Setting" or "setting" also marks a settings-group
        // parameter.
        if (string.Compare(parameter.GetAttribute("dataCategory"), "SETTING", true) == 0)
          sgNames.Add(parameter.GetAttribute("name"));
      }

      ParameterMenu root = new ParameterMenu(Name);
      root.Caption = Name;
      foreach (System.Xml.XmlElement menu in xmlDocument.GetElementsByTagName("Menu", commonSA))
      {
        // GetElementsByTagName returns Menu elements at every depth, so only those whose parent is
        // not a Menu are added here; nested ones are built by the recursion in
        // CreateParameterMenu.
        if (menu.ParentNode.LocalName != "Menu")
          root.addMenu(CreateParameterMenu(menu, root));
      }
      // Example: if "Prot" is a SETTING parameter and a menu links it, the result shows four group
      // menus in its place, each linking "Prot_SG_1" to "Prot_SG_4".
      return AddChildSGMenus(root, sgNames);
    }

    // A Menu element and its sub menus; a Menu with a parameter attribute links that parameter.
    private ParameterMenu CreateParameterMenu(System.Xml.XmlElement menu, IParameterMenu parent)
    {
      // A missing name attribute gives an empty name and caption, because GetAttribute returns an
      // empty string.
      ParameterMenu parameterMenu = new ParameterMenu(menu.GetAttribute("name"));
      parameterMenu.Caption = menu.GetAttribute("name");
      // Null here is what AddChildSGMenus takes to mean a folder to recurse into rather than a
      // leaf link.
      parameterMenu.LinkedParameter = menu.HasAttribute("parameter") ? menu.GetAttribute("parameter") : null;
      parameterMenu.Parent = parent;
      foreach (System.Xml.XmlNode child in menu.ChildNodes)
      {
        // Only Menu children are followed; other child elements of a menu are ignored.
        if (child.LocalName == "Menu")
          parameterMenu.addMenu(CreateParameterMenu((System.Xml.XmlElement)child, parameterMenu));
      }
      return parameterMenu;
    }

    private IPCMNavigatorStructureObject GetParentIEDNso(IPCMNavigatorStructureObject nso)
    {
      return Tiger.ConPackUtilities.ConPackUtilities.GetParentNso(nso, DRAVEVIO.PCM.Data.EnumTypes.DataStructureObjectType.IED);
    }

    // The folder of the imported application designs; its revision sub-folders hold the
    // description files.
    private string GetDescriptionFileDirectory(IPCMNavigatorStructureObject nso)
    {
      // This is the same folder the start-up cleanup scans, but reached through the nso's kernel
      // instead of the stored one.
      return Path.Combine(Path.Combine(Path.Combine(nso.Kernel.PCMDataLocation, "FIConPackImportedCID"), "REF615"), APPLICATION_DESIGNS_PATH);
    }

    // The configuration data was resynchronized: cached documents and parameters are stale.
    private void cds_CDSResyncControlsEvent(object sender, EventArgs e)
    {
      collectedParameters.Clear();
      Unload_ad_documents(null);
    }

    public void Dispose()
    {
      DeleteSCLDispatcherTempFiles();
    }

    private IParameterMenu AddChildSGMenus(IParameterMenu menu, List<string> sgNames)
    {
      // Not read anywhere below.
      List<ParameterMenu> createdSGmenu = new List<ParameterMenu>();

      // prms is the rebuilt copy of menu that gets returned; prms2 only collects the
      // settings-group menus so they can be appended after all the other children.
      ParameterMenu prms = new ParameterMenu(menu.Name);
      prms.Caption = menu.Caption;
      prms.LinkedParameter = menu.LinkedParameter;
      prms.Parent = (IParameterMenu)menu.Parent;

      ParameterMenu prms2 = new ParameterMenu(menu.Name);
      prms2.Caption = prms.Caption;
      prms2.LinkedParameter = prms.LinkedParameter;
      prms2.Parent = prms.Parent;

      foreach (IParameterMenu iMenu in menu.Menus)
      {
        if (iMenu.LinkedParameter != null && sgNames.Contains(iMenu.LinkedParameter)) //Settings groups
        {
          // Runs i = 1 to 4, so each settings-group link becomes four links.
          for (int i = 1; i < 5; i++)
          {
            ParameterMenu newMenu = new ParameterMenu(iMenu.Name + "_" + i);
            newMenu.Caption = iMenu.Caption;
            // Example: a menu named "Ph" linking "Ph" becomes "Ph_1" linking "Ph_SG_1", up to
            // "Ph_4" linking "Ph_SG_4".
            newMenu.LinkedParameter = iMenu.LinkedParameter + "_SG_" + i;
            newMenu.Parent = (IParameterMenu)iMenu.Parent;

            bool found = false;
            foreach (IParameterMenu menus in prms2.Menus)
            {
              // Group menus are matched by caption, ignoring case. Several settings-group links at
              // one level therefore share the same four group menus, so group 1 holds "A_1" and
              // "B_1".
              if (string.Compare(menus.Caption, resourceManager.GetString("settingGroup") + " " + i, true) == 0)
              {
                ((ParameterMenu)menus).addMenu(newMenu);
                found = true;
                break;
              }
            }
            if (!found)
            {
              ParameterMenu prms3 = new ParameterMenu(resourceManager.GetString("settingGroup") + " " + i);
              prms3.Caption = resourceManager.GetString("settingGroup") + " " + i;
              prms3.LinkedParameter = null;
              prms3.Parent = prms2.Parent;

              prms3.addMenu(newMenu);
              prms2.addMenu(prms3);
            }
          }
        }
        else if (iMenu.LinkedParameter != null)
        {
          // Plain links are kept as the same menu object rather than copied.
          prms.addMenu(iMenu);
        }
        else if (iMenu.LinkedParameter == null)
        {
          // A menu with no link is a folder and is rebuilt recursively, so settings groups are
          // split at every depth.
          prms.addMenu(AddChildSGMenus(iMenu, sgNames));
        }
      }

      // Group menus go last, after all the ordinary children of this level, in the order 1 to 4.
      foreach (IParameterMenu iMenu in prms2.Menus)
      {
        prms.addMenu(iMenu);
      }

      return prms;
    }

    private void FixMultipleMenus(ref System.Xml.XmlDocument xmlDocument)
    {
      Dictionary<System.Xml.XmlNode, List<System.Xml.XmlNode>> nodesToBeRemoved = new Dictionary<System.Xml.XmlNode, List<System.Xml.XmlNode>>();
      Dictionary<System.Xml.XmlNode, List<System.Xml.XmlNode>> nodesToBeAdded = new Dictionary<System.Xml.XmlNode, List<System.Xml.XmlNode>>();
      List<System.Xml.XmlNode> checkedNodes = new List<System.Xml.XmlNode>();

      // Only Menu elements at the third level are merged here (document child, then its element,
      // then that element's child); deeper levels are handled by RecursiveMenuFixer.
      foreach (System.Xml.XmlNode node1 in xmlDocument.ChildNodes)
        foreach (System.Xml.XmlNode node2 in node1.ChildNodes)
          foreach (System.Xml.XmlNode node3 in node2.ChildNodes)
          {
            // A Menu already queued for removal merges nothing, so its kept copy stays.
            if (string.Compare(node3.LocalName, "Menu", true) == 0 && !checkedNodes.Contains(node3))
            {
              // Siblings are compared by their id and name attribute values, which are read
              // through .Value directly, so each Menu sibling must carry both attributes.
              foreach (System.Xml.XmlNode node4 in node3.ParentNode.ChildNodes)
              {
                if (node4 != node3 && string.Compare(node4.LocalName, "Menu", true) == 0)
                {
                  // Example: two sibling Menus with id "a" and name "X". The first pass queues the
                  // second's children to move into the first and queues the second for removal.
                  // When the loop reaches the second, it is in checkedNodes and is skipped, so
                  // only the first survives, holding both sets of children.
                  if (node4.Attributes["id"].Value == node3.Attributes["id"].Value && node4.Attributes["name"].Value == node3.Attributes["name"].Value)
                  {
                    foreach (System.Xml.XmlNode node5 in node4.ChildNodes)
                    {
                      //move node5 from node4 to node3:
                      if (nodesToBeAdded.ContainsKey(node3))
                        nodesToBeAdded[node3].Add(node5);
                      else
                      {
                        nodesToBeAdded.Add(node3, new List<System.Xml.XmlNode>());
                        nodesToBeAdded[node3].Add(node5);
                      }
                    }

                    // The first copy of a duplicate set keeps its children and receives the others';
                    // the later copies are queued for removal.
                    if (!nodesToBeAdded.ContainsKey(node4))
                    {
                      checkedNodes.Add(node4);
                      if (nodesToBeRemoved.ContainsKey(node3.ParentNode))
                        nodesToBeRemoved[node3.ParentNode].Add(node4);
                      else
                      {
                        nodesToBeRemoved.Add(node3.ParentNode, new List<System.Xml.XmlNode>());
                        nodesToBeRemoved[node3.ParentNode].Add(node4);
                      }
                    }
                  }
                }

                if (node3.HasChildNodes)
                {
                  // Merges duplicate Menus among node3's descendants with the same id/name rule.
                  RecursiveMenuFixer(node3);
                }
              }
            }
          }

      // Removals and moves are only queued during the walk and applied afterwards, so the
      // ChildNodes lists being enumerated above are not changed mid-loop.
      foreach (System.Xml.XmlNode node6 in nodesToBeRemoved.Keys)
      {
        foreach (System.Xml.XmlNode node7 in nodesToBeRemoved[node6])
        {
          node6.RemoveChild(node7);
        }
      }
      // AppendChild detaches each queued child from the removed duplicate and adds it after the
      // kept Menu's own children.
      foreach (System.Xml.XmlNode node8 in nodesToBeAdded.Keys)
      {
        foreach (System.Xml.XmlNode node9 in nodesToBeAdded[node8])
        {
          node8.AppendChild(node9);
        }
      }

      //---1)add one more menu layer to the FUNCTION node---//
      checkedNodes.Clear();
      // nodeRemoveList and checkedNodes hold the same nodes: one list is used to detach them, the
      // other to re-attach them under the new layer.
      List<System.Xml.XmlNode> nodeRemoveList = new List<System.Xml.XmlNode>();
      string funcNodeId = "";
      string funcNodeName = "";
      System.Xml.XmlNode oldMenuNode = null;

      try
      {
        foreach (System.Xml.XmlNode node1 in xmlDocument.ChildNodes)
        {
          foreach (System.Xml.XmlNode node2 in node1.ChildNodes)
          {
            // Only the first commonSA:Object element whose type is FUNCTION, compared
            // case-insensitively, and whose Menu qualifies gets the extra layer.
            if (oldMenuNode == null && node2.Prefix.Equals("commonSA") && node2.LocalName.Equals("Object") &&
              node2.NodeType != System.Xml.XmlNodeType.EndElement && string.Compare(node2.Attributes["type"].Value, "FUNCTION", true) == 0)
            {
              foreach (System.Xml.XmlNode node3 in node2.ChildNodes)
              {
                // The Node must come before the Menu among the Object's children, because the loop
                // breaks at the qualifying Menu and never reads a later Node.
                if (string.Compare(node3.LocalName, "Node", true) == 0)
                {
                  funcNodeId = node3.Attributes["id"].Value;
                  funcNodeName = node3.Attributes["name"].Value;
                }
                if (string.Compare(node3.LocalName, "Menu", true) == 0)
                {
                  // A Menu with only one child is left as it is, and the search moves on.
                  if (node3.HasChildNodes && node3.ChildNodes.Count > 1)
                  {
                    oldMenuNode = node3;

                    foreach (System.Xml.XmlNode nToRemove in node3.ChildNodes)
                    {
                      nodeRemoveList.Add(nToRemove);
                      checkedNodes.Add(nToRemove);
                    }

                    break;//FUNCTION node found
                  }
                }
              }
            }
          }
        }

        // The layer is added only when a FUNCTION menu was found and its Node supplied a non-empty
        // id and name.
        if (oldMenuNode != null && !string.IsNullOrEmpty(funcNodeId) && !string.IsNullOrEmpty(funcNodeName))
        {
          foreach (System.Xml.XmlNode nodeToR in checkedNodes)
          {
            nodeToR.ParentNode.RemoveChild(nodeToR);
          }

          // Example: a Menu holding A and B, with a Node id "f" and name "Func", ends up holding a
          // single Menu id="f" name="Func" that holds A and B.
          System.Xml.XmlElement newParentMenu = xmlDocument.CreateElement(oldMenuNode.Prefix, "Menu", oldMenuNode.NamespaceURI);
          System.Xml.XmlAttribute attrId = xmlDocument.CreateAttribute("id");
          attrId.Value = funcNodeId;
          System.Xml.XmlAttribute attrName = xmlDocument.CreateAttribute("name");
          attrName.Value = funcNodeName;
          newParentMenu.Attributes.Append(attrId);
          newParentMenu.Attributes.Append(attrName);

          foreach (System.Xml.XmlNode nToAppend in nodeRemoveList)
            newParentMenu.AppendChild(nToAppend);

          oldMenuNode.AppendChild(newParentMenu);
        }
      }
      catch (Exception ex)
      {
        // The error is reported as a tool message and not rethrown, so GetParameterMenu goes on
        // with the document as it stands.
        new PCMToolMessage("Adding extra menu layer failed! " + ex.Message, DRAVEVIO.PCM.Utility.Logging.Category.CAT_ERROR, "");
      }
    }

    private void RecursiveMenuFixer(System.Xml.XmlNode newParentNode)
    {
      Dictionary<System.Xml.XmlNode, List<System.Xml.XmlNode>> nodesToBeRemoved = new Dictionary<System.Xml.XmlNode, List<System.Xml.XmlNode>>();
      Dictionary<System.Xml.XmlNode, List<System.Xml.XmlNode>> nodesToBeAdded = new Dictionary<System.Xml.XmlNode, List<System.Xml.XmlNode>>();
      List<System.Xml.XmlNode> checkedNodes = new List<System.Xml.XmlNode>();

      foreach (System.Xml.XmlNode oldParentNode in newParentNode.ChildNodes)
      {
        //step 1 - check parents
        if (string.Compare(oldParentNode.LocalName, "Menu", true) == 0 && !checkedNodes.Contains(oldParentNode))
        {
          foreach (System.Xml.XmlNode node4 in newParentNode.ChildNodes)
          {
            // Unlike the top-level pass, nodes already queued for removal are also skipped as
            // candidates here.
            if (node4 != oldParentNode && !checkedNodes.Contains(node4) && string.Compare(node4.LocalName, "Menu", true) == 0)
            {
              if (node4.Attributes["id"].Value == oldParentNode.Attributes["id"].Value && node4.Attributes["name"].Value == oldParentNode.Attributes["name"].Value)
              {
                foreach (System.Xml.XmlNode node5 in node4.ChildNodes)
                {
                  //move node5 from node4 to oldParentNode:
                  if (nodesToBeAdded.ContainsKey(oldParentNode))
                    nodesToBeAdded[oldParentNode].Add(node5);
                  else
                  {
                    nodesToBeAdded.Add(oldParentNode, new List<System.Xml.XmlNode>());
                    nodesToBeAdded[oldParentNode].Add(node5);
                  }
                }

                if (!nodesToBeAdded.ContainsKey(node4))
                {
                  checkedNodes.Add(node4);
                  if (nodesToBeRemoved.ContainsKey(newParentNode))
                    nodesToBeRemoved[newParentNode].Add(node4);
                  else
                  {
                    nodesToBeRemoved.Add(newParentNode, new List<System.Xml.XmlNode>());
                    nodesToBeRemoved[newParentNode].Add(node4);
                  }
                }
              }
            }
          }
        }

        //step 2 - next level node
        if (oldParentNode.HasChildNodes && !checkedNodes.Contains(oldParentNode))
        {
          // Recursion depth follows the nesting depth of the XML.
          RecursiveMenuFixer(oldParentNode);
        }
      }

      // As in FixMultipleMenus, changes are applied only after this node's children have all been
      // enumerated.
      foreach (System.Xml.XmlNode node6 in nodesToBeRemoved.Keys)
      {
        foreach (System.Xml.XmlNode node7 in nodesToBeRemoved[node6])
        {
          node6.RemoveChild(node7);
        }
      }
      foreach (System.Xml.XmlNode node8 in nodesToBeAdded.Keys)
      {
        // Children are appended only to receivers that are not themselves being removed.
        if (!checkedNodes.Contains(node8))
        {
          foreach (System.Xml.XmlNode node9 in nodesToBeAdded[node8])
          {
            node8.AppendChild(node9);
          }
        }
      }
    }

    // Runs once per start-up from Initialize. The marker file in the application designs folder
    // gates it, and the work is skipped when the marker is absent.
    private void RemoveOnce_PossiblePreviousSubTypeConfigurations()
    {
      string dataPath = System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.Combine(kernel.PCMDataLocation, "FIConPackImportedCID"), "REF615"), APPLICATION_DESIGNS_PATH);
      if (System.IO.File.Exists(System.IO.Path.Combine(dataPath, "upda2_0a.txt")) == false) return;

      Hashtable allKeepFiles = new Hashtable();
      // Each revision folder is paired with a one-entry list of patterns.
      allKeepFiles.Add("1.1", new string[] { "" });
      allKeepFiles.Add("1.2", new string[] { "" });
      allKeepFiles.Add("2.0", new string[] { "" });
      // Only folders directly under the data path are examined.
      string[] directories = System.IO.Directory.GetDirectories(dataPath, "*", System.IO.SearchOption.TopDirectoryOnly);

      bool leftFiles = false;
      foreach (string directory in directories)
      {
        string[] parts = directory.Split(System.IO.Path.DirectorySeparatorChar);
        // The folder name is the last path segment in lower case, so only the folders "1.1", "1.2"
        // and "2.0" are processed; other folders are left alone.
        string folderName = parts[parts.Length - 1].ToLower();

        if (allKeepFiles.ContainsKey(folderName))
        {
          List<System.Text.RegularExpressions.Regex> allow = new List<System.Text.RegularExpressions.Regex>();
          string[] keepList = (string[])allKeepFiles[folderName];
          foreach (var a in keepList)
            {
            // The pattern keeps the text literal except for wildcards: "*.xml" becomes
            // "^.*\.xml$", and "?" becomes ".?".
            string regexPattern = "^" + System.Text.RegularExpressions.Regex.Escape(a).Replace(@"\*", ".*").Replace(@"\?", ".?") + "$";
            allow.Add(new System.Text.RegularExpressions.Regex(regexPattern));
          }
          string[] files = System.IO.Directory.GetFiles(directory, "*", System.IO.SearchOption.TopDirectoryOnly);
          foreach (string filePath in files)
          {
            string[] parts2 = filePath.Split(System.IO.Path.DirectorySeparatorChar);
            string fileName = parts2[parts2.Length - 1].ToLower();
            // keeper stays false, so every top-level file in a matching folder goes to the delete
            // below.
            bool keeper = false;
            if (!keeper)
            {
              // A failed delete does not stop the loop; it only sets leftFiles.
              try { System.IO.File.Delete(filePath); }
              catch (Exception ee) { leftFiles = true; }
          }
          }
          allow = null;
        }
      }
      // The marker is removed only when every delete succeeded. If a file could not be deleted,
      // the marker stays and the cleanup runs again at the next Initialize.
      if (!leftFiles) { try { System.IO.File.Delete(System.IO.Path.Combine(dataPath, "upda2_0a.txt")); } catch { } }
      allKeepFiles = null;
    }

    // Imports a pre-configuration for the selected object, using the device file path that
    // ConPackUtilities resolves for it.
    private void import_Click(object sender, PCMVerbEventArgs e)
    {
      import.ImportPreConfiguration(e.Nso, false, false, DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ConPackUtilities.ConPackUtilities.GetDeviceFilePath(e.Nso));
    }

    // Makes the same call, with the same arguments, as import_Click.
    private void CETimport_Click(object sender, PCMVerbEventArgs e)
    {
      import.ImportPreConfiguration(e.Nso, false, false, DRAVEVIO.PCM.ObjectTypes.FI.Tiger.ConPackUtilities.ConPackUtilities.GetDeviceFilePath(e.Nso));
    }
  }
}
