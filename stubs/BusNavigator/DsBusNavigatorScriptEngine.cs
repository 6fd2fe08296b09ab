// Stand-in for the bus navigator library's replay script engine: keeps its settings, connection and board and
// counts the replay clients added (activated) and started (running).
using System;
using System.Collections.Generic;
using torneTec.BusNavigator.Automation.Internal;
using torneTec.BusNavigator.Internal;

namespace torneTec.BusNavigator.BusNavigatorScriptEngine
{
    /// <summary>Runs the CAN replays of a configuration.</summary>
    public class DsBusNavigatorScriptEngine : IBnBusNavigatorScriptEngine, IDisposable
    {
        private readonly List<IBnReplay> m_clients = new List<IBnReplay>();
        private readonly List<IBnReplay> m_running = new List<IBnReplay>();

        public IBnBusNavigatorScriptEngineSettings Settings { get; private set; }
        public IBnFreeRawMessageProvider RawMessageProvider { get; private set; }
        public int Connection { get; private set; }
        public string Board { get; private set; }

        public int ActiveReplayClients { get { return m_clients.Count; } }
        public int RunningReplayClients { get { return m_running.Count; } }

        public void InitScriptEngine(IBnBusNavigatorScriptEngineSettings settings, IBnFreeRawMessageProvider rawMessageProvider)
        {
            Settings = settings;
            RawMessageProvider = rawMessageProvider;
        }

        public void SetConnection(int connection) { Connection = connection; }

        public void SetBoard(string board) { Board = board; }

        public bool AddReplayClient(IBnReplay client)
        {
            if (client == null || m_clients.Contains(client)) return false;
            m_clients.Add(client);
            return true;
        }

        public bool RemoveReplayClient(IBnReplay client)
        {
            m_running.Remove(client);
            return m_clients.Remove(client);
        }

        public bool StartReplayForClient(IBnReplay client)
        {
            if (!m_clients.Contains(client)) return false;
            if (!m_running.Contains(client)) m_running.Add(client);
            return true;
        }

        public bool StopReplayForClient(IBnReplay client)
        {
            if (!m_clients.Contains(client)) return false;
            m_running.Remove(client);
            return true;
        }

        public bool UpdateReplayClient(IBnReplay client, ReplayClientUpdateType updateType)
        {
            return m_clients.Contains(client);
        }

        public void ReplayConfigurationChanging() { }

        public void ReplayConfigurationChanged() { }

        public void Dispose()
        {
            m_running.Clear();
            m_clients.Clear();
        }
    }
}
