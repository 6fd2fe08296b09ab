/*
 * Tests the replay node on the first processor's hardware of a configuration created through the
 * host's File > New dialog. Activating, starting, stopping and deactivating it should move the
 * script engine's client counts, the error log, the menu state and the replay notifications. Each
 * test gets a fresh HostSide and collects notifications until Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.BusNavigator.BusConfigurationDocument;
using torneTec.BusNavigator.BusNavigatorScriptEngine;
using ControlDesk;
using Xunit;

namespace ControlDesk.BusNavigatorInterfacesCD.Tests
{
    /// <summary>Replay.</summary>
    public class ReplayTests : IDisposable
    {
        /// <summary>
        /// ds1103 is listed here, yet the theory expects no replay on it, so being listed does not
        /// by itself offer replay.
        /// </summary>
        private readonly HostSide m_Host = new HostSide("ds1006", "ds1005", "ds1401", "ds1006mc", "multiprocessor", "ds1103");
        private readonly List<string> m_Notifications = new List<string>();

        public ReplayTests()
        {
            // The handler is attached to the type, not to an instance, so it must be detached in
            // Dispose or later tests would fill this list.
            BusNavigatorMonitoringDaqCD.Notified += m_Notifications.Add;
        }

        public void Dispose()
        {
            // A new delegate from the same method group on the same list compares equal, so this
            // removes the handler added in the constructor.
            BusNavigatorMonitoringDaqCD.Notified -= m_Notifications.Add;
            m_Host.Dispose();
        }

        private BusReplay Replay
        {
            // Document is null until Create has run, so reading this earlier throws.
            get { return m_Host.Document.Processors[0].Hardware[0].Replay; }
        }

        private DsBusNavigatorScriptEngine Engine
        {
            get { return (DsBusNavigatorScriptEngine)m_Host.Document.ScriptEngine; }
        }

        private bool UpdateStartReplay()
        {
            bool enabled = false;
            // The GUI query runs on the UI thread, and the closure carries its result back.
            Ui.Run(() => enabled = m_Host.Gui.OnUpdateStartReplay());
            return enabled;
        }

        [Fact]
        public void AnActivatedReplayStartsAndStopsFromTheHost()
        {
            m_Host.Create(m_Host.SingleSdf("CAN"), "ds1006");
            BusReplay replay = Replay;
            int count = 0;

            Ui.Run(() =>
            {
                replay.IsReplayActivated = true;
                count = m_Host.Main.CountActivatedReplayNodes();
            });
            Assert.Equal(1, count);
            // Activation alone registers one engine client, before any start.
            Assert.Equal(1, Engine.ActiveReplayClients);
            Assert.Contains((int)ControlDeskErrorID.INITIALIZING_REPLAY_DEVICES, m_Host.Ids("Log"));
            Assert.True(UpdateStartReplay());

            Ui.Run(() => m_Host.Events.StartReplay());
            Assert.True(replay.IsReplayRunning);
            Assert.Equal(1, Engine.RunningReplayClients);
            // Polling the start state twice while running must not add a second started
            // notification.
            UpdateStartReplay();
            UpdateStartReplay();
            Assert.Equal(new[] { "Replay started on ds1006" }, m_Notifications.ToArray());

            Ui.Run(() => m_Host.Events.StopReplay());
            Assert.Equal(0, Engine.RunningReplayClients);
            UpdateStartReplay();
            Assert.Equal("Replay stopped on ds1006", m_Notifications.Last());

            Ui.Run(() => replay.IsReplayActivated = false);
            Assert.Equal(0, Engine.ActiveReplayClients);
        }

        [Fact]
        public void StartAndStopWithNothingToDoWarn()
        {
            m_Host.Create(m_Host.SingleSdf("CAN"), "ds1006");

            Ui.Run(() =>
            {
                // With nothing activated or running, start and stop log warnings rather than
                // throw.
                m_Host.Events.StartReplay();
                m_Host.Events.StopReplay();
            });

            Assert.Contains((int)ControlDeskErrorID.NO_ACTIVATED_REPLAY, m_Host.Ids("Log"));
            Assert.Contains((int)ControlDeskErrorID.NO_RUNNING_REPLAY, m_Host.Ids("Log"));
        }

        [Fact]
        public void AnUnregisteredReplayStartsWithoutTheEngineAndNothingLoadedCountsNone()
        {
            // Starting at -1 shows that the call really returned 0 when no document is loaded.
            int count = -1;
            Ui.Run(() => count = m_Host.Main.CountActivatedReplayNodes());
            Assert.Equal(0, count);

            m_Host.Create(m_Host.SingleSdf("CAN"), "ds1006");
            BusReplay replay = Replay;
            // The replay is set running directly, without activation, so the engine sees no
            // running client.
            Ui.Run(() => replay.IsReplayRunning = true);

            Assert.True(replay.IsReplayRunning);
            Assert.Equal(0, Engine.RunningReplayClients);
        }

        [Theory]
        [InlineData("ds1005", true)]
        [InlineData("ds1006", true)]
        [InlineData("ds1006mc", true)]
        [InlineData("ds1401", true)]
        [InlineData("multiprocessor", true)]
        [InlineData("ds1103", false)]
        [InlineData("NoBoard", false)]
        public void ReplayIsOfferedOnTheListedPlatformsWithARunningApplication(string platform, bool offered)
        {
            m_Host.Create(m_Host.SingleSdf("CAN"), platform);

            Assert.Equal(offered, UpdateStartReplay());

            // Once the application stops, start is disabled even on platforms that offer replay.
            Ui.Run(() => m_Host.Events.SetApplicationRunning(false));
            Assert.False(UpdateStartReplay());
        }
    }
}
