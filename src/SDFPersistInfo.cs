using torneTec.BusNavigator.BusConfigurationDocument;

namespace ControlDesk.BusNavigatorInterfacesCD
{
    /// <summary>
    /// SDF information that is saved with a bus configuration.
    /// </summary>
    public class SDFPersistInfo : IbnSDFInformationInternal
    {
        private string m_File = string.Empty;
        private string m_FileRelativePath = string.Empty;
        private string m_ModiDate = string.Empty;
        private string m_Platform = string.Empty;
        private string m_PlatformType = string.Empty;
        private string m_OwningExpName = string.Empty;
        private string m_BelongsToExp = string.Empty;

        /// <summary>
        /// Absolute path of the SDF file.
        /// </summary>
        public string File
        {
            get { return m_File; }
            set { m_File = value; }
        }

        /// <summary>
        /// Path of the SDF file relative to the saved configuration.
        /// </summary>
        public string FileRelativePath
        {
            get { return m_FileRelativePath; }
            set { m_FileRelativePath = value; }
        }

        /// <summary>
        /// UTC time the SDF file was last written.
        /// </summary>
        public string ModiDate
        {
            get { return m_ModiDate; }
            set { m_ModiDate = value; }
        }

        /// <summary>
        /// Platform the application is loaded on.
        /// </summary>
        public string Platform
        {
            get { return m_Platform; }
            set { m_Platform = value; }
        }

        /// <summary>
        /// Platform type, the platform name up to its first underscore.
        /// </summary>
        public string PlatformType
        {
            get { return m_PlatformType; }
            set { m_PlatformType = value; }
        }

        /// <summary>
        /// Experiment that owns the configuration.
        /// </summary>
        public string OwningExpName
        {
            get { return m_OwningExpName; }
            set { m_OwningExpName = value; }
        }

        /// <summary>
        /// "YES" when the configuration belongs to an experiment.
        /// </summary>
        public string BelongsToExp
        {
            get { return m_BelongsToExp; }
            set { m_BelongsToExp = value; }
        }
    }
}
