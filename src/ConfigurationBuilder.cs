using System.Collections.Generic;
using System.IO;
using System.Xml;
using torneTec.BusNavigator.Automation;

namespace ControlDesk.BusNavigatorInterfacesCD
{
    /// <summary>
    /// Builds the configuration XML that the bus navigator loads from the information of an SDF file.
    /// </summary>
    internal static class ConfigurationBuilder
    {
        private const string SingleProcessorSystemName = "SP-System";
        private const string MultiProcessorSystemName = "MP-System";

        /// <summary>
        /// Builds the configuration: one Processor element per processor of the SDF, holding its CAN
        /// and LIN configuration files.
        /// </summary>
        /// <param name="sdfInfo">Information read from the SDF file.</param>
        /// <param name="platform">Platform the configuration is made for.</param>
        /// <returns>The configuration XML.</returns>
        internal static string BuildXML(SDFInformation sdfInfo, string platform)
        {
            StringWriter text = new StringWriter();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = true;
            using (XmlWriter writer = XmlWriter.Create(text, settings))
            {
                writer.WriteStartElement("torneTec");
                writer.WriteStartElement("BusConfiguration");
                writer.WriteAttributeString("SystemName", sdfInfo.SystemType == SystemType.MultiProcessorSystem ? MultiProcessorSystemName : SingleProcessorSystemName);
                writer.WriteAttributeString("Platform", platform);
                foreach (ProcessorInfo processor in sdfInfo.ProcessorInformation)
                {
                    // A processor whose File entry could not be read stays null in the SDF information.
                    if (processor == null)
                    {
                        continue;
                    }
                    writer.WriteStartElement("Processor");
                    writer.WriteAttributeString("Name", processor.ProcessorName);
                    writer.WriteAttributeString("BoardName", processor.BoardName);
                    writer.WriteAttributeString("Master", processor.IsMaster ? "true" : "false");
                    foreach (KeyValuePair<ProtocolType, string> file in processor.ConfigurationFileName)
                    {
                        writer.WriteStartElement("ConfigurationFile");
                        writer.WriteAttributeString("Protocol", file.Key.ToString());
                        writer.WriteString(file.Value);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            return text.ToString();
        }
    }
}
