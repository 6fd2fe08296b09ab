/*
 * Reads an INI-style SDF file through the Win32 GetPrivateProfileString call and builds one
 * ProcessorInfo per processor it describes. The constructor checks that the file exists, stores
 * the path and calls LoadSDFFile. LoadSDFFile reads SystemType from the System section and picks
 * the single- or multi-processor reader. Both readers take a section name, read its BoardName and
 * File keys, and get the processor name and any CAN or LIN configuration files beside the SDF from
 * the File value. A missing key ends loading with an SDFException, in several cases after a dialog
 * and a log entry.
 */
using System;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using torneTec.BusNavigator.Automation;
using torneTec.BusNavigator.Internal;

namespace ControlDesk.BusNavigatorInterfacesCD
{
    /// <summary>
    /// This class holds SDF information
    /// </summary>
    public class SDFInformation
    {
        /// <summary>
        /// Bound to this assembly, which holds the messages. Resource lookups use
        /// StringResourceName.
        /// </summary>
        internal static ResourceManager s_ResourceManager =
            new ResourceManager(StringResourceName, typeof(SDFInformation).Assembly);

        /// <summary>
        /// Resource base name of the localized error messages. Must correspond to the resx file name concerning cultural information.
        /// </summary>
        internal const string StringResourceName = "ControlDesk.BusNavigatorInterfacesCD.Messages";

        /// <summary>
        /// Appended to the File entry once its extension is stripped. They form the configuration
        /// file names that GenerateConfigs looks for.
        /// </summary>
        private const string ConfigurationCancfgSuffix = "_RTICANMM.cancfg";
        private const string ConfigurationLincfgSuffix = "_RTILINMM.lincfg";

        #region Import external functions

        /// <summary>
        /// Returns the number of characters copied, not counting the terminator. With an empty
        /// default it returns 0 both when the key is absent and when its value is empty.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString", SetLastError = true)]
        private static extern int GetPrivateProfileString(string lpAppName,
                                                          string lpKeyName,
                                                          string lpDefault,
                                                          StringBuilder lpReturnedString,
                                                          int nSize,
                                                          string lpFileName);

        #endregion Import external functions

        #region Private attributes

        /// <summary>
        /// Set once in the constructor and read by ReadValue, GenerateConfigs and
        /// GetMultiProcessorInformation.
        /// </summary>
        private string m_sdfFilePath = string.Empty;

        private SystemType m_SystemType;

        /// <summary>
        /// Null until one of the readers allocates it during construction.
        /// </summary>
        private ProcessorInfo[] m_ProcessorInfo;

        #endregion Private attributes

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the SDFInformation class.
        /// </summary>
        /// <param name="sdfFilePath">Full path of the SDF file.</param>
        public SDFInformation(string sdfFilePath)
        {
            // File.Exists is also false for a null, empty or inaccessible path, so these end in
            // SDFException as well.
            if (!File.Exists(sdfFilePath))
            {
                string msg = string.Format(s_ResourceManager.GetString(ErrorIDs.SDFFileNotFound.ToString()),
                                           sdfFilePath);
                throw new SDFException(msg);
            }
            m_sdfFilePath = sdfFilePath;
            // All parsing happens here, so any read failure propagates out of the constructor and
            // no partially loaded instance is returned.
            LoadSDFFile();
        }

        #endregion Constructor

        #region Public methods

        #region Properties

        /// <summary>
        /// Retrieves full path of the SDF file.
        /// </summary>
        public string SDFFilePath
        {
            get { return m_sdfFilePath; }
        }

        /// <summary>
        /// Value of SDF system type.
        /// </summary>
        public SystemType SystemType
        {
            get { return m_SystemType; }
        }

        /// <summary>
        /// Returns processor information.
        /// </summary>
        public ProcessorInfo[] ProcessorInformation
        {
            // Returns the stored array itself, so changes to its elements by callers are visible
            // through this instance.
            get { return m_ProcessorInfo; }
        }

