// Stand-in for the bus navigator library's contract: the interfaces, enums and argument types the plug-in
// calls. Only the members the plug-in and the other stand-ins use are declared.
using System;
using System.Collections;
using System.Windows.Forms;
using torneTec.BusNavigator.Automation;
using torneTec.BusNavigator.Automation.Internal;
using torneTec.BusNavigator.Internal;

namespace torneTec.BusNavigator.Internal
{
    public enum Severity { dsErrorLevelNone, dsErrorLevelInfo, dsErrorLevelWarning, dsErrorLevelError, dsErrorLevelFatalError }

    public enum DialogFormat { dsNone, dsOK, dsCancel, dsOKCancel, dsAbort, dsRetryCancel, dsYesNo, dsYesNoCancel }

    public enum DialogResultCode { resultNone, resultOK, resultCancel, resultAbort, resultRetry, resultIgnore, resultYes, resultNo, resultYesToAll }

    /// <summary>A message raised by a navigator component.</summary>
    public interface IBnError
    {
        int MessageCode { get; set; }
        string[] MessageParameter { get; set; }
        DialogFormat DialogInfo { get; set; }
        Severity Severity { get; set; }
    }

    /// <summary>Receives the messages of the navigator components.</summary>
    public interface IBnErrorHandler
    {
        IBnError CreateMessage();
        DialogResultCode CommitMessage(IBnError Error);
        void OpenHelp(int WndHandle, int HelpId);
    }

    /// <summary>Settings the replay script engine reads.</summary>
    public interface IBnBusNavigatorScriptEngineSettings
    {
        string RTLibSearchPath { get; }
        string RTPlayerTemplatePath { get; }
        double SamplingRate { get; }
    }
}

namespace torneTec.BusNavigator.Automation
{
    public enum ProtocolType { CAN, LIN, FlexRay }

    public enum MessageType { Input, Output }

    public enum BusType { dsBusType_CAN, dsBusType_LIN }
}

namespace torneTec.BusNavigator.Automation.Internal
{
    public enum ReplayClientUpdateType { Settings, File }

    /// <summary>Something the navigator tree shows with a name and a parent.</summary>
    public interface IBnNamedItem
    {
        string Name { get; set; }
        object Parent { get; }
    }

    public interface IBnBusConfiguration
    {
        IBnRTMonitoringOptionsList RTMonitoringOptionsList { get; }
        IBnProcessor MasterProcessor { get; }
        IBnProcessor[] SlaveProcessors { get; }
        string GlobalMonitorRegistryPath { get; set; }
        string LayoutConfiguration { get; set; }
        void StartCANMonitoring();
        void StopCANMonitoring();
        void StartLINMonitoring();
        void StopLINMonitoring();
        void StartCANReplay();
        void StopCANReplay();
        void GetMonitoringVariables(ProtocolType protocol, out string[] instanceNames, out string[] overSampling, out string[] serviceIds, out string[] blockKeys);
    }

    public interface IBnProcessor : IBnNamedItem
    {
        IBnHardware CANHardware { get; }
        IBnHardware LINHardware { get; }
    }

    public interface IBnHardware : IBnNamedItem
    {
        ProtocolType ProtocolType { get; }
        int MonitoringHostServiceId { get; }
    }

    public interface IBnController : IBnNamedItem { }

    public interface IBnMonitoringFilter : IBnNamedItem { }

    public interface IBnMessage : IBnNamedItem
    {
        int ID { get; }
        MessageType MessageType { get; }
        ProtocolType ProtocolType { get; }
        bool ReadOnly { get; set; }
    }

    public interface IBnCommunicationMatrix
    {
        string SourceDBCFile { get; }
    }

    /// <summary>What a monitor or logger hands to the monitoring data acquisition.</summary>
    public interface IBnMonitoringConfig
    {
        BusType BusType { get; }
        int MonitoringHostServiceId { get; }
        string[] MonitoringPassInfos { get; }
        string[] MonitoringBlockInfos { get; }
    }

    public interface IBnMonitoringConfigurationProvider
    {
        IBnMonitoringConfig MonitoringConfig { get; }
    }

