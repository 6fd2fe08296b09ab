/*
 * Builds context menus for bus navigator items by taking the base provider's menu and merging it
 * with an item-specific menu for configuration and message items.
 */
using System.Windows.Forms;
using torneTec.BusNavigator.BusContextMenuProvider;
using torneTec.BusNavigator.Automation.Internal;
using System.ComponentModel;
using torneTec.BusNavigator.MonitoringControl.Internal;

namespace ControlDesk.BusNavigatorInterfacesCD
{
  public class CDContextMenuProvider : BusContextMenuProvider
  {
    private BusContextMenuProvider m_ContextMenuProvider;
    public CDContextMenuProvider()
      : base()
    {
      m_ContextMenuProvider = new BusContextMenuProvider();
    }

    public override System.Windows.Forms.ContextMenuStrip GetContextMenu(object item, object container)
    {
      ContextMenuStrip ctxMenuCD = base.GetContextMenu(item, container);
      ContextMenuStrip ctxMenuCommon = null;
      IContainer containerObj = container as IContainer;
      if (item != null)
      {
        // Configuration items return early and pass the item-specific menu to Merge first, the
        // reverse of the order used for all other items.
        if (item is IBnBusConfiguration)
        {
          ctxMenuCommon = new ConfigurationContextMenuCD(containerObj, item as IBnBusConfiguration);
          return torneTec.BusNavigator.BusContextMenuProvider.ContextMenuStripMerger.Merge(containerObj, ctxMenuCommon, ctxMenuCD, false);
        }
        else if (item is IBnMessage)
        {
          ctxMenuCommon = new MessageContextMenuCD(containerObj, item as IBnMessage);
        }
      }

      // Messages, other items and null items all reach this merge; for the last two, ctxMenuCommon
      // is still null here.
      return torneTec.BusNavigator.BusContextMenuProvider.ContextMenuStripMerger.Merge(containerObj, ctxMenuCD, ctxMenuCommon, true);
    }
  }
}
