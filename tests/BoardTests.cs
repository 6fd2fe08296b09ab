/*
 * Checks how the document follows the host's board and application state, and where the script
 * engine's settings come from. Each test gets a new host with three platforms and builds a
 * document from one CAN configuration. It then fires host events on the UI thread through Ui.Run
 * and checks the document's online flag, the current board and the engine's Settings. Dispose
 * releases the host after each test.
 */
using System;
using System.IO;
using torneTec.BusNavigator.BusNavigatorScriptEngine;
using torneTec.BusNavigator.Internal;
using Xunit;

namespace ControlDesk.BusNavigatorInterfacesCD.Tests
{
    /// <summary>Board and application state, script-engine settings.</summary>
    public class BoardTests : IDisposable
    {
        /// <summary>
        /// ds1006 is given a sampling rate of 0.002, while ds1401 and SIMULINK have none; the
        /// sampling-rate theory depends on exactly this split.
        /// </summary>
        private readonly HostSide m_Host = new HostSide("ds1006=0.002", "ds1401", "SIMULINK");

        public void Dispose()
        {
            m_Host.Dispose();
        }

        private IBnBusNavigatorScriptEngineSettings Settings
        {
            // Settings and Board are read through the concrete engine type, so the cast fails if
            // the document holds any other engine.
            get { return ((DsBusNavigatorScriptEngine)m_Host.Document.ScriptEngine).Settings; }
        }

        /// <summary>
        /// Runs an event call on the UI thread and hands back its int result. The result is only
        /// valid if Ui.Run returns after the call has finished.
        /// </summary>
        private int Run(Func<int> call)
        {
            int result = 0;
            Ui.Run(() => result = call());
            return result;
        }

        [Fact]
        public void TheApplicationStateFollowsTheHost()
        {
            // Creating the document on ds1006 is expected to leave it online with that platform's
            // application running.
            m_Host.Create(m_Host.SingleSdf("CAN"), "ds1006");
            Assert.True(m_Host.Document.IsOnline);
            Assert.True(m_Host.Application.IsRunning("ds1006"));

            // Stopping the application returns 1 and takes the document offline as well.
            Assert.Equal(1, Run(() => m_Host.Events.SetApplicationRunning(false)));
            Assert.False(m_Host.Document.IsOnline);
            Assert.False(m_Host.Application.IsRunning("ds1006"));

            Run(() => m_Host.Events.SetApplicationRunning(true));
            Assert.True(m_Host.Document.IsOnline);
            Assert.Equal("ds1006", m_Host.Events.GetCurrentBoard());

            // A hardware error sets the board to "NoBoard" and stops the application, even though
            // nothing stopped it explicitly.
            Ui.Run(() => m_Host.Events.OnHardwareInaccessibleError());
            Assert.Equal("NoBoard", m_Host.Events.GetCurrentBoard());
            Assert.False(m_Host.Document.IsOnline);
            Assert.False(m_Host.Application.IsRunning("ds1006"));
        }

        [Fact]
        public void AssigningNoBoardStopsTheApplicationFirst()
        {
            m_Host.Create(m_Host.SingleSdf("CAN"), "ds1006");

            // The return value of 1 and the checks below show the running application is stopped.
            // The board name keeps the spelling it was given, lower-case "noboard", in both the
            // events and the engine.
            Assert.Equal(1, Run(() => m_Host.Events.OnNewBoardAssigned("noboard")));

            Assert.Equal("noboard", m_Host.Events.GetCurrentBoard());
            Assert.False(m_Host.Application.IsRunning("ds1006"));
            Assert.False(m_Host.Document.IsOnline);
            Assert.Equal("noboard", ((DsBusNavigatorScriptEngine)m_Host.Document.ScriptEngine).Board);
        }

        [Fact]
        public void SimulinkBecomesNoBoard()
        {
            m_Host.Create(m_Host.SingleSdf("CAN"));

            // "SIMULINK" is not kept as a board; it is reported as "NoBoard".
            Run(() => m_Host.Events.OnNewBoardAssigned("SIMULINK"));

            Assert.Equal("NoBoard", m_Host.Events.GetCurrentBoard());
        }

