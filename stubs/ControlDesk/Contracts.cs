// Stand-in for the experiment host's contract with the plug-in: the interfaces the host calls on the adapter,
// the services it hands in, the platform components' interfaces and the shared enums. Only the members the
// plug-in uses are declared.
using torneTec.BusNavigator.Automation;
using torneTec.BusNavigator.Automation.Internal;
using torneTec.BusNavigator.Internal;

namespace ControlDesk
{
    /// <summary>Modes of the workbench: defect, animation (online, animating) and acquire.</summary>
    public enum WBMode { wbModeDefect = 0, wbModeAnimation = 1, wbModeAcquire = 2 }

    public enum EventInitiator { dsEventInitiatorUser, dsEventInitiatorDriverDisabling }

    public enum SwampNotification { SwampNotification_ReplayStarted, SwampNotification_ReplayStopped }

    public enum Connection { dsConnectionNone = 0, dsConnectionLocal = 1, dsConnectionNetwork = 2 }

    public enum DSERRBMW_DialogEnum { dsERRBMW_OK, dsERRBMW_OKCancel, dsERRBMW_Abort, dsERRBMW_RetryCancel, dsERRBMW_YesNo, dsERRBMW_YesNoCancel }

    public enum DSERRBMW_UserEnum { dsERRBMW_NONE, dsERRBMW_OK, dsERRBMW_CANCEL, dsERRBMW_ABORT, dsERRBMW_RETRY, dsERRBMW_IGNORE, dsERRBMW_YES, dsERRBMW_NO, dsERRBMW_YESTOALL }

    public interface IControlDeskBusConfigurationAdapter
    {
        object Swamp_ApplicationPtr { get; set; }
        string SDFFilePath { get; set; }
        Connection CurrentConnection { get; set; }
        void SetComponentReference(IControlDeskBusComponent ComponentReference, IControlDeskErrorModule ErrorModule);
        bool CreateNavigatorControl(out int ControlHandle);
        bool CreateBusConfiguration();
        bool OpenBusConfiguration();
        bool SaveBusConfiguration();
        bool SaveBusConfigurationAs();
        bool CloseBusConfiguration();
        bool CloseBusConfigurationAutomation();
        bool ReloadBusConfiguration();
        bool ReplaceBusConfiguration(string NewSDFFilePath);
        int CountActivatedReplayNodes();
        void CloseMonitoringView(int ViewHandle);
    }

    public interface IControlDeskBusConfigurationAdapterEvents
    {
        int SetApplicationRunning(bool a_blnAppState);
        string GetCurrentBoard();
        int SetCurrentBoard(string a_sBoardName);
        int OnNewBoardAssigned(string a_sBoardName);
        void OnHardwareInaccessibleError();
        void GetBusManagerFile(out bool bBusManagerFileExists, out string strFileName);
        bool IsBusManagerFile(string strFileName);
        bool CheckWhetherBusManagerFile(string a_sFileName);
        bool BusManagerExists();
        bool GetModified();
        int LoadBusManagerFromExperiment(string a_sExpName, string a_sBusManagerFileName, int iMode);
        int LoadBusManagerFromExperiment2(string a_sExpName, string a_sBusManagerFileName, int ApplCount, string[] arrSDFFiles, string[] arrSDFPlatforms, int[] arrRunningState, int iMode);
        bool StartReplay();
        bool StopReplay();
        bool OnStartCANMonitoring();
        bool OnStopCANMonitoring();
        bool OnStartLINMonitoring();
        bool OnStopLINMonitoring();
        bool OnStopBusMonitoring_CAN(EventInitiator a_EInitiator);
        bool OnStopBusMonitoring_LIN(EventInitiator a_EInitiator);
        int SetSDFFilePresent(bool a_blnSDFFileState);
        void RefreshMonitorViewName(int monitorViewHandle);
    }

