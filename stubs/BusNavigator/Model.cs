// Stand-in for the bus navigator library's configuration model: processors, CAN/LIN hardware read from a
// small .cancfg/.lincfg line format, messages, monitors, loggers, replays and the RT monitoring options.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using torneTec.BusNavigator.Automation;
using torneTec.BusNavigator.Automation.Internal;

namespace torneTec.BusNavigator.BusConfigurationDocument
{
    /// <summary>A processor of the configuration.</summary>
    public class BusProcessor : IBnProcessor
    {
        internal BusProcessor(BusConfiguration configuration, string name, string boardName, string masterText)
        {
            Configuration = configuration;
            Name = name;
            BoardName = boardName;
            MasterText = masterText;
            Hardware = new List<BusHardware>();
        }

        public BusConfiguration Configuration { get; private set; }
        public string Name { get; set; }
        public object Parent { get { return Configuration; } }
        public string BoardName { get; private set; }
        internal string MasterText { get; private set; }
        public bool IsMaster { get { return MasterText == "1" || string.Equals(MasterText, "true", StringComparison.OrdinalIgnoreCase); } }
        public List<BusHardware> Hardware { get; private set; }
        public IBnHardware CANHardware { get { return Hardware.FirstOrDefault(h => h.ProtocolType == ProtocolType.CAN); } }
        public IBnHardware LINHardware { get { return Hardware.FirstOrDefault(h => h.ProtocolType == ProtocolType.LIN); } }
    }

    /// <summary>A CAN or LIN hardware, read from its configuration file.</summary>
    /// <remarks>Lines "Key=Value": Name, Database, MonitoringHostServiceId, Message=id,name,Input|Output.
    /// Blank lines and lines starting with ';' are skipped.</remarks>
    public class BusHardware : IBnHardware
    {
        internal BusHardware(BusProcessor processor, ProtocolType protocol, string configurationFile)
        {
            Processor = processor;
            ProtocolType = protocol;
            ConfigurationFile = configurationFile;
            Messages = new List<BusMessage>();
            MonitoringHostServiceId = -1;
            Database = string.Empty;
            string file = configurationFile.Substring(configurationFile.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            Name = file.Contains('.') ? file.Substring(0, file.LastIndexOf('.')) : file;
            if (File.Exists(configurationFile))
            {
                foreach (string raw in File.ReadAllLines(configurationFile))
                {
                    string line = raw.Trim();
                    int eq = line.IndexOf('=');
                    if (line.Length == 0 || line.StartsWith(";") || eq < 0) continue;
                    string key = line.Substring(0, eq).Trim();
                    string value = line.Substring(eq + 1).Trim();
                    int id;
                    if (key == "Name") Name = value;
                    else if (key == "Database") Database = value;
                    else if (key == "MonitoringHostServiceId" && int.TryParse(value, out id)) MonitoringHostServiceId = id;
                    else if (key == "Message")
                    {
                        string[] parts = value.Split(',');
                        MessageType type;
                        if (parts.Length >= 2 && int.TryParse(parts[0].Trim(), out id))
                        {
                            if (parts.Length < 3 || !Enum.TryParse(parts[2].Trim(), true, out type)) type = MessageType.Input;
                            Messages.Add(new BusMessage(this, id, parts[1].Trim(), type));
                        }
                    }
                }
            }
            Monitor = new BusMonitor(this);
            Logger = new BusLogger(this);
            Replay = protocol == ProtocolType.CAN ? new BusReplay(this) : null;
        }

        public BusProcessor Processor { get; private set; }
        public string Name { get; set; }
        public object Parent { get { return Processor; } }
        public ProtocolType ProtocolType { get; private set; }
        public int MonitoringHostServiceId { get; private set; }
        public string ConfigurationFile { get; private set; }
        public string Database { get; private set; }
        public List<BusMessage> Messages { get; private set; }
        public BusMonitor Monitor { get; internal set; }
        public BusLogger Logger { get; internal set; }
        public BusReplay Replay { get; internal set; }

        /// <summary>Stops and closes the monitor, logger and replay, ignoring refusals.</summary>
        internal void ShutDown()
        {
            try { Monitor.ViewVisible = false; } catch (Exception) { }
            try { Logger.IsLoggingActive = false; } catch (Exception) { }
            try { if (Replay != null) Replay.IsReplayActivated = false; } catch (Exception) { }
        }
    }

