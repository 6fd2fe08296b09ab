// Stand-in for the bus navigator library's configuration document: reads and writes the configuration XML,
// builds processors and CAN/LIN hardware from their .cancfg/.lincfg files and calls the adapter's event
// interfaces the way the navigator does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using torneTec.BusNavigator.Automation;
using torneTec.BusNavigator.Automation.Internal;
using torneTec.BusNavigator.BusConfigurationManager;
using torneTec.BusNavigator.BusNavigatorScriptEngine;
using torneTec.BusNavigator.Internal;

namespace torneTec.BusNavigator.BusConfigurationDocument
{
    /// <summary>The bus configuration document.</summary>
    public class BusConfiguration : IBnBusConfigurationBase, IBnBusConfiguration, IBusConfigurationInternal
    {
        private const string DefaultRX = "RX%MsgID%MsgName%Bus";
        private const string DefaultTX = "TX%MsgID%MsgName%Bus";

        private XmlSchemaSet m_schemas;
        private List<BusProcessor> m_processors = new List<BusProcessor>();
        private BusRTMonitoringOptionsList m_options;
        private string m_systemName = string.Empty;
        private string m_platform = string.Empty;
        private string m_rx;
        private string m_tx;
        private bool m_modified;
        private int m_monitoringDepth;
        private int m_replayDepth;

        internal IBnBusConfigurationEvents Events;
        internal IBnBusConfigurationMonitoringEvents MonitoringEvents;
        internal IBnBusConfigurationLoggingEvents LoggingEvents;
        internal IBnBusConfigurationReplayEvents ReplayEvents;

        public BusConfiguration()
        {
            m_options = new BusRTMonitoringOptionsList(this);
        }

        /// <summary>Raised when the model or a state shown in the tree changes.</summary>
        public event EventHandler StateChanged;

        public event EventHandler<LayoutMacroChangedEventArgs> LayoutNameChanged;

        /// <summary>Counts rebuilds of the processor list.</summary>
        public int StructureVersion { get; private set; }

        public IList<BusProcessor> Processors { get { return m_processors.AsReadOnly(); } }

        public string Platform { get { return m_platform; } }

        public IBnErrorHandler ErrorHandlerObject { get; private set; }
        public IBnValueAccess ValueAccess { get; private set; }
        public IBnLayoutGenerator LayoutGenerator { get; private set; }
        public IBnBusNavigatorScriptEngine ScriptEngine { get; private set; }

        #region Document

        public bool Modified
        {
            get { return m_modified; }
            set
            {
                if (m_modified == value) return;
                m_modified = value;
                if (Events != null) Events.ModifiedStateChanged();
                OnStateChanged();
            }
        }

        public bool IsOnline { get; set; }

