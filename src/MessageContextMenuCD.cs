using System.Collections.Generic;
using System.Windows.Forms;
using torneTec.BusNavigator.BusConfigurationDocument;
using torneTec.BusNavigator.Automation.Internal;

namespace ControlDesk.BusNavigatorInterfacesCD
{
    /// <summary>
    /// Default context menu for messages.
    /// </summary>
    public class MessageContextMenuCD : System.Windows.Forms.ContextMenuStrip, IContextMenuStrip
    {
        /// <summary>
        /// Instantiates the context menu and adds it to the component container.
        /// </summary>
        /// <param name="container">Container to which the context menu should be added. May be 'null'.</param>
        public MessageContextMenuCD(System.ComponentModel.IContainer container, IBnMessage message)
        {
            //
            // Required to add the context menu to the component container (if different from null)
            // whereby it will be automatically disposed.
            //
            if (container != null)
            {
                // Once added, the container disposes this menu together with its other components.
                container.Add(this);
            }

            m_message = message;

            // Create menu items
            InitializeComponent();
        }

        /// <summary>
        /// Tag will be set to an instance of IBnMessage.
        /// </summary>
        object IContextMenuStrip.Tag
        {
            // Tag is backed by the message field, so the value handed to the constructor is what
            // the interface reports until a new Tag is set.
            get { return m_message; }
            set 
            {
                // The cast yields null for any object that is not an IBnMessage, so a wrong Tag
                // leaves the menu with no message rather than throwing; a later Properties click
                // then passes null to the dialog.
                m_message = value as IBnMessage;
                
                // Update menu items: the new item replaces the old one.
                this.Items.Remove(this.propertiesMenuItem1);
                InitializeComponent();
            }
        }

        /// <summary>
        /// Overrides the clean-up method to also dispose all included components.
        /// </summary>
        /// <param name="disposing">true if it should dispose</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // components is never assigned in the shown code, so this check keeps the call
                // from throwing when it is null.
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Menu Items

        /// <summary>
        /// Invokes properties dialog.
        /// </summary>
        private void OnPropertiesClicked(object sender, System.EventArgs e)
        {
            // The dialog is built from the message held at click time, so a Tag change between
            // opening and clicking is what the dialog shows.
            using (MessageProperties dlg = new MessageProperties(m_message))
            {
                dlg.ShowDialog();
            }
        }

        #endregion // Menu Items

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.propertiesMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.SuspendLayout();
            // 
            // propertiesMenuItem1
            // 
            this.propertiesMenuItem1.Name = "propertiesMenuItem1";
            this.propertiesMenuItem1.Size = new System.Drawing.Size(134, 22);
            this.propertiesMenuItem1.Text = "Properties";
            this.propertiesMenuItem1.Click += new System.EventHandler(this.OnPropertiesClicked);
            // 
            // MessageContextMenuCD
            // 
            this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.propertiesMenuItem1});
            this.Size = new System.Drawing.Size(135, 26);
            this.ResumeLayout(false);


        }

        #endregion // Component Designer generated code

        private IBnMessage m_message; // Associated message
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStripMenuItem propertiesMenuItem1;
    }
}
