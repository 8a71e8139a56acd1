/*
 * Acts as a host for the plug-in from the command line: it builds a small in-memory project,
 * converts the AD resx into a resources file and calls the plug-in in a fixed order. The order is
 * Initialize, ProjectOpen, then the parameter, menu, SCL and verb queries, and last Dispose. Each
 * object is created with Add on its parent, and the IED's properties are set before ProjectOpen.
 * Verbs whose captions are given after the first three arguments are executed, and the IED's
 * resulting properties and stored modules are printed.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.ObjectTypes.FI;
using DRAVEVIO.PCM.ObjectTypes.FI.Tiger.SCL;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer;
using DRAVEVIO.PCM.PCMInterfaces.Tools;
using DRAVEVIO.PCM.PCMInterfaces.Tools.PST;
using DRAVEVIO.PCM.Project;

namespace HostExample
{
    /// <summary>
    /// HostExample &lt;AD file&gt; &lt;AD resx&gt; &lt;SCL file&gt; [verb ...]: does the host's part for
    /// the plug-in on a small project and prints what comes back.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Fewer than three arguments prints the usage and exits with code 2.
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: HostExample <AD file> <AD resx> <SCL file> [verb caption ...]");
                return 2;
            }

            // The project: the communication structure, and an IED of the plug-in's type in a bay
            // with one logical node per AD object.
            string data = Path.Combine(Path.GetTempPath(), "HostExample");
            // The project data lives in a fixed folder under the user's temp path, and it is
            // reused between runs.
            Directory.CreateDirectory(data);
            PCMKernel kernel = new PCMKernel(data);
            kernel.Root.Add("PCM Computer Node", new PCMObjectTypeInfo("PCM Computer Node", DataStructureObjectType.ComputerNode))
                .Add("IEC61850 OPC Server", new PCMObjectTypeInfo("IEC61850 OPC Server", DataStructureObjectType.OPCServer))
                .Add("IEC61850 Subnetwork", new PCMObjectTypeInfo("IEC61850 Subnetwork", DataStructureObjectType.IEC61850Subnetwork));
            PCMObject ied = kernel.Root.Add("Bay1", new PCMObjectTypeInfo("Bay", DataStructureObjectType.IEC61850BayElement))
                .Add("IED1", new PCMObjectTypeInfo("Tiger", DataStructureObjectType.IED));
            // The last letter "B" is the one ConPackUtilities maps to IED and ConPack version 2.0;
            // ConPackRevision starts at "1.2".
            ied.SetPropertyValue("OrderCode", "HBFHAEAGNCA1BNN1XB");
            ied.SetPropertyValue("ADFilePath", Path.GetFullPath(args[0]));
            ied.SetPropertyValue("DeviceFilePath", Path.GetFullPath(args[2]));
            ied.SetPropertyValue("ConPackRevision", "1.2");
            XmlDocument ad = new XmlDocument();
            ad.Load(args[0]);
            // Only Object elements directly under the AD root become logical nodes; nested ones
            // are skipped.
            foreach (XmlElement obj in ad.DocumentElement.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "Object"))
            {
                // FUNCTION objects become protection logical nodes, and every other type becomes a
                // system logical node.
                DataStructureObjectType type = obj.GetAttribute("type") == "FUNCTION" ? DataStructureObjectType.IEC61850LogicalNodeProtection : DataStructureObjectType.IEC61850LogicalNodeSystem;
                // Each node is named after the object's Name child and keeps the object's guid as
                // FunctionID.
                ied.Add(obj["Name", obj.NamespaceURI].InnerText, new PCMObjectTypeInfo("LN", type)).SetPropertyValue("FunctionID", obj.GetAttribute("guid"));
            }

            // The installed ConPack's AD resources for EN\IEC.
            string resources = Path.Combine(data, "FIConPackImportedCID", "REF615", "ApplicationDesigns", "2.0", "Language Support", "EN", "IEC");
            Directory.CreateDirectory(resources);
            // Copies every resx entry into a binary .resources file, which the writer saves when
            // it is disposed.
            using (ResXResourceReader reader = new ResXResourceReader(args[1]))
            using (ResourceWriter writer = new ResourceWriter(Path.Combine(resources, "ad.resources")))
            {
                foreach (DictionaryEntry entry in reader)
                    writer.AddResource((string)entry.Key, entry.Value);
            }

            TigerObject plugin = new TigerObject();
            plugin.Initialize(kernel);
            plugin.ProjectOpen("localhost", "Example", Guid.NewGuid().ToString(), HookPhase.Post);
            Console.WriteLine("ProjectOpen: " + ied.Caption + " ConPackRevision " + ied.GetPropertyValue("ConPackRevision") + ", CRWOngoing " + ied.GetPropertyValue("CRWOngoing"));

            foreach (IPCMNavigatorStructureObject ln in ied.GetAllNodesOnObject())
            {
                Console.WriteLine("GetParameters " + ln.Caption + ":");
                IParameterTypeData[] parameters = plugin.GetParameters(ln);
                // A null parameter array is printed as an empty list.
                foreach (IParameterTypeData parameter in parameters ?? new IParameterTypeData[0])
                    Console.WriteLine("  " + parameter.NativeName + " \"" + parameter.Caption + "\" " + parameter.Category + " " + parameter.Format);
            }

            Console.WriteLine("GetParameterMenu:");
            PrintMenu(plugin.GetParameterMenu(ied), "  ");

            // The cast accepts SCLTypeData_2 too, because that class derives from SCLTypeData.
            SCLTypeData sclTypeData = (SCLTypeData)plugin.GetSCLTypeData(ied);
            Console.WriteLine("GetSCLTypeData: " + sclTypeData.GetType().Name + ", document " + sclTypeData.Document.DocumentElement.LocalName + ", type data " + sclTypeData.TypeDataDocument.DocumentElement.LocalName);

            Console.WriteLine("GetDocumentVerbs:");
            foreach (PCMDocumentVerb verb in plugin.GetDocumentVerbs(ied))
                Console.WriteLine("  " + verb.Caption + ": " + verb.Path);

            Console.WriteLine("GetVerbs:");
            foreach (PCMVerb verb in plugin.GetVerbs(ied))
            {
                Console.WriteLine("  " + verb.Caption);
                // Every verb caption is printed, but a verb runs only when its exact caption is
                // one of the extra arguments.
                if (args.Skip(3).Contains(verb.Caption))
                {
                    verb.Execute(ied);
                    // Runs what the verb left to the message loop, such as the wizard.
                    Application.DoEvents();
                }
            }
            Console.WriteLine("Stored modules: " + string.Join(", ", kernel.ConfigurationDataServer.StoredModules(ied)));
            // IEDVersion may never have been created, so it is read only if the property exists;
            // an IED with no parent is reported as deleted.
            Console.WriteLine("IED: IEDVersion " + (ied.HasProperty("IEDVersion") ? ied.GetPropertyValue("IEDVersion") : "-") + ", ConPackRevision " + ied.GetPropertyValue("ConPackRevision") + ", in " + (ied.Parent == null ? "no structure (deleted)" : ied.Parent.Caption));

            plugin.Dispose();
            return 0;
        }

        private static void PrintMenu(IParameterMenu menu, string indent)
        {
            // Prints the menu tree depth first, indenting two spaces per level and adding the
            // linked parameter when there is one.
            Console.WriteLine(indent + menu.Caption + (menu.LinkedParameter == null ? "" : " -> " + menu.LinkedParameter));
            foreach (IParameterMenu child in menu.Menus)
                PrintMenu(child, indent + "  ");
        }
    }
}
