// Stand-in for the host's layout generator platform component: keeps the SDF path and the RX/TX layout name
// macros (reported through MacrosChanged), remembers the configuration whose layouts were loaded and saves
// the layout settings beside a configuration file.
using System;
using System.IO;
using torneTec.BusNavigator.Automation.Internal;
using torneTec.BusNavigator.Internal;

namespace ControlDesk
{
    public class BusNavigatorLayoutGeneratorCD : IBnLayoutGenerator, IControlDeskLayoutGenerator, IDisposable
    {
        private string m_rxNameMacro;
        private string m_txNameMacro;

        /// <summary>Raised with the RX and TX macros when one of them changes (the host's log subscribes).</summary>
        public static event Action<string, string> MacrosChanged;

        public object Application { get; private set; }
        public IBnValueAccess ValueAccess { get; private set; }
        public IBnErrorHandler ErrorHandler { get; private set; }
        public string SDFFilePath { get; set; }
        public string LoadedConfiguration { get; private set; }
        public bool Disposed { get; private set; }

        public void InitLayoutGenerator(object swampApplication, IBnValueAccess valueAccess)
        {
            Application = swampApplication;
            ValueAccess = valueAccess;
        }

        public void SetErrorHandler(IBnErrorHandler handler) { ErrorHandler = handler; }

        public string RXNameMacro
        {
            get { return m_rxNameMacro; }
            set { if (m_rxNameMacro != value) { m_rxNameMacro = value; RaiseMacrosChanged(); } }
        }

        public string TXNameMacro
        {
            get { return m_txNameMacro; }
            set { if (m_txNameMacro != value) { m_txNameMacro = value; RaiseMacrosChanged(); } }
        }

        private void RaiseMacrosChanged()
        {
            Action<string, string> handler = MacrosChanged;
            if (handler != null) handler(m_rxNameMacro, m_txNameMacro);
        }

        public void LoadLayoutsForConfig(string configurationFile) { LoadedConfiguration = configurationFile; }

        /// <summary>Writes the SDF path and the two macros to the configuration's ".layouts" file.</summary>
        public void SaveExistingLayouts(string configurationFile)
        {
            File.WriteAllLines(Path.ChangeExtension(configurationFile, ".layouts"), new[] { SDFFilePath ?? string.Empty, m_rxNameMacro ?? string.Empty, m_txNameMacro ?? string.Empty });
        }

        public void Dispose() { Disposed = true; }
    }
}