    public interface IControlDeskBusConfigurationAdapterNotifications
    {
        void WBModeChanged(WBMode newMode);
        void WBStartupComplete();
        void WBShutdown();
    }

    public interface IControlDeskBusConfigurationAdapterGUIEvents
    {
        bool OnUpdateStartCANMonitoring();
        bool OnUpdateStopCANMonitoring();
        bool OnUpdateStartLINMonitoring();
        bool OnUpdateStopLINMonitoring();
        bool OnUpdateCreateNewBusManager();
        bool OnUpdateOpenBusManagerFile();
        bool OnUpdateCloseBusManagerFile();
        bool OnUpdateStartReplay();
        bool OnUpdateStopReplay();
    }

    /// <summary>The host's documents for monitoring views.</summary>
    public interface IControlDeskBusComponent
    {
        bool CreateToolSpecificDocument(string name, int viewHandle);
        void UpdateMonitoringViewName(int containerHandle, string name);
        void CloseMonitoringView(int viewHandle);
    }

    /// <summary>The host's error module: messages, dialogs and help.</summary>
    public interface IControlDeskErrorModule
    {
        void CreateError(int errorId, string param1, string param2, DSERRBMW_DialogEnum buttons, out int logId);
        void CreateWarning(int errorId, string param1, string param2, DSERRBMW_DialogEnum buttons, out int logId);
        void CreateLog(int errorId, string param1, string param2, DSERRBMW_DialogEnum buttons, out int logId);
        void DisplayLastError(int logId, bool modal, out DSERRBMW_UserEnum result);
        void DisplayHelp(int wndHandle, int helpId);
    }

    /// <summary>Platform side of the value access: boards, applications, sampling rate.</summary>
    public interface IControlDeskPlatformInfo
    {
        void InitValueAccess(object swampApplication, IControlDeskBusConfigurationAdapterEvents adapter);
        void SetErrorHandler(IBnErrorHandler handler);
        bool GetRegisteredPlatforms(out object platforms);
        bool GetCurrentBoard(out string board);
        bool LoadApplication(string sdfFilePath, ref string platform);
        bool OnRTApplLoaded(string sdfFilePath, string platform);
        void OnRTApplStopped(string platform);
        void GetSamplingRate(out double samplingRate);
    }

    public interface IControlDeskMonitoringDAQ
    {
        void SetErrorHandler(IBnErrorHandler handler);
        bool MonitoringInitialised_CAN { get; }
        bool MonitoringInitialised_LIN { get; }
        bool InitMonitoringDAQ_CAN(IBnValueAccess valueAccess);
        bool InitMonitoringDAQ_LIN(IBnValueAccess valueAccess);
        string SDFFilePath_CAN { get; set; }
        string SDFFilePath_LIN { get; set; }
        bool MonitoringCANIsRunning { get; }
        bool MonitoringLINIsRunning { get; }
        bool MonitoringCANorLINIsRunning { get; }
        int RunningCANMonitoringClients { get; }
        int RunningLINMonitoringClients { get; }
        bool MonitoringIsPrepared_CAN { get; }
        bool MonitoringIsPrepared_LIN { get; }
        void SetMonitoringVariables(ProtocolType protocol, string[] instanceNames, string[] overSampling, string[] serviceIds, string[] blockKeys);
        bool OnStopBusMonitoring_CAN(EventInitiator initiator);
        bool OnStopBusMonitoring_LIN(EventInitiator initiator);
        void OnAnimationStarted();
        void OnAnimationStopped();
        void NotifySwamp(SwampNotification notification, string platform);
    }

    public interface IControlDeskLayoutGenerator
    {
        void InitLayoutGenerator(object swampApplication, IBnValueAccess valueAccess);
        void SetErrorHandler(IBnErrorHandler handler);
        string SDFFilePath { get; set; }
        string RXNameMacro { get; set; }
        string TXNameMacro { get; set; }
        void LoadLayoutsForConfig(string configurationFile);
        void SaveExistingLayouts(string configurationFile);
    }
}
