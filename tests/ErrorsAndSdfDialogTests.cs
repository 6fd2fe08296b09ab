/*
 * Drives the bus navigator's error handler and its SDF selection dialog through a HostSide host
 * for ds1006 and checks what reaches the host. Errors go in through Commit, which builds a message
 * on the adapter and commits it on the UI thread, while the host's Errors recorder answers dialog
 * requests and keeps the logged entries and help IDs. The dialog tests register a Ui.WhenShown
 * callback before the call that opens the dialog. The callback fills in the dialog, clicks, reads
 * its state and closes it so that the call can return. SDF reading is also checked straight
 * through the dialog and once from a separate application domain.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ControlDesk;
using torneTec.BusNavigator.Automation;
using torneTec.BusNavigator.Internal;
using Xunit;

namespace ControlDesk.BusNavigatorInterfacesCD.Tests
{
    /// <summary>Error reporting and the SDF dialog of File > New.</summary>
    public class ErrorsAndSdfDialogTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own host, which
        /// Dispose releases.
        /// </summary>
        private readonly HostSide m_Host = new HostSide("ds1006");

        public void Dispose()
        {
            m_Host.Dispose();
        }

        /// <summary>
        /// Every message uses code 4711 so the tests can pick out their own entries among the
        /// host's. The commit runs on the UI thread and its result is captured by the lambda.
        /// </summary>
        private DialogResultCode Commit(Severity severity, DialogFormat format, params string[] parameters)
        {
            IBnErrorHandler handler = m_Host.Adapter;
            IBnError error = handler.CreateMessage();
            error.MessageCode = 4711;
            error.Severity = severity;
            error.DialogInfo = format;
            error.MessageParameter = parameters;
            DialogResultCode result = DialogResultCode.resultNone;
            Ui.Run(() => result = handler.CommitMessage(error));
            return result;
        }

        [Fact]
        public void ErrorsReachTheHostWithTheirButtonsAndTheAnswerComesBack()
        {
            DSERRBMW_DialogEnum asked = DSERRBMW_DialogEnum.dsERRBMW_OK;
            // The callback records which buttons the host was asked to show and always answers No,
            // so both commits must come back as resultNo.
            m_Host.Errors.Answer = (id, buttons) => { asked = buttons; return DSERRBMW_UserEnum.dsERRBMW_NO; };

            Assert.Equal(DialogResultCode.resultNo, Commit(Severity.dsErrorLevelWarning, DialogFormat.dsYesNoCancel, "a", "b"));
            Assert.Equal(DSERRBMW_DialogEnum.dsERRBMW_YesNoCancel, asked);
            Assert.Equal(DialogResultCode.resultNo, Commit(Severity.dsErrorLevelFatalError, DialogFormat.dsRetryCancel, "c", "d", "e"));
            Assert.Equal(DSERRBMW_DialogEnum.dsERRBMW_RetryCancel, asked);

            // Filtering on 4711 keeps commit order: index 0 is the warning and index 1 the fatal
            // error, which the host records with the kind Error.
            var entries = m_Host.Errors.Entries.Where(e => e.ErrorId == 4711).ToList();
            Assert.Equal("Warning", entries[0].Kind);
            Assert.Equal("a", entries[0].Param1);
            Assert.Equal("b", entries[0].Param2);
            // Three parameters fill neither slot.
            Assert.Equal("Error", entries[1].Kind);
            Assert.Null(entries[1].Param1);
        }

        [Fact]
        public void LogOnlyMessagesReachTheLogWithoutADialog()
        {
            // Any dialog request fails the test, so a message with dsNone must only be logged and
            // must return resultNone.
            m_Host.Errors.Answer = (id, buttons) => { throw new InvalidOperationException("no dialog expected"); };

            Assert.Equal(DialogResultCode.resultNone, Commit(Severity.dsErrorLevelError, DialogFormat.dsNone, "x"));
            Assert.Equal("Log", m_Host.Errors.Entries.Last().Kind);
        }

        [Fact]
        public void HelpOfTheSdfDialogReachesTheHostWithTheMappedId()
        {
            Ui.Run(() =>
            {
                // Runs once CreateBusConfiguration shows the dialog; closing the dialog lets that
                // call return.
                Ui.WhenShown<SDFFileSelectionDialog>(dialog =>
                {
                    Ui.Find<Button>(dialog, "btnHelp").PerformClick();
                    dialog.Close();
                });
                m_Host.Main.CreateBusConfiguration();
                // A help ID without a mapping opens nothing.
                ((IBnErrorHandler)m_Host.Adapter).OpenHelp(0, 99);
            });

            // Exactly one help ID is expected, so the dialog's help must arrive mapped to 4101 and
            // the call with 99 must add nothing.
            Assert.Equal(new[] { 4101 }, m_Host.Errors.Helps.ToArray());
        }

        [Theory]
        [InlineData("", ControlDeskErrorID.EmptyPath)]
        [InlineData("missing.sdf", ControlDeskErrorID.NoSDFFile)]
        [InlineData("model.txt", ControlDeskErrorID.InvalidFileExtension)]
        [InlineData("model.sdf", ControlDeskErrorID.NoConfigurationFileFound)]
        [InlineData("nosystemtype.sdf", ControlDeskErrorID.ERR_NavigatorInConfigMode)]
        [InlineData("noboard.sdf", ControlDeskErrorID.ERR_BoardDetectionFailed)]
        [InlineData("nortp.sdf", ControlDeskErrorID.ERR_ConfigurationFileFormatError)]
        public void TheDialogRefusesAnUnusableSdf(string file, ControlDeskErrorID expected)
        {
            // SingleSdf without protocols writes model.sdf with no bus files, and that case
            // expects NoConfigurationFileFound. Each other file lacks one part: nosystemtype.sdf
            // lacks the SystemType tag, noboard.sdf lacks BoardName, nortp.sdf lacks an RTP entry,
            // and missing.sdf is never written.
            m_Host.SingleSdf();
            m_Host.Write("model.txt", "[System]");
            m_Host.Write("nosystemtype.sdf", "[System]\nRTP=model\n");
            m_Host.Write("noboard.sdf", "[System]\nSystemType=SingleProcessorSystem\nRTP=model\n[model]\nFile=model.x86\n");
            m_Host.Write("nortp.sdf", "[System]\nSystemType=SingleProcessorSystem\n");
            bool created = true;
            bool stillOpen = false;

            Ui.Run(() =>
            {
                Ui.WhenShown<SDFFileSelectionDialog>(dialog =>
                {
                    // The empty case leaves the box empty to reach EmptyPath; every other name
                    // goes through m_Host.Win first.
                    Ui.Find<TextBox>(dialog, "txtPathName").Text = file.Length == 0 ? "" : m_Host.Win(file);
                    Ui.Find<Button>(dialog, "btnOK").PerformClick();
                    // Read right after OK: a refused file leaves the dialog visible with a result
                    // other than OK. Close then ends it, so CreateBusConfiguration returns false.
                    stillOpen = dialog.Visible && dialog.DialogResult != DialogResult.OK;
                    dialog.Close();
                });
                created = m_Host.Main.CreateBusConfiguration();
            });

            Assert.True(stillOpen);
            Assert.False(created);
            Assert.Contains((int)expected, m_Host.Ids("Error"));
        }

        /// <summary>
        /// Shows the dialog directly for ds1006 in Create mode. The file dialog's answer is set up
        /// before ShowDialog, and SDFInfo is read before the using block disposes the dialog.
        /// </summary>
        private SDFInformation ReadThroughDialog(string sdf)
        {
            SDFInformation info = null;
            Ui.Run(() =>
            {
                using (SDFFileSelectionDialog dialog = new SDFFileSelectionDialog(new[] { "ds1006" }, Action.Create))
                {
                    HostSide.AnswerFileDialog(sdf, "ds1006");
                    Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                    Assert.Equal("ds1006", dialog.Platform);
                    info = dialog.SDFInfo;
                }
            });
            return info;
        }

        [Fact]
        public void ASingleProcessorSdfIsRead()
        {
            SDFInformation info = ReadThroughDialog(m_Host.SingleSdf("CAN", "LIN"));

            Assert.Equal(SystemType.SingleProcessorSystem, info.SystemType);
            ProcessorInfo processor = info.ProcessorInformation.Single();
            Assert.Equal("model", processor.ProcessorName);
            Assert.Equal("ds1006", processor.BoardName);
            Assert.True(processor.IsMaster);
            // Bus files are keyed by protocol and named after the partition, as
            // model_RTICANMM.cancfg for CAN.
            Assert.Equal(m_Host.Win("model_RTICANMM.cancfg"), processor.ConfigurationFileName[ProtocolType.CAN]);
            Assert.Equal(m_Host.Win("model_RTILINMM.lincfg"), processor.ConfigurationFileName[ProtocolType.LIN]);
        }

        [Fact]
        public void AMultiProcessorSdfTakesTheFirstPartitionAsMasterAndNeedsOneBusFile()
        {
            string sdf = m_Host.MultiSdf();
            // Deleting the slave's LIN file leaves that partition with no bus file, yet the system
            // is still read and the slave's ConfigurationFileName is empty.
            System.IO.File.Delete(m_Host.Dir + "slave_RTILINMM.lincfg");

            SDFInformation info = ReadThroughDialog(sdf);

            Assert.Equal(SystemType.MultiProcessorSystem, info.SystemType);
            Assert.Equal(new[] { "master", "slave" }, info.ProcessorInformation.Select(p => p.ProcessorName).ToArray());
            Assert.Equal(new[] { true, false }, info.ProcessorInformation.Select(p => p.IsMaster).ToArray());
            Assert.Empty(info.ProcessorInformation[1].ConfigurationFileName);
        }

        [Fact]
        public void AMultiProcessorSdfWithAPartitionNamedMasterMakesItMaster()
        {
            // Only the partition named Master gets a bus file. Although it is listed second as
            // RTP2, it is the one marked master.
            m_Host.WriteCfg("Master", "CAN", 3);
            string sdf = m_Host.Write("named.sdf", "[System]\nSystemType=MultiProcessorSystem\nRTP1=slave\nRTP2=Master\n[slave]\nBoardName=ds1006\nFile=slave.x86\n[Master]\nBoardName=ds1006\nFile=Master.x86\n");

            SDFInformation info = ReadThroughDialog(sdf);

            Assert.Equal(new[] { false, true }, info.ProcessorInformation.Select(p => p.IsMaster).ToArray());
        }

        /// <summary>Another assembly is the first to use SDFInformation, in a domain of its own.</summary>
        [Fact]
        public void AMissingSdfGivesItsMessageWhenAnotherAssemblyReadsItFirst()
        {
            // The new domain loads assemblies from the folder of the SDFInformation assembly, so
            // SDFInformation is first used inside it.
            AppDomain domain = AppDomain.CreateDomain("first use", null, new AppDomainSetup { ApplicationBase = System.IO.Path.GetDirectoryName(typeof(SDFInformation).Assembly.Location) });
            try
            {
                domain.SetData("sdf", m_Host.Win("missing.sdf"));
                // Values cross the domain boundary only through SetData and GetData. ReadSdf is
                // static, so the callback carries no test instance.
                domain.DoCallBack(ReadSdf);
                Assert.Equal("SDFException", domain.GetData("error"));
                Assert.Contains(m_Host.Win("missing.sdf"), (string)domain.GetData("message"));
            }
            finally
            {
                // Unloading in finally drops the domain even when an assertion fails.
                AppDomain.Unload(domain);
            }
        }

        private static void ReadSdf()
        {
            try
            {
                // Any exception is recorded by its type name and message. If none is thrown,
                // "error" stays unset and the caller's assertion fails.
                new SDFInformation((string)AppDomain.CurrentDomain.GetData("sdf"));
            }
            catch (Exception e)
            {
                AppDomain.CurrentDomain.SetData("error", e.GetType().Name);
                AppDomain.CurrentDomain.SetData("message", e.Message);
            }
        }

        [Fact]
        public void AMissingTagGivesItsMessage()
        {
            string sdf = m_Host.Write("nosystemtype.sdf", "[System]\nRTP=model\n");
            SDFException error = null;

            // ReplaceBusConfiguration reads the SDF without a dialog, so the missing SystemType
            // tag reaches the caller as an SDFException.
            Ui.Run(() => error = Assert.Throws<SDFException>(() => m_Host.Main.ReplaceBusConfiguration(sdf)));

            Assert.Contains("does not contain the tag SystemType", error.Message);
        }
    }
}
