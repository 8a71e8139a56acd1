/*
 * Tests the plug-in's parameter, SCL, cache, project-open and document-verb handling through
 * PluginProject. PluginProject supplies the plug-in, the kernel, an IED and its Protection and
 * System objects, and writes the files they point to. Each test gets a new project, so property
 * changes and deleted files do not carry over. Several tests change an object property or a file
 * and then check which source the plug-in read. The last test builds a Documents folder next to
 * the plug-in's assembly and removes it again.
 */
using System;
using System.IO;
using System.Linq;
using DRAVEVIO.PCM.ObjectTypes.FI.Tiger.SCL;
using DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer;
using DRAVEVIO.PCM.ObjectTypes.FI;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Tools;
using Xunit;

namespace Tests
{
    public class PluginDataTests
    {
        private readonly PluginProject m_project = new PluginProject();

        [Fact]
        public void GetParametersGivesSettingGroupCopies()
        {
            IParameterTypeData[] parameters = m_project.Plugin.GetParameters(m_project.Protection);

            // A setting with groups gives four copies, _SG_1 to _SG_4, in order. Op has no groups
            // and comes once, last.
            Assert.Equal(new[] { "LD0.PHLPTOC1.StrVal_SG_1", "LD0.PHLPTOC1.StrVal_SG_2", "LD0.PHLPTOC1.StrVal_SG_3", "LD0.PHLPTOC1.StrVal_SG_4", "LD0.PHLPTOC1.Op" },
                parameters.Select(p => p.NativeName));
            Assert.Equal("Start value EN", parameters[0].Caption);
            Assert.Equal(ParameterFunction.SETTING, parameters[0].Category);
            // For Op, the IEC 61850 name equals the native name.
            Assert.Equal("LD0.PHLPTOC1.Op", parameters[4].IEC61850Name);
        }

        [Fact]
        public void IPAddressFieldsGetDottedFormat()
        {
            IParameterTypeData ip = m_project.Plugin.GetParameters(m_project.System).Single();
            Assert.Equal("LD0.LLN0.NamPlt.eIp", ip.NativeName);
            // An IP field gets a dotted format of four groups.
            Assert.Equal("##0.##0.##0.##0", ip.Format);
            // IsIPAddress judges by name: eIpGateWay counts, swRev does not.
            Assert.True(m_project.Plugin.IsIPAddress("LD0.LLN0.NamPlt.eIpGateWay"));
            Assert.False(m_project.Plugin.IsIPAddress("LD0.LLN0.NamPlt.swRev"));
        }

        [Fact]
        public void FunctionIdGivenAsGuidResolvesThroughADFile()
        {
            // A FunctionID given as a GUID resolves to the same function, so the five parameters
            // still come back.
            m_project.Protection.SetPropertyValue("FunctionID", PluginProject.FunctionGuid);
            Assert.Equal(5, m_project.Plugin.GetParameters(m_project.Protection).Length);
        }

        [Fact]
        public void FunctionIdWithoutTypeGivesNull()
        {
            // A plain name as FunctionID gives null, not an exception.
            m_project.Protection.SetPropertyValue("FunctionID", "PHLPTOC1");
            Assert.Null(m_project.Plugin.GetParameters(m_project.Protection));
        }

        [Fact]
        public void CaptionsComeFromLanguageElseENAndStandardElseIEC()
        {
            // Writes FI resources for the IEC standard only. With Standard set to ANSI, the
            // plug-in falls back to IEC and finds the FI caption.
            m_project.WriteResources("FI", "IEC");
            m_project.IED.SetPropertyValue("Language", "FI");
            m_project.IED.SetPropertyValue("Standard", "ANSI");
            Assert.Equal("Start value FI", m_project.Plugin.GetParameters(m_project.Protection)[0].Caption);

            PluginProject other = new PluginProject();
            // No DE resources exist, so the caption falls back to EN.
            other.IED.SetPropertyValue("Language", "DE");
            Assert.Equal("Start value EN", other.Plugin.GetParameters(other.Protection)[0].Caption);
        }

        [Fact]
        public void MissingResourcesGiveNull()
        {
            // With the EN/IEC resource file gone, no language has resources, and the call gives
            // null instead of throwing.
            File.Delete(Path.Combine(m_project.DescriptionDirectory, "2.0", "Language Support", "EN", "IEC", "ad.resources"));
            Assert.Null(m_project.Plugin.GetParameters(m_project.Protection));
        }

