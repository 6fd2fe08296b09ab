// Stand-in for the experiment host's main window: creates the plug-in's adapter, uses it only through the
// host interfaces, shows its navigator control, offers one menu item per host command, shows monitoring views
// as tab pages and logs commands, results, errors and the plug-in's state messages.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ControlDesk;

namespace BusNavigatorHost
{
    public class MainForm : Form
    {
        private static readonly string[] StateMessages = { "CAN Monitoring started", "CAN Monitoring stopped", "LIN Monitoring started", "LIN Monitoring stopped", "Animation started", "Animation stopped" };

        private readonly SwampApplication m_application;
        private readonly IControlDeskBusConfigurationAdapter m_adapter;
        private readonly IControlDeskBusConfigurationAdapterEvents m_events;
        private readonly IControlDeskBusConfigurationAdapterNotifications m_notifications;
        private readonly IControlDeskBusConfigurationAdapterGUIEvents m_gui;
        private readonly HostErrorModule m_errorModule = new HostErrorModule();
        private readonly HostBusComponent m_busComponent;
        private readonly Dictionary<uint, string> m_stateMessages = new Dictionary<uint, string>();
        private readonly Dictionary<ToolStripMenuItem, Func<bool>> m_commandStates = new Dictionary<ToolStripMenuItem, Func<bool>>();
        private readonly MenuStrip m_menu = new MenuStrip();
        private readonly TabControl m_views = new TabControl { Dock = DockStyle.Fill };
        private readonly ListBox m_log = new ListBox { Dock = DockStyle.Fill, HorizontalScrollbar = true, IntegralHeight = false };
        private readonly ToolStripStatusLabel m_status = new ToolStripStatusLabel();
        private readonly Timer m_timer = new Timer { Interval = 1000 };
        private readonly SplitContainer m_main = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };
        private readonly SplitContainer m_right = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
        private bool m_shutDown;
        private Control m_navigator;

        public MainForm(SwampApplication application)
        {
            m_application = application;
            Text = "Bus Navigator Host";
            ClientSize = new Size(1200, 800);

            SplitContainer main = m_main, right = m_right;
            right.Panel1.Controls.Add(m_views);
            right.Panel2.Controls.Add(m_log);
            main.Panel2.Controls.Add(right);
            StatusStrip statusStrip = new StatusStrip();
            statusStrip.Items.Add(m_status);
            Controls.Add(main);
            Controls.Add(statusStrip);
            Controls.Add(m_menu);
            MainMenuStrip = m_menu;

            foreach (string name in StateMessages) m_stateMessages[User32Bridge.RegisterWindowMessage(name)] = name;
            m_errorModule.Logged += Log;
            BusNavigatorMonitoringDaqCD.Notified += OnNotified;
            BusNavigatorLayoutGeneratorCD.MacrosChanged += OnMacrosChanged;

            object adapter = new ControlDesk.BusNavigatorInterfacesCD.BusNavigatorConfigurationAdapterCD();
            m_adapter = (IControlDeskBusConfigurationAdapter)adapter;
            m_events = (IControlDeskBusConfigurationAdapterEvents)adapter;
            m_notifications = (IControlDeskBusConfigurationAdapterNotifications)adapter;
            m_gui = (IControlDeskBusConfigurationAdapterGUIEvents)adapter;
            m_busComponent = new HostBusComponent(m_views) { Adapter = m_adapter };

            m_adapter.Swamp_ApplicationPtr = m_application;
            m_adapter.SetComponentReference(m_busComponent, m_errorModule);
            int handle;
            if (m_adapter.CreateNavigatorControl(out handle) && Control.FromHandle((IntPtr)handle) != null)
            {
                Control navigator = m_navigator = Control.FromHandle((IntPtr)handle);
                navigator.Dock = DockStyle.Fill;
                main.Panel1.Controls.Add(navigator);
            }
            else Log("CreateNavigatorControl gave no control");
            m_notifications.WBStartupComplete();
            BuildMenus();
            Log("Registered platforms: " + string.Join(", ", m_application.Platforms));

            m_timer.Tick += (s, e) => RefreshState();
            m_timer.Start();
            RefreshState();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            m_main.SplitterDistance = 380;
            m_right.SplitterDistance = m_right.Height * 3 / 5;
        }