        #endregion Properties

        #endregion Public methods

        #region Private methods

        private void LoadSDFFile()
        {
            StringBuilder sbSystemType = new StringBuilder(255);

            // Reads key "SystemType" from section "System". The enum member names double as the
            // INI strings.
            if (!ReadValue(SDFInformation.NodeType.System.ToString(), SDFInformation.NodeType.SystemType.ToString(), sbSystemType))
            {
                BusNavigatorErrorHandlerCD.Show((int)ControlDeskErrorID.ERR_NavigatorInConfigMode,
                                                Severity.dsErrorLevelError, DialogFormat.dsOK);
                BusNavigatorErrorHandlerCD.AddToLogFile((int)ControlDeskErrorID.ERR_NavigatorInConfigMode, Severity.dsErrorLevelError);

                string msg = string.Format(s_ResourceManager.GetString(ErrorIDs.SDFSystemTagNotFound.ToString()),
                                           m_sdfFilePath);
                throw new SDFException(msg);
            }

            // The parse ignores case. A value that is neither a member name nor a number throws
            // ArgumentException, not SDFException.
            m_SystemType = (SystemType)Enum.Parse(typeof(SystemType), sbSystemType.ToString(), true);

            switch (m_SystemType)
            {
                case SystemType.SingleProcessorSystem:
                    ReadSingleProcessor();
                    break;

                // Any value other than SingleProcessorSystem, including undefined numeric values,
                // takes the multi-processor path.
                case SystemType.MultiProcessorSystem:
                default:
                    ReadMultiProcessor();
                    break;
            }
        }

        private void ReadMultiProcessor()
        {
            // Each entry is the value of an "RTP" line and names an INI section describing one
            // processor.
            ArrayList sectionList = GetMultiProcessorInformation();
            bool isMasterPartitionFound = false;
            string masterPartitionNumber = string.Empty;

            foreach (string item in sectionList)
            {
                // This is an ordinal, case-sensitive comparison of each section value with the
                // word "Master". Only a section literally named that is chosen here.
                if (string.Compare(item, SDFInformation.NodeType.Master.ToString()) == 0)
                {
                    isMasterPartitionFound = true;
                    masterPartitionNumber = item;
                    break;
                }
            }

            //use the 1st partition as a Master partition if it is not specified
            if (!isMasterPartitionFound && sectionList.Count > 0)
            {
                masterPartitionNumber = sectionList[0].ToString();
            }

            if (sectionList.Count > 0)
            {
                m_ProcessorInfo = new ProcessorInfo[sectionList.Count];

                for (int i = 0; i < sectionList.Count; i++)
                {
                    string partitionNo = sectionList[i].ToString();
                    StringBuilder boardName = new StringBuilder(255);
                    StringBuilder processorPath = new StringBuilder(255);

                    if (ReadValue(partitionNo, SDFInformation.NodeType.BoardName.ToString(), boardName))
                    {
                        StringBuilder configs = new StringBuilder(255);

                        if (ReadValue(partitionNo, SDFInformation.NodeType.File.ToString(), configs))
                        {
                            // Compared without regard to case, so any entry whose section matches
                            // masterPartitionNumber is flagged as master.
                            bool isMasterPartition = partitionNo.ToLower().Equals(masterPartitionNumber.ToLower());

                            // Reads the same File key a second time for the processor name. If
                            // this read returns 0, slot i stays null while the loop continues.
                            if (ReadValue(partitionNo, NodeType.File.ToString(), processorPath))
                            {
                                m_ProcessorInfo[i] = new ProcessorInfo(boardName.ToString(),
                                    GenerateConfigs(configs.ToString()),
                                    isMasterPartition, GetProcessorName(processorPath));
                            }
                        }
                        else
                        {
                            // A missing File key throws without the dialog and log entry that a
                            // missing BoardName gets.
                            string msg = string.Format(s_ResourceManager.GetString(ErrorIDs.SDFRTPTagNotFound.ToString()),
                                                      m_sdfFilePath);
                            throw new SDFException(msg);
                        }
                    }
                    else
                    {
                        // The error is shown and logged before the exception, so the user sees a
                        // dialog even if a caller catches the SDFException.
                        BusNavigatorErrorHandlerCD.Show((int)ControlDeskErrorID.ERR_BoardDetectionFailed,
                            Severity.dsErrorLevelError, DialogFormat.dsOK);

                        BusNavigatorErrorHandlerCD.AddToLogFile((int)ControlDeskErrorID.ERR_BoardDetectionFailed,
                            Severity.dsErrorLevelError);

                        string msg = string.Format(s_ResourceManager.GetString(ErrorIDs.SDFBoardNameTagNotFound.ToString()),
                                                   m_sdfFilePath);
                        throw new SDFException(msg);
                    }
                } //for(int i = ... loop ends
            }
            else
            {
                // No line in the file starts with "RTP", so there is no processor to describe.
                string msg = string.Format(s_ResourceManager.GetString(ErrorIDs.SDFProcessorNotExist.ToString()),
                                           m_sdfFilePath);
                throw new SDFException(msg);
            }
        }

