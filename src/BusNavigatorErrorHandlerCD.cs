using torneTec.BusNavigator.Internal;

namespace ControlDesk.BusNavigatorInterfacesCD
{
    /// <summary>
    /// Reports the adapter's messages, dialogs and help requests to the error handler set by the
    /// adapter, which passes them on to the host error module.
    /// </summary>
    internal static class BusNavigatorErrorHandlerCD
    {
        #region Properties

        /// <summary>
        /// Error handler that receives the messages. The adapter sets itself in SetComponentReference.
        /// </summary>
        internal static IBnErrorHandler Errorhandler
        {
            get { return s_Errorhandler; }
            set { s_Errorhandler = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows a message with the given severity and buttons.
        /// </summary>
        /// <param name="id">Message ID.</param>
        /// <param name="severity">Severity of the message.</param>
        /// <param name="format">Buttons of the dialog.</param>
        /// <param name="parameters">Parameters of the message text.</param>
        /// <returns>The button the user chose.</returns>
        internal static DialogResultCode Show(int id, Severity severity, DialogFormat format, params string[] parameters)
        {
            // Without an error handler nothing can be reported, so no button was chosen.
            if (s_Errorhandler == null)
            {
                return DialogResultCode.resultNone;
            }
            IBnError error = s_Errorhandler.CreateMessage();
            error.MessageCode = id;
            error.Severity = severity;
            error.DialogInfo = format;
            error.MessageParameter = parameters;
            return s_Errorhandler.CommitMessage(error);
        }

        /// <summary>
        /// Shows an error with the given buttons.
        /// </summary>
        internal static DialogResultCode ShowError(int id, DialogFormat format)
        {
            return Show(id, Severity.dsErrorLevelError, format);
        }

        /// <summary>
        /// Shows a warning with the given buttons.
        /// </summary>
        internal static DialogResultCode ShowWarning(int id, DialogFormat format)
        {
            return Show(id, Severity.dsErrorLevelWarning, format);
        }

        /// <summary>
        /// Writes a message to the host's log file without a dialog.
        /// </summary>
        internal static void AddToLogFile(int id, Severity severity, params string[] parameters)
        {
            Show(id, severity, DialogFormat.dsNone, parameters);
        }

        /// <summary>
        /// Writes a message to the host's log view without a dialog.
        /// </summary>
        internal static void AddToLogView(int id, Severity severity, params string[] parameters)
        {
            Show(id, severity, DialogFormat.dsNone, parameters);
        }

        /// <summary>
        /// Opens the help topic for the given window.
        /// </summary>
        /// <param name="wndHandle">Handle of the window asking for help.</param>
        /// <param name="helpId">Help topic, translated by the error handler.</param>
        internal static void ShowHelp(int wndHandle, int helpId)
        {
            if (s_Errorhandler != null)
            {
                s_Errorhandler.OpenHelp(wndHandle, helpId);
            }
        }

        #endregion

        #region Data members

        private static IBnErrorHandler s_Errorhandler;

        #endregion
    }
}
