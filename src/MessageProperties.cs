/*
 * Shows a modal dialog with the ID, type and source file of one bus message, and lets the user
 * toggle the read-only flag of output messages. The constructor looks up the owning communication
 * matrix, fills the labels from the message and the matrix, then rearranges them for FlexRay. Only
 * the OK button writes back to the message, and it writes only the ReadOnly flag.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using torneTec.BusNavigator.Automation;
using torneTec.BusNavigator.BusConfigurationDocument;
using torneTec.BusNavigator.Automation.Internal;


namespace ControlDesk.BusNavigatorInterfacesCD
{
	/// <summary>
	/// Summary description for MessageProperties.
	/// </summary>
	public class MessageProperties : System.Windows.Forms.Form 
	{
		#region Private Data
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabGeneral;
		private System.Windows.Forms.Label lblDatabaseVal;
		private System.Windows.Forms.Label lblDatabaseCaption;
		private System.Windows.Forms.CheckBox checkReadOnly;
		private System.Windows.Forms.Label lblConfigVal;
		private System.Windows.Forms.Label lblConfigurationCaption;
		private System.Windows.Forms.Label lblIDValue;
		private System.Windows.Forms.Label lblIDCaption;
		/// <summary>
		/// Set once from the message in SetParent; LoadData reads its SourceDBCFile, so it must be
		/// set before LoadData runs.
		/// </summary>
		private IBnCommunicationMatrix m_CommunicationMatrix;
		private IBnMessage m_message;
		#endregion

		#region Form Events
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabGeneral = new System.Windows.Forms.TabPage();
			this.lblDatabaseVal = new System.Windows.Forms.Label();
			this.lblDatabaseCaption = new System.Windows.Forms.Label();
			this.checkReadOnly = new System.Windows.Forms.CheckBox();
			this.lblConfigVal = new System.Windows.Forms.Label();
			this.lblConfigurationCaption = new System.Windows.Forms.Label();
			this.lblIDValue = new System.Windows.Forms.Label();
			this.lblIDCaption = new System.Windows.Forms.Label();
			this.tabControl1.SuspendLayout();
			this.tabGeneral.SuspendLayout();
			this.SuspendLayout();
			// btnOK
			this.btnOK.Location = new System.Drawing.Point(143, 333);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 5;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.OnbtnOKClick);
			// btnCancel
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(240, 333);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.OnbtnCancelClick);
			// tabControl1
			this.tabControl1.Controls.Add(this.tabGeneral);
			this.tabControl1.Location = new System.Drawing.Point(12, 22);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(309, 294);
			this.tabControl1.TabIndex = 3;
			// tabGeneral
			this.tabGeneral.Controls.Add(this.lblDatabaseVal);
			this.tabGeneral.Controls.Add(this.lblDatabaseCaption);
			this.tabGeneral.Controls.Add(this.checkReadOnly);
			this.tabGeneral.Controls.Add(this.lblConfigVal);
			this.tabGeneral.Controls.Add(this.lblConfigurationCaption);
			this.tabGeneral.Controls.Add(this.lblIDValue);
			this.tabGeneral.Controls.Add(this.lblIDCaption);
			this.tabGeneral.Location = new System.Drawing.Point(4, 22);
			this.tabGeneral.Name = "tabGeneral";
			this.tabGeneral.Padding = new System.Windows.Forms.Padding(3);
			this.tabGeneral.Size = new System.Drawing.Size(301, 268);
			this.tabGeneral.TabIndex = 1;
			this.tabGeneral.Text = "General";
			this.tabGeneral.ToolTipText = "Displays General Properties";
			this.tabGeneral.UseVisualStyleBackColor = true;
			// lblDatabaseVal
			this.lblDatabaseVal.AutoEllipsis = true;
			this.lblDatabaseVal.Location = new System.Drawing.Point(160, 117);
			this.lblDatabaseVal.Name = "lblDatabaseVal";
			this.lblDatabaseVal.Size = new System.Drawing.Size(119, 64);
			this.lblDatabaseVal.TabIndex = 8;
			this.lblDatabaseVal.Text = "Database Value";
			// lblDatabaseCaption
			this.lblDatabaseCaption.AutoSize = true;
			this.lblDatabaseCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblDatabaseCaption.Location = new System.Drawing.Point(16, 117);
			this.lblDatabaseCaption.Name = "lblDatabaseCaption";
			this.lblDatabaseCaption.Size = new System.Drawing.Size(97, 13);
			this.lblDatabaseCaption.TabIndex = 7;
			this.lblDatabaseCaption.Text = "Source DBC file";
			// checkReadOnly
			this.checkReadOnly.AutoSize = true;
			this.checkReadOnly.Enabled = false;
			this.checkReadOnly.Location = new System.Drawing.Point(19, 212);
			this.checkReadOnly.Name = "checkReadOnly";
			this.checkReadOnly.Size = new System.Drawing.Size(74, 17);
			this.checkReadOnly.TabIndex = 6;
			this.checkReadOnly.Text = "Read-only";
			this.checkReadOnly.UseVisualStyleBackColor = true;
			this.checkReadOnly.Visible = false;
			// lblConfigVal
			this.lblConfigVal.AutoSize = true;
			this.lblConfigVal.Location = new System.Drawing.Point(160, 78);
			this.lblConfigVal.Name = "lblConfigVal";
			this.lblConfigVal.Size = new System.Drawing.Size(99, 13);
			this.lblConfigVal.TabIndex = 5;
			this.lblConfigVal.Text = "Configuration Value";
			// lblConfigurationCaption
			this.lblConfigurationCaption.AutoSize = true;
			this.lblConfigurationCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblConfigurationCaption.Location = new System.Drawing.Point(16, 78);
			this.lblConfigurationCaption.Name = "lblConfigurationCaption";
			this.lblConfigurationCaption.Size = new System.Drawing.Size(82, 13);
			this.lblConfigurationCaption.TabIndex = 4;
			this.lblConfigurationCaption.Text = "Configuration";
			// lblIDValue
			this.lblIDValue.AutoSize = true;
			this.lblIDValue.Location = new System.Drawing.Point(160, 39);
			this.lblIDValue.Name = "lblIDValue";
			this.lblIDValue.Size = new System.Drawing.Size(48, 13);
			this.lblIDValue.TabIndex = 1;
			this.lblIDValue.Text = "ID Value";
			// lblIDCaption
			this.lblIDCaption.AutoSize = true;
			this.lblIDCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblIDCaption.Location = new System.Drawing.Point(16, 39);
			this.lblIDCaption.Name = "lblIDCaption";
			this.lblIDCaption.Size = new System.Drawing.Size(74, 13);
			this.lblIDCaption.TabIndex = 0;
			this.lblIDCaption.Text = "Message ID";
			// MessageProperties
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(340, 374);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.tabControl1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MessageProperties";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Properties";
			this.tabControl1.ResumeLayout(false);
			this.tabGeneral.ResumeLayout(false);
			this.tabGeneral.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		#region Constructor
		/// <summary>
		/// Creates the properties dialog for the given message.
		/// </summary>
		/// <param name="message"></param>
		public MessageProperties(IBnMessage message)
		{
			InitializeComponent();
			// A null message throws ArgumentNullException before anything is stored.
			if(message != null)
			{
				m_message = message;
				// SetParent must run before LoadData, which reads the matrix, and AdjustLabels
				// runs last so it moves labels that already hold their values.
				SetParent(m_message);
				LoadData(m_message);
				AdjustLabels();
			}
			else
			{
				throw new ArgumentNullException();
			}
		}
		#endregion

		#region Event Handling
		private void OnbtnCancelClick(object sender, EventArgs e)
		{
			Close();
			DialogResult = DialogResult.Cancel;
		}

		private void OnbtnOKClick(object sender, EventArgs e)
		{
			// For messages that are not output messages the hidden check box keeps its default
			// unchecked state, so OK writes false to ReadOnly.
			m_message.ReadOnly = checkReadOnly.Checked;
			Close();
			DialogResult = DialogResult.OK;
		}
		#endregion

		#region Methods
		private void SetParent(IBnMessage message)
		{
			m_CommunicationMatrix = ConfigurationHelper.GetCommunicationMatrix(message);
		}

		private void LoadData(IBnMessage message)
		{
			Text = message.Name + " : Properties";

			// The read-only box is enabled and shown only for output messages; for all others it
			// stays hidden and disabled as InitializeComponent left it.
			if (torneTec.BusNavigator.Automation.MessageType.Output == message.MessageType)
			{
				checkReadOnly.Enabled = true;
				checkReadOnly.Checked = message.ReadOnly;
				checkReadOnly.Visible = true;
			}

			// Formats the ID as uppercase hex with no prefix, e.g. 421 becomes "1A5".
			lblIDValue.Text = message.ID.ToString("X", System.Globalization.CultureInfo.InvariantCulture);
			lblConfigVal.Text = message.MessageType.ToString();
			lblDatabaseVal.Text = m_CommunicationMatrix.SourceDBCFile;
		}

		private void AdjustLabels()
		{
			// For FlexRay the configuration row is hidden, and the source file row moves up into
			// its place with the caption "Source file".
			if (ProtocolType.FlexRay == m_message.ProtocolType)
			{
				lblDatabaseCaption.Text = "Source file";
				lblDatabaseCaption.Location = lblConfigurationCaption.Location;
				lblDatabaseVal.Location = lblConfigVal.Location;
				lblConfigurationCaption.Visible = false;
				lblConfigVal.Visible = false;
			}

		}
		#endregion
	}
}
