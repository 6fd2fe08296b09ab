// Stand-in for the bus navigator library's small helpers: the static error handler of the document, the
// configuration helper that finds a message's communication matrix, and the error object.
using torneTec.BusNavigator.Automation.Internal;
using torneTec.BusNavigator.Internal;

namespace torneTec.BusNavigator.BusConfigurationDocument
{
    /// <summary>Sends the document's messages to the error handler set on the configuration.</summary>
    public static class ErrorHandler
    {
        public static IBnErrorHandler Handler { get; set; }

        /// <summary>Logs a message without a dialog.</summary>
        public static void AddToLogView(int code, Severity severity, string[] parameters)
        {
            IBnErrorHandler handler = Handler;
            if (handler == null) return;
            IBnError error = handler.CreateMessage();
            error.MessageCode = code;
            error.Severity = severity;
            error.DialogInfo = DialogFormat.dsNone;
            error.MessageParameter = parameters ?? new string[0];
            handler.CommitMessage(error);
        }
    }

    public static class ConfigurationHelper
    {
        /// <summary>The communication matrix of the message's hardware, or null for an unknown message.</summary>
        public static IBnCommunicationMatrix GetCommunicationMatrix(IBnMessage message)
        {
            BusHardware hardware = message == null ? null : message.Parent as BusHardware;
            return hardware == null ? null : new BusCommunicationMatrix(hardware.Database);
        }
    }
}

namespace torneTec.BusNavigator.Internal
{
    /// <summary>A message of a navigator component.</summary>
    public class BusError : IBnError
    {
        public int MessageCode { get; set; }
        public string[] MessageParameter { get; set; }
        public DialogFormat DialogInfo { get; set; }
        public Severity Severity { get; set; }
    }
}
