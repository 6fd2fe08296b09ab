// Stand-in for the experiment host's bus component: monitoring views open as tab pages holding a panel that
// holds the view, so the view's grandparent is the page; pages are retitled and closed on request.
using System;
using System.Windows.Forms;
using ControlDesk;

namespace BusNavigatorHost
{
    public class HostBusComponent : IControlDeskBusComponent
    {
        public HostBusComponent(TabControl tabs) { Tabs = tabs; }

        public TabControl Tabs { get; private set; }

        /// <summary>The adapter told when the host closes a view (CloseFromHost); may stay null.</summary>
        public IControlDeskBusConfigurationAdapter Adapter { get; set; }

        public bool CreateToolSpecificDocument(string name, int viewHandle)
        {
            Control view = Control.FromHandle((IntPtr)viewHandle);
            if (view == null) return false;
            TabPage page = new TabPage(name);
            Panel panel = new Panel { Dock = DockStyle.Fill };
            view.Dock = DockStyle.Fill;
            panel.Controls.Add(view);
            page.Controls.Add(panel);
            Tabs.TabPages.Add(page);
            Tabs.SelectedTab = page;
            return true;
        }

        public void UpdateMonitoringViewName(int containerHandle, string name)
        {
            foreach (TabPage page in Tabs.TabPages)
            {
                if (page.IsHandleCreated && (int)page.Handle == containerHandle) page.Text = name;
            }
        }

        public void CloseMonitoringView(int viewHandle) { RemovePage(FindPage(viewHandle), true); }

        /// <summary>The view (a control with a handle) a page holds, or null.</summary>
        public static Control GetView(TabPage page)
        {
            return page != null && page.Controls.Count > 0 && page.Controls[0].Controls.Count > 0 ? page.Controls[0].Controls[0] : null;
        }

        public TabPage FindPage(int viewHandle)
        {
            foreach (TabPage page in Tabs.TabPages)
            {
                Control view = GetView(page);
                if (view != null && view.IsHandleCreated && (int)view.Handle == viewHandle) return page;
            }
            return null;
        }

        /// <summary>The host closes a page: the adapter is told first, then the page goes (the view is kept).</summary>
        public void CloseFromHost(TabPage page)
        {
            Control view = GetView(page);
            if (view != null && Adapter != null) Adapter.CloseMonitoringView((int)view.Handle);
            RemovePage(page, false);
        }

        private void RemovePage(TabPage page, bool disposeView)
        {
            if (page == null || !Tabs.TabPages.Contains(page)) return;
            Control view = GetView(page);
            if (view != null)
            {
                view.Parent.Controls.Remove(view);
                if (disposeView) view.Dispose();
            }
            Tabs.TabPages.Remove(page);
            page.Dispose();
        }
    }
}
