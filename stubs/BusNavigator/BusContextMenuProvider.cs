// Stand-in for the bus navigator library's context menus: the navigator's own items for monitors, loggers and
// replays, and the merger that joins two menus into one.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using torneTec.BusNavigator.Automation.Internal;
using torneTec.BusNavigator.BusConfigurationDocument;

namespace torneTec.BusNavigator.BusContextMenuProvider
{
    /// <summary>Gives the navigator's own context menu items for an item of the tree.</summary>
    public class BusContextMenuProvider : IBnContextMenuProvider
    {
        public BusContextMenuProvider() { }

        /// <summary>A menu for the item (empty for items without own entries); added to the container if given.</summary>
        public virtual ContextMenuStrip GetContextMenu(object item, object container)
        {
            ContextMenuStrip strip = new ContextMenuStrip();
            IContainer components = container as IContainer;
            if (components != null) components.Add(strip);

            IBnMonitor monitor = item as IBnMonitor;
            IBnLogging logger = item as IBnLogging;
            IBnReplay replay = item as IBnReplay;
            if (monitor != null)
            {
                AddItem(strip, monitor.ViewVisible ? "Hide view" : "Show view", true, delegate { monitor.ViewVisible = !monitor.ViewVisible; });
                AddItem(strip, monitor.IsMonitoring ? "Stop monitoring" : "Start monitoring", monitor.ViewVisible, delegate { monitor.IsMonitoring = !monitor.IsMonitoring; });
            }
            else if (logger != null)
            {
                AddItem(strip, logger.IsLoggingActive ? "Deactivate logging" : "Activate logging", true, delegate { logger.IsLoggingActive = !logger.IsLoggingActive; });
                AddItem(strip, logger.IsLoggingRunning ? "Stop logging" : "Start logging", logger.IsLoggingActive, delegate { logger.IsLoggingRunning = !logger.IsLoggingRunning; });
            }
            else if (replay != null)
            {
                AddItem(strip, replay.IsReplayActivated ? "Deactivate replay" : "Activate replay", true, delegate { replay.IsReplayActivated = !replay.IsReplayActivated; });
                AddItem(strip, replay.IsReplayRunning ? "Stop replay" : "Start replay", replay.IsReplayActivated, delegate { replay.IsReplayRunning = !replay.IsReplayRunning; });
                BusReplay own = replay as BusReplay;
                if (own != null)
                {
                    AddItem(strip, "Select replay file...", true, delegate
                    {
                        using (OpenFileDialog dialog = new OpenFileDialog())
                        {
                            if (dialog.ShowDialog() == DialogResult.OK) own.ReplayFile = dialog.FileName;
                        }
                    });
                }
            }
            return strip;
        }

        private static void AddItem(ContextMenuStrip strip, string text, bool enabled, Action action)
        {
            ToolStripMenuItem menuItem = new ToolStripMenuItem(text);
            menuItem.Enabled = enabled;
            menuItem.Click += delegate
            {
                // The adapter refuses a change by throwing; the state then stays as it was.
                try { action(); }
                catch (Exception) { }
            };
            strip.Items.Add(menuItem);
        }
    }

    /// <summary>Joins two context menus.</summary>
    public static class ContextMenuStripMerger
    {
        /// <summary>A new menu with the items of first, a separator if asked and both have items, then the
        /// items of second. The items are moved; the emptied source menus are disposed.</summary>
        public static ContextMenuStrip Merge(IContainer container, ContextMenuStrip first, ContextMenuStrip second, bool separate)
        {
            ContextMenuStrip result = new ContextMenuStrip();
            if (container != null) container.Add(result);
            bool both = first != null && first.Items.Count > 0 && second != null && second.Items.Count > 0;
            Move(first, result);
            if (separate && both) result.Items.Add(new ToolStripSeparator());
            Move(second, result);
            return result;
        }

        private static void Move(ContextMenuStrip source, ContextMenuStrip target)
        {
            if (source == null) return;
            ToolStripItem[] items = new ToolStripItem[source.Items.Count];
            source.Items.CopyTo(items, 0);
            foreach (ToolStripItem item in items)
            {
                source.Items.Remove(item);
                target.Items.Add(item);
            }
            if (source != target) source.Dispose();
        }
    }
}