        private void ReadSingleProcessor()
        {
            // A single-processor system has exactly one slot, and its entry is always marked as
            // master.
            m_ProcessorInfo = new ProcessorInfo[1];
            StringBuilder strRTP = new StringBuilder(255);

            if (ReadValue(SDFInformation.NodeType.System.ToString(), SDFInformation.NodeType.RTP.ToString(), strRTP))
            {
                StringBuilder boardName = new StringBuilder(255);
                StringBuilder configs = new StringBuilder(255);

                // The value of System's RTP key is itself the section to read. For example,
                // RTP=board1 makes the reader look in section [board1].
                if (ReadValue(strRTP.ToString(), SDFInformation.NodeType.BoardName.ToString(), boardName))
                {
                    if (ReadValue(strRTP.ToString(), SDFInformation.NodeType.File.ToString(), configs))
                    {
                        m_ProcessorInfo[0] = new ProcessorInfo(boardName.ToString(),
                            GenerateConfigs(configs.ToString()), true, GetProcessorName(configs));
                    }
                    else
                    {
                        string msg = string.Format(s_ResourceManager.GetString(ErrorIDs.SDFRTPTagNotFound.ToString()),
                                                  m_sdfFilePath);
                        throw new SDFException(msg);
                    }
                }
                else
                {
                    BusNavigatorErrorHandlerCD.Show((int)ControlDeskErrorID.ERR_BoardDetectionFailed,
                        Severity.dsErrorLevelError, DialogFormat.dsOK);

                    BusNavigatorErrorHandlerCD.AddToLogFile((int)ControlDeskErrorID.ERR_BoardDetectionFailed,
                        Severity.dsErrorLevelError);

                    string msg = string.Format(s_ResourceManager.GetString(ErrorIDs.SDFBoardNameTagNotFound.ToString()),
                                               m_sdfFilePath);
                    throw new SDFException(msg);
                }
            }
            else
            {
                // Without an RTP key in System the file does not describe any processor, so this
                // is shown and logged as a configuration format error.
                BusNavigatorErrorHandlerCD.Show((int)ControlDeskErrorID.ERR_ConfigurationFileFormatError,
                                                Severity.dsErrorLevelError, DialogFormat.dsOK);
                BusNavigatorErrorHandlerCD.AddToLogFile((int)ControlDeskErrorID.ERR_ConfigurationFileFormatError,
                                                        Severity.dsErrorLevelError);

                string msg = string.Format(s_ResourceManager.GetString(ErrorIDs.SDFRTPTagNotFound.ToString()),
                                             m_sdfFilePath);
                throw new SDFException(msg);
            }
        }

