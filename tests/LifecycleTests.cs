using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ControlDesk;
using torneTec.BusNavigator.BusConfigurationDocument;
using Xunit;

namespace ControlDesk.BusNavigatorInterfacesCD.Tests
{
    /// <summary>Jobs 1-7 and 18: new, open, save, close, reload, replace, load from experiment.</summary>
    public class LifecycleTests : IDisposable
    {
        private readonly HostSide m_Host = new HostSide("ds1006", "SIMULINK");

        public void Dispose()
        {
            m_Host.Dispose();
        }

        private TreeView Tree
        {
            get
            {
                TreeView tree = null;
                Ui.Run(() =>
                {
                    int handle;
                    m_Host.Main.CreateNavigatorControl(out handle);
                    tree = (TreeView)Control.FromHandle((IntPtr)handle).Controls[0];
                });
                return tree;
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
                    offered = Ui.Find<ComboBox>(dialog, "cmbAvailablePlatforms").Items.Cast<string>().ToArray();
                });
                HostSide.AnswerFileDialog(m_Host.SingleSdf("CAN", "LIN"), "ds1006");
                created = m_Host.Main.CreateBusConfiguration();
            });

            Assert.True(created);
            Assert.Equal(new[] { "NoBoard", "ds1006" }, offered);
            Assert.True(m_Host.Events.GetModified());
            Assert.True(m_Host.Events.BusManagerExists());
            Assert.Equal("ds1006", m_Host.Events.GetCurrentBoard());
            Assert.Equal(m_Host.Win("model.sdf"), m_Host.Application.GetApplication("ds1006"));
            TreeNode configuration = Tree.Nodes[0];
            Assert.StartsWith("SP-System", configuration.Text);
            Assert.Equal("model (master)", configuration.Nodes[0].Text);
            Assert.Equal(2, configuration.Nodes[0].Nodes.Count);
        }
    }
}