    public interface IBnMonitor : IBnMonitoringConfigurationProvider, IBnNamedItem
    {
        ProtocolType ProtocolType { get; }
        bool IsMonitoring { get; set; }
        bool ViewVisible { get; set; }
    }

    public interface IBnLogging : IBnMonitoringConfigurationProvider, IBnNamedItem
    {
        ProtocolType ProtocolType { get; }
        bool IsLoggingActive { get; set; }
        bool IsLoggingRunning { get; set; }
    }

    public interface IBnReplay : IBnNamedItem
    {
        bool IsReplayActivated { get; set; }
        bool IsReplayRunning { get; set; }
    }

    public interface IBnRTMonitoringOptions
    {
        ProtocolType ProtocolType { get; }
        bool SynchronizeWithGlobalTime { get; set; }
    }

    public interface IBnRTMonitoringOptionsList : IEnumerable
    {
        IBnRTMonitoringOptions Item(ProtocolType protocol);
    }

    /// <summary>Receives the frames of a monitor or logger.</summary>
    public interface IBnMonitoringClient
    {
        string Name { get; }
        BusType BusType { get; }
        bool IsRunning { get; set; }
    }

    public interface IBnBusMonitoringControl
    {
        void SetMonitoredObject(IBnMonitoringConfigurationProvider item);
        IBnMonitoringClient GetMonitoringClient();
    }

    /// <summary>Monitoring data acquisition of the platform.</summary>
    public interface IBnDAQMonitoring
    {
        bool AddMonitoringClient(IBnMonitoringConfig config, IBnMonitoringClient client);
        bool RemoveMonitoringClient(IBnMonitoringClient client);
        bool StartMonitoring(IBnMonitoringConfig config, IBnMonitoringClient client, string[] passInfos, string[] blockInfos);
        bool StopMonitoring(IBnMonitoringClient client);
        void MonitoringConfigurationChanging();
        void MonitoringConfigurationChanged();
        void SetRTMonitoringOptions(IBnRTMonitoringOptions options);
    }

    /// <summary>Value access of the platform.</summary>
    public interface IBnValueAccess { }

    /// <summary>Raw frames for the replay.</summary>
    public interface IBnFreeRawMessageProvider { }

    /// <summary>Layout generator of the platform.</summary>
    public interface IBnLayoutGenerator { }

    /// <summary>Gives the context menu for an item of the navigator tree.</summary>
    public interface IBnContextMenuProvider
    {
        ContextMenuStrip GetContextMenu(object item, object container);
    }

    public interface IBnBusNavigatorControl
    {
        int GetWindowHandle();
        void SetContextMenuProvider(IBnContextMenuProvider provider);
        void AddBusConfiguration(object parent, IBnBusConfiguration configuration);
        void RemoveBusConfiguration(IBnBusConfiguration configuration);
    }

    public interface IBnBusConfigurationEvents
    {
        void ModifiedStateChanged();
        void OnItemSelected(object Item);
        void OnConfigureItem(object Object);
    }

    public interface IBnBusConfigurationMonitoringEvents
    {
        IBnRTMonitoringOptionsList BusNavigatorRTMonitoringOptionsList { get; set; }
        void ShowMonitoringView(IBnMonitoringConfigurationProvider Item);
        void CloseMonitoringView(IBnMonitoringConfigurationProvider Item);
        bool UpdateMonitoringViewName(IBnMonitoringConfigurationProvider Item, string OldName, string NewName);
        bool MonitorNameInUse(string newName);
        bool IsMonitoringRunning(IBnMonitoringConfigurationProvider Item);
        void MonitoringEnabled(IBnMonitoringConfigurationProvider Item);
        void MonitoringDisabled(IBnMonitoringConfigurationProvider Item);
        void MonitoringConfigurationChanging();
        void MonitoringConfigurationChanged();
        void SetMonitoringVariables();
    }