        /// <summary>
        /// Because LastIndexOf is used, only the last extension is removed: "a.b.rtp" becomes
        /// "a.b".
        /// </summary>
        private string GetProcessorName(StringBuilder processorName)
        {
            string processorInfo = processorName.ToString();
            int periodIndex = processorInfo.LastIndexOf(".");
            // For example, "board1.rtp" becomes "board1". A value with no period is the name.
            return periodIndex < 0 ? processorInfo : processorInfo.Substring(0, periodIndex);
        }

        /// <summary>
        /// The size 255 matches the capacity each caller gives its StringBuilder, so longer values
        /// are cut off. Empty values report false just like missing keys.
        /// </summary>
        private bool ReadValue(string section, string key, StringBuilder outputValue)
        {
            int rValue = GetPrivateProfileString(section, key, string.Empty, outputValue,
                                                 255, m_sdfFilePath);

            if (rValue == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        private Dictionary<ProtocolType, string> GenerateConfigs(string fileEntry)
        {
            string path = string.Empty;
            string extendedPath = string.Empty;
            string cancfgPath = string.Empty;
            string lincfgPath = string.Empty;
            string fileName = string.Empty;

            Dictionary<ProtocolType, string> configResources = new Dictionary<ProtocolType, string>();

            // Keeps the SDF's directory with its trailing backslash. The path must contain a
            // backslash, otherwise LastIndexOf returns -1 and Remove throws. If fileEntry is
            // rooted, Path.Combine returns it unchanged.
            extendedPath = m_sdfFilePath.Remove(m_sdfFilePath.LastIndexOf("\\")) + "\\";
            fileName = Path.Combine(extendedPath, fileEntry);

            // Strips the extension, so "app.x" becomes "app" before the suffixes are added.
            path = fileName.Substring(0, fileName.Length - Path.GetExtension(fileName).Length);

            // For an SDF at C:\proj\sys.sdf and a File entry "app.x", this gives
            // C:\proj\app_RTICANMM.cancfg, and the LIN name is built the same way.
            cancfgPath = path + ConfigurationCancfgSuffix;
            lincfgPath = path + ConfigurationLincfgSuffix;

            // Only files that exist are added, so the dictionary is empty when neither exists.
            if (File.Exists(cancfgPath))
            {
                configResources.Add(ProtocolType.CAN, cancfgPath);
            }

            if (File.Exists(lincfgPath))
            {
                configResources.Add(ProtocolType.LIN, lincfgPath);
            }

            return configResources;
        }

        private ArrayList GetMultiProcessorInformation()
        {
            ArrayList sectionList = new ArrayList();

            // Scans the raw text instead of using the INI API. A line counts when it starts with
            // "RTP" at column 0 (case-sensitive), and its value is the text after the last '='.
            // "RTP=board1" yields "board1", and a line with no '=' yields the whole line.
            StreamReader reader = File.OpenText(m_sdfFilePath);
            string line = reader.ReadLine();

            while (line != null)
            {
                if (line.StartsWith(SDFInformation.NodeType.RTP.ToString()))
                {
                    sectionList.Add(line.Substring((line.LastIndexOf('=') + 1)));
                }
                line = reader.ReadLine();
            }

            reader.Close();

            return sectionList;
        }

        #endregion Private methods

        #region Private enum

        // keys in SDF file
        // if any new field has to be added to the sdf file, then it has to be
        // added to end of this enum only
        private enum NodeType
        {
            /// <summary>
            /// ToString of each member is the literal section or key name looked up in the file, so
            /// renaming a member changes what is read.
            /// </summary>
            System,
            RTP,
            Version,
            SystemType,
            Status,
            BoardName,
            File,
            /// <summary>
            /// Not read as a key. It is compared against the section values in ReadMultiProcessor
            /// to find the master.
            /// </summary>
            Master
        }

        #endregion
    }
}
