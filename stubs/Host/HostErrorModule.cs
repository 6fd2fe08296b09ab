// Stand-in for the experiment host's error module: keeps the plug-in's errors, warnings and log entries,
// shows a dialog with the requested buttons and returns the user's choice; help requests are logged.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ControlDesk;

namespace BusNavigatorHost
{
    public class HostErrorModule : IControlDeskErrorModule
    {
        public class Entry
        {
            public int LogId, ErrorId;
            public string Kind, Param1, Param2;
            public DSERRBMW_DialogEnum Buttons;
            public override string ToString() { return Kind + " " + ErrorId + ": " + Param1 + " " + Param2; }
        }

        public HostErrorModule() { Entries = new List<Entry>(); Helps = new List<int>(); }

        public List<Entry> Entries { get; private set; }
        public List<int> Helps { get; private set; }

        /// <summary>Each entry and help request as a log line (the host's log subscribes).</summary>
        public event Action<string> Logged;

        /// <summary>When set, answers DisplayLastError (error id, buttons) instead of the dialog.</summary>
        public Func<int, DSERRBMW_DialogEnum, DSERRBMW_UserEnum> Answer { get; set; }

        private void Log(string text) { if (Logged != null) Logged(text); }

        private int Add(string kind, int errorId, string param1, string param2, DSERRBMW_DialogEnum buttons)
        {
            Entry entry = new Entry { LogId = Entries.Count + 1, Kind = kind, ErrorId = errorId, Param1 = param1, Param2 = param2, Buttons = buttons };
            Entries.Add(entry);
            Log(entry.ToString());
            return entry.LogId;
        }

        public void CreateError(int errorId, string param1, string param2, DSERRBMW_DialogEnum buttons, out int logId) { logId = Add("Error", errorId, param1, param2, buttons); }

        public void CreateWarning(int errorId, string param1, string param2, DSERRBMW_DialogEnum buttons, out int logId) { logId = Add("Warning", errorId, param1, param2, buttons); }

        public void CreateLog(int errorId, string param1, string param2, DSERRBMW_DialogEnum buttons, out int logId) { logId = Add("Log", errorId, param1, param2, buttons); }

        public void DisplayLastError(int logId, bool modal, out DSERRBMW_UserEnum result)
        {
            Entry entry = Entries.Find(e => e.LogId == logId);
            if (entry == null) { result = DSERRBMW_UserEnum.dsERRBMW_NONE; return; }
            if (Answer != null) result = Answer(entry.ErrorId, entry.Buttons);
            else result = ToUser(MessageBox.Show("Error " + entry.ErrorId + ": " + entry.Param1 + " " + entry.Param2, entry.Kind, ToButtons(entry.Buttons)));
            Log("Answer to " + entry.Kind + " " + entry.ErrorId + ": " + result);
        }

        public void DisplayHelp(int wndHandle, int helpId)
        {
            Helps.Add(helpId);
            Log("Help " + helpId);
        }

        public static MessageBoxButtons ToButtons(DSERRBMW_DialogEnum buttons)
        {
            switch (buttons)
            {
                case DSERRBMW_DialogEnum.dsERRBMW_OKCancel: return MessageBoxButtons.OKCancel;
                case DSERRBMW_DialogEnum.dsERRBMW_Abort: return MessageBoxButtons.AbortRetryIgnore;
                case DSERRBMW_DialogEnum.dsERRBMW_RetryCancel: return MessageBoxButtons.RetryCancel;
                case DSERRBMW_DialogEnum.dsERRBMW_YesNo: return MessageBoxButtons.YesNo;
                case DSERRBMW_DialogEnum.dsERRBMW_YesNoCancel: return MessageBoxButtons.YesNoCancel;
                default: return MessageBoxButtons.OK;
            }
        }

        public static DSERRBMW_UserEnum ToUser(DialogResult answer)
        {
            switch (answer)
            {
                case DialogResult.OK: return DSERRBMW_UserEnum.dsERRBMW_OK;
                case DialogResult.Cancel: return DSERRBMW_UserEnum.dsERRBMW_CANCEL;
                case DialogResult.Abort: return DSERRBMW_UserEnum.dsERRBMW_ABORT;
                case DialogResult.Retry: return DSERRBMW_UserEnum.dsERRBMW_RETRY;
                case DialogResult.Ignore: return DSERRBMW_UserEnum.dsERRBMW_IGNORE;
                case DialogResult.Yes: return DSERRBMW_UserEnum.dsERRBMW_YES;
                case DialogResult.No: return DSERRBMW_UserEnum.dsERRBMW_NO;
                default: return DSERRBMW_UserEnum.dsERRBMW_NONE;
            }
        }
    }
}
