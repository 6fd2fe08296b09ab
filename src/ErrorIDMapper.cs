using System.Data;

namespace ControlDesk.BusNavigatorConfigurationAdapterCD
{
    /// <summary>
    /// Data set of the embedded mapping file: adapter error and help IDs and the host IDs they map to.
    /// </summary>
    internal class ErrorIDMapper : DataSet
    {
        private DataTable m_Error;
        private DataTable m_Help;

        /// <summary>
        /// Creates the data set with its Error and Help tables.
        /// </summary>
        public ErrorIDMapper()
        {
            DataSetName = "ErrorIDMapper";
            m_Error = Tables.Add("Error");
            m_Error.Columns.Add("CommonErrorID", typeof(string));
            m_Error.Columns.Add("ErrorID", typeof(string));
            m_Help = Tables.Add("Help");
            m_Help.Columns.Add("CommonHelpID", typeof(string));
            m_Help.Columns.Add("HelpID", typeof(string));
        }

        /// <summary>
        /// Error ID mapping.
        /// </summary>
        public DataTable Error
        {
            get { return m_Error; }
        }

        /// <summary>
        /// Help ID mapping.
        /// </summary>
        public DataTable Help
        {
            get { return m_Help; }
        }
    }
}
