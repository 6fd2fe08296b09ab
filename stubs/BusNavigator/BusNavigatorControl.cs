// Stand-in for the bus navigator library's tree control: shows each configuration with its processors,
// hardware, messages, monitor, logger and replay, and asks the context menu provider on right click.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using torneTec.BusNavigator.Automation.Internal;
using torneTec.BusNavigator.BusConfigurationDocument;

namespace torneTec.BusNavigator.BusNavigatorControl
{
    /// <summary>The navigator tree.</summary>
    public class BusNavigatorControl : UserControl, IBnBusNavigatorControl
    {
        private readonly IContainer components = new Container();
        private readonly TreeView m_tree = new TreeView();
        private IBnContextMenuProvider m_provider;
        private ContextMenuStrip m_menu;

        public BusNavigatorControl()
        {
            m_tree.Dock = DockStyle.Fill;
            m_tree.HideSelection = false;
            m_tree.LabelEdit = true;
            m_tree.BeforeLabelEdit += OnBeforeLabelEdit;
            m_tree.AfterLabelEdit += OnAfterLabelEdit;
            m_tree.NodeMouseClick += OnNodeMouseClick;
            m_tree.AfterSelect += OnAfterSelect;
            Controls.Add(m_tree);
        }

        /// <summary>The tree the control shows.</summary>
        public TreeView Tree { get { return m_tree; } }

        public int GetWindowHandle() { return (int)Handle; }

        public void SetContextMenuProvider(IBnContextMenuProvider provider) { m_provider = provider; }

        public void AddBusConfiguration(object parent, IBnBusConfiguration configuration)
        {
            if (configuration == null || FindRoot(configuration) != null) return;
            TreeNode root = new TreeNode { Tag = configuration };
            m_tree.Nodes.Add(root);
            BusConfiguration own = configuration as BusConfiguration;
            if (own != null) own.StateChanged += OnStateChanged;
            Rebuild(root);
        }

        public void RemoveBusConfiguration(IBnBusConfiguration configuration)
        {
            TreeNode root = FindRoot(configuration);
            if (root == null) return;
            BusConfiguration own = configuration as BusConfiguration;
            if (own != null) own.StateChanged -= OnStateChanged;
            m_tree.Nodes.Remove(root);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (TreeNode root in m_tree.Nodes.Cast<TreeNode>().ToArray()) RemoveBusConfiguration(root.Tag as IBnBusConfiguration);
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private TreeNode FindRoot(object configuration)
        {
            return m_tree.Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Tag == configuration);
        }

        private void OnStateChanged(object sender, EventArgs e)
        {
            if (IsDisposed) return;
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(OnStateChanged), sender, e);
                return;
            }
            TreeNode root = FindRoot(sender);
            if (root == null) return;
            // A new processor list rebuilds the nodes; other changes only renew the texts.
            if (!(root.Name == ((BusConfiguration)sender).StructureVersion.ToString())) Rebuild(root);
            else RefreshTexts(root);
        }

        private void Rebuild(TreeNode root)
        {
            m_tree.BeginUpdate();
            root.Nodes.Clear();
            BusConfiguration configuration = root.Tag as BusConfiguration;
            if (configuration != null)
            {
                root.Name = configuration.StructureVersion.ToString();
                foreach (BusProcessor processor in configuration.Processors)
                {
                    TreeNode pn = root.Nodes.Add(string.Empty);
                    pn.Tag = processor;
                    foreach (BusHardware hardware in processor.Hardware)
                    {
                        TreeNode hn = pn.Nodes.Add(string.Empty);
                        hn.Tag = hardware;
                        TreeNode messages = hn.Nodes.Add("Messages");
                        foreach (BusMessage message in hardware.Messages) messages.Nodes.Add(string.Empty).Tag = message;
                        hn.Nodes.Add(string.Empty).Tag = hardware.Monitor;
                        hn.Nodes.Add(string.Empty).Tag = hardware.Logger;
                        if (hardware.Replay != null) hn.Nodes.Add(string.Empty).Tag = hardware.Replay;
                    }
                }
            }
            RefreshTexts(root);
            root.ExpandAll();
            m_tree.EndUpdate();
        }

        private static void RefreshTexts(TreeNode node)
        {
            string text = TextOf(node.Tag);
            if (text != null && node.Text != text) node.Text = text;
            foreach (TreeNode child in node.Nodes) RefreshTexts(child);
        }

        /// <summary>The node text for a model object, showing its state.</summary>
        private static string TextOf(object item)
        {
            BusConfiguration configuration = item as BusConfiguration;
            if (configuration != null) return configuration.SystemName + (configuration.Modified ? " *" : string.Empty);
            BusProcessor processor = item as BusProcessor;
            if (processor != null) return processor.Name + (processor.IsMaster ? " (master)" : string.Empty);
            BusHardware hardware = item as BusHardware;
            if (hardware != null) return hardware.Name + " (" + hardware.ProtocolType + ")";
            BusMessage message = item as BusMessage;
            if (message != null) return "0x" + message.ID.ToString("X") + " " + message.Name + " (" + message.MessageType + ")";
            IBnMonitor monitor = item as IBnMonitor;
            if (monitor != null) return State(monitor.Name, monitor.ViewVisible ? "view" : null, monitor.IsMonitoring ? "running" : null);
            IBnLogging logger = item as IBnLogging;
            if (logger != null) return State(logger.Name, logger.IsLoggingActive ? "active" : null, logger.IsLoggingRunning ? "running" : null);
            IBnReplay replay = item as IBnReplay;
            if (replay != null) return State(replay.Name, replay.IsReplayActivated ? "activated" : null, replay.IsReplayRunning ? "running" : null);
            return null;
        }

        private static string State(string name, params string[] states)
        {
            string[] set = states.Where(s => s != null).ToArray();
            return set.Length == 0 ? name : name + " [" + string.Join(", ", set) + "]";
        }

        private void OnAfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNode root = e.Node;
            while (root.Parent != null) root = root.Parent;
            BusConfiguration configuration = root.Tag as BusConfiguration;
            if (configuration != null && e.Node.Tag != null) configuration.NotifySelected(e.Node.Tag);
        }

        /// <summary>Only a monitor can be renamed in the tree.</summary>
        private void OnBeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            e.CancelEdit = !(e.Node.Tag is BusMonitor);
        }

        /// <summary>A changed, non-empty label renames the monitor unless a view already has that name.</summary>
        private void OnAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            BusMonitor monitor = e.Node.Tag as BusMonitor;
            // The node keeps showing the model; a rename renews its text.
            e.CancelEdit = true;
            if (monitor == null || e.Label == null) return;
            // The label ends with the monitor's state, which is not part of its name.
            string label = e.Label, state = e.Node.Text.Substring(monitor.Name.Length);
            if (state.Length > 0 && label.EndsWith(state)) label = label.Substring(0, label.Length - state.Length);
            if (label.Length == 0 || label == monitor.Name) return;
            IBnBusConfigurationMonitoringEvents events = monitor.Configuration.MonitoringEvents;
            if (events != null && events.MonitorNameInUse(label)) return;
            monitor.Name = label;
        }

        private void OnNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button != MouseButtons.Right || m_provider == null) return;
            m_tree.SelectedNode = e.Node;
            if (m_menu != null) m_menu.Dispose();
            m_menu = m_provider.GetContextMenu(e.Node.Tag, components);
            if (m_menu != null && m_menu.Items.Count > 0) m_menu.Show(m_tree, e.Location);
        }
    }
}
