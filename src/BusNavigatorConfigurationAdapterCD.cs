/*
 * Connects a bus configuration document and its navigator control to a hosting application. The
 * host drives it through the IControlDeskBusConfigurationAdapter, Events, Notifications and
 * GUIEvents members, and the document calls back through the IBn events and IBnErrorHandler
 * members this class also implements. A load comes from the SDF dialog, an experiment file or a
 * replacement SDF and ends in LoadConfiguration. That method resolves the SDF and validates the
 * XML against a schema read beside the assembly. Only then does it swap the new document in and
 * wire it to lazily created value access, layout generator, script engine and navigator control.
 * Monitoring views and loggers are kept in dictionaries keyed by provider and window handle, while
 * replays sit in a list mirrored by the script engine. m_SaveSDFInformation.Platform, the stored
 * platform name, decides online state, replay support and sampling rate, and monitoring and
 * animation transitions are posted as registered window messages.
 */
using torneTec.BusNavigator;
using torneTec.BusNavigator.Automation;
using torneTec.BusNavigator.Automation.Internal;
using torneTec.BusNavigator.BusConfigurationDocument;
using torneTec.BusNavigator.BusConfigurationManager;
using torneTec.BusNavigator.BusMonitoringControl;
using torneTec.BusNavigator.BusNavigatorScriptEngine;
using torneTec.BusNavigator.Internal;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace ControlDesk.BusNavigatorInterfacesCD
{
   /// <summary>
   /// This class provides platform and IDE specific implementations to Bus Navigator.
   /// This implements the IControlDeskBusConfigurationAdapter interface.
   /// </summary>
   /// <seealso cref="IControlDeskBusConfigurationAdapter"/>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IControlDeskBusConfigurationAdapter))]
    public class BusNavigatorConfigurationAdapterCD : IBnBusConfigurationEvents,IControlDeskBusConfigurationAdapter,
        IBnBusConfigurationMonitoringEvents, IBnBusConfigurationLoggingEvents, IBnBusConfigurationReplayEvents,
        IControlDeskBusConfigurationAdapterEvents,IControlDeskBusConfigurationAdapterNotifications,
        IControlDeskBusConfigurationAdapterGUIEvents,IBnErrorHandler,IDisposable
    {
        #region User32 DLL Import Methods
        /// <summary>
        /// OS native method to post the messages
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool PostMessage(int hhwnd, uint msg, IntPtr wparam, IntPtr lparam);

        /// <summary>
        /// OS native method to Register the window message for broadcasting.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern uint RegisterWindowMessage(string lpString);

        /// <summary>
        /// OS native method to set the window text
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int SetWindowText(IntPtr hWnd, string text);

        /// <summary>
        /// OS native method to get the parent window handle for the Window
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        private static extern IntPtr GetParent(IntPtr hWnd);

        /// <summary>
        /// OS native method to get the foreground window handle
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int GetForegroundWindow();
        #endregion

        #region Custom Constants
        /// <summary>
        /// Separator character: GetPlatformType cuts the platform name at its first occurrence, and
        /// GetAppendedParentName joins a monitor name to its parent's name with it.
        /// </summary>
        private const string Underscore = "_";
        /// <summary>
        /// SDFInformationStartTag and TornetecEnd bound the slice that GetAssignedPlatform and
        /// GetSDFFilePath cut out of a saved configuration, taking the last occurrence of each.
        /// SDFDataStartTag and SDFDataEndTag wrap that slice into one root element so the SDFData
        /// reader can parse it.
        /// </summary>
        private const string TornetecEnd = "</torneTec>";
        private const string SDFDataEndTag = "</SDFData>";
        private const string SDFInformationStartTag = "<SDFInformation>";
        private const string SDFDataStartTag = "<SDFData>";
        /// <summary>
        /// Platform name meaning no board is assigned. It is compared ignoring case. After a load
        /// it keeps the document offline (IsOnline false) and m_IsApplicationRunning false. It is
        /// also the fallback when an experiment's platform is not registered or the hardware
        /// becomes inaccessible.
        /// </summary>
        private const string NoBoardText = "NoBoard";
        /// <summary>
        /// Board name that SetCurrentBoard stores as NoBoardText and that RemoveSimulinkBoardName
        /// removes from the platforms offered in the SDF dialog.
        /// </summary>
        private const string SimulinkBoard = "SIMULINK";
        #endregion

        #region Platform Constants
        /// <summary>
        /// Platform names for which OnUpdateStartReplay enables replay, all compared ignoring case.
        /// STR_DS1006 is matched as a prefix, so any platform starting with it qualifies, while the
        /// others must match exactly.
        /// </summary>
        private const string STR_DS1005 = "ds1005";
        private const string STR_DS1006 = "ds1006";
        private const string STR_DS1401 = "ds1401";
        private const string STR_MULTIPROCESSOR = "multiprocessor";
        private const string STR_DS1006MC = "ds1006mc";
        #endregion
        
        #region Broadcast Constants
        /// <summary>
        /// Target handle passed to PostMessage in BroadcastThisMessage instead of a real window
        /// handle.
        /// </summary>
        private const int HWND_BROADCAST = 0xffff;        
        #endregion

        #region Registry path constants
        /// <summary>
        /// Registry path handed to every successfully loaded document as its
        /// GlobalMonitorRegistryPath.
        /// </summary>
        private const string GlobalMonitorRegistryPath = @"SOFTWARE\torneTec\ControlDesk\GlobalSettings\";
        #endregion

        #region UI Components

        /// <summary>
        /// The Main bus navigator user control
        /// </summary>
        private IBnBusNavigatorControl m_busNavigatorControl = new torneTec.BusNavigator.BusNavigatorControl.BusNavigatorControl();

        #endregion

        #region Members

       /// <summary>
       /// This is current SDF file path.
       /// </summary>
        private string m_sdfFilePath = string.Empty;

        /// <summary>
        /// Current Mode of the WB at the time of animation.
        /// </summary>
        private WBMode m_WBMode;
        
        /// <summary>
        /// Current BusNavigator document
        /// </summary>
        private IBnBusConfigurationBase m_busConfigurationManager;
                
        /// <summary>
        /// reference to BusNavigatorValue Access component
        /// </summary>
        private IBnValueAccess m_BusNavigatorValueAccessCD;
        
        /// <summary>
        /// reference to Contextual menu provider component
        /// </summary>
        private IBnContextMenuProvider m_cdContextMenuProvider;

        /// <summary>
        /// reference to BusNavigator Layout generator component
        /// </summary>
        private IBnLayoutGenerator m_LayoutGenerator;
        
        /// <summary>
        /// reference to BusNavigator Monitoring daq component
        /// </summary>
        private IBnDAQMonitoring m_BusNavigatorMonitoringDaqCD;

        /// <summary>
        /// reference to BusNavigator module
        /// </summary>
        private IBnBusNavigatorScriptEngine m_BusNavigatorScriptEngine;

        /// <summary>
        /// Settings for the script engine
        /// </summary>
        private IBnBusNavigatorScriptEngineSettings m_BusNavigatorScriptEngineSettings;
        #endregion

        #region Platform Component References
        
        /// <summary>
        /// Swamp application Pointer
        /// </summary>
        private object m_swampApplicationPtr;
        
        /// <summary>
        /// Current connection in controldesk.
        /// </summary>
        private Connection m_CurrentConnection;

        /// <summary>
        /// Reference to the BusNavigator ControlDesk component.
        /// </summary>
        private IControlDeskBusComponent m_ControlDeskBusComponent;

        /// <summary>
        /// Reference to the ControlDesk Error Module.
        /// </summary>
        private IControlDeskErrorModule m_ErrorModuleSupporter;

        #endregion

        #region Others

        /// <summary>
        /// Indicates whether the application is running or not
        /// </summary>
        private bool m_IsApplicationRunning;

        /// <summary>
        /// This gives information about the current SDF file.
        /// </summary>
        private SDFInformation m_sdfFileInfo;

        /// <summary>
        /// Indicates whether bus configuration is loaded or not
        /// </summary>
        private bool m_BusConfigurationLoaded;

        /// <summary>
        /// Is CAN Monitoring supported by the loaded experiment
        /// </summary>
        private bool m_IsCANMonitoringSupported;
        
        /// <summary>
        /// Is LIN Monitoring supported by the loaded experiment
        /// </summary>
        private bool m_IsLINMonitoringSupported;

        /// <summary>
        /// Is replay currently running
        /// </summary>
        private bool m_IsReplayRunning;
        #endregion

        #region Dictionaries
        
        /// <summary>
        /// Monitoring clients mapping with UI Clients
        /// </summary>
        private Dictionary<IBnMonitoringConfigurationProvider, IBnBusMonitoringControl> m_MonitorProviderVsMonitorView = new Dictionary<IBnMonitoringConfigurationProvider, IBnBusMonitoringControl>();

        /// <summary>
        /// For mapping monitoring view window container handle with the monitor.
        /// </summary>
        private Hashtable m_MonitorViewContainerVsMonitorProviderMapList = new Hashtable();

        /// <summary>
        /// Monitoring clients mapping with Logging Clients
        /// </summary>
        private Dictionary<IBnMonitoringConfigurationProvider, IBnBusMonitoringControl> m_LoggerProviderVsClientMapList = new Dictionary<IBnMonitoringConfigurationProvider, IBnBusMonitoringControl>();
        
        #endregion

        #region Custom variables
        
        /// <summary>
        /// Save File Name
        /// </summary>
        private string m_SaveFileName = string.Empty;
        
        /// <summary>
        /// For mapping the window handle with the monitoring view name.
        /// </summary>
        private Dictionary<int, string> m_MonitorViewNameVsWindowHandle = new Dictionary<int, string>();
        
        #endregion 

        #region Custom variables        
        /// <summary>
        /// XML schema used to validate the configuration
        /// </summary>
        private string m_ConfigurationXMLSchema = string.Empty;

        /// <summary>
        /// SDF information saved with the configuration
        /// </summary>
        private IbnSDFInformationInternal m_SaveSDFInformation = new SDFPersistInfo();
       
        /// <summary>
        /// list of replays.
        /// </summary>
        private List<IBnReplay> m_RegisteredReplayList = new List<IBnReplay>();
        
        #endregion

        #region Message strings 
        /// <summary>
        /// These six texts are also the names registered with RegisterWindowMessage in
        /// BroadcastThisMessage, so a receiver must register the identical string to recognise the
        /// message. BroadcastThisMessage compares the text it is given against them by value to
        /// choose which m_msg field stores the id.
        /// </summary>
        private string m_strCANMonitoringStarted = "CAN Monitoring started";
        private string m_strCANMonitoringStopped = "CAN Monitoring stopped";
        private string m_strLINMonitoringStarted = "LIN Monitoring started";
        private string m_strLINMonitoringStopped = "LIN Monitoring stopped";
        private string m_strAnimationStarted = "Animation started";
        private string m_strAnimationStopped = "Animation stopped";
        /// <summary>
        /// Each holds the id registered for the matching text. BroadcastThisMessage fills it on
        /// every broadcast, and it stays zero until that text is first broadcast.
        /// </summary>
        private uint m_msgCANMonitoringStarted;
        private uint m_msgCANMonitoringStopped;
        private uint m_msgLINMonitoringStarted;
        private uint m_msgLINMonitoringStopped;
        private uint m_msgAnimationStarted;
        private uint m_msgAnimationStopped;
        #endregion
             
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public BusNavigatorConfigurationAdapterCD()
        {
            // Enables visual styles for Windows Forms in the process. The navigator control is
            // created by its field initialiser, which runs before this body.
            Application.EnableVisualStyles();
        }
        #endregion

        #region IControlDeskBusConfigurationAdapter methods

        /// <summary>
        /// Closes the Bus Configuration
        /// </summary>
        /// <returns>Operation result</returns>
        bool IControlDeskBusConfigurationAdapter.CloseBusConfiguration()
        {
            // Returns false when the user cancels the save prompt, when the save after Yes fails
            // or is cancelled, or when closing throws. With nothing loaded, both
            // SaveExistingConfiguration and CloseConfiguration report true, so the result is true.
            bool result = false;
            try
            {
                // A modified document is offered for saving first, and the configuration is torn
                // down only when that prompt lets the close continue.
                if (SaveExistingConfiguration())
                {
                    result = CloseConfiguration();
                }
            }
            catch (SystemException ex)
            {
                // Only SystemException and its subclasses are caught here; other exception types
                // reach the host.
                Trace.WriteLine(@"Error......" + ex.Message + Environment.NewLine + ex.StackTrace);

            }
            return result;
        }

        /// <summary>
        /// Closes the Bus Configuration via Automation
        /// </summary>
        /// <returns>Operation result</returns>
        bool IControlDeskBusConfigurationAdapter.CloseBusConfigurationAutomation()
        {
            // Skips the save prompt entirely, so an automation caller discards any unsaved
            // changes.
            bool result = false;
            try
            {
                result = CloseConfiguration();
            }
            catch (SystemException ex)
            {
                Trace.WriteLine(@"Error......" + ex.Message + Environment.NewLine + ex.StackTrace);

            }
            return result;
        }

        /// <summary>
        /// Closes the configuration
        /// </summary>
        /// <returns></returns>
        private bool CloseConfiguration()
        {
            // Returns true when nothing is loaded. Otherwise it clears both file names, removes
            // the document from the navigator control, closes it, releases components through
            // CleanUp, resets the loaded, running, replay and schema state, and logs the closed
            // SDF path.
            bool result = true;
            if (m_busConfigurationManager != null)
            {
                // The SDF path is copied first because m_sdfFilePath is cleared right away, but
                // the log entry at the end must still name the closed SDF.
                string sdfPath = m_sdfFilePath;
                try
                {
                    m_sdfFilePath = string.Empty;
                    m_SaveFileName = string.Empty;
                    m_busNavigatorControl.RemoveBusConfiguration(m_busConfigurationManager as IBnBusConfiguration);
                    m_busConfigurationManager.CloseBusConfiguration();
                    // CleanUp runs while m_BusConfigurationLoaded is still set, because only then
                    // does it notify and release the value access component. The flag is cleared
                    // two lines later.
                    this.CleanUp();
                    this.UpdateApplicationRunningStatus(false);
                    m_BusConfigurationLoaded = false;
                    m_IsReplayRunning = false;
                    // An empty cache makes the next read of ConfigurationXMLSchema load the schema
                    // file from disk again.
                    m_ConfigurationXMLSchema = string.Empty;
                    string[] strParam = { sdfPath };
                    BusNavigatorErrorHandlerCD.AddToLogFile(Convert.ToInt32(ControlDeskErrorID.CLOSE_CONFIGURATION), Severity.dsErrorLevelError, strParam);

                    // The reference is cleared only after every step above succeeded. If a step
                    // throws, the catch returns false and m_busConfigurationManager still refers
                    // to the document.
                    m_busConfigurationManager = null;
                }
                catch
                {
                    result = false;
                }
            }
            return result;
        }
        /// <summary>
        /// Clean the resource on close configuration
        /// </summary>
        private void CleanUp()
        {
            // The script engine and layout generator are disposed and dropped on every close. The
            // next read of BusNavigatorScriptEngine or LayoutGenerator then builds fresh instances
            // bound to the current application pointer and value access.
            if (m_BusNavigatorScriptEngine != null)
            {
                (m_BusNavigatorScriptEngine as IDisposable).Dispose();
                m_BusNavigatorScriptEngine = null;
            }
            if (m_LayoutGenerator != null)
            {
                (m_LayoutGenerator as IDisposable).Dispose();
                m_LayoutGenerator = null;
            }
            // Value access is told the application stopped and is then released, but only when a
            // configuration was loaded. Otherwise the lazily created instance survives for the
            // next load.
            if (m_BusConfigurationLoaded)
            {
                if (m_BusNavigatorValueAccessCD != null)
                {
                    (m_BusNavigatorValueAccessCD as IControlDeskPlatformInfo).OnRTApplStopped(m_SaveSDFInformation.Platform);
                    // Disposed only when the instance implements IDisposable; either way the
                    // reference is dropped so the property recreates it on demand.
                    if (m_BusNavigatorValueAccessCD is IDisposable)
                    {
                        (m_BusNavigatorValueAccessCD as IDisposable).Dispose();
                    }
                    m_BusNavigatorValueAccessCD = null;
                }
            }
            // The DAQ component is dropped without disposing. IsDAQInitialized creates and
            // initialises a new one the next time it is read.
            if (m_BusNavigatorMonitoringDaqCD != null) 
            {
                m_BusNavigatorMonitoringDaqCD = null;
            }
        }

        /// <summary>
        /// Creates the new bus configuration
        /// </summary>
        /// <returns>Operation result</returns>
        bool IControlDeskBusConfigurationAdapter.CreateBusConfiguration()
        {
            // Create mode builds the configuration XML from an SDF chosen in the dialog instead of
            // reading a saved XML file, and the result starts out marked as modified.
            return LoadConfiguration(Action.Create);
        }

        /// <summary>
        /// Loads the configuration
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        private bool LoadConfiguration(Action action)
        {
            // Loading is refused in animation mode with an error dialog, before any save prompt or
            // file dialog appears.
            bool status = false;
            if (m_WBMode == WBMode.wbModeAnimation)
            {
                BusNavigatorErrorHandlerCD.ShowError(Convert.ToInt32(ControlDeskErrorID.LOAD_CONFIGURATION_REPLAY_MODE), DialogFormat.dsOK);
                return false;
            }

            // If the user cancels the save prompt, the load stops here with false and the current
            // configuration stays untouched.
            if (SaveExistingConfiguration())
            {
                // An empty path means the dialog was cancelled. On OK the dialog has also set
                // m_sdfFileInfo and the platform that the load then uses.
                string path = ShowSDFFileDialog(action);

                if (path.Length > 0)
                {      
                    status = LoadConfiguration(action, path);
                    // A file that fails to load leaves a current configuration loaded.
                    m_BusConfigurationLoaded = status || m_BusConfigurationLoaded;
                }
            }
            return status;
        }

        /// <summary>
        /// Gives the host the window handle of the navigator control to embed it, and always
        /// reports success.
        /// </summary>
        bool IControlDeskBusConfigurationAdapter.CreateNavigatorControl(out int ControlHandle)
        {
            ControlHandle = m_busNavigatorControl.GetWindowHandle();

            return true;
        }

        ///<copydoc cref="IControlDeskBusConfigurationAdapter.SetComponentReference(IControlDeskBusComponent, IControlDeskErrorModule)"/>
        void IControlDeskBusConfigurationAdapter.SetComponentReference(IControlDeskBusComponent ComponentReference, IControlDeskErrorModule ErrorModule)
        {
            // Also installs this adapter as BusNavigatorErrorHandlerCD.Errorhandler. Until this
            // runs, m_ErrorModuleSupporter is null, so CommitMessage shows nothing and returns
            // resultNone, and OpenHelp has no error module to call.
            m_ControlDeskBusComponent = ComponentReference;
            m_ErrorModuleSupporter = ErrorModule;
            BusNavigatorErrorHandlerCD.Errorhandler = this;
        }

        /// <summary>
        /// Saves the bus configuration as
        /// </summary>
        /// <returns>Operation result</returns>
        bool IControlDeskBusConfigurationAdapter.SaveBusConfigurationAs()
        {
            // SaveAs always opens the file dialog. Only an Error result is logged, a cancelled
            // dialog passes silently, and the host receives true in every case.
            SaveResult saveResult = SaveConfiguration(SaveType.SaveAs);
            if (SaveResult.Error == saveResult)
            {
                string[] strFileParam = { m_sdfFilePath };
                BusNavigatorErrorHandlerCD.AddToLogFile(Convert.ToInt32(ControlDeskErrorID.SAVE_CONFIGURATION_ERROR), Severity.dsErrorLevelError, strFileParam);
            }
            return true;
        }

        /// <summary>
        /// Open the bus configuration (launch the file selection dialog)
        /// </summary>
        /// <returns>Operation result</returns>
        bool IControlDeskBusConfigurationAdapter.OpenBusConfiguration()
        {
            // Open mode reads a saved XML configuration and finds its SDF through the
            // SDFInformation block stored in it.
            return LoadConfiguration(Action.Open);
        }

        /// <summary>
        /// Re-loads the bus configuration
        /// </summary>
        /// <returns>Operation result</returns>
        bool IControlDeskBusConfigurationAdapter.ReloadBusConfiguration()
        {
            // Reload keeps the current document object and feeds it freshly built XML from the
            // same SDF. It returns false when nothing is loaded, when the schema file is missing,
            // or when validation or the update fails.
            bool status = false;

            //abort if there is no configuration
            if (m_busConfigurationManager != null)
            {
                // A vanished SDF is reported in a dialog, logged, and followed by a close with the
                // save prompt. status becomes true here even though nothing was reloaded.
                if (!File.Exists(m_sdfFilePath))
                {
                    BusNavigatorErrorHandlerCD.Show(Convert.ToInt32(ControlDeskErrorID.SDF_MISSING_ERROR), Severity.dsErrorLevelError, DialogFormat.dsOK, new string[] { m_sdfFilePath });
                    string[] strFileParam = { m_sdfFilePath };
                    BusNavigatorErrorHandlerCD.AddToLogFile(Convert.ToInt32(ControlDeskErrorID.SDF_MISSING_ERROR),
                                            Severity.dsErrorLevelError, strFileParam);
                    (this as IControlDeskBusConfigurationAdapter).CloseBusConfiguration();
                    status = true;
                }
                else
                {                    
                    // Clearing the cache forces ConfigurationXMLSchema to read the schema file
                    // again, so a schema changed on disk takes effect on reload; an empty result
                    // means the file is absent.
                    m_ConfigurationXMLSchema = string.Empty;
                    if (string.Empty == ConfigurationXMLSchema)
                    {
                        BusNavigatorErrorHandlerCD.ShowError(Convert.ToInt32(ControlDeskErrorID.SCHEMA_FILE_NOT_FOUND), DialogFormat.dsOK);
                    }
                    else
                    {
                        m_busConfigurationManager.SetBusConfigurationValidation(ConfigurationXMLSchema);
                        // BuildXML parses the SDF again with the stored platform. The XML is
                        // validated first and only then applied to the existing document, so
                        // invalid XML leaves the document as it was.
                        string xmlFile = this.BuildXML(m_sdfFilePath);
                        if (m_busConfigurationManager.IsValidBusConfiguration(xmlFile) && m_busConfigurationManager.UpdateBusConfiguration(xmlFile))
                        {
                            // Online state, monitoring support and layout macros depend on the
                            // configuration contents, so all three are derived again after a
                            // successful update.
                            m_busConfigurationManager.IsOnline = m_IsApplicationRunning;
                            this.EvaluateMonitorSupport();
                            UpdateLayoutMacros();
                            status = true;
                        }
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Replaces the current sdf file, use case is restart.
        /// </summary>
        /// <returns>Operation result</returns>
        bool IControlDeskBusConfigurationAdapter.ReplaceBusConfiguration(string NewSDFFilePath)
        {
            // Swaps in another SDF. The path is made absolute and stored, the user may save the
            // old document, the SDF is parsed, and it is loaded in Create mode without loading the
            // model onto hardware. A missing file returns false.
            bool result = false;
            // GetFullPath resolves a relative path against the process's current directory. An
            // invalid path throws out of this method, since nothing here catches it.
            string sdfPath = Path.GetFullPath(NewSDFFilePath);
            if (File.Exists(sdfPath))
            {
                (this as IControlDeskBusConfigurationAdapter).SDFFilePath = sdfPath;
                // The prompt used here cannot stop the replacement: every answer, Cancel included,
                // lets it continue.
                if (SaveExistingConfigurationBeforeReplaceSDF())
                {
                    // m_sdfFileInfo must hold the new SDF before AnyRTIXXXDocumentFound runs,
                    // because that method inspects only this field.
                    m_sdfFileInfo = new SDFInformation(sdfPath);
                    if (this.AnyRTIXXXDocumentFound())
                    {
                        // With loadModelToo false, LoadSDFFile is skipped, and the load counts as
                        // successful as soon as the XML validates and the document is wired.
                        result = LoadConfiguration(Action.Create, sdfPath, false);
                    }
                    else
                    {
                        // Without any RTIXXX document the load is not attempted and the whole
                        // navigator control is disabled through SetSDFFilePresent(false).
                        BusNavigatorErrorHandlerCD.Show(Convert.ToInt32(ControlDeskErrorID.SDF_NORTXXXFILE_FOUND), Severity.dsErrorLevelError, DialogFormat.dsOK, new string[] { sdfPath });
                        (this as IControlDeskBusConfigurationAdapterEvents).SetSDFFilePresent(false);
                    }
                }
            }
            // Assigned on every path, a missing file included, so the flag reports exactly this
            // replacement's result.
            m_BusConfigurationLoaded = result;
            return m_BusConfigurationLoaded;
        }
        /// <summary>
        /// This checks whether the current SDF file contains RTIXXX documents
        /// </summary>
        /// <returns></returns>
        private bool AnyRTIXXXDocumentFound()
        {
            // counter counts processors that list no configuration file. A single-processor system
            // passes only when counter is 0. Any other system type passes when at least one
            // processor lists a file. Example: three processors listing 0, 2 and 0 files give
            // counter 2, which is not equal to 3, so a multiprocessor system passes. A null
            // m_sdfFileInfo gives false.
            bool result = false;
            int counter = 0;
            if (m_sdfFileInfo != null)
            {
                foreach (ProcessorInfo procInfo in m_sdfFileInfo.ProcessorInformation)
                {
                    if (procInfo.ConfigurationFileName.Count == 0)
                    {
                        counter++;
                    }
                }

                if (m_sdfFileInfo.SystemType == SystemType.SingleProcessorSystem)
                {
                    result = counter == 0;
                }
                else
                {
                    if (m_sdfFileInfo.ProcessorInformation.Length == counter)
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// This is to set the current SDF file in the BusNavigator
        /// </summary>
        string IControlDeskBusConfigurationAdapter.SDFFilePath
        {
            // Plain accessor: setting it loads nothing and does not reach the DAQ component, whose
            // CAN and LIN paths SetSDFPathForMonitoringDAQ syncs before a view or logger is added.
            set { m_sdfFilePath = value; }
            get { return m_sdfFilePath; }
        }

        /// <summary>
        /// This is to set the current connection in the ControlDesk
        /// </summary>
        Connection IControlDeskBusConfigurationAdapter.CurrentConnection
        {
            get { return m_CurrentConnection; }
            set
            {
                // Only a changed value is forwarded, and only to an engine that already exists,
                // since the field is read here and not the creating property. LoadConfiguration
                // passes the stored connection to an engine created later.
                if (m_CurrentConnection != value)
                {
                    m_CurrentConnection = value;
                    if (m_BusNavigatorScriptEngine != null)
                    {
                        m_BusNavigatorScriptEngine.SetConnection((int)value);
                    }
                }
            }
        }

        /// <summary>
        /// Save the existing Configuration
        /// </summary>
        /// <returns>Operation result</returns>
        bool IControlDeskBusConfigurationAdapter.SaveBusConfiguration()
        {
            // A dialog appears only when no file name is known yet. As with SaveAs, only an Error
            // result is logged and the host receives true whatever the outcome.
            SaveResult result = SaveConfiguration(SaveType.Save);
            if (SaveResult.Error == result)
            {                
                string[] strFileParam = { m_sdfFilePath };
                BusNavigatorErrorHandlerCD.AddToLogFile(Convert.ToInt32(ControlDeskErrorID.SAVE_CONFIGURATION_ERROR), Severity.dsErrorLevelError, strFileParam);
            }
            return true;
        }

        /// <summary>
        /// Save the configuration depending upon the type(Save or Save As)
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private SaveResult SaveConfiguration(SaveType type)
        {
            // Returns Error when nothing is loaded or any step throws, Cancel when the file dialog
            // is dismissed, and Success otherwise.
            SaveResult result = SaveResult.Success;
            try
            {
                if (m_busConfigurationManager != null)
                {
                    // The first save, and every SaveAs, asks for a file name. Later saves reuse
                    // m_SaveFileName, which SaveBusConfiguration sets after a successful write.
                    if (string.Empty == m_SaveFileName || type == SaveType.SaveAs)
                    {
                        SaveFileDialog saveFileDlg = new SaveFileDialog();
                        saveFileDlg.Filter = "XML Configuration file (*.xml)|*.xml";
                        if (SaveType.Save == type)
                        {
                            saveFileDlg.Title = "Save";
                        }
                        else
                        {
                            saveFileDlg.Title = "Save As";
                        }
                        if (DialogResult.OK == saveFileDlg.ShowDialog())
                        {
                            SaveBusConfiguration(saveFileDlg.FileName);
                        }
                        else
                        {                            
                            result = SaveResult.Cancel;
                        }
                    }
                    else
                    {
                        SaveBusConfiguration(m_SaveFileName);
                    }
                }
                else
                {                    
                    result = SaveResult.Error;
                }
            }
            catch (Exception ex)
            {

                Trace.WriteLine(@"Error while saving configuration XML.." + ex.Message + Environment.NewLine);
                result = SaveResult.Error;
            }
            return result;
        }

        /// <summary>
        /// This saves the current bus configuration with a new file name.
        /// </summary>
        /// <param name="fileToSave"></param>
        private void SaveBusConfiguration(string fileToSave)
        {
            if (m_busConfigurationManager != null)
            {
                // Refreshes the SDF metadata held in m_SaveSDFInformation and passes it to the
                // document, writes the document's XML, saves the layouts for that file and clears
                // the modified flag.
                FileInfo fileInfo = new FileInfo(fileToSave);
                // A read-only target is made writable so the StreamWriter below can overwrite it
                // instead of throwing.
                if (fileInfo.Exists && fileInfo.IsReadOnly)
                {
                    fileInfo.IsReadOnly = false;
                }

                // Stores the SDF location relative to the configuration file, so both can move
                // together. When the configuration is opened, GetSDFFilePath resolves this
                // relative path against the configuration's folder.
                m_SaveSDFInformation.FileRelativePath = GetFileRelativePath(fileToSave);
                // The SDF's last write time in UTC is written with the invariant culture, so the
                // stored text does not depend on the machine's regional settings.
                DateTime time = System.IO.File.GetLastWriteTimeUtc(m_sdfFilePath);
                m_SaveSDFInformation.ModiDate = time.ToString(CultureInfo.InvariantCulture);

                m_SaveSDFInformation.PlatformType = GetPlatformType();
                (m_busConfigurationManager as IBusConfigurationInternal).SDFInfo = m_SaveSDFInformation;

                string config = m_busConfigurationManager.GetBusConfiguration();

                // StreamWriter(string) creates the file or overwrites its content, using UTF-8
                // without a byte-order mark.
                using (TextWriter writer = new StreamWriter(fileToSave))
                {
                    writer.Write(config);
                    writer.Close();
                }
                (m_LayoutGenerator as IControlDeskLayoutGenerator).SaveExistingLayouts(fileToSave);
                // The name and the cleared modified flag are set only after the write and the
                // layout save succeeded; if either throws, the old name is kept for the next Save.
                m_SaveFileName = fileToSave;
                m_busConfigurationManager.Modified = false;                
            }
        }

        /// <summary>
        /// Returns the platform part of the SDF file.
        /// </summary>
        /// <returns></returns>
        private string GetPlatformType()
        {
            // Cuts the platform at its first underscore, for example "ds1006_2" gives "ds1006". A
            // name without an underscore, or one starting with it (index 0), is returned whole.
            string platformType = string.Empty;
            int index = m_SaveSDFInformation.Platform.IndexOf(Underscore[0]);
            if (index > 0)
            {
                platformType = m_SaveSDFInformation.Platform.Substring(0, index);
            }
            else
            {
                platformType = m_SaveSDFInformation.Platform;
            }
            return platformType;
        }
        /// <summary>
        ///  This will give the SDF file Path.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private string GetFileRelativePath(string fileName)
        {
            // Splits the SDF path at its last backslash into folder and file name, expresses that
            // folder relative to the configuration file's folder, and appends the SDF name.
            // Example: SDF C:\m\s\a.sdf with configuration C:\m\c\x.xml compares C:\m\c\ with
            // C:\m\s\, gets ..\s, and returns ..\s\a.sdf.
            string sdfFile = m_sdfFilePath;
            int lastIndex = sdfFile.LastIndexOf(@"\");
            string sdfFileName = sdfFile.Substring(lastIndex + 1);
            sdfFile = sdfFile.Substring(0, lastIndex + 1);

            lastIndex = fileName.LastIndexOf(@"\");
            string path = fileName.Substring(0, lastIndex + 1);
            string absolutePath = Path.Combine(path, sdfFile);

            absolutePath = GetRelativePath(path, sdfFile);

            // A backslash is inserted unless the relative folder already ends in one. For an SDF
            // beside the configuration, GetRelativePath returns "." and the result is ".\a.sdf".
            if (absolutePath[absolutePath.Length - 1] != '\\')
            {
                sdfFileName = @"\" + sdfFileName;
            }
            absolutePath += sdfFileName;
            return absolutePath;
        }

        /// <summary>
        /// To give the relative path of the SDF file
        /// </summary>
        /// <param name="mainDirPath"></param>
        /// <param name="absoluteFilePath"></param>
        /// <returns></returns>
        private string GetRelativePath(string mainDirPath, string absoluteFilePath)
        {
            // Both paths are trimmed of outer separators, split into parts and compared part by
            // part, ignoring case, to count the common prefix. With no common first part, for
            // example different drives, absoluteFilePath is returned unchanged.
            string[] firstPathParts = mainDirPath.Trim(Path.DirectorySeparatorChar)
                                .Split(Path.DirectorySeparatorChar);
            string[] secondPathParts = absoluteFilePath.Trim(Path.DirectorySeparatorChar)
                                                 .Split(Path.DirectorySeparatorChar);

            int sameCounter = 0;
            for (int i = 0; i < Math.Min(firstPathParts.Length,
                                         secondPathParts.Length); i++)
            {
                if (!firstPathParts[i].ToLower().Equals(secondPathParts[i].ToLower()))
                {
                    break;
                }
                sameCounter++;
            }
            if (sameCounter == 0)
            {
                return absoluteFilePath;
            }
            string newPath = String.Empty;
            // One ".." per part of mainDirPath beyond the common prefix, separated by backslashes.
            // For C:\a\b\ against C:\x\ the prefix is one part, giving "..\..", and the loop below
            // appends "\x" to make "..\..\x".
            for (int i = sameCounter; i < firstPathParts.Length; i++)
            {
                if (i > sameCounter)
                {
                    newPath += Path.DirectorySeparatorChar;
                }
                newPath += "..";
            }
            // When mainDirPath lies entirely within the common prefix, "." anchors the result, so
            // it still starts with a relative element before the remaining parts are appended.
            if (newPath.Length == 0)
            {
                newPath = @".";
            }

            for (int i = sameCounter; i < secondPathParts.Length; i++)
            {
                newPath += @"\";
                newPath += secondPathParts[i];
            }
            return newPath;
        }



        /// <summary>
        /// This sets swamp application Proxy
        /// </summary>
        object IControlDeskBusConfigurationAdapter.Swamp_ApplicationPtr
        {
            set
            {
                // Value access and the layout generator receive this pointer when they are first
                // created and keep it, so it must be set before either is first read. Setting it
                // is logged as initialisation.
                m_swampApplicationPtr = value;
                BusNavigatorErrorHandlerCD.AddToLogFile(Convert.ToInt32(ControlDeskErrorID.INITIALIZED), Severity.dsErrorLevelInfo);
            }
            get
            {
                return this.m_swampApplicationPtr;
            }
        }

        #endregion

        #region IControlDeskBusConfigurationAdapterEvents methods
        /// <summary>
        /// This is to get the count of the activated replay nodes. These many devices 
        /// are needed to run the experiment successfully.
        /// </summary>
        /// <returns>The count</returns>
        int IControlDeskBusConfigurationAdapter.CountActivatedReplayNodes()
        {
            // Reading BusNavigatorScriptEngine creates and initialises the engine when none
            // exists, so this query can set up replay support itself. It returns 0 without a
            // loaded configuration or on any exception, and a non-zero count also logs a warning.
            int count = 0;
            try
            {
                if (!m_BusConfigurationLoaded )
                {
                    return 0;
                }
                else
                {
                    count = BusNavigatorScriptEngine.ActiveReplayClients;
                }                
                if (count != 0)
                {
                    BusNavigatorErrorHandlerCD.AddToLogView(Convert.ToInt32(ControlDeskErrorID.INITIALIZING_REPLAY_DEVICES), Severity.dsErrorLevelWarning);
                }
            }
            catch (Exception)
            {

            }
            return count;
        }
        #endregion

        #region IBnBusConfigurationMonitoringEvents members

        /// <summary>
        /// Gets or sets the real-time monitoring options of the current bus configuration.
        /// </summary>
        IBnRTMonitoringOptionsList IBnBusConfigurationMonitoringEvents.BusNavigatorRTMonitoringOptionsList
        {
            // Returns null while no configuration is loaded. Callers that call Item on the result,
            // such as the GUI update queries, catch the resulting exception.
            get
            {
                if (m_busConfigurationManager != null)
                {
                    IBnBusConfiguration config = m_busConfigurationManager as IBnBusConfiguration;
                    return config.RTMonitoringOptionsList;
                }
                return null;
            }
            // The value is not stored here; each option set is pushed to the DAQ component, and
            // only when DAQ initialises. A null value throws ArgumentNullException.
            set
            {
                if (value != null)
                {
                    if (this.IsDAQInitialized)
                    {
                        foreach (IBnRTMonitoringOptions options in value)
                        {
                            m_BusNavigatorMonitoringDaqCD.SetRTMonitoringOptions(options);
                        }
                    }
                }
                else
                {
                    throw new ArgumentNullException();
                }
            }
        }

        /// <summary>
        /// Closes the monitoring view of the given monitor.
        /// </summary>
        /// <param name="Item">Monitor whose view is closed</param>
        void IBnBusConfigurationMonitoringEvents.CloseMonitoringView(IBnMonitoringConfigurationProvider Item)
        {
            // Tears down a view: the provider is unmapped, its client leaves the DAQ, the frame
            // title is forgotten, the host closes its document and the control is disposed. Throws
            // when DAQ cannot initialise, and shows an error dialog when a step fails. A provider
            // without a view is ignored.
            if (this.IsDAQInitialized)
            {
                if (m_MonitorProviderVsMonitorView.ContainsKey(Item))
                {
                    try
                    {
                        IBnBusMonitoringControl monitoringControl = m_MonitorProviderVsMonitorView[Item];
                        m_MonitorProviderVsMonitorView.Remove(Item);
                        IBnMonitoringClient monitoringClient = monitoringControl.GetMonitoringClient();
                        m_BusNavigatorMonitoringDaqCD.RemoveMonitoringClient(monitoringClient);
                        // The control's own window handle is the key under which
                        // ShowMonitoringView mapped the view to its provider.
                        int viewHandle = (int)(monitoringControl as IWin32Window).Handle;
                        if (m_MonitorViewContainerVsMonitorProviderMapList.Contains(viewHandle))
                        {
                            // Titles are keyed by the grandparent of the control's window, so
                            // GetParent is applied twice to reach that window before its stored
                            // name is removed.
                            IntPtr parentWindow = GetParent((IntPtr)viewHandle);
                            IntPtr root = GetParent(parentWindow);
                            m_MonitorViewNameVsWindowHandle.Remove((int)root);
                            ResetAllMonitoringViewTitles();
                            m_MonitorViewContainerVsMonitorProviderMapList.Remove(viewHandle);
                            m_ControlDeskBusComponent.CloseMonitoringView(viewHandle);
                        }
                        if (monitoringControl != null)
                        {
                            (monitoringControl as UserControl).Dispose();
                        }
                    }
                    catch
                    {
                        BusNavigatorErrorHandlerCD.Show(20010, Severity.dsErrorLevelError, DialogFormat.dsOK, null);
                    }
                }
            }
            else
            {
                throw new Exception("DAQ is not initialized");
            }
        }

        /// <summary>
        /// Checks whether the given monitor is running.
        /// </summary>
        bool IBnBusConfigurationMonitoringEvents.IsMonitoringRunning(IBnMonitoringConfigurationProvider Item)
        {
            // Providers that are not IBnMonitor report false.
            bool result = false;
            if (Item is IBnMonitor)
            {
                result = (Item as IBnMonitor).IsMonitoring;
            }
            return result;
        }

        /// <summary>
        /// Called when the monitoring configuration has changed. Broadcasts the monitoring state changes.
        /// </summary>
        void IBnBusConfigurationMonitoringEvents.MonitoringConfigurationChanged()
        {
            // Reads whether CAN and LIN monitoring run before and after the DAQ applies the
            // change, and broadcasts only real transitions. Example: CAN running before and
            // stopped after posts the CAN stopped message, while an unchanged CAN state posts
            // nothing.
            bool wasCANRunning = false;
            bool isCANRunning = false;
            bool wasLINRunning = false;
            bool isLINRunning = false;
            if (this.IsDAQInitialized)
            {
                wasCANRunning = (m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).MonitoringCANIsRunning;
                wasLINRunning = (m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).MonitoringLINIsRunning;
                m_BusNavigatorMonitoringDaqCD.MonitoringConfigurationChanged();
                isCANRunning = (m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).MonitoringCANIsRunning;
                isLINRunning = (m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).MonitoringLINIsRunning;
                if (wasCANRunning && !isCANRunning)
                {
                    BroadcastThisMessage(m_strCANMonitoringStopped);
                }
                else if (!wasCANRunning && isCANRunning)
                {
                    BroadcastThisMessage(m_strCANMonitoringStarted);
                }
                if (wasLINRunning && !isLINRunning)
                {
                    BroadcastThisMessage(m_strLINMonitoringStopped);
                }
                else if (!wasLINRunning && isLINRunning)
                {
                    BroadcastThisMessage(m_strLINMonitoringStarted);
                }
            }
        }

        /// <summary>
        /// Called before the monitoring configuration changes.
        /// </summary>
        void IBnBusConfigurationMonitoringEvents.MonitoringConfigurationChanging()
        {
            // Forwarded only when DAQ initialises; it pairs with MonitoringConfigurationChanged,
            // which reads the state again after the change.
            if (this.IsDAQInitialized)
            {
                m_BusNavigatorMonitoringDaqCD.MonitoringConfigurationChanging();
            }
        }

        /// <summary>
        /// Stops the monitoring of the given monitor.
        /// </summary>
        void IBnBusConfigurationMonitoringEvents.MonitoringDisabled(IBnMonitoringConfigurationProvider Item)
        {
            // There is no IsDAQInitialized check here. A provider with a view is stopped through
            // the DAQ field directly, a provider without a view is ignored, and a refused stop
            // throws.
            if (m_MonitorProviderVsMonitorView.ContainsKey(Item) && !m_BusNavigatorMonitoringDaqCD.StopMonitoring(m_MonitorProviderVsMonitorView[Item].GetMonitoringClient()))
            {
                throw new Exception("Monitoring can not be stopped");
            }
        }

        /// <summary>
        /// Starts the monitoring of the given monitor.
        /// </summary>
        void IBnBusConfigurationMonitoringEvents.MonitoringEnabled(IBnMonitoringConfigurationProvider Item)
        {
            if (this.IsDAQInitialized)
            {
                // A provider without a view is ignored. If the DAQ refuses to start a mapped view,
                // an exception reaches the caller.
                if (m_MonitorProviderVsMonitorView.ContainsKey(Item) && !m_BusNavigatorMonitoringDaqCD.StartMonitoring(Item.MonitoringConfig, m_MonitorProviderVsMonitorView[Item].GetMonitoringClient(), Item.MonitoringConfig.MonitoringPassInfos, Item.MonitoringConfig.MonitoringBlockInfos))
                {
                    throw new Exception("Monitoring can not be started");
                }
            }
            else
            {
                throw new Exception("DAQ is not initialized");
            }
        }

        /// <summary>
        /// Creates and shows the monitoring view of the given monitor.
        /// </summary>
        void IBnBusConfigurationMonitoringEvents.ShowMonitoringView(IBnMonitoringConfigurationProvider Item)
        {
            // Requires an initialised DAQ, a host component and a provider that has no view yet.
            // Any unmet condition or failure shows an error dialog and then throws to the caller.
            bool result = false;
            if (this.IsDAQInitialized && m_ControlDeskBusComponent != null && Item != null && !m_MonitorProviderVsMonitorView.ContainsKey(Item))
            {
                try
                {
                    SetSDFPathForMonitoringDAQ();
                    IBnBusMonitoringControl monitoringControl = new torneTec.BusNavigator.BusMonitoringControl.BusMonitoringControl();
                    monitoringControl.SetMonitoredObject(Item);
                    IBnMonitoringClient monitoringClient = monitoringControl.GetMonitoringClient();
                    if (m_BusNavigatorMonitoringDaqCD.AddMonitoringClient(Item.MonitoringConfig, monitoringClient))
                    {
                        // A name already used by an open view gets its parent's name appended, for
                        // example "Mon1" under controller "CAN1" becomes "Mon1_CAN1". The monitor
                        // itself is renamed to match, and the rename is logged as a warning.
                        string viewName = (Item as IBnMonitor).Name;
                        if ((this as IBnBusConfigurationMonitoringEvents).MonitorNameInUse(viewName))
                        {
                            viewName = GetAppendedParentName(viewName, (Item as IBnMonitor).Parent);
                            string[] strParam = { (Item as IBnMonitor).Name, viewName };
                            torneTec.BusNavigator.BusConfigurationDocument.ErrorHandler.AddToLogView(1163, Severity.dsErrorLevelWarning, strParam);
                            (Item as IBnMonitor).Name = viewName;
                        }
                        int viewHandle = (int)(monitoringControl as IWin32Window).Handle;
                        m_MonitorViewContainerVsMonitorProviderMapList.Add(viewHandle, Item);
                        // Only when the host creates its document is the provider mapped to the
                        // control and the frame title recorded. result is true either way once the
                        // DAQ accepted the client.
                        if (m_ControlDeskBusComponent.CreateToolSpecificDocument(viewName, viewHandle))
                        {
                            m_MonitorProviderVsMonitorView.Add(Item, monitoringControl);
                            IntPtr parentWindow = GetParent((IntPtr)viewHandle);
                            IntPtr root = GetParent(parentWindow);
                            m_MonitorViewNameVsWindowHandle.Add((int)root, viewName);
                            ResetAllMonitoringViewTitles();
                        }
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch
                {
                    result = false;
                }
            }
            if (!result)
            {
                BusNavigatorErrorHandlerCD.ShowError(20006, DialogFormat.dsOK);
                throw new Exception();
            }
        }

        /// <summary>
        /// Sets the titles of all monitoring views.
        /// </summary>
        private void ResetAllMonitoringViewTitles()
        {
            // Writes every stored name back to its window with SetWindowText. The keys are the
            // grandparent windows recorded when the views were shown.
            foreach (KeyValuePair<int, string> item in m_MonitorViewNameVsWindowHandle)
            {
                SetWindowText((IntPtr)item.Key, item.Value);
            }
        }

        /// <summary>
        /// Renames the monitoring view of the given monitor.
        /// </summary>
        bool IBnBusConfigurationMonitoringEvents.UpdateMonitoringViewName(IBnMonitoringConfigurationProvider Item, string OldName, string NewName)
        {
            // Sets the frame window's title, informs the host and updates the stored name. Returns
            // false for a provider without a view, and throws when DAQ cannot initialise or any
            // step of the rename fails.
            bool result = false;
            if (this.IsDAQInitialized)
            {
                if (m_MonitorProviderVsMonitorView.ContainsKey(Item))
                {
                    try
                    {
                        IBnBusMonitoringControl monitoringControl = m_MonitorProviderVsMonitorView[Item];
                        int viewHandle = (int)(monitoringControl as IWin32Window).Handle;
                        if (m_MonitorViewContainerVsMonitorProviderMapList.Contains(viewHandle))
                        {
                            IntPtr parentWindow = GetParent((IntPtr)viewHandle);
                            IntPtr root = GetParent(parentWindow);
                            SetWindowText(root, NewName);
                            m_ControlDeskBusComponent.UpdateMonitoringViewName((int)root, NewName);
                            m_MonitorViewNameVsWindowHandle[(int)root] = NewName;
                            result = true;
                        }
                    }
                    catch
                    {
                        throw new Exception("Unable to rename window");
                    }
                }
            }
            else
            {
                throw new Exception("DAQ is not initialized");
            }
            return result;
        }

        /// <summary>
        /// Checks whether a monitoring view with the given name already exists.
        /// </summary>
        bool IBnBusConfigurationMonitoringEvents.MonitorNameInUse(string newName)
        {
            // Compares only against titles of open views, with the dictionary's default
            // case-sensitive comparison; names of monitors without a view are not considered.
            bool result = false;
            if (m_MonitorViewNameVsWindowHandle != null && m_MonitorViewNameVsWindowHandle.ContainsValue(newName))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Appends the name of the parent to the given name.
        /// </summary>
        /// <param name="actualName">Name of the monitor</param>
        /// <param name="parent">Parent of the monitor</param>
        /// <returns></returns>
        private string GetAppendedParentName(string actualName, object parent)
        {
            // The suffix depends on the parent's type: controller name, hardware name, filter name
            // or the configuration's system name. Each later match overwrites an earlier one, and
            // with no match the result ends in a bare underscore. Hardware on a processor whose
            // configuration is an "MP-System" also gets the processor name, for example
            // "Mon_HW1_P2".
            string parentName = string.Empty;
            if (parent is IBnController)
            {
                parentName = (parent as IBnController).Name;
            }
            if (parent is IBnHardware)
            {
                parentName = (parent as IBnHardware).Name;
                if (string.CompareOrdinal((((parent as IBnHardware).Parent as IBnProcessor).Parent as IBusConfigurationInternal).SystemName, "MP-System") == 0)
                {
                    parentName = parentName + Underscore + ((parent as IBnHardware).Parent as IBnProcessor).Name;
                }
            }
            if (parent is IBnMonitoringFilter)
            {
                parentName = (parent as IBnMonitoringFilter).Name;
            }
            if (parent is IBnBusConfiguration)
            {
                parentName = (parent as IBusConfigurationInternal).SystemName;
            }
            parentName = actualName + Underscore + parentName;
            return parentName;
        }

        #endregion

        #region IBnBusConfigurationLoggingEvents members

        /// <summary>
        /// Checks whether the given logger is running.
        /// </summary>
        bool IBnBusConfigurationLoggingEvents.IsLoggingRunning(IBnMonitoringConfigurationProvider Item)
        {
            // The provider must be an IBnLogging; for any other type the as-cast gives null and
            // the property access throws NullReferenceException.
            return (Item as IBnLogging).IsLoggingRunning;
        }

        /// <summary>
        /// Starts the given logger.
        /// </summary>
        void IBnBusConfigurationLoggingEvents.LoggingEnabled(IBnMonitoringConfigurationProvider Item)
        {
            // Only loggers registered by CreateLoggingSerializer can start. An unregistered
            // logger, an uninitialised DAQ or a refused start all throw.
            bool result = false;
            if (this.IsDAQInitialized && m_LoggerProviderVsClientMapList.ContainsKey(Item))
            {
                result = m_BusNavigatorMonitoringDaqCD.StartMonitoring(Item.MonitoringConfig, m_LoggerProviderVsClientMapList[Item].GetMonitoringClient(), Item.MonitoringConfig.MonitoringPassInfos, Item.MonitoringConfig.MonitoringBlockInfos);
            }
            if (!result)
            {
                throw new Exception("Logger not started");
            }
        }

        /// <summary>
        /// Stops the given logger.
        /// </summary>
        void IBnBusConfigurationLoggingEvents.LoggingDisabled(IBnMonitoringConfigurationProvider Item)
        {
            // There is no DAQ check. An unregistered logger throws just like a refused stop,
            // because result stays false in both cases.
            bool result = false;
            if (m_LoggerProviderVsClientMapList.ContainsKey(Item))
            {
                result = m_BusNavigatorMonitoringDaqCD.StopMonitoring(m_LoggerProviderVsClientMapList[Item].GetMonitoringClient());
            }
            if (!result)
            {
                throw new Exception("Logging not stopped");
            }
        }

        /// <summary>
        /// Called before the logging configuration changes.
        /// </summary>
        void IBnBusConfigurationLoggingEvents.LoggingConfigurationChanging()
        {
            // Loggers share the DAQ's monitoring change notifications with the monitoring views.
            if (this.IsDAQInitialized)
            {
                m_BusNavigatorMonitoringDaqCD.MonitoringConfigurationChanging();
            }
        }

        /// <summary>
        /// Called when the logging configuration has changed.
        /// </summary>
        void IBnBusConfigurationLoggingEvents.LoggingConfigurationChanged()
        {
            if (this.IsDAQInitialized)
            {
                m_BusNavigatorMonitoringDaqCD.MonitoringConfigurationChanged();
            }
        }

        /// <summary>
        /// Creates the logging client for the given logger.
        /// </summary>
        void IBnBusConfigurationLoggingEvents.CreateLoggingSerializer(IBnMonitoringConfigurationProvider Item)
        {
            // A logger gets a monitoring control that is not placed in any window; it only
            // supplies the client added to the DAQ. The control is kept so RemoveLoggingSerializer
            // can release the client and dispose it. A second call for the same provider, a null
            // provider or an uninitialised DAQ throws.
            bool result = false;
            if (this.IsDAQInitialized && Item != null && !m_LoggerProviderVsClientMapList.ContainsKey(Item))
            {
                SetSDFPathForMonitoringDAQ();
                IBnBusMonitoringControl monitoringControl = new torneTec.BusNavigator.BusMonitoringControl.BusMonitoringControl();
                monitoringControl.SetMonitoredObject(Item);
                result = m_BusNavigatorMonitoringDaqCD.AddMonitoringClient(Item.MonitoringConfig, monitoringControl.GetMonitoringClient());
                if (result)
                {
                    m_LoggerProviderVsClientMapList.Add(Item, monitoringControl);
                }
            }
            if (!result)
            {
                throw new Exception("Logger could not be not activated");
            }
        }

        /// <summary>
        /// Passes the current SDF file path to the monitoring DAQ component.
        /// </summary>
        private void SetSDFPathForMonitoringDAQ()
        {
            // Writes the current SDF path into the DAQ's CAN and LIN paths, each only when it
            // differs. Errors are traced and swallowed, so a view or logger is still added.
            try
            {
                if (this.IsDAQInitialized)
                {
                    if ((m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).SDFFilePath_CAN != m_sdfFilePath)
                    {
                        (m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).SDFFilePath_CAN = m_sdfFilePath;
                    }
                    if ((m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).SDFFilePath_LIN != m_sdfFilePath)
                    {
                        (m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).SDFFilePath_LIN = m_sdfFilePath;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(@"Error....." + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Removes the logging client of the given logger.
        /// </summary>
        void IBnBusConfigurationLoggingEvents.RemoveLoggingSerializer(IBnMonitoringConfigurationProvider Item)
        {
            // An unknown provider is ignored. A known one is disposed and unmapped only after the
            // DAQ released its client; otherwise the method throws and the entry stays.
            if (this.IsDAQInitialized)
            {
                if (m_LoggerProviderVsClientMapList.ContainsKey(Item))
                {
                    if (m_BusNavigatorMonitoringDaqCD.RemoveMonitoringClient(m_LoggerProviderVsClientMapList[Item].GetMonitoringClient()))
                    {
                        (m_LoggerProviderVsClientMapList[Item] as Component).Dispose();
                        m_LoggerProviderVsClientMapList.Remove(Item);
                        return;
                    }
                    throw new Exception("Logger cannot be stopped at this stage");
                }
            }
            else
            {
                throw new Exception("DAQ is not initialized");
            }
        }

        #endregion

        #region IBnBusConfigurationReplayEvents members

        /// <summary>
        /// Updates the given replay client.
        /// </summary>
        bool IBnBusConfigurationReplayEvents.UpdateReplay(IBnReplay Item, ReplayClientUpdateType UpdateType)
        {
            // False unless the engine exists and the replay was registered through AddReplay.
            // Short-circuit evaluation keeps unregistered clients away from the engine.
            return m_BusNavigatorScriptEngine != null && m_RegisteredReplayList.Contains(Item) && m_BusNavigatorScriptEngine.UpdateReplayClient(Item, UpdateType);
        }

        /// <summary>
        /// Called before the replay configuration changes.
        /// </summary>
        void IBnBusConfigurationReplayEvents.ReplayConfigurationChanging()
        {
            // Forwarded only to an engine that already exists; reading the field here never
            // creates one.
            if (m_BusNavigatorScriptEngine != null)
            {
                m_BusNavigatorScriptEngine.ReplayConfigurationChanging();
            }
        }

        /// <summary>
        /// Called when the replay configuration has changed.
        /// </summary>
        void IBnBusConfigurationReplayEvents.ReplayConfigurationChanged()
        {
            if (m_BusNavigatorScriptEngine != null)
            {
                m_BusNavigatorScriptEngine.ReplayConfigurationChanged();
            }
        }

        /// <summary>
        /// Starts the replay for the given client.
        /// </summary>
        bool IBnBusConfigurationReplayEvents.ReplayEnabled(IBnReplay Item)
        {
            // Starts only a registered replay that is not running yet. An unregistered or already
            // running replay reports true without reaching the engine. Returns false when no
            // engine exists, Item is null or the engine throws.
            bool result = false;
            try
            {
                if (m_BusNavigatorScriptEngine != null && Item != null)
                {
                    if (m_RegisteredReplayList.Contains(Item) && !Item.IsReplayRunning)
                    {
                        result = m_BusNavigatorScriptEngine.StartReplayForClient(Item);
                    }
                    else
                    {
                        result = true;
                    }
                }
            }
            catch (Exception)
            {
                Trace.WriteLine(@"Error in enabling replay.." + Environment.NewLine);
            }
            return result;
        }

        /// <summary>
        /// Stops the replay for the given client.
        /// </summary>
        bool IBnBusConfigurationReplayEvents.ReplayDisabled(IBnReplay Item)
        {
            // Mirrors ReplayEnabled: only a registered, running replay is stopped, and every other
            // case with an engine and an item reports true.
            bool result = false;
            try
            {
                if (m_BusNavigatorScriptEngine != null && Item != null)
                {
                    if (m_RegisteredReplayList.Contains(Item) && Item.IsReplayRunning)
                    {
                        result = m_BusNavigatorScriptEngine.StopReplayForClient(Item);
                    }
                    else
                    {
                        result = true;
                    }
                }
            }
            catch (Exception)
            {
                Trace.WriteLine(@"Error in disabling replay.." + Environment.NewLine);
            }
            return result;
        }

        /// <summary>
        /// Checks whether the replay of the given client is running.
        /// </summary>
        bool IBnBusConfigurationReplayEvents.IsReplayRunning(IBnReplay Item)
        {
            bool result = false;
            if (Item != null)
            {
                result = Item.IsReplayRunning;
            }
            return result;
        }

        /// <summary>
        /// Registers the given replay client.
        /// </summary>
        bool IBnBusConfigurationReplayEvents.AddReplay(IBnReplay Item)
        {
            // The engine is asked first, and the item joins m_RegisteredReplayList only when the
            // engine accepted it, so the list holds exactly the accepted clients. Duplicates and
            // null are refused with false.
            bool result = false;
            try
            {
                if (m_BusNavigatorScriptEngine != null && Item != null && !m_RegisteredReplayList.Contains(Item))
                {
                    result = m_BusNavigatorScriptEngine.AddReplayClient(Item);
                    if (result)
                    {
                        lock (m_RegisteredReplayList)
                        {
                            m_RegisteredReplayList.Add(Item);
                        }
                    }
                }
            }
            catch (Exception)
            {
                Trace.WriteLine(@"Error in adding replay.." + Environment.NewLine);
            }
            return result;
        }

        /// <summary>
        /// Unregisters the given replay client.
        /// </summary>
        bool IBnBusConfigurationReplayEvents.RemoveReplay(IBnReplay Item)
        {
            // The item leaves the list only when the engine confirmed the removal; otherwise both
            // stay registered.
            bool result = false;
            try
            {
                if (m_BusNavigatorScriptEngine != null && Item != null && m_RegisteredReplayList.Contains(Item))
                {
                    result = m_BusNavigatorScriptEngine.RemoveReplayClient(Item);
                    if (result)
                    {
                        lock (m_RegisteredReplayList)
                        {
                            m_RegisteredReplayList.Remove(Item);
                        }
                    }
                }
            }
            catch (Exception)
            {
                Trace.WriteLine(@"Error in removing replay.." + Environment.NewLine);
            }
            return result;
        }

        #endregion

        #region IBnBusConfigurationEvents members

        /// <summary>
        /// Called when the modified state of the configuration has changed.
        /// </summary>
        public void ModifiedStateChanged()
        {
        }

        /// <summary>
        /// Called when an item is selected.
        /// </summary>
        public void OnItemSelected(object Item)
        {
        }

        /// <summary>
        /// Called when an item is to be configured.
        /// </summary>
        public void OnConfigureItem(object Object)
        {
        }

        /// <summary>
        /// Invoked when BusNavigatorValueAccess detects that platform is no longer accessible.
        /// </summary>
        void IControlDeskBusConfigurationAdapterEvents.OnHardwareInaccessibleError()
        {
            // Value access is told the application stopped on the old platform before the platform
            // is reset to NoBoardText and the document goes offline.
            if (m_BusNavigatorValueAccessCD != null)
            {
                (this.BusNavigatorValueAccessCD as IControlDeskPlatformInfo).OnRTApplStopped(m_SaveSDFInformation.Platform);
            }
            m_SaveSDFInformation.Platform = NoBoardText;
            if (m_busConfigurationManager != null)
            {
                m_busConfigurationManager.IsOnline = false;
            }
        }

        /// <summary>
        /// Call to set the application state (i.e. running or stopped) means the experiment is running or not
        /// </summary>
        /// <param name="a_blnAppState">If it is true, then Hardware is now loaded. If it is false, the Hardware has been unloaded.</param>
        /// <returns>Operation Result</returns>
        int IControlDeskBusConfigurationAdapterEvents.SetApplicationRunning(bool a_blnAppState)
        {
            // Ignored while no configuration is loaded, and always returns 1. A stop takes the
            // document offline and notifies value access unconditionally.
            if (m_busConfigurationManager != null)
            {
                if (a_blnAppState == false)
                {
                    m_busConfigurationManager.IsOnline = false;
                    (m_BusNavigatorValueAccessCD as IControlDeskPlatformInfo).OnRTApplStopped(m_SaveSDFInformation.Platform);
                   
                    m_IsApplicationRunning = a_blnAppState;
                }
                else
                {                  
                    //normally comes from platform
                    if ((m_BusNavigatorValueAccessCD as IControlDeskPlatformInfo).OnRTApplLoaded(m_sdfFilePath, m_SaveSDFInformation.Platform))
                    {
                        //check if any other experiment is loaded. If it is, then we should not change 
                        //e.g. there could be another experiment running outside BusNavigator
                        //then any change in the monitoring mode would disturb that.                 
                        string currentBoard = "";
                        (m_BusNavigatorValueAccessCD as IControlDeskPlatformInfo).GetCurrentBoard(out currentBoard);
                        // Goes online only when value access accepted the load and its current
                        // board equals the stored platform exactly, by ordinal comparison.
                        // Otherwise both the online flag and m_IsApplicationRunning keep their
                        // previous values.
                        if (string.CompareOrdinal(currentBoard, m_SaveSDFInformation.Platform) == 0)
                        {
                            m_busConfigurationManager.IsOnline = true;
                            m_IsApplicationRunning = a_blnAppState;
                        }
                    }
                }
            }
            return 1;
        }

        /// <summary>
        /// This is to get the information about the current board.
        /// </summary>
        /// <returns></returns>
        string IControlDeskBusConfigurationAdapterEvents.GetCurrentBoard()
        {
            // Returns the stored platform, not a live query; SetCurrentBoard is where value access
            // is asked.
            return m_SaveSDFInformation.Platform;
        }

        /// <summary>
        /// When new board is assigned for the current configuration.
        /// </summary>
        /// <param name="a_sBoardName">Name of the new target. Simulation could be shown as for SIMULINK.</param>
        /// <returns>Operation Result</returns>
        int IControlDeskBusConfigurationAdapterEvents.OnNewBoardAssigned(string a_sBoardName)
        {           
            // Assigning NoBoardText in any case first marks the application stopped. The board is
            // then set through SetCurrentBoard, whose refusal (0) is not passed on, since 1 is
            // returned always.
            if (string.Compare(a_sBoardName, NoBoardText, true)==0)
            {
                (this as IControlDeskBusConfigurationAdapterEvents).SetApplicationRunning(false);                               
            }
            (this as IControlDeskBusConfigurationAdapterEvents).SetCurrentBoard(a_sBoardName);
            return 1;
        }

        /// <summary>
        /// Get the current bus configuration file.
        /// E.g. CANdb file or BusManager file
        /// </summary>
        /// <param name="bBusManagerFileExists">Returns whether such file exists or not</param>
        /// <param name="strFileName">Returns current bus manager file</param>
        void IControlDeskBusConfigurationAdapterEvents.GetBusManagerFile(out bool bBusManagerFileExists, out string strFileName)
        {
            // Reports the file the configuration was last saved to or opened from. A created
            // configuration that was never saved reports no file and a null name.
            if (m_SaveFileName != string.Empty)
            {
                bBusManagerFileExists = true;
                strFileName = m_SaveFileName;
            }
            else
            {
                bBusManagerFileExists = false;
                strFileName = null;
            }
        }

        /// <summary>
        /// Is the given file is expected BusNavigator config file or not.
        /// </summary>
        /// <param name="strFileName">File name string</param>
        /// <returns>TRUE - If the passed file is SDF or False</returns>
        bool IControlDeskBusConfigurationAdapterEvents.IsBusManagerFile(string strFileName)
        {
            // Accepts every file name.
            return true;
        }

        /// <summary>
        /// Called when we try to load the bus configuration file from Experiment with the application information.
        /// </summary>
        /// <returns>Operation Result</returns>
        int IControlDeskBusConfigurationAdapterEvents.LoadBusManagerFromExperiment2(string a_sExpName, string a_sBusManagerFileName, int ApplCount, string[] arrSDFFiles, string[] arrSDFPlatforms, int[] arrRunningState, int iMode)
        {
            // Both experiment entry points hand the experiment name and file to
            // PerformExperimentHandling and report 1.
            PerformExperimentHandling(a_sExpName, a_sBusManagerFileName);
            return 1;
        }

        /// <summary>
        /// Called when we try to load the bus configuration file from Experiment
        /// </summary>
        /// <param name="a_sExpName">Experiment Name</param>
        /// <param name="a_sBusManagerFileName">CANdb/SDF File Name</param>
        /// <returns>Operation Result</returns>
        int IControlDeskBusConfigurationAdapterEvents.LoadBusManagerFromExperiment(string a_sExpName, string a_sBusManagerFileName, int iMode)
        {            
            PerformExperimentHandling(a_sExpName, a_sBusManagerFileName); 
            return 1;
        }

        /// <summary>
        /// Closes the current configuration with the save prompt, and stops if the user cancels.
        /// Otherwise the experiment file becomes the save file and its stored platform is checked
        /// against the registered ones. The file is then opened with the model loaded onto
        /// hardware, and ownership by the experiment is recorded.
        /// </summary>
        private void PerformExperimentHandling(string expName, string a_sBusManagerFileName)
        {
            //Close the current configuration
            if ((this as IControlDeskBusConfigurationAdapter).CloseBusConfiguration())
            {
                //Set Save File Name
                m_SaveFileName = a_sBusManagerFileName;
                //The SDF target
                m_SaveSDFInformation.Platform = GetAssignedPlatform(a_sBusManagerFileName);              
                bool status = false;
                bool notMatched = true;

                // A platform not found among the registered ones, compared ignoring case, falls
                // back to NoBoardText, so the load proceeds offline. When value access cannot list
                // platforms, notMatched stays true and the same fallback applies.
                if (string.Compare(m_SaveSDFInformation.Platform, NoBoardText, true) != 0)
                {
                    object targets = null;
                    if ((this.BusNavigatorValueAccessCD as IControlDeskPlatformInfo).GetRegisteredPlatforms(out targets))
                    {
                        string[] registeredPlatforms = targets as string[];
                        if (registeredPlatforms != null)
                        {
                            for (int i = 0; i < registeredPlatforms.Length; i++)
                            {
                                if (string.Compare(registeredPlatforms[i], m_SaveSDFInformation.Platform, true) == 0)
                                {
                                    notMatched = false;
                                }
                            }
                        }
                    }
                    if (notMatched)
                    {
                        m_SaveSDFInformation.Platform = NoBoardText;
                    }
                }
                
                //Load the experiment
                status = LoadConfiguration(Action.Open, m_SaveFileName);
                // Ownership is recorded in m_SaveSDFInformation after the load attempt, whatever
                // its outcome. The next save hands that object to the document.
                m_BusConfigurationLoaded = status;

                m_SaveSDFInformation.OwningExpName = expName;
                m_SaveSDFInformation.BelongsToExp = "YES";
            }
        }
        /// <summary>
        /// Requires a loaded configuration, since m_busConfigurationManager is read without a null
        /// check.
        /// </summary>
        private bool IsConfigurationDirty
        {
            get
            {             
                return m_busConfigurationManager.Modified;
            }
        }
        /// <summary>
        /// This is to start the Replay
        /// </summary>
        /// <returns>Operation result</returns>
        bool IControlDeskBusConfigurationAdapterEvents.StartReplay()
        {
            // The field is read, so no engine is created here. Without an engine nothing happens,
            // and true is returned in every case.
            if (m_BusNavigatorScriptEngine != null)
            {
                // Replay starts when more clients are registered than the engine runs. Otherwise
                // no activated replay is left to start and a warning is logged.
                if (m_RegisteredReplayList.Count > m_BusNavigatorScriptEngine.RunningReplayClients)
                {
                    (m_busConfigurationManager as IBnBusConfiguration).StartCANReplay();                    
                }
                else
                {
                    BusNavigatorErrorHandlerCD.AddToLogView(Convert.ToInt32(ControlDeskErrorID.NO_ACTIVATED_REPLAY), Severity.dsErrorLevelWarning);
                }
            }
            return true;
        }

        /// <summary>
        /// This is to stop the Replay
        /// </summary>
        /// <returns>Operation result</returns>
        bool IControlDeskBusConfigurationAdapterEvents.StopReplay()
        {
            // Stops CAN replay only while the engine reports running clients, and otherwise logs a
            // warning. Always returns true.
            if (m_BusNavigatorScriptEngine != null)
            {
                if (m_BusNavigatorScriptEngine.RunningReplayClients > 0)
                {
                    (m_busConfigurationManager as IBnBusConfiguration).StopCANReplay();
                }
                else
                {
                    BusNavigatorErrorHandlerCD.AddToLogView(Convert.ToInt32(ControlDeskErrorID.NO_RUNNING_REPLAY), Severity.dsErrorLevelWarning);
                }
            }
            return true;
        }
        /// <summary>
        /// As part of platform API implementation. It starts the CANMonitoring.
        /// </summary>
        /// <returns>Operation Success</returns>
        bool IControlDeskBusConfigurationAdapterEvents.OnStartCANMonitoring()
        {
            // The started message is broadcast whenever DAQ initialises, even when
            // InternalStartMonitoring_CAN found nothing to start. False is returned only when
            // something throws; the LIN and stop variants below follow the same pattern.
            try
            {
                if (this.IsDAQInitialized)
                {
                    InternalStartMonitoring_CAN();
                    BroadcastThisMessage(m_strCANMonitoringStarted);
                }
            }
            catch
            {

                return false;
            }
            return true;
        }

        /// <summary>
        /// As part of platform API implementation. It stops the CANMonitoring.
        /// </summary>
        /// <returns>Operation result</returns>
        bool IControlDeskBusConfigurationAdapterEvents.OnStopCANMonitoring()
        {
            bool result = true;
            try
            {
                if (this.IsDAQInitialized)
                {
                    InternalStopMonitoring_CAN();
                    BroadcastThisMessage(m_strCANMonitoringStopped);
                }

            }
            catch (Exception ex)
            {
                Trace.WriteLine(@"Error....." + ex.Message + Environment.NewLine + ex.StackTrace);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// As part of platform API implementation. It starts the LINMonitoring.
        /// </summary>
        /// <returns>Operation Success</returns>
        bool IControlDeskBusConfigurationAdapterEvents.OnStartLINMonitoring()
        {
            try
            {
                if (this.IsDAQInitialized)
                {
                    InternalStartMonitoring_LIN();
                    BroadcastThisMessage(m_strLINMonitoringStarted);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// As part of platform API implementation. It stops the LINMonitoring.
        /// </summary>
        /// <returns>Operation Success</returns>
        bool IControlDeskBusConfigurationAdapterEvents.OnStopLINMonitoring()
        {
            bool result = true;
            try
            {
                if (this.IsDAQInitialized)
                {
                    InternalStopMonitoring_LIN();
                    BroadcastThisMessage(m_strLINMonitoringStopped);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(@"Error....." + ex.Message + Environment.NewLine + ex.StackTrace);
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Stops the CAN monitoring.
        /// </summary>
        /// <param name="a_EInitiator">Determines wehther driver disabling is caused</param>
        /// <returns>Operation result</returns>
        bool IControlDeskBusConfigurationAdapterEvents.OnStopBusMonitoring_CAN(EventInitiator a_EInitiator)
        {
            // Only a driver-disabling initiator acts; any other initiator returns true at once.
            // The CAN monitors and loggers are switched off, then the DAQ is told and the stop is
            // broadcast.
            bool result = false;

            try
            {
                if (a_EInitiator == EventInitiator.dsEventInitiatorDriverDisabling)
                {

                    IBnMonitoringConfigurationProvider[] monitoringConfigProvider;
                    // Keys are copied to arrays before the loops, so the dictionaries may change
                    // while the flags are cleared without breaking the enumeration.
                    monitoringConfigProvider = new IBnMonitoringConfigurationProvider[m_MonitorProviderVsMonitorView.Keys.Count];
                    m_MonitorProviderVsMonitorView.Keys.CopyTo(monitoringConfigProvider, 0);

                    foreach (var item in monitoringConfigProvider)
                    {
                        // Each view provider must be an IBnMonitor and each logger an IBnLogging,
                        // since the as-cast result is used without a null check. Only entries with
                        // the CAN protocol are switched off.
                        IBnMonitor monitor = item as IBnMonitor;
                        if (monitor.ProtocolType == ProtocolType.CAN)
                        {
                            monitor.IsMonitoring = false;
                        }
                    }
                    monitoringConfigProvider = new IBnMonitoringConfigurationProvider[m_LoggerProviderVsClientMapList.Keys.Count];
                    m_LoggerProviderVsClientMapList.Keys.CopyTo(monitoringConfigProvider, 0);
                    foreach (var item in monitoringConfigProvider)
                    {
                        IBnLogging logging = item as IBnLogging;
                        if (logging.ProtocolType == ProtocolType.CAN)
                        {
                            logging.IsLoggingRunning = false;
                        }
                    }
                    // The DAQ is told and the stop broadcast only when a DAQ component exists; it
                    // is not created here.
                    if (m_BusNavigatorMonitoringDaqCD != null)
                    {
                        (m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).OnStopBusMonitoring_CAN(a_EInitiator);
                        BroadcastThisMessage(m_strCANMonitoringStopped);
                    }
                }
                result = true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(@"Error....." + ex.Message + Environment.NewLine + ex.StackTrace);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Stops the LIN monitoring.
        /// </summary>
        /// <param name="a_EInitiator">Determines wehther driver disabling is caused</param>
        /// <returns>Operation result</returns>
        bool IControlDeskBusConfigurationAdapterEvents.OnStopBusMonitoring_LIN(EventInitiator a_EInitiator)
        {
            // Same as the CAN variant, for LIN monitors and loggers and the LIN stop message.
            bool result = false;

            try
            {
                if (a_EInitiator == EventInitiator.dsEventInitiatorDriverDisabling)
                {

                    IBnMonitoringConfigurationProvider[] monitoringConfigProvider;
                    monitoringConfigProvider = new IBnMonitoringConfigurationProvider[m_MonitorProviderVsMonitorView.Keys.Count];
                    m_MonitorProviderVsMonitorView.Keys.CopyTo(monitoringConfigProvider, 0);

                    foreach (var item in monitoringConfigProvider)
                    {
                        IBnMonitor monitor = item as IBnMonitor;
                        if (monitor.ProtocolType == ProtocolType.LIN)
                        {
                            monitor.IsMonitoring = false;
                        }
                    }
                    monitoringConfigProvider = new IBnMonitoringConfigurationProvider[m_LoggerProviderVsClientMapList.Keys.Count];
                    m_LoggerProviderVsClientMapList.Keys.CopyTo(monitoringConfigProvider, 0);
                    foreach (var item in monitoringConfigProvider)
                    {
                        IBnLogging logging = item as IBnLogging;
                        if (logging.ProtocolType == ProtocolType.LIN)
                        {
                            logging.IsLoggingRunning = false;
                        }
                    }
                    if (m_BusNavigatorMonitoringDaqCD != null)
                    {
                        (m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).OnStopBusMonitoring_LIN(a_EInitiator);
                        BroadcastThisMessage(m_strLINMonitoringStopped);
                    }
                }

                result = true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(@"Error....." + ex.Message + Environment.NewLine + ex.StackTrace);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// This is to check whether bus configuration is loaded or not.
        /// </summary>
        /// <returns>Operation Result</returns>
        bool IControlDeskBusConfigurationAdapterEvents.BusManagerExists()
        {
            return m_BusConfigurationLoaded;
        }

        /// <summary>
        /// This is to set the SDF file present or not in the Container
        /// User control usually is set to Enable/Disable 
        /// </summary>
        /// <param name="a_blnSDFFileState">State of the SDF file</param>
        /// <returns>Operation Result</returns>
        int IControlDeskBusConfigurationAdapterEvents.SetSDFFilePresent(bool a_blnSDFFileState)
        {
            (m_busNavigatorControl as UserControl).Enabled = a_blnSDFFileState;
            // SDF availability is shown by enabling or disabling the whole navigator control.
            // Always returns 1.
            return 1;
        }

        #endregion
        /// <summary>
        /// Sets the current Board in SWAMP engine and in the BusConfigurationManager
        /// </summary>
        /// <param name="a_sBoardName">New Board name</param>
        /// <returns></returns>
        int IControlDeskBusConfigurationAdapterEvents.SetCurrentBoard(string a_sBoardName)
        {
            //Cannot be set to Simulink, call comes from a utility methods
            if (string.Compare(SimulinkBoard, a_sBoardName, true) == 0)
            {
                a_sBoardName = NoBoardText;
            }

            // While a real board is stored, the new name must match value access's current board,
            // ignoring case. Otherwise, or when value access cannot answer, 0 is returned and
            // nothing changes. From NoBoardText any name is accepted.
            if (string.Compare(NoBoardText, m_SaveSDFInformation.Platform, true) != 0)
            {
                string platform = string.Empty;
                if (!(this.BusNavigatorValueAccessCD as IControlDeskPlatformInfo).GetCurrentBoard(out platform))
                {
                    return 0;
                }
                if (string.Compare(a_sBoardName, platform, true) != 0)
                {
                    return 0;
                }
            }

            // The script engine, only if it already exists, gets the board and a fresh sampling
            // rate. A non-positive rate on a real board is logged and replaced by 0.001, while on
            // NoBoardText it leaves the previous setting.
            m_SaveSDFInformation.Platform = a_sBoardName;
            //Set the script engine
            if (m_BusNavigatorScriptEngine != null)
            {
                m_BusNavigatorScriptEngine.SetBoard(m_SaveSDFInformation.Platform);
                double samplingRate = this.GetScriptEngineSettingsSampleRate();
                if (samplingRate > 0)
                {
                    (m_BusNavigatorScriptEngineSettings as BusNavigatorScriptEngineSettings).SamplingRate = samplingRate;
                }
                else if (samplingRate <= 0 && string.Compare((this as IControlDeskBusConfigurationAdapterEvents).GetCurrentBoard(), NoBoardText, true) != 0)
                {
                    BusNavigatorErrorHandlerCD.AddToLogView(Convert.ToInt32(ControlDeskErrorID.SAMPLERATE_ERROR), Severity.dsErrorLevelWarning, new string[] { samplingRate.ToString(CultureInfo.InvariantCulture) });
                    (m_BusNavigatorScriptEngineSettings as BusNavigatorScriptEngineSettings).SamplingRate = 0.001;
                }
            }

            return 1;
        }

        /// <summary>
        /// Method to be called to update the monitor view title name
        /// </summary>
        /// <param name="monitorViewHandle">window handle of the monitoring view</param>
        void IControlDeskBusConfigurationAdapterEvents.RefreshMonitorViewName(int monitorViewHandle)
        {
            // The handle must be a frame handle as stored in m_MonitorViewNameVsWindowHandle, the
            // grandparent of a view control; any other handle is ignored.
            string viewName = string.Empty;
            if (m_MonitorViewNameVsWindowHandle.TryGetValue(monitorViewHandle, out viewName))
            {
                SetWindowText((IntPtr)monitorViewHandle, viewName);
            }
        }
        #region IControlDeskBusConfigurationAdapterNotifications methods

        /// <summary>
        /// Invoked when the bus configuration mode has changed.
        /// Assigned board must be disabled. Possible values for "newMode":
        /// dsInstDyn_WBModeDefect      - Defect state
        /// dsInstDyn_WBModeAnimation     - Animating state
        /// dsInstDyn_WBModeAcquire,      - Acquiring state (i.e. real-time module activated)
        /// </summary>
        /// <param name="newMode"></param>
        void IControlDeskBusConfigurationAdapterNotifications.WBModeChanged(WBMode newMode)
        {
            // The new mode is stored before ProcessCurrentWBMode runs, since that method compares
            // it with the previous mode. Monitoring is adjusted only when value access and DAQ
            // already exist, but the animation broadcast is posted on every transition into or out
            // of animation.
            WBMode previousWBMode = m_WBMode;
            m_WBMode = newMode;

            if (m_BusNavigatorValueAccessCD != null && m_BusNavigatorMonitoringDaqCD != null)
            {
                this.ProcessCurrentWBMode(previousWBMode);
            }

            if (previousWBMode == WBMode.wbModeAnimation && m_WBMode != WBMode.wbModeAnimation)
            {
                BroadcastThisMessage(m_strAnimationStopped);
            }
            else if(previousWBMode != WBMode.wbModeAnimation && m_WBMode == WBMode.wbModeAnimation)
            {
                BroadcastThisMessage(m_strAnimationStarted);
            }

        }
        /// <summary>
        /// This method process the current WB mode
        /// </summary>
        /// <param name="previousWBMode"></param>
        private void ProcessCurrentWBMode(WBMode previousWBMode)
        {
            // Only protocols whose options synchronise with global time follow the animation mode.
            // For them, entering animation starts monitoring, leaving it stops monitoring, and the
            // DAQ is told. Example: CAN synchronised and LIN not, so only CAN monitoring starts
            // when animation begins. With neither synchronised nothing happens.
            if (!this.IsDAQInitialized)
            {
                return;
            }

            bool canSynchronizedWithGlobalTime = false;
            bool linSynchronizedWithGlobalTime = false;
            IBnRTMonitoringOptions optionsCAN = (this as IBnBusConfigurationMonitoringEvents).BusNavigatorRTMonitoringOptionsList.Item(ProtocolType.CAN);
            IBnRTMonitoringOptions optionsLIN = (this as IBnBusConfigurationMonitoringEvents).BusNavigatorRTMonitoringOptionsList.Item(ProtocolType.LIN);
            if (optionsCAN != null)
            {
                canSynchronizedWithGlobalTime = optionsCAN.SynchronizeWithGlobalTime;
            }
            if (optionsLIN != null)
            {
                linSynchronizedWithGlobalTime = optionsLIN.SynchronizeWithGlobalTime;
            }

            if (canSynchronizedWithGlobalTime && linSynchronizedWithGlobalTime)
            {
                if (previousWBMode == WBMode.wbModeAnimation && m_WBMode != WBMode.wbModeAnimation)
                {
                    this.InternalStopMonitoring_CAN();
                    this.InternalStopMonitoring_LIN();
                    (m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).OnAnimationStopped();
                }
                else if (previousWBMode != WBMode.wbModeAnimation && m_WBMode == WBMode.wbModeAnimation)
                {
                    this.InternalStartMonitoring_CAN();
                    this.InternalStartMonitoring_LIN();
                    (m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).OnAnimationStarted();
                }
            }
            else if (canSynchronizedWithGlobalTime && !linSynchronizedWithGlobalTime)
            {
                if (previousWBMode == WBMode.wbModeAnimation && m_WBMode != WBMode.wbModeAnimation)
                {
                    this.InternalStopMonitoring_CAN();
                    (m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).OnAnimationStopped();
                }
                else if (previousWBMode != WBMode.wbModeAnimation && m_WBMode == WBMode.wbModeAnimation)
                {
                    this.InternalStartMonitoring_CAN();
                    (m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).OnAnimationStarted();
                }
            }
            else if (!canSynchronizedWithGlobalTime)
            {
                if (linSynchronizedWithGlobalTime)
                {
                    if (previousWBMode == WBMode.wbModeAnimation && m_WBMode != WBMode.wbModeAnimation)
                    {
                        this.InternalStopMonitoring_LIN();
                        (m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).OnAnimationStopped();
                    }
                    else if (previousWBMode != WBMode.wbModeAnimation && m_WBMode == WBMode.wbModeAnimation)
                    {
                        this.InternalStartMonitoring_LIN();
                        (m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).OnAnimationStarted();
                    }
                }
            }
        }

        /// <summary>
        /// Sent when the progress string is constructed.
        /// </summary>
        void IControlDeskBusConfigurationAdapterNotifications.WBStartupComplete()
        {
        }

        /// <summary>
        /// Sent when the WB will gets unloaded. Actual release of resources used by the implementation should be done in this method
        /// </summary>
        void IControlDeskBusConfigurationAdapterNotifications.WBShutdown()
        {
            // Closes without a save prompt, so unsaved changes are discarded when the host
            // unloads.
            CloseConfiguration();
        }

        #endregion

        #region IControlDeskBusConfigurationAdapterGUIEvents methods

        /// <summary>
        /// Queries the current state of Start monitoring command (i.e. enabled/disabled).
        /// Check if Start monitoring menu item is to enabled or disabled.
        /// </summary>
        bool IControlDeskBusConfigurationAdapterGUIEvents.OnUpdateStartCANMonitoring()
        {
            // Enabled only with a running application, CAN monitoring hardware, CAN options not
            // synchronised with global time, and an initialised DAQ. A missing options entry or
            // configuration throws inside and yields false. IsDAQInitialized is evaluated last, so
            // the DAQ is set up only once the other conditions hold.
            bool result = false;
            try
            {
                result = m_IsApplicationRunning && m_IsCANMonitoringSupported && 
                    !(this as IBnBusConfigurationMonitoringEvents).BusNavigatorRTMonitoringOptionsList.Item(ProtocolType.CAN).SynchronizeWithGlobalTime
                    && this.IsDAQInitialized;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(@"Error......" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Queries the current state of Stop monitoring command (i.e. enabled/disabled)
        /// Check if stop monitoring is to be enabled or disabled.
        /// </summary>
        bool IControlDeskBusConfigurationAdapterGUIEvents.OnUpdateStopCANMonitoring()
        {
           // Start and stop share one enable state.
           return  (this as IControlDeskBusConfigurationAdapterGUIEvents).OnUpdateStartCANMonitoring();
        }

        /// <summary>
        /// Queries the current state of start monitoring command (i.e. enabled/disabled)
        /// Check if LIN monitoring is to be enabled or disabled.
        /// </summary>
        bool IControlDeskBusConfigurationAdapterGUIEvents.OnUpdateStartLINMonitoring()
        {
            bool result = false;
            try
            {
                result = m_IsApplicationRunning && m_IsLINMonitoringSupported && 
                    !(this as IBnBusConfigurationMonitoringEvents).BusNavigatorRTMonitoringOptionsList.Item(ProtocolType.LIN).SynchronizeWithGlobalTime
                    && this.IsDAQInitialized;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(@"Error......" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Queries the current state of stop monitoring command (i.e. enabled/disabled)
        /// </summary>
        bool IControlDeskBusConfigurationAdapterGUIEvents.OnUpdateStopLINMonitoring()
        {
            return (this as IControlDeskBusConfigurationAdapterGUIEvents).OnUpdateStartLINMonitoring();
        }

        /// <summary>
        ///  Queries the current state of create new bus manager command
        /// </summary>
        bool IControlDeskBusConfigurationAdapterGUIEvents.OnUpdateCreateNewBusManager()
        {
            // Creating is blocked while CAN or LIN monitoring runs. Without a DAQ component yet it
            // is allowed, and the query does not create one.
            bool result = (m_BusNavigatorMonitoringDaqCD == null || !(m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).MonitoringCANorLINIsRunning);
            return result;
        }

        /// <summary>
        /// Queries the current state of open bus manager file command
        /// </summary>
        bool IControlDeskBusConfigurationAdapterGUIEvents.OnUpdateOpenBusManagerFile()
        {
            bool result = (m_BusNavigatorMonitoringDaqCD == null || !(m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).MonitoringCANorLINIsRunning);
            return result;
        }

        /// <summary>
        /// Queries the current state of Closing the bus manager command.
        /// </summary>
        /// <returns>Operation result</returns>
        bool IControlDeskBusConfigurationAdapterGUIEvents.OnUpdateCloseBusManagerFile()
        {
            // Closing additionally needs a loaded configuration.
            bool isMonitoring = (m_BusNavigatorMonitoringDaqCD != null && (m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).MonitoringCANorLINIsRunning);
            return m_BusConfigurationLoaded && !isMonitoring;
        }

        /// <summary>
        /// Queries the current state of Start replay command
        /// </summary>
        bool IControlDeskBusConfigurationAdapterGUIEvents.OnUpdateStartReplay()
        {
            // Besides answering the enable query, this poll tracks replay state. When the engine's
            // running clients go from none to some, m_IsReplayRunning is set and a replay-started
            // notification goes out, and the reverse sends replay-stopped. Both happen only on a
            // supported platform with a running application.
            bool configurationSupportsReplay = false;
            if (m_BusNavigatorScriptEngine != null)
            {
                if (string.Compare(m_SaveSDFInformation.Platform, STR_DS1005, true) == 0 || m_SaveSDFInformation.Platform.StartsWith(STR_DS1006, true, CultureInfo.InvariantCulture)
                    || string.Compare(m_SaveSDFInformation.Platform, STR_DS1401, true) == 0 || string.Compare(m_SaveSDFInformation.Platform, STR_DS1006MC, true) == 0
                    || string.Compare(m_SaveSDFInformation.Platform, STR_MULTIPROCESSOR, true) == 0)
                {
                    configurationSupportsReplay = m_IsApplicationRunning;
                }
            }

            if (configurationSupportsReplay)
            {
                if (!m_IsReplayRunning && m_BusNavigatorScriptEngine.RunningReplayClients > 0)
                {
                    m_IsReplayRunning = true;
                    if (m_BusNavigatorMonitoringDaqCD != null)
                    {
                        (m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).NotifySwamp(SwampNotification.SwampNotification_ReplayStarted, m_SaveSDFInformation.Platform);
                    }
                }
                else if (m_IsReplayRunning && m_BusNavigatorScriptEngine.RunningReplayClients == 0)
                {
                    m_IsReplayRunning = false;
                    if (m_BusNavigatorMonitoringDaqCD != null)
                    {
                        (m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).NotifySwamp(SwampNotification.SwampNotification_ReplayStopped, m_SaveSDFInformation.Platform);
                    }
                }
            }

            return configurationSupportsReplay;
        }

        /// <summary>
        /// Queries the current state of Stop replay command
        /// </summary>
        bool IControlDeskBusConfigurationAdapterGUIEvents.OnUpdateStopReplay()
        {
            // Shares the poll with the start query, so either query can send the replay
            // notifications.
            return (this as IControlDeskBusConfigurationAdapterGUIEvents).OnUpdateStartReplay();
        }

        /// <summary>
        /// Update the application running state
        /// </summary>
        /// <param name="loadedconfiguration"></param>
        private void UpdateApplicationRunningStatus(bool loadedconfiguration)
        {
            // After a load the application counts as running unless the platform is NoBoardText,
            // in any case; after a close it never does.
            if (loadedconfiguration)
            {
                if (string.Compare(NoBoardText, m_SaveSDFInformation.Platform, true) == 0)
                {
                    m_IsApplicationRunning = false;
                }
                else
                {
                    m_IsApplicationRunning = true;
                }

            }
            else
            {
                m_IsApplicationRunning = false;
            }
        }

        #endregion

        #region IControlDeskBusConfigurationAdapterEvents methods
 
        /// <summary>
        /// Called before an attempt is made to load a saved experiment (e.g. when an experiment is
        /// opened from a file). Determines whether a given file is a valid BusManager file. This method needs to be implemented only if the application supports
        /// "receptor services" - that is access to an application specific documents on load or save. Check whether the file is a valid Bus Manger file or not.
        /// </summary>
        /// <param name="a_sFileName">File name to check</param>
        /// <returns>Operation Result</returns>
        bool IControlDeskBusConfigurationAdapterEvents.CheckWhetherBusManagerFile(string a_sFileName)
        {
            // Accepts every file.
            return true;
        }

        /// <summary>
        /// Query the "dirty" flag of existing BusManager.
        /// BusManager modif state is requested by the application framework, when the experiment modif
        /// state is queried.  It allows to save the experiment file if the bus document is dirty even if
        /// the experiment is not dirty.
        /// </summary>
        /// <returns>TRUE - if BusConfiguration got modified or false</returns>
        bool IControlDeskBusConfigurationAdapterEvents.GetModified()
        {

            // False without a configuration, so the host sees no unsaved bus changes then.
            if (m_busConfigurationManager == null)
            {
                return false;
            }
            else
            {
                //If Modified flag in busConfigurationManager  is true then experiment will be saved without asking
                //for Saving changes messagebox
                //though selecting Cancel in PrepareClose
                return this.m_busConfigurationManager.Modified;
            }

        }

        #endregion
   
        /// <summary>
        /// This method will be called by GUI if close button is pressed.
        /// </summary>
        /// <param name="ViewHandle"></param>
        void IControlDeskBusConfigurationAdapter.CloseMonitoringView(int ViewHandle)
        {
            // Called with the view control's handle; unknown handles are ignored. The handle
            // mapping and stored title are removed, and ViewVisible is cleared on the provider,
            // which must be an IBnMonitor.
            if (m_MonitorViewContainerVsMonitorProviderMapList.Contains(ViewHandle))
            {
                IntPtr parentWindow = GetParent((IntPtr)ViewHandle);
                IntPtr root = GetParent(parentWindow);
                m_MonitorViewNameVsWindowHandle.Remove((int)root);
                ResetAllMonitoringViewTitles();
                IBnMonitoringConfigurationProvider provider = (IBnMonitoringConfigurationProvider)m_MonitorViewContainerVsMonitorProviderMapList[ViewHandle];
                m_MonitorViewContainerVsMonitorProviderMapList.Remove(ViewHandle);
                (provider as IBnMonitor).ViewVisible = false;
            }
        }

        #region IBnErrorHandler

        /// <summary>
        /// Sends a message to the Error module. 
        /// </summary>
        /// <param name="Error">Error object</param>
        /// <returns>Return code of user interaction like button clicks</returns>
        DialogResultCode IBnErrorHandler.CommitMessage(IBnError Error)
        {
            // Calls from another thread are marshalled onto the navigator control's thread with a
            // blocking Invoke. The dialog then runs on the UI thread, and the caller still
            // receives the pressed button.
            DialogResultCode result = DialogResultCode.resultNone;

            if (m_busNavigatorControl != null && (m_busNavigatorControl as UserControl).InvokeRequired)
            {
                return (DialogResultCode)(m_busNavigatorControl as UserControl).Invoke(new CommitMessageDelegate((this as IBnErrorHandler).CommitMessage), Error);
            }

            // Without an error module nothing is shown and resultNone is returned. The same
            // happens when ErrorMapper returns -1 for the message code, which is looked up by its
            // invariant-culture string form.
            if (m_ErrorModuleSupporter != null)
            {
                int errorHandle = ErrorMapper.Instance.GetErrorID(Error.MessageCode.ToString(CultureInfo.InvariantCulture));
                if (errorHandle != -1)
                {
                    string param1 = null;
                    string param2 = null;
                    //to enable it to use errorlog.
                    if (Error.MessageParameter != null)
                    {
                        // Parameters reach the error module only when there are exactly one or
                        // two; any other count passes null for both.
                        if (Error.MessageParameter.Length == 1)
                        {
                            param1 = Error.MessageParameter[0];
                        }
                        else if (Error.MessageParameter.Length == 2)
                        {
                            param1 = Error.MessageParameter[0];
                            param2 = Error.MessageParameter[1];
                        }
                    }
                    int logId;

                    DSERRBMW_DialogEnum dialogButtons = GetDialogButtonsToShow(Error.DialogInfo);
                    // DialogFormat.dsNone means log only: the entry is created without being
                    // displayed, and resultNone is returned.
                    if (Error.DialogInfo == DialogFormat.dsNone)
                    {
                        //Log to file
                        m_ErrorModuleSupporter.CreateLog(
                                                        errorHandle,
                                                        param1,
                                                        param2,
                                                        dialogButtons,
                                                        out logId);

                    }
                    else
                    {
                        // Errors, fatal errors and severity None become error entries, while
                        // warnings and info become warning entries. Both are displayed at once,
                        // and the pressed button is mapped back. Any other severity displays
                        // nothing.
                        switch (Error.Severity)
                        {
                            case Severity.dsErrorLevelError:
                            case Severity.dsErrorLevelFatalError:
                            case Severity.dsErrorLevelNone:
                                //Log to file
                                m_ErrorModuleSupporter.CreateError(
                                                                errorHandle,
                                                                param1,
                                                                param2,
                                                                dialogButtons,
                                                                out logId);
                                DSERRBMW_UserEnum errorResult;
                                m_ErrorModuleSupporter.DisplayLastError(logId, true, out errorResult);
                                result = GetDialogResultCode(errorResult);
                                break;
                            case Severity.dsErrorLevelWarning:
                            case Severity.dsErrorLevelInfo:
                                //all warnings are displayed
                                m_ErrorModuleSupporter.CreateWarning(
                                                                errorHandle,
                                                                param1,
                                                                param2,
                                                                dialogButtons,
                                                                out logId);

                                DSERRBMW_UserEnum warningResult;
                                m_ErrorModuleSupporter.DisplayLastError(logId, true, out warningResult);
                                result = GetDialogResultCode(warningResult);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// This is to map the ControlDesk Return type to BusNavigator DialogResultCode
        /// </summary>
        /// <param name="dialogResult">ControlDesk return type</param>
        /// <returns></returns>
        private DialogResultCode GetDialogResultCode(DSERRBMW_UserEnum dialogResult)
        {
            // Answers not listed here map to resultNone.
            DialogResultCode result = DialogResultCode.resultNone;
            switch (dialogResult)
            {
                case DSERRBMW_UserEnum.dsERRBMW_CANCEL:
                    result = DialogResultCode.resultCancel;
                    break;
                case DSERRBMW_UserEnum.dsERRBMW_IGNORE:
                    result = DialogResultCode.resultIgnore;
                    break;
                case DSERRBMW_UserEnum.dsERRBMW_NO:
                    result = DialogResultCode.resultNo;
                    break;
                case DSERRBMW_UserEnum.dsERRBMW_OK:
                    result = DialogResultCode.resultOK;
                    break;
                case DSERRBMW_UserEnum.dsERRBMW_RETRY:
                    result = DialogResultCode.resultRetry;
                    break;
                case DSERRBMW_UserEnum.dsERRBMW_YES:
                    result = DialogResultCode.resultYes;
                    break;
                case DSERRBMW_UserEnum.dsERRBMW_YESTOALL:
                    result = DialogResultCode.resultYesToAll;
                    break;
            }
            return result;
        }

        /// <summary>
        /// This is to get the ControlDesk DialogEnum from BusNavigator DialogFormat
        /// </summary>
        /// <param name="dialogFormat">BusNavigator DialogFormat</param>
        /// <returns></returns>
        private DSERRBMW_DialogEnum GetDialogButtonsToShow(DialogFormat dialogFormat)
        {
            // dsCancel and dsNone show a single OK button, as does any format not listed here.
            DSERRBMW_DialogEnum result = DSERRBMW_DialogEnum.dsERRBMW_OK;
            switch (dialogFormat)
            {
                case DialogFormat.dsAbort:
                    result = DSERRBMW_DialogEnum.dsERRBMW_Abort;
                    break;
                case DialogFormat.dsCancel:
                    result = DSERRBMW_DialogEnum.dsERRBMW_OK;
                    break;
                case DialogFormat.dsNone:
                    result = DSERRBMW_DialogEnum.dsERRBMW_OK;
                    break;
                case DialogFormat.dsOK:
                    result = DSERRBMW_DialogEnum.dsERRBMW_OK;
                    break;
                case DialogFormat.dsOKCancel:
                    result = DSERRBMW_DialogEnum.dsERRBMW_OKCancel;
                    break;
                case DialogFormat.dsRetryCancel:
                    result = DSERRBMW_DialogEnum.dsERRBMW_RetryCancel;
                    break;
                case DialogFormat.dsYesNo:
                    result = DSERRBMW_DialogEnum.dsERRBMW_YesNo;
                    break;
                case DialogFormat.dsYesNoCancel:
                    result = DSERRBMW_DialogEnum.dsERRBMW_YesNoCancel;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Actual implementation of OpenHelp method
        /// </summary>
        /// <param name="WndHandle">Window handle.</param>
        /// <param name="HelpId">Help id.</param>
        void IBnErrorHandler.OpenHelp(int WndHandle, int HelpId)
        {
            // Runs on the control's thread like CommitMessage. Help ids that ErrorMapper maps to
            // -1 show nothing, and m_ErrorModuleSupporter must have been set through
            // SetComponentReference.
            if (m_busNavigatorControl == null || !(m_busNavigatorControl as UserControl).InvokeRequired)
            {
                int helpID = ErrorMapper.Instance.GetHelpID(HelpId.ToString(CultureInfo.InvariantCulture));

                if (helpID != -1)
                {
                    m_ErrorModuleSupporter.DisplayHelp(WndHandle, helpID);
                }
            }
            else
            {
                (m_busNavigatorControl as UserControl).Invoke(new OpenHelpDelegate((this as IBnErrorHandler).OpenHelp), WndHandle, HelpId);
            }
        }

        /// <summary>
        /// Actual implementation of CreateMessage method 
        /// </summary>
        /// <returns>Returns the error object</returns>
        IBnError IBnErrorHandler.CreateMessage()
        {
            // Each call returns a new error object.
            return new BusError();
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// This is to perform the evaluation of the monitoring support for the current
        /// loaded experiment.
        /// </summary>
        private void EvaluateMonitorSupport()
        {
            // Both flags start false. A protocol counts as supported when the master processor or
            // any slave processor has hardware with a monitoring host service id of 0 or more.
            // Slaves are searched only when the master does not already qualify, and the first
            // qualifying slave ends the search.
            m_IsCANMonitoringSupported = false;
            m_IsLINMonitoringSupported = false;
            if (m_busConfigurationManager != null)
            {
                IBnBusConfiguration config = m_busConfigurationManager as IBnBusConfiguration;
                if (config.MasterProcessor != null)
                {
                    m_IsCANMonitoringSupported = EvaluateMonitorSupport(config.MasterProcessor.CANHardware);
                    m_IsLINMonitoringSupported = EvaluateMonitorSupport(config.MasterProcessor.LINHardware);
                }

                if (!m_IsCANMonitoringSupported)
                {
                    foreach (IBnProcessor processor in config.SlaveProcessors)
                    {
                        if (EvaluateMonitorSupport(processor.CANHardware))
                        {
                            m_IsCANMonitoringSupported = true;
                            break;
                        }
                    }
                }

                if (!m_IsLINMonitoringSupported)
                {
                    foreach (IBnProcessor processor in config.SlaveProcessors)
                    {
                        if (EvaluateMonitorSupport(processor.LINHardware))
                        {
                            m_IsLINMonitoringSupported = true;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check whether monitoring is supported by the harware or not.
        /// </summary>
        /// <param name="hardware">Hardware for which the monitoring needs to be evaluated.</param>
        /// <returns></returns>
        private bool EvaluateMonitorSupport(IBnHardware hardware)
        {
            // A null hardware fails, as does any service id below 0.
            return hardware != null && hardware.MonitoringHostServiceId > -1;
        }

        /// <summary>
        /// This is to get the assigned sdf platform..
        /// </summary>
        /// <param name="xmlFilePath">XML file path</param>
        /// <returns></returns>
        private string GetAssignedPlatform(string xmlFilePath)
        {
            // Reads the Platform value stored in a saved configuration's SDFInformation block. A
            // missing file yields an empty string.
            string platform = string.Empty;
            string configuration = string.Empty;
            if (File.Exists(xmlFilePath))
            {
                StreamReader reader = new StreamReader(xmlFilePath);
                configuration = reader.ReadToEnd();
                reader.Close();
                int startIndex = configuration.LastIndexOf(SDFInformationStartTag);
                int endIndex = configuration.LastIndexOf(TornetecEnd);
                // Cuts from the last <SDFInformation> up to the last </torneTec> and wraps the cut
                // in <SDFData>…</SDFData> so the DataSet reads one root element. For example,
                // "...<SDFInformation><Platform>x</Platform></SDFInformation></torneTec>" becomes
                // "<SDFData><SDFInformation><Platform>x</Platform></SDFInformation></SDFData>". If
                // either tag is absent, LastIndexOf gives -1 and Substring throws.
                string sdfInfo = SDFDataStartTag + configuration.Substring(startIndex, endIndex - startIndex) + SDFDataEndTag;
                SDFData sdfData = new SDFData();
                // With constraints off, ReadXml loads the slice without the typed DataSet's key
                // and relation checks.
                sdfData.EnforceConstraints = false;
                sdfData.ReadXml(new StringReader(sdfInfo));

                // The first SDFInformation row is used, and an empty table throws.
                platform = (sdfData.SDFInformation.Rows[0] as SDFData.SDFInformationRow).Platform;

            }
            return platform;
        }


        /// <summary>
        /// Stops the CAN monitoring.
        /// </summary>
        private void InternalStopMonitoring_CAN()
        {
            // Does nothing unless the application runs. When any CAN client is running, CAN
            // monitoring is stopped through the document. Otherwise a warning is logged, unless
            // the CAN options synchronise with global time, where the animation mode drives
            // monitoring.
            if (m_IsApplicationRunning)
            {
                if ((m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).RunningCANMonitoringClients > 0)
                {
                    (m_busConfigurationManager as IBnBusConfiguration).StopCANMonitoring();
                }
                else
                {
                    IBnRTMonitoringOptions options = (this as IBnBusConfigurationMonitoringEvents).BusNavigatorRTMonitoringOptionsList.Item(ProtocolType.CAN);
                    if (options != null && !options.SynchronizeWithGlobalTime)
                    {
                        BusNavigatorErrorHandlerCD.AddToLogView(11023, Severity.dsErrorLevelWarning);
                    }
                }
            }
        }

        /// <summary>
        /// Starts the CAN Monitoring
        /// </summary>
        private void InternalStartMonitoring_CAN()
        {
            // Counts CAN loggers and CAN views. Monitoring starts when that total exceeds the
            // running CAN clients and the DAQ reports CAN prepared. Example: 2 views and 1 logger
            // against 3 running gives 3 > 3 false, so the warning branch runs. When not prepared,
            // nothing happens and no warning is logged.
            if (m_IsApplicationRunning)
            {
                int viewAddedCAN = 0;
                int clientAddedCAN = 0;
                int totalClientsCAN = 0;
                foreach (var item in m_LoggerProviderVsClientMapList)
                {
                    if (item.Key.MonitoringConfig.BusType == BusType.dsBusType_CAN)
                    {
                        clientAddedCAN++;
                    }
                }
                foreach (var keyValuePair in m_MonitorProviderVsMonitorView)
                {
                    if (keyValuePair.Key.MonitoringConfig.BusType == BusType.dsBusType_CAN)
                    {
                        viewAddedCAN++;
                    }
                }
                totalClientsCAN = clientAddedCAN + viewAddedCAN;
                if (totalClientsCAN > (m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).RunningCANMonitoringClients)
                {
                    if ((m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).MonitoringIsPrepared_CAN)
                    {
                        (m_busConfigurationManager as IBnBusConfiguration).StartCANMonitoring();
                    }
                }
                else
                {
                    //Preventing error when user switches from RT logical acquisition to RT graphical and one of CAN clients
                    //is running.
                    IBnRTMonitoringOptions options = (this as IBnBusConfigurationMonitoringEvents).BusNavigatorRTMonitoringOptionsList.Item(ProtocolType.CAN);
                    if (options != null && !options.SynchronizeWithGlobalTime)
                    {
                        BusNavigatorErrorHandlerCD.AddToLogView(11022, Severity.dsErrorLevelWarning);
                    }

                }
            }
        }

        /// <summary>
        /// Stops the LIN monitoring.
        /// </summary>
        private void InternalStopMonitoring_LIN()
        {
            // Differs from the CAN variant: when the LIN options synchronise with global time, LIN
            // monitoring is stopped even with no client running, and a missing LIN options entry
            // does nothing at all.
            if (m_IsApplicationRunning)
            {
                IBnRTMonitoringOptions options = (this as IBnBusConfigurationMonitoringEvents).BusNavigatorRTMonitoringOptionsList.Item(ProtocolType.LIN);
                if (options != null)
                {
                    if ((m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).RunningLINMonitoringClients > 0 || options.SynchronizeWithGlobalTime)
                    {
                        (m_busConfigurationManager as IBnBusConfiguration).StopLINMonitoring();
                    }
                    else
                    {
                        if (!options.SynchronizeWithGlobalTime)
                        {
                            BusNavigatorErrorHandlerCD.AddToLogView(11023, Severity.dsErrorLevelWarning);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts the LIN Monitoring.
        /// </summary>
        private void InternalStartMonitoring_LIN()
        {
            // Same counting and start rule as the CAN variant, over LIN bus types and the LIN
            // running count.
            if (m_IsApplicationRunning)
            {
                int viewAddedLIN = 0;
                int clientAddedLIN = 0;
                int totalClientsLIN = 0;
                foreach (var item in m_LoggerProviderVsClientMapList)
                {
                    if (item.Key.MonitoringConfig.BusType == BusType.dsBusType_LIN)
                    {
                        clientAddedLIN++;
                    }
                }
                foreach (var keyValuePair in m_MonitorProviderVsMonitorView)
                {
                    if (keyValuePair.Key.MonitoringConfig.BusType == BusType.dsBusType_LIN)
                    {
                        viewAddedLIN++;
                    }
                }
                totalClientsLIN = clientAddedLIN + viewAddedLIN;
                if (totalClientsLIN > (m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).RunningLINMonitoringClients)
                {
                    if ((m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).MonitoringIsPrepared_LIN)
                    {
                        (m_busConfigurationManager as IBnBusConfiguration).StartLINMonitoring();
                    }
                }
                else
                {
                    IBnRTMonitoringOptions options = (this as IBnBusConfigurationMonitoringEvents).BusNavigatorRTMonitoringOptionsList.Item(ProtocolType.LIN);
                    if (options != null && !options.SynchronizeWithGlobalTime)
                    {
                        BusNavigatorErrorHandlerCD.AddToLogView(11022, Severity.dsErrorLevelWarning);
                    }
                }
            }
        }

        /// <summary>
        /// This is to update the layout macros based on the PDU selection.
        /// </summary>
        private void UpdateLayoutMacros()
        {
            (LayoutGenerator as IControlDeskLayoutGenerator).RXNameMacro = (m_busConfigurationManager as IBusConfigurationInternal).RXMacroName;
            (LayoutGenerator as IControlDeskLayoutGenerator).TXNameMacro = (m_busConfigurationManager as IBusConfigurationInternal).TXMacroName;
        }
        #endregion

        /// <summary>
        /// This method is to load configuration
        /// </summary>
        /// <param name="action">Specifies whether to create or to open new document.</param>
        /// <param name="configurationFilePath">XML/SDF file path.</param>
        private bool LoadConfiguration(Action action, string configurationFilePath)
        {
            // Overload that also loads the model onto hardware, used for dialog and experiment
            // loads.
            return LoadConfiguration(action, configurationFilePath, true);
        }

        /// <summary>
        /// This method is to load configuration
        /// </summary>
        /// <param name="action">Specifies whether to create or to open new document.</param>
        /// <param name="configurationFilePath">XML/SDF file path.</param>
        /// <param name="loadModelToo">Specifies whether the SDF file is loaded on the hardware.</param>
        private bool LoadConfiguration(Action action, string configurationFilePath, bool loadModelToo)
        {
            // Resolves the SDF and validates the configuration against the schema, and only then
            // replaces the current document. On success it wires the new document to layout
            // generator, value access, script engine and navigator control, derives online and
            // monitoring state, and logs which files were loaded. Every failure path ends in the
            // not-loaded dialog of the finally block.
            bool isConfigurationCreatedOrLoaded = false;
            bool isSchemaFileLoaded = false;
            BusConfiguration docModel = null;

            try
            {
                string configuration = string.Empty;
                // For Open this reads the saved XML into configuration and resolves its SDF. For
                // Create the file itself is the SDF, and configuration stays empty until BuildXML
                // fills it.
                string sdfFilePath = GetSDFFilePath(action, configurationFilePath, out configuration);

                if (File.Exists(sdfFilePath))
                {
                    docModel = new BusConfiguration();
                    // The schema text is read lazily from ValidateFileContents.xsd beside the
                    // assembly and cached.
                    isSchemaFileLoaded = docModel.SetBusConfigurationValidation(this.ConfigurationXMLSchema);
                    if (isSchemaFileLoaded)
                    {
                        if (action == Action.Create)
                        {
                            // Create builds the XML from the SDF with the platform chosen in the
                            // dialog; BuildXML also replaces m_sdfFileInfo, which the Create
                            // logging below reads.
                            configuration = BuildXML(configurationFilePath);
                        }

                        docModel.SetErrorHandler(this);
                        
                        if (docModel.IsValidBusConfiguration(configuration))
                        {
                            // The old configuration is closed only after the new one validated, so
                            // an invalid file leaves the current one open. CloseConfiguration
                            // clears the SDF path and save name, which are set again just below.
                            if (m_busConfigurationManager != null)
                            {
                                this.CloseConfiguration();
                            }
                            m_busConfigurationManager = docModel;
                            m_sdfFilePath = sdfFilePath;
                            //If file is loaded from module or from existing project then should not ask for save file name
                            m_SaveFileName = (action == Action.Open) ? configurationFilePath : string.Empty;
                            m_SaveSDFInformation.File = m_sdfFilePath;
                            // LoadSDFFile may replace the stored platform with the one value
                            // access actually loaded the application on.
                            if (loadModelToo)
                            {
                                isConfigurationCreatedOrLoaded = this.LoadSDFFile();
                            }
                            else
                            {
                                isConfigurationCreatedOrLoaded = true;
                            }
                            if (isConfigurationCreatedOrLoaded)
                            {
                                // Reading the property creates the generator on first use, bound
                                // to the stored application pointer and value access.
                                if (LayoutGenerator != null)
                                {                                    
                                    (LayoutGenerator as IControlDeskLayoutGenerator).SDFFilePath = m_sdfFilePath;
                                    m_busConfigurationManager.SetLayoutGenerator(LayoutGenerator);
                                    (LayoutGenerator as IControlDeskLayoutGenerator).LoadLayoutsForConfig(m_SaveFileName);
                                    
                                }

                                if (this.BusNavigatorValueAccessCD != null)
                                {
                                    m_busConfigurationManager.SetValueAccess(this.BusNavigatorValueAccessCD);
                                }

                                (m_busConfigurationManager as IBnBusConfiguration).GlobalMonitorRegistryPath = GlobalMonitorRegistryPath;
                                m_busConfigurationManager.SetBusConfigurationEvents(this);
                                // Online is set before SetBusConfiguration and again after it;
                                // both times it is true for any platform other than NoBoardText.
                                m_busConfigurationManager.IsOnline = !(m_SaveSDFInformation.Platform.ToLower().Equals(NoBoardText.ToLower()));
                                m_busConfigurationManager.SetErrorHandler(this);
                                // Reading the property creates the engine if needed. When creation
                                // fails it returns null, and the document gets no script engine.
                                if (this.BusNavigatorScriptEngine != null)
                                {
                                    this.BusNavigatorScriptEngine.SetConnection((int)m_CurrentConnection);
                                    this.BusNavigatorScriptEngine.SetBoard(m_SaveSDFInformation.Platform);
                                    m_busConfigurationManager.SetScriptEngine(this.BusNavigatorScriptEngine);
                                }

                                // Set Configuration
                                m_busConfigurationManager.SetBusConfiguration(configuration, false);
                                m_busConfigurationManager.IsOnline = !(m_SaveSDFInformation.Platform.ToLower().Equals(NoBoardText.ToLower()));
                                //Sets the context menu provider
                                m_busNavigatorControl.SetContextMenuProvider(this.ContextMenuProvider);
                                //Adds the configuration to the navigator control
                                m_busNavigatorControl.AddBusConfiguration(null, m_busConfigurationManager as IBnBusConfiguration);
                                isConfigurationCreatedOrLoaded = true;
                                // Create marks the document modified, so it is offered for saving
                                // on close; Open leaves it unmodified.
                                m_busConfigurationManager.Modified = (Action.Create == action);
                                UpdateLayoutMacros();
                                (LayoutGenerator as IControlDeskLayoutGenerator).RXNameMacro = (m_busConfigurationManager as IBusConfigurationInternal).RXMacroName;
                                (LayoutGenerator as IControlDeskLayoutGenerator).TXNameMacro = (m_busConfigurationManager as IBusConfigurationInternal).TXMacroName;
                                // From here the application counts as running unless the platform
                                // is NoBoardText.
                                this.UpdateApplicationRunningStatus(true);
                                (m_busConfigurationManager as IBusConfigurationInternal).LayoutNameChanged += OnLayoutNameChanged;
                                // An optional LayoutConfig.xml beside the assembly is handed to
                                // the document when it exists.
                                string layoutConfigPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\LayoutConfig.xml";
                                if (File.Exists(layoutConfigPath))
                                {
                                    (m_busConfigurationManager as IBnBusConfiguration).LayoutConfiguration = layoutConfigPath;
                                }
                                // Monitoring support must be known before the global-time warnings
                                // below, which are logged only for supported protocols.
                                this.EvaluateMonitorSupport();
                                if (m_IsCANMonitoringSupported)
                                {
                                    if ((this as IBnBusConfigurationMonitoringEvents).BusNavigatorRTMonitoringOptionsList.Item(ProtocolType.CAN) != null)
                                    {
                                        if ((this as IBnBusConfigurationMonitoringEvents).BusNavigatorRTMonitoringOptionsList.Item(ProtocolType.CAN).SynchronizeWithGlobalTime)
                                        {
                                            BusNavigatorErrorHandlerCD.AddToLogFile(Convert.ToInt32(ControlDeskErrorID.SYNCGTIME_ON), Severity.dsErrorLevelWarning, new string[] { "CAN" });
                                            BusNavigatorErrorHandlerCD.AddToLogView(Convert.ToInt32(ControlDeskErrorID.SYNCGTIME_ON), Severity.dsErrorLevelWarning, new string[] { "CAN" });
                                        }
                                    }
                                }
                                if (m_IsLINMonitoringSupported)
                                {
                                    if ((this as IBnBusConfigurationMonitoringEvents).BusNavigatorRTMonitoringOptionsList.Item(ProtocolType.LIN) != null)
                                    {
                                        if ((this as IBnBusConfigurationMonitoringEvents).BusNavigatorRTMonitoringOptionsList.Item(ProtocolType.LIN).SynchronizeWithGlobalTime)
                                        {
                                            BusNavigatorErrorHandlerCD.AddToLogFile(Convert.ToInt32(ControlDeskErrorID.SYNCGTIME_ON), Severity.dsErrorLevelWarning, new string[] { "LIN" });
                                            BusNavigatorErrorHandlerCD.AddToLogView(Convert.ToInt32(ControlDeskErrorID.SYNCGTIME_ON), Severity.dsErrorLevelWarning, new string[] { "LIN" });
                                        }
                                    }
                                }

                                // Passes the CAN and LIN monitoring variables to the DAQ, which
                                // IsDAQInitialized sets up on the way when value access exists.
                                this.SetHostMonitoringOptionInDAQ(m_busConfigurationManager as IBnBusConfiguration);

                                // Create logs every CAN and LIN configuration file named by the
                                // SDF's processors, while Open logs the XML file it read.
                                if (action == Action.Create)
                                {
                                    foreach (var procInfo in m_sdfFileInfo.ProcessorInformation)
                                    {
                                        if (procInfo.ConfigurationFileName.ContainsKey(ProtocolType.CAN))
                                        {
                                            string[] strFileParam = { procInfo.ConfigurationFileName[ProtocolType.CAN] };

                                            BusNavigatorErrorHandlerCD.AddToLogFile(
                                                Convert.ToInt32(ControlDeskErrorID.LOAD_CONFIGURATION), Severity.dsErrorLevelInfo,
                                                strFileParam);
                                        }
                                        if (procInfo.ConfigurationFileName.ContainsKey(ProtocolType.LIN))
                                        {
                                            string[] strFileParam = { procInfo.ConfigurationFileName[ProtocolType.LIN] };

                                            BusNavigatorErrorHandlerCD.AddToLogFile(
                                                Convert.ToInt32(ControlDeskErrorID.LOAD_CONFIGURATION), Severity.dsErrorLevelInfo,
                                                strFileParam);
                                        }
                                    }
                                }
                                else
                                {
                                    string[] strFileParam = { configurationFilePath };
                                    BusNavigatorErrorHandlerCD.AddToLogFile(
                                                Convert.ToInt32(ControlDeskErrorID.LOAD_CONFIGURATION), Severity.dsErrorLevelInfo,
                                                strFileParam);
                                }
                            }
                            else
                            {
                                Trace.WriteLine(@"SDF file could not be loaded on hardware..");
                            }

                        }
                        else
                        {
                            Trace.WriteLine(@"Configuration is not as per schema");

                        }
                    }
                    else
                    {
                        Trace.WriteLine(@"Schema is not valid");
                    }
                }
                else
                {
                    // A missing SDF is only logged here; the finally block still shows the load
                    // error.
                    string[] strFileParam = { sdfFilePath };
                    BusNavigatorErrorHandlerCD.AddToLogFile(Convert.ToInt32(ControlDeskErrorID.SDF_MISSING_ERROR), Severity.dsErrorLevelError,
                                                strFileParam);
                }
            }
            catch (Exception ex)
            {
                // An exception undoes a half-done load by closing the new configuration. One
                // thrown before it replaced the current configuration leaves that one open.
                if (m_busConfigurationManager == docModel)
                {
                    CloseConfiguration();
                }
                Trace.WriteLine(ex.ToString());
            }
            finally
            {
                // Runs on every exit path, so a failed schema, invalid XML, a failed hardware
                // load, a missing SDF and exceptions all end in the same dialog.
                if (!isConfigurationCreatedOrLoaded)
                {
                    string[] strFileParam = { configurationFilePath };
                    BusNavigatorErrorHandlerCD.Show(Convert.ToInt32(ControlDeskErrorID.LOAD_CONFIGURATION_NOT), Severity.dsErrorLevelError, DialogFormat.dsOK, strFileParam);
                }
            }

            return isConfigurationCreatedOrLoaded;
        }

        /// <summary>
        /// Requires a loaded configuration, because SetHostMonitoringOptionInDAQ calls into it
        /// without a null check.
        /// </summary>
        void IBnBusConfigurationMonitoringEvents.SetMonitoringVariables()
        {
            this.SetHostMonitoringOptionInDAQ(m_busConfigurationManager as IBnBusConfiguration);
        }

        /// <summary>
        /// Fetches instance names, oversampling, service ids and block keys for each protocol. They
        /// are passed to the DAQ only when there is at least one instance and DAQ initialises. The
        /// out arrays are reset between the two protocols.
        /// </summary>
        private void SetHostMonitoringOptionInDAQ(IBnBusConfiguration busConfig)
        {
            string[] instanceNames;
            string[] overSampling;
            string[] serviceIds;
            string[] blockKeys;

            busConfig.GetMonitoringVariables(ProtocolType.CAN, out instanceNames, out overSampling, out serviceIds, out blockKeys);

            if (instanceNames != null)
            {
                if (instanceNames.Length > 0)
                {
                    if (this.IsDAQInitialized)
                    {
                        (m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).SetMonitoringVariables(ProtocolType.CAN, instanceNames, overSampling, serviceIds, blockKeys);
                    }
                }
            }

            instanceNames = null;
            overSampling = null;
            serviceIds = null;
            blockKeys = null;


            busConfig.GetMonitoringVariables(ProtocolType.LIN, out instanceNames, out overSampling, out serviceIds, out blockKeys);
            if (instanceNames != null)
            {
                if (instanceNames.Length > 0)
                {
                    if (this.IsDAQInitialized)
                    {
                        (m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).SetMonitoringVariables(ProtocolType.LIN, instanceNames, overSampling, serviceIds, blockKeys);
                    }
                }
            }
        }

        /// <summary>
        /// Called when the Configuration changed.
        /// Evaluates if any change was made by the user in the LAyout names of the PDUs.
        /// </summary>
        /// <param name="sender"> Bus Configuration </param>
        /// <param name="e"></param>
        private void OnLayoutNameChanged(object sender, LayoutMacroChangedEventArgs e)
        {
            // Keeps the layout generator's RX and TX name macros in step with the document after a
            // layout name changes.
            UpdateLayoutMacros();
        }

        /// <summary>
        /// Loads the SDF file on Hardware.
        /// </summary>
        /// <returns></returns>
        private bool LoadSDFFile()
        {
            // Refuses in animation mode with an error dialog. Otherwise value access loads the
            // application and may rewrite the platform through ref. Success needs both
            // LoadApplication and OnRTApplLoaded, after which the control is enabled and the load
            // logged. Any exception yields false.
            bool result = false;

            try
            {
                string platform = m_SaveSDFInformation.Platform;
                if (WBMode.wbModeAnimation == m_WBMode)
                {
                    BusNavigatorErrorHandlerCD.ShowError(Convert.ToInt32(ControlDeskErrorID.LOAD_MODEL_REPLAY), DialogFormat.dsOK);
                }
                else
                {
                    if ((this.BusNavigatorValueAccessCD as IControlDeskPlatformInfo).LoadApplication(m_sdfFilePath, ref platform))
                    {
                        m_SaveSDFInformation.Platform = platform;
                        if ((this.BusNavigatorValueAccessCD as IControlDeskPlatformInfo).OnRTApplLoaded(m_sdfFilePath, m_SaveSDFInformation.Platform))
                        {
                            result = true;
                            (this as IControlDeskBusConfigurationAdapterEvents).SetSDFFilePresent(true);
                        }
                    }
                    if (result)
                    {
                        string[] strFileParam = { m_sdfFilePath };
                        BusNavigatorErrorHandlerCD.AddToLogFile(Convert.ToInt32(ControlDeskErrorID.MODEL_LOADED), Severity.dsErrorLevelInfo,
                                        strFileParam);
                    }
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// This is to build the final XML file to be loaded in the BusNavigator
        /// </summary>
        /// <param name="sdfFilePath"></param>
        /// <returns></returns>
        private string BuildXML(string sdfFilePath)
        {
            // The SDF is read again on every build, so a reload sees the file as it is now.
            m_sdfFileInfo = new SDFInformation(sdfFilePath);
            return ConfigurationBuilder.BuildXML(m_sdfFileInfo, m_SaveSDFInformation.Platform);
        }

        /// <summary>
        /// Dialog for SDF file option.
        /// </summary>
        /// <param name="action">Action selected</param>
        /// <returns></returns>
        private string ShowSDFFileDialog(Action action)
        {
            // Offers the registered platforms without SimulinkBoard entries and duplicates. On OK
            // the dialog's path, parsed SDF and platform are taken over. Otherwise an empty path
            // signals the cancel and no state changes.
            string filePath = string.Empty;

            string[] registeredPlatforms = null;
            object targets = null;
            (this.BusNavigatorValueAccessCD as IControlDeskPlatformInfo).GetRegisteredPlatforms(out targets);
            if (targets != null)
            {
                registeredPlatforms = RemoveSimulinkBoardName(targets as string[]);
            }

            SDFFileSelectionDialog dialog = new SDFFileSelectionDialog(registeredPlatforms, action);
            DialogResult result = dialog.ShowDialog();
            if (DialogResult.OK == result)
            {
                filePath = dialog.SelectedFilePath;
                m_sdfFileInfo = dialog.SDFInfo;
                m_SaveSDFInformation.Platform = dialog.Platform;
            }
            return filePath;
        }

        /// <summary>
        /// This method is to remove SIMULINK from targets
        /// </summary>
        /// <param name="registeredPlatforms"></param>
        /// <returns></returns>
        private string[] RemoveSimulinkBoardName(string[] registeredPlatforms)
        {
            // Drops null, empty and SimulinkBoard entries, in any case, and exact duplicates.
            // Returns null rather than an empty array when nothing is left. Example: {"ds1006",
            // "SIMULINK", "ds1006", ""} gives {"ds1006"}.
            List<string> platforms = null;
            string[] arrRegisteredTargets = null;
            if (registeredPlatforms != null && registeredPlatforms.Length > 0)
            {
                platforms = new List<string>();
                for (int i = 0; i < registeredPlatforms.Length; i++)
                {

                    if (!string.IsNullOrEmpty(registeredPlatforms[i]) && (string.Compare(registeredPlatforms[i], SimulinkBoard, true) != 0))
                    {
                        if (!platforms.Contains(registeredPlatforms[i]))
                        {
                            platforms.Add(registeredPlatforms[i]);
                        }
                    }

                }
            }
            if (platforms != null && platforms.Count > 0)
            {
                arrRegisteredTargets = platforms.ToArray();

            }
            return arrRegisteredTargets;
        }

        /// <summary>
        /// This method is to get SDF file path from XML file.
        /// </summary>
        /// <param name="fileToOpen"></param>
        /// <returns></returns>
        private string GetSDFFilePath(Action action, string fileToOpen, out string configuration)
        {
            // Open reads the whole XML, parses its SDFInformation block as GetAssignedPlatform
            // does, and resolves FileRelativePath against the XML's folder. When that SDF is
            // missing, the stored absolute File entry is used instead. Create returns the given
            // path, and a missing input file returns an empty path.
            configuration = string.Empty;
            string sdfFile = string.Empty;
            if (File.Exists(fileToOpen))
            {
                if (action == Action.Open)
                {
                    StreamReader reader = new StreamReader(fileToOpen);
                    configuration = reader.ReadToEnd();
                    reader.Close();
                    int startIndex = configuration.LastIndexOf(SDFInformationStartTag);
                    int endIndex = configuration.LastIndexOf(TornetecEnd);
                    string sdfInfo = SDFDataStartTag + configuration.Substring(startIndex, endIndex - startIndex) + SDFDataEndTag;
                    SDFData sdfData = new SDFData();
                    sdfData.EnforceConstraints = false;
                    sdfData.ReadXml(new StringReader(sdfInfo));

                    sdfFile = GetRelativeFilePath(fileToOpen, ((sdfData.SDFInformation.Rows[0] as SDFData.SDFInformationRow).FileRelativePath));
                    if (!string.IsNullOrEmpty(sdfFile) && !File.Exists(sdfFile))
                    {
                        string oldSdfFile = @"<File>" + sdfFile + @"</File>";
                        sdfFile = (sdfData.SDFInformation.Rows[0] as SDFData.SDFInformationRow).File;
                        configuration = configuration.Replace(oldSdfFile, @"<File>" + sdfFile + @"</File>");
                    }
                }
                else
                {
                    sdfFile = fileToOpen;
                }
            }
            return sdfFile;
        }

        /// <summary>
        /// This is to get the file path for the relative directory and the mentioned file path
        /// </summary>
        /// <param name="configurationFilePath">Absolute configuration file path</param>
        /// <param name="relativePath">Absolute/Relative file path</param>
        /// <returns></returns>
        private string GetRelativeFilePath(string configurationFilePath, string relativePath)
        {
            // Only .cancfg and .xml configuration files, in any case, are handled. Other
            // extensions, and any exception from the path helpers, give an empty string. A rooted
            // relativePath is returned unchanged.
            string filePath = string.Empty;
            try
            {
                int index = configurationFilePath.LastIndexOf(".");
                string extension = configurationFilePath.Substring(index + 1);
                if (extension.ToUpper() == "CANCFG" || extension.ToUpper() == "XML")
                {
                    // configurationFolder keeps the trailing backslash, so appending a relative
                    // path yields for example "C:\p\" + "..\s\a.sdf", which GetFullPath
                    // normalises to "C:\s\a.sdf".
                    index = configurationFilePath.LastIndexOf(@"\");
                    string configurationFolder = configurationFilePath.Substring(0, index + 1);

                    if (!Path.IsPathRooted(relativePath))
                    {
                        filePath = configurationFolder + relativePath;
                        filePath = Path.GetFullPath(filePath);
                    }
                    else
                    {
                        filePath = relativePath;
                    }
                }
            }
            catch
            {
                
            }
            return filePath;
        }

        /// <summary>
        /// This is to save the existing bus configuration if any modifications are performed.
        /// </summary>
        /// <returns></returns>
        private bool SaveExistingConfiguration()
        {
            bool status = true;

            if (m_busConfigurationManager != null)
            {
                // Only a modified configuration prompts. Yes saves, and the close continues only
                // if that save succeeded. Cancel stops the close; No and any other answer continue
                // without saving.
                if (m_busConfigurationManager.Modified)
                {
                    DialogResultCode result = BusNavigatorErrorHandlerCD.ShowWarning(Convert.ToInt32(ControlDeskErrorID.SAVE_CONFIGURATION), DialogFormat.dsYesNoCancel);
                    switch (result)
                    {
                        case DialogResultCode.resultYes:
                            // Only Success lets the close continue, so a save dialog cancelled
                            // after Yes stops the close just as an error does.
                            int saveResult = SaveConfiguration(SaveType.Save) == SaveResult.Success ? 1 : 0;
                            status = Convert.ToBoolean(saveResult);
                            break;
                        case DialogResultCode.resultCancel:
                            status = false;
                            break;
                        case DialogResultCode.resultNo:
                            status = true;
                            break;
                        default:
                            status = true;
                            break;
                    }
                }
                else
                {
                    status = true;
                }
            }
            return status;
        }

        /// <summary>
        /// This is to save the existing bus configuration if any modifications are performed before replacing the error SDF file.
        /// </summary>
        /// <returns></returns>
        private bool SaveExistingConfigurationBeforeReplaceSDF()
        {
            // Every answer lets the replacement continue; a Yes whose save fails or is cancelled
            // still returns true.
            bool status = true;
            if (m_busConfigurationManager != null)
            {
                if (m_busConfigurationManager.Modified)
                {
                    DialogResultCode result = BusNavigatorErrorHandlerCD.ShowWarning(Convert.ToInt32(ControlDeskErrorID.SAVE_CONFIGURATION_ERRORSDF), DialogFormat.dsYesNoCancel);
                    switch (result)
                    {
                        case DialogResultCode.resultYes:
                            SaveConfiguration(SaveType.Save);
                            status = true;
                            break;
                        case DialogResultCode.resultNo:
                        case DialogResultCode.resultCancel:
                            status = true;
                            break;
                        default:
                            status = true;
                            break;
                    }
                }
                else
                {
                    status = true;
                }
            }
            return status;
        }

        #region Property Members
        /// <summary>
        /// Get the XSD validation rule file
        /// </summary>
        private string ConfigurationXMLSchema
        {
            // The schema text is cached. An empty cache, including the one left by a missing file,
            // is retried on each read, and a missing file yields the empty string that
            // ReloadBusConfiguration reports as a missing schema.
            get
            {
                if (m_ConfigurationXMLSchema == string.Empty)
                {
                    string sSchemaFilePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\" + "ValidateFileContents.xsd";
                    if (File.Exists(sSchemaFilePath))
                    {
                        StreamReader reader = new StreamReader(sSchemaFilePath);
                        m_ConfigurationXMLSchema = reader.ReadToEnd();
                        reader.Close();
                    }
                }
                return m_ConfigurationXMLSchema;
            }
        }

        /// <summary>
        ///  This is to get the BusNavigator Value Access reference
        /// </summary>
        private IBnValueAccess BusNavigatorValueAccessCD
        {
            // Created on first read with the application pointer and this adapter as error
            // handler. If construction itself throws, null is returned and the next read tries
            // again.
            get
            {
                if (m_BusNavigatorValueAccessCD == null)
                {
                    //Use try-catch to prevent crash
                    try
                    {
                        m_BusNavigatorValueAccessCD = new BusNavigatorValueAccessCD() as IBnValueAccess;
                        (m_BusNavigatorValueAccessCD as IControlDeskPlatformInfo).InitValueAccess(m_swampApplicationPtr, this);
                        (m_BusNavigatorValueAccessCD as IControlDeskPlatformInfo).SetErrorHandler(this);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(@"Error......" + ex.Message + Environment.NewLine + ex.StackTrace);

                    }
                }
                return m_BusNavigatorValueAccessCD;
            }
        }

        /// <summary>
        /// This is to get the platform specific CD context menu provider.
        /// </summary>
        private IBnContextMenuProvider ContextMenuProvider
        {
            get
            {
                // One provider per adapter, created on first read and kept across configurations,
                // since CleanUp does not reset it.
                if (m_cdContextMenuProvider == null)
                {
                    m_cdContextMenuProvider = new CDContextMenuProvider();
                }
                return m_cdContextMenuProvider;
            }
        }

        /// <summary>
        /// This is to get the LayoutGenerator for generating the layouts
        /// </summary>
        private IBnLayoutGenerator LayoutGenerator
        {
            get
            {
                // Created on first read and again after CleanUp disposed it. It is bound to the
                // application pointer and the value access that exist at that moment.
                if (m_LayoutGenerator == null)
                {
                    m_LayoutGenerator = new BusNavigatorLayoutGeneratorCD() as IBnLayoutGenerator;
                    (m_LayoutGenerator as IControlDeskLayoutGenerator).InitLayoutGenerator((this as IControlDeskBusConfigurationAdapter).Swamp_ApplicationPtr, this.BusNavigatorValueAccessCD);
                    (m_LayoutGenerator as IControlDeskLayoutGenerator).SetErrorHandler(this);
                }
                return m_LayoutGenerator;
            }
        }

        /// <summary>
        /// This is to get the BusNavigator ScriptEngine for the replay.
        /// </summary>
        private IBnBusNavigatorScriptEngine BusNavigatorScriptEngine
        {
            get
            {
                // Settings come from GetBusScriptEngineSettings. The engine receives the value
                // access field as its raw message provider, which is null when value access does
                // not exist yet or does not implement IBnFreeRawMessageProvider.
                if (m_BusNavigatorScriptEngine == null)
                {                    
                    //Use try-catch to prevent crash
                    try
                    {
                        m_BusNavigatorScriptEngine = new DsBusNavigatorScriptEngine() as IBnBusNavigatorScriptEngine;
                        IBnBusNavigatorScriptEngineSettings settings = this.GetBusScriptEngineSettings();
                        m_BusNavigatorScriptEngineSettings  = settings;
                        m_BusNavigatorScriptEngine.InitScriptEngine(settings, m_BusNavigatorValueAccessCD as IBnFreeRawMessageProvider);
                    }
                    catch (Exception)
                    {
                        // A failed initialisation leaves no engine, so the next use creates one.
                        m_BusNavigatorScriptEngine = null;
                    }
                }
                return m_BusNavigatorScriptEngine;
            }
        }
      
        /// <summary>
        /// This is to get the initialization status of DAQ component.
        /// </summary>
        private bool IsDAQInitialized
        {
            // Reading this property creates the DAQ component on first read and initialises its
            // CAN and LIN parts once value access exists. Each part then gets the monitoring
            // options and the current animation state, which needs a loaded configuration. The
            // result reflects CAN only: a LIN failure is traced but leaves it unchanged. Without
            // value access it is false.
            get
            {
                bool result = false;
                if (m_BusNavigatorMonitoringDaqCD == null)
                {
                    m_BusNavigatorMonitoringDaqCD = new BusNavigatorMonitoringDaqCD() as IBnDAQMonitoring;
                    (m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).SetErrorHandler(this);
                }
                // The field is checked, so this never creates value access itself; the init calls
                // then read the property, which returns the existing instance.
                if (m_BusNavigatorValueAccessCD != null)
                {                    
                    if (!((m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).MonitoringInitialised_CAN))
                    {
                        if ((m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).InitMonitoringDAQ_CAN(this.BusNavigatorValueAccessCD))
                        {                            
                            result = true;
                            foreach (IBnRTMonitoringOptions item in (this as IBnBusConfigurationMonitoringEvents).BusNavigatorRTMonitoringOptionsList)
                            {
                                m_BusNavigatorMonitoringDaqCD.SetRTMonitoringOptions(item);
                            }
                            if(m_WBMode == WBMode.wbModeAnimation)
                            {
                                (m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).OnAnimationStarted();
                            }
                            else
						    {
                                (m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).OnAnimationStopped();
						    }
                        }
                        else
                        {
                            Trace.WriteLine(@"Some problem with initializing the DAQ component");
                        }
                    }
                    else
                    {
                        result = true;
                    }
                    if (!((m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).MonitoringInitialised_LIN))
                    {
                        if ((m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).InitMonitoringDAQ_LIN(this.BusNavigatorValueAccessCD))
                        {
                            foreach (IBnRTMonitoringOptions item in (this as IBnBusConfigurationMonitoringEvents).BusNavigatorRTMonitoringOptionsList)
                            {
                                m_BusNavigatorMonitoringDaqCD.SetRTMonitoringOptions(item);
                            }
                            if (m_WBMode == WBMode.wbModeAnimation)
                            {
                                (m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).OnAnimationStarted();
                            }
                            else
                            {
                                (m_BusNavigatorMonitoringDaqCD as IControlDeskMonitoringDAQ).OnAnimationStopped();
                            }
                        }
                        else
                        {
                            Trace.WriteLine(@"Some problem with initializing the DAQ component");
                        }
                    }
                }
                else
                {
                    result = false;
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the BusNavigator scriptengine Settings
        /// </summary>
        /// <returns></returns>
        private IBnBusNavigatorScriptEngineSettings GetBusScriptEngineSettings()
        {
            // Same sampling-rate rule as SetCurrentBoard: a positive rate from value access is
            // used, and a non-positive one on a real board is logged and replaced by 0.001. On
            // NoBoardText the default stays. Errors are traced, returning partly set settings, or
            // null when construction failed.
            IBnBusNavigatorScriptEngineSettings result = null;
            try
            {
                result = new BusNavigatorScriptEngineSettings();
                double samplingRate = this.GetScriptEngineSettingsSampleRate();
                if (samplingRate > 0)
                {
                    (result as BusNavigatorScriptEngineSettings).SamplingRate = samplingRate;
                }
                else if (samplingRate <= 0 && string.Compare((this as IControlDeskBusConfigurationAdapterEvents).GetCurrentBoard(), NoBoardText, true) != 0)
                {
                    BusNavigatorErrorHandlerCD.AddToLogView(Convert.ToInt32(ControlDeskErrorID.SAMPLERATE_ERROR), Severity.dsErrorLevelWarning, new string[] { samplingRate.ToString(CultureInfo.InvariantCulture) });
                    (result as BusNavigatorScriptEngineSettings).SamplingRate = 0.001;
                }
            }
            catch (Exception e)
            {

                Trace.WriteLine(@"Error...: Error Getting ScriptEngine Settings" + e.Message);
            }
            return result;
        }

        /// <summary>
        /// This is to get the Script engine's sample rate
        /// </summary>
		private double GetScriptEngineSettingsSampleRate()
        {
			// With no value access the as-cast is null and the call throws before anything is
			// assigned, so 0 is returned. Callers treat 0 or less as an invalid rate.
			double result = 0;
            try
            {
                (m_BusNavigatorValueAccessCD as IControlDeskPlatformInfo).GetSamplingRate(out result);
            }
            catch
            {

            }
			return result;
		}
        #endregion

        #region IDisposable Members

        /// <summary>
        /// This is to implement the ability to dispose the current object.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        /// <summary>
        /// To broadcast the Window messages to the subscribers
        /// </summary>
        /// <param name="strMsg"></param>
        private void BroadcastThisMessage(string strMsg)
        {
            // RegisterWindowMessage returns the same id for the same string in every process on
            // the desktop, so receivers identify the broadcast by registering the same text. A
            // zero id means registration failed, and the error is traced through the SetLastError
            // setting of the import.
            uint uiMsg = RegisterWindowMessage(strMsg);

            //Save the message handle for broadcast
            if (strMsg == m_strCANMonitoringStarted)
                m_msgCANMonitoringStarted = uiMsg;
            else if (strMsg == m_strCANMonitoringStopped)
                m_msgCANMonitoringStopped = uiMsg;
            else if (strMsg == m_strLINMonitoringStarted)
                m_msgLINMonitoringStarted = uiMsg;
            else if (strMsg == m_strLINMonitoringStopped)
                m_msgLINMonitoringStopped = uiMsg;
            else if (strMsg == m_strAnimationStarted)
                m_msgAnimationStarted = uiMsg;
            else if (strMsg == m_strAnimationStopped)
                m_msgAnimationStopped = uiMsg;

            if (uiMsg == 0)
            {
                Trace.WriteLine("Error trying to broadcast message : " + Marshal.GetLastWin32Error().ToString());
            }
            // The registered message is posted to all top-level windows, with no parameters.
            BusNavigatorConfigurationAdapterCD.PostMessage(HWND_BROADCAST, uiMsg, IntPtr.Zero, IntPtr.Zero);
         }

        /// <summary>
        /// Results of the save operation.
        /// </summary>
        private enum SaveResult
        {
            /// <summary>
            /// SaveExistingConfiguration treats Cancel like Error and stops a close, while
            /// SaveBusConfiguration and SaveBusConfigurationAs log only Error.
            /// </summary>
            Success,
            Cancel,
            Error
        }
    }
}
