/*
 * xUnit tests that drive the plug-in's verbs and parameter menu against a new PluginProject per
 * test, since xUnit builds a new class instance for each test. Run picks a verb by caption and
 * executes it on the IED. Tests that need replies pass them to Dialogs.Answer. Results are read
 * back from the stored modules, the IED's properties and parent, and the files under the
 * description directory.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Tools.PST;
using Xunit;

namespace Tests
{
    public class PluginVerbTests
    {
        private readonly PluginProject m_project = new PluginProject();

        private void Run(string verbCaption)
        {
            // Single throws unless exactly one verb of the IED has this caption, so a missing or
            // doubled verb fails the test here.
            m_project.Plugin.GetVerbs(m_project.IED).Single(v => v.Caption == verbCaption).Execute(m_project.IED);
        }

        private static string Dump(IParameterMenu menu)
        {
            // Recursively renders a menu as Caption, then =LinkedParameter when one is set, then
            // its children comma-joined in brackets. A leaf Start value linked to P gives Start
            // value=P, and a Protection menu holding it gives Protection[Start value=P].
            return menu.Caption + (menu.LinkedParameter == null ? "" : "=" + menu.LinkedParameter)
                + (menu.Menus.Count == 0 ? "" : "[" + string.Join(",", menu.Menus.Select(Dump)) + "]");
        }

        [Fact]
        public void AddHWModulesStoresModulesAfterConfirmation()
        {
            // Two OK replies are given before the verb runs.
            Dialogs.Answer("OK", "OK");
            Run("Add HW Modules");
            // After confirmation 18 modules are stored for the IED, among them the LD0.XGGIO120
            // entry checked next.
            Assert.Equal(18, m_project.Kernel.ConfigurationDataServer.StoredModules(m_project.IED).Count);
            Assert.Contains("REF615:LD0.XGGIO120", m_project.Kernel.ConfigurationDataServer.StoredModules(m_project.IED));
        }

        [Fact]
        public void WizardCancelDeletesObjectOutsideDebugMode()
        {
            m_project.Plugin.GetVerbs(m_project.IED).Single(v => v.Caption == "Configuration Wizard").Execute(m_project.IED);
            // The reply is given after Execute, and DoEvents then lets the message loop handle it;
            // with DebugModeEnabled not set by this test, a null Parent means the IED was removed
            // from the tree.
            Dialogs.Answer("Cancel");
            Application.DoEvents();
            Assert.Null(m_project.IED.Parent);
        }

        [Fact]
        public void GetParameterMenuMergesMenusAndSplitsSettingGroups()
        {
            // The two Protection menus with id m1 come out as one, wrapped by the node name
            // PHLPTOC1 (L1). The COMMAND parameter Op stays one entry, while the SETTING parameter
            // StrVal is repeated under Setting group 1 to 4 with suffixes _SG_1 to _SG_4. The
            // SYSTEM object, having no menu, adds nothing.
            Assert.Equal("Tiger[Protection[PHLPTOC1 (L1)[Operation=LD0.PHLPTOC1.Op,Setting group 1[Start value=LD0.PHLPTOC1.StrVal_SG_1],"
                + "Setting group 2[Start value=LD0.PHLPTOC1.StrVal_SG_2],Setting group 3[Start value=LD0.PHLPTOC1.StrVal_SG_3],"
                + "Setting group 4[Start value=LD0.PHLPTOC1.StrVal_SG_4]]]]",
                Dump(m_project.Plugin.GetParameterMenu(m_project.IED)));
        }

        [Fact]
        public void GetParameterMenuMergesDuplicatesAtEveryLevelAndWrapsFirstFunctionOnly()
        {
            // F1 holds Protection, then Control with Sub twice under Group, then a second empty
            // Control; F2 holds only Measure.
            m_project.IED.SetPropertyValue("ADFilePath", m_project.Write("menus.xml",
                "<commonSA:Device xmlns:commonSA=\"urn:commonSA\">"
                + "<commonSA:Object type=\"FUNCTION\"><commonSA:Node id=\"n1\" name=\"F1\"/>"
                + "<commonSA:Menu id=\"m1\" name=\"Protection\"><commonSA:Menu id=\"a\" name=\"A\" parameter=\"P1\"/><commonSA:Menu id=\"b\" name=\"B\" parameter=\"P2\"/></commonSA:Menu>"
                + "<commonSA:Menu id=\"m2\" name=\"Control\"><commonSA:Menu id=\"g\" name=\"Group\">"
                + "<commonSA:Menu id=\"s\" name=\"Sub\"><commonSA:Menu id=\"y\" name=\"Y\" parameter=\"P3\"/></commonSA:Menu>"
                + "<commonSA:Menu id=\"s\" name=\"Sub\"><commonSA:Menu id=\"z\" name=\"Z\" parameter=\"P4\"/></commonSA:Menu>"
                + "</commonSA:Menu></commonSA:Menu>"
                + "<commonSA:Menu id=\"m2\" name=\"Control\"/></commonSA:Object>"
                + "<commonSA:Object type=\"FUNCTION\"><commonSA:Node id=\"n2\" name=\"F2\"/>"
                + "<commonSA:Menu id=\"m3\" name=\"Measure\"><commonSA:Menu id=\"c\" name=\"C\" parameter=\"P5\"/><commonSA:Menu id=\"d\" name=\"D\" parameter=\"P6\"/></commonSA:Menu>"
                + "</commonSA:Object></commonSA:Device>"));
            // In the expected tree only Protection is wrapped by F1. Control and Measure sit
            // directly under the root, the two Sub menus merge into one holding Y and Z, and the
            // empty Control adds nothing.
            Assert.Equal("Tiger[Protection[F1[A=P1,B=P2]],Control[Group[Sub[Y=P3,Z=P4]]],Measure[C=P5,D=P6]]",
                Dump(m_project.Plugin.GetParameterMenu(m_project.IED)));
        }

        [Fact]
        public void WizardCancelKeepsObjectInDebugModeAndFinishKeepsIt()
        {
            m_project.Kernel.DebugModeEnabled = true;
            // With debug mode on, Cancel must leave the IED in place; the second run with it off
            // checks that Finish keeps the IED too.
            Run("Configuration Wizard");
            Dialogs.Answer("Cancel");
            Application.DoEvents();
            Assert.NotNull(m_project.IED.Parent);

            m_project.Kernel.DebugModeEnabled = false;
            Run("Configuration Wizard");
            Dialogs.Answer("Finish");
            Application.DoEvents();
            Assert.NotNull(m_project.IED.Parent);
        }

        [Fact]
        public void ImportsGiveSCLLogicalNodesToCDS()
        {
            // The CID names LLN0 with an empty inst, GGIO with prefix X and inst 120, and CSWI 1
            // in logical device CTRL.
            m_project.IED.SetPropertyValue("DeviceFilePath", m_project.Write("device.cid",
                "<SCL xmlns=\"http://www.iec.ch/61850/2003/SCL\"><IED><AccessPoint><Server>"
                + "<LDevice inst=\"LD0\"><LN0 lnClass=\"LLN0\" inst=\"\"/><LN prefix=\"X\" lnClass=\"GGIO\" inst=\"120\"/></LDevice>"
                + "<LDevice inst=\"CTRL\"><LN lnClass=\"CSWI\" inst=\"1\"/></LDevice>"
                + "</Server></AccessPoint></IED></SCL>"));
            Run("Import Pre-Configuration");
            // Each name is logical device, a dot, then prefix, class and inst joined, kept in file
            // order: X, GGIO and 120 under LD0 give LD0.XGGIO120.
            Assert.Equal(new[] { "REF615:LD0.LLN0", "REF615:LD0.XGGIO120", "REF615:CTRL.CSWI1" }, m_project.Kernel.ConfigurationDataServer.StoredModules(m_project.IED));
            Run("Import CET Configuration");
            // The second import raises the stored count from three to six.
            Assert.Equal(6, m_project.Kernel.ConfigurationDataServer.StoredModules(m_project.IED).Count);
        }

        [Fact]
        public void UpdateSetsVersionsFromOrderCode()
        {
            Run("Update to Installed ConPack");
            // With the project's own order code both properties become 2.0.
            Assert.Equal("2.0", m_project.IED.GetPropertyValue("IEDVersion"));
            Assert.Equal("2.0", m_project.IED.GetPropertyValue("ConPackRevision"));

            PluginProject unknown = new PluginProject();
            // A separate project with only the last character of the order code changed gets no
            // IEDVersion property at all.
            unknown.IED.SetPropertyValue("OrderCode", "HBFHAEAGNCA1BNN1XZ");
            unknown.Plugin.GetVerbs(unknown.IED).Single(v => v.Caption == "Update to Installed ConPack").Execute(unknown.IED);
            Assert.False(unknown.IED.HasProperty("IEDVersion"));
        }

        [Fact]
        public void TypeDataImporterInstallsFileAndPlacesIEDUnderSubnetwork()
        {
            // The type data is a copy of the project's AD written under a new name inside Data.
            string typeData = m_project.Write("new type data.xml", PluginProject.AD);
            // Replies in order: OK, the file path prefixed with file:, Yes, then OK.
            Dialogs.Answer("OK", "file:" + typeData, "Yes", "OK");
            Run("Insert New Type Data");

            string adFile = (string)m_project.IED.GetPropertyValue("ADFilePath");
            // The AD copy lands in the 2.0 folder, named by IED guid and bay caption, while the
            // device file goes to DescriptionDirectory itself.
            Assert.Equal(Path.Combine(m_project.DescriptionDirectory, "2.0", m_project.IED.GuidValue + "_Bay1_newAD.xml"), adFile);
            Assert.Equal(PluginProject.AD, File.ReadAllText(adFile));
            Assert.True(File.Exists(Path.Combine(m_project.DescriptionDirectory, m_project.IED.GuidValue + "_Bay1_newDevice.xml")));
            Assert.EndsWith("_newDevice.xml", (string)m_project.IED.GetPropertyValue("DeviceFilePath"));
            Assert.Same(m_project.Subnetwork, m_project.IED.Parent);
            Assert.Equal("2.0", m_project.IED.GetPropertyValue("IEDVersion"));
            Assert.Equal(4, m_project.Kernel.ConfigurationDataServer.StoredModules(m_project.IED).Count);
        }

        [Fact]
        public void TypeDataImporterStopsWhenCancelled()
        {
            string adFile = (string)m_project.IED.GetPropertyValue("ADFilePath");
            // Cancel at the first dialog must leave ADFilePath and the IED's place under Bay1
            // unchanged.
            Dialogs.Answer("Cancel");
            Run("Insert New Type Data");
            Assert.Equal(adFile, m_project.IED.GetPropertyValue("ADFilePath"));
            Assert.Equal("Bay1", m_project.IED.Parent.Caption);
        }

        [Fact]
        public void CleanUpRunsOnceWhileMarkerExists()
        {
            string designs = m_project.DescriptionDirectory;
            foreach (string folder in new[] { "1.1", "2.0", "3.0" })
            {
                Directory.CreateDirectory(Path.Combine(designs, folder));
                File.WriteAllText(Path.Combine(designs, folder, "old.xml"), "");
            }
            // Each of 1.1, 2.0 and 3.0 gets an old.xml, and this marker file sits beside them.
            File.WriteAllText(Path.Combine(designs, "upda2_0a.txt"), "");

            // Initializing again with the marker present clears 1.1 and 2.0, leaves 3.0, and
            // deletes the marker.
            m_project.Plugin.Initialize(m_project.Kernel);
            Assert.False(File.Exists(Path.Combine(designs, "1.1", "old.xml")));
            Assert.False(File.Exists(Path.Combine(designs, "2.0", "old.xml")));
            Assert.True(File.Exists(Path.Combine(designs, "3.0", "old.xml")));
            Assert.False(File.Exists(Path.Combine(designs, "upda2_0a.txt")));

            File.WriteAllText(Path.Combine(designs, "2.0", "new.xml"), "");
            // Without the marker a further Initialize must leave the new file in 2.0 alone.
            m_project.Plugin.Initialize(m_project.Kernel);
            Assert.True(File.Exists(Path.Combine(designs, "2.0", "new.xml")));
        }
    }
}
