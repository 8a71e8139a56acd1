using System;
using System.IO;
using System.Linq;
using DRAVEVIO.PCM.ObjectTypes.FI.Tiger.SCL;
using DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer;
using DRAVEVIO.PCM.PCMInterfaces.Tools.PST;
using Xunit;

namespace Tests
{
    public class PluginDataTests
    {
        private readonly PluginProject m_project = new PluginProject();

        private static string Dump(IParameterMenu menu)
        {
            return menu.Caption + (menu.LinkedParameter == null ? "" : "=" + menu.LinkedParameter)
                + (menu.Menus.Count == 0 ? "" : "[" + string.Join(",", menu.Menus.Select(Dump)) + "]");
        }

        [Fact]
        public void GetParametersGivesSettingGroupCopies()
        {
            IParameterTypeData[] parameters = m_project.Plugin.GetParameters(m_project.Protection);

            Assert.Equal(new[] { "LD0.PHLPTOC1.StrVal_SG_1", "LD0.PHLPTOC1.StrVal_SG_2", "LD0.PHLPTOC1.StrVal_SG_3", "LD0.PHLPTOC1.StrVal_SG_4", "LD0.PHLPTOC1.Op" },
                parameters.Select(p => p.NativeName));
            Assert.Equal("Start value EN", parameters[0].Caption);
            Assert.Equal(ParameterFunction.SETTING, parameters[0].Category);
            Assert.Equal("LD0.PHLPTOC1.Op", parameters[4].IEC61850Name);
        }

        [Fact]
        public void GetParameterMenuMergesMenusAndSplitsSettingGroups()
        {
            Assert.Equal("Tiger[Protection[PHLPTOC1 (L1)[Operation=LD0.PHLPTOC1.Op,Setting group 1[Start value=LD0.PHLPTOC1.StrVal_SG_1],"
                + "Setting group 2[Start value=LD0.PHLPTOC1.StrVal_SG_2],Setting group 3[Start value=LD0.PHLPTOC1.StrVal_SG_3],"
                + "Setting group 4[Start value=LD0.PHLPTOC1.StrVal_SG_4]]]]",
                Dump(m_project.Plugin.GetParameterMenu(m_project.IED)));
        }
    }
}
