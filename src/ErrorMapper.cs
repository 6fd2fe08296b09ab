using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Globalization;
using ControlDesk.BusNavigatorConfigurationAdapterCD;

namespace ControlDesk.BusNavigatorInterfacesCD
{ 
    /// <summary>
    /// ErrorMapper singleton class.
    /// </summary>
    /// <remarks>
    /// - Has the capability to convert adapter-internal error IDs to ConfigurationDocument error IDs.
    /// - Handles the mapping of the error IDs via a XML Stream as a xml mapping file has to be opened.
    /// - Responsible for converting error IDs that are the error and help Ids.
    /// </remarks>
    internal sealed class ErrorMapper 
    {

        #region constants

        private const string MappingResourceName = "ControlDesk.BusNavigatorInterfacesCD.Mapping.xml";
        #endregion

        #region consructors
        /// <summary>
        /// Singleton constructor.
        /// </summary>
        private ErrorMapper()
        {

            if (m_ErrorIDMapper == null)
            {
                m_ErrorIDMapper = new ErrorIDMapper();

                // The resource name must equal the embedded file's namespace-qualified name, or
                // the stream is null and no rows are loaded.
                using (Stream reader = Assembly.GetExecutingAssembly().GetManifestResourceStream(MappingResourceName))
                {
                    if (reader != null)
                    {
                        m_ErrorIDMapper.ReadXml(reader);
                        reader.Close();
                    }

                    // Use primary key as search criteria
                    m_ErrorIDMapper.Error.PrimaryKey = new DataColumn[] { m_ErrorIDMapper.Error.Columns["CommonErrorID"] };
                    // Keys must be set here because Rows.Find in both getters throws
                    // MissingPrimaryKeyException on a table without a primary key.
                    m_ErrorIDMapper.Help.PrimaryKey = new DataColumn[] { m_ErrorIDMapper.Help.Columns["CommonHelpID"] };
                }

            }
        
        }
        #endregion

        #region pubic methods
        /// <summary>
        /// Returns the adapter-specific (mapped) error ID for a given known error ID.
        /// </summary>
        /// <param name="commonErrorID">ID of error.</param>
        /// <returns>Returns the mapped error ID.</returns>
        public int GetErrorID(string commonErrorID)
        {
            // FormatException is thrown if the value is not strictly representing a integer.
            int mappedErrorID = Convert.ToInt32(commonErrorID, CultureInfo.InvariantCulture);

            // Find matches the string against the CommonErrorID key. The parse above runs first,
            // so a non-integer input throws FormatException even when a row exists. An unknown ID
            // returns the parsed input, e.g. "1234" with no row yields 1234.
            DataRow resultRow = m_ErrorIDMapper.Error.Rows.Find(commonErrorID);

            if (resultRow != null)
            {
                // The mapped value replaces the parsed input only when a row was found.
                mappedErrorID = Convert.ToInt32(resultRow["ErrorID"].ToString(), CultureInfo.InvariantCulture);
            }

            return mappedErrorID;
        }

        /// <summary>
        /// Returns the adapter-specific (mapped) help ID for a given known help ID.
        /// </summary>
        /// <param name="commonHelpID">ID of help.</param>
        /// <returns>Returns the mapped help ID.</returns>
        public int GetHelpID(string commonHelpID)
        {
            // Minus one is returned whenever no row matches, including when the mapping file was
            // not loaded and the table is empty.
            int mappedHelpID = -1;

            DataRow resultRow = m_ErrorIDMapper.Help.Rows.Find(commonHelpID);

            if (resultRow != null)
            {
                // The cell is converted through its string form, so a value that is not an integer
                // throws FormatException.
                mappedHelpID = Convert.ToInt32(resultRow["HelpID"].ToString(), CultureInfo.InvariantCulture);
            }

            return mappedHelpID;
        }
        #endregion

        #region data members

        /// <summary>
        /// Mapping data set read from the embedded mapping file.
        /// </summary>
        private ErrorIDMapper m_ErrorIDMapper;
        
        /// <summary>
        /// ErrorMapper singleton instance.
        /// </summary>
        internal static readonly ErrorMapper Instance = new ErrorMapper();
        #endregion
    }

}
