// Stand-in for the experiment host's application object (handed to the plug-in as Swamp_ApplicationPtr):
// registered platforms, sampling rate per board, which board holds which application and whether it runs.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ControlDesk
{
    public class SwampApplication
    {
        private readonly List<string> m_platforms = new List<string>();
        private readonly Dictionary<string, double> m_rates = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> m_applications = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> m_running = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public const double DefaultSamplingRate = 0.001;

        /// <summary>Builds the application from the host's command line: "name" or "name=rate" per platform.</summary>
        public SwampApplication(params string[] args)
        {
            foreach (string arg in args ?? new string[0])
            {
                string[] parts = arg.Split(new[] { '=' }, 2);
                string name = parts[0].Trim();
                if (name.Length == 0 || FindPlatform(name) != null) continue;
                m_platforms.Add(name);
                double rate;
                m_rates[name] = parts.Length == 2 && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out rate) ? rate : DefaultSamplingRate;
            }
        }

        public string[] Platforms { get { return m_platforms.ToArray(); } }

        /// <summary>The board an application was last loaded or started on; null when none or once it stopped.</summary>
        public string CurrentBoard { get; set; }

        /// <summary>The registered spelling of a platform name (any case), or null.</summary>
        public string FindPlatform(string name)
        {
            return m_platforms.Find(p => string.Equals(p, name, StringComparison.OrdinalIgnoreCase));
        }

        public double GetSamplingRate(string board)
        {
            double rate;
            return board != null && m_rates.TryGetValue(board, out rate) ? rate : 0;
        }

        /// <summary>Records that a registered board holds the application; false for an unknown board.</summary>
        public bool LoadApplication(string board, string sdfFilePath)
        {
            string name = FindPlatform(board);
            if (name == null) return false;
            m_applications[name] = sdfFilePath;
            m_running.Remove(name);
            CurrentBoard = name;
            return true;
        }

        public string GetApplication(string board)
        {
            string sdf;
            return board != null && m_applications.TryGetValue(board, out sdf) ? sdf : null;
        }

        public bool HoldsApplication(string board, string sdfFilePath)
        {
            string sdf = GetApplication(board);
            return sdf != null && string.Equals(sdf, sdfFilePath, StringComparison.OrdinalIgnoreCase);
        }

        public bool IsRunning(string board) { return board != null && m_running.Contains(board); }

        public void SetRunning(string board, bool running)
        {
            string name = FindPlatform(board);
            if (name == null) return;
            if (running) { m_running.Add(name); CurrentBoard = name; }
            else
            {
                m_running.Remove(name);
                if (name == CurrentBoard) CurrentBoard = null;
            }
        }
    }
}