        [Fact]
        public void AnotherBoardIsTakenOnlyWhenTheValueAccessReportsItCurrent()
        {
            string sdf = m_Host.SingleSdf("CAN");
            m_Host.Create(sdf, "ds1006");

            // ds1401 has no loaded, running application yet, so the switch is refused with 0 and
            // ds1006 stays current.
            Assert.Equal(0, Run(() => m_Host.Events.SetCurrentBoard("ds1401")));
            Assert.Equal("ds1006", m_Host.Events.GetCurrentBoard());

            m_Host.Application.LoadApplication("ds1401", sdf);
            m_Host.Application.SetRunning("ds1401", true);
            // Once ds1401 is loaded and running, "DS1401" is accepted despite the different case,
            // and it is stored with the caller's spelling.
            Assert.Equal(1, Run(() => m_Host.Events.SetCurrentBoard("DS1401")));
            Assert.Equal("DS1401", m_Host.Events.GetCurrentBoard());
            Assert.Equal("DS1401", ((DsBusNavigatorScriptEngine)m_Host.Document.ScriptEngine).Board);
        }

        [Theory]
        [InlineData("ds1006", null, 0.002, false)]
        [InlineData("NoBoard", "ds1401", 0.001, true)]
        [InlineData("NoBoard", null, 0.0, false)]
        public void TheSamplingRateFallsBackOnARealBoard(string platform, string assigned, double rate, bool logged)
        {
            // Row 1 uses ds1006's own rate of 0.002. Row 2 assigns ds1401, which has no rate, so
            // 0.001 is used and SAMPLERATE_ERROR is logged. Row 3 never assigns a real board, so
            // the rate is 0.0 and nothing is logged.
            m_Host.Create(m_Host.SingleSdf("CAN"), platform);
            if (assigned != null)
            {
                Run(() => m_Host.Events.OnNewBoardAssigned(assigned));
            }

            Assert.Equal(rate, Settings.SamplingRate);
            // The rate error only counts if its id shows up among the host's "Log" ids.
            Assert.Equal(logged, Array.IndexOf(m_Host.Ids("Log"), (int)ControlDeskErrorID.SAMPLERATE_ERROR) >= 0);
        }

        [Fact]
        public void ScriptEngineSettingsComeFromTheEnvironment()
        {
            m_Host.Create(m_Host.SingleSdf("CAN"));
            // The py25 folder and the template file must exist before the variables point at them,
            // because missing paths give empty settings.
            Directory.CreateDirectory(m_Host.Dir + "py25");
            Directory.CreateDirectory(m_Host.Dir + "root/ControlDesk/Bin");
            File.WriteAllText(m_Host.Dir + "root/ControlDesk/Bin/CanReplayRTTScriptTemplate.py", "#");
            try
            {
                // Both variables point at a folder that does not exist, so both settings are
                // expected to be empty rather than derived paths.
                Environment.SetEnvironmentVariable("TORNETEC_PYTHON25", m_Host.Dir + "missing");
                Environment.SetEnvironmentVariable("TORNETEC_ROOT", m_Host.Dir + "missing");
                Assert.Equal(string.Empty, Settings.RTLibSearchPath);
                Assert.Equal(string.Empty, Settings.RTPlayerTemplatePath);

                Environment.SetEnvironmentVariable("TORNETEC_PYTHON25", m_Host.Dir + "py25");
                // The root is given in Windows form, and the template path is expected as
                // root\ControlDesk\Bin\CanReplayRTTScriptTemplate.py in the same form.
                Environment.SetEnvironmentVariable("TORNETEC_ROOT", m_Host.Win("root"));
                Assert.Equal(m_Host.Dir + "py25", Settings.RTLibSearchPath);
                Assert.Equal(m_Host.Win("root\\ControlDesk\\Bin\\CanReplayRTTScriptTemplate.py"), Settings.RTPlayerTemplatePath);
            }
            finally
            {
                // Clearing the variables in finally keeps these process-wide values from leaking
                // into other tests.
                Environment.SetEnvironmentVariable("TORNETEC_PYTHON25", null);
                Environment.SetEnvironmentVariable("TORNETEC_ROOT", null);
            }
        }
    }
}