    public interface IBnBusConfigurationLoggingEvents
    {
        bool IsLoggingRunning(IBnMonitoringConfigurationProvider Item);
        void CreateLoggingSerializer(IBnMonitoringConfigurationProvider Item);
        void RemoveLoggingSerializer(IBnMonitoringConfigurationProvider Item);
        void LoggingEnabled(IBnMonitoringConfigurationProvider Item);
        void LoggingDisabled(IBnMonitoringConfigurationProvider Item);
        void LoggingConfigurationChanging();
        void LoggingConfigurationChanged();
    }

    public interface IBnBusConfigurationReplayEvents
    {
        bool AddReplay(IBnReplay Item);
        bool RemoveReplay(IBnReplay Item);
        bool ReplayEnabled(IBnReplay Item);
        bool ReplayDisabled(IBnReplay Item);
        bool IsReplayRunning(IBnReplay Item);
        bool UpdateReplay(IBnReplay Item, ReplayClientUpdateType UpdateType);
        void ReplayConfigurationChanging();
        void ReplayConfigurationChanged();
    }
}

namespace torneTec.BusNavigator.BusNavigatorScriptEngine
{
    /// <summary>Script engine that runs the CAN replays on the platform.</summary>
    public interface IBnBusNavigatorScriptEngine
    {
        int ActiveReplayClients { get; }
        int RunningReplayClients { get; }
        void InitScriptEngine(IBnBusNavigatorScriptEngineSettings settings, IBnFreeRawMessageProvider rawMessageProvider);
        void SetConnection(int connection);
        void SetBoard(string board);
        bool AddReplayClient(IBnReplay client);
        bool RemoveReplayClient(IBnReplay client);
        bool StartReplayForClient(IBnReplay client);
        bool StopReplayForClient(IBnReplay client);
        bool UpdateReplayClient(IBnReplay client, ReplayClientUpdateType updateType);
        void ReplayConfigurationChanging();
        void ReplayConfigurationChanged();
    }
}

namespace torneTec.BusNavigator.BusConfigurationDocument
{
    /// <summary>SDF information saved with a configuration.</summary>
    public interface IbnSDFInformationInternal
    {
        string File { get; set; }
        string FileRelativePath { get; set; }
        string ModiDate { get; set; }
        string Platform { get; set; }
        string PlatformType { get; set; }
        string OwningExpName { get; set; }
        string BelongsToExp { get; set; }
    }

    public class LayoutMacroChangedEventArgs : EventArgs
    {
        public LayoutMacroChangedEventArgs(string rxMacroName, string txMacroName)
        {
            RXMacroName = rxMacroName;
            TXMacroName = txMacroName;
        }

        public string RXMacroName { get; private set; }
        public string TXMacroName { get; private set; }
    }

    public interface IBusConfigurationInternal
    {
        string SystemName { get; }
        string RXMacroName { get; set; }
        string TXMacroName { get; set; }
        IbnSDFInformationInternal SDFInfo { get; set; }
        event EventHandler<LayoutMacroChangedEventArgs> LayoutNameChanged;
    }

    /// <summary>A context menu whose Tag is the item it was opened for.</summary>
    public interface IContextMenuStrip
    {
        object Tag { get; set; }
    }
}

namespace torneTec.BusNavigator.BusConfigurationManager
{
    using torneTec.BusNavigator.BusNavigatorScriptEngine;

    /// <summary>Document side of a bus configuration.</summary>
    public interface IBnBusConfigurationBase
    {
        bool Modified { get; set; }
        bool IsOnline { get; set; }
        bool SetBusConfigurationValidation(string schema);
        bool IsValidBusConfiguration(string configuration);
        bool SetBusConfiguration(string configuration, bool keepState);
        bool UpdateBusConfiguration(string configuration);
        string GetBusConfiguration();
        void CloseBusConfiguration();
        void SetErrorHandler(IBnErrorHandler handler);
        void SetBusConfigurationEvents(object events);
        void SetValueAccess(IBnValueAccess valueAccess);
        void SetLayoutGenerator(IBnLayoutGenerator layoutGenerator);
        void SetScriptEngine(IBnBusNavigatorScriptEngine scriptEngine);
    }
}

namespace torneTec.BusNavigator.MonitoringControl.Internal
{
    /// <summary>State a monitoring view shows for its monitor.</summary>
    public enum MonitoringViewState { Stopped, Running }
}