        private void BuildMenus()
        {
            ToolStripMenuItem file = Menu("&File");
            Command(file, "New", () => m_adapter.CreateBusConfiguration(), () => m_gui.OnUpdateCreateNewBusManager());
            Command(file, "Open", () => m_adapter.OpenBusConfiguration(), () => m_gui.OnUpdateOpenBusManagerFile());
            Command(file, "Save", () => m_adapter.SaveBusConfiguration());
            Command(file, "Save As", () => m_adapter.SaveBusConfigurationAs());
            Command(file, "Close", () => m_adapter.CloseBusConfiguration(), () => m_gui.OnUpdateCloseBusManagerFile());
            Command(file, "Close (automation)", () => m_adapter.CloseBusConfigurationAutomation(), () => m_gui.OnUpdateCloseBusManagerFile());
            Command(file, "Reload", () => m_adapter.ReloadBusConfiguration());
            Command(file, "Replace SDF...", () =>
            {
                string[] values = InputDialog.Ask(this, "Replace SDF", "New SDF file, relative to the host's folder (e.g. demo\\model.sdf)");
                return values == null ? (object)"cancelled" : m_adapter.ReplaceBusConfiguration(values[0]);
            });
            Command(file, "Load from experiment...", () =>
            {
                string[] values = InputDialog.Ask(this, "Load from experiment", "Experiment name", "Bus configuration file (XML)");
                if (values == null) return "cancelled";
                // The host asks whether the experiment's file is a bus configuration before it loads it.
                bool checkedFile = m_events.CheckWhetherBusManagerFile(values[1]);
                bool busManagerFile = m_events.IsBusManagerFile(values[1]);
                Log("CheckWhetherBusManagerFile -> " + checkedFile + ", IsBusManagerFile -> " + busManagerFile);
                return checkedFile && busManagerFile ? (object)m_events.LoadBusManagerFromExperiment(values[0], values[1], 0) : "not loaded";
            });
            Command(file, "Exit", () => { Close(); return null; });

            ToolStripMenuItem platform = Menu("&Platform");
            Command(platform, "Assign board...", () =>
            {
                string[] values = InputDialog.Ask(this, "Assign board", "Board name");
                return values == null ? (object)"cancelled" : m_events.OnNewBoardAssigned(values[0]);
            });
            Command(platform, "Set current board...", () =>
            {
                string[] values = InputDialog.Ask(this, "Set current board", "Board name");
                return values == null ? (object)"cancelled" : m_events.SetCurrentBoard(values[0]);
            });
            Command(platform, "SDF file missing", () => m_events.SetSDFFilePresent(false));
            Command(platform, "SDF file present", () => m_events.SetSDFFilePresent(true));
            foreach (Connection connection in Enum.GetValues(typeof(Connection)))
            {
                Connection value = connection;
                Command(platform, "Connection " + value, () => { m_adapter.CurrentConnection = value; return null; });
            }
            Command(platform, "Application started", () => m_events.SetApplicationRunning(true));
            Command(platform, "Application stopped", () => m_events.SetApplicationRunning(false));
            Command(platform, "Hardware inaccessible", () => { m_events.OnHardwareInaccessibleError(); return null; });

            ToolStripMenuItem monitoring = Menu("&Monitoring");
            Command(monitoring, "Start CAN", () => m_events.OnStartCANMonitoring(), () => m_gui.OnUpdateStartCANMonitoring());
            Command(monitoring, "Stop CAN", () => m_events.OnStopCANMonitoring(), () => m_gui.OnUpdateStopCANMonitoring());
            Command(monitoring, "Start LIN", () => m_events.OnStartLINMonitoring(), () => m_gui.OnUpdateStartLINMonitoring());
            Command(monitoring, "Stop LIN", () => m_events.OnStopLINMonitoring(), () => m_gui.OnUpdateStopLINMonitoring());
            Command(monitoring, "Disable CAN driver", () => m_events.OnStopBusMonitoring_CAN(EventInitiator.dsEventInitiatorDriverDisabling));
            Command(monitoring, "Disable LIN driver", () => m_events.OnStopBusMonitoring_LIN(EventInitiator.dsEventInitiatorDriverDisabling));
            Command(monitoring, "Refresh view title", () =>
            {
                TabPage page = m_views.SelectedTab;
                if (page == null) return "no view";
                // The adapter keys its view titles by the tab page's handle.
                m_events.RefreshMonitorViewName((int)page.Handle);
                return page.Text;
            });
            Command(monitoring, "Close view", () => CloseView(m_views.SelectedTab));

            ToolStripMenuItem mode = Menu("M&ode");
            Command(mode, "Defect", () => { m_notifications.WBModeChanged(WBMode.wbModeDefect); return null; });
            Command(mode, "Animation", () => { m_notifications.WBModeChanged(WBMode.wbModeAnimation); return null; });
            Command(mode, "Acquire", () => { m_notifications.WBModeChanged(WBMode.wbModeAcquire); return null; });

            ToolStripMenuItem replay = Menu("&Replay");
            Command(replay, "Start Replay", () => m_events.StartReplay(), () => m_gui.OnUpdateStartReplay());
            Command(replay, "Stop Replay", () => m_events.StopReplay(), () => m_gui.OnUpdateStopReplay());
            Command(replay, "Count activated replay nodes", () => m_adapter.CountActivatedReplayNodes());

            ContextMenuStrip tabMenu = new ContextMenuStrip();
            TabPage clicked = null;
            tabMenu.Items.Add("Close view", null, (s, e) => Run("Close view", () => CloseView(clicked)));
            m_views.MouseUp += (s, e) =>
            {
                if (e.Button != MouseButtons.Right) return;
                for (int i = 0; i < m_views.TabCount; i++)
                {
                    if (m_views.GetTabRect(i).Contains(e.Location)) { clicked = m_views.TabPages[i]; tabMenu.Show(m_views, e.Location); }
                }
            };
        }