        [Fact]
        public void SecondCallIsServedFromCacheUntilResync()
        {
            m_project.Plugin.ProjectOpen("server", "project", Guid.NewGuid().ToString(), HookPhase.Post);
            Assert.NotNull(m_project.Plugin.GetParameters(m_project.Protection));
            // The AD file is deleted after the first call, yet the next call still gives five
            // parameters from the cache.
            File.Delete((string)m_project.IED.GetPropertyValue("ADFilePath"));

            Assert.Equal(5, m_project.Plugin.GetParameters(m_project.Protection).Length);
            // The stub's Resync only raises CDSResyncControlsEvent, so the plug-in must listen to
            // that event to drop its cache. After that, the missing AD file gives null.
            m_project.Kernel.ConfigurationDataServer.Resync();
            Assert.Null(m_project.Plugin.GetParameters(m_project.Protection));
        }

        [Fact]
        public void ProjectOpenPostResetsThisTypesIEDsOnly()
        {
            m_project.IED.SetPropertyValue("CRWOngoing", true);
            m_project.IED.SetPropertyValue("ConPackRevision", "1.2");
            DRAVEVIO.PCM.Project.PCMObject foreign = m_project.Kernel.Root.Add("IED2", new PCMObjectTypeInfo("Other", DRAVEVIO.PCM.Data.EnumTypes.DataStructureObjectType.IED));
            foreign.SetPropertyValue("CRWOngoing", true);
            foreign.SetPropertyValue("ConPackRevision", "1.2");
            PluginProject bare = new PluginProject();

            // The Pre phase changes nothing.
            m_project.Plugin.ProjectOpen("server", "project", "guid", HookPhase.Pre);
            Assert.Equal("1.2", m_project.IED.GetPropertyValue("ConPackRevision"));
            // Post sets CRWOngoing to false and ConPackRevision to "2.0" on this plug-in's IEDs.
            m_project.Plugin.ProjectOpen("server", "project", "guid", HookPhase.Post);
            bare.Plugin.ProjectOpen("server", "project", "guid", HookPhase.Post);

            Assert.Equal(false, m_project.IED.GetPropertyValue("CRWOngoing"));
            Assert.Equal("2.0", m_project.IED.GetPropertyValue("ConPackRevision"));
            // The IED of type "Other" keeps its values.
            Assert.Equal(true, foreign.GetPropertyValue("CRWOngoing"));
            Assert.Equal("1.2", foreign.GetPropertyValue("ConPackRevision"));
            // The bare project's IED, which never had ConPackRevision, still lacks it after Post.
            Assert.False(bare.IED.HasProperty("ConPackRevision"));
        }

        [Fact]
        public void SCLTypeDataReadsDeviceFileElseADFile()
        {
            // Without DeviceFilePath, both documents come from the AD file and are the same
            // object.
            SCLTypeData fromAD = (SCLTypeData)m_project.Plugin.GetSCLTypeData(m_project.IED);
            Assert.IsNotType<SCLTypeData_2>(fromAD);
            Assert.Equal("Device", fromAD.Document.DocumentElement.LocalName);
            Assert.Same(fromAD.Document, fromAD.TypeDataDocument);

            // With a device file set, Document comes from it, while TypeDataDocument still comes
            // from the AD file.
            m_project.IED.SetPropertyValue("DeviceFilePath", m_project.Write("device.cid", "<SCL/>"));
            SCLTypeData fromDevice = (SCLTypeData)m_project.Plugin.GetSCLTypeData(m_project.IED);
            Assert.Equal("SCL", fromDevice.Document.DocumentElement.LocalName);
            Assert.Equal("Device", fromDevice.TypeDataDocument.DocumentElement.LocalName);
        }

        [Fact]
        public void SCLTypeDataV2OnlyForNewerFrameWithBuildOver260()
        {
            // Version 2 needs both a frame newer than 2.0 and a build number over 260. Build 261
            // on frame 2.0 gives no, 261 on 2.1 gives yes, and 260 on 2.1 gives no.
            m_project.Kernel.ProductBuildNumber = "261";
            Assert.IsNotType<SCLTypeData_2>(m_project.Plugin.GetSCLTypeData(m_project.IED));
            m_project.Kernel.PCMFrameVersion = new Version(2, 1);
            Assert.IsType<SCLTypeData_2>(m_project.Plugin.GetSCLTypeData(m_project.IED));
            m_project.Kernel.ProductBuildNumber = "260";
            Assert.IsNotType<SCLTypeData_2>(m_project.Plugin.GetSCLTypeData(m_project.IED));
        }

        [Fact]
        public void UnloadAndTransactionReloadDocuments()
        {
            SCLTypeData first = (SCLTypeData)m_project.Plugin.GetSCLTypeData(m_project.IED);
            string temp = Device.NewFolder();
            first.TempFolders.Add(temp);

            // Getting the transaction dispatcher deletes the listed temp folders and drops the
            // loaded documents.
            Assert.NotNull(m_project.Plugin.GetTransactionDispatcher(m_project.IED));
            Assert.False(Directory.Exists(temp));
            SCLTypeData second = (SCLTypeData)m_project.Plugin.GetSCLTypeData(m_project.IED);
            // So the next call loads a new document.
            Assert.NotSame(first.Document, second.Document);

            // Unload_ad_documents also makes the next call load anew.
            m_project.Plugin.Unload_ad_documents(m_project.IED);
            Assert.NotSame(second.Document, ((SCLTypeData)m_project.Plugin.GetSCLTypeData(m_project.IED)).Document);
        }

