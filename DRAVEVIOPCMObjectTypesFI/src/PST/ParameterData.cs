using System;
using System.Resources;
using System.Xml;
using DRAVEVIO.PCM.PCMInterfaces;
using DRAVEVIO.PCM.PCMInterfaces.Data.ParameterDataServer;

namespace DRAVEVIO.PCM.ObjectTypes.FI.PST
{
    /// <summary>
    /// Type data of one parameter, read from its commonSA:Parameter element.
    /// </summary>
    public class ParameterData : IParameterTypeData
    {
        /// <param name="cases">Number of cases of the parameter.</param>
        /// <param name="xml">The commonSA:Parameter element.</param>
        /// <param name="resources">The AD resources that hold the caption texts.</param>
        /// <param name="nso">The object the parameter belongs to.</param>
        public ParameterData(string cases, string xml, ResourceManager resources, IPCMNavigatorStructureObject nso)
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(xml);
            XmlElement parameter = document.DocumentElement;

            NativeName = parameter.GetAttribute("name");
            Category = (ParameterFunction)Enum.Parse(typeof(ParameterFunction), parameter.GetAttribute("dataCategory"), true);
            Format = parameter.GetAttribute("format");
            Caption = resources.GetString(parameter.GetAttribute("caption")) ?? parameter.GetAttribute("caption");
        }

        public string NativeName { get; private set; }

        public string IEC61850Name { get; set; }

        public string Caption { get; private set; }

        public string Format { get; set; }

        public ParameterFunction Category { get; private set; }
    }
}