        private ToolStripMenuItem Menu(string text)
        {
            ToolStripMenuItem menu = new ToolStripMenuItem(text);
            menu.DropDownOpening += (s, e) => UpdateCommandStates();
            m_menu.Items.Add(menu);
            return menu;
        }

        private void Command(ToolStripMenuItem menu, string text, Func<object> action, Func<bool> enabled = null)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text);
            item.Click += (s, e) => Run(menu.Text.Replace("&", "") + " > " + text, action);
            menu.DropDownItems.Add(item);
            if (enabled != null) m_commandStates[item] = enabled;
        }

        private object CloseView(TabPage page)
        {
            if (page == null) return "no view";
            string name = page.Text;
            m_busComponent.CloseFromHost(page);
            return name;
        }

        private void Run(string name, Func<object> action)
        {
            Log(name);
            try
            {
                object result = action();
                Log(name + " -> " + (result ?? "done"));
            }
            catch (Exception ex)
            {
                Log(name + " failed: " + ex.GetType().Name + ": " + ex.Message);
            }
            if (!IsDisposed) RefreshState();
        }

        public void Log(string text)
        {
            if (m_log.IsDisposed) return;
            if (m_log.InvokeRequired) { m_log.BeginInvoke(new Action<string>(Log), text); return; }
            m_log.Items.Add(DateTime.Now.ToString("HH:mm:ss") + "  " + text);
            m_log.TopIndex = m_log.Items.Count - 1;
        }

        private void OnNotified(string text) { Log("Notification: " + text); }

        private void OnMacrosChanged(string rx, string tx) { Log("Layout name macros: RX=" + rx + " TX=" + tx); }

        private void UpdateCommandStates()
        {
            foreach (KeyValuePair<ToolStripMenuItem, Func<bool>> state in m_commandStates)
            {
                try { state.Key.Enabled = state.Value(); }
                catch (Exception) { state.Key.Enabled = false; }
            }
        }

        private void RefreshState()
        {
            try
            {
                bool exists;
                string file;
                m_events.GetBusManagerFile(out exists, out file);
                m_status.Text = "Board: " + m_events.GetCurrentBoard() + "   Connection: " + m_adapter.CurrentConnection + "   Modified: " + m_events.GetModified() + "   File: " + (exists ? file : "(none)") + "   BusManagerExists: " + m_events.BusManagerExists() + (m_navigator != null && Enabled && !m_navigator.Enabled ? "   Navigator disabled" : string.Empty);
            }
            catch (Exception ex)
            {
                m_status.Text = "State not available: " + ex.Message;
            }
            UpdateCommandStates();
        }

        private void ShutDown()
        {
            if (m_shutDown) return;
            m_shutDown = true;
            m_timer.Stop();
            // The host saves a dirty bus document before it shuts the plug-in down.
            if (m_events.GetModified() && MessageBox.Show(this, "Save the bus configuration?", Text, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                Run("Save on exit", () => m_adapter.SaveBusConfiguration());
            }
            m_notifications.WBShutdown();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            ShutDown();
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            BusNavigatorMonitoringDaqCD.Notified -= OnNotified;
            BusNavigatorLayoutGeneratorCD.MacrosChanged -= OnMacrosChanged;
            base.OnFormClosed(e);
        }

        protected override void WndProc(ref Message m)
        {
            string name;
            if (m_stateMessages != null && m_stateMessages.TryGetValue((uint)m.Msg, out name)) Log("Received: " + name);
            base.WndProc(ref m);
        }
    }
}
