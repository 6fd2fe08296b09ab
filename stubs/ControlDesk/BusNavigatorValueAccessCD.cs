// Stand-in for the host's value access platform component: registered boards, loading the application on a
// board, current board and sampling rate, all answered from the host's application object (SwampApplication).
using System;
using torneTec.BusNavigator.Automation.Internal;
using torneTec.BusNavigator.Internal;

namespace ControlDesk
{
    public class BusNavigatorValueAccessCD : IBnValueAccess, IBnFreeRawMessageProvider, IControlDeskPlatformInfo, IDisposable
    {
        public const string NoBoard = "NoBoard";

        public SwampApplication Application { get; private set; }
        public IControlDeskBusConfigurationAdapterEvents AdapterEvents { get; private set; }
        public IBnErrorHandler ErrorHandler { get; private set; }
        public bool Disposed { get; private set; }

        private static bool IsNoBoard(string platform) { return string.Equals(platform, NoBoard, StringComparison.OrdinalIgnoreCase); }

        public void InitValueAccess(object swampApplication, IControlDeskBusConfigurationAdapterEvents adapter)
        {
            Application = swampApplication as SwampApplication;
            AdapterEvents = adapter;
        }

        public void SetErrorHandler(IBnErrorHandler handler) { ErrorHandler = handler; }

        public bool GetRegisteredPlatforms(out object platforms)
        {
            platforms = Application != null ? Application.Platforms : new string[0];
            return true;
        }

        /// <summary>The board whose application was last loaded or started and still runs, else NoBoard.</summary>
        public bool GetCurrentBoard(out string board)
        {
            board = Application != null ? Application.CurrentBoard ?? NoBoard : null;
            return board != null;
        }

        public bool LoadApplication(string sdfFilePath, ref string platform)
        {
            if (IsNoBoard(platform)) return true;
            if (Application == null || Application.FindPlatform(platform) == null) return false;
            platform = Application.FindPlatform(platform);
            return Application.LoadApplication(platform, sdfFilePath);
        }

        public bool OnRTApplLoaded(string sdfFilePath, string platform)
        {
            if (IsNoBoard(platform)) return true;
            if (Application == null || !Application.HoldsApplication(platform, sdfFilePath)) return false;
            Application.SetRunning(platform, true);
            return true;
        }

        public void OnRTApplStopped(string platform)
        {
            if (Application != null && !IsNoBoard(platform)) Application.SetRunning(platform, false);
        }

        public void GetSamplingRate(out double samplingRate)
        {
            string board;
            samplingRate = GetCurrentBoard(out board) && !IsNoBoard(board) ? Application.GetSamplingRate(board) : 0;
        }

        public void Dispose() { Disposed = true; }
    }
}
