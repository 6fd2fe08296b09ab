using System.Collections.Generic;
using torneTec.BusNavigator.Automation;

namespace ControlDesk.BusNavigatorInterfacesCD
{
    /// <summary>
    /// Holds what the SDF says about one processor: its board, name, master role and the CAN/LIN
    /// configuration files found beside the SDF.
    /// </summary>
    public class ProcessorInfo
    {
        private string m_BoardName;
        private Dictionary<ProtocolType, string> m_ConfigurationFileName;
        private bool m_IsMaster;
        private string m_ProcessorName;

        /// <summary>
        /// Initializes a new instance of the ProcessorInfo class.
        /// </summary>
        /// <param name="boardName">Board the processor runs on.</param>
        /// <param name="configs">Configuration file per protocol.</param>
        /// <param name="isMaster">Whether the processor is the master.</param>
        /// <param name="processorName">Name of the processor.</param>
        public ProcessorInfo(string boardName, Dictionary<ProtocolType, string> configs, bool isMaster, string processorName)
        {
            m_BoardName = boardName;
            m_ConfigurationFileName = configs;
            m_IsMaster = isMaster;
            m_ProcessorName = processorName;
        }

        /// <summary>
        /// Board the processor runs on.
        /// </summary>
        public string BoardName
        {
            get { return m_BoardName; }
        }

        /// <summary>
        /// Configuration file per protocol; empty when the processor has none.
        /// </summary>
        public Dictionary<ProtocolType, string> ConfigurationFileName
        {
            get { return m_ConfigurationFileName; }
        }

        /// <summary>
        /// Whether the processor is the master of the system.
        /// </summary>
        public bool IsMaster
        {
            get { return m_IsMaster; }
        }

        /// <summary>
        /// Name of the processor.
        /// </summary>
        public string ProcessorName
        {
            get { return m_ProcessorName; }
        }
    }
}
