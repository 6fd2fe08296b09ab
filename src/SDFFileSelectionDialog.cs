/*
 * Lets the user pick a target platform and either an SDF file (Create) or a configuration XML
 * (Open), and on OK checks that a matching SDF file exists and that its processors have
 * configuration files. In Open mode the SDF path is read from the SDFInformation section embedded
 * in the XML. If that path no longer exists, it is rebuilt relative to the configuration file. The
 * loaded SDFInformation is cached and exposed through SDFInfo; each failed OK clears the cache and
 * reports the error through BusNavigatorErrorHandlerCD. The action passed to the constructor
 * selects the title, label text, file filter, accepted extension and help topic.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using torneTec.BusNavigator.Internal;
using torneTec.BusNavigator.Automation.Internal;

namespace ControlDesk.BusNavigatorInterfacesCD
{
	public class SDFFileSelectionDialog : System.Windows.Forms.Form
	{

		#region Constant Variables

		private const string m_CreateConfigurationTitle = "Create New Bus Configuration";
		private const string m_OpenConfigurationTitle = "Open Bus Configuration";
		private const string m_CreateLocationLabelText = "Location of SDF file: ";
		private const string m_OpenLocationLabelText = "Location of configuration file: ";
		private const string m_SDFFilterText = "Variable Description files (*.sdf)|*.sdf";
		private const string m_XMLFilterText = "CAN Configuration files (*.xml)|*.xml";
		private const string m_NoBoardText = "NoBoard";

		/// <summary>
		/// These markers locate the SDF section inside an Open-mode configuration file;
		/// GetSDFFilePath uses them.
		/// </summary>
		private const string SDFInformationStartTag = @"<SDFInformation>";
		private const string TornetecEnd = @"</torneTec>";
		private const string SDFDataStartTag = @"<SDFData>";
		private const string SDFDataEndTag = @"</SDFData>";

		#endregion

		#region Private Data

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblSelectPlatform;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnSelectFile;
		private System.Windows.Forms.TextBox txtPathName;
		private System.Windows.Forms.Label lblLocation;
		private System.Windows.Forms.ComboBox cmbAvailablePlatforms;

		private string[] m_RegisteredPlatforms;
		/// <summary>
		/// Any value other than Action.Create gets the Open title, filter and help topic;
		/// ValidateForm and IsValidFileExtension test for Open explicitly.
		/// </summary>
		private Action m_CurrentAction;
		/// <summary>
		/// Filled by IsConfigurationFileAvailable and reset to null after each failed OK, so the
		/// next OK reads the file again.
		/// </summary>
		private SDFInformation m_SDFInformation;

		#endregion

		#region Form Handling

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblSelectPlatform = new System.Windows.Forms.Label();
			this.btnHelp = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnSelectFile = new System.Windows.Forms.Button();
			this.txtPathName = new System.Windows.Forms.TextBox();
			this.lblLocation = new System.Windows.Forms.Label();
			this.cmbAvailablePlatforms = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// lblSelectPlatform
			this.lblSelectPlatform.AutoSize = true;
			this.lblSelectPlatform.Location = new System.Drawing.Point(24, 69);
			this.lblSelectPlatform.Name = "lblSelectPlatform";
			this.lblSelectPlatform.Size = new System.Drawing.Size(48, 13);
			this.lblSelectPlatform.TabIndex = 12;
			this.lblSelectPlatform.Text = "Platform:";
			// btnHelp
			this.btnHelp.Location = new System.Drawing.Point(309, 134);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(75, 23);
			this.btnHelp.TabIndex = 16;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.OnbtnHelpClick);
			// btnCancel
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(214, 134);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 14;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.OnbtnCancelClick);
			// btnOK
			this.btnOK.Location = new System.Drawing.Point(119, 134);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 13;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.OnbtnOKClick);
			// btnSelectFile
			this.btnSelectFile.Location = new System.Drawing.Point(358, 34);
			this.btnSelectFile.Name = "btnSelectFile";
			this.btnSelectFile.Size = new System.Drawing.Size(26, 23);
			this.btnSelectFile.TabIndex = 11;
			this.btnSelectFile.Text = "...";
			this.btnSelectFile.UseVisualStyleBackColor = true;
			this.btnSelectFile.Click += new System.EventHandler(this.OnbtnSelectFileClick);
			// txtPathName
			this.txtPathName.Location = new System.Drawing.Point(24, 37);
			this.txtPathName.Name = "txtPathName";
			this.txtPathName.Size = new System.Drawing.Size(331, 20);
			this.txtPathName.TabIndex = 10;
			this.txtPathName.TextChanged += new System.EventHandler(this.OnPathNameTextChanged);
			// lblLocation
			this.lblLocation.AutoSize = true;
			this.lblLocation.Location = new System.Drawing.Point(24, 19);
			this.lblLocation.Name = "lblLocation";
			this.lblLocation.Size = new System.Drawing.Size(0, 13);
			this.lblLocation.TabIndex = 9;
			// cmbAvailablePlatforms
			this.cmbAvailablePlatforms.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbAvailablePlatforms.Enabled = false;
			this.cmbAvailablePlatforms.FormattingEnabled = true;
			this.cmbAvailablePlatforms.Location = new System.Drawing.Point(24, 85);
			this.cmbAvailablePlatforms.Name = "cmbAvailablePlatforms";
			this.cmbAvailablePlatforms.Size = new System.Drawing.Size(360, 21);
			this.cmbAvailablePlatforms.TabIndex = 12;
			// SDFFileSelectionDialog
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(409, 178);
			this.Controls.Add(this.cmbAvailablePlatforms);
			this.Controls.Add(this.lblSelectPlatform);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnSelectFile);
			this.Controls.Add(this.txtPathName);
			this.Controls.Add(this.lblLocation);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SDFFileSelectionDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#endregion

		#region Public Properties

		/// <summary>
		/// Get the selected platform.
		/// </summary>
		public string Platform
		{
			get
			{
				// SetPlatform always adds NoBoard and selects index 0, so SelectedItem is not null
				// once the constructor has run.
				return cmbAvailablePlatforms.SelectedItem.ToString();
			}
		}

		/// <summary>
		/// This Property returns the selected SDF file path
		/// </summary>
		public string SelectedFilePath
		{
			get
			{
				return txtPathName.Text;
			}
		}

		/// <summary>
		/// Get the selected File Type
		/// </summary>
		public FileType SelectedFileType
		{
			get
			{
				// An empty path throws ArgumentNullException; a missing or unreadable file
				// surfaces as the StreamReader's own exception.
				FileType type = FileType.SDF;
				if (!string.IsNullOrEmpty(txtPathName.Text))
				{
					using (StreamReader reader = new StreamReader(txtPathName.Text))
					{
						// Only the first line is inspected: any '<' on it marks the file as XML,
						// otherwise, or for an empty file, it is treated as SDF.
						string firstLine = reader.ReadLine();
						if (firstLine != null && firstLine.Contains("<"))
							type = FileType.XML;
						reader.Close();
					}
				}
				else
					throw new ArgumentNullException();

				return type;
			}
		}

		#endregion

		#region Constructor

		public SDFFileSelectionDialog(string[] registeredPlatforms, Action action)
		{
			InitializeComponent();
			m_RegisteredPlatforms = registeredPlatforms;
			m_CurrentAction = action;
			// This is a static property, so the setting applies to every control in the process,
			// not only this dialog.
			Control.CheckForIllegalCrossThreadCalls = false;
			// Init and SetPlatform read m_CurrentAction and m_RegisteredPlatforms, so both fields
			// are assigned first.
			Init();
			SetPlatform();
		}

		#endregion

		#region Event Handling

		private void OnbtnSelectFileClick (object sender, EventArgs e)
		{
			ShowOpenFileDialog();
		}

		private void OnbtnCancelClick (object sender, EventArgs e)
		{
			Close();
			DialogResult = DialogResult.Cancel;
		}

		private void OnbtnOKClick (object sender, EventArgs e)
		{
			// ValidateForm shows its own error messages; an exception from the SDF lookup is
			// turned into an error box here and never leaves the handler.
			if (ValidateForm())
			{
				try
				{
					// The dialog closes only when IsConfigurationFileAvailable is true; otherwise
					// it stays open for another attempt.
					if (IsConfigurationFileAvailable)
					{
						DialogResult = DialogResult.OK;
						Close();
					}
					else
					{
						m_SDFInformation = null;
						BusNavigatorErrorHandlerCD.Show(Convert.ToInt32(ControlDeskErrorID.NoConfigurationFileFound),
										Severity.dsErrorLevelError,
										DialogFormat.dsOK,
										new string[] { SelectedFilePath });
					}
				}
				catch (SDFExceptionSDFNotFound ex)
				{
					m_SDFInformation = null;
					BusNavigatorErrorHandlerCD.Show(Convert.ToInt32(ControlDeskErrorID.SDFNotFound),
										Severity.dsErrorLevelError,
										DialogFormat.dsOK,
										new string[] { ex.Message });
				}
				catch
				{
					m_SDFInformation = null;
					BusNavigatorErrorHandlerCD.Show(Convert.ToInt32(ControlDeskErrorID.LOAD_CONFIGURATION_NOT),
										Severity.dsErrorLevelError,
										DialogFormat.dsOK,
										new string[] { SelectedFilePath });
				}
			}
		}

		private bool IsConfigurationFileAvailable 
		{
			get
			{
				// On the first call for a selection this finds and loads the SDF file. In Open
				// mode a successful load returns true without checking processors, while Create
				// mode falls through to the processor check below.
				if (m_SDFInformation == null)
				{
					string sdfFilePath = GetSDFFilePath(m_CurrentAction);

					// A missing SDF path raises SDFExceptionSDFNotFound, which OnbtnOKClick
					// reports. This includes the empty string GetSDFFilePath returns when the
					// selected file does not exist.
					if (File.Exists(sdfFilePath))
					{
						m_SDFInformation = new SDFInformation(sdfFilePath);
						if (Action.Open == m_CurrentAction)
							return true;
					}
					else
						throw new SDFExceptionSDFNotFound(sdfFilePath);
				}

				bool isConfigurationFilePresent = false;
				int processorCountWithoutConfigurationFile = 0;
				if(m_SDFInformation != null)
				{
					// Counts the processors whose ConfigurationFileName collection is empty.
					foreach (ProcessorInfo info in m_SDFInformation.ProcessorInformation)
					{
						if (info.ConfigurationFileName.Count == 0)
							processorCountWithoutConfigurationFile++;
					}
					// A single-processor system requires every processor to have a configuration
					// file; other types need at least one. For example, with 3 processors and 1
					// missing, a single-processor system fails and the others pass.
					if (SystemType.SingleProcessorSystem == m_SDFInformation.SystemType)
					{
						isConfigurationFilePresent = (processorCountWithoutConfigurationFile == 0);
					}
					else
					{
						// With no processors the count equals the length (0 == 0), so this case
						// also reports that no configuration file is present.
						if (m_SDFInformation.ProcessorInformation.Length == processorCountWithoutConfigurationFile)
							isConfigurationFilePresent = false;
						else
							isConfigurationFilePresent = true;
					}
				}

				return isConfigurationFilePresent;
			}
		}

		public SDFInformation SDFInfo
		{
			get
			{
				return m_SDFInformation;
			}
		}

		/// <summary>
		/// Returns the selected path itself in Create mode and the SDF path recorded in the
		/// configuration in Open mode; it returns an empty string when the selected file does not
		/// exist.
		/// </summary>
		private string GetSDFFilePath(Action action)
		{
			string sdfFile = string.Empty;
			string configuration = string.Empty;
			string selectedFile = SelectedFilePath;

			if (File.Exists(SelectedFilePath))
			{
				if (action == Action.Open)
				{
					StreamReader reader = new StreamReader(selectedFile);
					configuration = reader.ReadToEnd();
					reader.Close();

					// The configuration XML is cut from the last SDFInformation tag up to the
					// closing torneTec tag and wrapped in SDFData so that the DataSet can read it.
					// If either tag is missing, LastIndexOf returns -1 and Substring throws.
					int start = configuration.LastIndexOf(SDFInformationStartTag);
					int end = configuration.LastIndexOf(TornetecEnd);

					string sdfXml = SDFDataStartTag + configuration.Substring(start, end - start) + SDFDataEndTag;

					SDFData sdfData = new SDFData();

					sdfData.EnforceConstraints = false;
					sdfData.ReadXml(new StringReader(sdfXml));
					// Only the first SDFInformation row is used; EnforceConstraints is off so the
					// cut-out XML loads without its constraints being checked.
					sdfFile = (sdfData.SDFInformation.Rows[0] as SDFData.SDFInformationRow).File;

					if (!string.IsNullOrEmpty(sdfFile))
					{
						// When the recorded absolute path no longer exists, the path is rebuilt
						// from FileRelativePath, relative to the configuration file's folder.
						if (!File.Exists(sdfFile))
						{
							string oldFileElement = "<File>" + sdfFile + "</File>";
							sdfFile = GetRelativeFilePath(selectedFile, (sdfData.SDFInformation.Rows[0] as SDFData.SDFInformationRow).FileRelativePath);
							configuration = configuration.Replace(oldFileElement, "<File>" + sdfFile + "</File>");
						}
					}
				}
				else
					sdfFile = selectedFile;
			}
			return sdfFile;
		}

		/// <summary>
		/// Resolves relativePath against the folder of configurationFilePath, e.g. C:\cfg\a.xml
		/// with ..\sdf\b.sdf gives C:\sdf\b.sdf; a rooted relativePath is returned unchanged.
		/// </summary>
		private string GetRelativeFilePath(string configurationFilePath, string relativePath)
		{
			string sdfFile = string.Empty;

			try
			{
				int start = configurationFilePath.LastIndexOf(".");
				string fileType = configurationFilePath.Substring(start + 1);
				// Only .cancfg and .xml configuration files, in any letter case, are resolved; any
				// other extension, or any exception below, yields an empty string.
				if (fileType.ToUpper() == "CANCFG" || fileType.ToUpper() == "XML")
				{
					start = configurationFilePath.LastIndexOf(@"\");
					// Keeps the trailing backslash so the relative part can be appended directly.
					string configurationFolder = configurationFilePath.Substring(0, start + 1);

					if (!Path.IsPathRooted(relativePath))//Checks whether the configuration file is a relative file
					{
						sdfFile = configurationFolder + relativePath;
						sdfFile = Path.GetFullPath(sdfFile);
					}
					else
						sdfFile = relativePath;
				}
			}
			catch
			{
			}

			return sdfFile;
		}

		private void OnbtnHelpClick (object sender, EventArgs e)
		{
			if(Action.Create == m_CurrentAction)
				BusNavigatorErrorHandlerCD.ShowHelp(Handle.ToInt32(), Convert.ToInt32(ControlDeskHelpId.CreateSDFFileSelDialog));
			else
				BusNavigatorErrorHandlerCD.ShowHelp(Handle.ToInt32(), Convert.ToInt32(ControlDeskHelpId.OpenSDFFileSelDialog));

		}

		private void OnPathNameTextChanged(object sender,EventArgs e)
		{
			// The platform list is enabled once the typed path names an existing file; it is not
			// disabled again if the path later becomes invalid.
			if (File.Exists(this.txtPathName.Text))
			{
				cmbAvailablePlatforms.Enabled = true;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Checks run in order: empty path, missing file, wrong extension. The formValidated guard
		/// shows only the first failure, so an empty path yields one message rather than three.
		/// </summary>
		private bool ValidateForm()
		{
			bool formValidated = true;
			string[] formattingStrings = { txtPathName.Text };
			

			if (string.IsNullOrEmpty(txtPathName.Text))
			{
				if(formValidated)
				{
					BusNavigatorErrorHandlerCD.Show(Convert.ToInt32(ControlDeskErrorID.EmptyPath), 
													Severity.dsErrorLevelError, 
													DialogFormat.dsOK, 
													formattingStrings);
					formValidated = false;					
				}
			}
			if (!File.Exists(txtPathName.Text))
			{
				if(formValidated)
				{
					BusNavigatorErrorHandlerCD.Show(Convert.ToInt32(ControlDeskErrorID.NoSDFFile), 
													Severity.dsErrorLevelError, 
													DialogFormat.dsOK, 
													formattingStrings);
					formValidated = false;					
				}
			}
			if (!IsValidFileExtension())
			{
				if(formValidated)
				{
					string fileType = string.Empty;
					if (Action.Create == m_CurrentAction)
						fileType=FileType.SDF.ToString();
					else if (m_CurrentAction == Action.Open)
						fileType=FileType.XML.ToString();
					string[] extensionParameters = {txtPathName.Text, fileType};
					BusNavigatorErrorHandlerCD.Show(Convert.ToInt32(ControlDeskErrorID.InvalidFileExtension),
													Severity.dsErrorLevelError,
													DialogFormat.dsOK,
													extensionParameters);
					formValidated = false;					
				}
			}

			return formValidated;
		}

		private bool IsValidFileExtension()
		{
			bool isValidExtension = true;
			int start = txtPathName.Text.LastIndexOf(".");
			string fileType = "";

			// A dot at index 0, or no dot at all, leaves fileType empty, which never matches. For
			// example, "a.Sdf" gives "Sdf", which Create accepts because the comparison ignores
			// case.
			if(start >0 && start < txtPathName.Text.Length)
				fileType = txtPathName.Text.Substring(start+1);

			if (Action.Create == m_CurrentAction)
			{
				if (string.Compare(fileType, FileType.SDF.ToString(), true) != 0)
					isValidExtension = false;
			}
			else if (m_CurrentAction == Action.Open)
			{
				if (string.Compare(fileType, FileType.XML.ToString(), true) != 0)
					isValidExtension = false;
			}
			return isValidExtension;
		}
		
		private void ShowOpenFileDialog()
		{
			FileDialog dlgOpenFile = new OpenFileDialog();

			if (Action.Create == m_CurrentAction)
				dlgOpenFile.Filter = m_SDFFilterText;
			else
				dlgOpenFile.Filter = m_XMLFilterText;

			//Show the Open File dialog and get the user input
			DialogResult dlgResults = dlgOpenFile.ShowDialog();

			//Proceed, if ok button is clicked
			if (DialogResult.OK == dlgResults)
			{
				// Setting Text also raises TextChanged; the combo box is enabled here as well.
				txtPathName.Text = dlgOpenFile.FileName;
				cmbAvailablePlatforms.Enabled = true;
			}
		}

		private void SetPlatform()
		{
			// NoBoard is added first so it sits at index 0 and becomes the default selection;
			// registered platforms already in the list are skipped.
			AddNoBoard();
			if ((m_RegisteredPlatforms != null) && (m_RegisteredPlatforms.Length > 0))
			{
				foreach (string platform in m_RegisteredPlatforms)
				{
					if (!cmbAvailablePlatforms.Items.Contains(platform))
						cmbAvailablePlatforms.Items.Add(platform);
				}
			}
			cmbAvailablePlatforms.SelectedIndex = 0;
		}

		private void AddNoBoard()
		{
			if (!cmbAvailablePlatforms.Items.Contains(m_NoBoardText))
				cmbAvailablePlatforms.Items.Add(m_NoBoardText);
		}

		private void Init()
		{
			if (Action.Create == m_CurrentAction)
			{
				Text = m_CreateConfigurationTitle;
				lblLocation.Text = m_CreateLocationLabelText;
			}
			else
			{
				Text = m_OpenConfigurationTitle;
				lblLocation.Text = m_OpenLocationLabelText;
			}
		}

		#endregion
	}
}