    /// <summary>A message of a hardware.</summary>
    public class BusMessage : IBnMessage
    {
        internal BusMessage(BusHardware hardware, int id, string name, MessageType type)
        {
            Hardware = hardware;
            ID = id;
            Name = name;
            MessageType = type;
        }

        public BusHardware Hardware { get; private set; }
        public string Name { get; set; }
        public object Parent { get { return Hardware; } }
        public int ID { get; private set; }
        public MessageType MessageType { get; private set; }
        public ProtocolType ProtocolType { get { return Hardware.ProtocolType; } }
        public bool ReadOnly { get; set; }
    }

    /// <summary>The communication matrix (database) of a hardware.</summary>
    public class BusCommunicationMatrix : IBnCommunicationMatrix
    {
        public BusCommunicationMatrix(string sourceDBCFile) { SourceDBCFile = sourceDBCFile; }
        public string SourceDBCFile { get; private set; }
    }

    /// <summary>Base of the monitor, logger and replay of a hardware.</summary>
    public abstract class BusHardwareItem : IBnNamedItem
    {
        protected BusHardwareItem(BusHardware hardware, string name)
        {
            Hardware = hardware;
            m_name = name;
        }

        protected string m_name;

        public BusHardware Hardware { get; internal set; }
        public virtual string Name { get { return m_name; } set { m_name = value; Configuration.OnStateChanged(); } }
        public object Parent { get { return Hardware; } }
        public ProtocolType ProtocolType { get { return Hardware.ProtocolType; } }
        internal BusConfiguration Configuration { get { return Hardware.Processor.Configuration; } }
    }

    /// <summary>What a monitor or logger gives the data acquisition; follows its hardware.</summary>
    public class BusMonitoringConfig : IBnMonitoringConfig
    {
        private readonly BusHardwareItem m_owner;

        internal BusMonitoringConfig(BusHardwareItem owner) { m_owner = owner; }

        public BusType BusType { get { return m_owner.ProtocolType == ProtocolType.LIN ? BusType.dsBusType_LIN : BusType.dsBusType_CAN; } }
        public int MonitoringHostServiceId { get { return m_owner.Hardware.MonitoringHostServiceId; } }
        public string[] MonitoringPassInfos { get { return m_owner.Hardware.Messages.Select(m => m.ID.ToString()).ToArray(); } }
        public string[] MonitoringBlockInfos { get { return new[] { m_owner.Hardware.Processor.Name }; } }
    }

    /// <summary>The monitor of a hardware.</summary>
    public class BusMonitor : BusHardwareItem, IBnMonitor
    {
        private bool m_viewVisible;
        private bool m_isMonitoring;

        internal BusMonitor(BusHardware hardware) : base(hardware, "Monitor") { MonitoringConfig = new BusMonitoringConfig(this); }

        public IBnMonitoringConfig MonitoringConfig { get; private set; }

        public override string Name
        {
            get { return m_name; }
            set
            {
                if (m_viewVisible && value != m_name && Configuration.MonitoringEvents != null)
                {
                    Configuration.MonitoringEvents.UpdateMonitoringViewName(this, m_name, value);
                }
                base.Name = value;
            }
        }

        public bool ViewVisible
        {
            get { return m_viewVisible; }
            set
            {
                if (value == m_viewVisible) return;
                var events = Configuration.MonitoringEvents;
                if (value)
                {
                    if (events != null) events.ShowMonitoringView(this);
                    m_viewVisible = true;
                }
                else
                {
                    try { if (m_isMonitoring) IsMonitoring = false; } catch (Exception) { }
                    // Closing the view removes its client, so it cannot keep running.
                    m_viewVisible = false;
                    m_isMonitoring = false;
                    Configuration.OnStateChanged();
                    if (events != null) events.CloseMonitoringView(this);
                    return;
                }
                Configuration.OnStateChanged();
            }
        }

        public bool IsMonitoring
        {
            get { return m_isMonitoring; }
            set
            {
                if (value == m_isMonitoring) return;
                var events = Configuration.MonitoringEvents;
                Configuration.MonitoringChange(delegate
                {
                    if (events != null)
                    {
                        if (value) events.MonitoringEnabled(this); else events.MonitoringDisabled(this);
                    }
                    m_isMonitoring = value;
                });
            }
        }
    }

