/*
 * Walks a bus configuration through its life in a HostSide host for ds1006: File > New from an
 * SDF, Save and Save As, Open, Close with its save question, Reload, Replace and loading from an
 * experiment. Most tests start with m_Host.Create on an SDF written by SingleSdf or MultiSdf. They
 * then read the result through the host's event interfaces, the navigator tree under m_Host.Root
 * and the saved XML. Calls that may show dialogs run on the UI thread, with the dialog's answer
 * registered beforehand through Ui.WhenShown or the HostSide answer helpers.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using ControlDesk;
using torneTec.BusNavigator.BusConfigurationDocument;
using Xunit;

namespace ControlDesk.BusNavigatorInterfacesCD.Tests
{
    /// <summary>New, open, save, close, reload, replace, load from experiment.</summary>
    public class LifecycleTests : IDisposable
    {
        private readonly HostSide m_Host = new HostSide("ds1006", "SIMULINK");

        public LifecycleTests()
        {
            // Several tests save into the cfg subfolder, so it is created for every test.
            Directory.CreateDirectory(m_Host.Dir + "cfg");
        }

        public void Dispose()
        {
            m_Host.Dispose();
        }

        /// <summary>
        /// Root node of the navigator tree, read on the UI thread. It is null when no configuration
        /// is loaded, and its Tag holds the loaded document.
        /// </summary>
        private TreeNode Configuration
        {
            get
            {
                TreeNode node = null;
                Ui.Run(() => node = m_Host.Root);
                return node;
            }
        }

        /// <summary>
        /// Path of the saved configuration as the host reports it, null before the first save; the
        /// existence flag is ignored.
        /// </summary>
        private string SavedFile
        {
            get
            {
                bool exists;
                string file;
                m_Host.Events.GetBusManagerFile(out exists, out file);
                return file;
            }
        }

        [Fact]
        public void NewBuildsTheConfigurationFromTheSdf()
        {
            string[] offered = null;
            bool created = false;
            Ui.Run(() =>
            {
                Ui.WhenShown<SDFFileSelectionDialog>(dialog =>
                {
                    // Records the platforms the dialog offers; NoBoard is expected ahead of the
                    // host's ds1006.
                    offered = Ui.Find<ComboBox>(dialog, "cmbAvailablePlatforms").Items.Cast<string>().ToArray();
                });
                // The file dialog's answer is registered before CreateBusConfiguration opens the
                // SDF dialog.
                HostSide.AnswerFileDialog(m_Host.SingleSdf("CAN", "LIN"), "ds1006");
                created = m_Host.Main.CreateBusConfiguration();
            });

            Assert.True(created);
            Assert.Equal(new[] { "NoBoard", "ds1006" }, offered);
            // A new configuration counts as modified and has no file yet, and the SDF is recorded
            // as the application of ds1006.
            Assert.True(m_Host.Events.GetModified());
            Assert.True(m_Host.Events.BusManagerExists());
            Assert.Null(SavedFile);
            Assert.Equal("ds1006", m_Host.Events.GetCurrentBoard());
            Assert.Equal(m_Host.Win("model.sdf"), m_Host.Application.GetApplication("ds1006"));
            Assert.StartsWith("SP-System", Configuration.Text);
            // Tree shape: a system node, one node per partition (marked "(master)" where it
            // applies) and one node per bus, named protocol_partition with the protocol in
            // brackets.
            Assert.Equal("model (master)", Configuration.Nodes[0].Text);
            Assert.Equal(new[] { "CAN_model (CAN)", "LIN_model (LIN)" }, Configuration.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
        }

        [Fact]
        public void NewFromAMultiProcessorSdfGivesAnMPSystem()
        {
            Assert.True(m_Host.Create(m_Host.MultiSdf()));

            Assert.StartsWith("MP-System", Configuration.Text);
            Assert.Equal(new[] { "master (master)", "slave" }, Configuration.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
            // With several processors, no application is recorded for the board.
            Assert.Null(m_Host.Application.GetApplication("ds1006"));
        }

        [Fact]
        public void SaveWritesTheSdfInformationAndOpenLoadsItAgain()
        {
            string sdf = m_Host.SingleSdf("CAN");
            m_Host.Create(sdf, "ds1006");
            string xml = m_Host.Win("cfg\\config.xml");

            m_Host.SaveAs(xml);

            Assert.False(m_Host.Events.GetModified());
            Assert.Equal(xml, SavedFile);
            // The SDF data is the last element of the saved XML. The SDF lies outside cfg, so File
            // and FileRelativePath both hold its full path, and ModiDate is its UTC write time in
            // the invariant culture.
            XElement root = XElement.Load(m_Host.Dir + "cfg/config.xml");
            XElement info = (XElement)root.LastNode;
            Assert.Equal("SDFInformation", info.Name.LocalName);
            Assert.Equal(sdf, (string)info.Element("File"));
            Assert.Equal(sdf, (string)info.Element("FileRelativePath"));
            Assert.Equal(File.GetLastWriteTimeUtc(m_Host.Dir + "model.sdf").ToString(System.Globalization.CultureInfo.InvariantCulture), (string)info.Element("ModiDate"));
            Assert.Equal("ds1006", (string)info.Element("Platform"));
            Assert.Equal("ds1006", (string)info.Element("PlatformType"));
            Assert.True(File.Exists(m_Host.Dir + "cfg/config.layouts"));

            // A later Save writes without a dialog, over a read-only file too.
            new FileInfo(m_Host.Dir + "cfg/config.xml").IsReadOnly = true;
            Ui.Run(() =>
            {
                ((IBusConfigurationInternal)LoadedDocument()).RXMacroName = "R%MsgName";
                Ui.WhenShown<Form>(dialog => { throw new InvalidOperationException("no dialog expected: " + dialog.Text); });
                m_Host.Main.SaveBusConfiguration();
            });
            Assert.Contains("RXMacroName=\"R%MsgName\"", File.ReadAllText(m_Host.Dir + "cfg/config.xml"));

            // Close and reopen: the macro name must come back from the file, and a freshly opened
            // configuration counts as unmodified.
            Ui.Run(() => m_Host.Main.CloseBusConfiguration());
            Assert.True(m_Host.Open(xml, "ds1006"));
            Assert.False(m_Host.Events.GetModified());
            Assert.Equal(xml, SavedFile);
            Assert.Equal("R%MsgName", ((IBusConfigurationInternal)LoadedDocument()).RXMacroName);
        }

        private object LoadedDocument()
        {
            return Configuration.Tag;
        }

        [Fact]
        public void SaveInTheSdfFolderStoresARelativePathAndOpenFindsTheSdfByIt()
        {
            m_Host.Create(m_Host.SingleSdf("CAN"));

            m_Host.SaveAs(m_Host.Win("config.xml"));

            // Saved next to the SDF, the stored relative path becomes .\model.sdf.
            Assert.Contains("<FileRelativePath>.\\model.sdf</FileRelativePath>", File.ReadAllText(m_Host.Dir + "config.xml"));
        }

        [Fact]
        public void OpenFallsBackToTheAbsolutePathAndRefusesAConfigurationWhoseSdfIsGone()
        {
            string sdf = m_Host.SingleSdf("CAN");
            m_Host.Create(sdf);
            m_Host.SaveAs(m_Host.Win("config.xml"));
            Ui.Run(() => m_Host.Main.CloseBusConfiguration());
            Directory.CreateDirectory(m_Host.Dir + "moved");
            // After the move, .\model.sdf points into moved, where no SDF lies, so Open can only
            // succeed through the absolute path.
            File.Move(m_Host.Dir + "config.xml", m_Host.Dir + "moved/config.xml");

            Assert.True(m_Host.Open(m_Host.Win("moved\\config.xml")));

            Ui.Run(() => m_Host.Main.CloseBusConfiguration());
            // With the SDF deleted, neither path finds it, and opening through the dialog must
            // fail with SDFNotFound.
            File.Delete(m_Host.Dir + "model.sdf");
            bool opened = true;
            Ui.Run(() =>
            {
                Ui.WhenShown<SDFFileSelectionDialog>(dialog =>
                {
                    Ui.Find<TextBox>(dialog, "txtPathName").Text = m_Host.Win("moved\\config.xml");
                    Ui.Find<Button>(dialog, "btnOK").PerformClick();
                    dialog.Close();
                });
                opened = m_Host.Main.OpenBusConfiguration();
            });
            Assert.False(opened);
            Assert.Contains((int)ControlDeskErrorID.SDFNotFound, m_Host.Ids("Error"));
        }

        [Fact]
        public void AFileThatCannotBeOpenedLeavesTheCurrentConfigurationOpen()
        {
            m_Host.Create(m_Host.SingleSdf("CAN"));
            string xml = m_Host.Win("cfg\\config.xml");
            m_Host.SaveAs(xml);
            // none.xml has no SDFInformation and invalid.xml renames every BusConfiguration
            // element; neither may replace the configuration saved as config.xml.
            string noInformation = m_Host.Write("cfg/none.xml", "<torneTec><BusConfiguration /></torneTec>");
            string invalid = m_Host.Write("cfg/invalid.xml", File.ReadAllText(m_Host.Dir + "cfg/config.xml").Replace("BusConfiguration", "Unknown"));
            bool stillOpen = false;

            Ui.Run(() =>
            {
                Ui.WhenShown<SDFFileSelectionDialog>(dialog =>
                {
                    Ui.Find<TextBox>(dialog, "txtPathName").Text = noInformation;
                    Ui.Find<Button>(dialog, "btnOK").PerformClick();
                    // The dialog stays open when the chosen file holds no configuration data.
                    stillOpen = dialog.Visible && dialog.DialogResult != DialogResult.OK;
                    dialog.Close();
                });
                m_Host.Main.OpenBusConfiguration();
            });
            Assert.True(stillOpen);
            Assert.Contains((int)ControlDeskErrorID.LOAD_CONFIGURATION_NOT, m_Host.Ids("Error"));

            // A failed Open leaves the previous configuration loaded, closable and still tied to
            // config.xml.
            Assert.False(m_Host.Open(invalid));
            Assert.NotNull(Configuration);
            Assert.True(m_Host.Events.BusManagerExists());
            Assert.True(m_Host.Gui.OnUpdateCloseBusManagerFile());
            Assert.Equal(xml, SavedFile);
        }

        [Theory]
        [InlineData(DSERRBMW_UserEnum.dsERRBMW_YES, true, false)]
        [InlineData(DSERRBMW_UserEnum.dsERRBMW_NO, false, false)]
        [InlineData(DSERRBMW_UserEnum.dsERRBMW_CANCEL, false, true)]
        public void CloseAsksToSaveAModifiedConfiguration(DSERRBMW_UserEnum answer, bool saved, bool keptOpen)
        {
            m_Host.Create(m_Host.SingleSdf("CAN"));
            // Only the save question gets the test's answer and any other question is answered OK.
            // The save dialog is prepared for the Yes case, which writes cfg/config.xml.
            m_Host.Errors.Answer = (id, buttons) => id == (int)ControlDeskErrorID.SAVE_CONFIGURATION ? answer : DSERRBMW_UserEnum.dsERRBMW_OK;
            bool closed = false;

            Ui.Run(() =>
            {
                HostSide.AnswerSaveDialog(m_Host.Win("cfg\\config.xml"));
                closed = m_Host.Main.CloseBusConfiguration();
            });

            // Yes and No close the configuration and Cancel keeps it loaded; only Yes leaves a
            // saved file behind.
            Assert.Equal(!keptOpen, closed);
            Assert.Equal(keptOpen, m_Host.Events.BusManagerExists());
            Assert.Equal(keptOpen, Configuration != null);
            Assert.Equal(saved, File.Exists(m_Host.Dir + "cfg/config.xml"));
        }

        [Fact]
        public void CloseByAutomationAsksNothingAndShutdownCloses()
        {
            m_Host.Create(m_Host.SingleSdf("CAN"));
            m_Host.Errors.Answer = (id, buttons) => { throw new InvalidOperationException("no question expected"); };

            // Any question fails the test, so the automation close must skip the save question; it
            // logs CLOSE_CONFIGURATION instead.
            Ui.Run(() => Assert.True(m_Host.Main.CloseBusConfigurationAutomation()));
            Assert.Null(Configuration);
            Assert.Contains((int)ControlDeskErrorID.CLOSE_CONFIGURATION, m_Host.Ids("Log"));

            // Answer is cleared before the second configuration is loaded, and the workbench
            // shutdown notification alone has to close it.
            m_Host.Errors.Answer = null;
            m_Host.Create(m_Host.SingleSdf("CAN"));
            Ui.Run(() => m_Host.Notifications.WBShutdown());
            Assert.Null(Configuration);
        }

        [Fact]
        public void ReloadReadsTheSdfAsItIsNow()
        {
            m_Host.Create(m_Host.SingleSdf("CAN"));
            // A LIN file written after New is picked up by Reload, which gives two bus nodes under
            // the partition.
            m_Host.WriteCfg("model", "LIN", 4);
            bool reloaded = false;

            Ui.Run(() => reloaded = m_Host.Main.ReloadBusConfiguration());

            Assert.True(reloaded);
            Assert.Equal(2, Configuration.Nodes[0].Nodes.Count);
        }

        [Fact]
        public void ReloadWithoutTheSchemaOrTheSdfFails()
        {
            m_Host.Create(m_Host.SingleSdf("CAN"));
            // The schema beside the assembly is moved away and restored in finally, so later steps
            // and other tests find it again.
            string schema = Path.Combine(Path.GetDirectoryName(typeof(SDFInformation).Assembly.Location), "ValidateFileContents.xsd");
            File.Move(schema, schema + ".away");
            try
            {
                Ui.Run(() => Assert.False(m_Host.Main.ReloadBusConfiguration()));
            }
            finally
            {
                File.Move(schema + ".away", schema);
            }
            Assert.Contains((int)ControlDeskErrorID.SCHEMA_FILE_NOT_FOUND, m_Host.Ids("Error"));

            File.Delete(m_Host.Dir + "model.sdf");
            // Without the SDF, Reload still returns true but reports SDF_MISSING_ERROR and leaves
            // no bus manager loaded.
            Ui.Run(() => Assert.True(m_Host.Main.ReloadBusConfiguration()));
            Assert.Contains((int)ControlDeskErrorID.SDF_MISSING_ERROR, m_Host.Ids("Error"));
            Assert.False(m_Host.Events.BusManagerExists());
        }

        [Fact]
        public void LoadingIsRefusedInAnimationMode()
        {
            Ui.Run(() =>
            {
                // Once the workbench is in animation mode, File > New is refused and reported as
                // LOAD_CONFIGURATION_REPLAY_MODE.
                m_Host.Notifications.WBModeChanged(WBMode.wbModeAnimation);
                Assert.False(m_Host.Main.CreateBusConfiguration());
            });

            Assert.Contains((int)ControlDeskErrorID.LOAD_CONFIGURATION_REPLAY_MODE, m_Host.Ids("Error"));
        }

        [Theory]
        [InlineData("DS1006", "ds1006")]
        [InlineData("ds1401", "NoBoard")]
        public void LoadFromExperimentKeepsARegisteredPlatformAndRecordsTheExperiment(string saved, string expected)
        {
            m_Host.Create(m_Host.SingleSdf("CAN"), "ds1006");
            string xml = m_Host.Win("cfg\\config.xml");
            m_Host.SaveAs(xml);
            string path = m_Host.Dir + "cfg/config.xml";
            // Rewrites the saved platform. DS1006 differs from the registered ds1006 only in case
            // and comes back as ds1006, while the unregistered ds1401 falls back to NoBoard.
            File.WriteAllText(path, File.ReadAllText(path).Replace("<Platform>ds1006</Platform>", "<Platform>" + saved + "</Platform>"));

            Ui.Run(() => m_Host.Events.LoadBusManagerFromExperiment("Exp1", xml, 0));

            Assert.True(m_Host.Events.BusManagerExists());
            Assert.Equal(expected, m_Host.Events.GetCurrentBoard());
            // Saving again writes the experiment into SDFInformation as OwningExpName, with
            // BelongsToExp set to YES.
            Ui.Run(() => m_Host.Main.SaveBusConfiguration());
            XElement info = (XElement)XElement.Load(path).LastNode;
            Assert.Equal("Exp1", (string)info.Element("OwningExpName"));
            Assert.Equal("YES", (string)info.Element("BelongsToExp"));
        }

        [Fact]
        public void ReplaceLoadsTheNewSdfWithoutDownloadingIt()
        {
            m_Host.Create(m_Host.SingleSdf("CAN"));
            Directory.CreateDirectory(m_Host.Dir + "sub");
            File.Copy(m_Host.Dir + "model.sdf", m_Host.Dir + "sub/model.sdf");
            File.Copy(m_Host.Dir + "model_RTICANMM.cancfg", m_Host.Dir + "sub/model_RTICANMM.cancfg");
            // The CAN file is also copied under the LIN name, so sub/model.sdf yields two bus
            // nodes, while bare.sdf gets no bus file at all.
            File.Copy(m_Host.Dir + "model_RTICANMM.cancfg", m_Host.Dir + "sub/model_RTILINMM.lincfg");
            File.WriteAllText(m_Host.Dir + "sub/bare.sdf", "[System]\nSystemType=SingleProcessorSystem\nRTP=bare\n[bare]\nBoardName=ds1006\nFile=bare.x86\n");
            string folder = Environment.CurrentDirectory;
            bool replaced = false;
            bool refused = true;
            bool enabled = true;

            // A path relative to the host's folder, as Mono's GetFullPath keeps its backslashes.
            Environment.CurrentDirectory = m_Host.Dir;
            // The previous current directory is put back in finally so that later tests are not
            // affected.
            try
            {
                Ui.Run(() =>
                {
                    replaced = m_Host.Main.ReplaceBusConfiguration("sub\\model.sdf");
                    refused = m_Host.Main.ReplaceBusConfiguration("sub\\bare.sdf");
                    // Read after the refused replace of bare.sdf.
                    enabled = m_Host.Navigator.Enabled;
                });
            }
            finally
            {
                Environment.CurrentDirectory = folder;
            }

            Assert.True(replaced);
            Assert.Equal(2, Configuration.Nodes[0].Nodes.Count);
            // Unlike New, Replace records no application for ds1006.
            Assert.Null(m_Host.Application.GetApplication("ds1006"));
            Assert.False(refused);
            Assert.False(enabled);
            // bare.sdf is refused with SDF_NORTXXXFILE_FOUND, and the navigator is left disabled.
            Assert.Contains((int)ControlDeskErrorID.SDF_NORTXXXFILE_FOUND, m_Host.Ids("Error"));
        }
    }
}
