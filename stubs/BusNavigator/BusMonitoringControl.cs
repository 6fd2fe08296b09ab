// Stand-in for the bus navigator library's monitoring view: shows the monitored monitor or logger and whether
// its monitoring client runs.
using System;
using System.Windows.Forms;
using torneTec.BusNavigator.Automation;
using torneTec.BusNavigator.Automation.Internal;
using torneTec.BusNavigator.BusConfigurationDocument;
using torneTec.BusNavigator.MonitoringControl.Internal;

namespace torneTec.BusNavigator.BusMonitoringControl
{
    /// <summary>The view of a monitor or logger.</summary>
    public class BusMonitoringControl : UserControl, IBnBusMonitoringControl
    {
        private readonly Label m_label = new Label();
        private IBnMonitoringConfigurationProvider m_item;
        private MonitoringClient m_client;
        private BusConfiguration m_configuration;

        public BusMonitoringControl()
        {
            m_label.Dock = DockStyle.Fill;
            m_label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            Controls.Add(m_label);
        }

        /// <summary>Stopped or Running, from the client.</summary>
        public MonitoringViewState State
        {
            get { return m_client != null && m_client.IsRunning ? MonitoringViewState.Running : MonitoringViewState.Stopped; }
        }

        public void SetMonitoredObject(IBnMonitoringConfigurationProvider item)
        {
            Detach();
            m_item = item;
            m_client = item == null ? null : new MonitoringClient(item);
            if (m_client != null) m_client.Changed += OnChanged;
            BusHardwareItem own = item as BusHardwareItem;
            m_configuration = own == null ? null : own.Hardware.Processor.Configuration;
            if (m_configuration != null) m_configuration.StateChanged += OnChanged;
            UpdateText();
        }

        public IBnMonitoringClient GetMonitoringClient() { return m_client; }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Detach();
            base.Dispose(disposing);
        }

        private void Detach()
        {
            if (m_client != null) m_client.Changed -= OnChanged;
            if (m_configuration != null) m_configuration.StateChanged -= OnChanged;
            m_configuration = null;
        }

        private void OnChanged(object sender, EventArgs e)
        {
            if (IsDisposed) return;
            if (InvokeRequired) BeginInvoke(new MethodInvoker(UpdateText));
            else UpdateText();
        }

        private void UpdateText()
        {
            m_label.Text = m_client == null ? string.Empty : m_client.Name + " (" + (m_client.BusType == BusType.dsBusType_LIN ? "LIN" : "CAN") + "): " + State;
        }

        /// <summary>Receives the frames of the monitored object.</summary>
        private class MonitoringClient : IBnMonitoringClient
        {
            private readonly IBnMonitoringConfigurationProvider m_item;
            private bool m_running;

            public MonitoringClient(IBnMonitoringConfigurationProvider item) { m_item = item; }

            public event EventHandler Changed;

            public string Name { get { IBnNamedItem named = m_item as IBnNamedItem; return named == null ? string.Empty : named.Name; } }

            public BusType BusType { get { return m_item.MonitoringConfig.BusType; } }

            public bool IsRunning
            {
                get { return m_running; }
                set
                {
                    if (m_running == value) return;
                    m_running = value;
                    if (Changed != null) Changed(this, EventArgs.Empty);
                }
            }
        }
    }
}
