/*
 * Checks bus monitoring and logging as the host sees them: monitoring views shown as host
 * documents, the CAN and LIN start and stop commands and their enabling, loggers, and animation
 * mode. Each test loads an SDF through Load, sets monitor and logger flags on the document's
 * BusHardware, and then inspects the DAQ component held by the adapter, the host's tabs and log,
 * and the state messages broadcast to all windows. Those broadcasts are caught by a Recorder form
 * opened for each test. They are read through Messages, which clears the recorder, runs an action
 * and pumps the message queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BusNavigatorHost;
using ControlDesk;
using torneTec.BusNavigator.Automation;
using torneTec.BusNavigator.Automation.Internal;
using torneTec.BusNavigator.BusConfigurationDocument;
using Xunit;

namespace ControlDesk.BusNavigatorInterfacesCD.Tests
{
    /// <summary>Monitoring from the host, monitoring views, logging, animation mode.</summary>
    public class MonitoringTests : IDisposable
    {
        /// <summary>
        /// Names of the registered window messages the adapter broadcasts; Recorder turns their
        /// message IDs back into these names.
        /// </summary>
        private const string CanStarted = "CAN Monitoring started", CanStopped = "CAN Monitoring stopped", LinStarted = "LIN Monitoring started",
            LinStopped = "LIN Monitoring stopped", AnimationStarted = "Animation started", AnimationStopped = "Animation stopped";

        private readonly HostSide m_Host = new HostSide("ds1006");
        private Recorder m_Recorder;
        private BusConfiguration m_Doc;

        /// <summary>
        /// The recorder is created and shown on the UI thread so that it is an open window
        /// receiving broadcasts throughout the test.
        /// </summary>
        public MonitoringTests() { Ui.Run(() => { m_Recorder = new Recorder(); m_Recorder.Show(); }); }

        public void Dispose()
        {
            m_Host.Dispose();
            Ui.Run(() => m_Recorder.Close());
        }

        /// <summary>An open window: records the state messages broadcast to all windows.</summary>
        private class Recorder : Form
        {
            /// <summary>
            /// RegisterWindowMessage returns the same ID for the same name within a session, so the
            /// IDs the adapter broadcasts map back to these names.
            /// </summary>
            private readonly Dictionary<int, string> m_Names = new[] { CanStarted, CanStopped, LinStarted, LinStopped, AnimationStarted, AnimationStopped }
                .ToDictionary(name => (int)User32Bridge.RegisterWindowMessage(name));
            public readonly List<string> Received = new List<string>();

            protected override void WndProc(ref Message m)
            {
                string name;
                // Matched messages are recorded and still passed to the base handler; all others
                // go to it untouched.
                if (m_Names.TryGetValue(m.Msg, out name)) Received.Add(name);
                base.WndProc(ref m);
            }
        }

        // The adapter creates the DAQ component itself; the host holds no reference to it.
        private BusNavigatorMonitoringDaqCD Daq
        {
            // Read by reflection through the private field name, so every test that uses Daq
            // depends on that name.
            get { return (BusNavigatorMonitoringDaqCD)typeof(BusNavigatorConfigurationAdapterCD).GetField("m_BusNavigatorMonitoringDaqCD", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_Host.Adapter); }
        }

        // File > New; on a board the host then reports the application running.
        private void Load(string sdf, string platform = "ds1006")
        {
            Assert.True(m_Host.Create(sdf, platform));
            Ui.Run(() =>
            {
                // Start and stop commands stay disabled without a running application, so the host
                // reports one running unless the platform is NoBoard.
                if (platform != "NoBoard") m_Host.Events.SetApplicationRunning(true);
                m_Doc = (BusConfiguration)m_Host.Root.Tag;
            });
        }

        /// <summary>
        /// First bus of that protocol over all partitions; First throws when there is none.
        /// </summary>
        private BusHardware Hw(ProtocolType protocol) { return m_Doc.Processors.SelectMany(p => p.Hardware).First(h => h.ProtocolType == protocol); }

        // Runs the action on the UI thread and returns the state messages it broadcast.
        private string[] Messages(System.Action action)
        {
            string[] received = null;
            // Clearing first drops messages from earlier steps, and Ui.Pump lets queued window
            // messages reach the recorder before the list is copied.
            Ui.Run(() => { m_Recorder.Received.Clear(); action(); Ui.Pump(); received = m_Recorder.Received.ToArray(); });
            return received;
        }

        private string[] Titles { get { return m_Host.Documents.Tabs.TabPages.Cast<TabPage>().Select(p => p.Text).ToArray(); } }

        /// <summary>
        /// Keeps the host's log order and repeats, reduced to the given IDs; after two starts and
        /// two stops, Logged(11022, 11023) gives 11022 and then 11023.
        /// </summary>
        private int[] Logged(params int[] ids) { return m_Host.Ids("Log").Where(ids.Contains).ToArray(); }

        private void ShowAllAndSync(bool can, bool lin)
        {
            Ui.Run(() =>
            {
                // Shows every monitor view, then sets global-time synchronisation for CAN and LIN
                // separately.
                foreach (BusHardware hw in m_Doc.Processors.SelectMany(p => p.Hardware)) hw.Monitor.ViewVisible = true;
                m_Doc.RTMonitoringOptionsList.Item(ProtocolType.CAN).SynchronizeWithGlobalTime = can;
                m_Doc.RTMonitoringOptionsList.Item(ProtocolType.LIN).SynchronizeWithGlobalTime = lin;
            });
        }

        [Fact]
        public void ShowingAViewAddsItsDaqClientAndAHostDocumentThatFollowsRenames()
        {
            Load(m_Host.SingleSdf("CAN"), "NoBoard");
            BusMonitor monitor = Hw(ProtocolType.CAN).Monitor;

            Ui.Run(() => monitor.ViewVisible = true);

            Assert.Equal(new[] { "Monitor" }, Titles);
            TabPage page = m_Host.Documents.Tabs.TabPages[0];
            // The view in the tab and the DAQ share one monitoring client, which is the only
            // client the DAQ holds.
            Assert.Same(((IBnBusMonitoringControl)HostBusComponent.GetView(page)).GetMonitoringClient(), Daq.Clients.Single());

            Ui.Run(() => monitor.Name = "Engine");
            Assert.Equal(new[] { "Engine" }, Titles);
            // The title map has the new name too.
            Ui.Run(() => { page.Text = "stale"; m_Host.Events.RefreshMonitorViewName((int)page.Handle); });
            Assert.Equal(new[] { "Engine" }, Titles);
        }

        [Theory]
        [InlineData(false, "Monitor_LIN_model")]
        [InlineData(true, "Monitor_LIN_slave_slave")]
        public void ASecondViewWithANameInUseGetsItsParentsName(bool multiProcessor, string expected)
        {
            Load(multiProcessor ? m_Host.MultiSdf() : m_Host.SingleSdf("CAN", "LIN"), "NoBoard");

            ShowAllAndSync(false, false);

            // The CAN view takes Monitor first. The LIN view would clash, so it is renamed after
            // its parent, and the rename is logged once as 1163.
            Assert.Equal(new[] { "Monitor", expected }, Titles);
            Assert.Equal(expected, Hw(ProtocolType.LIN).Monitor.Name);
            Assert.Equal(new[] { 1163 }, Logged(1163));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ClosingAViewFromTheNavigatorOrTheHostRemovesIt(bool fromHost)
        {
            Load(m_Host.SingleSdf("CAN", "LIN"), "NoBoard");
            BusMonitor monitor = Hw(ProtocolType.CAN).Monitor;
            Ui.Run(() => monitor.ViewVisible = true);

            Ui.Run(() =>
            {
                if (fromHost) m_Host.Documents.CloseFromHost(m_Host.Documents.Tabs.TabPages[0]);
                else monitor.ViewVisible = false;
            });

            // Either way the tab and the DAQ client are gone and the monitor reports its view as
            // hidden.
            Assert.Empty(Titles);
            Assert.Empty(Daq.Clients);
            Assert.False(monitor.ViewVisible);
            // The name is free again.
            Ui.Run(() => Hw(ProtocolType.LIN).Monitor.ViewVisible = true);
            Assert.Equal(new[] { "Monitor" }, Titles);
        }

        [Theory]
        [InlineData(ProtocolType.CAN, CanStarted, CanStopped)]
        [InlineData(ProtocolType.LIN, LinStarted, LinStopped)]
        public void TheHostStartsAndStopsTheShownViewsAndActiveLoggersOfABus(ProtocolType protocol, string started, string stopped)
        {
            Load(m_Host.SingleSdf("CAN", "LIN"));
            BusHardware hw = Hw(protocol);
            Ui.Run(() => { hw.Monitor.ViewVisible = true; hw.Logger.IsLoggingActive = true; });
            IControlDeskBusConfigurationAdapterEvents host = m_Host.Events;
            bool can = protocol == ProtocolType.CAN;

            // The shown view and the active logger make two clients, and both start together.
            // While monitoring runs, New, Open and Close are disabled.
            Assert.Contains(started, Messages(() => Assert.True(can ? host.OnStartCANMonitoring() : host.OnStartLINMonitoring())));
            Assert.True(hw.Monitor.IsMonitoring && hw.Logger.IsLoggingRunning);
            Assert.Equal(2, can ? Daq.RunningCANMonitoringClients : Daq.RunningLINMonitoringClients);
            Assert.False(m_Host.Gui.OnUpdateCreateNewBusManager() || m_Host.Gui.OnUpdateOpenBusManagerFile() || m_Host.Gui.OnUpdateCloseBusManagerFile());

            Assert.Contains(stopped, Messages(() => Assert.True(can ? host.OnStopCANMonitoring() : host.OnStopLINMonitoring())));
            Assert.False(hw.Monitor.IsMonitoring || hw.Logger.IsLoggingRunning);
            Assert.False(Daq.MonitoringCANorLINIsRunning);
            Assert.True(m_Host.Gui.OnUpdateCloseBusManagerFile());
        }

        [Fact]
        public void StartingWithNothingNewToStartOrStoppingWithNothingRunningIsLogged()
        {
            Load(m_Host.SingleSdf("CAN"));
            // The second start finds nothing new and logs 11022, and one client runs.
            Ui.Run(() => { Hw(ProtocolType.CAN).Monitor.ViewVisible = true; m_Host.Events.OnStartCANMonitoring(); m_Host.Events.OnStartCANMonitoring(); });
            Assert.Equal(new[] { 11022 }, Logged(11022, 11023));
            Assert.Equal(1, Daq.RunningCANMonitoringClients);

            Ui.Run(() => { m_Host.Events.OnStopCANMonitoring(); m_Host.Events.OnStopCANMonitoring(); });
            // The second stop has nothing left to stop and adds 11023.
            Assert.Equal(new[] { 11022, 11023 }, Logged(11022, 11023));
        }

        [Theory]
        [InlineData(true, false, 3, true)]
        [InlineData(false, false, 3, false)]
        [InlineData(true, true, 3, false)]
        [InlineData(true, false, -1, false)]
        public void StartAndStopNeedARunningApplicationAMonitoringServiceAndNoSynchronisation(bool running, bool sync, int serviceId, bool enabled)
        {
            string sdf = m_Host.SingleSdf("CAN", "LIN");
            // The third WriteCfg argument goes into both bus files. In the cases with 3, all four
            // commands are enabled only when the application runs and neither bus is synchronised,
            // and the -1 case disables them.
            m_Host.WriteCfg("model", "CAN", serviceId);
            m_Host.WriteCfg("model", "LIN", serviceId);
            Load(sdf);
            ShowAllAndSync(sync, sync);
            if (!running) Ui.Run(() => m_Host.Events.SetApplicationRunning(false));

            IControlDeskBusConfigurationAdapterGUIEvents gui = m_Host.Gui;
            Assert.Equal(Enumerable.Repeat(enabled, 4),
                new[] { gui.OnUpdateStartCANMonitoring(), gui.OnUpdateStopCANMonitoring(), gui.OnUpdateStartLINMonitoring(), gui.OnUpdateStopLINMonitoring() });
        }

        [Theory]
        [InlineData(false, new[] { 11023 }, 0)]
        [InlineData(true, new int[0], 1)]
        public void StoppingLinWithNothingRunningStillStopsInSynchronisedMode(bool sync, int[] logged, int stopRequests)
        {
            Load(m_Host.SingleSdf("LIN"));
            ShowAllAndSync(false, sync);
            // Baseline of the DAQ's change count, so only the changes caused by the stop are
            // counted.
            int changes = Daq.ConfigurationChanges;

            // The stopped message is broadcast in both cases. Without synchronisation nothing runs
            // and 11023 is logged; with it, nothing is logged and one configuration change reaches
            // the DAQ.
            Assert.Contains(LinStopped, Messages(() => Assert.True(m_Host.Events.OnStopLINMonitoring())));

            // A stop request to the configuration announces a monitoring change to the DAQ.
            Assert.Equal(stopRequests, Daq.ConfigurationChanges - changes);
            Assert.Equal(logged, Logged(11023));
        }

        [Fact]
        public void DriverDisablingStopsThatBusOnlyThenTellsTheDaq()
        {
            Load(m_Host.SingleSdf("CAN", "LIN"));
            ShowAllAndSync(false, false);
            Ui.Run(() =>
            {
                foreach (BusHardware hw in m_Doc.Processors.SelectMany(p => p.Hardware)) hw.Logger.IsLoggingActive = true;
                m_Host.Events.OnStartCANMonitoring();
                m_Host.Events.OnStartLINMonitoring();
                // The user-initiated LIN stop returns true, yet the LIN monitor and logger are
                // still expected to run afterwards, with two running LIN clients.
                Assert.True(m_Host.Events.OnStopBusMonitoring_LIN(EventInitiator.dsEventInitiatorUser));
            });

            // A stop with the driver-disabling initiator stops CAN's monitor and logger alike and
            // broadcasts CAN Monitoring stopped.
            Assert.Contains(CanStopped, Messages(() => Assert.True(m_Host.Events.OnStopBusMonitoring_CAN(EventInitiator.dsEventInitiatorDriverDisabling))));

            Assert.False(Hw(ProtocolType.CAN).Monitor.IsMonitoring || Hw(ProtocolType.CAN).Logger.IsLoggingRunning);
            Assert.Equal(0, Daq.RunningCANMonitoringClients);
            Assert.True(Hw(ProtocolType.LIN).Monitor.IsMonitoring && Hw(ProtocolType.LIN).Logger.IsLoggingRunning);
            Assert.Equal(2, Daq.RunningLINMonitoringClients);
        }

        [Fact]
        public void ALoggerIsCreatedStartedStoppedAndRemoved()
        {
            Load(m_Host.SingleSdf("CAN"));
            BusLogger logger = Hw(ProtocolType.CAN).Logger;

            Ui.Run(() => logger.IsLoggingActive = true);
            // Activating creates one client that does not run yet; running toggles it, and
            // deactivating removes it.
            Assert.False(Daq.Clients.Single().IsRunning);
            Ui.Run(() => logger.IsLoggingRunning = true);
            Assert.True(Daq.Clients.Single().IsRunning);
            Ui.Run(() => logger.IsLoggingRunning = false);
            Assert.False(Daq.Clients.Single().IsRunning);
            Ui.Run(() => logger.IsLoggingActive = false);
            Assert.Empty(Daq.Clients);
        }

        [Fact]
        public void RefusedLoggingCallsThrow()
        {
            Load(m_Host.SingleSdf("CAN"));
            BusLogger logger = Hw(ProtocolType.CAN).Logger;
            IBnBusConfigurationLoggingEvents events = m_Host.Adapter;

            Ui.Run(() =>
            {
                // Start without a logging client; a second client; stop of a logger that does not run.
                Assert.ThrowsAny<Exception>(() => logger.IsLoggingRunning = true);
                logger.IsLoggingActive = true;
                Assert.ThrowsAny<Exception>(() => events.CreateLoggingSerializer(logger));
                Assert.ThrowsAny<Exception>(() => events.LoggingDisabled(logger));
            });
            // The refused calls change nothing: the logger is not running and only the first
            // client exists.
            Assert.False(logger.IsLoggingRunning);
            Assert.Single(Daq.Clients);
        }

        [Theory]
        [InlineData(true, true)]
        [InlineData(true, false)]
        [InlineData(false, true)]
        [InlineData(false, false)]
        public void AnimationStartsAndStopsTheSynchronisedBusesAndIsBroadcast(bool canSync, bool linSync)
        {
            Load(m_Host.SingleSdf("CAN", "LIN"));
            ShowAllAndSync(canSync, linSync);
            IControlDeskBusConfigurationAdapterNotifications host = m_Host.Notifications;

            // Only synchronised buses start with animation, and the DAQ's animation flag shows
            // whether any of them did.
            Assert.Contains(AnimationStarted, Messages(() => host.WBModeChanged(WBMode.wbModeAnimation)));
            Assert.Equal(canSync, Hw(ProtocolType.CAN).Monitor.IsMonitoring);
            Assert.Equal(linSync, Hw(ProtocolType.LIN).Monitor.IsMonitoring);
            Assert.Equal(canSync || linSync, Daq.AnimationRunning);

            Assert.Contains(AnimationStopped, Messages(() => host.WBModeChanged(WBMode.wbModeAcquire)));
            // Acquire mode stops all monitoring and animation; the defect mode that follows
            // broadcasts nothing.
            Assert.False(Daq.MonitoringCANorLINIsRunning || Daq.AnimationRunning);
            Assert.Empty(Messages(() => host.WBModeChanged(WBMode.wbModeDefect)));
        }

        [Fact]
        public void MonitoringThatAnimationStartsAndStopsIsBroadcast()
        {
            Load(m_Host.SingleSdf("CAN", "LIN"));
            ShowAllAndSync(true, false);

            // Broadcasts arrive in order: CAN started before animation started, and CAN stopped
            // before animation stopped. LIN is not synchronised and broadcasts nothing.
            Assert.Equal(new[] { CanStarted, AnimationStarted }, Messages(() => m_Host.Notifications.WBModeChanged(WBMode.wbModeAnimation)));
            Assert.Equal(new[] { CanStopped, AnimationStopped }, Messages(() => m_Host.Notifications.WBModeChanged(WBMode.wbModeAcquire)));
        }
    }
}
