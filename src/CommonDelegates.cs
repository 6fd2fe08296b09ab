/*
 * Declares internal delegate signatures for committing a message on an error and for opening help.
 */
using torneTec.BusNavigator.Internal;

namespace ControlDesk.BusNavigatorInterfacesCD
{
  internal delegate DialogResultCode CommitMessageDelegate(IBnError Error);
  internal delegate void OpenHelpDelegate(int WndHandle, int HelpId);
}