    /// <summary>The logger of a hardware.</summary>
    public class BusLogger : BusHardwareItem, IBnLogging
    {
        private bool m_active;
        private bool m_running;

        internal BusLogger(BusHardware hardware) : base(hardware, "Logger") { MonitoringConfig = new BusMonitoringConfig(this); }

        public IBnMonitoringConfig MonitoringConfig { get; private set; }

        public bool IsLoggingActive
        {
            get { return m_active; }
            set
            {
                if (value == m_active) return;
                var events = Configuration.LoggingEvents;
                Configuration.LoggingChange(delegate
                {
                    if (!value && m_running)
                    {
                        try { IsLoggingRunning = false; } catch (Exception) { }
                    }
                    if (events != null)
                    {
                        if (value) events.CreateLoggingSerializer(this); else events.RemoveLoggingSerializer(this);
                    }
                    m_active = value;
                    m_running = m_running && value;
                });
            }
        }

        public bool IsLoggingRunning
        {
            get { return m_running; }
            set
            {
                if (value == m_running) return;
                var events = Configuration.LoggingEvents;
                Configuration.LoggingChange(delegate
                {
                    if (events != null)
                    {
                        if (value) events.LoggingEnabled(this); else events.LoggingDisabled(this);
                    }
                    m_running = value;
                });
            }
        }
    }

    /// <summary>The replay of a CAN hardware.</summary>
    public class BusReplay : BusHardwareItem, IBnReplay
    {
        private bool m_activated;
        private bool m_running;
        private string m_file = string.Empty;

        internal BusReplay(BusHardware hardware) : base(hardware, "Replay") { }

        /// <summary>The file the replay plays; setting it updates the replay client.</summary>
        public string ReplayFile
        {
            get { return m_file; }
            set
            {
                m_file = value ?? string.Empty;
                var events = Configuration.ReplayEvents;
                if (events != null) events.UpdateReplay(this, ReplayClientUpdateType.File);
                Configuration.OnStateChanged();
            }
        }

        public bool IsReplayActivated
        {
            get { return m_activated; }
            set
            {
                if (value == m_activated) return;
                var events = Configuration.ReplayEvents;
                Configuration.ReplayChange(delegate
                {
                    if (!value && m_running) IsReplayRunning = false;
                    if (events == null || (value ? events.AddReplay(this) : events.RemoveReplay(this)))
                    {
                        m_activated = value;
                        m_running = m_running && value;
                    }
                });
            }
        }

        public bool IsReplayRunning
        {
            get { return m_running; }
            set
            {
                if (value == m_running) return;
                var events = Configuration.ReplayEvents;
                Configuration.ReplayChange(delegate
                {
                    if (events == null || (value ? events.ReplayEnabled(this) : events.ReplayDisabled(this))) m_running = value;
                });
            }
        }
    }

    /// <summary>Real-time monitoring options of one protocol.</summary>
    public class BusRTMonitoringOptions : IBnRTMonitoringOptions
    {
        private readonly BusConfiguration m_configuration;
        internal bool Sync;

        internal BusRTMonitoringOptions(BusConfiguration configuration, ProtocolType protocol)
        {
            m_configuration = configuration;
            ProtocolType = protocol;
        }

        public ProtocolType ProtocolType { get; private set; }

        public bool SynchronizeWithGlobalTime
        {
            get { return Sync; }
            set
            {
                if (value == Sync) return;
                Sync = value;
                m_configuration.Modified = true;
            }
        }
    }

    /// <summary>The RT monitoring options of CAN and LIN.</summary>
    public class BusRTMonitoringOptionsList : IBnRTMonitoringOptionsList
    {
        private readonly BusRTMonitoringOptions[] m_items;

        internal BusRTMonitoringOptionsList(BusConfiguration configuration)
        {
            m_items = new[] { new BusRTMonitoringOptions(configuration, ProtocolType.CAN), new BusRTMonitoringOptions(configuration, ProtocolType.LIN) };
        }

        internal BusRTMonitoringOptions Get(ProtocolType protocol) { return m_items.FirstOrDefault(o => o.ProtocolType == protocol); }

        public IBnRTMonitoringOptions Item(ProtocolType protocol) { return Get(protocol); }

        public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
    }
}
