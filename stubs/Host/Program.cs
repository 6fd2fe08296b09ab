// Stand-in for the experiment host: entry point. The command line names the registered platforms
// ("ds1006 ds1401=0.0005": a name, optionally with its sampling rate).
using System;
using System.Windows.Forms;
using ControlDesk;

namespace BusNavigatorHost
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            User32Bridge.Register();
            Application.Run(new MainForm(new SwampApplication(args)));
        }
    }
}
