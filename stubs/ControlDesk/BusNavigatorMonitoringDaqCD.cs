// Stand-in for the host's monitoring data acquisition platform component: keeps the monitoring clients of
// monitors and loggers, starts and stops them, keeps the monitoring variables and options per protocol and
// reports notifications to the host (Notified).
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.BusNavigator.Automation;
using torneTec.BusNavigator.Automation.Internal;
using torneTec.BusNavigator.Internal;

namespace ControlDesk
{
    public class BusNavigatorMonitoringDaqCD : IBnDAQMonitoring, IControlDeskMonitoringDAQ
    {
        private readonly List<IBnMonitoringClient> m_clients = new List<IBnMonitoringClient>();
        private readonly Dictionary<ProtocolType, string[][]> m_variables = new Dictionary<ProtocolType, string[][]>();
        private readonly Dictionary<ProtocolType, IBnRTMonitoringOptions> m_options = new Dictionary<ProtocolType, IBnRTMonitoringOptions>();
        // Starts and stops requested inside a Changing/Changed bracket take effect when the change completes.
        private readonly Dictionary<IBnMonitoringClient, bool> m_pending = new Dictionary<IBnMonitoringClient, bool>();
        private int m_changeDepth;

        /// <summary>Raised with the text of each notification to the host (the host's log subscribes).</summary>
        public static event Action<string> Notified;

        public IBnErrorHandler ErrorHandler { get; private set; }
        public List<string> Notifications { get; private set; }
        public bool AnimationRunning { get; private set; }
        public int ConfigurationChanges { get; private set; }
        public bool MonitoringInitialised_CAN { get; private set; }
        public bool MonitoringInitialised_LIN { get; private set; }
        public string SDFFilePath_CAN { get; set; }
        public string SDFFilePath_LIN { get; set; }

        public BusNavigatorMonitoringDaqCD() { Notifications = new List<string>(); }

        public IBnMonitoringClient[] Clients { get { return m_clients.ToArray(); } }

        public void SetErrorHandler(IBnErrorHandler handler) { ErrorHandler = handler; }

        public bool InitMonitoringDAQ_CAN(IBnValueAccess valueAccess) { return MonitoringInitialised_CAN = valueAccess != null; }

        public bool InitMonitoringDAQ_LIN(IBnValueAccess valueAccess) { return MonitoringInitialised_LIN = valueAccess != null; }

        private int Running(BusType busType) { return m_clients.Count(c => c.BusType == busType && c.IsRunning); }

        public int RunningCANMonitoringClients { get { return Running(BusType.dsBusType_CAN); } }
        public int RunningLINMonitoringClients { get { return Running(BusType.dsBusType_LIN); } }
        public bool MonitoringCANIsRunning { get { return RunningCANMonitoringClients > 0; } }
        public bool MonitoringLINIsRunning { get { return RunningLINMonitoringClients > 0; } }
        public bool MonitoringCANorLINIsRunning { get { return MonitoringCANIsRunning || MonitoringLINIsRunning; } }

        private bool Prepared(ProtocolType protocol)
        {
            string[][] variables;
            return m_variables.TryGetValue(protocol, out variables) && variables[0] != null && variables[0].Length > 0;
        }

        public bool MonitoringIsPrepared_CAN { get { return Prepared(ProtocolType.CAN); } }
        public bool MonitoringIsPrepared_LIN { get { return Prepared(ProtocolType.LIN); } }

        /// <summary>The variables last given for a protocol: instance names, oversampling, service ids, block keys.</summary>
        public string[][] GetMonitoringVariables(ProtocolType protocol)
        {
            string[][] variables;
            return m_variables.TryGetValue(protocol, out variables) ? variables : null;
        }

        public void SetMonitoringVariables(ProtocolType protocol, string[] instanceNames, string[] overSampling, string[] serviceIds, string[] blockKeys)
        {
            m_variables[protocol] = new[] { instanceNames, overSampling, serviceIds, blockKeys };
        }

        public IBnRTMonitoringOptions GetRTMonitoringOptions(ProtocolType protocol)
        {
            IBnRTMonitoringOptions options;
            return m_options.TryGetValue(protocol, out options) ? options : null;
        }

        public void SetRTMonitoringOptions(IBnRTMonitoringOptions options)
        {
            if (options != null) m_options[options.ProtocolType] = options;
        }

        public bool AddMonitoringClient(IBnMonitoringConfig config, IBnMonitoringClient client)
        {
            if (client == null || m_clients.Contains(client)) return false;
            m_clients.Add(client);
            return true;
        }

        public bool RemoveMonitoringClient(IBnMonitoringClient client)
        {
            if (client == null || !m_clients.Contains(client)) return false;
            client.IsRunning = false;
            m_pending.Remove(client);
            m_clients.Remove(client);
            return true;
        }

        public bool StartMonitoring(IBnMonitoringConfig config, IBnMonitoringClient client, string[] passInfos, string[] blockInfos)
        {
            if (client == null || !m_clients.Contains(client)) return false;
            SetRunning(client, true);
            return true;
        }

        private bool WillRun(IBnMonitoringClient client)
        {
            bool running;
            return m_pending.TryGetValue(client, out running) ? running : client.IsRunning;
        }

        private void SetRunning(IBnMonitoringClient client, bool running)
        {
            if (m_changeDepth > 0) m_pending[client] = running;
            else client.IsRunning = running;
        }

        public bool StopMonitoring(IBnMonitoringClient client)
        {
            if (client == null || !m_clients.Contains(client) || !WillRun(client)) return false;
            SetRunning(client, false);
            return true;
        }

        private bool StopBus(BusType busType)
        {
            foreach (IBnMonitoringClient client in m_clients.Where(c => c.BusType == busType && c.IsRunning).ToList()) client.IsRunning = false;
            return true;
        }

        public bool OnStopBusMonitoring_CAN(EventInitiator initiator) { return StopBus(BusType.dsBusType_CAN); }

        public bool OnStopBusMonitoring_LIN(EventInitiator initiator) { return StopBus(BusType.dsBusType_LIN); }

        public void OnAnimationStarted() { AnimationRunning = true; }

        public void OnAnimationStopped() { AnimationRunning = false; }

        public void MonitoringConfigurationChanging() { ConfigurationChanges++; m_changeDepth++; }

        public void MonitoringConfigurationChanged()
        {
            if (m_changeDepth > 0 && --m_changeDepth == 0)
            {
                foreach (KeyValuePair<IBnMonitoringClient, bool> change in m_pending) change.Key.IsRunning = change.Value;
                m_pending.Clear();
            }
        }

        public void NotifySwamp(SwampNotification notification, string platform)
        {
            string text = (notification == SwampNotification.SwampNotification_ReplayStarted ? "Replay started" : "Replay stopped") + " on " + platform;
            Notifications.Add(text);
            Action<string> handler = Notified;
            if (handler != null) handler(text);
        }
    }
}