        public bool SetBusConfigurationValidation(string schema)
        {
            m_schemas = null;
            if (string.IsNullOrEmpty(schema)) return false;
            try
            {
                XmlSchemaSet set = new XmlSchemaSet();
                set.Add(XmlSchema.Read(new StringReader(schema), null));
                set.Compile();
                m_schemas = set;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool IsValidBusConfiguration(string configuration)
        {
            if (m_schemas == null || string.IsNullOrEmpty(configuration)) return false;
            bool valid = true;
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.ValidationType = ValidationType.Schema;
                settings.Schemas = m_schemas;
                settings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
                settings.ValidationEventHandler += delegate { valid = false; };
                using (XmlReader reader = XmlReader.Create(new StringReader(configuration), settings))
                {
                    while (reader.Read()) { }
                }
            }
            catch (Exception)
            {
                valid = false;
            }
            return valid;
        }

        public bool SetBusConfiguration(string configuration, bool keepState)
        {
            if (keepState) return UpdateBusConfiguration(configuration);
            try
            {
                XElement root = XElement.Parse(configuration);
                XElement bc = GetBusConfigurationElement(root);
                List<BusProcessor> processors = BuildProcessors(bc);
                ShutDown();
                m_processors = processors;
                ReadHeader(bc);
                m_rx = (string)bc.Attribute("RXMacroName");
                m_tx = (string)bc.Attribute("TXMacroName");
                m_options = new BusRTMonitoringOptionsList(this);
                foreach (XElement option in bc.Elements("MonitoringOptions"))
                {
                    ProtocolType protocol;
                    BusRTMonitoringOptions item = Enum.TryParse((string)option.Attribute("Protocol"), true, out protocol) ? m_options.Get(protocol) : null;
                    if (item != null) item.Sync = string.Equals((string)option.Attribute("SynchronizeWithGlobalTime"), "true", StringComparison.OrdinalIgnoreCase);
                }
                SDFInfo = ReadSDFInfo(root.Element("SDFInformation"));
                ProcessorsChanged();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool UpdateBusConfiguration(string configuration)
        {
            try
            {
                XElement bc = GetBusConfigurationElement(XElement.Parse(configuration));
                List<BusProcessor> processors = BuildProcessors(bc);
                // Monitors, loggers and replays of hardware that is still there move to the new hardware.
                foreach (BusHardware old in m_processors.SelectMany(p => p.Hardware))
                {
                    BusHardware match = processors.Where(p => p.Name == old.Processor.Name).SelectMany(p => p.Hardware).FirstOrDefault(h => h.ProtocolType == old.ProtocolType);
                    if (match == null)
                    {
                        old.ShutDown();
                        continue;
                    }
                    match.Monitor = old.Monitor;
                    match.Logger = old.Logger;
                    old.Monitor.Hardware = match;
                    old.Logger.Hardware = match;
                    if (old.Replay != null && match.Replay != null)
                    {
                        match.Replay = old.Replay;
                        old.Replay.Hardware = match;
                    }
                }
                m_processors = processors;
                ReadHeader(bc);
                ProcessorsChanged();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public string GetBusConfiguration()
        {
            XElement bc = new XElement("BusConfiguration", new XAttribute("SystemName", m_systemName), new XAttribute("Platform", m_platform));
            if (m_rx != null) bc.Add(new XAttribute("RXMacroName", m_rx));
            if (m_tx != null) bc.Add(new XAttribute("TXMacroName", m_tx));
            foreach (BusProcessor p in m_processors)
            {
                XElement pe = new XElement("Processor", new XAttribute("Name", p.Name));
                if (p.BoardName != null) pe.Add(new XAttribute("BoardName", p.BoardName));
                if (p.MasterText != null) pe.Add(new XAttribute("Master", p.MasterText));
                foreach (BusHardware h in p.Hardware)
                {
                    pe.Add(new XElement("ConfigurationFile", new XAttribute("Protocol", h.ProtocolType.ToString()), h.ConfigurationFile));
                }
                bc.Add(pe);
            }
            foreach (BusRTMonitoringOptions o in m_options)
            {
                bc.Add(new XElement("MonitoringOptions", new XAttribute("Protocol", o.ProtocolType.ToString()), new XAttribute("SynchronizeWithGlobalTime", o.Sync ? "true" : "false")));
            }
            XElement root = new XElement("torneTec", bc);
            IbnSDFInformationInternal s = SDFInfo;
            if (s != null)
            {
                root.Add(new XElement("SDFInformation", SDFFields.Select(name =>
                    new XElement(name, (string)typeof(IbnSDFInformationInternal).GetProperty(name).GetValue(s, null) ?? string.Empty))));
            }
            return root.ToString();
        }

        public void CloseBusConfiguration()
        {
            ShutDown();
            m_processors = new List<BusProcessor>();
            StructureVersion++;
            OnStateChanged();
        }

        public void SetErrorHandler(IBnErrorHandler handler)
        {
            ErrorHandlerObject = handler;
            ErrorHandler.Handler = handler;
        }

        public void SetBusConfigurationEvents(object events)
        {
            Events = events as IBnBusConfigurationEvents;
            MonitoringEvents = events as IBnBusConfigurationMonitoringEvents;
            LoggingEvents = events as IBnBusConfigurationLoggingEvents;
            ReplayEvents = events as IBnBusConfigurationReplayEvents;
        }

        public void SetValueAccess(IBnValueAccess valueAccess) { ValueAccess = valueAccess; }

        public void SetLayoutGenerator(IBnLayoutGenerator layoutGenerator) { LayoutGenerator = layoutGenerator; }

        public void SetScriptEngine(IBnBusNavigatorScriptEngine scriptEngine) { ScriptEngine = scriptEngine; }

        #endregion

        #region Configuration

        public string SystemName { get { return m_systemName; } }

        public string RXMacroName
        {
            get { return m_rx ?? DefaultRX; }
            set { SetMacros(value, TXMacroName); }
        }

        public string TXMacroName
        {
            get { return m_tx ?? DefaultTX; }
            set { SetMacros(RXMacroName, value); }
        }

        public IbnSDFInformationInternal SDFInfo { get; set; }

        public string GlobalMonitorRegistryPath { get; set; }

        public string LayoutConfiguration { get; set; }

        public IBnRTMonitoringOptionsList RTMonitoringOptionsList { get { return m_options; } }

        public IBnProcessor MasterProcessor
        {
            get { return m_processors.FirstOrDefault(p => p.IsMaster) ?? m_processors.FirstOrDefault(); }
        }

        public IBnProcessor[] SlaveProcessors
        {
            get { IBnProcessor master = MasterProcessor; return m_processors.Where(p => p != master).ToArray(); }
        }

        public void StartCANMonitoring() { SetMonitoring(ProtocolType.CAN, true); }

        public void StopCANMonitoring() { SetMonitoring(ProtocolType.CAN, false); }

        public void StartLINMonitoring() { SetMonitoring(ProtocolType.LIN, true); }

        public void StopLINMonitoring() { SetMonitoring(ProtocolType.LIN, false); }

        public void StartCANReplay() { SetReplays(true); }

        public void StopCANReplay() { SetReplays(false); }

        public void GetMonitoringVariables(ProtocolType protocol, out string[] instanceNames, out string[] overSampling, out string[] serviceIds, out string[] blockKeys)
        {
            BusHardware[] list = AllHardware.Where(h => h.ProtocolType == protocol && h.MonitoringHostServiceId > -1).ToArray();
            instanceNames = list.Select(h => h.Processor.Name + "/" + h.Name).ToArray();
            overSampling = list.Select(h => "1").ToArray();
            serviceIds = list.Select(h => h.MonitoringHostServiceId.ToString()).ToArray();
            blockKeys = list.Select(h => h.Processor.Name).ToArray();
        }

        #endregion

        #region Internal helpers

        internal IEnumerable<BusHardware> AllHardware { get { return m_processors.SelectMany(p => p.Hardware); } }

        internal void OnStateChanged()
        {
            EventHandler handler = StateChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        internal void NotifySelected(object item)
        {
            if (Events != null) Events.OnItemSelected(item);
        }

        /// <summary>Runs a monitoring change between the Changing and Changed notifications.</summary>
        internal void MonitoringChange(Action change)
        {
            IBnBusConfigurationMonitoringEvents e = MonitoringEvents;
            Change(ref m_monitoringDepth, e == null ? null : new Action(e.MonitoringConfigurationChanging), e == null ? null : new Action(e.MonitoringConfigurationChanged), change);
        }

        /// <summary>Runs a logging change between the logging Changing and Changed notifications.</summary>
        internal void LoggingChange(Action change)
        {
            IBnBusConfigurationLoggingEvents e = LoggingEvents;
            Change(ref m_monitoringDepth, e == null ? null : new Action(e.LoggingConfigurationChanging), e == null ? null : new Action(e.LoggingConfigurationChanged), change);
        }

        /// <summary>Runs a replay change between the replay Changing and Changed notifications.</summary>
        internal void ReplayChange(Action change)
        {
            IBnBusConfigurationReplayEvents e = ReplayEvents;
            Change(ref m_replayDepth, e == null ? null : new Action(e.ReplayConfigurationChanging), e == null ? null : new Action(e.ReplayConfigurationChanged), change);
        }

        /// <summary>Only the outermost of nested changes is announced.</summary>
        private void Change(ref int depth, Action changing, Action changed, Action change)
        {
            bool outer = depth++ == 0;
            try
            {
                if (outer && changing != null) changing();
                change();
            }
            finally
            {
                depth--;
                if (outer && changed != null) changed();
                OnStateChanged();
            }
        }

        private void SetMonitoring(ProtocolType protocol, bool start)
        {
            MonitoringChange(delegate
            {
                Exception first = null;
                foreach (BusHardware h in AllHardware.Where(x => x.ProtocolType == protocol).ToArray())
                {
                    // One refused client does not keep the others from starting or stopping.
                    try { if (h.Monitor.ViewVisible && h.Monitor.IsMonitoring != start) h.Monitor.IsMonitoring = start; }
                    catch (Exception ex) { first = first ?? ex; }
                    try { if (h.Logger.IsLoggingActive && h.Logger.IsLoggingRunning != start) h.Logger.IsLoggingRunning = start; }
                    catch (Exception ex) { first = first ?? ex; }
                }
                if (first != null) throw first;
            });
        }

        private void SetReplays(bool start)
        {
            ReplayChange(delegate
            {
                foreach (BusHardware h in AllHardware.Where(x => x.Replay != null && x.Replay.IsReplayActivated).ToArray())
                {
                    h.Replay.IsReplayRunning = start;
                }
            });
        }

        private void SetMacros(string rx, string tx)
        {
            if (rx == RXMacroName && tx == TXMacroName) return;
            m_rx = rx;
            m_tx = tx;
            EventHandler<LayoutMacroChangedEventArgs> handler = LayoutNameChanged;
            if (handler != null) handler(this, new LayoutMacroChangedEventArgs(RXMacroName, TXMacroName));
            Modified = true;
        }

        private void ProcessorsChanged()
        {
            StructureVersion++;
            if (MonitoringEvents != null) MonitoringEvents.SetMonitoringVariables();
            OnStateChanged();
        }

        /// <summary>Stops and closes whatever runs, without reporting failures.</summary>
        private void ShutDown()
        {
            foreach (BusHardware h in AllHardware.ToArray()) h.ShutDown();
        }

        private void ReadHeader(XElement bc)
        {
            m_systemName = (string)bc.Attribute("SystemName") ?? string.Empty;
            m_platform = (string)bc.Attribute("Platform") ?? string.Empty;
        }

        private static XElement GetBusConfigurationElement(XElement root)
        {
            XElement bc = root.Name == "torneTec" ? root.Element("BusConfiguration") : null;
            if (bc == null) throw new FormatException("No BusConfiguration element");
            return bc;
        }

        private List<BusProcessor> BuildProcessors(XElement bc)
        {
            List<BusProcessor> result = new List<BusProcessor>();
            foreach (XElement pe in bc.Elements("Processor"))
            {
                BusProcessor p = new BusProcessor(this, (string)pe.Attribute("Name") ?? string.Empty, (string)pe.Attribute("BoardName"), (string)pe.Attribute("Master"));
                foreach (XElement fe in pe.Elements("ConfigurationFile"))
                {
                    ProtocolType protocol;
                    if (Enum.TryParse((string)fe.Attribute("Protocol"), true, out protocol) && protocol != ProtocolType.FlexRay)
                    {
                        p.Hardware.Add(new BusHardware(p, protocol, fe.Value.Trim()));
                    }
                }
                result.Add(p);
            }
            return result;
        }

        private static readonly string[] SDFFields = { "File", "FileRelativePath", "ModiDate", "Platform", "PlatformType", "OwningExpName", "BelongsToExp" };

        private static IbnSDFInformationInternal ReadSDFInfo(XElement e)
        {
            if (e == null) return null;
            SDFInfoData s = new SDFInfoData();
            foreach (string name in SDFFields)
            {
                typeof(IbnSDFInformationInternal).GetProperty(name).SetValue(s, (string)e.Element(name) ?? string.Empty, null);
            }
            return s;
        }

        #endregion
    }

    /// <summary>SDF information read from a saved configuration.</summary>
    public class SDFInfoData : IbnSDFInformationInternal
    {
        public string File { get; set; }
        public string FileRelativePath { get; set; }
        public string ModiDate { get; set; }
        public string Platform { get; set; }
        public string PlatformType { get; set; }
        public string OwningExpName { get; set; }
        public string BelongsToExp { get; set; }
    }
}