        [Fact]
        public void DisposeDeletesTempFolders()
        {
            SCLTypeData data = (SCLTypeData)m_project.Plugin.GetSCLTypeData(m_project.IED);
            string temp = Device.NewFolder();
            data.TempFolders.Add(temp);
            m_project.Plugin.Dispose();
            // Dispose deletes the temp folders listed by loaded type data.
            Assert.False(Directory.Exists(temp));
        }

        [Fact]
        public void DispatchersAreGiven()
        {
            Assert.IsType<DRAVEVIO.PCM.ObjectTypes.FI.ParameterDispatcher.ParameterDispatcher>(m_project.Plugin.GetParameterDispatcher());
            Assert.IsType<DRAVEVIO.PCM.ObjectTypes.FI.Tiger.IEDUM.IEDUMDispatcher>(m_project.Plugin.GetIEDUMDispatcher());
            Assert.IsType<DRAVEVIO.PCM.ObjectTypes.FI.Tiger.IEDUM.IEDUMTypeDataBroker>(m_project.Plugin.GetIEDUMTypeDataBroker());
        }

        [Fact]
        public void DocumentVerbsComeFromLanguageThenIECThenENIEC()
        {
            // The documents lie two folders above the plug-in's assembly.
            string pack = Directory.GetParent(Path.GetDirectoryName(new Uri(typeof(TigerObject).Assembly.CodeBase).LocalPath)).Parent.FullName;
            string documents = Path.Combine(pack, "Documents");
            // Removes leftovers of an earlier run, so only the files written below exist.
            if (Directory.Exists(documents))
                Directory.Delete(documents, true);
            string fiAnsi = Path.Combine(documents, "FI", "ANSI");
            string enIec = Path.Combine(documents, "EN", "IEC");
            Directory.CreateDirectory(fiAnsi);
            Directory.CreateDirectory(enIec);
            // FI/ANSI gets the operation and technical manuals; EN/IEC gets the operation manual
            // and both tools.
            File.WriteAllText(Path.Combine(fiAnsi, "615 Series Operation Manual_A.pdf"), "");
            File.WriteAllText(Path.Combine(fiAnsi, "REF615 2.0 IEC Technical Manual_D.pdf"), "");
            File.WriteAllText(Path.Combine(enIec, "615 Series Operation Manual_A.pdf"), "");
            File.WriteAllText(Path.Combine(enIec, "AutoReclosingHelp.exe"), "");
            File.WriteAllText(Path.Combine(enIec, "LabelPrint.exe"), "");
            m_project.IED.SetPropertyValue("Language", "FI");
            m_project.IED.SetPropertyValue("Standard", "ANSI");

            PCMDocumentVerbCollection verbs = m_project.Plugin.GetDocumentVerbs(m_project.IED);
            // Verbs come in this order. The manuals are found under FI/ANSI, and the tools only
            // under EN/IEC.
            Assert.Equal(new[] { "Operation Manual", "Technical Manual", "Auto-Reclosing Helper", "Label Printing" }, verbs.Select(v => v.Caption));
            Assert.Equal(Path.Combine(fiAnsi, "615 Series Operation Manual_A.pdf"), verbs[0].Path);
            // A tool verb is the exe path, then "?", then its arguments. The auto-reclosing tool
            // gets the quoted technical manual path and 154.
            Assert.Equal(Path.Combine(enIec, "AutoReclosingHelp.exe") + "?\"" + Path.Combine(fiAnsi, "REF615 2.0 IEC Technical Manual_D.pdf") + "\" 154", verbs[2].Path);
            // The label tool gets the quoted EN/IEC folder followed by HNN.
            Assert.Equal(Path.Combine(enIec, "LabelPrint.exe") + "?\"" + enIec + Path.DirectorySeparatorChar + "HNN\"", verbs[3].Path);

            m_project.IED.SetPropertyValue("Language", "DE");
            // No DE folder exists, so the search falls back to EN/IEC. The technical manual is
            // absent there, so its verb and the auto-reclosing tool's arguments disappear.
            verbs = m_project.Plugin.GetDocumentVerbs(m_project.IED);
            Assert.Equal(Path.Combine(enIec, "615 Series Operation Manual_A.pdf"), verbs[0].Path);
            Assert.Equal(Path.Combine(enIec, "AutoReclosingHelp.exe"), verbs[1].Path);
            // Removes the folder, since it lies beside the plug-in's assembly and outlives the
            // test.
            Directory.Delete(documents, true);
        }
    }
}
