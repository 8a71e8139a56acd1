/*
 * Builds a small project for the plug-in tests in a fresh data folder. The root holds a computer
 * node, OPC server and subnetwork chain, plus a bay with the IED and two logical nodes. The
 * constructor writes the AD XML to disk and points the IED's ADFilePath at it. It then writes
 * English IEC captions under DescriptionDirectory and initializes the plug-in on the kernel as its
 * last step. Tests change the public objects, call Write to drop further input files, and read
 * results back through Kernel and DescriptionDirectory.
 */
using System;
using System.IO;
using System.Resources;
using DRAVEVIO.PCM.Data.EnumTypes;
using DRAVEVIO.PCM.ObjectTypes.FI;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.Project;

namespace Tests
{
    /// <summary>
    /// A small project in the host stand-in: the communication structure and an IED of the plug-in's type in a bay, with an AD file,
    /// its ad.resources and two logical nodes, and the plug-in initialized on its kernel.
    /// </summary>
    public class PluginProject
    {
        public const string FunctionGuid = "11111111-2222-3333-4444-555555555555";
        /// <summary>
        /// Two objects: the FUNCTION object declares two menus that share id m1 and name
        /// Protection, each linking one parameter, while the SYSTEM object has a parameter but no
        /// menu. The captions strVal, op and ip are the resource keys that WriteResources fills.
        /// </summary>
        public const string AD =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
            "<commonSA:Device xmlns:commonSA=\"urn:commonSA\">\n" +
            "  <commonSA:Object type=\"FUNCTION\" guid=\"" + FunctionGuid + "\">\n" +
            "    <commonSA:Name>PHLPTOC_Settings</commonSA:Name>\n" +
            "    <commonSA:Node id=\"n1\" name=\"PHLPTOC1 (L1)\"/>\n" +
            "    <commonSA:Parameters>\n" +
            "      <commonSA:Parameter name=\"LD0.PHLPTOC1.StrVal\" dataCategory=\"SETTING\" caption=\"strVal\" cases=\"1\"/>\n" +
            "      <commonSA:Parameter name=\"LD0.PHLPTOC1.Op\" dataCategory=\"COMMAND\" caption=\"op\" cases=\"1\"/>\n" +
            "    </commonSA:Parameters>\n" +
            "    <commonSA:Menu id=\"m1\" name=\"Protection\">\n" +
            "      <commonSA:Menu id=\"m2\" name=\"Start value\" parameter=\"LD0.PHLPTOC1.StrVal\"/>\n" +
            "    </commonSA:Menu>\n" +
            "    <commonSA:Menu id=\"m1\" name=\"Protection\">\n" +
            "      <commonSA:Menu id=\"m3\" name=\"Operation\" parameter=\"LD0.PHLPTOC1.Op\"/>\n" +
            "    </commonSA:Menu>\n" +
            "  </commonSA:Object>\n" +
            "  <commonSA:Object type=\"SYSTEM\" guid=\"66666666-2222-3333-4444-555555555555\">\n" +
            "    <commonSA:Name>LLN0_Communication</commonSA:Name>\n" +
            "    <commonSA:Node id=\"n2\" name=\"LLN0\"/>\n" +
            "    <commonSA:Parameters>\n" +
            "      <commonSA:Parameter name=\"LD0.LLN0.NamPlt.eIp\" dataCategory=\"COMMAND\" caption=\"ip\" cases=\"1\"/>\n" +
            "    </commonSA:Parameters>\n" +
            "  </commonSA:Object>\n" +
            "  <commonSA:Services/>\n" +
            "</commonSA:Device>\n";

        /// <summary>
        /// Every path in the project hangs off this one folder from Device.NewFolder, so each
        /// PluginProject writes its kernel data, input files and description tree apart from any
        /// other instance.
        /// </summary>
        public readonly string Data = Device.NewFolder();
        public readonly PCMKernel Kernel;
        public readonly PCMObject Subnetwork;
        public readonly PCMObject IED;
        public readonly PCMObject Protection;
        public readonly PCMObject System;
        /// <summary>
        /// Created here but used only after Initialize at the end of the constructor, once the tree
        /// and files exist.
        /// </summary>
        public readonly TigerObject Plugin = new TigerObject();

        public PluginProject()
        {
            Kernel = new PCMKernel(Data);
            // Each Add returns the new child, so the chain leaves Subnetwork holding the third
            // level: Root, then computer node, then OPC server, then subnetwork.
            Subnetwork = Kernel.Root.Add("PCM Computer Node", new PCMObjectTypeInfo("PCM Computer Node", DataStructureObjectType.ComputerNode))
                .Add("IEC61850 OPC Server", new PCMObjectTypeInfo("IEC61850 OPC Server", DataStructureObjectType.OPCServer))
                .Add("IEC61850 Subnetwork", new PCMObjectTypeInfo("IEC61850 Subnetwork", DataStructureObjectType.IEC61850Subnetwork));
            // The bay sits directly under Root, beside the computer node and not under the
            // subnetwork; the type-data import test checks that the IED moves from here to
            // Subnetwork.
            PCMObject bay = Kernel.Root.Add("Bay1", new PCMObjectTypeInfo("Bay", DataStructureObjectType.IEC61850BayElement));
            IED = bay.Add("IED1", new PCMObjectTypeInfo("Tiger", DataStructureObjectType.IED));
            IED.SetPropertyValue("OrderCode", "HBFHAEAGNCA1BNN1XB");
            // Write returns the full path of ad.xml inside Data, which becomes the IED's
            // ADFilePath.
            IED.SetPropertyValue("ADFilePath", Write("ad.xml", AD));
            Protection = IED.Add("PHLPTOC1", new PCMObjectTypeInfo("LN", DataStructureObjectType.IEC61850LogicalNodeProtection));
            Protection.SetPropertyValue("FunctionID", "PHLPTOC1L1+Settings");
            System = IED.Add("LLN0", new PCMObjectTypeInfo("LN", DataStructureObjectType.IEC61850LogicalNodeSystem));
            System.SetPropertyValue("FunctionID", "LLN0+Communication");
            WriteResources("EN", "IEC");
            Plugin.Initialize(Kernel);
        }

        public string DescriptionDirectory
        {
            // For example, with Data at D the result is
            // D/FIConPackImportedCID/REF615/ApplicationDesigns; the tests look here for version
            // folders and copied description files.
            get { return Path.Combine(Data, "FIConPackImportedCID", "REF615", "ApplicationDesigns"); }
        }

        public string Write(string name, string text)
        {
            // Writes the text to the path and returns it; an existing file of that name is
            // overwritten.
            string path = Path.Combine(Data, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// The ad.resources of a language and standard, holding the parameters' captions.
        /// </summary>
        public void WriteResources(string language, string standard)
        {
            // For EN and IEC this is DescriptionDirectory/2.0/Language Support/EN/IEC;
            // CreateDirectory also makes missing parents and does nothing if the folder exists.
            string folder = Path.Combine(DescriptionDirectory, "2.0", "Language Support", language, standard);
            Directory.CreateDirectory(folder);
            // The file is generated when the writer is disposed at the end of the using block.
            // Each value carries the language, so EN gives Start value EN.
            using (ResourceWriter writer = new ResourceWriter(Path.Combine(folder, "ad.resources")))
            {
                writer.AddResource("strVal", "Start value " + language);
                writer.AddResource("op", "Operation " + language);
                writer.AddResource("ip", "IP address " + language);
            }
        }
    }
}
