using System.Windows.Forms;
using torneTec.BusNavigator.BusConfigurationDocument;
using torneTec.BusNavigator.Automation.Internal;

namespace ControlDesk.BusNavigatorInterfacesCD
{
    /// <summary>
    /// Extra context menu for bus configurations: configures the RX and TX layout names.
    /// </summary>
    public class ConfigurationContextMenuCD : System.Windows.Forms.ContextMenuStrip, IContextMenuStrip
    {
        /// <summary>
        /// Instantiates the context menu and adds it to the component container.
        /// </summary>
        /// <param name="container">Container to which the context menu should be added. May be 'null'.</param>
        /// <param name="configuration">Configuration the menu is opened for.</param>
        public ConfigurationContextMenuCD(System.ComponentModel.IContainer container, IBnBusConfiguration configuration)
        {
            if (container != null)
            {
                container.Add(this);
            }

            m_Configuration = configuration;

            InitializeComponent();
        }

        /// <summary>
        /// Tag will be set to an instance of IBnBusConfiguration.
        /// </summary>
        object IContextMenuStrip.Tag
        {
            get { return m_Configuration; }
            set { m_Configuration = value as IBnBusConfiguration; }
        }

        #region Menu Items

        /// <summary>
        /// Opens the layout name dialog with the configuration's names and sets the names chosen.
        /// </summary>
        private void OnLayoutNamesClicked(object sender, System.EventArgs e)
        {
            IBusConfigurationInternal configuration = m_Configuration as IBusConfigurationInternal;
            using (LayoutNameConfiguration dlg = new LayoutNameConfiguration(configuration.RXMacroName, configuration.TXMacroName, configuration))
            {
                if (DialogResult.OK == dlg.ShowDialog())
                {
                    configuration.RXMacroName = dlg.RXLayoutName;
                    configuration.TXMacroName = dlg.TXLayoutName;
                }
            }
        }

        #endregion // Menu Items

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.layoutNamesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SuspendLayout();
            // 
            // layoutNamesMenuItem
            // 
            this.layoutNamesMenuItem.Name = "layoutNamesMenuItem";
            this.layoutNamesMenuItem.Size = new System.Drawing.Size(170, 22);
            this.layoutNamesMenuItem.Text = "Layout Names...";
            this.layoutNamesMenuItem.Click += new System.EventHandler(this.OnLayoutNamesClicked);
            // 
            // ConfigurationContextMenuCD
            // 
            this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.layoutNamesMenuItem});
            this.Size = new System.Drawing.Size(171, 26);
            this.ResumeLayout(false);
        }

        #endregion // Component Designer generated code

        private IBnBusConfiguration m_Configuration; // Associated configuration
        private System.Windows.Forms.ToolStripMenuItem layoutNamesMenuItem;
    }
}
